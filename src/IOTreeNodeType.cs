namespace TallyConsoleApplication
{
    /// <summary>
    /// Whether a router/switcher I/O tree node is an input or an output.
    /// </summary>
    public enum IOTreeNodeType
    {
        INPUT,
        OUTPUT
    }
}
