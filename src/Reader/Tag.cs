namespace Milanix.Reader
{
    /// <summary>
    /// A tag seen by a reader.
    /// </summary>
    public class Tag
    {
        public string EPC { get; set; }

        public string TID { get; set; }

        /// <summary>
        /// The scan the tag was reported in.
        /// </summary>
        public string ScanId { get; set; }
    }

    /// <summary>
    /// Whether a reader is running inventory rounds.
    /// </summary>
    public enum ReaderRunningState
    {
        NotRun,
        Running,
    }
}
