namespace TallyConsoleApplication
{
    /// <summary>
    /// How a display object's content is overridden: by replacing its text or its style. The
    /// registry stores the integer value.
    /// </summary>
    public enum DisplayObjectOverrideTypes
    {
        TEXT_OVERRIDE,
        STYLE_OVERRIDE
    }
}
