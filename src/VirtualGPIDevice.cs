namespace TallyConsoleApplication
{
    /// <summary>
    /// The virtual GPI receiver of a virtual GPI port: GPI outputs sent to it are forwarded to
    /// the receiver's IP address.
    /// </summary>
    public class VirtualGPIDevice : ParallelInterfaceDevice
    {
        private string _ipAddress;

        public VirtualGPIDevice() : base()
        {
            _deviceType = ParallelInterfaceDeviceType.VIRTUAL_GPI;
        }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((VirtualGPIDevice)e)._ipAddress = _ipAddress;
        }

        public override string ParallelIPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        public override string EntryInfo
        {
            get { return base.EntryInfo + "\r\nIP Address: " + ParallelIPAddress; }
        }
    }
}
