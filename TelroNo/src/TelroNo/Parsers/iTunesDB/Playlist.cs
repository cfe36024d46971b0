using System.Collections.Generic;

namespace TelroNo.Parsers.iTunesDB
{
    /// <summary>
    /// One playlist (mhyp) and its tracks in order.
    /// </summary>
    public class Playlist
    {
        public Playlist()
        {
            Tracks = new List<Track>();
        }

        public string Name { get; internal set; }
        public bool IsMaster { get; internal set; }
        public bool IsSmartPlaylist { get; internal set; }
        public List<Track> Tracks { get; private set; }

        public int TrackCount
        {
            get { return Tracks.Count; }
        }
    }
}
