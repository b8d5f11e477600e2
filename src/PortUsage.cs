namespace TallyConsoleApplication
{
    /// <summary>
    /// Which connections a device definition uses: primary and secondary COM ports, a device
    /// address, primary and secondary TCP/IP, and the default network port.
    /// </summary>
    public class PortUsage
    {
        public bool UseComm { get; set; }
        public bool UseSecondaryComm { get; set; }
        public bool UseDeviceAddress { get; set; }
        public bool UseTCPIP { get; set; }
        public bool UseSecondaryTCPIP { get; set; }
        public int DefaultPrimaryNetworkPort { get; set; }
    }
}
