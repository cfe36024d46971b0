using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TelroNo.Parsers.iTunesDB
{
    /// <summary>
    /// Reads the iPod's iTunesDB: the tracks of its track list and the playlists of its playlist
    /// list. Every chunk is skipped by its own lengths, since they differ between versions.
    /// </summary>
    class iTunesDBParser
    {
        private readonly byte[] _data;
        private readonly string _root;
        private readonly Dictionary<uint, Track> _tracks = new Dictionary<uint, Track>();
        private readonly PlaylistCollection _playlists = new PlaylistCollection();

        private iTunesDBParser(string root)
        {
            _root = root;
            _data = File.ReadAllBytes(Path.Combine(root, "iPod_Control", "iTunes", "iTunesDB"));
            int pos = Int(4);
            for (int i = Int(0x14); i > 0; i--)
            {
                // Type 1 holds the track list, type 2 the playlist list; others are skipped.
                int type = Int(pos + 0x0C);
                int list = pos + Int(pos + 4);
                if (type == 1 || type == 2)
                {
                    ForEachChild(list, Int(list + 8), type == 1 ? (Action<int>)ReadTrack : ReadPlaylist);
                }
                pos += Int(pos + 8);
            }
        }

        /// <summary>
        /// Parses the database of the iPod whose disk is at root.
        /// </summary>
        public static PlaylistCollection Parse(string root)
        {
            return new iTunesDBParser(root)._playlists;
        }

        private void ReadTrack(int pos)
        {
            Track track = new Track();
            track.Rating = new Rating { StarRating = _data[pos + 0x1F] / 20 };
            track.PlayCount = Int(pos + 0x50);
            ForEachChild(pos, Int(pos + 0x0C), delegate(int mhod)
            {
                switch (Int(mhod + 0x0C))
                {
                    case 1: track.Title = ReadString(mhod); break;
                    case 2: track.FilePath = Path.Combine(_root, ReadString(mhod).TrimStart(':').Replace(':', Path.DirectorySeparatorChar)); break;
                    case 3: track.Album = ReadString(mhod); break;
                    case 4: track.Artist = ReadString(mhod); break;
                }
            });
            _tracks[(uint)Int(pos + 0x10)] = track;
        }

        private void ReadPlaylist(int pos)
        {
            Playlist playlist = new Playlist();
            playlist.IsMaster = _data[pos + 0x14] == 1;
            ForEachChild(pos, Int(pos + 0x0C) + Int(pos + 0x10), delegate(int child)
            {
                string tag = Encoding.ASCII.GetString(_data, child, 4);
                int type = Int(child + 0x0C);
                Track track;
                if (tag == "mhod" && type == 1)
                {
                    playlist.Name = ReadString(child);
                }
                else if (tag == "mhod" && (type == 50 || type == 51))
                {
                    playlist.IsSmartPlaylist = true;
                }
                else if (tag == "mhip" && _tracks.TryGetValue((uint)Int(child + 0x18), out track))
                {
                    playlist.Tracks.Add(track);
                }
            });
            _playlists.Add(playlist);
        }

        /// <summary>
        /// Calls read on each of the count children of the chunk at pos.
        /// </summary>
        private void ForEachChild(int pos, int count, Action<int> read)
        {
            int child = pos + Int(pos + 4);
            for (int i = 0; i < count; i++)
            {
                read(child);
                child += Int(child + 8);
            }
        }

        private string ReadString(int mhod)
        {
            Encoding encoding = Int(mhod + 0x18) == 2 ? Encoding.UTF8 : Encoding.Unicode;
            return encoding.GetString(_data, mhod + 0x28, Int(mhod + 0x1C));
        }

        private int Int(int pos)
        {
            return BitConverter.ToInt32(_data, pos);
        }
    }
}
