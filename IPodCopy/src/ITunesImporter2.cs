/*
 * Serves as the exporter's importer in iTunes mode without touching iTunes. Each ImportFile call
 * records the copied file's path, the current playlist name, play count and star rating in a list.
 * ExportTracks later reads that list through getITunesTrackStore and replays it into iTunes.
 */
using System.Collections.Generic;
using TelroNo.Export;
using TelroNo.Parsers.iTunesDB;
using System.Windows.Forms;

namespace IPodCopy
{
    class CITunesTrack
    {
        public string src;
        public string userPlaylistName;
        public int playCount;
        public int rating;

        public CITunesTrack()
        {
        }
    }

    class ITunesImporter2 : IITunesImporter
    {
        private TelroNo.IPod _iPod;
        private string _activePlayList;
        private List<CITunesTrack> _cITunesTrackStore;

        public ITunesImporter2()
        {
            _cITunesTrackStore = new List<CITunesTrack>();
        }

        public bool CanImport
        {
            get {return true;}
        }

        public TelroNo.IPod iPod
        {
            set { _iPod = value; }
        }

        /// <summary>
        /// iPod must be set first. A name matching a master or smart playlist on the iPod becomes
        /// an empty string, which later means no playlist is added to.
        /// </summary>
        public void SetActivePlaylist(string playlistName)
        {
            Playlist p = _iPod.Playlists.GetPlaylistByName(playlistName);
            if (p != null && (p.IsMaster || p.IsSmartPlaylist))
            {
                _activePlayList = "";
            }
            else
            {
                _activePlayList = playlistName;
            }

        }

        public void ImportFile(string filePath, TelroNo.Parsers.iTunesDB.Track iPodTrack)
        {
            CITunesTrack cITunesTrack = new CITunesTrack();
            cITunesTrack.src = filePath;
            cITunesTrack.userPlaylistName = _activePlayList;
            cITunesTrack.playCount = iPodTrack.PlayCount;
            cITunesTrack.rating = iPodTrack.Rating.StarRating;

            _cITunesTrackStore.Add(cITunesTrack);
        }

        public void FinishImport() { }

        /// <summary>
        /// Returns the list itself, so the caller sees every record added so far.
        /// </summary>
        public List<CITunesTrack> getITunesTrackStore()
        {
            return _cITunesTrackStore;
        }

    }

}
