namespace TallyConsoleApplication
{
    /// <summary>
    /// The outcome of inserting a row into a table: added, put in place of a row with the same
    /// key, skipped because the key was taken, or the whole operation cancelled by the user.
    /// </summary>
    public enum TableOperationResult
    {
        ADDED,
        REPLACED,
        SKIPPED,
        CANCELLED
    }
}
