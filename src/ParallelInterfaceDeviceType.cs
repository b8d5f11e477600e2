namespace TallyConsoleApplication
{
    /// <summary>
    /// The kind of parallel (GPI) interface device; saved by name in session files.
    /// </summary>
    public enum ParallelInterfaceDeviceType
    {
        NONE,
        PARALLEL_4211,
        PARALLEL_4212,
        RCP,
        VIRTUAL_GPI
    }
}
