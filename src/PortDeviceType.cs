namespace TallyConsoleApplication
{
    /// <summary>
    /// The kind of device attached to a port.
    /// </summary>
    public enum PortDeviceType
    {
        NONE,
        GENERIC,
        ROUTER,
        SWITCHER,
        VIDDER,
        UMD,
        RCP,
        PARALLEL_4211,
        PARALLEL_4212,
        VIRTUAL_GPI_TCPIP,
        VIRTUAL_GPI_SERIAL
    }
}
