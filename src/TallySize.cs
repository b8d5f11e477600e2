namespace TallyConsoleApplication
{
    /// <summary>
    /// Size of the tally text drawn on a display object. Session files and the registry store the
    /// integer value, so the order must not change.
    /// </summary>
    public enum TallySize
    {
        /// <summary>Text scaled to the height of the text area.</summary>
        ENTIRE_DISPLAY,
        SMALL,
        MEDIUM,
        LARGE,
        /// <summary>Text in the object's custom font size.</summary>
        CUSTOM
    }
}
