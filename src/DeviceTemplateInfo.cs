using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// This class is used to classify which device port is used by which tally function and determines
    /// overall port usage, i.e. tc, tsi, gpio or tcp/ip
    /// 
    /// This class is just a "container" not an active, method-containing class
    /// </summary>
    public class DeviceTemplateInfo
    {
        private string _deviceID;               // RP245 of   "normal", "a-bus", "cam_pgm"
        private int _legacyDeviceIndex;
        private int _TSIDeviceIndex;
        private int _TCPDeviceIndex;
        private int _GPIODeviceIndex;
        private string _alias;
        private PortUsage _portUsage;
        private PortDeviceType _portDeviceType;
        private List<string> _relatedAliasList;

        public DeviceTemplateInfo()
        {
            // Port, LegacyDeviceIndex and TSIDeviceIndex keep their defaults, while the GPIO and
            // TCP indexes use -1 to mean unassigned.
            Port = null;
            Type = PortDeviceType.NONE;
            _GPIODeviceIndex = -1;
            _TCPDeviceIndex = -1;
            _relatedAliasList = new List<string>();
        }
        /// <summary>
        /// Set the the list-by-name of ProtocolNames for this device.  Note: take the first alias in the list
        /// to be the primary protocol name.
        /// </summary>
        public string ProtocolName
        {
            get { return _alias; }
            // Each assignment appends to the related list, including the first one; only the first
            // non-empty value becomes ProtocolName, and an assignment of null or empty leaves it
            // open for the next.
            set
            {
                if (string.IsNullOrEmpty(_alias))
                    _alias = value;
                if (_relatedAliasList == null)
                    _relatedAliasList = new List<string>();
                _relatedAliasList.Add(value);
            }
        }

        public List<string> RelatedProtocolNames
        {
            get { return _relatedAliasList; }
            // Replacing the list does not change ProtocolName, so the two can disagree.
            set { _relatedAliasList = value; }
        }
        /// <summary>
        /// RP245 or "a-bus" or "cam_pgm"
        /// </summary>
        public string DeviceID
        {
            get { return _deviceID; }
            set { _deviceID = value; }
        }

        /// <summary>
        /// Equivalent to EtherIO_Device where deviceIndex is 0..3
        /// </summary>
        public int LegacyDeviceIndex
        {
            get { return _legacyDeviceIndex; }
            set { _legacyDeviceIndex = value; }
        }

        public int TSIDeviceIndex
        {
            get { return _TSIDeviceIndex; }
            set { _TSIDeviceIndex = value; }
        }

        public int TCPDeviceIndex
        {
            get { return _TCPDeviceIndex; }
            set { _TCPDeviceIndex = value; }
        }

        public int GPIODeviceIndex
        {
            get { return _GPIODeviceIndex; }
            set { _GPIODeviceIndex = value; }
        }

        /// <summary>
        /// PortUsage enum value
        /// </summary>
        public PortUsage Port
        {
            get { return _portUsage; }
            set { _portUsage = value; }
        }

        /// <summary>
        /// PortDeviceType enum value
        /// </summary>
        public PortDeviceType Type
        {
            get { return _portDeviceType; }
            set { _portDeviceType = value; }
        }

        /// <summary>
        /// Returns this device template; assigning a value has no effect.
        /// </summary>
        public DeviceTemplateInfo Device
        {
            get { return this; }
            // The setter ignores the value.
            set { }
        }

        public override string ToString()
        {
            // Returns null when no DeviceID has been set.
            return DeviceID;
        }
    }
}
