using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelroNo;
using TelroNo.Export;
using TelroNo.Parsers.iTunesDB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A fresh copy of stubs/iPod for each test.
    /// </summary>
    static class StubIPod
    {
        public static string Copy()
        {
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iPod");
            string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // The source has no trailing separator, so the kept suffix starts with one. For
                // example, ".../iPod/iPod_Control/x" becomes target + "/iPod_Control/x". Empty
                // folders are not copied.
                string copy = target + file.Substring(source.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return target;
        }
    }

    public class ParserTests
    {
        [Fact]
        public void ReadsPlaylistsAndTracks()
        {
            string root = StubIPod.Copy();
            PlaylistCollection playlists = new IPod(root).Playlists;

            // Playlists come back in database order, with the master playlist first.
            Assert.Equal(new[] { "Test iPod", "Road Trip", "Top Rated" }, playlists.Select(p => p.Name));
            Assert.Equal(new[] { true, false, false }, playlists.Select(p => p.IsMaster));
            Assert.Equal(new[] { false, false, true }, playlists.Select(p => p.IsSmartPlaylist));
            Assert.Null(playlists.GetPlaylistByName("Nothing"));
            Playlist roadTrip = playlists.GetPlaylistByName("Road Trip");
            Assert.Equal(new[] { "Yes/No", "Morning", "Lost Song" }, roadTrip.Tracks.Select(t => t.Title));

            Track track = roadTrip.Tracks[0];
            Assert.Equal(new object[] { "Solo", "Singles", 7, 5 }, new object[] { track.Artist, track.Album, track.PlayCount, track.Rating.StarRating });
            Assert.Equal(Path.Combine(root, "iPod_Control", "Music", "F02", "IJKL.m4a"), track.FilePath);
            // These are the master playlist's four tracks in order. Lost Song is the one with 0
            // stars.
            Assert.Equal(new[] { 4, 1, 5, 0 }, playlists[0].Tracks.Select(t => t.Rating.StarRating));
        }
    }

    public class ExporterTests : IITunesImporter
    {
        private readonly List<string> _log = new List<string>();
        private readonly IPod _iPod = new IPod(StubIPod.Copy());
        private readonly IPodFileExporter _exporter;
        private readonly string _target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ExporterTests()
        {
            _exporter = new IPodFileExporter(_iPod);
            _exporter.ProgressEvent += track => _log.Add("progress " + track.Title);
            // Only whether the message names the missing file MNOP.mp3 is logged, so the test does
            // not depend on the rest of the wording.
            _exporter.ProgressErrorEvent += (track, message) => _log.Add("error " + track.Title + ": " + message.Contains("MNOP.mp3"));
            _exporter.Completed += message => _log.Add("completed " + message);
        }

        bool IITunesImporter.CanImport
        {
            get { return true; }
        }

        void IITunesImporter.SetActivePlaylist(string playlistName)
        {
            _log.Add("playlist " + playlistName);
        }

        void IITunesImporter.ImportFile(string filePath, Track iPodTrack)
        {
            // The temp folder prefix is cut off so the log does not depend on it, and the leading
            // separator is kept.
            _log.Add("import " + filePath.Substring(_target.Length) + " " + iPodTrack.Title);
        }

        void IITunesImporter.FinishImport()
        {
            _log.Add("finish");
        }

        private string Read(string path)
        {
            return File.ReadAllText(Path.Combine(_target, path));
        }

        [Fact]
        public void NumbersTakenNamesAndReportsMissingFiles()
        {
            _exporter.SetPlaylistsToCopy(new List<Playlist> { _iPod.Playlists[1], _iPod.Playlists[0] });
            // A track that appears in both playlists is counted once. Road Trip's 3 tracks plus
            // Test iPod's 4 give 4 in total.
            Assert.Equal(4, _exporter.TrackCount);

            // The backslash in the pattern makes Artist a subfolder. A null importer means nothing
            // is sent to iTunes.
            _exporter.PerformCopy(_target, "[Artist]\\[Album] - [Title]", null, IPodFileExporter.FilenameCollisionBehavior.AddNumber);

            Assert.Equal("audio 103\n", Read("Solo/Singles - Yes_No.m4a"));
            Assert.Equal("audio 101\n", Read("The Testers/First Light - Morning.mp3"));
            Assert.Equal("audio 102\n", Read("The Testers/First Light - Morning (2).mp3"));
            // A track whose file is missing raises an error instead of progress, and the run goes
            // on with the next track.
            Assert.Equal(new[] { "progress Yes/No", "progress Morning", "error Lost Song: True", "progress Morning", "completed 3 tracks copied, 0 skipped, 1 failed." }, _log);
        }

        [Fact]
        public void SkipsTakenNamesAndImportsCopiedFilesByPlaylist()
        {
            _exporter.SetPlaylistsToCopy(new List<Playlist> { _iPod.Playlists[1], _iPod.Playlists[0] });

            // With Skip, the second Morning is not written but still raises progress and is
            // counted as skipped.
            _exporter.PerformCopy(_target, "[Artist]\\[Album] - [Title]", this, IPodFileExporter.FilenameCollisionBehavior.Skip);

            Assert.Equal(new[] { "First Light - Morning.mp3" }, Directory.GetFiles(Path.Combine(_target, "The Testers")).Select(Path.GetFileName));
            // Each playlist is made active before its tracks, each copied file is imported before
            // its progress event, and skipped tracks are not imported.
            Assert.Equal(new[]
            {
                "playlist Road Trip", "import /Solo/Singles - Yes_No.m4a Yes/No", "progress Yes/No",
                "import /The Testers/First Light - Morning.mp3 Morning", "progress Morning", "error Lost Song: True",
                "playlist Test iPod", "progress Morning", "finish", "completed 2 tracks copied, 1 skipped, 1 failed."
            }, _log);
        }

        [Fact]
        public void StopCopyingStopsAfterTheTrackInProgress()
        {
            _exporter.SetTracksToCopy(_iPod.Playlists[0].Tracks);
            // This handler is added after the logging one, so the first progress is logged before
            // StopCopying is called.
            _exporter.ProgressEvent += track => _exporter.StopCopying();

            _exporter.PerformCopy(_target, "[Title]", this, IPodFileExporter.FilenameCollisionBehavior.AddNumber);

            // A cancelled run still calls FinishImport, and it adds the cancel notice to the
            // summary.
            Assert.Equal(new[] { "import /Morning.mp3 Morning", "progress Morning", "finish", "completed 1 tracks copied, 0 skipped, 0 failed. Copying was cancelled." }, _log);
        }
    }
}
