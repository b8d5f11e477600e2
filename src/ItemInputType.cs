namespace TallyConsoleApplication
{
    /// <summary>
    /// A router input is either a plain input or a re-entry of one of the router's own outputs.
    /// </summary>
    public enum ItemInputType
    {
        NORMAL,
        REENTRY
    }
}
