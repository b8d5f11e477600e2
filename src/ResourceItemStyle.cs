namespace TallyConsoleApplication
{
    /// <summary>
    /// Which name a display shows for an item; the value is what is sent to the TSI. The last
    /// choice of each style column points at the other style column, so STYLE_A and STYLE_B share
    /// a value.
    /// </summary>
    public enum ResourceItemStyle
    {
        NONE = 0,
        SECONDARY = 1,
        SHORT_NAME = 2,
        LONG_NAME = 3,
        STYLE_A = 4,
        STYLE_B = 4
    }
}
