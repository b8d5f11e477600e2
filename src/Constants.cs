namespace TallyConsoleApplication
{
    /// <summary>
    /// Names and markers shared by several parts of the program.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// How a status message is shown: plainly, or as an error.
        /// </summary>
        public enum ErrorState
        {
            Neutral,
            Error
        }

        /// <summary>
        /// File name of the list of remote TSI units, kept in the user's application data folder.
        /// </summary>
        public const string default_tsiview_list = "RemoteTSIs.json";

        /// <summary>
        /// Name of the folder that holds configuration backups.
        /// </summary>
        public const string TC2Backups = "TC2Backups";

        /// <summary>
        /// An expression whose name starts with this is a comment and is not sent to the TSI.
        /// </summary>
        public const string COMMENT_SYMBOL = "//";
    }
}
