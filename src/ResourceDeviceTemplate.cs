using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Library of resource devices (routers, switchers, vidders, control panels), loaded from
    /// ResourceDevices.dev. Each &lt;device&gt; element carries the attributes id, type,
    /// legacy_index, tsi_index, tcp_index, gpio_index and io_format, one &lt;protocol&gt; element
    /// per protocol name (the first is the primary name, the others aliases) and a &lt;port&gt;
    /// element with the port usage flags comm, secondary_comm, device_address, tcpip,
    /// secondary_tcpip and the default network_port.
    /// </summary>
    public class ResourceDeviceTemplate
    {
        #region Nested types

        /// <summary>
        /// How a device names its inputs and outputs.
        /// </summary>
        public enum IOFormatType
        {
            NUMERIC,
            ALPHANUMERIC
        }

        /// <summary>
        /// One resource device definition.
        /// </summary>
        public class ResourceDeviceInfo : DeviceTemplateInfo
        {
            private IOFormatType _ioType = IOFormatType.NUMERIC;

            public IOFormatType IOType
            {
                get { return _ioType; }
                set { _ioType = value; }
            }
        }

        #endregion

        private readonly Hashtable _deviceTable = new Hashtable();

        #region Loading

        /// <summary>
        /// Replaces the library with the devices of the file. A missing file leaves the library
        /// empty; so does a file that is not well-formed or has a bad value.
        /// </summary>
        public LoadDefinitionResult LoadXMLDefinition(string path)
        {
            _deviceTable.Clear();
            XmlDocument doc;
            LoadDefinitionResult result = LoadDocument(path, out doc);
            if (result != LoadDefinitionResult.SUCCESS)
            {
                return result;
            }
            try
            {
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("device"))
                {
                    ResourceDeviceInfo info = new ResourceDeviceInfo();
                    ReadTemplateInfo(e, info);
                    string ioFormat = e.GetAttribute("io_format");
                    if (ioFormat.Length > 0)
                    {
                        info.IOType = (IOFormatType)Enum.Parse(typeof(IOFormatType), ioFormat, true);
                    }
                    _deviceTable[info.DeviceID] = info;
                }
            }
            catch (Exception ex)
            {
                Trace.LogError("Error in resource device definition " + path + ": " + ex.Message);
                _deviceTable.Clear();
                return LoadDefinitionResult.PARSE_ERROR;
            }
            return LoadDefinitionResult.SUCCESS;
        }

        /// <summary>
        /// Reads an XML definition file. A path written with '\' separators is also tried with
        /// the platform separator, so the fallback paths work where '\' is not a separator.
        /// </summary>
        internal static LoadDefinitionResult LoadDocument(string path, out XmlDocument doc)
        {
            doc = null;
            if (String.IsNullOrEmpty(path))
            {
                return LoadDefinitionResult.FILE_MISSING;
            }
            if (!File.Exists(path) && Path.DirectorySeparatorChar != '\\')
            {
                path = path.Replace('\\', Path.DirectorySeparatorChar);
            }
            if (!File.Exists(path))
            {
                return LoadDefinitionResult.FILE_MISSING;
            }
            try
            {
                doc = new XmlDocument();
                doc.Load(path);
                if (doc.DocumentElement == null)
                {
                    return LoadDefinitionResult.PARSE_ERROR;
                }
            }
            catch (Exception ex)
            {
                Trace.LogError("Cannot parse definition file " + path + ": " + ex.Message);
                return LoadDefinitionResult.PARSE_ERROR;
            }
            return LoadDefinitionResult.SUCCESS;
        }

        /// <summary>
        /// Reads the members shared by resource and status devices from a &lt;device&gt; element.
        /// An element without an id is rejected.
        /// </summary>
        internal static void ReadTemplateInfo(XmlElement e, DeviceTemplateInfo info)
        {
            info.DeviceID = e.GetAttribute("id");
            if (info.DeviceID.Length == 0)
            {
                throw new FormatException("device without id");
            }
            string type = e.GetAttribute("type");
            if (type.Length > 0)
            {
                info.Type = (PortDeviceType)Enum.Parse(typeof(PortDeviceType), type, true);
            }
            info.LegacyDeviceIndex = ReadInt(e, "legacy_index", info.LegacyDeviceIndex);
            info.TSIDeviceIndex = ReadInt(e, "tsi_index", info.TSIDeviceIndex);
            info.TCPDeviceIndex = ReadInt(e, "tcp_index", info.TCPDeviceIndex);
            info.GPIODeviceIndex = ReadInt(e, "gpio_index", info.GPIODeviceIndex);
            foreach (XmlElement p in e.SelectNodes("protocol"))
            {
                info.ProtocolName = p.InnerText.Trim();
            }

            PortUsage usage = new PortUsage();
            XmlElement port = (XmlElement)e.SelectSingleNode("port");
            if (port != null)
            {
                usage.UseComm = ReadBool(port, "comm");
                usage.UseSecondaryComm = ReadBool(port, "secondary_comm");
                usage.UseDeviceAddress = ReadBool(port, "device_address");
                usage.UseTCPIP = ReadBool(port, "tcpip");
                usage.UseSecondaryTCPIP = ReadBool(port, "secondary_tcpip");
                usage.DefaultPrimaryNetworkPort = ReadInt(port, "network_port", 0);
            }
            info.Port = usage;
        }

        internal static int ReadInt(XmlElement e, string name, int defaultValue)
        {
            string value = e.GetAttribute(name);
            return value.Length > 0 ? XmlConvert.ToInt32(value) : defaultValue;
        }

        internal static bool ReadBool(XmlElement e, string name)
        {
            string value = e.GetAttribute(name);
            return value.Length > 0 && XmlConvert.ToBoolean(value);
        }

        #endregion

        #region Lookups

        /// <summary>
        /// The devices keyed by device ID; the indexer gives null for an unknown ID.
        /// </summary>
        public Hashtable GetResourceDeviceTable()
        {
            return _deviceTable;
        }

        /// <summary>
        /// The device that has the given protocol name or alias, or null.
        /// </summary>
        public ResourceDeviceInfo GetResourceDeviceInfoByAlias(string alias)
        {
            foreach (ResourceDeviceInfo info in _deviceTable.Values)
            {
                if (info.RelatedProtocolNames.Contains(alias))
                {
                    return info;
                }
            }
            return null;
        }

        #endregion
    }
}
