namespace TelroNo.Parsers.iTunesDB
{
    /// <summary>
    /// One track (mhit) of the iPod's database.
    /// </summary>
    public class Track
    {
        public string Title { get; internal set; }
        public string Artist { get; internal set; }
        public string Album { get; internal set; }
        public int PlayCount { get; internal set; }
        public Rating Rating { get; internal set; }

        /// <summary>
        /// The full path of the track's file on the mounted iPod, read from its location string.
        /// </summary>
        public string FilePath { get; internal set; }
    }
}
