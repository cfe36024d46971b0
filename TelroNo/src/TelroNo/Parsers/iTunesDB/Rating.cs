namespace TelroNo.Parsers.iTunesDB
{
    public class Rating
    {
        /// <summary>
        /// Stars, 0 to 5.
        /// </summary>
        public int StarRating { get; internal set; }
    }
}
