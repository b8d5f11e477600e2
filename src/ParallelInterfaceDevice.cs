using System;
using System.Collections;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A parallel (GPI) interface device on a GPI port: a 4211 or 4212 unit, a control panel or
    /// a virtual GPI receiver. It takes Size consecutive GPI addresses on its port, after the
    /// devices of the same kind listed before it on that port; the first of them is Address
    /// (also MinAddressRange). Its GPI inputs can be given aliases (GPIInputDefTable).
    /// </summary>
    public class ParallelInterfaceDevice : TableEntry, ITableEntry
    {
        #region Fields

        protected ParallelInterfaceDeviceType _deviceType = ParallelInterfaceDeviceType.NONE;
        protected string _serial;
        protected PortDevice _port;
        protected string _size;

        private string _address;
        private int _minAddressRange;
        private SortableBindingList<GPIInputDefinition> _gpiInputDefTable;
        private Hashtable _gpiInputDefHash;

        #endregion

        public ParallelInterfaceDevice() : base()
        {
            _gpiInputDefTable = new SortableBindingList<GPIInputDefinition>();
            _gpiInputDefTable.AllowEdit = true;
            _gpiInputDefTable.AllowNew = true;
            _gpiInputDefTable.AllowRemove = true;
            _gpiInputDefHash = new Hashtable();
        }

        /// <summary>
        /// The port and the alias table are shared with the copy.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ParallelInterfaceDevice d = (ParallelInterfaceDevice)e;
            d._deviceType = _deviceType;
            d._serial = _serial;
            d._port = _port;
            d._size = _size;
            d._address = _address;
            d._minAddressRange = _minAddressRange;
            d._gpiInputDefTable = _gpiInputDefTable;
            d._gpiInputDefHash = _gpiInputDefHash;
        }

        #region Properties

        public ParallelInterfaceDeviceType DeviceType
        {
            get { return _deviceType; }
        }

        public PortDevice Port
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// The port's name; a port no longer in the port list reads as "" and is forgotten.
        /// </summary>
        public virtual string PortName
        {
            get
            {
                if (_port != null)
                {
                    _port = FindPort(_port.Name);
                    if (_port != null)
                        return _port.Name;
                }
                return "";
            }
            set
            {
                _port = FindPort(value);
                CalculateRanges();
            }
        }

        public virtual string Serial
        {
            get { return _serial; }
            set { _serial = value; }
        }

        /// <summary>
        /// Number of GPI addresses the device takes; setting it recalculates the address range.
        /// </summary>
        public string Size
        {
            get { return _size; }
            set
            {
                _size = value;
                CalculateRanges();
            }
        }

        /// <summary>
        /// First GPI address of the device, in the same address space as the port's GPI base.
        /// </summary>
        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public int MinAddressRange
        {
            get { return _minAddressRange; }
        }

        /// <summary>
        /// Only devices reached over IP have an address; others read null and ignore a set.
        /// </summary>
        public virtual string ParallelIPAddress
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Only 4212 units have a TXI type; others read null and ignore a set.
        /// </summary>
        public virtual string ParallelTXIType
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Only 4212 units can be reached over TCP; others read false and ignore a set.
        /// </summary>
        public virtual bool IsTCP
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Aliases of the device's GPI inputs.
        /// </summary>
        public SortableBindingList<GPIInputDefinition> GPIInputDefTable
        {
            get { return _gpiInputDefTable; }
            set { _gpiInputDefTable = value; }
        }

        /// <summary>
        /// The aliases keyed by primary key.
        /// </summary>
        public Hashtable GetGPIInputDefHash()
        {
            return _gpiInputDefHash;
        }

        public override string EntryInfo
        {
            get
            {
                return base.EntryInfo + "\r\n" + string.Format("Device Type: {0}\r\nPort: {1}\r\nSize: {2}\r\nAddress: {3}",
                    DeviceType, PortName, Size, Address);
            }
        }

        #endregion

        #region Address range

        /// <summary>
        /// Places the device on its port: its range starts at the port's GPI base address (0 if
        /// not numeric) plus the sizes of the devices of the same kind listed before it on the
        /// same port. Nothing changes while the device has no port.
        /// </summary>
        protected void CalculateRanges()
        {
            if (_port == null)
            {
                return;
            }
            int start = Utils.IsNumeric(_port.GPIBaseAddress) ? Convert.ToInt32(_port.GPIBaseAddress) : 0;
            IEnumerable devices = GetDevicesOfSameType();
            if (devices != null)
            {
                foreach (ParallelInterfaceDevice d in devices)
                {
                    if (d == this)
                    {
                        break;
                    }
                    if (d.Port == _port && Utils.IsNumeric(d.Size))
                    {
                        start += Convert.ToInt32(d.Size);
                    }
                }
            }
            _minAddressRange = start;
            _address = start.ToString();
        }

        private IEnumerable GetDevicesOfSameType()
        {
            switch (_deviceType)
            {
                case ParallelInterfaceDeviceType.PARALLEL_4211:
                    return Tables.interfaceDevice4211List.GetUnsortedList();
                case ParallelInterfaceDeviceType.PARALLEL_4212:
                    return Tables.interfaceDevice4212List.GetUnsortedList();
                case ParallelInterfaceDeviceType.RCP:
                    return Tables.interfaceDeviceRCPList.GetUnsortedList();
                case ParallelInterfaceDeviceType.VIRTUAL_GPI:
                    return Tables.interfaceDeviceVGPIList.GetUnsortedList();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Looks a port up by name among the ports of the kind this device uses.
        /// </summary>
        private PortDevice FindPort(string name)
        {
            switch (_deviceType)
            {
                case ParallelInterfaceDeviceType.PARALLEL_4211:
                    return PortDeviceList.GetPortDevice(name, PortDeviceType.PARALLEL_4211);
                case ParallelInterfaceDeviceType.PARALLEL_4212:
                    return PortDeviceList.GetPortDevice(name, PortDeviceType.PARALLEL_4212);
                case ParallelInterfaceDeviceType.RCP:
                    return PortDeviceList.GetPortDevice(name, PortDeviceType.RCP);
                case ParallelInterfaceDeviceType.VIRTUAL_GPI:
                    PortDevice port = PortDeviceList.GetPortDevice(name, PortDeviceType.VIRTUAL_GPI_TCPIP);
                    return port ?? PortDeviceList.GetPortDevice(name, PortDeviceType.VIRTUAL_GPI_SERIAL);
                default:
                    return null;
            }
        }

        #endregion
    }
}
