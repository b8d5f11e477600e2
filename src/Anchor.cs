namespace TallyConsoleApplication
{
    /// <summary>
    /// The edge of its boundary an overlay keeps to when it is shorter than the boundary.
    /// </summary>
    public enum Anchor
    {
        NONE,
        TOP,
        BOTTOM
    }
}
