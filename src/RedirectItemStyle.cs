namespace TallyConsoleApplication
{
    /// <summary>
    /// Which of an item's names are taken from another item (drag-and-dropped "Device::IO"
    /// specs) instead of typed in. UNKNOWN is an unrecognised setting, sent as no redirect.
    /// </summary>
    public enum RedirectItemStyle
    {
        UNKNOWN = -1,
        NONE = 0,
        SHORT_NAME = 1,
        LONG_NAME = 2,
        BOTH = 3
    }
}
