/*
 * Binds the main window's tables to its grids and trees, and handles the grids' callbacks and the
 * menu commands. A table is named by a TableType plus, for a table owned by one object, the
 * owner's name: GetTableDatasource turns that pair into the list, GetTableGridView turns the type
 * into the grid, page and title, and NavigateToTable binds the two and records them in
 * currentGridView and currentTableType. The menu timer, the Edit and Insert commands, the port
 * panel and the callbacks of shared grids read those two fields. The UpdateTreeList methods
 * rebuild tree nodes from Tables, first moving to the UI thread when called from another thread,
 * and name row nodes with NodeName.Generate so that drags and GenerateTargetObject can find the
 * rows again. RegisterGridViews must fill the static gridViewList before anything sets up a grid
 * through GetGridView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The main window's editors: the tables behind the six trees, navigation between them, the
    /// grid callbacks registered in Form1_Load, and the menu commands.
    /// </summary>
    public partial class frmTallySystem
    {
        #region Constants

        // Page indices of resourceTableTab, in the order InitializeComponent adds the pages. The
        // monitor wall page is 16, the index frmTallySystem.TreeEvents.cs uses directly.
        private const int EMPTY_TAB = 0;
        private const int TSI_SYSTEMS_TAB = 1;
        private const int PORTS_TAB = 2;
        private const int DISPLAYS_TAB = 3;
        private const int PARALLEL_DEVICES_TAB = 4;
        private const int GPI_INPUTS_TAB = 5;
        private const int GPI_OUTPUTS_TAB = 6;
        private const int SIGNALS_TAB = 7;
        private const int SOURCES_TAB = 8;
        private const int INPUT_DEFINITIONS_TAB = 9;
        private const int DESTINATIONS_TAB = 10;
        private const int RESOURCE_IO_TAB = 11;
        private const int TALLY_AREAS_LIST_TAB = 12;
        private const int TALLY_AREAS_TAB = 13;
        private const int LAYOUT_LIST_TAB = 14;
        private const int RCP_BUTTON_GROUPS_TAB = 15;
        private const int MONITOR_WALL_TAB = 16;
        private const int RCP_LAYOUT_TAB = 17;
        private const int TALLY_MAP_LAYOUT_TAB = 18;
        private const int TALLY_MAP_INPUTS_TAB = 19;
        private const int RCP_MACROS_TAB = 20;
        private const int DEVICE_EXPRESSIONS_TAB = 21;
        private const int OUTPUT_CONTROL_TAB = 22;
        private const int GLOBAL_EXPRESSIONS_TAB = 23;

        /// <summary>
        /// Marker in wizard HTML for the folder of the wizard file; wb_Navigated replaces it with
        /// that folder, e.g. &lt;img src="file://$IMG_PATH$/arrow.png"&gt;.
        /// </summary>
        private const string HTML_IMG_SRC_TAG = "$IMG_PATH$/";

        // Definition files, looked for in Config.DefinitionsFolder and then the program folder.
        private const string resourceIOListTemplateDefinition = "DeviceIOList.dev";
        private const string resourceDevTemplateDefinition = "ResourceDevices.dev";
        private const string statusDevTemplateDefinition = "StatusDevices.dev";
        private const string functionsDefinition = "Functions.def";

        // Ends of the names of the I/O tree's resource item nodes: "Device[Level]::Inputs".
        private const string INPUTS_NODE_SUFFIX = "::Inputs";
        private const string OUTPUTS_NODE_SUFFIX = "::Outputs";

        #endregion

        #region Fields

        /// <summary>
        /// The grids by GridType, for GetGridView. Filled by the main window's constructor; a grid
        /// asked for before the window exists is created on its own.
        /// </summary>
        private static DynamicTableGridView[] gridViewList = new DynamicTableGridView[Enum.GetValues(typeof(GridType)).Length];

        /// <summary>F5 to F10 bindings to editors; created by InitFuncKeyAssignment.</summary>
        public Dictionary<Keys, FuncKeyLookupValue> FuncKeyLookup;

        /// <summary>
        /// The grid NavigateToTable last bound, or null while the empty page is shown; the menu
        /// timer, the Edit and Insert commands, the More Columns button and the port panel act on
        /// this grid, not on whichever grid has the focus.
        /// </summary>
        private DynamicTableGridView currentGridView;
        /// <summary>
        /// Kind of the open table. Several tables share one grid (the port lists, the layout lists,
        /// the status expressions), so callbacks such as MonitorWallGridView_PassiveValidation and
        /// portDeviceGridView_CellChangeLogic branch on this value to know which table a row
        /// belongs to.
        /// </summary>
        private TableType currentTableType = TableType.NONE;
        private TreeNode _currentSelectedTreeNode;

        private List<WizardNavigation.WizardHistory> wizardIDHistory = new List<WizardNavigation.WizardHistory>();
        private WizardNavigation wiz;

        private TallyTypePredefStruct[] predefinedTallyTypes;
        /// <summary>
        /// True only while pasteToolStripMenuItem_Click runs; CheckMenuColumns reads it to keep
        /// Paste disabled until the paste has finished, and the finally block there clears it.
        /// </summary>
        private bool pasteOperationActive;
        private bool paintTree = true;

        private ResourceIO rIO;
        private ResourceDeviceTemplate rd;
        private StatusDeviceTemplate sd;
        private ExpressionDefinition expressionDefinition = new ExpressionDefinition();

        /// <summary>Keeps the Edit and Insert menu items in step with the open editor.</summary>
        private System.Timers.Timer tmr_CheckMenuColumns = new System.Timers.Timer();

        private MonitorWall currentMonitorWall;
        /// <summary>
        /// The switcher or router level whose resource items are open, found by NavigateToTable
        /// from the same name that the table's list was looked up by; it keeps its value when
        /// another kind of table opens.
        /// </summary>
        private ResourceDevice currentResourceDevice;
        private TallyMapControl tallyMapControl;
        public RCPLayoutControl rcpLayoutControl;
        public UniqueIDPKTables uniqueIDPKTables = new UniqueIDPKTables();

        /// <summary>The router levels and switchers of the session, for the custom interface.</summary>
        public static AvailableResourceDevices availableResourceDevices = new AvailableResourceDevices();

        /// <summary>The port device shown in the port configuration panel.</summary>
        private PortDevice portPanelDevice;
        /// <summary>
        /// Set while LoadPortConfigurationPanel fills the panel's fields. Each assignment raises
        /// TextChanged, and portConfigurationField_TextChanged copies every field into
        /// portPanelDevice, so without this flag the first assignment would copy the previous
        /// port's remaining field values into the port just shown.
        /// </summary>
        private bool portPanelLoading;

        #endregion

        #region Grid views

        /// <summary>
        /// Registers the window's grids under their GridType, so GetGridView returns them.
        /// </summary>
        private void RegisterGridViews()
        {
            // Each slot is indexed by the GridType's integer value, the index GetGridView reads. A
            // slot that GetGridView filled earlier is overwritten here, so code that sets up grids
            // through GetGridView, such as ApplyCustomInterface with its exclusion pages, must run
            // after this registration, or its settings stay on the replaced grid.
            gridViewList[(int)GridType.TSI_SYSTEMS] = TSIGridView;
            gridViewList[(int)GridType.PORT_DEVICE] = portDeviceGridView;
            gridViewList[(int)GridType.RESOURCE_IO_ITEMS] = resIOGridView;
            gridViewList[(int)GridType.UMD_DEVICE] = UMDGridView;
            gridViewList[(int)GridType.PARALLEL_DEVICE_INTERFACE] = ParallelDeviceGridView;
            gridViewList[(int)GridType.GPI_INPUT_DEFINITIONS] = GPIInputDefinitionGridView;
            gridViewList[(int)GridType.GPI_OUTPUT] = GPIOutGridView;
            gridViewList[(int)GridType.SIGNALS] = signalGridView;
            gridViewList[(int)GridType.SOURCE] = sourceGridView;
            gridViewList[(int)GridType.INPUT_DEFINITIONS] = inputDefnGridView;
            gridViewList[(int)GridType.DESTINATION] = destGridView;
            gridViewList[(int)GridType.TALLY_AREAS_LIST] = tallyAreasListGridView;
            gridViewList[(int)GridType.TALLY_AREA] = tallyAreaGridView;
            gridViewList[(int)GridType.MONITOR_WALL] = monitorWallGridView;
            gridViewList[(int)GridType.STATUS_DEVICE_EXPRESSION] = deviceExpGridView;
            gridViewList[(int)GridType.OUTPUT_CONTROL] = outCtrlGridView;
            gridViewList[(int)GridType.GLOBAL_EXPRESSION] = globExpGridView;
            gridViewList[(int)GridType.RCP_MACRO_DEFINITIONS] = macroEditorGridView;
            gridViewList[(int)GridType.RCP_BUTTON_GROUPS] = RCPButtonGroupsGridView;
            gridViewList[(int)GridType.TALLY_MAP_INPUTS] = tallyMapInputsGridView;

            // RowNameCheck places its missing-name and trailing-space errors in the grid's
            // PrimaryColumnIndex, so these two grids name the column that holds the row's name.
            TSIGridView.PrimaryColumnIndex = TSINameColumn.Index;
            GPIOutGridView.PrimaryColumnIndex = GPIOutNameColumn.Index;

            // Signals and sources take switcher/router inputs, tally areas destinations, in
            // columns added at run time.
            signalGridView.DynamicColumnPrefix = "SignalIO";
            // Run-time columns are named with these prefixes; CheckMenuColumns enables the column
            // commands only for a grid that has a prefix, and here those are the signal, source
            // and tally area grids.
            signalGridView.DynamicColumnHeaderText = DynamicColumnHeaderTextIOSpec;
            sourceGridView.DynamicColumnPrefix = "SourceIO";
            sourceGridView.DynamicColumnHeaderText = DynamicColumnHeaderTextIOSpec;
            tallyAreaGridView.DynamicColumnPrefix = "TallyAreaDest";
            tallyAreaGridView.DynamicColumnHeaderText = DynamicColumnHeaderTextTallyArea;
            // A typed destination cell is turned into a Destination and stored in the tally type's
            // slot list by tallyAreaGridView_CellValuePushed; ShowTallyAreaDestinations rebuilds
            // the columns themselves each time a tally area opens.
            tallyAreaGridView.CellValuePushed += tallyAreaGridView_CellValuePushed;

            // Router and switcher inputs and outputs are checked as they change, like the tables
            // Form1_Load registers.
            resIOGridView.SetRowOperationCallbackFunctions(ResIOGridView_PassiveValidation);
        }

        /// <summary>
        /// The grid that edits tables of the given kind.
        /// </summary>
        public static DynamicTableGridView GetGridView(GridType type)
        {
            // A slot that is still empty gets a new, unregistered grid, so callers never receive
            // null; for a GridType that RegisterGridViews assigns, this happens only before
            // registration.
            if (gridViewList[(int)type] == null)
            {
                gridViewList[(int)type] = new DynamicTableGridView();
            }
            return gridViewList[(int)type];
        }

        /// <summary>
        /// The kind of table a grid data source is, or UNKNOWN. The open table is recognised by
        /// reference; other lists are compared with each table that needs no parameter.
        /// </summary>
        public TableType GetCurrentTableType(IList dataSource)
        {
            // With no data source there is nothing to compare against.
            if (dataSource == null)
                return TableType.UNKNOWN;
            // The open grid's list is matched by reference first; a table that needs an owner
            // name, such as one tally area's entries, can be recognised only this way, since the
            // loop below passes no name.
            if (currentGridView != null && currentGridView.DataSource == dataSource)
                return currentTableType;
            // Types are tried in the order Enum.GetValues returns them, that is by value, and the
            // first whose list is the same object wins, so when two types return one list the
            // lower value is reported.
            foreach (TableType t in Enum.GetValues(typeof(TableType)))
            {
                // Types that need an owner are asked with a null name, and a type whose lookup
                // throws is skipped. NONE and UNKNOWN reach the switch's default and give null,
                // which never equals the non-null list passed in.
                try
                {
                    // The comparison is by reference: an equal but separate list does not match.
                    if (GetTableDatasource(t, null) == dataSource)
                        return t;
                }
                catch (Exception)
                {
                    // a table that needs a parameter does not match
                }
            }
            return TableType.UNKNOWN;
        }

        /// <summary>
        /// The list a table edits. The parameter names the owning object where the table belongs
        /// to one: a GPI output unit or control panel, a parallel device, a switcher/router device
        /// (with "[level]" for a router level), a tally area list, a tally area, an RCP, a tally
        /// map or an extended global table. Null when there is no such list.
        /// </summary>
        public IList GetTableDatasource(TableType type, string param)
        {
            switch (type)
            {
                case TableType.TSI_SYSTEMS:
                    return (IList)TSISystemList.tsiSystemList;
                case TableType.ALL_PORTS:
                    return Tables.portDeviceList;
                case TableType.SWR_PORTS:
                    // The four filtered port lists come from Tables.GetPortDeviceList by port
                    // type, while ALL_PORTS is the full list; all five are shown in
                    // portDeviceGridView.
                    return Tables.GetPortDeviceList(PortDeviceType.SWITCHER);
                case TableType.RTR_PORTS:
                    return Tables.GetPortDeviceList(PortDeviceType.ROUTER);
                case TableType.UMD_PORTS:
                    return Tables.GetPortDeviceList(PortDeviceType.UMD);
                case TableType.PARALLEL_INTERFACE_PORTS:
                    return Tables.GetPortDeviceList(PortDeviceType.PARALLEL_4211);
                case TableType.DISPLAYS:
                    return Tables.umdDeviceList;
                case TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES:
                    return Tables.interfaceDevice4211List;
                case TableType.TXI_PARALLEL_INTERFACE_DEVICES:
                    return Tables.interfaceDevice4212List;
                case TableType.RCP_DEVICES:
                    return Tables.interfaceDeviceRCPList;
                case TableType.VIRTUAL_GPI_RECEIVERS:
                    return Tables.interfaceDeviceVGPIList;
                case TableType.GPI_INPUT_DEFINITIONS:
                    {
                        // A device that Tables.GetInterfaceDevice does not find gives null instead
                        // of a list, which NavigateToTable binds as an empty grid.
                        ParallelInterfaceDevice device = Tables.GetInterfaceDevice(param);
                        return device == null ? null : device.GPIInputDefTable;
                    }
                case TableType.GPI_OUTPUTS:
                    {
                        GPIOutputUnit unit = Tables.GetGPIOutputUnit(param);
                        return unit == null ? null : unit.GPIOutput;
                    }
                case TableType.LED_OUTPUTS:
                    {
                        CPanel panel = Tables.GetControlPanel(param);
                        return panel == null ? null : panel.PanelLEDs;
                    }
                case TableType.SIGNALS:
                    return Tables.signalList;
                case TableType.SOURCES:
                    return Tables.sourceList;
                case TableType.INPUT_DEFINITIONS:
                    return Tables.inputDefinitionList;
                case TableType.DESTINATIONS:
                    return Tables.destList;
                case TableType.RESOURCE_INPUT_ITEMS:
                case TableType.RESOURCE_OUTPUT_ITEMS:
                case TableType.RESOURCE_IO_ITEMS:
                    {
                        // The parameter is the I/O tree's node name. GetResourceDevice returns
                        // null for a null or empty name, so past this check the parameter is never
                        // null or empty when EndsWith is called on it.
                        ResourceDevice device = GetResourceDevice(param);
                        if (device == null)
                            return null;
                        // RESOURCE_IO_ITEMS picks the list from the suffix:
                        // "Router[Video]::Outputs" gives OutputItems, while
                        // "Router[Video]::Inputs" or a bare "Router[Video]" gives InputItems; the
                        // two explicit types ignore the suffix.
                        if (type == TableType.RESOURCE_OUTPUT_ITEMS
                            || (type == TableType.RESOURCE_IO_ITEMS && param.EndsWith(OUTPUTS_NODE_SUFFIX)))
                            return device.OutputItems;
                        return device.InputItems;
                    }
                case TableType.SINGLE_CR_TALLY_AREA_LIST:
                    return Tables.legacyTallyAreaList;
                case TableType.MULTI_CR_TALLY_AREA_LIST:
                    return Tables.multiCRTallyAreaList;
                case TableType.LEGACY_TALLY_AREAS:
                    {
                        TallyArea area = Tables.GetLegacyTallyArea(param);
                        // One tally area's entries, one row per tally type;
                        // ShowTallyAreaDestinations reads the same list to build the destination
                        // columns.
                        return area == null ? null : area._entryTable;
                    }
                case TableType.MULTI_TALLY_AREAS:
                    {
                        TallyArea area = Tables.GetMultiCRTallyArea(param);
                        return area == null ? null : area._entryTable;
                    }
                case TableType.MONITOR_WALLS:
                    return Tables.monitorWallList;
                case TableType.RCP_LAYOUTS:
                    return Tables.RCPLayoutList;
                case TableType.TALLY_MAPS:
                    return Tables.tallyMapList;
                case TableType.RCP_BUTTON_GROUPS:
                    return Tables.RCPButtonGroupList;
                case TableType.RCP_MACROS:
                    {
                        RCPButtonGroup group = Tables.GetRCPButtonGroup(param);
                        return group == null ? null : group.MacroDefinitionList;
                    }
                case TableType.TALLY_MAP_INPUTS:
                    {
                        TallyMap map = Tables.GetTallyMap(param);
                        return map == null ? null : map.TallyMapInputList;
                    }
                case TableType.UMD_EXPRESSIONS:
                    return Tables.UMDControlExp;
                case TableType.GPI_EXPRESSIONS:
                    return Tables.GPIControlExp;
                case TableType.LED_EXPRESSIONS:
                    return Tables.LEDControlExp;
                case TableType.CROSSPOINT_EXPRESSIONS:
                    return Tables.outputControlExpList;
                case TableType.GLOBAL_EXPRESSIONS:
                    {
                        // With no name this is the main subroutine table; a name selects one of
                        // uniqueIDPKTables.extendedGlobalTables, whose entries become the rows,
                        // and a lookup that yields no table gives null.
                        if (String.IsNullOrEmpty(param))
                            return Tables.globalExpList;
                        ExtendedGlobalTable table = (ExtendedGlobalTable)uniqueIDPKTables.extendedGlobalTables[param];
                        return table == null ? null : table.globalExpressionTableEntries;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// The resource device named "Device" or "Device[Level]", optionally followed by
        /// "::Inputs" or "::Outputs" (the I/O tree's nodes for the two lists).
        /// </summary>
        private ResourceDevice GetResourceDevice(string name)
        {
            // An empty name names no device; the resource item cases of GetTableDatasource rely on
            // this null.
            if (String.IsNullOrEmpty(name))
                return null;
            // The I/O tree's "Inputs" and "Outputs" children are named after their header plus a
            // suffix, so "Router[Video]::Inputs" is cut back to "Router[Video]" before the device
            // name is read.
            if (name.EndsWith(INPUTS_NODE_SUFFIX))
                name = name.Substring(0, name.Length - INPUTS_NODE_SUFFIX.Length);
            else if (name.EndsWith(OUTPUTS_NODE_SUFFIX))
                name = name.Substring(0, name.Length - OUTPUTS_NODE_SUFFIX.Length);
            string device = name;
            string level1 = "";
            string level2 = "";
            // Utils.ReadSwitcherRouterName splits the name into device and level; when it reports
            // failure, the whole name is used as the device name.
            if (!Utils.ReadSwitcherRouterName(name, ref device, ref level1, ref level2))
                device = name;
            // The switcher or router entry is looked up by device name, and indexing it by level
            // picks the ResourceDevice; UpdateTreeListResourceDevices indexes a device without
            // levels with the empty level, which is the value level1 starts with here.
            TopologyObject owner = Tables.GetSwitcherRouterEntry(device);
            return owner == null ? null : owner[level1];
        }

        /// <summary>
        /// The grid, page and title of a table.
        /// </summary>
        private DynamicTableGridView GetTableGridView(TableType type, out int tab, out string title)
        {
            // Several table types share one grid and one page and differ only in title; for
            // example, all five port lists use portDeviceGridView on PORTS_TAB. Any type not
            // listed, including NONE, UNKNOWN and TALLY_MAPS_LAYOUT, gives a null grid and the
            // empty page.
            switch (type)
            {
                case TableType.TSI_SYSTEMS: tab = TSI_SYSTEMS_TAB; title = "TSI Systems"; return TSIGridView;
                case TableType.ALL_PORTS: tab = PORTS_TAB; title = "All Ports"; return portDeviceGridView;
                case TableType.SWR_PORTS: tab = PORTS_TAB; title = "Switcher Ports"; return portDeviceGridView;
                case TableType.RTR_PORTS: tab = PORTS_TAB; title = "Router Ports"; return portDeviceGridView;
                case TableType.UMD_PORTS: tab = PORTS_TAB; title = "UMD Ports"; return portDeviceGridView;
                case TableType.PARALLEL_INTERFACE_PORTS: tab = PORTS_TAB; title = "Parallel Interface Ports"; return portDeviceGridView;
                case TableType.DISPLAYS: tab = DISPLAYS_TAB; title = "Display Units"; return UMDGridView;
                case TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES: tab = PARALLEL_DEVICES_TAB; title = "4211 Devices"; return ParallelDeviceGridView;
                case TableType.TXI_PARALLEL_INTERFACE_DEVICES: tab = PARALLEL_DEVICES_TAB; title = "TXI Devices"; return ParallelDeviceGridView;
                case TableType.RCP_DEVICES: tab = PARALLEL_DEVICES_TAB; title = "RCP Devices"; return ParallelDeviceGridView;
                case TableType.VIRTUAL_GPI_RECEIVERS: tab = PARALLEL_DEVICES_TAB; title = "Virtual GPI Receivers"; return ParallelDeviceGridView;
                case TableType.GPI_INPUT_DEFINITIONS: tab = GPI_INPUTS_TAB; title = "GPI/RCP Inputs"; return GPIInputDefinitionGridView;
                case TableType.GPI_OUTPUTS: tab = GPI_OUTPUTS_TAB; title = "GPI Outputs"; return GPIOutGridView;
                case TableType.LED_OUTPUTS: tab = GPI_OUTPUTS_TAB; title = "RCP Outputs"; return GPIOutGridView;
                case TableType.SIGNALS: tab = SIGNALS_TAB; title = "Signals"; return signalGridView;
                case TableType.SOURCES: tab = SOURCES_TAB; title = "Sources"; return sourceGridView;
                case TableType.INPUT_DEFINITIONS: tab = INPUT_DEFINITIONS_TAB; title = "Input Definitions"; return inputDefnGridView;
                case TableType.DESTINATIONS: tab = DESTINATIONS_TAB; title = "Destinations"; return destGridView;
                case TableType.RESOURCE_INPUT_ITEMS: tab = RESOURCE_IO_TAB; title = "Resource Inputs"; return resIOGridView;
                case TableType.RESOURCE_OUTPUT_ITEMS: tab = RESOURCE_IO_TAB; title = "Resource Outputs"; return resIOGridView;
                case TableType.RESOURCE_IO_ITEMS: tab = RESOURCE_IO_TAB; title = "Resource Items"; return resIOGridView;
                case TableType.SINGLE_CR_TALLY_AREA_LIST: tab = TALLY_AREAS_LIST_TAB; title = "Tally Areas"; return tallyAreasListGridView;
                case TableType.MULTI_CR_TALLY_AREA_LIST: tab = TALLY_AREAS_LIST_TAB; title = "Multi Control Room Tally Areas"; return tallyAreasListGridView;
                case TableType.LEGACY_TALLY_AREAS: tab = TALLY_AREAS_TAB; title = "Tally Area"; return tallyAreaGridView;
                case TableType.MULTI_TALLY_AREAS: tab = TALLY_AREAS_TAB; title = "Multi Control Room Tally Area"; return tallyAreaGridView;
                case TableType.MONITOR_WALLS: tab = LAYOUT_LIST_TAB; title = "Monitor Walls"; return monitorWallGridView;
                case TableType.RCP_LAYOUTS: tab = LAYOUT_LIST_TAB; title = "RCP Layouts"; return monitorWallGridView;
                case TableType.TALLY_MAPS: tab = LAYOUT_LIST_TAB; title = "Tally Maps"; return monitorWallGridView;
                case TableType.RCP_BUTTON_GROUPS: tab = RCP_BUTTON_GROUPS_TAB; title = "RCP Button Groups"; return RCPButtonGroupsGridView;
                case TableType.RCP_MACROS: tab = RCP_MACROS_TAB; title = "RCP Macros"; return macroEditorGridView;
                case TableType.TALLY_MAP_INPUTS: tab = TALLY_MAP_INPUTS_TAB; title = "Tally Map Inputs"; return tallyMapInputsGridView;
                case TableType.UMD_EXPRESSIONS: tab = DEVICE_EXPRESSIONS_TAB; title = "UMD Control Expressions"; return deviceExpGridView;
                case TableType.GPI_EXPRESSIONS: tab = DEVICE_EXPRESSIONS_TAB; title = "GPI Control Expressions"; return deviceExpGridView;
                case TableType.LED_EXPRESSIONS: tab = DEVICE_EXPRESSIONS_TAB; title = "RCP Control Expressions"; return deviceExpGridView;
                case TableType.CROSSPOINT_EXPRESSIONS: tab = OUTPUT_CONTROL_TAB; title = "Crosspoint Control Expressions"; return outCtrlGridView;
                case TableType.GLOBAL_EXPRESSIONS: tab = GLOBAL_EXPRESSIONS_TAB; title = "Subroutines"; return globExpGridView;
                default: tab = EMPTY_TAB; title = ""; return null;
            }
        }

        /// <summary>
        /// The tree (and its page of areaSelectionTab) a table is reached from.
        /// </summary>
        private TreeListType GetTableTreeList(TableType type)
        {
            // Each table is mapped to the tree it is listed in; every type not named here, such as
            // tally areas, monitor walls, RCP layouts, tally maps, macros and button groups, goes
            // to the layout tree.
            switch (type)
            {
                case TableType.TSI_SYSTEMS:
                case TableType.ALL_PORTS:
                case TableType.SWR_PORTS:
                case TableType.RTR_PORTS:
                case TableType.UMD_PORTS:
                case TableType.PARALLEL_INTERFACE_PORTS:
                    return TreeListType.HARDWARE;
                case TableType.DISPLAYS:
                    return TreeListType.DISPLAYS;
                case TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES:
                case TableType.TXI_PARALLEL_INTERFACE_DEVICES:
                case TableType.RCP_DEVICES:
                case TableType.VIRTUAL_GPI_RECEIVERS:
                case TableType.GPI_INPUT_DEFINITIONS:
                case TableType.GPI_OUTPUTS:
                case TableType.LED_OUTPUTS:
                    return TreeListType.GPIS;
                case TableType.SIGNALS:
                case TableType.SOURCES:
                case TableType.INPUT_DEFINITIONS:
                case TableType.DESTINATIONS:
                case TableType.RESOURCE_INPUT_ITEMS:
                case TableType.RESOURCE_OUTPUT_ITEMS:
                case TableType.RESOURCE_IO_ITEMS:
                    return TreeListType.SOURCE_SIGNALS;
                case TableType.UMD_EXPRESSIONS:
                case TableType.GPI_EXPRESSIONS:
                case TableType.LED_EXPRESSIONS:
                case TableType.CROSSPOINT_EXPRESSIONS:
                case TableType.GLOBAL_EXPRESSIONS:
                    return TreeListType.EXPRESSIONS;
                default:
                    return TreeListType.LAYOUT;
            }
        }

        /// <summary>
        /// Opens the editor of a table. The parameter names the table's owner (see
        /// GetTableDatasource); selectTree also brings the table's tree to the front, as the
        /// function keys and the wizard need. TALLY_MAPS_LAYOUT opens the layout of the map named
        /// by the parameter, and NONE shows an empty page.
        /// </summary>
        public void NavigateToTable(TableType type, string param = null, bool selectTree = false)
        {
            // NONE and UNKNOWN have no tree, so no tree page is brought forward for them.
            if (selectTree && type != TableType.NONE && type != TableType.UNKNOWN)
            {
                // By page: a custom interface may have removed tree tabs before it.
                TabPage treePage = (TabPage)GetTreeView(GetTableTreeList(type)).Parent;
                // Each tree sits directly on its page, so the tree's Parent is the page; a page
                // that is no longer in TabPages leaves the selection unchanged.
                if (areaSelectionTab.TabPages.Contains(treePage))
                    areaSelectionTab.SelectedTab = treePage;
            }

            // A tally map layout is shown by its own control rather than a grid, so it is handled
            // before any grid lookup, and this method then sets neither currentGridView nor
            // currentTableType.
            if (type == TableType.TALLY_MAPS_LAYOUT)
            {
                ShowTallyMapLayout(param);
                return;
            }

            int tab;
            string title;
            DynamicTableGridView grid = GetTableGridView(type, out tab, out title);
            // No grid means no table: the state is reset so that the menu timer disables the
            // editing items, the title is hidden and the page status is cleared.
            if (grid == null)
            {
                currentGridView = null;
                currentTableType = TableType.NONE;
                titlePanel.Visible = false;
                resourceTableTab.SelectedIndex = EMPTY_TAB;
                ShowGridViewPageStatus(0, 0, false);
                return;
            }

            // The list is fetched before any state changes; a null list still binds and gives an
            // empty grid.
            IList dataSource = GetTableDatasource(type, param);
            if (type == TableType.RESOURCE_INPUT_ITEMS || type == TableType.RESOURCE_OUTPUT_ITEMS || type == TableType.RESOURCE_IO_ITEMS)
            {
                // The device is found from the same name as the list, so currentResourceDevice
                // names the owner of the list just bound.
                currentResourceDevice = GetResourceDevice(param);
            }

            // Both fields are set before the data source is assigned, so any handler that the
            // rebinding raises, such as portDeviceGridView_CurrentCellChanged calling
            // LoadPortConfigurationPanel, already sees the new grid and table type.
            currentTableType = type;
            currentGridView = grid;
            grid.DataSource = dataSource;
            if (type == TableType.LEGACY_TALLY_AREAS || type == TableType.MULTI_TALLY_AREAS)
            {
                // A tally area grid gets its destination columns rebuilt after binding, since the
                // number of destination slots differs between areas.
                ShowTallyAreaDestinations(dataSource);
            }
            // The port panel is shown for the five port tables and hidden for every other table;
            // in both cases the multiviewer panel is hidden.
            PortConfigurationPanelShow(type == TableType.ALL_PORTS || type == TableType.SWR_PORTS || type == TableType.RTR_PORTS
                                       || type == TableType.UMD_PORTS || type == TableType.PARALLEL_INTERFACE_PORTS);

            // Only a table of one owner names it; other tables ignore the parameter (a function
            // key bound from a tree header passes the header's text).
            TitleText = String.IsNullOrEmpty(param) || !TableHasOwner(type) ? title : title + " - " + param;
            ShowTitlePanels();
            resourceTableTab.SelectedIndex = tab;
            // CurrentExclusionPage counts from zero while the status counts from one: the first of
            // three pages shows "Columns page 1 of 3".
            ShowGridViewPageStatus(grid.CurrentExclusionPage + 1, grid.ExclusionPageCount, true);
        }

        /// <summary>
        /// Puts a tally area's destinations into the tally area grid: one "Destinations (n)"
        /// column per destination slot of its longest tally type (at least one), and in a tally
        /// type's row the destination of each slot.
        /// </summary>
        private void ShowTallyAreaDestinations(IList entries)
        {
            // Columns from the previous area are dropped first, so an area with fewer slots keeps
            // no stale columns; a null list leaves the grid with none.
            tallyAreaGridView.ClearDynamicColumns();
            if (entries == null)
                return;
            // The column count is the length of the longest destination list, and at least one, so
            // an area whose entries have no destinations yet still offers a column to type into;
            // entries with 2, 0 and 3 destinations give three columns.
            int slots = 1;
            foreach (TallyAreaEntry entry in entries)
                slots = Math.Max(slots, entry._destinationList.Count);
            List<DynamicColumnInfo> columns = new List<DynamicColumnInfo>();
            // Slot i is written into columns[i], and tallyAreaGridView_CellValuePushed maps a
            // column back to its slot by its position in dynamicColumnList, so the two orders must
            // agree.
            for (int i = 0; i < slots; i++)
                columns.Add(tallyAreaGridView.AddDynamicColumn(""));
            foreach (TallyAreaEntry entry in entries)
            {
                // Empty slots stay blank; values are addressed by the entry's PrimaryKey and the
                // column's name, not by row index.
                for (int i = 0; i < entry._destinationList.Count; i++)
                {
                    if (entry._destinationList[i] != null)
                        tallyAreaGridView.SetValue(entry.PrimaryKey, columns[i].Name, entry._destinationList[i]);
                }
            }
        }

        /// <summary>
        /// A destination typed into a tally area cell: the cell holds the destination of that name
        /// (none for an unknown name), which fills the tally type's slot of that column.
        /// </summary>
        private void tallyAreaGridView_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            // A negative column index, a column that is not a dynamic destination column, and a
            // row that is not a TallyAreaEntry (such as the grid's new row beyond the list) are
            // all ignored.
            DynamicColumnInfo column = e.ColumnIndex < 0 ? null : tallyAreaGridView.FindDynamicColumnName(tallyAreaGridView.Columns[e.ColumnIndex].Name);
            TallyAreaEntry entry = RowObject(tallyAreaGridView, e.RowIndex) as TallyAreaEntry;
            if (column == null || entry == null)
                return;
            // The pushed value may already be a Destination or may be typed text; text is looked
            // up by name, and an unknown name gives null, so the cell ends up empty instead of
            // holding text that names nothing.
            Destination dest = e.Value as Destination ?? (e.Value == null ? null : Tables.GetDestinationEntry(e.Value.ToString()));
            e.Value = dest;
            // The slot is the column's position among the dynamic columns, and the entry's list is
            // padded with nulls up to it. Writing slot 2 into a list of one destination adds two
            // nulls, giving three entries, and then fills the last of them.
            int slot = tallyAreaGridView.dynamicColumnList.IndexOf(column);
            while (entry._destinationList.Count <= slot)
                entry._destinationList.Add(null);
            entry._destinationList[slot] = dest;
            // The edit goes straight into the entry, so the session is marked modified here.
            SetModifiedSession(true, false);
        }

        /// <summary>
        /// True for the tables that belong to one owner named by NavigateToTable's parameter.
        /// </summary>
        private static bool TableHasOwner(TableType type)
        {
            // These are the types whose GetTableDatasource case reads its parameter as an owner
            // name; NavigateToTable appends that name to the title only for them.
            switch (type)
            {
                case TableType.GPI_INPUT_DEFINITIONS:
                case TableType.GPI_OUTPUTS:
                case TableType.LED_OUTPUTS:
                case TableType.RESOURCE_INPUT_ITEMS:
                case TableType.RESOURCE_OUTPUT_ITEMS:
                case TableType.RESOURCE_IO_ITEMS:
                case TableType.LEGACY_TALLY_AREAS:
                case TableType.MULTI_TALLY_AREAS:
                case TableType.RCP_MACROS:
                case TableType.TALLY_MAP_INPUTS:
                case TableType.GLOBAL_EXPRESSIONS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The tree of a page of areaSelectionTab; TreeListType follows the page order.
        /// </summary>
        public MultiselectTreeView GetTreeView(TreeListType type)
        {
            // The enum's integer value is the array index, so TreeListType must stay in the same
            // order as GetTreeViews; a value outside the array gives null.
            MultiselectTreeView[] trees = GetTreeViews();
            int index = (int)type;
            return index >= 0 && index < trees.Length ? trees[index] : null;
        }

        /// <summary>
        /// The six trees in the order of the pages of areaSelectionTab.
        /// </summary>
        private MultiselectTreeView[] GetTreeViews()
        {
            // A new array is made on each call, always in this fixed order, whatever pages the tab
            // control currently holds.
            return new MultiselectTreeView[] { hardwareTree, displaysTree, GPIInputTree, sourceSignalTree, layoutTree, expressionTree };
        }

        /// <summary>
        /// F5 to F10 open the editors bound to them, like their buttons.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only an unmodified key matches. Keys.F5 is 116 and Keys.F10 is 121, while Shift+F5
            // is 116 plus the Shift flag 65536, which lies outside the range and goes on to the
            // base handling. A key with no binding also goes on.
            if (keyData >= Keys.F5 && keyData <= Keys.F10 && FuncKeyLookup != null && FuncKeyLookup.ContainsKey(keyData))
            {
                DisplayEditorAssignToFuncKey(keyData);
                // Returning true marks the key as handled, so the focused control does not also
                // receive it.
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region Title and page status

        /// <summary>
        /// The caption above the open editor.
        /// </summary>
        public string TitleText
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }

        private void ShowTitlePanels()
        {
            titlePanel.Visible = true;
        }

        /// <summary>
        /// Shows "Columns page N of M" for grids whose columns are spread over pages, and enables
        /// the More Columns button when there is more than one page.
        /// </summary>
        private void ShowGridViewPageStatus(int page, int pages, bool enabled)
        {
            // With one page or none, the status text is empty and the button is off; page 2 of 4
            // shows "Columns page 2 of 4" and, when enabled is true, turns More Columns on.
            gridViewPageStatusLabel.Text = pages > 1 ? String.Format("Columns page {0} of {1}", page, pages) : "";
            moreColumnsButton.Enabled = enabled && pages > 1;
        }

        private void moreColumnsButton_Click(object sender, EventArgs e)
        {
            // With no open grid the button does nothing.
            if (currentGridView == null)
                return;
            // The grid moves to its next exclusion page, one of the column sets a custom interface
            // file can define, and the status is then shown from the grid's own counters.
            currentGridView.ShowNextExclusionPage();
            ShowGridViewPageStatus(currentGridView.CurrentExclusionPage + 1, currentGridView.ExclusionPageCount, true);
        }

        private void frmTallySystem_Resize(object sender, EventArgs e)
        {
            // A minimized window has no usable client height, so the console area is resized only
            // in the normal and maximized states.
            if (WindowState == FormWindowState.Minimized)
                return;
            // The console area fills the window between the menu and the status strip.
            splitContainerConsole.Height = ClientSize.Height - 55;
            // When the monitor wall editor exists, its total size is recalculated to follow the
            // new window size.
            if (monitorWallControl != null)
                monitorWallControl.UpdateTotalControlSize();
        }

        /// <summary>
        /// Runs every 500 ms: keeps the Edit and Insert menu items in step with the open editor.
        /// </summary>
        private void tmr_CheckMenuColumns_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed can arrive on a thread-pool thread, so the menu update is queued to the UI
            // thread; before the window's handle exists, or after it is gone, there is nothing to
            // queue to.
            if (!IsHandleCreated || IsDisposed)
                return;
            try
            {
                // BeginInvoke returns at once; if the handle is destroyed between the check above
                // and this call, it throws InvalidOperationException, which is ignored.
                BeginInvoke(new MethodInvoker(CheckMenuColumns));
            }
            catch (InvalidOperationException)
            {
                // the window is closing
            }
        }

        private void CheckMenuColumns()
        {
            // The grid counts as shown only when the selected page really holds it; after
            // NavigateToTable opens a tally map layout, for example, currentGridView still refers
            // to the grid that was open before.
            bool gridShown = currentGridView != null && resourceTableTab.SelectedTab != null
                             && resourceTableTab.SelectedTab.Controls.Contains(currentGridView);
            // The editing commands also need a bound list and a grid that is not read-only, while
            // Copy and Select All need only a visible grid.
            bool editable = gridShown && currentGridView.DataSource != null && !currentGridView.ReadOnly;
            // The column commands are only for grids that add columns at run time, the ones with a
            // DynamicColumnPrefix.
            bool dynamicColumns = editable && !String.IsNullOrEmpty(currentGridView.DynamicColumnPrefix);

            currentCellToolStripMenuItem.Enabled = editable;
            copyToolStripMenuItem.Enabled = gridShown;
            pasteToolStripMenuItem.Enabled = editable && !pasteOperationActive;
            removeRowToolStripMenuItem.Enabled = editable;
            selectAllToolStripMenuItem.Enabled = gridShown;
            rowsToolStripMenuItem.Enabled = editable;
            replicatedRowToolStripMenuItem.Enabled = editable;
            nReplicatedRowsToolStripMenuItem.Enabled = editable;
            columnsToolStripMenuItem.Enabled = dynamicColumns;
            removeColumnToolStripMenuItem.Enabled = dynamicColumns;
        }

        #endregion

        #region Trees

        /// <summary>
        /// Replaces the children of a tree node with one node per table row. Each child is named
        /// with NodeName.Generate(tab, source, row name), so it can be dragged onto an expression.
        /// </summary>
        private void FillTreeNode(MultiselectTreeView tree, string nodeName, IList rows, string tab, string source)
        {
            // Find with true searches the whole tree by node key; only the first node with that
            // key is filled, and a key that is not in the tree leaves the tree unchanged.
            TreeNode[] found = tree.Nodes.Find(nodeName, true);
            if (found.Length == 0)
                return;
            FillTreeNode(found[0], rows, tab, source);
        }

        private void FillTreeNode(TreeNode parent, IList rows, string tab, string source, string namePrefix = null)
        {
            // The old children are always removed, so a null list leaves the node empty.
            parent.Nodes.Clear();
            if (rows == null)
                return;
            foreach (object row in rows)
            {
                string name = row == null ? null : row.ToString();
                // Rows whose ToString is null or empty, such as a new row without a name, get no
                // node.
                if (String.IsNullOrEmpty(name))
                    continue;
                TreeNode node = new TreeNode(name);
                // Rows named within an owner ("owner::name") are found again by that name when
                // dropped; other nodes carry their row.
                node.Name = NodeName.Generate(tab, source, namePrefix == null ? name : namePrefix + "::" + name);
                // For example, input "In1" of device "Unit A" is named Generate(tab, source, "Unit
                // A::In1") and has no Tag.
                node.Tag = namePrefix == null ? row : null;
                parent.Nodes.Add(node);
            }
        }

        /// <summary>
        /// The expression, GPI/RCP and layout trees drag their items (expressions, interface
        /// devices, outputs, RCP button groups) to the layout editors, as the display and source
        /// trees drag theirs; table headers are not dragged.
        /// </summary>
        private void layoutItemTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // NodeName.Read finds a destination part only in names made by NodeName.Generate;
            // headers and group nodes have other names, so no drag starts for them.
            NodeName.NodeNameStruct nns = NodeName.Read(((TreeNode)e.Item).Name);
            if (!String.IsNullOrEmpty(nns.destNodeName))
            {
                // All selected nodes of the tree are dragged as one copy operation, not just the
                // node under the mouse.
                DoDragDrop(((MultiselectTreeView)sender).GetSelectedNodes(), DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Runs an update on the UI thread; the tree callbacks are also called from loaders.
        /// </summary>
        private bool UpdateOnUIThread(MethodInvoker update)
        {
            // Returns true when the update was queued for the UI thread; callers then return at
            // once, and the queued call does the work later, when InvokeRequired is false.
            // BeginInvoke does not wait, so the tree is not yet updated when the caller returns.
            if (InvokeRequired)
            {
                BeginInvoke(update);
                return true;
            }
            return false;
        }

        public void UpdateTreeListTSINames()
        {
            if (UpdateOnUIThread(UpdateTreeListTSINames)) return;
            FillTreeNode(hardwareTree, "TSISystemsNode", GetTableDatasource(TableType.TSI_SYSTEMS, null), NodeName.HARDWARE_TYPE, "TSISystem");
        }

        /// <summary>
        /// Port lists in the hardware tree, and the switcher/router devices whose resource items
        /// are edited from the I/O tree.
        /// </summary>
        public void UpdateTreeListAllPortNames()
        {
            if (UpdateOnUIThread(UpdateTreeListAllPortNames)) return;
            // Each port group lists one port type's rows, the same filtered lists that
            // NavigateToTable binds for the port editors.
            FillTreeNode(hardwareTree, "swrPorts", GetTableDatasource(TableType.SWR_PORTS, null), NodeName.HARDWARE_TYPE, NodeName.PORTS_SWR_NODE);
            FillTreeNode(hardwareTree, "rtrPorts", GetTableDatasource(TableType.RTR_PORTS, null), NodeName.HARDWARE_TYPE, NodeName.PORTS_RTR_NODE);
            FillTreeNode(hardwareTree, "umdPorts", GetTableDatasource(TableType.UMD_PORTS, null), NodeName.HARDWARE_TYPE, NodeName.PORTS_UMD_NODE);
            FillTreeNode(hardwareTree, "gpiPorts", GetTableDatasource(TableType.PARALLEL_INTERFACE_PORTS, null), NodeName.HARDWARE_TYPE, NodeName.PORTS_GPI_NODE);
            // The switcher and router headers are rebuilt with the port lists, so refreshing the
            // ports also refreshes the I/O tree's device headers and named items.
            UpdateTreeListResourceDevices();
        }

        /// <summary>
        /// One header per switcher and per router level in the I/O tree ("Device" or
        /// "Device[Level]"); clicking it opens that device's resource items.
        /// </summary>
        private void UpdateTreeListResourceDevices()
        {
            // Device headers are recognised by their ResourceDevice Tag; they are collected first
            // and removed afterwards, so the node collection is not changed while it is being
            // walked.
            List<TreeNode> stale = new List<TreeNode>();
            foreach (TreeNode n in sourceSignalTree.Nodes)
            {
                if (n.Tag is ResourceDevice)
                    stale.Add(n);
            }
            foreach (TreeNode n in stale)
            {
                sourceSignalTree.Nodes.Remove(n);
            }
            // The named item groups are cleared here because FillNamedIOGroup only adds one group
            // node per device and would repeat them on every refresh.
            sourceSignalTree.Nodes["Named Inputs Node"].Nodes.Clear();
            sourceSignalTree.Nodes["Named Outputs Node"].Nodes.Clear();
            foreach (TopologyObject device in Tables.switcherRouterDeviceList)
            {
                // A device without levels gets one empty level, so it still gets a header named by
                // the device alone and is indexed with the empty level.
                List<string> levels = device.Levels.GetLevels();
                if (levels.Count == 0)
                    levels.Add("");
                foreach (string level in levels)
                {
                    ResourceDevice rDevice = device[level];
                    // A level for which the device yields no ResourceDevice gets no header.
                    if (rDevice == null)
                        continue;
                    // Header names use the form GetResourceDevice reads back: "Router" for a
                    // device without levels, "Router[Video]" for the level "Video".
                    string name = String.IsNullOrEmpty(level) ? device.Name : device.Name + "[" + level + "]";
                    TreeNode node = new TreeNode(name);
                    node.Name = name;
                    node.Tag = rDevice;
                    // The child keys are the header name plus the suffix, such as
                    // "Router[Video]::Inputs", which GetTableDatasource maps to InputItems or
                    // OutputItems for RESOURCE_IO_ITEMS.
                    node.Nodes.Add(name + INPUTS_NODE_SUFFIX, "Inputs");
                    node.Nodes.Add(name + OUTPUTS_NODE_SUFFIX, "Outputs");
                    sourceSignalTree.Nodes.Add(node);
                    sourceSignalTree.AddHeaderNode(node);
                    UpdateTreeListNamedIO(name, rDevice);
                }
            }
        }

        /// <summary>
        /// Lists the resource items that carry a short or long name under "Named Inputs" and
        /// "Named Outputs", grouped as "Inputs from Device" and "Outputs from Device".
        /// </summary>
        private void UpdateTreeListNamedIO(string deviceName, ResourceDevice device)
        {
            // The group node text holds the device name in the same "Router[Video]" form, which
            // ResourceDeviceOfNamedIONode later takes from after " from ".
            FillNamedIOGroup("Named Inputs Node", "Inputs from " + deviceName, deviceName, device.InputItems, NodeName.RESOURCE_ITEM_IN_NODE);
            FillNamedIOGroup("Named Outputs Node", "Outputs from " + deviceName, deviceName, device.OutputItems, NodeName.RESOURCE_ITEM_OUT_NODE);
        }

        private void FillNamedIOGroup(string groupName, string nodeName, string deviceName, SortableBindingList<ResourceItemIO> items, string source)
        {
            // The group node's key and text are both, for example, "Inputs from Router[Video]"; it
            // is added even when no item has a name, which leaves an empty group.
            TreeNode node = sourceSignalTree.Nodes[groupName].Nodes.Add(nodeName, nodeName);
            foreach (ResourceItemIO item in items)
            {
                // An item with neither a short nor a long name is left out.
                if (String.IsNullOrEmpty(item.ShortName) && String.IsNullOrEmpty(item.LongName))
                    continue;
                TreeNode itemNode = new TreeNode(item.Name);
                // The node name joins device and item as "Router[Video]::Item", so a drop can find
                // the item in its device's list.
                itemNode.Name = NodeName.Generate(NodeName.INPUTOUTPUT_TYPE, source, deviceName + "::" + item.Name);
                node.Nodes.Add(itemNode);
            }
        }

        /// <summary>
        /// Drops the named resource items that are no longer in a resource item table from the
        /// "Named Inputs" or "Named Outputs" group node that lists that table.
        /// </summary>
        private void RemoveNamedIOTreeItemsNotInResourceIOTable(BindingList<ResourceItemIO> items)
        {
            // The given list is the table that lost rows; groups of other devices are left as they
            // are.
            if (items == null)
                return;
            foreach (string groupName in new string[] { "Named Inputs Node", "Named Outputs Node" })
            {
                foreach (TreeNode deviceNode in sourceSignalTree.Nodes[groupName].Nodes)
                {
                    ResourceDevice device = ResourceDeviceOfNamedIONode(deviceNode);
                    // The matching group node is found by list reference: only the device whose
                    // InputItems (in the inputs group) or OutputItems (in the outputs group) is
                    // this very list is pruned.
                    if (device == null || (groupName == "Named Inputs Node" ? device.InputItems : device.OutputItems) != items)
                        continue;
                    // The walk runs from the end, so RemoveAt does not shift the nodes still to be
                    // checked; a node stays only while an item whose Name equals the node's text
                    // remains in the list.
                    for (int i = deviceNode.Nodes.Count - 1; i >= 0; i--)
                    {
                        string itemName = deviceNode.Nodes[i].Text;
                        if (!items.Any(item => item.Name == itemName))
                            deviceNode.Nodes.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// The switcher or router level whose items a "Inputs from Device[Level]" node lists.
        /// </summary>
        private ResourceDevice ResourceDeviceOfNamedIONode(TreeNode deviceNode)
        {
            // The device part is everything after " from ": "Outputs from Router[Video]" gives
            // "Router[Video]", which is read with GetResourceDevice like a header name.
            return GetResourceDevice(deviceNode.Name.Substring(deviceNode.Name.IndexOf(" from ") + " from ".Length));
        }

        public void UpdateTreeListSourceNames()
        {
            if (UpdateOnUIThread(UpdateTreeListSourceNames)) return;
            // Each single-list refresh follows this pattern: move to the UI thread if needed, then
            // rebuild one group node from its table with that group's NodeName source constant.
            FillTreeNode(sourceSignalTree, "SourcesNode", GetTableDatasource(TableType.SOURCES, null), NodeName.SIGNALSRC_TYPE, NodeName.SOURCE_NODE);
        }

        public void UpdateTreeListSignalNames()
        {
            if (UpdateOnUIThread(UpdateTreeListSignalNames)) return;
            FillTreeNode(sourceSignalTree, "SignalNode", GetTableDatasource(TableType.SIGNALS, null), NodeName.SIGNALSRC_TYPE, NodeName.SIGNAL_NODE);
        }

        public void UpdateTreeListDestinationNames()
        {
            if (UpdateOnUIThread(UpdateTreeListDestinationNames)) return;
            FillTreeNode(sourceSignalTree, "DestinationsNode", GetTableDatasource(TableType.DESTINATIONS, null), NodeName.SIGNALSRC_TYPE, NodeName.DEST_NODE);
        }

        public void UpdateTreeListInputDefinitionNames()
        {
            if (UpdateOnUIThread(UpdateTreeListInputDefinitionNames)) return;
            FillTreeNode(sourceSignalTree, "InputDefsNode", GetTableDatasource(TableType.INPUT_DEFINITIONS, null), NodeName.SIGNALSRC_TYPE, NodeName.INPUT_DEFINITION_NODE);
        }

        public void UpdateTreeListUMDNames()
        {
            if (UpdateOnUIThread(UpdateTreeListUMDNames)) return;
            FillTreeNode(displaysTree, "DisplaysNode", GetTableDatasource(TableType.DISPLAYS, null), NodeName.HARDWARE_TYPE, NodeName.UMD_NODE);
        }

        public void UpdateTreeListInterfaceDeviceNames()
        {
            if (UpdateOnUIThread(UpdateTreeListInterfaceDeviceNames)) return;
            // Each of the four kinds of interface device fills its own group; their GPI inputs are
            // then rebuilt as headers under "GPIInNode", so a renamed device shows the new name in
            // both places.
            FillTreeNode(GPIInputTree, "device4211", GetTableDatasource(TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES, null), NodeName.GPI_TYPE, NodeName.PARALLEL_4211_DEVICE_NODE);
            FillTreeNode(GPIInputTree, "device4212", GetTableDatasource(TableType.TXI_PARALLEL_INTERFACE_DEVICES, null), NodeName.GPI_TYPE, NodeName.PARALLEL_4212_DEVICE_NODE);
            FillTreeNode(GPIInputTree, "deviceRCP", GetTableDatasource(TableType.RCP_DEVICES, null), NodeName.GPI_TYPE, NodeName.RCP_DEVICE_NODE);
            FillTreeNode(GPIInputTree, "deviceVGPI", GetTableDatasource(TableType.VIRTUAL_GPI_RECEIVERS, null), NodeName.GPI_TYPE, NodeName.VGPI_DEVICE_NODE);
            UpdateTreeListGPIInputUnits();
        }

        /// <summary>
        /// One header per parallel device under "GPI/RCP Inputs", holding its GPI inputs.
        /// </summary>
        public void UpdateTreeListGPIInputUnits()
        {
            if (UpdateOnUIThread(UpdateTreeListGPIInputUnits)) return;
            // The group is cleared and rebuilt from all four device lists; a list that
            // GetTableDatasource returns as null is skipped.
            TreeNode group = GPIInputTree.Nodes["GPIInNode"];
            group.Nodes.Clear();
            foreach (TableType t in new TableType[] { TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES, TableType.TXI_PARALLEL_INTERFACE_DEVICES,
                                                      TableType.RCP_DEVICES, TableType.VIRTUAL_GPI_RECEIVERS })
            {
                IList devices = GetTableDatasource(t, null);
                if (devices == null)
                    continue;
                foreach (ParallelInterfaceDevice device in devices)
                {
                    // A device without a name gets no header, since its name is both the node key
                    // and the owner name of its inputs.
                    if (String.IsNullOrEmpty(device.Name))
                        continue;
                    TreeNode unit = new TreeNode(device.Name);
                    unit.Name = device.Name;
                    // The header's Tag holds the device, which SetGPIInputStatusInTreeView reads
                    // to match a TSI and port; the inputs below are named "Device::Input" through
                    // FillTreeNode's prefix, carry no Tag, and are found by their text.
                    unit.Tag = device;
                    FillTreeNode(unit, GetTableDatasource(TableType.GPI_INPUT_DEFINITIONS, device.Name), NodeName.GPI_TYPE, NodeName.GPI_INPUT_NODE, device.Name);
                    group.Nodes.Add(unit);
                    GPIInputTree.AddHeaderNode(unit);
                }
            }
        }

        /// <summary>
        /// One header per GPI output unit and per control panel under "GPI/RCP Outputs", holding
        /// its outputs or LEDs.
        /// </summary>
        public void UpdateTreeListGPIOutputNames()
        {
            if (UpdateOnUIThread(UpdateTreeListGPIOutputNames)) return;
            // GPI output units and control panels share this group, and each header is keyed by
            // its name, the key SetGPIOutputStatusInTreeView looks headers up by.
            TreeNode group = GPIInputTree.Nodes["GPIOutNode"];
            group.Nodes.Clear();
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
            {
                if (String.IsNullOrEmpty(unit.Name))
                    continue;
                TreeNode node = new TreeNode(unit.Name);
                node.Name = unit.Name;
                node.Tag = unit;
                // Outputs and LEDs are listed without an owner prefix, so each node's Tag is its
                // GPIOutput or CPanelLED row.
                FillTreeNode(node, unit.GPIOutput, NodeName.GPI_TYPE, NodeName.GPIOUT_NODE);
                group.Nodes.Add(node);
                GPIInputTree.AddHeaderNode(node);
            }
            foreach (CPanel panel in Tables.controlPanelList)
            {
                if (String.IsNullOrEmpty(panel.Name))
                    continue;
                TreeNode node = new TreeNode(panel.Name);
                node.Name = panel.Name;
                node.Tag = panel;
                FillTreeNode(node, panel.PanelLEDs, NodeName.GPI_TYPE, NodeName.LED_NODE);
                group.Nodes.Add(node);
                GPIInputTree.AddHeaderNode(node);
            }
        }

        public void UpdateTreeListMonitorWalls()
        {
            if (UpdateOnUIThread(UpdateTreeListMonitorWalls)) return;
            // Monitor wall nodes are named by the wall alone, which ShowMonitorWall looks up.
            TreeNode group = layoutTree.Nodes["MonitorWallNode"];
            group.Nodes.Clear();
            foreach (MonitorWall wall in Tables.monitorWallList)
            {
                // Walls without a name are not listed; the Tag keeps the wall object.
                if (!String.IsNullOrEmpty(wall.Name))
                    group.Nodes.Add(wall.Name, wall.Name).Tag = wall;
            }
        }

        public void UpdateTreeListRCPLayouts()
        {
            if (UpdateOnUIThread(UpdateTreeListRCPLayouts)) return;
            FillTreeNode(layoutTree, "RCPNode", Tables.RCPLayoutList, NodeName.LAYOUT_TYPE, NodeName.LAYOUT_NODE);
        }

        public void UpdateTreeListTallyMaps()
        {
            if (UpdateOnUIThread(UpdateTreeListTallyMaps)) return;
            // Tally maps appear twice: as plain layout nodes here, and below as headers under
            // "tallyMapsInputNode" for each map's inputs.
            FillTreeNode(layoutTree, "tallyMapsNode", Tables.tallyMapList, NodeName.LAYOUT_TYPE, NodeName.LAYOUT_NODE);
            TreeNode group = layoutTree.Nodes["tallyMapsInputNode"];
            group.Nodes.Clear();
            foreach (TallyMap map in Tables.tallyMapList)
            {
                if (String.IsNullOrEmpty(map.Name))
                    continue;
                TreeNode node = new TreeNode(map.Name);
                // The header's name is built with TALLY_MAP_INPUTS_NODE and the map name, unlike
                // the output headers, which are keyed by the bare name.
                node.Name = NodeName.Generate(NodeName.LAYOUT_TYPE, NodeName.TALLY_MAP_INPUTS_NODE, map.Name);
                node.Tag = map;
                group.Nodes.Add(node);
                layoutTree.AddHeaderNode(node);
            }
        }

        public void UpdateTreeListRCPButtonGroups()
        {
            if (UpdateOnUIThread(UpdateTreeListRCPButtonGroups)) return;
            FillTreeNode(layoutTree, "RCPGroupsNode", Tables.RCPButtonGroupList, NodeName.LAYOUT_TYPE, NodeName.RCP_BUTTON_GROUPS_NODE);
        }

        /// <summary>
        /// One header per RCP button group under "RCP Macros", which opens the group's macros.
        /// </summary>
        public void UpdateTreeListRCPButtonGroupProperties()
        {
            if (UpdateOnUIThread(UpdateTreeListRCPButtonGroupProperties)) return;
            // FillTreeNode sets each group node's Tag to its RCPButtonGroup row;
            // UpdateTreeListRCPMacroDefinitionNames depends on that Tag, so the group nodes are
            // rebuilt before the macros are filled.
            FillTreeNode(layoutTree, "RCPGroupPropNode", Tables.RCPButtonGroupList, NodeName.LAYOUT_TYPE, NodeName.RCP_BUTTON_GROUPS_PROP_NODE);
            foreach (TreeNode groupNode in layoutTree.Nodes["RCPGroupPropNode"].Nodes)
                layoutTree.AddHeaderNode(groupNode);
            UpdateTreeListRCPMacroDefinitionNames();
        }

        /// <summary>
        /// The macros of each RCP button group, below the group's header.
        /// </summary>
        public void UpdateTreeListRCPMacroDefinitionNames()
        {
            if (UpdateOnUIThread(UpdateTreeListRCPMacroDefinitionNames)) return;
            // Only the existing group nodes are refilled; a node whose Tag is not a button group
            // is emptied and gets no macros.
            TreeNode group = layoutTree.Nodes["RCPGroupPropNode"];
            foreach (TreeNode groupNode in group.Nodes)
            {
                RCPButtonGroup buttonGroup = groupNode.Tag as RCPButtonGroup;
                groupNode.Nodes.Clear();
                if (buttonGroup == null)
                    continue;
                IList macros = GetTableDatasource(TableType.RCP_MACROS, buttonGroup.Name);
                if (macros == null)
                    continue;
                foreach (RCPMacroDefinition macro in macros)
                {
                    TreeNode node = new TreeNode(macro.Name);
                    // Macro nodes are named "Group::Macro" and also carry the macro as their Tag.
                    node.Name = NodeName.Generate(NodeName.LAYOUT_TYPE, NodeName.RCP_MACRO_NODE, buttonGroup.Name + "::" + macro.Name);
                    node.Tag = macro;
                    groupNode.Nodes.Add(node);
                }
            }
        }

        public void UpdateTreeListStatusDeviceExpressions()
        {
            if (UpdateOnUIThread(UpdateTreeListStatusDeviceExpressions)) return;
            // The three status expression tables each fill their own group; all three are edited
            // in deviceExpGridView.
            FillTreeNode(expressionTree, "umdControlNode", GetTableDatasource(TableType.UMD_EXPRESSIONS, null), NodeName.EXPRESSION_TYPE, NodeName.UMD_EXPRESSION_NODE);
            FillTreeNode(expressionTree, "gpiControlNode", GetTableDatasource(TableType.GPI_EXPRESSIONS, null), NodeName.EXPRESSION_TYPE, NodeName.GPI_EXPRESSION_NODE);
            FillTreeNode(expressionTree, "LEDControlNode", GetTableDatasource(TableType.LED_EXPRESSIONS, null), NodeName.EXPRESSION_TYPE, NodeName.LED_EXPRESSION_NODE);
        }

        public void UpdateTreeListOutputControlExpressions()
        {
            if (UpdateOnUIThread(UpdateTreeListOutputControlExpressions)) return;
            FillTreeNode(expressionTree, "outputControlNode", GetTableDatasource(TableType.CROSSPOINT_EXPRESSIONS, null), NodeName.EXPRESSION_TYPE, NodeName.OUTPUT_CONTROL_EXP_NODE);
        }

        /// <summary>
        /// The subroutines, then one header "globalControlNode:Name" per extended global table.
        /// </summary>
        public void UpdateTreeListExtendedGlobalExpressions()
        {
            if (UpdateOnUIThread(UpdateTreeListExtendedGlobalExpressions)) return;
            // The main subroutine table fills the "globalControlNode" node itself.
            FillTreeNode(expressionTree, "globalControlNode", GetTableDatasource(TableType.GLOBAL_EXPRESSIONS, null), NodeName.EXPRESSION_TYPE, NodeName.GLOBAL_EXPRESSION_NODE);
            // Old extended headers are removed from the end of the top level; the colon keeps the
            // main "globalControlNode" node, whose key has none, out of the match.
            for (int i = expressionTree.Nodes.Count - 1; i >= 0; i--)
            {
                if (expressionTree.Nodes[i].Name.StartsWith("globalControlNode:"))
                    expressionTree.Nodes.RemoveAt(i);
            }
            // The dictionary is read through a non-generic enumerator; each value is cast to
            // ExtendedGlobalTable and added as a top-level header with its entries as children.
            IDictionaryEnumerator tables = uniqueIDPKTables.extendedGlobalTables.GetEnumerator();
            while (tables.MoveNext())
            {
                ExtendedGlobalTable table = (ExtendedGlobalTable)tables.Value;
                TreeNode node = new TreeNode(table.Name);
                node.Name = "globalControlNode:" + table.Name;
                node.Tag = table;
                FillTreeNode(node, table.globalExpressionTableEntries, NodeName.EXPRESSION_TYPE, NodeName.GLOBAL_EXPRESSION_NODE);
                expressionTree.Nodes.Add(node);
                expressionTree.AddHeaderNode(node);
            }
        }

        /// <summary>
        /// The single and multi control room tally areas, each with its tally types.
        /// </summary>
        public void UpdateTallyAreaTree()
        {
            if (UpdateOnUIThread(UpdateTallyAreaTree)) return;
            FillTallyAreaNode("singleCRNode", Tables.legacyTallyAreaList);
            FillTallyAreaNode("multiCRNode", Tables.multiCRTallyAreaList);
        }

        private void FillTallyAreaNode(string nodeName, IEnumerable<TallyArea> areas)
        {
            // As in FillTreeNode, the first node with this key anywhere in the layout tree is the
            // one filled.
            TreeNode[] found = layoutTree.Nodes.Find(nodeName, true);
            if (found.Length == 0)
                return;
            found[0].Nodes.Clear();
            foreach (TallyArea area in areas)
            {
                if (String.IsNullOrEmpty(area.Name))
                    continue;
                TreeNode node = new TreeNode(area.Name);
                // Area nodes are named with TALLY_AREA_NODE and the area name; each tally type
                // below is named "Area::Type", the form GenerateTargetObject splits at "::" for
                // TALLY_TYPE.
                node.Name = NodeName.Generate(NodeName.LAYOUT_TYPE, NodeName.TALLY_AREA_NODE, area.Name);
                node.Tag = area;
                foreach (TallyAreaEntry entry in area._entryTable)
                {
                    // Entries without a tally type name are left out.
                    if (String.IsNullOrEmpty(entry.TallyTypeName))
                        continue;
                    TreeNode typeNode = new TreeNode(entry.TallyTypeName);
                    typeNode.Name = NodeName.Generate(NodeName.LAYOUT_TYPE, NodeName.TALLY_TYPE_NODE, area.Name + "::" + entry.TallyTypeName);
                    node.Nodes.Add(typeNode);
                }
                found[0].Nodes.Add(node);
                layoutTree.AddHeaderNode(node);
            }
        }

        /// <summary>
        /// Fills every tree from the tables; run once the window is shown, after the startup
        /// session has loaded, and after any whole session is loaded.
        /// </summary>
        public void RefreshAllTreeLists()
        {
            // Off the UI thread the whole refresh is queued as one call, so each update below then
            // runs directly instead of being queued on its own.
            if (UpdateOnUIThread(RefreshAllTreeLists)) return;
            UpdateTreeListTSINames();
            // This also rebuilds the switcher and router headers and the named items of the I/O
            // tree.
            UpdateTreeListAllPortNames();
            UpdateTreeListUMDNames();
            // This also rebuilds the GPI input headers.
            UpdateTreeListInterfaceDeviceNames();
            UpdateTreeListGPIOutputNames();
            UpdateTreeListSourceNames();
            UpdateTreeListSignalNames();
            UpdateTreeListInputDefinitionNames();
            UpdateTreeListDestinationNames();
            UpdateTallyAreaTree();
            UpdateTreeListMonitorWalls();
            UpdateTreeListRCPLayouts();
            UpdateTreeListTallyMaps();
            UpdateTreeListRCPButtonGroups();
            // This also fills each button group's macros below its header.
            UpdateTreeListRCPButtonGroupProperties();
            UpdateTreeListStatusDeviceExpressions();
            UpdateTreeListOutputControlExpressions();
            UpdateTreeListExtendedGlobalExpressions();
        }

        private void frmTallySystem_Shown(object sender, EventArgs e)
        {
            RefreshAllTreeLists();
            // In Redis mode the units' notices are listened to for the life of the window.
            if (Config.SendCFGToRedis)
                ExtensionFileChangeEvent.SubscribeToRedis(this);
        }

        /// <summary>
        /// Owner drawing of the trees: the node's own colours, with live outputs shown in their
        /// colour, and the system highlight for selected nodes.
        /// </summary>
        private void DrawNodesForTrees(MultiselectTreeView tree, DrawTreeNodeEventArgs e)
        {
            if (e.Node == null || e.Bounds.IsEmpty)
                return;
            // A node counts as selected when either the native TreeView state or the multiselect
            // tree's own list says so, so every node of a multi-selection is highlighted.
            bool selected = (e.State & TreeNodeStates.Selected) != 0 || tree.IsNodeSelected(e.Node);
            Font font = e.Node.NodeFont ?? tree.Font;
            // A colour that is not set (empty) on the node falls back to the tree's colour; the
            // live status colours set on BackColor by the SetGPI...StatusInTreeView methods show
            // here unless the node is selected.
            Color back = selected ? SystemColors.Highlight : (e.Node.BackColor.IsEmpty ? tree.BackColor : e.Node.BackColor);
            Color fore = selected ? SystemColors.HighlightText : (e.Node.ForeColor.IsEmpty ? tree.ForeColor : e.Node.ForeColor);
            using (SolidBrush brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            // A node the tree reports as hidden keeps its background, but no text is drawn.
            if (!tree.NodeIsHidden(e.Node))
                TextRenderer.DrawText(e.Graphics, e.Node.Text, font, e.Bounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        /// <summary>
        /// Clears the selection of every tree but the one being used.
        /// </summary>
        private void UnselectAllNodesForAllTreeViews(MultiselectTreeView except)
        {
            // Both the multiselect list and the native SelectedNode are cleared, so neither
            // selection test above keeps a highlight in the other trees.
            foreach (MultiselectTreeView tree in GetTreeViews())
            {
                if (tree != except)
                {
                    tree.ClearSelectedNodes();
                    tree.SelectedNode = null;
                }
            }
        }

        #endregion

        #region Live status in the trees

        /// <summary>
        /// Colours an output of a GPI unit or control panel in the GPI tree while it is on.
        /// </summary>
        public void SetGPIOutputStatusInTreeView(int tsiID, string unitName, int portIdx, string outputName, Color color, bool on)
        {
            // A call from another thread is posted again to the UI thread with the same arguments.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, string, int, string, Color, bool>(SetGPIOutputStatusInTreeView), tsiID, unitName, portIdx, outputName, color, on);
                return;
            }
            // The header is found by key among the headers under "GPIOutNode", and an unknown unit
            // name changes nothing; then every child whose text equals the output name is
            // coloured, or set back to empty when off so that the tree's colour shows.
            TreeNode unit = GPIInputTree.Nodes["GPIOutNode"].Nodes[unitName];
            if (unit == null)
                return;
            foreach (TreeNode node in unit.Nodes)
            {
                if (node.Text == outputName)
                    node.BackColor = on ? color : Color.Empty;
            }
        }

        /// <summary>
        /// Marks the GPI input with the given address on a TSI port while it is active.
        /// </summary>
        public void SetGPIInputStatusInTreeView(int tsiID, int portIdx, int inputAddress, bool on)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, int, int, bool>(SetGPIInputStatusInTreeView), tsiID, portIdx, inputAddress, on);
                return;
            }
            // A unit matches when its device's port belongs to the TSI whose InterfaceNumber
            // equals tsiID as text and its primary port index equals portIdx; devices without a
            // port or TSI are skipped.
            foreach (TreeNode unit in GPIInputTree.Nodes["GPIInNode"].Nodes)
            {
                ParallelInterfaceDevice device = unit.Tag as ParallelInterfaceDevice;
                if (device == null || device.Port == null || device.Port.TSISystem == null)
                    continue;
                if (device.Port.TSISystem.InterfaceNumber != tsiID.ToString() || device.Port.PrimaryPortIdx != portIdx)
                    continue;
                // Input definitions are matched by comparing their Value text with the address as
                // text, so address 5 matches a Value of "5"; each child node with that input's
                // name turns light green while on.
                foreach (GPIInputDefinition input in device.GPIInputDefTable)
                {
                    if (input.Value != inputAddress.ToString())
                        continue;
                    foreach (TreeNode node in unit.Nodes)
                    {
                        if (node.Text == input.Name)
                            node.BackColor = on ? Color.LightGreen : Color.Empty;
                    }
                }
            }
        }

        public void ResetGPIInputStatusInTreeList()
        {
            if (UpdateOnUIThread(ResetGPIInputStatusInTreeList)) return;
            // The recursive walk below clears the live colours of every node under the group at
            // any depth, headers included.
            ResetNodeColours(GPIInputTree.Nodes["GPIInNode"]);
        }

        public void ResetGPIOutputStatusInTreeList()
        {
            if (UpdateOnUIThread(ResetGPIOutputStatusInTreeList)) return;
            ResetNodeColours(GPIInputTree.Nodes["GPIOutNode"]);
        }

        private void ResetNodeColours(TreeNode node)
        {
            foreach (TreeNode child in node.Nodes)
            {
                child.BackColor = Color.Empty;
                ResetNodeColours(child);
            }
        }

        /// <summary>
        /// Turns off the live state of every GPI output and panel LED.
        /// </summary>
        public void ResetGPIOutputStatus()
        {
            // Only the live state in the table rows is reset here; ResetGPIOutputStatusInTreeList
            // clears the tree colours.
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
            {
                foreach (GPIOutput output in unit.GPIOutput)
                    output.LiveDisplay = new LiveStatus(false);
            }
            foreach (CPanel panel in Tables.controlPanelList)
            {
                foreach (CPanelLED led in panel.PanelLEDs)
                    led.LiveDisplay = new LiveStatus(false);
            }
        }

        /// <summary>
        /// Clears the live text of every display unit.
        /// </summary>
        public void ResetUMDLiveDisplayStatus()
        {
            // The data is cleared on the calling thread; only the grid's repaint moves to the UI
            // thread, and when no move is needed it runs directly below.
            foreach (UMDDevice umd in Tables.umdDeviceList)
            {
                umd.LiveDisplayContent = null;
            }
            if (UpdateOnUIThread(UMDGridView.Invalidate)) return;
            UMDGridView.Invalidate();
        }

        public void ResetGPILiveDisplayColumn()
        {
            if (UpdateOnUIThread(ResetGPILiveDisplayColumn)) return;
            // Only the live display column is repainted, so it shows the new state of each output.
            GPIOutGridView.InvalidateColumn(GPIOutLiveDisplayColumn.Index);
        }

        public void MonitorWallLayoutGridInvalidate()
        {
            if (UpdateOnUIThread(MonitorWallLayoutGridInvalidate)) return;
            monitorWallControl.Invalidate();
        }

        #endregion

        #region Libraries and targets

        public ResourceDeviceTemplate GetResourceDeviceLibrary()
        {
            return rd;
        }

        /// <summary>
        /// The object a saved expression parameter refers to, looked up by its name and kind;
        /// null when no such object exists.
        /// </summary>
        public static object GenerateTargetObject(string targetName, DragDropObjectType type)
        {
            // An empty name resolves to nothing for every kind.
            if (String.IsNullOrEmpty(targetName))
                return null;
            switch (type)
            {
                case DragDropObjectType.SOURCE:
                    return Tables.GetSourceEntry(targetName);
                case DragDropObjectType.DESTINATION:
                    return Tables.GetDestinationEntry(targetName);
                case DragDropObjectType.INPUT_DEVICE_DEFINITION:
                    return Tables.GetInputDefinitionEntry(targetName);
                case DragDropObjectType.SIGNAL:
                    // A signal comes back as an IOSpec built from its name, and only if the signal
                    // still exists; resource I/O names are wrapped without a lookup.
                    return Tables.GetSignalEntry(targetName) == null ? null : new IOSpec(targetName);
                case DragDropObjectType.RESOURCE_IN_IOSPEC:
                case DragDropObjectType.RESOURCE_OUT_IOSPEC:
                    return new IOSpec(targetName);
                case DragDropObjectType.TALLY_AREA:
                    // Multi control room areas are tried first, so a name present in both lists
                    // resolves to the multi control room area.
                    return (object)Tables.GetMultiCRTallyArea(targetName) ?? Tables.GetLegacyTallyArea(targetName);
                case DragDropObjectType.CPANEL_DEVICE_PORT:
                case DragDropObjectType.GPI_DEVICE_PORT:
                case DragDropObjectType.ROUTER_DEVICE_PORT:
                case DragDropObjectType.SWITCHER_DEVICE_PORT:
                case DragDropObjectType.UMD_DEVICE_PORT:
                    // All five port kinds are resolved the same way, by port name in
                    // PortDeviceList.
                    return PortDeviceList.GetPortDevice(targetName);
                case DragDropObjectType.OUTPUT_CTL_EXPRESSION:
                    return Tables.GetOutputControlExpressionFromFilteredTable(targetName);
                case DragDropObjectType.SUBROUTINE:
                    return Tables.GetGlobalExpression(targetName);
                case DragDropObjectType.GPI_EXPRESSION:
                case DragDropObjectType.UMD_EXPRESSION:
                case DragDropObjectType.LED_EXPRESSION:
                    return Tables.GetStatusDeviceControlExpression(targetName);
                case DragDropObjectType.DISPLAY_UNIT:
                    return Tables.GetUMDDevice(targetName);
                case DragDropObjectType.RCP_BUTTON_GROUP:
                    return Tables.GetRCPButtonGroup(targetName);
                case DragDropObjectType.GPI_OUTPUTS:
                    return Tables.GetGPIOutput(targetName);
                case DragDropObjectType.LED_OUTPUTS:
                    return Tables.GetLEDOutput(targetName);
                case DragDropObjectType.GPI_INPUTS:
                    // GPI inputs are wrapped in a GPIGroupSpec from the name, without a lookup.
                    return new GPIGroupSpec(targetName);
                case DragDropObjectType.TALLY_TYPE:
                    {
                        // "area::type"
                        int pos = targetName.IndexOf("::");
                        // The name is split at the first "::": "Studio::Program" gives area
                        // "Studio" and tally type "Program"; without "::", or when either part is
                        // unknown, the result is null.
                        if (pos < 0)
                            return null;
                        string areaName = targetName.Substring(0, pos);
                        TallyArea area = Tables.GetMultiCRTallyArea(areaName) ?? Tables.GetLegacyTallyArea(areaName);
                        TallyType tallyType = Tables.GetTallyType(targetName.Substring(pos + 2));
                        return area == null || tallyType == null ? null : new TallyTypeSpec(area, tallyType);
                    }
                default:
                    // Any other kind returns the name itself as a string.
                    return targetName;
            }
        }

        /// <summary>
        /// Makes sure the RCP LED styles "ON" and "OFF" exist, for LEDs that only switch.
        /// </summary>
        public void CreatePanelLEDOnOffExpressions()
        {
            // Each style is added only when it is missing, so existing ON or OFF expressions,
            // edited ones included, are kept; ON gets the expression "1" and OFF gets "0".
            foreach (string style in new string[] { "ON", "OFF" })
            {
                if (Tables.GetLEDControlExpressionFromFilteredTable(style) == null)
                {
                    StatusDeviceControlExpression exp = new StatusDeviceControlExpression();
                    exp.Name = style;
                    exp.Expression = style == "ON" ? "1" : "0";
                    Tables.Add(Tables.LEDControlExp, exp);
                }
            }
            // The expression tree is refreshed even when nothing was added.
            UpdateTreeListStatusDeviceExpressions();
        }

        #endregion

        #region Row validation and cell change callbacks

        /// <summary>
        /// Runs the row check and the table's unique check for the changed row's grid and shows
        /// their errors on the grid. A change can end a duplicate on another row, so every row's
        /// old errors are cleared and every row is checked again.
        /// </summary>
        private void PassiveValidate(object sender, int row, Func<IList, int, ValidationResult> rowCheck, Func<IList, ValidationResult> uniqueCheck)
        {
            bool canValidate;
            // The changed row decides whether any checking happens; init also supplies the grid
            // and list that every result below is shown on.
            ValidationResult init = InitializePassiveValidation(sender, row, out canValidate);
            if (!canValidate)
                return;
            // Every row is initialised and checked again, not only the changed one, so the cost
            // grows with the table: an edit in a table of 200 rows runs 200 row checks.
            for (int r = 0; r < init.DataSource.Count; r++)
            {
                bool rowCanValidate;
                InitializePassiveValidation(sender, r, out rowCanValidate);
                if (rowCanValidate && rowCheck != null)
                    ShowPassiveResult(init, rowCheck(init.DataSource, r));
            }
            // The unique check runs once for the whole table after the row checks, so its errors
            // are added after the rows were reset.
            if (uniqueCheck != null)
                ShowPassiveResult(init, uniqueCheck(init.DataSource));
        }

        private void ShowPassiveResult(ValidationResult init, ValidationResult result)
        {
            // The check functions return bare results; the grid and list are copied in so that
            // ShowValidationErrorsOnTable knows where to mark the errors.
            result.GridView = init.GridView;
            result.DataSource = init.DataSource;
            ShowValidationErrorsOnTable(result);
        }

        /// <summary>
        /// The row check of the tables whose only rule is a name (in the grid's primary column)
        /// that is present and does not end with a space.
        /// </summary>
        private static Func<IList, int, ValidationResult> RowNameCheck(DynamicTableGridView grid)
        {
            // The lambda captures the grid, so each call to RowNameCheck makes a check bound to
            // that grid's primary column and page layout.
            return (table, row) =>
            {
                ValidationResult result = new ValidationResult();
                TableEntry entry = table[row] as TableEntry;
                int col = grid.PrimaryColumnIndex;
                // A row that is not a TableEntry gives an empty result, meaning no errors.
                if (entry == null)
                    return result;
                // Errors go on the exclusion page that holds the primary column, at its displayed
                // index, so the mark lands where the column is shown; a name such as "Cam 1 "
                // fails with the trailing-space error.
                if (String.IsNullOrEmpty(entry.Name))
                    result.AddError(grid.GetExclusionPageWithColumn(col), col, row, grid._mappedColumn.DisplayedColumnIndex(col), "No name assigned");
                else if (entry.Name.EndsWith(" "))
                    result.AddError(grid.GetExclusionPageWithColumn(col), col, row, grid._mappedColumn.DisplayedColumnIndex(col), "Name cannot end with a space");
                return result;
            };
        }

        /// <summary>
        /// Each handler pairs a row check with a unique check; where the unique check is null, the
        /// table is not checked for duplicates as it changes.
        /// </summary>
        private void portDeviceGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, RowNameCheck(portDeviceGridView), null); }
        private void sourceGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, RowNameCheck(sourceGridView), null); }
        private void destGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, RowNameCheck(destGridView), null); }
        private void TSIGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, RowNameCheck(TSIGridView), null); }
        private void InputDefnGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, RowNameCheck(inputDefnGridView), null); }
        private void signalGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, RowNameCheck(signalGridView), null); }
        private void UMDGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, SessionValidate_UMDDeviceTable, SessionValidate_UMDDeviceTable_UniqueCheck); }
        private void GPIOutGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, RowNameCheck(GPIOutGridView), SessionValidate_GPIOutputTable_UniqueCheck); }
        private void DeviceExpGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, SessionValidate_StatusDeviceControlExpressionsTable, SessionValidate_StatusDeviceControlExpressionsTable_UniqueCheck); }
        private void OutputCtrlExpGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, SessionValidate_OutputControlExpressionsTable, SessionValidate_OutputControlExpressionsTable_UniqueCheck); }
        private void GlobalExpGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, SessionValidate_GlobalExpressionsTable, SessionValidate_GlobalExpressionsTable_UniqueCheck); }
        private void ParallelDeviceGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, SessionValidate_ParallelInterfaceTable, SessionValidate_ParallelInterfaceTable_UniqueCheck); }
        private void GPIInputDefnGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, SessionValidate_GPIInputDefinitionTable, SessionValidate_GPIInputDefinitionTable_UniqueCheck); }
        private void RCPMacroDefnGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, SessionValidate_RCPMacroDefinitionTable, SessionValidate_RCPMacroDefinitionTable_UniqueCheck); }
        private void RCPButtonGroupsGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, SessionValidate_RCPButtonGroupsTable, SessionValidate_RCPButtonGroupsTable_UniqueCheck); }
        private void TallyMapInputsGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, RowNameCheck(tallyMapInputsGridView), SessionValidate_TallyMapInputTable_UniqueCheck); }
        private void TallyAreasListGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, RowNameCheck(tallyAreasListGridView), SessionValidate_TallyAreasListTable_UniqueCheck); }
        private void TallyAreaEntryGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, SessionValidate_TallyAreaEntryTable, SessionValidate_TallyAreaEntryTable_UniqueCheck); }
        private void ResIOGridView_PassiveValidation(object sender, int row) { PassiveValidate(sender, row, SessionValidate_ResourceIOTable, SessionValidate_ResourceIOTable_UniqueCheck); }

        /// <summary>
        /// The layout list grid holds monitor walls, RCP layouts or tally maps; each has its own
        /// rules.
        /// </summary>
        private void MonitorWallGridView_PassiveValidation(object sender, int row)
        {
            // One grid serves three lists, so the open table type chooses the rules; tally maps,
            // and any other list, get the plain name check with no duplicate check.
            if (currentTableType == TableType.MONITOR_WALLS)
                PassiveValidate(sender, row, SessionValidate_MonitorWallTable, SessionValidate_MonitorWallTable_UniqueCheck);
            else if (currentTableType == TableType.RCP_LAYOUTS)
                PassiveValidate(sender, row, SessionValidate_RCPLayoutsTable, SessionValidate_RCPLayoutsTable_UniqueCheck);
            else
                PassiveValidate(sender, row, RowNameCheck(monitorWallGridView), null);
        }

        /// <summary>
        /// A changed port row is shown again in the port configuration panel.
        /// </summary>
        private void portDeviceGridView_CellChangeLogic(object sender, int row)
        {
            // A row that is not a PortDevice, such as the new row, goes straight to the panel
            // reload.
            PortDevice port = RowObject(sender, row) as PortDevice;
            if (port != null)
            {
                // A port made in a port editor is of that editor's kind.
                if (port.Type == PortDeviceType.NONE)
                {
                    // The parallel interface port editor is not in this switch; its ports take
                    // their type from the protocol's definition below.
                    switch (currentTableType)
                    {
                        case TableType.SWR_PORTS: port.Type = PortDeviceType.SWITCHER; break;
                        case TableType.RTR_PORTS: port.Type = PortDeviceType.ROUTER; break;
                        case TableType.UMD_PORTS: port.Type = PortDeviceType.UMD; break;
                    }
                }
                // Its protocol names its definition, as a session's "protocol" entry does.
                if (!String.IsNullOrEmpty(port.Protocol) && (port.deviceInfo == null || !port.deviceInfo.RelatedProtocolNames.Contains(port.Protocol)))
                {
                    // The definition is looked up only when the protocol is new to the port: none
                    // is set yet, or the one set does not list this protocol among its related
                    // names. The resource library is asked first, then the status library.
                    port.deviceInfo = GetResourceDeviceLibrary().GetResourceDeviceInfoByAlias(port.Protocol);
                    if (port.deviceInfo == null)
                        port.deviceInfo = GetStatusDeviceLibrary().GetStatusDeviceInfoByAlias(port.Protocol);
                    if (port.deviceInfo != null)
                    {
                        // The definition's type is applied to a port without a type, and in the
                        // parallel port editor also to a port that has one; a definition of type
                        // NONE changes nothing.
                        if (port.deviceInfo.Type != PortDeviceType.NONE && (port.Type == PortDeviceType.NONE || currentTableType == TableType.PARALLEL_INTERFACE_PORTS))
                            port.Type = port.deviceInfo.Type;
                        // The default communication settings of the new definition are applied
                        // whenever one is found.
                        port.SetDefaultCommParameters(port);
                    }
                }
            }
            // The panel is reloaded on every change, so it shows the row just edited.
            LoadPortConfigurationPanel();
        }

        /// <summary>
        /// A changed source renames what the TSIs show for it; its name lists are refreshed.
        /// </summary>
        private void sourceGridView_CellChangeLogic(object sender, int row)
        {
            // Only the source names in the I/O tree are refreshed; nothing is sent to the TSIs
            // from here.
            UpdateTreeListSourceNames();
        }

        /// <summary>
        /// A changed destination's raw expression is rebuilt from its style, and it is sent to the
        /// TSIs.
        /// </summary>
        private void destGridView_CellChangeLogic(object sender, int row)
        {
            Destination dest = RowObject(sender, row) as Destination;
            if (dest != null)
            {
                // The raw expression is rebuilt before sending, so the TSIs receive the expression
                // for the new style.
                dest.UpdateRawExpression();
                UpdateTSIConfiguration(dest);
            }
        }

        private void UMDGridView_CellChangeLogic(object sender, int row)
        {
            UMDDevice umd = RowObject(sender, row) as UMDDevice;
            if (umd != null)
            {
                // Same order as for destinations: the expression first, then the send.
                umd.UpdateRawExpression();
                UpdateTSIConfiguration(umd);
            }
        }

        /// <summary>
        /// A changed panel LED (a new row belongs to the panel whose table it is in) is linked to
        /// its panel on an RCP layout, which places the panel if it is on none, and to the button
        /// at its address; then it is sent to the TSIs.
        /// </summary>
        private void GPIOutGridView_CellChangeLogic(object sender, int row)
        {
            object output = RowObject(sender, row);
            // Any row that is a StatusIndicatorOutputs rebuilds its raw expression first; a GPI
            // output is then sent directly.
            if (output is StatusIndicatorOutputs)
                ((StatusIndicatorOutputs)output).UpdateRawExpression();
            if (output is GPIOutput)
                UpdateTSIConfiguration((GPIOutput)output);
            else if (output is CPanelLED)
            {
                CPanelLED led = (CPanelLED)output;
                // A new LED has no panel yet; its panel is the one whose PanelLEDs list is the
                // grid's data source, compared by reference.
                if (led.ControlPanel == null)
                {
                    foreach (CPanel panel in Tables.controlPanelList)
                    {
                        if (panel.PanelLEDs == ((DynamicTableGridView)sender).DataSource)
                            led.ControlPanel = panel;
                    }
                }
                // Without a panel, the link to a layout button is skipped, but the LED is still
                // sent.
                if (led.ControlPanel != null)
                    led.ApplyPanelAndButtonObjectParameters();
                UpdateTSIConfiguration(led);
            }
        }

        /// <summary>
        /// A named interface device gets its outputs table, as a loaded one does: a control panel
        /// (LED outputs) for an RCP device, a GPI output unit for the other GPI interfaces.
        /// </summary>
        private void ParallelDeviceGridView_CellChangeLogic(object sender, int row)
        {
            ParallelInterfaceDevice device = RowObject(sender, row) as ParallelInterfaceDevice;
            if (device == null || String.IsNullOrEmpty(device.Name))
                return;
            // A device that already has its panel or output unit returns early, so repeated edits
            // of one row add nothing twice; these early returns also skip the tree refresh.
            if (device is RCPDevice)
            {
                foreach (CPanel panel in Tables.controlPanelList)
                {
                    if (panel.ControlPanel == device)
                        return;
                }
                Tables.Add(Tables.controlPanelList, new CPanel((RCPDevice)device));
            }
            else if (device.DeviceType != ParallelInterfaceDeviceType.VIRTUAL_GPI)
            {
                foreach (GPIOutputUnit unit in Tables.gpiOutList)
                {
                    if (unit.InterfaceUnit == device)
                        return;
                }
                Tables.Add(Tables.gpiOutList, new GPIOutputUnit(device));
            }
            // Virtual GPI receivers get neither table, but they still reach this refresh.
            UpdateTreeListGPIOutputNames();
        }

        /// <summary>
        /// A changed status expression changes every display, output and LED that uses its style,
        /// so those are sent to the TSIs again.
        /// </summary>
        private void DeviceExpGridView_CellChangeLogic(object sender, int row)
        {
            // Rows are matched by comparing their ControlStyleName with the expression's current
            // name, and each match is sent again.
            StatusDeviceControlExpression exp = RowObject(sender, row) as StatusDeviceControlExpression;
            if (exp == null)
                return;
            // All three kinds of owner are scanned, since displays, GPI outputs and panel LEDs can
            // all use the same style name.
            foreach (UMDDevice umd in Tables.umdDeviceList)
            {
                if (umd.ControlStyleName == exp.Name)
                    UpdateTSIConfiguration(umd);
            }
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
            {
                foreach (GPIOutput output in unit.GPIOutput)
                {
                    if (output.ControlStyleName == exp.Name)
                        UpdateTSIConfiguration(output);
                }
            }
            foreach (CPanel panel in Tables.controlPanelList)
            {
                foreach (CPanelLED led in panel.PanelLEDs)
                {
                    if (led.ControlStyleName == exp.Name)
                        UpdateTSIConfiguration(led);
                }
            }
        }

        /// <summary>
        /// A changed crosspoint expression is sent again with every destination that uses it.
        /// </summary>
        private void OutputCtrlGridView_CellChangeLogic(object sender, int row)
        {
            // Only destinations whose style is this expression are sent again.
            ControlExpression exp = RowObject(sender, row) as ControlExpression;
            if (exp == null)
                return;
            foreach (Destination dest in Tables.destList)
            {
                if (dest.ControlStyleName == exp.Name)
                    UpdateTSIConfiguration(dest);
            }
        }

        /// <summary>
        /// Subroutines are part of every expression, so all destinations are sent again.
        /// </summary>
        private void GlobalExpGridView_CellChangeLogic(object sender, int row)
        {
            foreach (Destination dest in Tables.destList)
            {
                // Destinations with no raw expression are skipped.
                if (!String.IsNullOrEmpty(dest.RawExpression))
                    UpdateTSIConfiguration(dest);
            }
        }

        private static object RowObject(object sender, int row)
        {
            // A grid whose source is not an IList, or a row index outside the list such as the new
            // row at index Count, gives null.
            IList list = ((DynamicTableGridView)sender).DataSource as IList;
            return list != null && row >= 0 && row < list.Count ? list[row] : null;
        }

        #endregion

        #region Port configuration panel

        private void PortConfigurationPanelShow(bool show)
        {
            // Showing or hiding the port panel always hides the multiviewer panel;
            // LoadPortConfigurationPanel shows it again for a multiviewer port.
            portConfigurationPanel.Visible = show;
            MVPConfigurationPanel.Visible = false;
            if (show)
                LoadPortConfigurationPanel();
        }

        private void portDeviceGridView_CurrentCellChanged(object sender, EventArgs e)
        {
            // Moving between port rows reloads the panel for the new current row.
            LoadPortConfigurationPanel();
        }

        /// <summary>
        /// Shows the settings of the current port row; video multiviewer ports show their IP list
        /// instead of the serial and IP settings.
        /// </summary>
        private void LoadPortConfigurationPanel()
        {
            PortDevice device = null;
            if (portDeviceGridView.CurrentRow != null)
                device = RowObject(portDeviceGridView, portDeviceGridView.CurrentRow.Index) as PortDevice;
            // portPanelDevice follows the current row even when the port grid is not the open
            // editor, but the panel is filled only when it is.
            portPanelDevice = device;
            if (device == null || currentGridView != portDeviceGridView)
                return;

            portPanelLoading = true;
            // Multiviewer (VIDDER) ports swap panels: the IP list panel replaces the serial and IP
            // fields.
            bool mvp = device.GetPortDeviceType() == PortDeviceType.VIDDER;
            portConfigurationPanel.Visible = !mvp;
            MVPConfigurationPanel.Visible = mvp;
            portDeviceAddress.Text = device.DeviceAddress;
            portPrimaryCOM.Text = device.PrimaryCOMPort;
            portSecondaryCOM.Text = device.SecondaryCOMPort;
            portIP1.Text = device.PrimaryIPOctets;
            portPortNum1.Text = device.PrimaryOverridePort;
            portIP2.Text = device.SecondaryIPOctets;
            portPortNum2.Text = device.SecondaryOverridePort;
            mvpIPListBox.Items.Clear();
            foreach (string ip in device.MVPIPAddressList)
                mvpIPListBox.Items.Add(ip);
            portPanelLoading = false;
            // The fields are checked once after loading, so their colours match the new port.
            CheckPortConfigurationPanel(mvp);
        }

        /// <summary>
        /// Colours the panel's fields by their validity; true when all are valid.
        /// </summary>
        private bool CheckPortConfigurationPanel(bool mvp)
        {
            if (mvp)
                return portDeviceConfigPanel_MVPList_CellChangeLogic();
            // The checks are joined with &= rather than &&, so every check runs and colours its
            // field even after an earlier one fails.
            bool valid = portDeviceConfigPanel_DeviceAddress_CellChangeLogic();
            valid &= portDeviceConfigPanel_PrimaryCOM_CellChangeLogic();
            valid &= portDeviceConfigPanel_SecondaryCOM_CellChangeLogic();
            valid &= portDeviceConfigPanel_PrimaryIP_CellChangeLogic();
            valid &= portDeviceConfigPanel_SecondaryIP_CellChangeLogic();
            return valid;
        }

        /// <summary>
        /// Writes an edited panel field back into the port device and checks the panel.
        /// </summary>
        private void portConfigurationField_TextChanged(object sender, EventArgs e)
        {
            // Changes made while the panel is loading, or while no port is shown, are not written
            // back.
            if (portPanelLoading || portPanelDevice == null)
                return;
            // All seven fields are copied on every change, whichever one changed, so the device
            // matches the panel as a whole.
            portPanelDevice.DeviceAddress = portDeviceAddress.Text;
            portPanelDevice.PrimaryCOMPort = portPrimaryCOM.Text;
            portPanelDevice.SecondaryCOMPort = portSecondaryCOM.Text;
            portPanelDevice.PrimaryIPOctets = portIP1.Text;
            portPanelDevice.PrimaryOverridePort = portPortNum1.Text;
            portPanelDevice.SecondaryIPOctets = portIP2.Text;
            portPanelDevice.SecondaryOverridePort = portPortNum2.Text;
            // Only the serial and IP checks run, since this handler serves the fields of
            // non-multiviewer ports.
            CheckPortConfigurationPanel(false);
            SetModifiedSession(true, false);
        }

        private void mvpAddButton_Click(object sender, EventArgs e)
        {
            // The text is trimmed for the check and again for each use below, so the stored and
            // listed address is the trimmed text; an invalid address, or no port shown, adds
            // nothing.
            IPAddress ip = new IPAddress(mvpIPAddressTextBox.Text.Trim());
            if (portPanelDevice == null || !ip.IsValidAddress())
                return;
            // The device's list and the list box are added to together so that their indexes stay
            // equal, which removal relies on.
            portPanelDevice.MVPIPAddressList.Add(mvpIPAddressTextBox.Text.Trim());
            mvpIPListBox.Items.Add(mvpIPAddressTextBox.Text.Trim());
            mvpIPAddressTextBox.Text = "";
            portDeviceConfigPanel_MVPList_CellChangeLogic();
            SetModifiedSession(true, false);
        }

        private void mvpRemoveButton_Click(object sender, EventArgs e)
        {
            if (portPanelDevice == null || mvpIPListBox.SelectedIndex < 0)
                return;
            // The same index is removed from the device's list and from the list box, which relies
            // on the two being in step.
            portPanelDevice.MVPIPAddressList.RemoveAt(mvpIPListBox.SelectedIndex);
            mvpIPListBox.Items.RemoveAt(mvpIPListBox.SelectedIndex);
            portDeviceConfigPanel_MVPList_CellChangeLogic();
            SetModifiedSession(true, false);
        }

        #endregion

        #region Remote configurations (Redis mode)

        /// <summary>
        /// Debug output level of the Redis listener's traces.
        /// </summary>
        public enum RedisListenerThreadDebugLevel
        {
            State = 1
        }

        /// <summary>
        /// The unit whose newly chosen current configuration still has to be written to its root
        /// file; cleared once that is done.
        /// </summary>
        public static TSIOpenSettings TsiToReboot;

        /// <summary>
        /// The unit whose current configuration is downloaded when its next "newconfig" notice
        /// arrives; cleared when the download starts.
        /// </summary>
        public static TSIOpenSettings TsiToLoad;

        private ExtFileEvent extensionFileChangeEvent;

        /// <summary>
        /// Handles the units' Redis notices for this window and session; made on first use, with
        /// its window handle, so that its notices can be passed to this thread (InvokeRequired).
        /// </summary>
        public ExtFileEvent ExtensionFileChangeEvent
        {
            // The object is made on the first read only and then reused for the window's life.
            get
            {
                if (extensionFileChangeEvent == null)
                {
                    extensionFileChangeEvent = new ExtFileEvent(this, session);
                    // Only the read matters: it gives the new object its handle before it is
                    // returned, as InvokeRequired needs; the value itself is not needed.
                    IntPtr handle = extensionFileChangeEvent.Handle;
                }
                return extensionFileChangeEvent;
            }
        }

        /// <summary>
        /// True when the file (a name or a path) is the current configuration of the named unit.
        /// </summary>
        public static bool FileIsTsiCurrentConfig(string tsiName, string file)
        {
            // The unit is found by exact TSIName; an unknown unit gives false.
            TSIOpenSettings tsi = TsiSettingsList.List.Find(t => t.TSIName == tsiName);
            return tsi != null && FileIsTsiCurrentConfig(tsi, file);
        }

        /// <summary>
        /// True when the file (a name or a path) is the unit's current configuration, entry 0 of
        /// its configuration list (stored quoted).
        /// </summary>
        public static bool FileIsTsiCurrentConfig(TSIOpenSettings tsi, string file)
        {
            // A unit with no configuration list, or with an empty first entry, has no current
            // configuration.
            if (tsi == null || String.IsNullOrEmpty(file) || tsi.SelectedConfig == null || tsi.SelectedConfig.Length == 0
                || String.IsNullOrEmpty(tsi.SelectedConfig[0]))
                return false;
            // Only file names are compared, with quotes trimmed on both sides, so an entry stored
            // as show.cfg in quotes matches any path whose file name is show.cfg; the comparison
            // is case-sensitive.
            return tsi.SelectedConfig[0].Trim('"') == System.IO.Path.GetFileName(file).Trim('"');
        }

        /// <summary>
        /// Reads the unit list again, with each unit's current configuration.
        /// </summary>
        public void UpdateTSISettingsList()
        {
            // The list is loaded first and each unit's current configuration is filled in after;
            // the second call works on the list the first one made.
            TSIOpenSettings.LoadTSISettings(ref TsiSettingsList, null);
            TSIOpenSettings.updateTSISettingsListWithCurrentConfigs(ref TsiSettingsList, this);
        }

        /// <summary>
        /// Connects the TSI systems (only the active ones when activeOnly is set) that have no open
        /// link; with reconnect, open links are dropped and made again. A failure is logged, and
        /// with showErrors also shown. Safe to call from any thread.
        /// </summary>
        public void connectTSIs(bool activeOnly, bool reconnect, bool showErrors)
        {
            // A call from another thread is posted again to the UI thread, but is dropped while
            // the window has no handle.
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new Action<bool, bool, bool>(connectTSIs), activeOnly, reconnect, showErrors);
                return;
            }
            foreach (TSISystem tsi in TSISystemList.tsiSystemList)
            {
                if (activeOnly && !tsi.Active)
                    continue;
                // A link that is still connecting counts as open, so a second connection is not
                // started for it.
                bool open = tsi.TSISocket != null && (tsi.TSISocket.IsConnected() || tsi.TSISocket.IsConnecting());
                if (open && !reconnect)
                    continue;
                // With reconnect, an open link is closed before connecting again.
                if (open)
                    tsi.Disconnect();
                try
                {
                    // Each unit has its own try, so one failure does not stop the others; the
                    // connection is recorded before Connect is called.
                    currentTSIConnections.AddConnection(tsi);
                    tsi.Connect(this);
                }
                catch (Exception ex)
                {
                    Trace.LogError("Connection to TSI " + tsi.Name + " failed: " + ex.Message);
                    if (showErrors)
                        MessageBox.Show("Unable to connect to TSI " + tsi.Name + ".\n" + ex.Message, "Connect", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            // The connection menu is refreshed once, after all units were tried.
            UpdateConnectionMenu();
        }

        /// <summary>
        /// Disables the File menu's session commands while a remote configuration is being
        /// handled (busy), and enables them again after; Save stays off when the command line
        /// turned it off. Safe to call from any thread.
        /// </summary>
        public void UpdateFileMenuItemState(bool busy)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new Action<bool>(UpdateFileMenuItemState), busy);
                return;
            }
            // Every File item except Exit follows busy, so the window can still be closed during a
            // remote operation.
            foreach (ToolStripItem item in fileToolStripMenuItem.DropDownItems)
            {
                if (item != exitToolStripMenuItem)
                    item.Enabled = !busy;
            }
            // Save is set again after the loop, which enabled it along with the others, so that
            // DisableSaveInMenu keeps it off.
            saveToolStripMenuItem.Enabled = !busy && !Config.DisableSaveInMenu;
        }

        #endregion

        #region Menu commands

        // File: the session side belongs to the session group, the TSI link to the link group.
        private void newToolStripMenuItem_Click(object sender, EventArgs e) { NewSession(); }
        private void openToolStripMenuItem_Click(object sender, EventArgs e) { OpenSession(); }
        private void openFromFTPBackupToolStripMenuItem_Click(object sender, EventArgs e) { OpenBackupOnTSI(); }
        private void openLocalBackupFileToolStripMenuItem_Click(object sender, EventArgs e) { OpenLocalBackupFile(); }
        private void mergeToolStripMenuItem_Click(object sender, EventArgs e) { MergeSession(false); }
        private void mergeAsReadOnlyToolStripMenuItem_Click(object sender, EventArgs e) { MergeSession(true); }
        private void mergeLibrariesToolStripMenuItem_Click(object sender, EventArgs e) { MergeLibraries(); }
        private void saveToolStripMenuItem_Click(object sender, EventArgs e) { SaveSession(); }
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e) { SaveSessionAs(); }
        private void sendTSIMenuItem_Click(object sender, EventArgs e) { SendTSIConfiguration(false); }
        private void selectiveSendTSIMenuItem_Click(object sender, EventArgs e) { SendTSIConfiguration(true); }
        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e) { ShowSessionProperties(); }
        private void exitToolStripMenuItem_Click(object sender, EventArgs e) { Close(); }

        /// <summary>
        /// Runs every table's checks and shows the problems found, or that there are none.
        /// </summary>
        private void validateConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The problems of every table are gathered into one list; ValidateTable skips any
            // table whose list is null.
            List<string> problems = new List<string>();
            ValidateTable(problems, "Display Units", Tables.umdDeviceList, SessionValidate_UMDDeviceTable, SessionValidate_UMDDeviceTable_UniqueCheck);
            // For GPI output units only the duplicate check runs, one unit at a time, with the
            // unit's name in the label.
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
                ValidateTable(problems, "GPI Outputs " + unit.Name, unit.GPIOutput, null, SessionValidate_GPIOutputTable_UniqueCheck);
            ValidateTable(problems, "Crosspoint Expressions", (IList)GetTableDatasource(TableType.CROSSPOINT_EXPRESSIONS, null), SessionValidate_OutputControlExpressionsTable, SessionValidate_OutputControlExpressionsTable_UniqueCheck);
            ValidateTable(problems, "Subroutines", (IList)GetTableDatasource(TableType.GLOBAL_EXPRESSIONS, null), SessionValidate_GlobalExpressionsTable, SessionValidate_GlobalExpressionsTable_UniqueCheck);
            ValidateTable(problems, "Monitor Walls", (IList)Tables.monitorWallList, SessionValidate_MonitorWallTable, SessionValidate_MonitorWallTable_UniqueCheck);
            ValidateTable(problems, "RCP Layouts", (IList)Tables.RCPLayoutList, SessionValidate_RCPLayoutsTable, SessionValidate_RCPLayoutsTable_UniqueCheck);
            ValidateTable(problems, "RCP Button Groups", (IList)Tables.RCPButtonGroupList, SessionValidate_RCPButtonGroupsTable, SessionValidate_RCPButtonGroupsTable_UniqueCheck);
            // The four interface device lists are checked separately under one label, so each
            // duplicate check sees one list at a time.
            foreach (TableType t in new TableType[] { TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES, TableType.TXI_PARALLEL_INTERFACE_DEVICES,
                                                      TableType.RCP_DEVICES, TableType.VIRTUAL_GPI_RECEIVERS })
                ValidateTable(problems, "Parallel Devices", GetTableDatasource(t, null), SessionValidate_ParallelInterfaceTable, SessionValidate_ParallelInterfaceTable_UniqueCheck);
            ValidateTable(problems, "Tally Areas", (IList)Tables.legacyTallyAreaList, null, SessionValidate_TallyAreasListTable_UniqueCheck);
            ValidateTable(problems, "Status Expressions", GetTableDatasource(TableType.UMD_EXPRESSIONS, null), SessionValidate_StatusDeviceControlExpressionsTable, SessionValidate_StatusDeviceControlExpressionsTable_UniqueCheck);

            // At most 40 problems are listed: 45 problems show the first 40 followed by "...".
            if (problems.Count == 0)
                MessageBox.Show("No problems were found.", "Validate Configuration", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(String.Join("\n", problems.Take(40)) + (problems.Count > 40 ? "\n..." : ""), "Validate Configuration",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void ValidateTable(List<string> problems, string tableName, IList table, Func<IList, int, ValidationResult> rowCheck, Func<IList, ValidationResult> uniqueCheck)
        {
            if (table == null)
                return;
            List<ValidationResult> results = new List<ValidationResult>();
            if (rowCheck != null)
            {
                // A result is gathered for each row before the single unique check.
                for (int row = 0; row < table.Count; row++)
                    results.Add(rowCheck(table, row));
            }
            if (uniqueCheck != null)
                results.Add(uniqueCheck(table));
            foreach (ValidationResult result in results)
            {
                foreach (ValidationResult.ErrorEntry error in result.GetErrorList())
                    problems.Add(tableName + ", row " + (error._errRowIdx + 1) + ": " + error._reason);
            }
        }

        // Edit and Insert act on the open grid.
        private void currentCellToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Puts the current cell into edit mode with its content selected.
            if (currentGridView != null && currentGridView.CurrentCell != null)
                currentGridView.BeginEdit(true);
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentGridView == null)
                return;
            // GetClipboardContent holds the selected cells; with nothing selected, nothing is
            // copied.
            DataObject data = currentGridView.GetClipboardContent();
            if (data != null)
                Clipboard.SetDataObject(data);
        }

        /// <summary>
        /// Pastes tab-separated clipboard text into the grid, starting at the current cell; rows
        /// beyond the table are not added.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Paste needs an open grid, a current cell and text on the clipboard.
            if (currentGridView == null || currentGridView.CurrentCell == null || !Clipboard.ContainsText())
                return;
            // The flag is set for the whole paste and cleared in finally, so the menu state
            // returns to normal even if a cell rejects a value.
            pasteOperationActive = true;
            try
            {
                // A trailing line break is trimmed first, so copied table text yields no extra
                // empty line; lines are split on CRLF or LF, and cells on tabs.
                string[] lines = Clipboard.GetText().TrimEnd('\r', '\n').Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                int startRow = currentGridView.CurrentCell.RowIndex;
                int startCol = currentGridView.CurrentCell.ColumnIndex;
                // Values fill right and down from the current cell: two lines, a and b, then c and
                // d, each tab separated, pasted at row 4, column 1, set (4,1)=a, (4,2)=b, (5,1)=c
                // and (5,2)=d. Lines beyond the grid, the new row and cells past the last column
                // are dropped.
                for (int i = 0; i < lines.Length && startRow + i < currentGridView.RowCount; i++)
                {
                    if (currentGridView.Rows[startRow + i].IsNewRow)
                        break;
                    string[] cells = lines[i].Split('\t');
                    for (int j = 0; j < cells.Length && startCol + j < currentGridView.ColumnCount; j++)
                    {
                        // The grid indexer takes the column first, then the row.
                        DataGridViewCell cell = currentGridView[startCol + j, startRow + i];
                        // A read-only cell keeps its value, and the rest of the line is still
                        // pasted.
                        if (!cell.ReadOnly)
                            cell.Value = cells[j];
                    }
                }
                SetModifiedSession(true, false);
            }
            catch (Exception ex)
            {
                // A failure stops the paste at that cell; cells already set keep their new values.
                MessageBox.Show("Unable to paste: " + ex.Message, "Paste", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                pasteOperationActive = false;
            }
        }

        private void removeRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentGridView == null)
                return;
            // Removed bottom up, one by one like user deletions, so each RowsRemoved handler sees
            // its row in LastRowDeleted.
            List<int> rows = new List<int>();
            // A row with several selected cells is counted once.
            foreach (DataGridViewCell cell in currentGridView.SelectedCells)
            {
                if (!rows.Contains(cell.RowIndex))
                    rows.Add(cell.RowIndex);
            }
            // Sorted ascending and removed from the highest index down, so the rows still to be
            // removed keep their indexes: with rows 2 and 5 selected, row 5 goes first and index 2
            // still names the right row.
            rows.Sort();
            for (int i = rows.Count - 1; i >= 0; i--)
                currentGridView.RemoveRow(rows[i]);
            if (rows.Count > 0)
                SetModifiedSession(true, false);
        }

        private void removeColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only the column of the current cell is removed; RemoveDynamicColumn is given that
            // column's index.
            if (currentGridView != null && currentGridView.CurrentCell != null)
                currentGridView.RemoveDynamicColumn(currentGridView.CurrentCell.ColumnIndex);
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentGridView != null)
                currentGridView.SelectAll();
        }

        private void rowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A row is added only to a binding list that allows new rows; AddNew appends it at the
            // end.
            IBindingList list = currentGridView == null ? null : currentGridView.DataSource as IBindingList;
            if (list != null && list.AllowNew)
            {
                list.AddNew();
                SetModifiedSession(true, false);
            }
        }

        private void columnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Adds one run-time column to the open grid.
            if (currentGridView != null)
                currentGridView.AddDynamicColumn();
        }

        private void replicatedRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReplicateCurrentRow(1);
        }

        private void nReplicatedRowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A small dialog built in code; the using blocks dispose of it and its two controls
            // when it closes.
            using (Form dialog = new Form())
            using (NumericUpDown count = new NumericUpDown())
            using (Button ok = new Button())
            {
                dialog.Text = "Replicated Rows (n) Times";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ClientSize = new Size(220, 70);
                count.SetBounds(10, 10, 80, 20);
                // The count is limited to 1 through 1000; OK is the accept button, so Enter
                // confirms, and closing the dialog any other way replicates nothing.
                count.Minimum = 1;
                count.Maximum = 1000;
                ok.SetBounds(130, 8, 75, 23);
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                dialog.Controls.AddRange(new Control[] { count, ok });
                dialog.AcceptButton = ok;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ReplicateCurrentRow((int)count.Value);
            }
        }

        /// <summary>
        /// Adds copies of the current row after the last row.
        /// </summary>
        private void ReplicateCurrentRow(int count)
        {
            IBindingList list = currentGridView == null ? null : currentGridView.DataSource as IBindingList;
            // The grid's new row, and lists that do not allow new rows, cannot be copied.
            if (list == null || !list.AllowNew || currentGridView.CurrentRow == null || currentGridView.CurrentRow.IsNewRow)
                return;
            // The source row is read before any rows are added, so every copy comes from the same
            // row.
            TableEntry source = list[currentGridView.CurrentRow.Index] as TableEntry;
            if (source == null)
                return;
            // Each copy is appended with AddNew and then filled by CopyTo: a count of 3 on a
            // 10-row table adds rows 11 to 13.
            for (int i = 0; i < count; i++)
            {
                TableEntry copy = (TableEntry)list.AddNew();
                source.CopyTo(copy);
            }
            // Refresh redraws the grid so the copied values show.
            currentGridView.Refresh();
            SetModifiedSession(true, false);
        }

        private void usingCommandWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentGridView != null)
                currentGridView.ShowCommandWindow();
        }

        // View: move the focus between the trees, the editor and the wizard pane.
        private void navigateToLeftControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The selected page's index is cast straight to TreeListType to pick the tree that
            // gets the focus.
            MultiselectTreeView tree = GetTreeView((TreeListType)areaSelectionTab.SelectedIndex);
            if (tree != null)
                tree.Focus();
        }

        private void navigateToRightControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // When the wizard pane is shown, it takes the focus; otherwise the open grid does.
            if (!mainSplitContainer.Panel2Collapsed)
                webBrowser1.Focus();
            else if (currentGridView != null)
                currentGridView.Focus();
        }

        private void navigateToUpperControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentGridView != null)
                currentGridView.Focus();
        }

        private void navigateToLowerControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            funcAssist.Focus();
        }

        // Tools and Management: the dialogs of the other groups.
        private void directSendToUMDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each modal dialog here is disposed as soon as it closes.
            using (frmUMDDirectControl dialog = new frmUMDDirectControl())
            {
                dialog.ShowDialog(this);
            }
        }

        private void clearTSIBackupDirectoryToolStripMenuItem_Click(object sender, EventArgs e) { ClearTSIBackupDirectory(); }
        private void backupSessionToTSIToolStripMenuItem_Click(object sender, EventArgs e) { BackupSessionToTSI(); }

        private void customizeInterfaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frmCustomInterface dialog = new frmCustomInterface())
            {
                dialog.ShowDialog(this);
            }
            // The file chosen with Use (or emptied with Clear) is the one applied at the next start.
            new Config.SaveToReg("CustomInterface").Store(Config.CustomInterfaceFile ?? "");
        }

        private void configurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The configuration dialog is given this window so that it can act on it.
            using (frmTSIOpen dialog = new frmTSIOpen(this))
            {
                dialog.ShowDialog(this);
            }
        }

        private void licensesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (ShowLicensesDialog dialog = new ShowLicensesDialog())
            {
                dialog.ShowDialog(this);
            }
        }

        #endregion
    }
}
