namespace TallyConsoleApplication
{
    /// <summary>
    /// A remote control panel on an RCP port, identified by its serial number; its buttons are
    /// GPI inputs and its LEDs are the outputs of the matching CPanel.
    /// </summary>
    public class RCPDevice : ParallelInterfaceDevice
    {
        public RCPDevice() : base()
        {
            _deviceType = ParallelInterfaceDeviceType.RCP;
        }

        public override string EntryInfo
        {
            get { return base.EntryInfo + "\r\nSerial #: " + Serial; }
        }
    }
}
