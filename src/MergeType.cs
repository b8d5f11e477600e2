namespace TallyConsoleApplication
{
    /// <summary>
    /// What a merge does with an entry whose name is already in the table.
    /// </summary>
    public enum MergeType
    {
        ASK_USER,
        OVERWRITE,
        LEAVE
    }
}
