// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class ParallelInterfaceDevice : TableEntry
    {
        protected ParallelInterfaceDeviceType _deviceType;
        protected string _serial;
        protected PortDevice _port;
        protected string _size;

        public virtual string ParallelIPAddress { get; set; }
        public virtual string Serial { get; set; }
        public virtual string ParallelTXIType { get; set; }
        public virtual bool IsTCP { get; set; }
        public virtual string PortName { get; set; }
        protected void CalculateRanges() { }
    }
}
