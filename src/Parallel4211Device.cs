namespace TallyConsoleApplication
{
    /// <summary>
    /// A 4211 parallel interface unit on a serial GPI port; its size is set by the user.
    /// </summary>
    public class Parallel4211Device : ParallelInterfaceDevice
    {
        public Parallel4211Device() : base()
        {
            _deviceType = ParallelInterfaceDeviceType.PARALLEL_4211;
        }
    }
}
