namespace TelroNo.Export
{
    /// <summary>
    /// What one PerformCopy did; ToString is the summary shown to the user.
    /// </summary>
    public class ExportResult
    {
        public int Copied { get; internal set; }
        public int Skipped { get; internal set; }
        public int Failed { get; internal set; }
        public bool Cancelled { get; internal set; }

        public override string ToString()
        {
            return string.Format("{0} tracks copied, {1} skipped, {2} failed.", Copied, Skipped, Failed) + (Cancelled ? " Copying was cancelled." : "");
        }
    }
}
