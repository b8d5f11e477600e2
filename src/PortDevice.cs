using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A port of a TSI unit and the device attached to it: the device's kind and definition
    /// (protocol), the unit it is on, and how it is reached (serial ports and settings, device
    /// address, primary/secondary IP address and port, or a list of multiviewer addresses).
    /// </summary>
    public class PortDevice : TableEntry, ITableEntry
    {
        #region Fields

        /// <summary>
        /// The device definition from the resource or status device library; null when the
        /// protocol is not known.
        /// </summary>
        public DeviceTemplateInfo deviceInfo;

        private string _primaryIPOctets = "";
        private string _secondaryIPOctets = "";
        private List<string> _mvpIPAddressList = new List<string>();

        #endregion

        public PortDevice()
        {
            Type = PortDeviceType.NONE;
            SetDefaultCommParameters(this);
        }

        #region Device

        public PortDeviceType Type { get; set; }

        public PortDeviceType GetPortDeviceType()
        {
            return Type;
        }

        /// <summary>
        /// The protocol (definition alias) the device speaks.
        /// </summary>
        public string Protocol { get; set; }

        /// <summary>
        /// Which connections the device's definition uses; none without a definition.
        /// </summary>
        public PortUsage PortUsage
        {
            get
            {
                if (deviceInfo != null && deviceInfo.Port != null)
                {
                    return deviceInfo.Port;
                }
                return new PortUsage();
            }
        }

        public ResourceDeviceTemplate.ResourceDeviceInfo GetResourceDeviceInfo()
        {
            return deviceInfo as ResourceDeviceTemplate.ResourceDeviceInfo;
        }

        public StatusDeviceTemplate.StatusDeviceInfo GetStatusDeviceInfo()
        {
            return deviceInfo as StatusDeviceTemplate.StatusDeviceInfo;
        }

        /// <summary>
        /// Group name under which a UMD port's displays are known.
        /// </summary>
        public string VIPGroupName { get; set; }

        public string UniqueIndex { get; set; }

        #endregion

        #region TSI unit

        /// <summary>
        /// Name of the TSI unit the port is on.
        /// </summary>
        public string TSIName { get; set; }

        /// <summary>
        /// The TSI unit named by TSIName; null when there is none of that name.
        /// </summary>
        public TSISystem TSISystem
        {
            get { return TSISystemList.GetTSISystem(TSIName); }
        }

        /// <summary>
        /// The unit port index the device is on: 12 (0x0C) for TCP/IP, n-1 for serial port
        /// "COMn", otherwise 0.
        /// </summary>
        public int PrimaryPortIdx
        {
            get
            {
                if (PortUsage.UseTCPIP)
                {
                    return 0x0c;
                }
                if (PortUsage.UseComm && PrimaryCOMPort != null && PrimaryCOMPort.Length > 3 &&
                    Utils.IsNumeric(PrimaryCOMPort.Substring(3)))
                {
                    return Convert.ToInt32(PrimaryCOMPort.Substring(3)) - 1;
                }
                return 0;
            }
        }

        #endregion

        #region Serial

        public string PrimaryCOMPort { get; set; }

        public string SecondaryCOMPort { get; set; }

        public string DeviceAddress { get; set; }

        /// <summary>
        /// When false the unit uses the definition's serial settings.
        /// </summary>
        public bool OverrideCommSettings { get; set; }

        public string BaudRate { get; set; }

        public string DataBits { get; set; }

        public string StopBits { get; set; }

        /// <summary>
        /// "None", "Even", "Odd", ...; the first letter is what is sent.
        /// </summary>
        public string Parity { get; set; }

        /// <summary>
        /// The serial settings sent with a resource device, e.g. "38400N81"; empty when the
        /// definition's own settings apply.
        /// </summary>
        public string CommSettings
        {
            get
            {
                if (!OverrideCommSettings || string.IsNullOrEmpty(Parity))
                {
                    return "";
                }
                return BaudRate + Parity[0] + DataBits + StopBits;
            }
        }

        /// <summary>
        /// Resets a device's connection settings to the defaults its definition starts with.
        /// </summary>
        public void SetDefaultCommParameters(PortDevice device)
        {
            device.OverrideCommSettings = false;
            device.BaudRate = "38400";
            device.DataBits = "8";
            device.StopBits = "1";
            device.Parity = "None";
            device.OverridePrimaryIPPort = false;
            device.OverrideSecondaryIPPort = false;
            device.PrimaryOverridePort = "";
            device.SecondaryOverridePort = "";
        }

        #endregion

        #region IP

        /// <summary>
        /// The primary address as typed; setting "a.b.c.d:port" also sets the override port.
        /// </summary>
        public string IPAddress1
        {
            get { return GetIPAddress1().ToString(); }
            set
            {
                IPAddress ip = new IPAddress(value);
                _primaryIPOctets = ip.Octets;
                if (ip.HasPort())
                {
                    PrimaryOverridePort = ip.PortValue;
                }
            }
        }

        public string IPAddress2
        {
            get { return GetIPAddress2().ToString(); }
            set
            {
                IPAddress ip = new IPAddress(value);
                _secondaryIPOctets = ip.Octets;
                if (ip.HasPort())
                {
                    SecondaryOverridePort = ip.PortValue;
                }
            }
        }

        /// <summary>
        /// The primary address without a port.
        /// </summary>
        public string PrimaryIPOctets
        {
            get { return _primaryIPOctets; }
            set { _primaryIPOctets = (value ?? "").Trim(); }
        }

        public string SecondaryIPOctets
        {
            get { return _secondaryIPOctets; }
            set { _secondaryIPOctets = (value ?? "").Trim(); }
        }

        public bool OverridePrimaryIPPort { get; set; }

        public bool OverrideSecondaryIPPort { get; set; }

        /// <summary>
        /// The TCP port typed for the primary address, used when OverridePrimaryIPPort is set.
        /// </summary>
        public string PrimaryOverridePort { get; set; }

        public string SecondaryOverridePort { get; set; }

        /// <summary>
        /// The primary address with the typed port, if any.
        /// </summary>
        public IPAddress GetIPAddress1()
        {
            IPAddress ip = new IPAddress();
            ip.SetAddress(_primaryIPOctets, PrimaryOverridePort);
            return ip;
        }

        public IPAddress GetIPAddress2()
        {
            IPAddress ip = new IPAddress();
            ip.SetAddress(_secondaryIPOctets, SecondaryOverridePort);
            return ip;
        }

        /// <summary>
        /// The TCP port the unit connects to: the typed one when overridden, else the
        /// definition's default.
        /// </summary>
        public string PrimaryIPPort
        {
            get { return GetPort(OverridePrimaryIPPort, PrimaryOverridePort); }
        }

        public string SecondaryIPPort
        {
            get { return GetPort(OverrideSecondaryIPPort, SecondaryOverridePort); }
        }

        private string GetPort(bool overridePort, string port)
        {
            if (overridePort && !string.IsNullOrEmpty(port))
            {
                return port.Trim();
            }
            return PortUsage.DefaultPrimaryNetworkPort.ToString();
        }

        /// <summary>
        /// Addresses of a video multiviewer's units.
        /// </summary>
        public List<string> MVPIPAddressList
        {
            get { return _mvpIPAddressList; }
        }

        #endregion

        #region GPI

        /// <summary>
        /// First GPI address of a GPI port's address block.
        /// </summary>
        public string GPIBaseAddress { get; set; }

        /// <summary>
        /// The port's parallel address block starts at its GPI base address.
        /// </summary>
        public string ParallelAddressBlock
        {
            get { return GPIBaseAddress; }
        }

        #endregion

        #region Router

        public bool UsedAsShortNameSource { get; set; }

        public bool UsedAsLongNameSource { get; set; }

        public bool CreatesAllInputs { get; set; }

        public bool CreatesAllOutputs { get; set; }

        public bool NonVolatile { get; set; }

        public bool UseDefaultReEntries { get; set; }

        public bool ModifiedDefaultReEntries { get; set; }

        #endregion

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            PortDevice d = (PortDevice)e;
            d.deviceInfo = deviceInfo;
            d.Type = Type;
            d.Protocol = Protocol;
            d.VIPGroupName = VIPGroupName;
            d.UniqueIndex = UniqueIndex;
            d.TSIName = TSIName;
            d.PrimaryCOMPort = PrimaryCOMPort;
            d.SecondaryCOMPort = SecondaryCOMPort;
            d.DeviceAddress = DeviceAddress;
            d.OverrideCommSettings = OverrideCommSettings;
            d.BaudRate = BaudRate;
            d.DataBits = DataBits;
            d.StopBits = StopBits;
            d.Parity = Parity;
            d._primaryIPOctets = _primaryIPOctets;
            d._secondaryIPOctets = _secondaryIPOctets;
            d.OverridePrimaryIPPort = OverridePrimaryIPPort;
            d.OverrideSecondaryIPPort = OverrideSecondaryIPPort;
            d.PrimaryOverridePort = PrimaryOverridePort;
            d.SecondaryOverridePort = SecondaryOverridePort;
            d._mvpIPAddressList = new List<string>(_mvpIPAddressList);
            d.GPIBaseAddress = GPIBaseAddress;
            d.UsedAsShortNameSource = UsedAsShortNameSource;
            d.UsedAsLongNameSource = UsedAsLongNameSource;
            d.CreatesAllInputs = CreatesAllInputs;
            d.CreatesAllOutputs = CreatesAllOutputs;
            d.NonVolatile = NonVolatile;
            d.UseDefaultReEntries = UseDefaultReEntries;
            d.ModifiedDefaultReEntries = ModifiedDefaultReEntries;
        }
    }
}
