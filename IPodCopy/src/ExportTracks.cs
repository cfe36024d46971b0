/*
 * Copies a chosen set of iPod tracks either into a folder or, through that folder, into the iTunes
 * library. The caller builds it with the iPod and a mode, sets exportDirectory, picks tracks or
 * playlists, and then calls doExport. doExport shows a modal ProgressForm while a worker thread
 * runs the exporter's copy. The exporter's events advance the shared counter, update the form, and
 * close it when the copy completes. In iTunes mode the copy also fills ITunesImporter2's store,
 * which is then replayed into iTunes through COM after the iPod is ejected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TelroNo.Export;
using TelroNo.Parsers.iTunesDB;
using iTunesLib;

namespace IPodCopy
{
    class ExportTracks
    {
        /// <summary>
        /// The constructor maps any value other than ExportToITunes to ExportToFolder.
        /// </summary>
        public enum ExportTpyes
        {
            ExportToFolder = 0,
            ExportToITunes = 1
        }

        private IPodFileExporter _exporter;
        private ITunesImporter2 _iTunesImporter;
        private string _exportDirectory;
        private Thread _workThread;
        private ProgressForm _progressForm;
        /// <summary>
        /// This counts every processed track, successes and failures alike, and _exportCount is the
        /// total shown in the text and used as the bar maximum.
        /// </summary>
        private int _exportedCount;
        private int _exportCount;
        private ExportTpyes _exportType;
        private TelroNo.IPod _iPod;
        private iTunesApp _iTunes;

        public string exportDirectory
        {
            get { return _exportDirectory; }
            set { _exportDirectory = value; }
        }

        /// <summary>
        /// In iTunes mode the importer gets the iPod, which SetActivePlaylist needs. In folder mode
        /// it stays null, and threadDoExport checks for that. The wired handlers use _progressForm,
        /// which doExport creates before the copy starts.
        /// </summary>
        public ExportTracks(TelroNo.IPod iPod, ExportTpyes exportType)
        {
            _iPod = iPod;
            _exporter = new IPodFileExporter(_iPod);
            if (ExportTpyes.ExportToITunes == exportType)
            {
                _exportType = ExportTpyes.ExportToITunes;
                _iTunesImporter = new ITunesImporter2();
                _iTunesImporter.iPod = _iPod;
            }
            else
            {
                _exportType = ExportTpyes.ExportToFolder;
                _iTunesImporter = null;
            }
            _exporter.Completed += new IPodFileExporter.CompletedEventHandler(Exporter_Completed);
            _exporter.ProgressErrorEvent += new IPodFileExporter.ProgressErrorEventHandler(Exporter_ProgressErrorEvent);
            _exporter.ProgressEvent += new IPodFileExporter.ProgressEventHandler(Exporter_ProgressEvent);
        }

        /// <summary>
        /// In iTunes mode each recorded track is tagged with the playlist "From " plus the product
        /// name. If that name exists on the iPod as a master or smart playlist, SetActivePlaylist
        /// blanks it instead.
        /// </summary>
        public void setTrackToCopy(List<Track> tracks)
        {
            _exporter.SetTracksToCopy(tracks);
            if (_exportType == ExportTpyes.ExportToITunes)
            {
                _iTunesImporter.SetActivePlaylist("From " + Application.ProductName);
            }
            _exportCount = _exporter.TrackCount;
        }

        /// <summary>
        /// The total starts as the exporter's track count. If the list holds a master playlist, the
        /// first one found replaces the total with its own TrackCount and the scan stops.
        /// </summary>
        public void setPlaylistToCopy(List<Playlist> playlists)
        {
            _exporter.SetPlaylistsToCopy(playlists);
            _exportCount = _exporter.TrackCount;
            foreach (Playlist playlist in playlists)
            {
                if (playlist.IsMaster)
                {
                    _exportCount = playlist.TrackCount;
                    return;
                }
            }
        }

        /// <summary>
        /// The Cancel flag is checked only here, so a cancel calls StopCopying after the next
        /// successful track. For example, with 10 tracks the third success shows "Copying 3 of 10 :
        /// title".
        /// </summary>
        private void Exporter_ProgressEvent(Track track)
        {
            _exportedCount++;
            _progressForm.setProgressValues(_exportedCount);
            _progressForm.setLableText(string.Format("Copying {0} of {1} : {2}", _exportedCount, _exportCount, track.Title));
            if (_progressForm.manualCancel)
            {
                _exporter.StopCopying();
            }
        }

        /// <summary>
        /// A failed track still advances the counter, so the bar reaches the total even when copies
        /// fail. The error message is not shown.
        /// </summary>
        private void Exporter_ProgressErrorEvent(Track track, string errorMessage)
        {
            _exportedCount++;
            _progressForm.setProgressValues(_exportedCount);
            _progressForm.setLableText(string.Format("Copying {0} of {1} failed : {2}", _exportedCount, _exportCount, track.Title));
        }

        /// <summary>
        /// Closing the form ends ShowDialog in doExport, which then continues to the iTunes step
        /// and the result message.
        /// </summary>
        private void Exporter_Completed(string message)
        {
            _progressForm.closeForm();
        }

        /// <summary>
        /// Returns at once when the exporter has no tracks, so a track or playlist selection must
        /// come first.
        /// </summary>
        public void doExport()
        {
            if (_exporter.TrackCount < 1)
            {
                return;
            }
            if (!Directory.Exists(_exportDirectory))
            {
                Directory.CreateDirectory(_exportDirectory);
            }
            _exportedCount = 0;
            _progressForm = new ProgressForm(0, _exportCount);
            // As a background thread, the worker does not keep the process alive. It starts once
            // the dialog is shown, and ShowDialog blocks until Exporter_Completed closes the form.
            _workThread = new Thread(new ThreadStart(threadDoExport));
            _workThread.IsBackground = true;
            // Starting on Shown means the form's window handle exists before the worker's Invoke
            // calls reach it.
            _progressForm.Shown += delegate { _workThread.Start(); };
            _progressForm.ShowDialog();

            // Runs only when at least one file was recorded and the user did not cancel. Eject
            // failures are ignored, so the prompts and the import still go ahead.
            if (ExportTpyes.ExportToITunes == _exportType && _iTunesImporter.getITunesTrackStore().Count > 0 && !_progressForm.manualCancel)
            {
                MessageBox.Show("Your iPod/iPhone will now be disconnected to avoid potential interactions between iPod and iTunes.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                _iPod.ReleaseLock();
                try
                {
                    _iPod.Eject();
                }
                catch (Exception)
                {
                }
                MessageBox.Show("Please physically disconnect your iPod/iPhone. \n\n Click OK after disconnected.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                MessageBox.Show("Do not use iTunes during copying. \n\n If there is any iTunes messages, close the message.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                exportTracksToITunes();
            }

            string result = _exporter.Result.ToString();
            MessageBox.Show(result, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Both modes use the same name pattern. In iTunes mode colliding names are skipped and
        /// each copied file goes to the importer; in folder mode a number is added instead and no
        /// importer is used.
        /// </summary>
        private void threadDoExport()
        {
            if (ExportTpyes.ExportToITunes == _exportType && _iTunesImporter != null)
            {
                _exporter.PerformCopy(_exportDirectory, "[Artist]\\[Album] - [Title]", _iTunesImporter, IPodFileExporter.FilenameCollisionBehavior.Skip);
            }
            else
            {
                _exporter.PerformCopy(_exportDirectory, "[Artist]\\[Album] - [Title]", null, IPodFileExporter.FilenameCollisionBehavior.AddNumber);
            }
        }

        /// <summary>
        /// An empty store, or an iTunes COM object that cannot be created, ends this method without
        /// changes.
        /// </summary>
        private void exportTracksToITunes()
        {
            List<CITunesTrack> trackStore = _iTunesImporter.getITunesTrackStore();
            if (trackStore.Count < 1)
            {
                return;
            }
            try
            {
                _iTunes = new iTunesAppClass();
            }
            catch (Exception)
            {
                MessageBox.Show("iTunes could not be found. \n\nIf you want to copy to iTunes, please install iTunes first");
                return;
            }
            _iTunes.ForceToForegroundOnDialog = true;
            Thread.Sleep(200);

            foreach (CITunesTrack cITunesTrack in trackStore)
            {
                // Each AddFile is polled every 200 ms until it finishes, so files are added one
                // after another.
                IITOperationStatus status = _iTunes.LibraryPlaylist.AddFile(cITunesTrack.src);
                while (status.InProgress)
                {
                    Thread.Sleep(200);
                }
                try
                {
                    // The COM Tracks collection is 1-based, so index 1 is the added track.
                    // StarRating times 20 gives the rating, for example 4 stars become 80. A
                    // failure here leaves the file added but without rating or play count.
                    IITTrack track = status.Tracks[1];
                    track.Rating = cITunesTrack.rating * 20;
                    track.PlayedCount = cITunesTrack.playCount;
                }
                catch (Exception)
                {
                }
                // A non-empty name also adds the file to that user playlist, which is looked up or
                // created again for each track.
                if ("" != cITunesTrack.userPlaylistName)
                {
                    IITPlaylist playlist = createItunesPlaylist(cITunesTrack.userPlaylistName);
                    IITUserPlaylist userPlaylist = playlist as IITUserPlaylist;
                    status = userPlaylist.AddFile(cITunesTrack.src);
                    while (status.InProgress)
                    {
                        Thread.Sleep(200);
                    }
                }
            }
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Scans the 1-based collection up to Count inclusive for a user playlist with this exact
        /// name. It creates one only when none matches, so repeated names reuse one playlist.
        /// </summary>
        private IITPlaylist createItunesPlaylist(string playlistName)
        {
            IITPlaylistCollection playlists = _iTunes.LibrarySource.Playlists;
            for (int i = 1; i <= playlists.Count; i++)
            {
                IITPlaylist playlist = playlists[i];
                if (playlist.Kind == ITPlaylistKind.ITPlaylistKindUser && playlist.Name == playlistName)
                {
                    return playlist;
                }
            }
            return _iTunes.CreatePlaylist(playlistName);
        }
    }
}
