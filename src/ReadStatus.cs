namespace TallyConsoleApplication
{
    /// <summary>
    /// How reading a session file ended.
    /// </summary>
    public enum ReadStatus
    {
        SUCCESS,
        FAILED,
        CANCELLED
    }
}
