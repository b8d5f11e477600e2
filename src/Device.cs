namespace TallyConsoleApplication
{
    /// <summary>
    /// Device roles named by the port type that fills them.
    /// </summary>
    public static class Device
    {
        public static class DeviceType
        {
            /// <summary>
            /// The device that hosts default program/preset bus destinations: a router port.
            /// </summary>
            public const PortDeviceType ROUTER_HOST = PortDeviceType.ROUTER;
        }
    }
}
