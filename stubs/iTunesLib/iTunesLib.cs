// Stand-in for iTunes's COM library iTunesLib, which cannot be had here: only what IPodCopy calls.
// Every iTunesAppClass of the process talks to one running "iTunes": a library of tracks, one per
// file path, and its playlists. AddFile is done at once, and each change is written on standard
// output, so that a run shows what iTunes received.
using System;
using System.Collections.Generic;

namespace iTunesLib
{
    public enum ITPlaylistKind
    {
        ITPlaylistKindUnknown,
        ITPlaylistKindLibrary,
        ITPlaylistKindUser
    }

    public interface IITTrack
    {
        int Rating { get; set; }
        int PlayedCount { get; set; }
    }

    /// <summary>
    /// Indexed from 1.
    /// </summary>
    public interface IITTrackCollection
    {
        IITTrack this[int index] { get; }
    }

    public interface IITOperationStatus
    {
        bool InProgress { get; }
        IITTrackCollection Tracks { get; }
    }

    public interface IITPlaylist
    {
        ITPlaylistKind Kind { get; }
        string Name { get; }
    }

    public interface IITUserPlaylist : IITPlaylist
    {
        IITOperationStatus AddFile(string filePath);
    }

    public interface IITLibraryPlaylist : IITPlaylist
    {
        IITOperationStatus AddFile(string filePath);
    }

    /// <summary>
    /// Indexed from 1.
    /// </summary>
    public interface IITPlaylistCollection
    {
        int Count { get; }
        IITPlaylist this[int index] { get; }
    }

    public interface IITSource
    {
        IITPlaylistCollection Playlists { get; }
    }

    public interface iTunesApp
    {
        bool ForceToForegroundOnDialog { get; set; }
        IITLibraryPlaylist LibraryPlaylist { get; }
        IITSource LibrarySource { get; }
        IITPlaylist CreatePlaylist(string playlistName);
    }

    public class iTunesAppClass : iTunesApp
    {
        private static readonly Playlist _library = new Playlist(ITPlaylistKind.ITPlaylistKindLibrary, "Library");
        private static readonly Source _source = new Source();

        public bool ForceToForegroundOnDialog { get; set; }

        public IITLibraryPlaylist LibraryPlaylist
        {
            get { return _library; }
        }

        public IITSource LibrarySource
        {
            get { return _source; }
        }

        public IITPlaylist CreatePlaylist(string playlistName)
        {
            Playlist playlist = new Playlist(ITPlaylistKind.ITPlaylistKindUser, playlistName);
            _source.Add(playlist);
            Console.WriteLine("iTunes: playlist created: " + playlistName);
            return playlist;
        }

        /// <summary>
        /// The library's source: the library playlist first, then the user playlists.
        /// </summary>
        private class Source : List<IITPlaylist>, IITSource, IITPlaylistCollection
        {
            public Source()
            {
                Add(_library);
            }

            public IITPlaylistCollection Playlists
            {
                get { return this; }
            }

            IITPlaylist IITPlaylistCollection.this[int index]
            {
                get { return this[index - 1]; }
            }
        }

        private class Playlist : IITUserPlaylist, IITLibraryPlaylist
        {
            private readonly List<Track> _tracks = new List<Track>();

            public Playlist(ITPlaylistKind kind, string name)
            {
                Kind = kind;
                Name = name;
            }

            public ITPlaylistKind Kind { get; private set; }
            public string Name { get; private set; }

            /// <summary>
            /// Adds the file to the library, once a path, and to this user playlist.
            /// </summary>
            public IITOperationStatus AddFile(string filePath)
            {
                Track track = _library._tracks.Find(t => t.Path == filePath);
                if (track == null)
                {
                    track = new Track { Path = filePath };
                    _library._tracks.Add(track);
                    Console.WriteLine("iTunes: file added: " + filePath);
                }
                if (this != _library)
                {
                    _tracks.Add(track);
                    Console.WriteLine("iTunes: added to playlist " + Name + ": " + filePath);
                }
                return new Status { Track = track };
            }
        }

        private class Status : IITOperationStatus, IITTrackCollection
        {
            public Track Track;

            public bool InProgress
            {
                get { return false; }
            }

            public IITTrackCollection Tracks
            {
                get { return this; }
            }

            public IITTrack this[int index]
            {
                get { return new[] { Track }[index - 1]; }
            }
        }

        private class Track : IITTrack
        {
            private int _rating;
            private int _playedCount;
            public string Path;

            public int Rating
            {
                get { return _rating; }
                set { _rating = value; Console.WriteLine("iTunes: rating set: " + Path + ": " + value); }
            }

            public int PlayedCount
            {
                get { return _playedCount; }
                set { _playedCount = value; Console.WriteLine("iTunes: play count set: " + Path + ": " + value); }
            }
        }
    }
}
