using System;
using System.Collections;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A display unit (UMD): one section of a display on a UMD port, addressed on its TSI unit by
    /// serial number (or IP address) and section. Its text comes from a control style with its
    /// parameters, or from a raw control written by the user; a text override can be sent on
    /// its own. The last text reported by the unit is kept in LiveDisplayContent.
    /// </summary>
    public class UMDDevice : TableEntry, ITableEntry
    {
        #region Nested types

        /// <summary>
        /// The text a display unit last reported, as shown in the live view.
        /// </summary>
        public class UMDDeviceLiveDisplayObject
        {
            private UMDDevice _umdDevice;
            private string _displayText;

            public UMDDeviceLiveDisplayObject(UMDDevice umdDevice, string displayText)
            {
                _umdDevice = umdDevice;
                _displayText = displayText;
            }

            public UMDDevice UMDDevice
            {
                get { return _umdDevice; }
                set { _umdDevice = value; }
            }

            public string DisplayText
            {
                get { return _displayText; }
                set { _displayText = value; }
            }

            public override string ToString()
            {
                return _displayText ?? "";
            }
        }

        /// <summary>
        /// How the name sent to the TSI unit is made: the name itself, the length of the prefix
        /// put before the display name, and a description of the parts (ending in a space).
        /// </summary>
        public struct StatusDeviceNameInfo
        {
            public string name;
            public int preFixLength;
            public string components;
        }

        #endregion

        #region Fields

        private PortDevice _port;
        private string _serialID;
        private int _section = 1;
        // A typical display section width in characters, until the user sets another.
        private int _sectionWidth = 16;
        private int _sectionStart;
        private string _tallyArea;
        private string _controlOverride;
        private string _rawControl;
        private DescriptiveExpression _rawExpression = new DescriptiveExpression();
        private MonitorControl monitorControl = new MonitorControl(Tables.GetUMDControlExpressionFromFilteredTable);
        private MonitorControl originalStyleControl;
        private UMDDeviceLiveDisplayObject _liveDisplayContent;

        private const string UNIQUE_ID_SEPARATOR = "::";

        #endregion

        public UMDDevice() : base()
        {
            originalStyleControl = monitorControl;
        }

        /// <summary>
        /// Reference fields are shared with the copy, as in Destination.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            UMDDevice u = (UMDDevice)e;
            u._port = _port;
            u._serialID = _serialID;
            u._section = _section;
            u._sectionWidth = _sectionWidth;
            u._sectionStart = _sectionStart;
            u._tallyArea = _tallyArea;
            u._controlOverride = _controlOverride;
            u._rawControl = _rawControl;
            u._rawExpression = _rawExpression;
            u.monitorControl = monitorControl;
            u.originalStyleControl = originalStyleControl;
            u._liveDisplayContent = _liveDisplayContent;
        }

        #region Identity

        /// <summary>
        /// Port, serial number and section, joined by "::" (for example "UMD1::12::2"). Two
        /// display units may not share it.
        /// </summary>
        public override string UniqueID
        {
            get { return PortName + UNIQUE_ID_SEPARATOR + _serialID + UNIQUE_ID_SEPARATOR + _section.ToString(); }
        }

        /// <summary>
        /// The unique ID; the setter is ignored.
        /// </summary>
        public override string PrimaryKey
        {
            get { return UniqueID; }
            set { }
        }

        public static string GetPortFromUniqueID(string uniqueID)
        {
            int first = uniqueID.IndexOf(UNIQUE_ID_SEPARATOR);
            return first >= 0 ? uniqueID.Substring(0, first) : uniqueID;
        }

        public static string GetSerialFromUniqueID(string uniqueID)
        {
            int first = uniqueID.IndexOf(UNIQUE_ID_SEPARATOR);
            int last = uniqueID.LastIndexOf(UNIQUE_ID_SEPARATOR);
            if (first < 0 || last <= first)
            {
                return "";
            }
            int start = first + UNIQUE_ID_SEPARATOR.Length;
            return uniqueID.Substring(start, last - start);
        }

        /// <summary>
        /// The section at the end of a unique ID; 0 if there is none.
        /// </summary>
        public static int GetSectionFromUniqueID(string uniqueID)
        {
            int last = uniqueID.LastIndexOf(UNIQUE_ID_SEPARATOR);
            string section = last >= 0 ? uniqueID.Substring(last + UNIQUE_ID_SEPARATOR.Length) : "";
            return Utils.IsNumeric(section) ? Convert.ToInt32(section) : 0;
        }

        #endregion

        #region Port and address

        public PortDevice Port
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// The UMD port's name; a port no longer in the port list reads as "" and is forgotten.
        /// </summary>
        public string PortName
        {
            get
            {
                if (_port != null)
                {
                    _port = PortDeviceList.GetPortDevice(_port.Name, PortDeviceType.UMD);
                    if (_port != null)
                        return _port.Name;
                }
                return "";
            }
            set { _port = PortDeviceList.GetPortDevice(value, PortDeviceType.UMD); }
        }

        /// <summary>
        /// Serial number of the display, or its IP address for IP display kinds, as entered.
        /// </summary>
        public string SerialID
        {
            get { return _serialID; }
            set { _serialID = value; }
        }

        /// <summary>
        /// The serial number as sent to the TSI unit: trimmed, "" when unset.
        /// </summary>
        public string SerialNumberOnTSI
        {
            get { return _serialID == null ? "" : _serialID.Trim(); }
        }

        /// <summary>
        /// The port's display kind is addressed by IP address rather than serial number.
        /// </summary>
        public bool IsSerialID_IPAdrs
        {
            get
            {
                StatusDeviceTemplate.StatusDeviceInfo info = _port != null ? _port.GetStatusDeviceInfo() : null;
                return info != null && info.SerialIDIsIPAddress;
            }
        }

        public int Section
        {
            get { return _section; }
            set { _section = value; }
        }

        public string SectionString
        {
            get { return _section.ToString(); }
        }

        /// <summary>
        /// Width of the section in characters; 0 sends nothing.
        /// </summary>
        public int SectionWidth
        {
            get { return _sectionWidth; }
            set { _sectionWidth = value; }
        }

        /// <summary>
        /// Character position where the section starts.
        /// </summary>
        public int SectionStart
        {
            get { return _sectionStart; }
            set { _sectionStart = value; }
        }

        #endregion

        #region Name on the TSI unit

        /// <summary>
        /// The name sent to the TSI unit for the display definition deviceId: the display name,
        /// prefixed with "group::" or "port::" when that definition asks for it.
        /// </summary>
        public string FormatStatusDeviceNameOnTSI(string deviceId)
        {
            return ComposeNameOnTSI(deviceId).name;
        }

        /// <summary>
        /// The name sent for the port's display kind (a screen's windows use its dynamic
        /// display definition); the plain name when there is no port.
        /// </summary>
        public string StatusDeviceNameOnTSI
        {
            get { return InfoStatusDeviceNameOnTSI.name; }
        }

        public StatusDeviceNameInfo InfoStatusDeviceNameOnTSI
        {
            get
            {
                StatusDeviceTemplate.StatusDeviceInfo info = _port != null ? _port.GetStatusDeviceInfo() : null;
                if (info == null)
                {
                    return ComposeNameOnTSI(null);
                }
                return ComposeNameOnTSI(info.IsScreenDevice ? info.DynamicDisplayID : info.DeviceID);
            }
        }

        private StatusDeviceNameInfo ComposeNameOnTSI(string deviceId)
        {
            StatusDeviceNameInfo result;
            string prefix = "";
            result.components = "Display name ";

            StatusDeviceTemplate.StatusDeviceInfo info = null;
            if (!String.IsNullOrEmpty(deviceId) && frmTallySystem.mainFormControl != null)
            {
                info = (StatusDeviceTemplate.StatusDeviceInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[deviceId];
            }
            if (info == null && _port != null)
            {
                info = _port.GetStatusDeviceInfo();
            }
            if (info != null && _port != null)
            {
                if (info.UseGroupName && !String.IsNullOrEmpty(_port.VIPGroupName))
                {
                    prefix = _port.VIPGroupName + "::";
                    result.components = "VIP group name + display name ";
                }
                else if (info.UsePortPrefixInName)
                {
                    prefix = _port.Name + "::";
                    result.components = "Port name + display name ";
                }
            }
            result.preFixLength = prefix.Length;
            result.name = prefix + Name;
            return result;
        }

        #endregion

        #region Control style

        public string ControlStyleName
        {
            get { return monitorControl.ControlStyleName; }
            set
            {
                if (monitorControl.ControlStyleName != value)
                {
                    monitorControl.ControlStyleName = value;
                }
                ApplyPredefinedObjectParameters(monitorControl);
                monitorControl.PropagateExpressionParameters();
            }
        }

        /// <summary>
        /// Name of the tally area bound to the style's %TA parameter.
        /// </summary>
        public string TallyArea
        {
            get { return _tallyArea; }
            set
            {
                _tallyArea = value;
                StatusIndicatorOutputs.ApplyTallyAreaParameter(monitorControl.GetExpressionLevelParameters(), value);
            }
        }

        /// <summary>
        /// Binds %THIS to this display unit and %TA to its tally area.
        /// </summary>
        public void ApplyPredefinedObjectParameters(MonitorControl mc)
        {
            DescriptiveExpression de = mc.GetExpressionLevelParameters();
            if (de.GetParameterHashTable().ContainsKey("%THIS"))
            {
                InputParameter ip = (InputParameter)de.GetParameterHashTable()["%THIS"];
                ip.objectReference = this;
                ip.objectType = NodeName.UMD_NODE;
            }
            else
            {
                de.ReassignParameter("%THIS", new InputParameter(this, NodeName.UMD_NODE), true);
            }
            if (!String.IsNullOrEmpty(_tallyArea))
            {
                StatusIndicatorOutputs.ApplyTallyAreaParameter(de, _tallyArea);
            }
        }

        public MonitorControl GetMonitorControl()
        {
            return monitorControl;
        }

        public MonitorControl GetOriginalStyleControl()
        {
            return originalStyleControl;
        }

        public DescriptiveExpression GetExpressionLevelParameters()
        {
            return monitorControl.GetExpressionLevelParameters();
        }

        #endregion

        #region Raw control, override and live text

        /// <summary>
        /// Text sent as a text override, replacing what the style shows.
        /// </summary>
        public string ControlOverride
        {
            get { return _controlOverride; }
            set { _controlOverride = value; }
        }

        /// <summary>
        /// Raw control text written by the user; when set, it is sent instead of the style.
        /// </summary>
        public string UserDefinedRawControl
        {
            get { return _rawControl; }
            set
            {
                _rawExpression.SetExpression(value);
                _rawControl = value;
                UpdateRawExpression();
            }
        }

        /// <summary>
        /// Rebuilds the raw expression from the style, unless a user raw control is set.
        /// </summary>
        public void UpdateRawExpression()
        {
            if (string.IsNullOrEmpty(UserDefinedRawControl))
            {
                monitorControl.BuildRawExpression(_rawExpression);
            }
        }

        /// <summary>
        /// The control text sent to the unit.
        /// </summary>
        public string RawExpression
        {
            get { return _rawExpression.GetDescription(); }
        }

        public UMDDeviceLiveDisplayObject LiveDisplayContent
        {
            get { return _liveDisplayContent; }
            set { _liveDisplayContent = value; }
        }

        #endregion

        public override string EntryInfo
        {
            get
            {
                return base.EntryInfo + "\r\n" + string.Format("Port: {0}\r\nSerial/ID: {1}\r\nSection: {2}\r\nSection Start: {3}\r\nSection Width: {4}\r\nTally Area: {5}\r\nStyle: {6}\r\nRaw Control: {7}\r\nRaw Expression: {8}",
                    PortName, SerialID, Section, SectionStart, SectionWidth, TallyArea, ControlStyleName, UserDefinedRawControl, RawExpression);
            }
        }
    }
}
