/*
 * Records a fixed table of node name, grid type and column name when constructed, without touching
 * any grid. The first read of ColumnNameList or the first GetColumnProperty call runs Resolve,
 * which turns each record into a GridViewColumnStruct and stores it in two collections. The
 * dictionary answers lookups for every recorded node, while the list keeps only the entries whose
 * column was found, in table order. Resolution happens once, so grids or columns created after
 * that first call are not picked up. The UMD, GPI and RCP status-expression nodes share column
 * names on one grid type, so several nodes can resolve to the same grid column.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Maps the column nodes of the custom interface dialog (for example "TSISystemColActive") to
    /// the main window grid and column they show or hide. Columns are found by their Name in the
    /// grid from frmTallySystem.GetGridView; a node whose column the grid lacks keeps its grid and
    /// gets no column. The grids are looked up on first use, not when this object is made.
    /// </summary>
    public class DynamicGridViewColumnNames
    {
        /// <summary>
        /// One node's grid column; _visible false marks a column that is never shown.
        /// </summary>
        public class GridViewColumnStruct
        {
            /// <summary>
            /// Null when the grid type has no grid or the grid has no column of that name; such
            /// entries live only in the node-name dictionary.
            /// </summary>
            public DataGridViewColumn _column;
            /// <summary>
            /// Starts true and nothing in this class changes it; it is left to the users of the
            /// entry.
            /// </summary>
            public bool _visible = true;
            /// <summary>
            /// Set even when the column is missing, so a caller can still reach the grid of a node
            /// that has no column.
            /// </summary>
            public DynamicTableGridView _gridView;
        }

        /// <summary>
        /// The unresolved form of a node, kept until Resolve can ask the main window for its grid.
        /// </summary>
        private struct NodeColumn
        {
            public string nodeName;
            public GridType gridType;
            /// <summary>
            /// The Name looked up in the grid's Columns; it equals nodeName when Map was given no
            /// column name.
            /// </summary>
            public string columnName;
        }

        /// <summary>
        /// Filled in the constructor's order; Resolve walks it in that order, which sets the order
        /// of ColumnNameList.
        /// </summary>
        private List<NodeColumn> _map = new List<NodeColumn>();
        /// <summary>
        /// Stays null until the first Resolve, and doubles as the flag that resolution has already
        /// run.
        /// </summary>
        private List<GridViewColumnStruct> _columnNameList;
        /// <summary>
        /// Holds every recorded node, including those without a column; a node name mapped twice
        /// would keep only its last entry here but appear twice in the list.
        /// </summary>
        private Dictionary<string, GridViewColumnStruct> _byNodeName;

        public DynamicGridViewColumnNames()
        {
            Map("TSISystemColActive", GridType.TSI_SYSTEMS, "TSIActiveColumn");
            Map("TSISystemColBackup", GridType.TSI_SYSTEMS, "TSIBackupColumn");
            Map("TSISystemColName", GridType.TSI_SYSTEMS, "TSINameColumn");
            Map("TSISystemColInterfaceNum", GridType.TSI_SYSTEMS, "TSIInterfaceNumColumn");
            Map("TSISystemColIPAddress", GridType.TSI_SYSTEMS, "TSIIPAddressColumn");
            Map("TSISystemColNetworkName", GridType.TSI_SYSTEMS, "TSINetworkNameColumn");
            Map("CommPortColName", GridType.PORT_DEVICE, "PortNameColumn");
            Map("CommPortColTSI", GridType.PORT_DEVICE, "PortTSIColumn");
            Map("CommPortColType", GridType.PORT_DEVICE, "PortTypeColumn");
            // With no column name given, the grid is searched for a column named
            // "CommPortColLevel"; if none exists, the node gets a null column and stays out of
            // ColumnNameList.
            Map("CommPortColLevel", GridType.PORT_DEVICE);
            Map("CommPortColProtocol", GridType.PORT_DEVICE, "PortProtocolColumn");
            Map("CommPortColPortName", GridType.PORT_DEVICE, "PortPortNameColumn");
            Map("CommPortColUMDGroupName", GridType.PORT_DEVICE, "PortUMDGroupNameColumn");
            Map("CommPortColAddress", GridType.PORT_DEVICE, "PortAddressColumn");
            Map("CommPortColPrimaryIP", GridType.PORT_DEVICE, "PortPrimaryIPColumn");
            Map("DisplayColName", GridType.UMD_DEVICE, "UMDDeviceNameColumn");
            Map("DisplayColPort", GridType.UMD_DEVICE, "UMDDevicePortColumn");
            Map("DisplayColSerial", GridType.UMD_DEVICE, "UMDSerialIDColumn");
            Map("DisplayColSection", GridType.UMD_DEVICE, "UMDSectionColumn");
            Map("DisplayColTallyArea", GridType.UMD_DEVICE, "UMDTallyAreaColumn");
            Map("DisplayColMonitoringStyle", GridType.UMD_DEVICE, "UMDControlStyleColumn");
            Map("DisplayColMonitoringDesc", GridType.UMD_DEVICE);
            Map("DisplayColTextOverride", GridType.UMD_DEVICE, "UMDTextOverrideColumn");
            Map("DisplayColLiveView", GridType.UMD_DEVICE, "UMDLiveViewColumn");
            Map("DisplayColRawControl", GridType.UMD_DEVICE, "UMDRawControlColumn");
            Map("DisplayColRawExpression", GridType.UMD_DEVICE, "UMDRawExpressionColumn");
            Map("ParallelColName", GridType.PARALLEL_DEVICE_INTERFACE, "ParallelDeviceNameColumn");
            Map("ParallelColPort", GridType.PARALLEL_DEVICE_INTERFACE, "ParallelDevicePortColumn");
            Map("ParallelColType", GridType.PARALLEL_DEVICE_INTERFACE, "ParallelDeviceTXITypeColumn");
            Map("ParallelColIPAddress", GridType.PARALLEL_DEVICE_INTERFACE, "ParallelDeviceIPAddressColumn");
            Map("ParallelColSerial", GridType.PARALLEL_DEVICE_INTERFACE, "ParallelDeviceRCPSerialColumn");
            Map("ParallelColSize", GridType.PARALLEL_DEVICE_INTERFACE, "ParallelDeviceSizeColumn");
            Map("ParallelColAddress", GridType.PARALLEL_DEVICE_INTERFACE, "ParallelDeviceAddressColumn");
            Map("GPIOutputColSendVirtual", GridType.GPI_OUTPUT, "GPIOutSendVirtualColumn");
            Map("GPIOutputColName", GridType.GPI_OUTPUT, "GPIOutNameColumn");
            Map("GPIOutputColAddress", GridType.GPI_OUTPUT, "GPIOutAddressColumn");
            Map("GPIOutputColSize", GridType.GPI_OUTPUT, "GPIOutSizeColumn");
            Map("GPIOutputColMonitoringStyle", GridType.GPI_OUTPUT, "GPIOutControlStyleColumn");
            Map("GPIOutputColMonitoringDesc", GridType.GPI_OUTPUT, "GPIOutDescriptionColumn");
            Map("GPIOutputColTallyArea", GridType.GPI_OUTPUT, "GPIOutTallyAreaColumn");
            Map("GPIOutputColLiveDisp", GridType.GPI_OUTPUT, "GPIOutLiveDisplayColumn");
            Map("GPIOutputColColor", GridType.GPI_OUTPUT, "GPIOutColorColumn");
            Map("GPIOutputColRawControl", GridType.GPI_OUTPUT, "GPIOutRawControlColumn");
            Map("GPIOutputColRawExpression", GridType.GPI_OUTPUT, "GPIOutRawExpressionColumn");
            Map("SignalColName", GridType.SIGNALS, "SignalNameColumn");
            Map("SignalColOriginDevice", GridType.SIGNALS, "SignalOriginColumn");
            Map("SignalColOriginIO", GridType.SIGNALS);
            Map("SourceColName", GridType.SOURCE, "SourceNameColumn");
            Map("SourceColShort", GridType.SOURCE, "SourceShortNameColumn");
            Map("SourceColLong", GridType.SOURCE, "SourceLongNameColumn");
            Map("SourceColStyleA", GridType.SOURCE, "SourceStyleAColumn");
            Map("SourceColStyleB", GridType.SOURCE, "SourceStyleBColumn");
            Map("SourceColRedirect", GridType.SOURCE, "SourceRedirectColumn");
            Map("SourceColPriority", GridType.SOURCE, "SourcePriorityColumn");
            Map("InputDefColAlias", GridType.INPUT_DEFINITIONS, "InputDefnAliasColumn");
            Map("InputDefColDevice", GridType.INPUT_DEFINITIONS, "InputDefnInputColumn");
            Map("InputDefColDeviceIO", GridType.INPUT_DEFINITIONS);
            Map("DestColName", GridType.DESTINATION, "DestNameColumn");
            Map("DestColOutputDevice", GridType.DESTINATION, "DestOutputDeviceColumn");
            Map("DestColOutputIO", GridType.DESTINATION, "DestOutputIOColumn");
            Map("DestColStyle", GridType.DESTINATION, "DestControlStyleColumn");
            Map("DestColStyleDesc", GridType.DESTINATION, "DestDescriptionColumn");
            Map("DestColRawControl", GridType.DESTINATION, "DestRawControlColumn");
            Map("DestColRawExpression", GridType.DESTINATION, "DestRawExpressionColumn");
            Map("ResIOColName", GridType.RESOURCE_IO_ITEMS, "ResourceIONameColumn");
            Map("ResIOColShort", GridType.RESOURCE_IO_ITEMS, "ResourceIOShortNameColumn");
            Map("ResIOColLong", GridType.RESOURCE_IO_ITEMS, "ResourceIOLongNameColumn");
            Map("ResIOColStyleA", GridType.RESOURCE_IO_ITEMS, "ResourceIOStyleAColumn");
            Map("ResIOColStyleB", GridType.RESOURCE_IO_ITEMS, "ResourceIOStyleBColumn");
            Map("ResIOColInputType", GridType.RESOURCE_IO_ITEMS, "ResourceIOInputTypeColumn");
            Map("ResIOColRedirect", GridType.RESOURCE_IO_ITEMS, "ResourceIORedirectColumn");
            Map("ResIOColPriority", GridType.RESOURCE_IO_ITEMS, "ResourceIOPriorityColumn");
            Map("TallyAreasListColName", GridType.TALLY_AREAS_LIST, "taNameColumn");
            Map("MonitorWallColName", GridType.MONITOR_WALL, "MonitorWallNameColumn");
            Map("MonitorWallColStatus", GridType.MONITOR_WALL);
            Map("RCPGroupColName", GridType.RCP_BUTTON_GROUPS, "RCPBtnGroupsNameColumn");
            Map("RCPGroupColStyle", GridType.RCP_BUTTON_GROUPS, "RCPBtnGroupsStyleColumn");
            Map("RCPGroupColAssigned", GridType.RCP_BUTTON_GROUPS);
            Map("RCPGroupColComments", GridType.RCP_BUTTON_GROUPS);
            Map("MacroDefColName", GridType.RCP_MACRO_DEFINITIONS, "RCPMacroNameColumn");
            Map("MacroDefColValue", GridType.RCP_MACRO_DEFINITIONS, "RCPMacroValueColumn");
            Map("MacroDefColComment", GridType.RCP_MACRO_DEFINITIONS, "RCPMacroCommentColumn");
            Map("TallyMapInputsColName", GridType.TALLY_MAP_INPUTS, "tallyMapInputNameColumn");
            Map("TallyMapInputsColStyle", GridType.TALLY_MAP_INPUTS);
            Map("TallyMapInputsColDesc", GridType.TALLY_MAP_INPUTS);
            Map("TallyMapInputsColOutDevType", GridType.TALLY_MAP_INPUTS, "tallyMapOutputTypeColumn");
            Map("TallyMapInputsColRawControl", GridType.TALLY_MAP_INPUTS);
            Map("TallyMapInputsColRawExpression", GridType.TALLY_MAP_INPUTS, "tallyMapInputExpressionColumn");
            Map("UMDStatusExpName", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpNameColumn");
            Map("UMDStatusExpStyleType", GridType.STATUS_DEVICE_EXPRESSION);
            Map("UMDStatusExpDefault", GridType.STATUS_DEVICE_EXPRESSION);
            Map("UMDStatusExpControlExp", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpControlExpColumn");
            Map("UMDStatusExpTallyMapExp", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpTallyMapExpColumn");
            Map("UMDStatusExpDesc", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpDescColumn");
            Map("UMDStatusExpComment", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpCommentColumn");
            // The GPI nodes reuse the UMD nodes' column names on the same grid type, so both
            // resolve to the same grid column when the grid has it.
            Map("GPIStatusExpName", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpNameColumn");
            Map("GPIStatusExpStyleType", GridType.STATUS_DEVICE_EXPRESSION);
            Map("GPIStatusExpDefault", GridType.STATUS_DEVICE_EXPRESSION);
            Map("GPIStatusExpControlExp", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpControlExpColumn");
            Map("GPIStatusExpTallyMapExp", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpTallyMapExpColumn");
            Map("GPIStatusExpDesc", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpDescColumn");
            Map("GPIStatusExpTallyMapInputLbl", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpTallyMapInputLblColumn");
            Map("GPIStatusExpComment", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpCommentColumn");
            Map("RCPStatusExpName", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpNameColumn");
            Map("RCPStatusExpStyleType", GridType.STATUS_DEVICE_EXPRESSION);
            Map("RCPStatusExpDefault", GridType.STATUS_DEVICE_EXPRESSION);
            Map("RCPStatusExpControlExp", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpControlExpColumn");
            Map("RCPStatusExpTallyMapExp", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpTallyMapExpColumn");
            Map("RCPStatusExpDesc", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpDescColumn");
            Map("RCPStatusExpTallyMapInputLbl", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpTallyMapInputLblColumn");
            Map("RCPStatusExpBtnLbl", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpBtnLblColumn");
            Map("RCPStatusExpComment", GridType.STATUS_DEVICE_EXPRESSION, "deviceExpCommentColumn");
            Map("CrosspointColName", GridType.OUTPUT_CONTROL, "outCtrlStyleColumn");
            Map("CrosspointColDefault", GridType.OUTPUT_CONTROL);
            Map("CrosspointColExpression", GridType.OUTPUT_CONTROL, "outCtrlExpressionColumn");
            Map("CrosspointColTallyMapExp", GridType.OUTPUT_CONTROL, "outCtrlTallyMapExpColumn");
            Map("CrosspointColDesc", GridType.OUTPUT_CONTROL, "outCtrlDescColumn");
            Map("CrosspointColComment", GridType.OUTPUT_CONTROL, "outCtrlCommentColumn");
            Map("SubroutineColName", GridType.GLOBAL_EXPRESSION, "SubroutineNameColumn");
            Map("SubroutineColExpression", GridType.GLOBAL_EXPRESSION, "SubroutineExpressionColumn");
            Map("SubroutineColComment", GridType.GLOBAL_EXPRESSION, "SubroutineCommentColumn");
        }

        /// <summary>
        /// Adds a node; the column's Name is the node name unless given.
        /// </summary>
        private void Map(string nodeName, GridType gridType, string columnName = null)
        {
            // Every field is assigned before the struct is added, which C# requires before a
            // struct local can be copied into the list.
            NodeColumn n;
            n.nodeName = nodeName;
            n.gridType = gridType;
            // For example, Map("DisplayColMonitoringDesc", GridType.UMD_DEVICE) stores
            // "DisplayColMonitoringDesc" as the column name to search for.
            n.columnName = columnName ?? nodeName;
            // The struct is copied into the list, so n can be reused on the next call without
            // affecting earlier entries.
            _map.Add(n);
        }

        private void Resolve()
        {
            // Returning here keeps the grid lookups to a single pass, however many times the
            // public members are used.
            if (_columnNameList != null)
            {
                return;
            }
            // Both collections are created before the loop so that the null test above sees
            // resolution as done from this point on.
            _columnNameList = new List<GridViewColumnStruct>();
            _byNodeName = new Dictionary<string, GridViewColumnStruct>();
            foreach (NodeColumn n in _map)
            {
                GridViewColumnStruct s = new GridViewColumnStruct();
                // This is a static lookup on the main window, so its grids must already exist by
                // the first access; a null grid here leaves the node without a column for the life
                // of this object.
                s._gridView = frmTallySystem.GetGridView(n.gridType);
                if (s._gridView != null)
                {
                    // The string indexer of DataGridViewColumnCollection returns null for a name
                    // it does not hold, which is how a missing column ends up as a null _column.
                    s._column = s._gridView.Columns[n.columnName];
                }
                // Stored whether or not a column was found, so GetColumnProperty tells an unknown
                // node (null) apart from a known node whose grid lacks the column.
                _byNodeName[n.nodeName] = s;
                if (s._column != null)
                {
                    // Only nodes with a real column are listed, so users of ColumnNameList can use
                    // _column without a null check.
                    _columnNameList.Add(s);
                }
            }
        }

        /// <summary>
        /// Every node that has a grid column.
        /// </summary>
        public List<GridViewColumnStruct> ColumnNameList
        {
            get
            {
                // Reading the list is enough to trigger the one-time grid lookup.
                Resolve();
                // The same list instance is returned on every read, so changes a caller makes to
                // it or to its entries are seen by every later reader.
                return _columnNameList;
            }
        }

        /// <summary>
        /// The grid column of a node; null for null or an unknown node name.
        /// </summary>
        public GridViewColumnStruct GetColumnProperty(string nodeName)
        {
            // Checked before the lookup because Dictionary.TryGetValue throws on a null key; a
            // null name also skips resolving the grids.
            if (nodeName == null)
            {
                return null;
            }
            // Resolving here lets a node be looked up before ColumnNameList has ever been read.
            Resolve();
            GridViewColumnStruct s;
            // A known node may still come back with a null _column (and possibly a null
            // _gridView), so callers must check both fields before using them.
            return _byNodeName.TryGetValue(nodeName, out s) ? s : null;
        }
    }
}
