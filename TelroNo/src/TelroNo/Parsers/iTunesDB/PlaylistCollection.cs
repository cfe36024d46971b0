using System.Collections.Generic;

namespace TelroNo.Parsers.iTunesDB
{
    public class PlaylistCollection : List<Playlist>
    {
        /// <summary>
        /// The playlist of that name, or null.
        /// </summary>
        public Playlist GetPlaylistByName(string name)
        {
            return Find(p => p.Name == name);
        }
    }
}
