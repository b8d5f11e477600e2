namespace TallyConsoleApplication
{
    /// <summary>
    /// What a table row is keyed by: its name, or the unique ID it keeps across renames.
    /// </summary>
    public enum PrimaryKeyType
    {
        NAME,
        UNIQUE_ID
    }
}
