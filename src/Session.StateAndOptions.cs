using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using TallyConsoleApplication.XMLMethods;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The session file as a whole: the file name and state, the library metadata, the order of
    /// the sections, and opening, merging and saving a file.
    /// </summary>
    public partial class Session
    {
        #region Constants

        /// <summary>
        /// The name the session carries until it is first saved.
        /// </summary>
        public const string NEW_SESSION_NAME = "<New Unsaved Session>";

        /// <summary>
        /// The format version written into every saved file. Files of version 1.0 have their GPI
        /// input targets patched when loaded.
        /// </summary>
        public const string SESSION_FORMAT_VERSION = "2.0";

        private const string ROOT_TAG = "TallyConsoleApplication";
        private const string VERSION_TAG = "version";
        private const string SESSION_TAG = "session";
        private const string LIBRARY_METADATA_TAG = "library_metadata";
        private const string METADATA_ENTRY_TAG = "metadata_entry";
        private const string OPTION_TAG = "option";
        private const string MONITOR_WALLS_TAG = "monitor_walls";
        private const string LAYOUT_TAG = "layout";
        private const string MACRO_DEFINITIONS_TAG = "macro_definitions";
        private const string TALLY_MAPS_TAG = "tally_maps";
        private const string TSI_SYSTEMS_TAG = "tsi_systems";

        /// <summary>
        /// One port section of the file: its tag and the port list it holds. The type is given
        /// to each port before its own port_type is read.
        /// </summary>
        private class PortSection
        {
            public readonly string Name;
            public readonly PortDeviceType Type;

            public PortSection(string name, PortDeviceType type)
            {
                Name = name;
                Type = type;
            }

            public SortableBindingList<PortDevice> List
            {
                get { return PortDeviceList.GetList(Type); }
            }
        }

        /// <summary>
        /// The port sections in the order they are written, one per port list.
        /// </summary>
        private static readonly PortSection[] PortSections =
        {
            new PortSection("session_portSwitcherList", PortDeviceType.SWITCHER),
            new PortSection("session_portRouterList", PortDeviceType.ROUTER),
            new PortSection("session_portUMDList", PortDeviceType.UMD),
            new PortSection("session_portGPIList", PortDeviceType.PARALLEL_4211)
        };

        #endregion

        #region Session state

        private static string _filename = NEW_SESSION_NAME;
        private static string _remoteSessionTSIName = "";
        private static string _remoteSessionFile = "";

        private string _version = SESSION_FORMAT_VERSION;

        /// <summary>
        /// The entries the file being read put into the tables; only these get the layouts the
        /// file holds.
        /// </summary>
        private readonly HashSet<object> _insertedEntries = new HashSet<object>();

        /// <summary>
        /// Adds one entry to a table the way the current load or merge asks for; chosen from the
        /// merge type when a file is read.
        /// </summary>
        private TableOperation InsertTableMethod;

        /// <summary>
        /// Full path of the open session, or NEW_SESSION_NAME.
        /// </summary>
        public static string Filename
        {
            get { return _filename; }
            set { _filename = string.IsNullOrEmpty(value) ? NEW_SESSION_NAME : value; }
        }

        /// <summary>
        /// Format version of the file being read.
        /// </summary>
        public string Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Name of the router that stands for the DA interface; it is not saved as a port.
        /// </summary>
        public static string DADeviceName
        {
            get { return _DADeviceName; }
            set { _DADeviceName = string.IsNullOrEmpty(value) ? null : value; }
        }

        /// <summary>
        /// The session's name, version, description and notes, as saved in its metadata.
        /// </summary>
        public static SessionProperties LibraryProperties
        {
            get { return libraryProperties; }
        }

        public static bool UploadedToTSIToday { get; set; }
        public static bool LastUploadSuccessful { get; set; }

        /// <summary>
        /// Set when the session held on the TSI may differ from the local one.
        /// </summary>
        public static bool RemoteSessionDiffers { get; set; }

        /// <summary>
        /// The TSI the open session was taken from or sent to; empty for a local session.
        /// </summary>
        public static string RemoteSessionTSIName
        {
            get { return _remoteSessionTSIName; }
        }

        /// <summary>
        /// The session's file name on that TSI.
        /// </summary>
        public static string RemoteSessionFile
        {
            get { return _remoteSessionFile; }
        }

        /// <summary>
        /// True when a TSI of the session is one of the TSIs in the remote-configuration list,
        /// that is, one reached through Redis.
        /// </summary>
        public static bool SessionFileHasRedisTSIs
        {
            get
            {
                if (frmTallySystem.TsiSettingsList == null || frmTallySystem.TsiSettingsList.List == null)
                {
                    return false;
                }
                foreach (TSISystem tsi in TSISystemList.tsiSystemList)
                {
                    foreach (TSIOpenSettings settings in frmTallySystem.TsiSettingsList.List)
                    {
                        if (settings.TSIName == tsi.Name)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        #endregion

        #region Remote session

        /// <summary>
        /// Records the TSI and the file name the open session belongs to. The last two arguments
        /// are passed empty by every caller and are not kept.
        /// </summary>
        public static void SetRemoteSessionInfo(frmTallySystem ts, string tsiName, string file, string unused1, string unused2)
        {
            _remoteSessionTSIName = tsiName ?? "";
            _remoteSessionFile = file ?? "";
            RemoteSessionDiffers = false;
        }

        /// <summary>
        /// True when the open session is the configuration its TSI currently runs.
        /// </summary>
        public static bool RemoteSessionIsTsiCurrentConfig(frmTallySystem ts)
        {
            if (!Utils.StringIsPopulated(_remoteSessionTSIName) || !Utils.StringIsPopulated(_remoteSessionFile))
            {
                return false;
            }
            return frmTallySystem.FileIsTsiCurrentConfig(_remoteSessionTSIName, _remoteSessionFile);
        }

        /// <summary>
        /// Applies an extension document received from the TSI: source names and styles. The
        /// header is read past; elements it does not know are skipped.
        /// </summary>
        public static void LoadExtensionString(frmTallySystem ts, Session session, string xml, TSCTables tables)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }
            bool changed = false;
            try
            {
                using (XmlTextReader reader = new XmlTextReader(new StringReader(xml)))
                {
                    reader.XmlResolver = null;
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    reader.MoveToContent();
                    reader.ReadStartElement();
                    XMLExtensionHeader header = new XMLExtensionHeader(reader);
                    while (!reader.EOF && reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "extension":
                            case "version":
                            case "tc2":
                            case "id":
                            case "name":
                            case "timestamp":
                                if (reader.IsEmptyElement)
                                {
                                    reader.Read();
                                }
                                else
                                {
                                    header.readElement(reader.Name);
                                }
                                break;
                            case "source":
                                changed |= ApplySourceExtension(reader);
                                break;
                            default:
                                reader.Skip();
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
            }
            if (changed)
            {
                frmTallySystem.SetModifiedSession(true, false);
            }
        }

        /// <summary>
        /// Reads one source element of an extension document and copies its names and styles to
        /// the source of that name. Returns true when a source was changed.
        /// </summary>
        private static bool ApplySourceExtension(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return false;
            }
            XMLSourceExtension entry = new XMLSourceExtension(reader);
            entry.ReadStartElement("source");
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    entry.readElement(reader.Name);
                }
            }
            entry.ReadEndElement("source");

            Source source = string.IsNullOrEmpty(entry.name) ? null : Tables.GetSourceEntry(entry.name);
            if (source == null)
            {
                return false;
            }
            if (entry.short_name != null) source.ShortName = entry.short_name;
            if (entry.long_name != null) source.LongName = entry.long_name;
            if (entry.styleA != null) source.StyleA = entry.styleA;
            if (entry.styleB != null) source.StyleB = entry.styleB;
            return true;
        }

        #endregion

        #region Options and metadata

        /// <summary>
        /// Empties the session's properties, options, metadata and pending TSI states.
        /// </summary>
        public static void ClearSessionProperties()
        {
            libraryProperties = new SessionProperties();
            optionEntries.Clear();
            metadataEntries.Clear();
            tsiActiveEntryAfterMerge.Clear();
            _DADeviceName = null;
        }

        /// <summary>
        /// Takes over the properties read from a file. The file that is opened replaces them;
        /// a merged file only adds options and metadata fields the session lacks.
        /// </summary>
        private static void ApplySessionProperties(SessionProperties props, bool merge)
        {
            if (!merge)
            {
                ClearSessionProperties();
                libraryProperties = props;
            }
            if (string.IsNullOrEmpty(_DADeviceName) && !string.IsNullOrEmpty(props.DAName))
            {
                _DADeviceName = props.DAName;
            }
            foreach (OptionParameterEntry opt in props.optionEntries)
            {
                if (!ExistsOptionName(opt._key))
                {
                    optionEntries.Add(opt);
                }
            }
            foreach (SessionMetadataEntry entry in props.metadataEntries)
            {
                bool found = false;
                foreach (SessionMetadataEntry existing in metadataEntries)
                {
                    if (existing.FieldName == entry.FieldName)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    metadataEntries.Add(entry);
                }
            }
            foreach (TSIActiveMergeEntry entry in props.tsiActiveAfterMerge)
            {
                tsiActiveEntryAfterMerge.Add(entry);
            }
        }

        /// <summary>
        /// Reads the library_metadata element that opens the session element. When the reader is
        /// on any other element the file has no metadata, the properties are left alone and the
        /// result is true. Returns false with ex set when the element cannot be read.
        /// </summary>
        public static bool PeekLibraryMetadata(XmlTextReader reader, ref SessionProperties sessionProperties, ref Exception ex)
        {
            try
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Name != LIBRARY_METADATA_TAG)
                {
                    return true;
                }
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return true;
                }
                reader.ReadStartElement(LIBRARY_METADATA_TAG);
                while (reader.NodeType == XmlNodeType.Element)
                {
                    string tag = reader.Name;
                    string readOnlyAttr = reader.GetAttribute("read_only");
                    string mergeTypeAttr = reader.GetAttribute("merge_type");
                    string tsiAttr = reader.GetAttribute("tsi");
                    string fieldAttr = reader.GetAttribute("field");
                    string keyAttr = reader.GetAttribute("key");
                    string value = XmlElementIO.ReadElementText(reader);

                    if (tag == propertyNames[(int)SessionPropertyType.LIB_VERSION])
                        sessionProperties.version = value;
                    else if (tag == propertyNames[(int)SessionPropertyType.LIB_NAME])
                        sessionProperties.name = value;
                    else if (tag == propertyNames[(int)SessionPropertyType.LIB_DESCRIPTION])
                        sessionProperties.description = value;
                    else if (tag == propertyNames[(int)SessionPropertyType.LIB_NOTES])
                        sessionProperties.notes = value;
                    else if (tag == propertyNames[(int)SessionPropertyType.DA_NAME])
                        sessionProperties.DAName = value;
                    else if (tag == propertyNames[(int)SessionPropertyType.AUTOMERGE])
                    {
                        MergeType mergeType = MergeType.LEAVE;
                        if (!string.IsNullOrEmpty(mergeTypeAttr) && Enum.IsDefined(typeof(MergeType), mergeTypeAttr))
                        {
                            mergeType = (MergeType)Enum.Parse(typeof(MergeType), mergeTypeAttr);
                        }
                        sessionProperties.pendingToMergeFileList.Add(new MergeSessionInfo(value, readOnlyAttr == "true", mergeType));
                    }
                    else if (tag == propertyNames[(int)SessionPropertyType.ACTIVE_TSI_MERGE])
                    {
                        sessionProperties.tsiActiveAfterMerge.Add(new TSIActiveMergeEntry(tsiAttr, TSIActiveMergeEntry.GetActiveSetting(value)));
                    }
                    else if (tag == METADATA_ENTRY_TAG)
                        sessionProperties.metadataEntries.Add(new SessionMetadataEntry(fieldAttr, value));
                    else if (tag == OPTION_TAG)
                        sessionProperties.optionEntries.Add(new OptionParameterEntry(keyAttr, value));
                    else
                        Trace.Write1("PeekLibraryMetadata: Unrecognized element <" + tag + ">.  Skipping...");
                }
                reader.ReadEndElement();
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }
            return false;
        }

        /// <summary>
        /// Writes the session's properties in the form PeekLibraryMetadata reads.
        /// </summary>
        private void SaveLibraryMetadata(XmlTextWriter writer)
        {
            writer.WriteStartElement(LIBRARY_METADATA_TAG);
            WriteXMLElementSet(writer, propertyNames[(int)SessionPropertyType.LIB_VERSION], libraryProperties.version);
            WriteXMLElementSet(writer, propertyNames[(int)SessionPropertyType.LIB_NAME], libraryProperties.name);
            WriteXMLElementSet(writer, propertyNames[(int)SessionPropertyType.LIB_DESCRIPTION], libraryProperties.description);
            WriteXMLElementSet(writer, propertyNames[(int)SessionPropertyType.LIB_NOTES], libraryProperties.notes);
            WriteXMLElementSet(writer, propertyNames[(int)SessionPropertyType.DA_NAME], _DADeviceName);
            foreach (MergeSessionInfo info in libraryProperties.pendingToMergeFileList)
            {
                writer.WriteStartElement(propertyNames[(int)SessionPropertyType.AUTOMERGE]);
                writer.WriteAttributeString("read_only", info.ReadOnly ? "true" : "false");
                writer.WriteAttributeString("merge_type", info.MergeType.ToString());
                writer.WriteString(info.FileName);
                writer.WriteEndElement();
            }
            foreach (TSIActiveMergeEntry entry in tsiActiveEntryAfterMerge)
            {
                writer.WriteStartElement(propertyNames[(int)SessionPropertyType.ACTIVE_TSI_MERGE]);
                writer.WriteAttributeString("tsi", entry.TSIName);
                writer.WriteString(entry.ActiveSetting);
                writer.WriteEndElement();
            }
            foreach (SessionMetadataEntry entry in metadataEntries)
            {
                writer.WriteStartElement(METADATA_ENTRY_TAG);
                writer.WriteAttributeString("field", entry.FieldName ?? "");
                writer.WriteString(entry.Value ?? "");
                writer.WriteEndElement();
            }
            foreach (OptionParameterEntry opt in optionEntries)
            {
                writer.WriteStartElement(OPTION_TAG);
                writer.WriteAttributeString("key", opt._key ?? "");
                writer.WriteString(opt._value ?? "");
                writer.WriteEndElement();
            }
            writer.WriteFullEndElement();
        }

        /// <summary>
        /// The files the loaded session asks to have merged after it (merge_file metadata).
        /// </summary>
        public static List<MergeSessionInfo> PendingMergeFiles
        {
            get { return libraryProperties.pendingToMergeFileList; }
        }

        #endregion

        #region Writing helpers

        private void WriteXMLElementSet(XmlTextWriter writer, string name, string value)
        {
            XmlElementIO.WriteElement(writer, name, value);
        }

        /// <summary>
        /// The name a saved parameter's target is found by again (GenerateTargetObject): a GPI
        /// output or panel LED as "unit::name", any other object as its text, none as "".
        /// </summary>
        private static string GetTargetName(object target)
        {
            if (target is GPIOutput)
            {
                return ((GPIOutput)target).GPIOutputUnit.Name + "::" + ((GPIOutput)target).Name;
            }
            if (target is CPanelLED)
            {
                return ((CPanelLED)target).ControlPanel.Name + "::" + ((CPanelLED)target).Name;
            }
            return target == null ? "" : target.ToString();
        }

        /// <summary>
        /// Writes one descriptive_expression_params element per parameter of the expression, with
        /// parameter_name, target and node_type children, as LoadSessionUMDDescParams reads them.
        /// Wildcard parameters (names starting with "%") are not saved.
        /// </summary>
        private void WriteDescriptiveExpressionParams(XmlTextWriter writer, DescriptiveExpression expression)
        {
            if (expression == null)
            {
                return;
            }
            IDictionaryEnumerator paramEnum = expression.GetParameterHashTable().GetEnumerator();
            while (paramEnum.MoveNext())
            {
                if (paramEnum.Key.ToString().StartsWith("%"))
                {
                    continue;
                }
                InputParameter p = (InputParameter)paramEnum.Value;
                writer.WriteStartElement("descriptive_expression_params");
                WriteXMLElementSet(writer, "parameter_name", paramEnum.Key.ToString());
                WriteXMLElementSet(writer, "target", GetTargetName(p.objectReference));
                WriteXMLElementSet(writer, "node_type", p.objectType);
                writer.WriteEndElement();
            }
        }

        #endregion

        #region Table inserts

        /// <summary>
        /// The key two entries of one table clash on. Sources and signals are keyed by a unique
        /// ID made afresh for each row read, so they clash by name.
        /// </summary>
        private static string GetEntryKey(object entry)
        {
            if (entry is Source || entry is Interconnect)
            {
                return ((TableEntry)entry).Name;
            }
            if (entry is TableEntry)
            {
                return ((TableEntry)entry).PrimaryKey;
            }
            if (entry is ITableEntry)
            {
                return ((ITableEntry)entry).Name;
            }
            return entry == null ? null : entry.ToString();
        }

        private static int FindEntryIndex(IList list, object entry)
        {
            string key = GetEntryKey(entry);
            for (int i = 0; i < list.Count; i++)
            {
                if (GetEntryKey(list[i]) == key)
                {
                    return i;
                }
            }
            return -1;
        }

        private void AddEntry(IList list, object entry)
        {
            if (entry is TableEntry)
            {
                Tables.Add(list, (TableEntry)entry);
            }
            else
            {
                list.Add(entry);
            }
            _insertedEntries.Add(entry);
        }

        /// <summary>
        /// Adds the entry; one whose key is already in the table replaces it.
        /// </summary>
        private TableOperationResult InsertOverwrite(string s, object table, object entryToAdd)
        {
            IList list = (IList)table;
            int index = FindEntryIndex(list, entryToAdd);
            if (index >= 0)
            {
                Tables.RemoveAt(list, index);
                AddEntry(list, entryToAdd);
                return TableOperationResult.REPLACED;
            }
            AddEntry(list, entryToAdd);
            return TableOperationResult.ADDED;
        }

        /// <summary>
        /// Adds the entry unless its key is already in the table.
        /// </summary>
        private TableOperationResult InsertLeave(string s, object table, object entryToAdd)
        {
            IList list = (IList)table;
            if (FindEntryIndex(list, entryToAdd) >= 0)
            {
                return TableOperationResult.SKIPPED;
            }
            AddEntry(list, entryToAdd);
            return TableOperationResult.ADDED;
        }

        /// <summary>
        /// Adds the entry; on a clash the user chooses to replace the existing entry, keep it, or
        /// cancel the rest of the merge. s is the file being merged.
        /// </summary>
        private TableOperationResult InsertAskUser(string s, object table, object entryToAdd)
        {
            IList list = (IList)table;
            if (FindEntryIndex(list, entryToAdd) < 0)
            {
                AddEntry(list, entryToAdd);
                return TableOperationResult.ADDED;
            }
            string text = "The entry '" + GetEntryKey(entryToAdd) + "' from " + Path.GetFileName(s) +
                " already exists.\r\n\r\nYes: replace the existing entry\r\nNo: keep the existing entry\r\nCancel: stop merging";
            switch (MessageBox.Show(frmTallySystem.mainFormControl, text, "Merge Session", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    return InsertOverwrite(s, table, entryToAdd);
                case DialogResult.No:
                    return TableOperationResult.SKIPPED;
                default:
                    return TableOperationResult.CANCELLED;
            }
        }

        /// <summary>
        /// Adds an interface device to the list of its type. A parallel device that is added also
        /// gets its GPI output unit, and an RCP device its control panel, unless they exist.
        /// </summary>
        private TableOperationResult AddParallelDeviceEntry(string s, ParallelInterfaceDeviceType type, ParallelInterfaceDevice device, bool readOnly)
        {
            device.ReadOnly = readOnly;
            TableOperationResult result;
            switch (type)
            {
                case ParallelInterfaceDeviceType.PARALLEL_4211:
                    result = InsertTableMethod(s, Tables.interfaceDevice4211List, device);
                    break;
                case ParallelInterfaceDeviceType.PARALLEL_4212:
                    result = InsertTableMethod(s, Tables.interfaceDevice4212List, device);
                    break;
                case ParallelInterfaceDeviceType.RCP:
                    result = InsertTableMethod(s, Tables.interfaceDeviceRCPList, device);
                    break;
                case ParallelInterfaceDeviceType.VIRTUAL_GPI:
                    result = InsertTableMethod(s, Tables.interfaceDeviceVGPIList, device);
                    break;
                default:
                    return TableOperationResult.SKIPPED;
            }
            if (result == TableOperationResult.ADDED || result == TableOperationResult.REPLACED)
            {
                if (type == ParallelInterfaceDeviceType.RCP)
                {
                    if (Tables.GetControlPanel(device.Name) == null)
                    {
                        CPanel panel = new CPanel((RCPDevice)device);
                        panel.ReadOnly = readOnly;
                        Tables.Add(Tables.controlPanelList, panel);
                    }
                }
                else if (type != ParallelInterfaceDeviceType.VIRTUAL_GPI && Tables.GetGPIOutputUnit(device.Name) == null)
                {
                    InsertTableMethod(s, Tables.gpiOutList, new GPIOutputUnit(device));
                }
            }
            return result;
        }

        #endregion

        #region Sections with no reader or writer in the other files

        /// <summary>
        /// Reads monitor_walls (written by SaveSessionMonitorWalls) and inserts each wall.
        /// Returns false with ex null when the user cancels.
        /// </summary>
        private bool LoadSessionMonitorWalls(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            DynamicTableGridView dataGridView = frmTallySystem.GetGridView(GridType.MONITOR_WALL);
            try
            {
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return true;
                }
                if (!ReadSectionSortAttributes(reader, dataGridView, Tables.monitorWallList))
                {
                    reader.ReadStartElement(MONITOR_WALLS_TAG);
                }
                while (reader.NodeType == XmlNodeType.Element)
                {
                    MonitorWall wall = new MonitorWall();
                    wall.ReadOnly = loadFileAsReadOnly;
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        continue;
                    }
                    reader.ReadStartElement("monitor_wall_entry");
                    while (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "name")
                            wall.Name = XmlElementIO.ReadElementText(reader);
                        else
                            reader.Skip();
                    }
                    reader.ReadEndElement();
                    if (!string.IsNullOrEmpty(wall.Name) &&
                        InsertTableMethod(s, Tables.monitorWallList, wall) == TableOperationResult.CANCELLED)
                    {
                        return false;
                    }
                }
                reader.ReadEndElement();
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }
            return false;
        }

        /// <summary>
        /// Writes the RCP macro definitions in the form ReadMacroDefinitionEntries reads.
        /// </summary>
        private void SaveSessionMacroDefinitions(XmlTextWriter writer)
        {
            WriteMacroDefinitions(writer, GridType.RCP_MACRO_DEFINITIONS, Tables.RCPMacroDefinitionList);
        }

        private bool LoadSessionMacroDefinitions(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            SortableBindingList<RCPMacroDefinition> macros = ReadMacroDefinitionEntries(reader, loadFileAsReadOnly, ref ex);
            if (macros == null)
            {
                if (ex == null)
                {
                    ex = new Exception("Unexpected content in <" + MACRO_DEFINITIONS_TAG + ">");
                }
                return false;
            }
            foreach (RCPMacroDefinition macro in macros)
            {
                if (InsertTableMethod(s, Tables.RCPMacroDefinitionList, macro) == TableOperationResult.CANCELLED)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the list of tally maps with their inputs, so that the tally_map_layouts section
        /// that follows finds its maps and inputs when the file is read. The objects dropped
        /// into the inputs' expressions go in parameter_objects.
        /// </summary>
        private void SaveSessionTallyMaps(XmlTextWriter writer)
        {
            writer.WriteStartElement(TALLY_MAPS_TAG);
            foreach (TallyMap map in Tables.tallyMapList)
            {
                if (!map.ReadOnly && !string.IsNullOrEmpty(map.Name))
                {
                    writer.WriteStartElement("tally_map_entry");
                    WriteXMLElementSet(writer, "name", map.Name);
                    WriteListStart(writer, "tally_map_inputs", null, GridType.TALLY_MAP_INPUTS, map.TallyMapInputList);
                    foreach (TallyMapInput input in map.TallyMapInputList.GetUnsortedList())
                    {
                        if (IsSaved(input))
                        {
                            writer.WriteStartElement("tally_map_input");
                            WriteXMLElementSet(writer, "name", input.Name);
                            WriteXMLElementSet(writer, "output_device_type", input.OutputDeviceType);
                            WriteCDataElement(writer, "expression", input.Expression);
                            WriteCDataElement(writer, "comment", input.Comment);
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteFullEndElement();
        }

        /// <summary>
        /// Reads the inputs of a tally map into its list; the map is not in a table yet.
        /// </summary>
        private void ReadTallyMapInputs(XmlTextReader reader, TallyMap map, bool loadFileAsReadOnly)
        {
            ReadList(reader, GridType.TALLY_MAP_INPUTS, map.TallyMapInputList, delegate
            {
                TallyMapInput input = new TallyMapInput(map);
                input.ReadOnly = loadFileAsReadOnly;
                ReadEntryFields(reader, delegate(string tag)
                {
                    switch (tag)
                    {
                        case "name": input.Name = ReadText(reader); break;
                        case "output_device_type": input.OutputDeviceType = ReadText(reader); break;
                        case "expression": input.Expression = ReadText(reader); break;
                        case "comment": input.Comment = ReadText(reader); break;
                        default: reader.Skip(); break;
                    }
                });
                if (!string.IsNullOrEmpty(input.Name))
                {
                    map.TallyMapInputList.Add(input);
                }
                return true;
            });
        }

        private bool LoadSessionTallyMaps(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            try
            {
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return true;
                }
                reader.ReadStartElement(TALLY_MAPS_TAG);
                while (reader.NodeType == XmlNodeType.Element)
                {
                    TallyMap map = new TallyMap();
                    map.ReadOnly = loadFileAsReadOnly;
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        continue;
                    }
                    reader.ReadStartElement("tally_map_entry");
                    while (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "name")
                            map.Name = XmlElementIO.ReadElementText(reader);
                        else if (reader.Name == "tally_map_inputs")
                            ReadTallyMapInputs(reader, map, loadFileAsReadOnly);
                        else
                            reader.Skip();
                    }
                    reader.ReadEndElement();
                    if (string.IsNullOrEmpty(map.Name))
                    {
                        continue;
                    }
                    TableOperationResult result = InsertTableMethod(s, Tables.tallyMapList, map);
                    if (result == TableOperationResult.CANCELLED)
                    {
                        return false;
                    }
                    if (result != TableOperationResult.SKIPPED)
                    {
                        foreach (TallyMapInput input in map.TallyMapInputList)
                        {
                            _insertedEntries.Add(input);
                        }
                    }
                }
                reader.ReadEndElement();
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }
            return false;
        }

        /// <summary>
        /// Writes the session's TSI units: name, addresses and active state.
        /// </summary>
        private void SaveSessionTSISystems(XmlTextWriter writer)
        {
            writer.WriteStartElement(TSI_SYSTEMS_TAG);
            WriteSectionSortAttributes(writer, frmTallySystem.GetGridView(GridType.TSI_SYSTEMS), TSISystemList.tsiSystemList);
            foreach (TSISystem tsi in TSISystemList.tsiSystemList.GetUnsortedList())
            {
                if (!tsi.ReadOnly && !string.IsNullOrEmpty(tsi.Name))
                {
                    writer.WriteStartElement("tsi_entry");
                    WriteXMLElementSet(writer, "name", tsi.Name);
                    WriteXMLElementSet(writer, "ip_address", tsi.IPAddress);
                    WriteXMLElementSet(writer, "interface_number", tsi.InterfaceNumber);
                    WriteXMLElementSet(writer, "network_name", tsi.NetworkName);
                    WriteXMLElementSet(writer, "active", tsi.Active ? "true" : "false");
                    writer.WriteEndElement();
                }
            }
            writer.WriteFullEndElement();
        }

        private bool LoadSessionTSISystems(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            try
            {
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return true;
                }
                if (!ReadSectionSortAttributes(reader, frmTallySystem.GetGridView(GridType.TSI_SYSTEMS), TSISystemList.tsiSystemList))
                {
                    reader.ReadStartElement(TSI_SYSTEMS_TAG);
                }
                while (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        continue;
                    }
                    TSISystem tsi = new TSISystem();
                    tsi.ReadOnly = loadFileAsReadOnly;
                    reader.ReadStartElement("tsi_entry");
                    while (reader.NodeType == XmlNodeType.Element)
                    {
                        string tag = reader.Name;
                        string value = XmlElementIO.ReadElementText(reader);
                        switch (tag)
                        {
                            case "name":
                                tsi.Name = value;
                                break;
                            case "ip_address":
                                tsi.IPAddress = value;
                                break;
                            case "interface_number":
                                tsi.InterfaceNumber = value;
                                break;
                            case "network_name":
                                tsi.NetworkName = value;
                                break;
                            case "active":
                                tsi.Active = value == "true";
                                break;
                        }
                    }
                    reader.ReadEndElement();
                    if (!string.IsNullOrEmpty(tsi.Name) &&
                        InsertTableMethod(s, TSISystemList.tsiSystemList, tsi) == TableOperationResult.CANCELLED)
                    {
                        return false;
                    }
                }
                reader.ReadEndElement();
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }
            return false;
        }

        /// <summary>
        /// Reads the monitor wall layouts written by SaveSessionLayout. Objects are placed only
        /// on walls this file put into the table, so a wall kept from before a merge is left as
        /// it was.
        /// </summary>
        private bool LoadSessionLayout(XmlTextReader reader, ref Exception ex)
        {
            try
            {
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return true;
                }
                reader.ReadStartElement(LAYOUT_TAG);
                while (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        continue;
                    }
                    reader.ReadStartElement("layout_entry");
                    MonitorWall wall = null;
                    while (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "monitor_wall_name")
                        {
                            wall = Tables.GetMonitorWall(XmlElementIO.ReadElementText(reader));
                            if (wall != null && !_insertedEntries.Contains(wall))
                            {
                                wall = null;
                            }
                        }
                        else if (reader.Name == "layout_object")
                        {
                            LayoutObject obj = ReadMonitorWallObject(reader);
                            if (obj != null && wall != null)
                            {
                                wall.Layout.AddLayoutObject(obj, null);
                            }
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    reader.ReadEndElement();
                }
                reader.ReadEndElement();
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }
            return false;
        }

        /// <summary>
        /// Reads one layout_object of a monitor wall and builds the tile, with its UMD references
        /// looked up by unique ID. An object without object_type is not a tile and gives null.
        /// </summary>
        private LayoutObject ReadMonitorWallObject(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return null;
            }
            bool textIsBelow = false;
            bool typeFound = false;
            LayoutObjectType type = LayoutObjectType.UMD_NONE;
            string tallyTextSize = null;
            string customFontSize = null;
            List<string> references = new List<string>();
            int[] position = { 0, 0, 0, 0 };     // x_pos, y_pos, width, height
            string[] positionTags = { "x_pos", "y_pos", "width", "height" };

            reader.ReadStartElement("layout_object");
            while (reader.NodeType == XmlNodeType.Element)
            {
                string tag = reader.Name;
                string value = XmlElementIO.ReadElementText(reader);
                int index = Array.IndexOf(positionTags, tag);
                if (index >= 0)
                {
                    if (Utils.IsNumeric(value))
                        position[index] = Convert.ToInt32(value);
                }
                else if (tag == "text_is_below")
                    textIsBelow = value == "true";
                else if (tag == "tally_text_size")
                    tallyTextSize = value;
                else if (tag == "custom_tally_font_size")
                    customFontSize = value;
                else if (tag == "object_type")
                {
                    type = (LayoutObjectType)Enum.Parse(typeof(LayoutObjectType), value);
                    typeFound = true;
                }
                else if (tag == "reference_name")
                    references.Add(value);
            }
            reader.ReadEndElement();
            if (!typeFound)
            {
                return null;
            }

            LayoutObject obj = MonitorWallControl.CreateDisplayObject(type, new Point(position[0], position[1]), textIsBelow);
            if (obj is Quad16x9Object)
            {
                Quad16x9Object quad = (Quad16x9Object)obj;
                for (int i = 0; i < quad.TotalObjects && i < references.Count; i++)
                {
                    quad.GetContainerItem(i).displayObject.ReferencedObject = Tables.GetUMDDeviceByUniqueID(references[i]);
                }
            }
            else if (references.Count > 0 && !string.IsNullOrEmpty(references[0]))
            {
                obj.ReferencedObject = Tables.GetUMDDeviceByUniqueID(references[0]);
            }
            if (obj is DisplayObject)
            {
                DisplayObject disp = (DisplayObject)obj;
                if (Utils.IsNumeric(tallyTextSize))
                    disp.TallyTextSize = (TallySize)Convert.ToInt32(tallyTextSize);
                if (Utils.IsNumeric(customFontSize))
                    disp.CustomFontSize = Convert.ToInt32(customFontSize);
            }
            if (position[2] > 0)
                obj.Width = position[2];
            if (position[3] > 0)
                obj.Height = position[3];
            return obj;
        }

        #endregion

        #region Whole file

        /// <summary>
        /// Writes the whole session to fileName. The sections are written in the order they must
        /// be read: ports before the interface devices, switchers, routers and UMDs that name
        /// them; expressions before the destinations, displays and outputs that use them as
        /// styles; tally types and destinations before the tally areas, and these before the
        /// UMDs that name them; sources before signals; outputs and button groups before the
        /// layouts and maps that place them, each list before its layouts; and the objects
        /// dropped into expressions last, since they can be of any kind.
        /// </summary>
        public bool SaveSession(string fileName, ref Exception ex)
        {
            string tempFile = fileName + ".tmp";
            try
            {
                using (XmlTextWriter writer = new XmlTextWriter(tempFile, System.Text.Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    writer.WriteStartElement(ROOT_TAG);
                    WriteXMLElementSet(writer, VERSION_TAG, SESSION_FORMAT_VERSION);
                    writer.WriteStartElement(SESSION_TAG);

                    SaveLibraryMetadata(writer);
                    SaveSessionTSISystems(writer);
                    foreach (PortSection section in PortSections)
                    {
                        SaveSessionPort(writer, section.List, section.Name);
                    }
                    SaveSessionInterfaceDevices(writer);
                    SaveSessionSwitcherRouterDevices(writer);
                    SaveSessionExpressions(writer);
                    SaveSessionTallyTypes(writer);
                    SaveSessionSources(writer);
                    SaveSessionInputDefinitions(writer);
                    SaveSessionSignals(writer);
                    SaveSessionDestinations(writer);
                    SaveSessionTallyAreas(writer, LEGACY_TALLY_AREAS_TAG, Tables.legacyTallyAreaList);
                    SaveSessionTallyAreas(writer, MULTI_CR_TALLY_AREAS_TAG, Tables.multiCRTallyAreaList);
                    SaveSessionUMDDevices(writer);
                    SaveSessionGPIOutputs(writer);
                    SaveSessionPanelLEDs(writer);
                    SaveSessionMonitorWalls(writer);
                    SaveSessionLayout(writer);
                    SaveSessionRCPButtonGroups(writer);
                    SaveSessionRCPLayouts(writer);
                    SaveSessionRCPPanelLayout(writer);
                    SaveSessionMacroDefinitions(writer);
                    SaveSessionTallyMaps(writer);
                    SaveSessionTallyMapLayouts(writer);
                    SaveSessionUMDParameterObjects(writer);
                    SaveSessionParameterObjects(writer);
                    SaveSessionInterface(writer);

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                // The old file is replaced only once the new one is complete.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                File.Move(tempFile, fileName);
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
                try
                {
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Reads fileName into the tables. merge is false for the file being opened, whose
        /// properties become the session's; readOnly marks every entry read as read-only, so it is
        /// not saved back; mergeType says what happens to an entry already in a table. Sections
        /// are read in the order the file holds them, and unknown ones are skipped.
        /// </summary>
        public ReadStatus LoadSession(string fileName, bool readOnly, MergeType mergeType, bool merge, ref Exception ex)
        {
            switch (mergeType)
            {
                case MergeType.OVERWRITE:
                    InsertTableMethod = InsertOverwrite;
                    break;
                case MergeType.LEAVE:
                    InsertTableMethod = InsertLeave;
                    break;
                default:
                    InsertTableMethod = InsertAskUser;
                    break;
            }
            _version = SESSION_FORMAT_VERSION;
            _insertedEntries.Clear();
            _dynamicColumnNames.Clear();
            try
            {
                using (XmlTextReader reader = new XmlTextReader(fileName))
                {
                    reader.XmlResolver = null;
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    reader.MoveToContent();
                    reader.ReadStartElement(ROOT_TAG);
                    while (reader.NodeType == XmlNodeType.Element && reader.Name != SESSION_TAG)
                    {
                        if (reader.Name == VERSION_TAG)
                            _version = XmlElementIO.ReadElementText(reader);
                        else
                            reader.Skip();
                    }
                    if (reader.Name != SESSION_TAG)
                    {
                        throw new Exception("Missing <" + SESSION_TAG + "> tag in XML file");
                    }
                    if (reader.IsEmptyElement)
                    {
                        return ReadStatus.SUCCESS;
                    }
                    reader.ReadStartElement(SESSION_TAG);

                    SessionProperties props = new SessionProperties();
                    if (!PeekLibraryMetadata(reader, ref props, ref ex))
                    {
                        return ReadStatus.FAILED;
                    }
                    ApplySessionProperties(props, merge);

                    while (reader.NodeType == XmlNodeType.Element)
                    {
                        if (!LoadSection(reader, fileName, readOnly, ref ex))
                        {
                            return ex == null ? ReadStatus.CANCELLED : ReadStatus.FAILED;
                        }
                    }
                }
                AssignSwitcherBuses();
                ApplyPendingSorts();
                return ReadStatus.SUCCESS;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }
            return ReadStatus.FAILED;
        }

        /// <summary>
        /// Reads the section the reader is on with the loader for its tag.
        /// </summary>
        private bool LoadSection(XmlTextReader reader, string s, bool readOnly, ref Exception ex)
        {
            string tag = reader.Name;
            switch (tag)
            {
                case "interface_devices_4211":
                case "interface_devices_4212":
                case "interface_devices_RCP":
                case "interface_devices_VGPI":
                    return LoadSessionInterfaceDevices(reader, s, readOnly, ref ex);
                case "umd_devices":
                    return LoadSessionUMDDevices(reader, s, readOnly, ref ex);
                case "umd_description":
                    return LoadSessionUMDDescParams(reader, ref ex);
                case MONITOR_WALLS_TAG:
                    return LoadSessionMonitorWalls(reader, s, readOnly, ref ex);
                case LAYOUT_TAG:
                    return LoadSessionLayout(reader, ref ex);
                case "rcp_layouts":
                    return LoadSessionRCPLayouts(reader, s, readOnly, ref ex);
                case "rcp_panel_layout":
                    return LoadSessionRCPPanelLayout(reader, ref ex);
                case MACRO_DEFINITIONS_TAG:
                    return LoadSessionMacroDefinitions(reader, s, readOnly, ref ex);
                case TALLY_MAPS_TAG:
                    return LoadSessionTallyMaps(reader, s, readOnly, ref ex);
                case "tally_map_layouts":
                    return LoadSessionTallyMapLayouts(reader, readOnly, ref ex);
                case "interface":
                    return LoadSessionInterface(reader, ref ex);
                case TSI_SYSTEMS_TAG:
                    return LoadSessionTSISystems(reader, s, readOnly, ref ex);
            }
            bool result = false;
            if (TryLoadTableSection(reader, s, readOnly, ref result, ref ex))
            {
                return result;
            }
            foreach (PortSection section in PortSections)
            {
                if (section.Name == tag)
                {
                    return LoadSessionPort(reader, s, readOnly, section.List, section.Name, section.Type, ref ex);
                }
            }
            Trace.Write1("LoadSession: Unrecognized section <" + tag + ">.  Skipping...");
            reader.Skip();
            return true;
        }

        #endregion
    }
}
