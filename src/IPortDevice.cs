namespace TallyConsoleApplication
{
    /// <summary>
    /// A table row that is tied to a port device (a router/switcher entry, or a destination
    /// through its device).
    /// </summary>
    public interface IPortDevice
    {
        PortDevice Port { get; set; }
    }
}
