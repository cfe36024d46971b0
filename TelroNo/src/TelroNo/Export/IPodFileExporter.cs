using System;
using System.Collections.Generic;
using System.IO;
using TelroNo.Parsers.iTunesDB;

namespace TelroNo.Export
{
    /// <summary>
    /// Copies the chosen tracks off the iPod, each once, and hands each copied file to an importer.
    /// </summary>
    public class IPodFileExporter
    {
        public delegate void CompletedEventHandler(string message);
        public delegate void ProgressEventHandler(Track track);
        public delegate void ProgressErrorEventHandler(Track track, string errorMessage);

        public enum FilenameCollisionBehavior
        {
            Skip,
            AddNumber
        }

        public event CompletedEventHandler Completed;
        public event ProgressEventHandler ProgressEvent;
        public event ProgressErrorEventHandler ProgressErrorEvent;

        private readonly List<Track> _queue = new List<Track>();
        // The playlist each queued track was taken from; null for tracks chosen one by one.
        private readonly Dictionary<Track, Playlist> _playlistOf = new Dictionary<Track, Playlist>();
        private volatile bool _stop;

        public IPodFileExporter(IPod iPod)
        {
            Result = new ExportResult();
        }

        public int TrackCount
        {
            get { return _queue.Count; }
        }

        public ExportResult Result { get; private set; }

        public void SetTracksToCopy(List<Track> tracks)
        {
            SetPlaylistsToCopy(new List<Playlist>());
            Enqueue(tracks, null);
        }

        public void SetPlaylistsToCopy(List<Playlist> playlists)
        {
            _queue.Clear();
            _playlistOf.Clear();
            foreach (Playlist playlist in playlists)
            {
                Enqueue(playlist.Tracks, playlist);
            }
        }

        private void Enqueue(List<Track> tracks, Playlist playlist)
        {
            foreach (Track track in tracks)
            {
                if (!_playlistOf.ContainsKey(track))
                {
                    _queue.Add(track);
                    _playlistOf[track] = playlist;
                }
            }
        }

        /// <summary>
        /// Asks PerformCopy to stop before its next track.
        /// </summary>
        public void StopCopying()
        {
            _stop = true;
        }

        /// <summary>
        /// Copies each queued track to directory + pattern + its file's extension. A backslash in
        /// the pattern separates folders.
        /// </summary>
        public void PerformCopy(string directory, string pattern, IITunesImporter importer, FilenameCollisionBehavior behavior)
        {
            Result = new ExportResult();
            Playlist activePlaylist = null;
            foreach (Track track in _queue)
            {
                if (_stop)
                {
                    break;
                }
                Playlist playlist = _playlistOf[track];
                if (importer != null && playlist != null && playlist != activePlaylist)
                {
                    activePlaylist = playlist;
                    importer.SetActivePlaylist(playlist.Name);
                }
                string error = null;
                try
                {
                    CopyTrack(track, directory, pattern, importer, behavior);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                if (error == null)
                {
                    ProgressEvent?.Invoke(track);
                }
                else
                {
                    Result.Failed++;
                    ProgressErrorEvent?.Invoke(track, error);
                }
            }
            Result.Cancelled = _stop;
            if (importer != null)
            {
                importer.FinishImport();
            }
            Completed?.Invoke(Result.ToString());
        }

        private void CopyTrack(Track track, string directory, string pattern, IITunesImporter importer, FilenameCollisionBehavior behavior)
        {
            if (!File.Exists(track.FilePath))
            {
                throw new FileNotFoundException("File not found on the iPod: " + track.FilePath);
            }
            string path = directory;
            foreach (string part in pattern.Split('\\'))
            {
                path = Path.Combine(path, part.Replace("[Artist]", SafeName(track.Artist)).Replace("[Album]", SafeName(track.Album)).Replace("[Title]", SafeName(track.Title)));
            }
            string extension = Path.GetExtension(track.FilePath);
            string target = path + extension;
            if (File.Exists(target) && behavior == FilenameCollisionBehavior.Skip)
            {
                Result.Skipped++;
                return;
            }
            for (int number = 2; File.Exists(target); number++)
            {
                target = path + " (" + number + ")" + extension;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(track.FilePath, target);
            Result.Copied++;
            if (importer != null && importer.CanImport)
            {
                importer.ImportFile(target, track);
            }
        }

        private static string SafeName(string value)
        {
            value = value ?? "";
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                value = value.Replace(c, '_');
            }
            return value;
        }
    }
}
