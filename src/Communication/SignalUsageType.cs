namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// How a signal definition (DS message) is used, sent as one decimal digit: a plain signal,
    /// the program (on-air) tally or the preset (next-air) tally.
    /// </summary>
    public enum SignalUsageType
    {
        SIGNAL_NORMAL = 0,
        SIGNAL_ONAIR = 1,
        SIGNAL_NEXTAIR = 2
    }
}
