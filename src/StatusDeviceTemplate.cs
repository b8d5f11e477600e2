using System;
using System.Collections;
using System.Xml;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Library of status devices (display units, GPI interfaces, virtual GPI receivers), loaded
    /// from StatusDevices.dev. A &lt;device&gt; element has the attributes, &lt;protocol&gt; and
    /// &lt;port&gt; elements of a resource device (see ResourceDeviceTemplate) and also
    /// max_sections, screen_device, dynamic_display_id, gpi_output_device_id, use_group_name,
    /// use_port_prefix and ip_serial.
    /// </summary>
    public class StatusDeviceTemplate
    {
        #region Nested types

        /// <summary>
        /// One status device definition.
        /// </summary>
        public class StatusDeviceInfo : DeviceTemplateInfo
        {
            private int _maxSections = 1;

            /// <summary>
            /// Highest section number a display unit of this kind accepts.
            /// </summary>
            public int MaxSections
            {
                get { return _maxSections; }
                set { _maxSections = value; }
            }

            /// <summary>
            /// The port drives a screen whose windows are display units; those windows are sent
            /// with the definition named by DynamicDisplayID.
            /// </summary>
            public bool IsScreenDevice { get; set; }

            public string DynamicDisplayID { get; set; }

            /// <summary>
            /// ID of the definition that describes this port's GPI outputs, if any.
            /// </summary>
            public string GPIOutputDeviceID { get; set; }

            /// <summary>
            /// Display names on the unit are prefixed with the port's VIP group name.
            /// </summary>
            public bool UseGroupName { get; set; }

            /// <summary>
            /// Display names on the unit are prefixed with the port name.
            /// </summary>
            public bool UsePortPrefixInName { get; set; }

            /// <summary>
            /// Display units of this kind are addressed by IP address instead of serial number.
            /// </summary>
            public bool SerialIDIsIPAddress { get; set; }
        }

        #endregion

        private readonly Hashtable _deviceTable = new Hashtable();

        #region Loading

        /// <summary>
        /// Replaces the library with the devices of the file, as ResourceDeviceTemplate does.
        /// </summary>
        public LoadDefinitionResult LoadXMLDefinition(string path)
        {
            _deviceTable.Clear();
            XmlDocument doc;
            LoadDefinitionResult result = ResourceDeviceTemplate.LoadDocument(path, out doc);
            if (result != LoadDefinitionResult.SUCCESS)
            {
                return result;
            }
            try
            {
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("device"))
                {
                    StatusDeviceInfo info = new StatusDeviceInfo();
                    ResourceDeviceTemplate.ReadTemplateInfo(e, info);
                    info.MaxSections = ResourceDeviceTemplate.ReadInt(e, "max_sections", info.MaxSections);
                    info.IsScreenDevice = ResourceDeviceTemplate.ReadBool(e, "screen_device");
                    info.DynamicDisplayID = e.GetAttribute("dynamic_display_id");
                    info.GPIOutputDeviceID = e.GetAttribute("gpi_output_device_id");
                    info.UseGroupName = ResourceDeviceTemplate.ReadBool(e, "use_group_name");
                    info.UsePortPrefixInName = ResourceDeviceTemplate.ReadBool(e, "use_port_prefix");
                    info.SerialIDIsIPAddress = ResourceDeviceTemplate.ReadBool(e, "ip_serial");
                    _deviceTable[info.DeviceID] = info;
                }
            }
            catch (Exception ex)
            {
                Trace.LogError("Error in status device definition " + path + ": " + ex.Message);
                _deviceTable.Clear();
                return LoadDefinitionResult.PARSE_ERROR;
            }
            return LoadDefinitionResult.SUCCESS;
        }

        #endregion

        #region Lookups

        /// <summary>
        /// The devices keyed by device ID; the indexer gives null for an unknown ID.
        /// </summary>
        public Hashtable GetStatusDeviceTable()
        {
            return _deviceTable;
        }

        /// <summary>
        /// The device that has the given protocol name or alias, or null.
        /// </summary>
        public StatusDeviceInfo GetStatusDeviceInfoByAlias(string alias)
        {
            foreach (StatusDeviceInfo info in _deviceTable.Values)
            {
                if (info.RelatedProtocolNames.Contains(alias))
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// The GPI output definition named by a device's GPIOutputDeviceID, or null.
        /// </summary>
        public StatusDeviceInfo GetStatusDeviceInfoByGPIOutDevID(string gpiOutputDeviceID)
        {
            if (String.IsNullOrEmpty(gpiOutputDeviceID))
            {
                return null;
            }
            return (StatusDeviceInfo)_deviceTable[gpiOutputDeviceID];
        }

        #endregion
    }
}
