namespace TallyConsoleApplication
{
    /// <summary>
    /// Whether a router/switcher item is an input or an output. ResourceItemIn and
    /// ResourceItemOut are the tree node names for the same two kinds.
    /// </summary>
    public enum ResourceItemType
    {
        INPUT,
        OUTPUT,
        ResourceItemIn = INPUT,
        ResourceItemOut = OUTPUT
    }
}
