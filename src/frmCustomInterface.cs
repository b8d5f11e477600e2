/*
 * Dialog that edits and stores which menu commands, main tab pages and table columns the console
 * shows, keeping the choice in an INI-style text file. Check states live in two kinds of tree:
 * menuInterfaceTree for menu items and tab pages, and one tree per "Table Columns" tab held in
 * pageList, with page0Tree always first. Fixed keyword tables translate between tree node names
 * and the keys written to the file. tableColumnTree translates column nodes into numeric column
 * indices read from the shared dgvColumnNames object. SaveCustomInterface writes a header section,
 * then [menu], [tabs] and one section per table group holding one hide_columns line per page;
 * LoadCustomInterface replays that layout, counting hide_columns lines to track the current page
 * and adding pages as needed. NewCustomInterface resets everything to fully visible and must run
 * before a load, because hide_columns lines only uncheck nodes and never recheck them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using CSharpCustomTabControl;

namespace TallyConsoleApplication
{
    /// <summary>
    /// TallyConsoleApplication.frmCustomInterface
    /// </summary>
    public class frmCustomInterface : System.Windows.Forms.Form
    {
        /// <summary>
        /// Pairs a tree node name with the keyword written for it in the saved file; lookups in
        /// either direction are linear scans over arrays of these, and the first match wins.
        /// </summary>
        private struct NodeKeywordPair
        {
            /// <summary>
            /// In the table arrays this holds a lowercase group label that becomes a section header
            /// such as [sources]; in the menu and tab arrays it is the key on a key=True or
            /// key=False line.
            /// </summary>
            public string outputKeyword;            // used for output into saved customized interface file

            /// <summary>
            /// Must equal the Name of a node in menuInterfaceTree or in a table page tree, because
            /// every Nodes[...] lookup uses it as the key.
            /// </summary>
            public string nodeName;
        
            public NodeKeywordPair(string outKey, string name)
            {
                this.outputKeyword = outKey;
                this.nodeName = name;
            }
        }

        // The nodeName is a key and the columnIndex is the value to remove from visible display
        // Visible grid view columns that are (un)checked use a different mapping (with tac) to the internal column index
        // As a result, the SaveCustomInterface() method must go from the node name checkboxes to the visible DGV column index checkboxes
        // The reverse of the same also must be done between both ways.
        // Because SaveCustomInterfaceFile() was written first,
        // check the GetvisibleColumnToInternalIndex tac array first when calling it.
        private class NodeNameColumnStruct
        {
            /// <summary>
            /// Name of the table group node, for example CommPortTable, that owns this column node;
            /// GetNodeName and GetNodeNamePropertyFromGroupName match on it.
            /// </summary>
            public string groupNodeName;
            /// <summary>
            /// Name of the column node in the page trees, or null for the entries that only stand
            /// for groups without column nodes.
            /// </summary>
            public string customTreeNodeName;
            public DynamicTableGridView tableGridView;      // null if no mapping is used
            /// <summary>
            /// The number written to and read from hide_columns; it stays -1 unless an index is
            /// passed in or dgvColumnNames supplies one, and a -1 here makes SaveTableAndColumns
            /// report the node instead of writing it.
            /// </summary>
            public int columnIndex = -1;
            // This visible column index is the index before swapping to use groups
            public bool visible = true;

            /// <summary>
            /// Starts from colIdx, then lets a match found in dgvColumnNames replace the index, the
            /// visibility and the grid view; the values are copied once, when the form is built,
            /// and are not refreshed later.
            /// </summary>
            public NodeNameColumnStruct(string groupName, string nodeName, int colIdx)
            {
                groupNodeName = groupName;
                customTreeNodeName = nodeName;
                columnIndex = colIdx;
                // first look for a counterpart mapping for this item
                DynamicGridViewColumnNames.GridViewColumnStruct colStruct;
                // dgvColumnNames is a static field initialised with the outer class, so it already
                // exists when the outer constructor builds tableColumnTree.
                colStruct = dgvColumnNames.GetColumnProperty(nodeName);
                if (colStruct != null)
                {
                    // A match may carry no column object; the index then keeps its previous value
                    // while visibility and grid view are still taken from the match.
                    if (colStruct._column != null)
                        columnIndex = colStruct._column.Index;
                    visible = colStruct._visible;
                    tableGridView = colStruct._gridView;
                }
            }

            /// <summary>
            /// Same as the three-argument form, except that the index starts at the field default
            /// of -1.
            /// </summary>
            public NodeNameColumnStruct(string groupName, string nodeName)
            {
                groupNodeName = groupName;
                customTreeNodeName = nodeName;
                // first look for a counterpart mapping for this item
                DynamicGridViewColumnNames.GridViewColumnStruct colStruct;
                colStruct = dgvColumnNames.GetColumnProperty(nodeName);
                if (colStruct != null)
                {
                    if (colStruct._column != null)
                        columnIndex = colStruct._column.Index;
                    visible = colStruct._visible;
                    tableGridView = colStruct._gridView;
                }
            }
        }

        /// <summary>
        /// Shared by every instance and read by NodeNameColumnStruct's constructors;
        /// SaveTableAndColumns also walks its ColumnNameList to add columns that are hidden in the
        /// grid views.
        /// </summary>
        private static DynamicGridViewColumnNames dgvColumnNames = new DynamicGridViewColumnNames();

        /// <summary>
        /// Number of table column pages; every method that adds or removes a page keeps it equal to
        /// pageList.Count, and tab k (k of at least 1) shows pageList[k-1].
        /// </summary>
        private int _tablePages;
        /// <summary>
        /// Names of the top-level group nodes under the Menu root; their order sets the order of
        /// groups in the [menu] section and the search order when loading.
        /// </summary>
        private string[] menuNodes = new string[] { "FileMenu", "EditMenu", "InsertMenu", "ViewMenu", "ToolsMenu", "ManagementMenu", "HelpMenu" };
        /// <summary>
        /// Set by check changes and by adding or removing pages; NewCustomInterface offers to save
        /// while it is true, and a successful save, any open attempt or a reset clears it.
        /// </summary>
        private bool _modified = false;

        /// <summary>
        /// One tree per Table Columns tab, in tab order; index 0 is page0Tree, the only tree with
        /// the mandatory ResourceIOTable rule and the only one given the per-device nodes when the
        /// form is shown.
        /// </summary>
        private List<TreeView> pageList = new List<TreeView>();
        /// <summary>
        /// Filled with the device group nodes that frmCustomInterface_Shown inserts.
        /// </summary>
        private List<TreeNode> resourceDeviceList = new List<TreeNode>();

        /// <summary>
        /// Menu leaf node names to menu keys; a pair whose node name does not exist in the tree is
        /// never written, and on load the node search finds nothing for it, so its line is ignored.
        /// </summary>
        NodeKeywordPair[] menuNodeKeywordPairs;
        /// <summary>
        /// Tab page node names under TabbedPages to the keys of the [tabs] section.
        /// </summary>
        NodeKeywordPair[] tabPageNodeKeywordPairs;
        /// <summary>
        /// Table group node names to section names; its order sets the order of sections in the
        /// file, and frmCustomInterface_Shown replaces it with a longer copy holding two extra
        /// pairs per resource device.
        /// </summary>
        NodeKeywordPair[] tableNodeKeywordPairs;
        /// <summary>
        /// Column node entries grouped by table, built in the same group order as
        /// tableNodeKeywordPairs so that the running index in the constructor picks the right group
        /// name for each entry.
        /// </summary>
        NodeNameColumnStruct[] tableColumnTree;

        private string file = "";   // Filepath of the last loaded custom interface file
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button OKCustomInterfaceButton;
        private Button AddNewTablePageButton;
        private Button openCustomInterfaceButton;
        private Button saveCustomInterfaceButton;
        private Label label1;
        private Label interfaceOnStartup;
        private GroupBox groupBox1;
        private Button AllVisibleButton;
        private Button AllHiddenButton;
        private CustomTabControl customInterfaceTabControl;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private TreeView menuInterfaceTree;
        private TreeView page0Tree;
        private ImageList imageList1;
        private Label notesLabel;
        private Label label3;
        private Button newCustomInterfaceButton;
        private Label fileLabel;
        private Label label4;
        private Button useCustomInterfaceButton;
        private Label startupLabel;
        private Label label5;
        private Button clearCustomInterfaceButton;
        private Label label2;
        /// <summary>
        /// Image indices of the close icon on table tabs, matching the three images loaded into
        /// imageList1 in that order; the menu tab keeps the default of -1, meaning no image, and so
        /// never gets a close icon.
        /// </summary>
        private enum CloseButtonStyle
        {
            SELECTED = 0,
            UNSELECTED = 1,
            HIGHLIGHTED = 2
        };

        /// <summary>
        /// Builds the designer controls, the keyword tables and the column table, then resets every
        /// tree to fully checked; the per-device table nodes are added later, when the form is
        /// shown.
        /// </summary>
        public frmCustomInterface()
        {
            // Must run first: menuInterfaceTree, page0Tree and the tab control used by every later
            // step are created here.
            InitializeComponent();
            // create grid views to scape resource frame headers in switcher and I/O tree
            frmTallySystem.GetGridView(GridType.TSI_SYSTEMS);
            frmTallySystem.GetGridView(GridType.PORT_DEVICE);
            frmTallySystem.GetGridView(GridType.RESOURCE_IO_ITEMS);
            frmTallySystem.GetGridView(GridType.UMD_DEVICE);
            frmTallySystem.GetGridView(GridType.PARALLEL_DEVICE_INTERFACE);
            frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            frmTallySystem.GetGridView(GridType.SIGNALS);
            frmTallySystem.GetGridView(GridType.SOURCE);
            frmTallySystem.GetGridView(GridType.INPUT_DEFINITIONS);
            frmTallySystem.GetGridView(GridType.DESTINATION);
            frmTallySystem.GetGridView(GridType.TALLY_AREAS_LIST);
            frmTallySystem.GetGridView(GridType.TALLY_AREA);
            frmTallySystem.GetGridView(GridType.MONITOR_WALL);
            frmTallySystem.GetGridView(GridType.STATUS_DEVICE_EXPRESSION);
            frmTallySystem.GetGridView(GridType.OUTPUT_CONTROL);
            frmTallySystem.GetGridView(GridType.GLOBAL_EXPRESSION);
            frmTallySystem.GetGridView(GridType.RCP_MACRO_DEFINITIONS);
            frmTallySystem.GetGridView(GridType.RCP_BUTTON_GROUPS);
            frmTallySystem.GetGridView(GridType.TALLY_MAP_INPUTS);

            // The GetGridView calls above discard their results and all finish before
            // tableColumnTree below reads column data from dgvColumnNames. One table page exists
            // by default: page0Tree on the second tab.
            _tablePages = 1;
            pageList.Add(this.page0Tree);

            // Trees are fully expanded once here; the BeforeCollapse handlers then keep them
            // expanded.
            menuInterfaceTree.ExpandAll();
            page0Tree.ExpandAll();

            // Each pair is (keyword written to the file, node name in menuInterfaceTree).
            this.menuNodeKeywordPairs = new NodeKeywordPair[]
                        {
                            new NodeKeywordPair("newToolStripMenuItem",             "NewMenu"),
                            new NodeKeywordPair("openToolStripMenuItem",            "OpenMenu"),
                            new NodeKeywordPair("openFromTsiToolStripMenuItem",     "OpenFromTSIMenu"),
                            new NodeKeywordPair("openFromFTPBackupToolStripMenuItem",   "OpenTSIBackupMenu"),
                            new NodeKeywordPair("openLocalBackupFileToolStripMenuItem", "OpenLocalBackupMenu"),
                            new NodeKeywordPair("mergeToolStripMenuItem",           "MergeMenu"),
                            new NodeKeywordPair("mergeAsReadOnlyToolStripMenuItem", "MergeReadOnlyMenu"),
                            new NodeKeywordPair("mergeLibrariesToolStripMenuItem",  "MergeLibsMenu"),
                            new NodeKeywordPair("importToolStripMenuItem",          "ImportMenu"),
                            new NodeKeywordPair("saveToolStripMenuItem",            "SaveMenu"),
                            new NodeKeywordPair("saveAsToolStripMenuItem",          "SaveAsMenu"),
                            new NodeKeywordPair("connectTSIMenuItem",               "ConnectTSIMenu"),
                            new NodeKeywordPair("sendTSIMenuItem",                  "UpdateTSIMenu"),
                            new NodeKeywordPair("selectiveSendTSIMenuItem",         "SelectedUpdateTSIMenu"),
                            new NodeKeywordPair("propertiesToolStripMenuItem",      "PropertiesMenu"),
                            new NodeKeywordPair("validateConfigurationToolStripMenuItem", "ValidateConfigMenu"),
                            new NodeKeywordPair("--MRUMenuItem--",                  "MRUMenu"),     // there are 10 maximum slots, don't use number in outputKeyword!
                            new NodeKeywordPair("exitToolStripMenuItem",            "ExitMenu"),
                            new NodeKeywordPair("currentCellToolStripMenuItem",     "CurrentCellMenu"),
                            new NodeKeywordPair("copyToolStripMenuItem",            "CopyMenu"),
                            new NodeKeywordPair("pasteToolStripMenuItem",           "PasteMenu"),
                            new NodeKeywordPair("removeRowToolStripMenuItem",       "RemoveRowMenu"),
                            new NodeKeywordPair("removeColumnToolStripMenuItem",    "RemoveColumnMenu"),
                            new NodeKeywordPair("selectAllToolStripMenuItem",       "SelectAllMenu"),
                            new NodeKeywordPair("columnsToolStripMenuItem",         "InsertColumnMenu"),
                            new NodeKeywordPair("rowsToolStripMenuItem",            "InsertRowMenu"),
                            new NodeKeywordPair("replicatedRowToolStripMenuItem",   "ReplicatedRowMenu"),
                            new NodeKeywordPair("nReplicatedRowsToolStripMenuItem", "ReplicatedNRowsMenu"),
                            new NodeKeywordPair("usingCommandWindowToolStripMenuItem",  "CmdWindowMenu"),
                            new NodeKeywordPair("navigateToLeftControlToolStrip MenuItem",  "NavLeftMenu"),
                            new NodeKeywordPair("navigateToRightControlToolStripMenuItem",  "NavRightMenu"),
                            new NodeKeywordPair("navigateToUpperControlToolStripMenuItem",  "NavUpperMenu"),
                            new NodeKeywordPair("navigateToLowerControlToolStripMenuItem",  "NavLowerMenu"),
                            new NodeKeywordPair("directSendToUMDToolStripMenuItem",     "UMDDirectEntryMenu"),
                            new NodeKeywordPair("clearTSIBackupDirectoryToolStripMenuItem", "ClearTSIBackupDirectoryMenu"),
                            new NodeKeywordPair("backupSessionToTSIToolStripMenuItem",  "BackupSessionMenu"),
                            new NodeKeywordPair("configurationToolStripMenuItem",   "ConfigMenu"),
                            new NodeKeywordPair("customizeInterfaceToolStripMenuItem", "CustomizeMenu"),
                            new NodeKeywordPair("helpMenuItem",                     "Console2HelpMenu"),
                            new NodeKeywordPair("wizardToolStripMenuItem",          "WizardMenu"),
                            new NodeKeywordPair("licenseActivationMenuItem",        "LicenseActivationMenu")
                        };

            // Keys for the six tab page nodes under TabbedPages.
            this.tabPageNodeKeywordPairs = new NodeKeywordPair[]
                        {
                            new NodeKeywordPair("hardwareTabPage",                  "HardwareTab"),
                            new NodeKeywordPair("displaysTabPage",                  "UMDTab"),
                            new NodeKeywordPair("GPIsTabPage",                      "GPITab"),
                            new NodeKeywordPair("sourceSignalsTabPage",             "SignalsTab"),
                            new NodeKeywordPair("layoutTabPage",                    "LayoutTab"),
                            new NodeKeywordPair("expressionsTabPage",               "TallyLogicTab")
                        };

            // First element is the section name written in brackets and compared against literal
            // strings in SaveTableAndColumns; second is the group node name in the page trees. The
            // order here is the order of sections in the saved file, and it must match the ++i
            // sequence below.
            this.tableNodeKeywordPairs = new NodeKeywordPair[]
                        {
                            new NodeKeywordPair("tally system interface units",     "TSISystemTable"),
                            new NodeKeywordPair("comm port setup",                  "CommPortTable"),

                            new NodeKeywordPair("display devices",                  "DisplayUnitTable"),
                            new NodeKeywordPair("parallel devices",                 "ParallelInterfaceTable"),

                            new NodeKeywordPair("gpi/rcp inputs",                   "GPIandRCPInputTable"),
                            new NodeKeywordPair("gpi/rcp outputs",                  "GPIandRCPOutputTable"),
                            new NodeKeywordPair("interconnects",                    "InterconnectTable"),

                            new NodeKeywordPair("sources",                          "SourceTable"),
                            new NodeKeywordPair("input definitions",                "InputDefinitionsTable"),
                            new NodeKeywordPair("destinations",                     "DestinationTable"),
                            new NodeKeywordPair("resource items",                   "ResourceIOTable"),

                            new NodeKeywordPair("tally areas",                      "TallyAreasListTable"),

                            new NodeKeywordPair("layout information",               "LayoutTable"),
                            new NodeKeywordPair("monitor wall layouts",             "MonitorWallLayouts"),
                            new NodeKeywordPair("rcp layouts",                      "RCPLayouts"),

                            new NodeKeywordPair("rcp button groups",                "RCPButtonGroupTable"),
                            new NodeKeywordPair("rcp macro definitions",            "RCPMacroTable"),

                            new NodeKeywordPair("tally map layouts",                "TallyMapLayouts"),
                            new NodeKeywordPair("tally map inputs",                 "TallyMapInputsTable"),

                            new NodeKeywordPair("umd control expressions",          "UMDStatusExpressionTable"),
                            new NodeKeywordPair("gpi control expressions",          "GPIStatusExpressionTable"),
                            new NodeKeywordPair("rcp control expressions",          "RCPStatusExpressionTable"),
                            new NodeKeywordPair("crosspoint control expressions",   "CrosspointExpressionTable"),
                            new NodeKeywordPair("subroutines",                      "SubroutineTable")
                        };

            // i walks tableNodeKeywordPairs: each ++i starts the next table group, so adding or
            // removing a group in one array without doing the same in the other moves every later
            // column into the wrong group. For example, the fourth ++i lands on index 4,
            // GPIandRCPInputTable, which gets only a null entry.
            int i = 0;
            // Entries with a null name and -1 keep a group listed even though its tree has no
            // column nodes; GetNodeNamePropertyFromGroupName returns them, and their empty name
            // suppresses the missing grid view message.
            this.tableColumnTree = new NodeNameColumnStruct[]
                        {
                            // Please Note: Some tree nodes are left out because they don't exist in the visible
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TSISystemColActive"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TSISystemColBackup"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TSISystemColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TSISystemColInterfaceNum"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TSISystemColIPAddress"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TSISystemColNetworkName"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "CommPortColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CommPortColTSI"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CommPortColType"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CommPortColLevel"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CommPortColProtocol"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CommPortColPortName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CommPortColUMDGroupName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CommPortColAddress"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CommPortColPrimaryIP"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "DisplayColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DisplayColPort"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DisplayColSerial"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DisplayColSection"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DisplayColTallyArea"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DisplayColMonitoringStyle"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DisplayColMonitoringDesc"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DisplayColTextOverride"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DisplayColLiveView"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DisplayColRawControl"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DisplayColRawExpression"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "ParallelColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ParallelColPort"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ParallelColType"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ParallelColIPAddress"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ParallelColSerial"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ParallelColSize"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ParallelColAddress"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName, null, -1),      // GPI & RCP Input table entries (no matching columns)
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "GPIOutputColSendVirtual"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIOutputColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIOutputColAddress"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIOutputColSize"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIOutputColMonitoringStyle"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIOutputColMonitoringDesc"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIOutputColTallyArea"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIOutputColLiveDisp"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIOutputColColor"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIOutputColRawControl"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIOutputColRawExpression"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "SignalColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "SignalColOriginDevice"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "SignalColOriginIO"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "SourceColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "SourceColShort"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "SourceColLong"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "SourceColStyleA"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "SourceColStyleB"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "SourceColRedirect"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "SourceColPriority"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "InputDefColAlias"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "InputDefColDevice"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "InputDefColDeviceIO"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "DestColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DestColOutputDevice"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DestColOutputIO"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DestColStyle"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DestColStyleDesc"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DestColRawControl"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "DestColRawExpression"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "ResIOColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ResIOColShort"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ResIOColLong"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ResIOColStyleA"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ResIOColStyleB"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ResIOColInputType"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ResIOColRedirect"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "ResIOColPriority"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "TallyAreasListColName"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "MonitorWallColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "MonitorWallColStatus"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName, null, -1),      // Monitor Wall Layout table entries (no matching columns)
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName, null, -1),      // RCP Layout table entries (no matching columns)
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "RCPGroupColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPGroupColStyle"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPGroupColAssigned"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPGroupColComments"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "MacroDefColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "MacroDefColValue"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "MacroDefColComment"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName, null, -1),      // tally map tree entries (no matching columns)
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "TallyMapInputsColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TallyMapInputsColStyle"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TallyMapInputsColDesc"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TallyMapInputsColOutDevType"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TallyMapInputsColRawControl"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "TallyMapInputsColRawExpression"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "UMDStatusExpName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "UMDStatusExpStyleType"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "UMDStatusExpDefault"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "UMDStatusExpControlExp"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "UMDStatusExpTallyMapExp"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "UMDStatusExpDesc"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "UMDStatusExpComment"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "GPIStatusExpName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIStatusExpStyleType"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIStatusExpDefault"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIStatusExpControlExp"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIStatusExpTallyMapExp"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIStatusExpDesc"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIStatusExpTallyMapInputLbl"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "GPIStatusExpComment"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "RCPStatusExpName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPStatusExpStyleType"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPStatusExpDefault"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPStatusExpControlExp"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPStatusExpTallyMapExp"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPStatusExpDesc"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPStatusExpTallyMapInputLbl"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPStatusExpBtnLbl"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "RCPStatusExpComment"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "CrosspointColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CrosspointColDefault"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CrosspointColExpression"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CrosspointColTallyMapExp"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CrosspointColDesc"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "CrosspointColComment"),

                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[++i].nodeName,      "SubroutineColName"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "SubroutineColExpression"),
                            new NodeNameColumnStruct(this.tableNodeKeywordPairs[i].nodeName,        "SubroutineColComment")
                        };

            this.newCustomInterfaceButton_Click(this, null);     // initializes tree nodes and sets file name label
            this.UpdateFileName();
        }

        /// <summary>
        /// Appends a new table page whose tree starts as a copy of the last page, check states
        /// included, and wires it to the same collapse and change handling as page0Tree apart from
        /// the ResourceIOTable rule. LoadCustomInterface also calls it, with null event args, when
        /// a file names more pages than exist.
        /// </summary>
        private void AddNewTablePageButton_Click(object sender, EventArgs e)
        {
            // The local tabPage4 hides the designer field of the same name; the title numbers
            // pages from 1, so with one existing page this makes Page 2.
            TabPage tabPage4 = new TabPage("Table Columns - Page " + (_tablePages + 1).ToString());
            TreeView newTreeView = new TreeView();

            // pageList and the tab pages grow together, so pageList[k-1] stays the tree on tab k.
            this.pageList.Add(newTreeView);

            // 
            // tabPage4
            // 
            tabPage4.Padding = new System.Windows.Forms.Padding(3);
            tabPage4.UseVisualStyleBackColor = true;
            // Image 1 is the inactive close icon; SelectedIndexChanged switches it to 0 when this
            // tab is chosen.
            tabPage4.ImageIndex = 1;

            customInterfaceTabControl.TabPages.Add(tabPage4);      // get the ordering correct here! (end of the tab page list)
            tabPage4.Controls.Add(newTreeView);

            // The previous tree is pageList[_tablePages - 1] because the count has not been
            // incremented yet; the tree just added sits at index _tablePages.
            if (_tablePages >= 1)
                CloneTreeView(this.pageList[_tablePages - 1], newTreeView);     // by default the new tree should have whatever the last tree's configuration is
            else
                CloneTreeView(this.page0Tree, newTreeView);
            newTreeView.ExpandAll();

            // 
            // page N Tree
            //
            newTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            newTreeView.CheckBoxes = true;
            newTreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            newTreeView.Location = new System.Drawing.Point(3, 3);
            // Names are zero-based, so the second page's tree is named page1Tree.
            newTreeView.Name = "page" + _tablePages.ToString() + "Tree";
            newTreeView.ShowPlusMinus = false;
            // The ResourceIOTable rule in page0Tree_AfterCheck applies to the first page only.
            newTreeView.BeforeCollapse += newTreeView_BeforeCollapse;
            newTreeView.AfterCheck += newTreeView_AfterCheck;

            // Incremented last because the clone source and the tree name above use the old count.
            _tablePages++;
            _modified = true;
        }

        private void newTreeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;            // just keep the panels always opened!
        }

        /// <summary>
        /// Any check change on an added page marks the interface as modified, so NewCustomInterface
        /// will offer to save.
        /// </summary>
        private void newTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            _modified = true;
        }

        // recursive method to iterate a tree view...
        private void IterateTreeNodes(TreeNode originalNode, TreeNode rootNode, TreeView newTreeView)
        {
            // Copies each child of originalNode under rootNode, depth first, carrying Text, Tag,
            // Name and Checked but not NodeFont; Tag is the same object reference, not a copy.
            foreach (TreeNode n in originalNode.Nodes)
            {
                TreeNode node;
                node = new TreeNode(n.Text);
                node.Tag = n.Tag;
                node.Name = n.Name;
                node.Checked = n.Checked;

                // Inserts through SelectedNode, so the destination tree's selection is left on the
                // last parent visited.
                newTreeView.SelectedNode = rootNode;
                newTreeView.SelectedNode.Nodes.Add(node);

                IterateTreeNodes(n, node, newTreeView);
            }
        }

        // not really "cloning" since there's no system.clone() method...
        private void CloneTreeView(TreeView oldTreeView, TreeView newTreeView)
        {
            // Adds to newTreeView's node list without clearing it first; top-level group nodes
            // also keep their NodeFont, which is how the bold group headers carry over to a new
            // page.
            foreach (TreeNode n in oldTreeView.Nodes)
            {
                TreeNode node;
                node = new TreeNode(n.Text);
                node.Tag = n.Tag;
                node.Name = n.Name;
                node.Checked = n.Checked;
                node.NodeFont = n.NodeFont;

                newTreeView.Nodes.Add(node);

                IterateTreeNodes(n, node, newTreeView);
            }
        }

        /// <summary>
        /// Linear scan returning the file keyword for a node name, or null when none matches; every
        /// caller shows an error for a null result.
        /// </summary>
        private string GetOutputKeyword(string nodeName, NodeKeywordPair[] treeList)
        {
            foreach (NodeKeywordPair item in treeList)
            {
                if (item.nodeName == nodeName)
                    return item.outputKeyword;
            }

            return null;
        }

        /// <summary>
        /// Reverse lookup from a keyword read from the file to a node name; a null result makes
        /// LoadCustomInterface ignore the line.
        /// </summary>
        private string GetNodeName(string outputKeyword, NodeKeywordPair[] treeList)
        {
            foreach (NodeKeywordPair item in treeList)
            {
                if (item.outputKeyword == outputKeyword)
                    return item.nodeName;
            }

            return null;
        }

        /// <summary>
        /// Finds the column node that a hide_columns number refers to within one group; both group
        /// and index must match, because the same index occurs in many groups. Returns null when
        /// nothing matches, and the number is then skipped.
        /// </summary>
        private string GetNodeName(int columnIndex, string groupName, NodeNameColumnStruct[] treeList)
        {
            foreach (NodeNameColumnStruct item in treeList)
            {
                if (item.groupNodeName == groupName && item.columnIndex == columnIndex)
                    return item.customTreeNodeName;
            }

            return null;
        }

        // The internal TIC/TAC indices don't make sense to the inexperienced user
        // Use simple numbering scheme for visible indices that the user sees in the TabbedInterface panels...

        private int GetColumnIndex(string nodeName, NodeNameColumnStruct[] treeList)
        {
            // Searches all groups by column node name and returns the first entry's index; -1
            // means either no entry or an entry whose index was never set.
            foreach (NodeNameColumnStruct item in treeList)
            {
                if (item.customTreeNodeName == nodeName)
                    return item.columnIndex;
            }

            return -1;
        }

        /// <summary>
        /// Returns the first entry of a group, which SaveTableAndColumns uses to find the grid view
        /// for the whole group; groups with no entries, such as the per-device groups, give null.
        /// </summary>
        private NodeNameColumnStruct GetNodeNamePropertyFromGroupName(string groupName, NodeNameColumnStruct[] treeList)
        {
            foreach ( NodeNameColumnStruct item in treeList )
            {
                if (item.groupNodeName == groupName)
                    return item;
            }

            return null;
        }


        /// <summary>
        /// Writes the whole file in a fixed order; the header line must come first, because
        /// LoadCustomInterface rejects a file whose first section is anything else.
        /// </summary>
        private void SaveCustomInterface(StreamWriter writer)
        {
            // Write header line
            writer.WriteLine("[Tally Console Custom Interface]");
            writer.WriteLine("");

            SaveCustomInterfaceMenus(writer);
            SaveCustomInterfaceTabs(writer);

            SaveTableAndColumns(writer);
        }

        /// <summary>
        /// Writes one key=True or key=False line per menu leaf, group by group, with a blank line
        /// after each group; check states of the group nodes and of the Menu root are not written.
        /// A group or leaf that cannot be matched shows an error and is skipped, and the rest of
        /// the file is still written.
        /// </summary>
        private void SaveCustomInterfaceMenus(StreamWriter writer)
        {
            // Write Main Menu section
            writer.WriteLine("[menu]");
            foreach (string name in menuNodes)      // iterate top level menu nodes as saved and mapped in strings...
            {
                TreeNode menuNode = this.menuInterfaceTree.Nodes["Menu"].Nodes[name];
                if (menuNode != null)
                {
                    // iterate children of this node...
                    foreach (TreeNode child in menuNode.Nodes)
                    {
                        string outKey = GetOutputKeyword(child.Name, this.menuNodeKeywordPairs);
                        if (outKey != null)
                            writer.WriteLine(outKey + "=" + child.Checked.ToString());
                        else
                            MessageBox.Show("Could not find matching key.  Unrecognized tree node name: " + child.Name, "No matching key", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show("Could not find starting interface node " + name, "No matching node", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // extra space between sections
                writer.WriteLine("");
            }
        }

        /// <summary>
        /// Same pattern for the TabbedPages children; when TabbedPages is missing, the error is
        /// shown and the [tabs] section stays empty.
        /// </summary>
        private void SaveCustomInterfaceTabs(StreamWriter writer)
        {
            // Write tabs section
            writer.WriteLine("[tabs]");
            TreeNode tabNode = this.menuInterfaceTree.Nodes["TabbedPages"];
            if (tabNode != null)
            {
                // iterate children of this node...
                foreach (TreeNode child in tabNode.Nodes)
                {
                    string outKey = GetOutputKeyword(child.Name, this.tabPageNodeKeywordPairs);
                    if (outKey != null)
                        writer.WriteLine(outKey + "=" + child.Checked.ToString());
                    else
                        MessageBox.Show("Could not find matching key.  Unrecognized tree node name: " + child.Name, "No matching key", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show("Could not find starting Tabs node", "No matching node", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // extra space between sections
            writer.WriteLine("");
        }

        /// <summary>
        /// Writes one section per table group in tableNodeKeywordPairs order: first the page 1
        /// control flags, then one hide_columns line per table page in page order. Every page
        /// yields that line even when it hides nothing, because LoadCustomInterface counts these
        /// lines to tell which page a value belongs to. With two pages a section reads [sources],
        /// access_table, hide_in_tree, hide_dynamic_columns, then hide_columns for page 1 and again
        /// for page 2.
        /// </summary>
        private void SaveTableAndColumns(StreamWriter writer)
        {
            // Write table section separately, then go onto the Multiple Column Sections....
            foreach (NodeKeywordPair tableTree in this.tableNodeKeywordPairs)
            {
                for (int counter = 0; counter < _tablePages; counter++)
                {
                    // A page missing this group node gets an error message and no hide_columns
                    // line for that page.
                    TreeNode tableRootNode = this.pageList[counter].Nodes[tableTree.nodeName];
                    if (tableRootNode != null)
                    {
                        if (counter == 0)           // only write out "control flags" here for page 1 only!!!
                        {
                            // Turns the group node name back into its section name, for example
                            // SourceTable into sources.
                            string outKey = GetOutputKeyword(tableTree.nodeName, this.tableNodeKeywordPairs);
                            writer.WriteLine("[" + outKey + "]");
                            // The section name, not the node name, is compared here: [monitor wall
                            // layouts] and [rcp layouts] get only hide_in_tree, [layout
                            // information] only access_table, and every other group gets both.
                            // hide_in_tree is the inverse of the group check, so a checked group
                            // writes hide_in_tree=False.
                            if ((outKey == "monitor wall layouts") || (outKey == "rcp layouts"))
                                writer.WriteLine("hide_in_tree=" + (!tableRootNode.Checked).ToString());
                            else if (outKey == "layout information")            // special case: access is always given, but group can be hidden
                                writer.WriteLine("access_table=" + tableRootNode.Checked.ToString());
                            else
                            {
                                writer.WriteLine("access_table=" + tableRootNode.Checked.ToString());
                                writer.WriteLine("hide_in_tree=" + (!tableRootNode.Checked).ToString());
                            }
                        }
                        // write hide columns value(s)
                        string hideColCmd = "";
                        // Each column node is the port configuration panel, a dynamic-columns node
                        // or an ordinary column; only unchecked ordinary columns add to
                        // hideColCmd, and the two special kinds are written once, as flags, from
                        // page 1.
                        foreach (TreeNode columnNode in tableRootNode.Nodes)
                        {
                            // Only the comm port group has this node; a checked node is written as
                            // hide_port_config_panel=False, and the node never adds a column
                            // index.
                            if (columnNode.Name == "CommPortConfigPanel")
                            {
                                if (counter == 0)       // for page 1 only
                                    writer.WriteLine("hide_port_config_panel=" + (!columnNode.Checked).ToString());
                            }
                            else if ((columnNode.Name == "SourceColDynamic") ||
                                (columnNode.Name == "SignalColDynamic") ||
                                (columnNode.Name == "TallyDestColDynamic"))
                            {
                                if (counter == 0)       // for page 1 only
                                    writer.WriteLine("hide_dynamic_columns=" + (!columnNode.Checked).ToString());
                            }
                            else if (!columnNode.Checked)
                            {
                                int columnIndex = GetColumnIndex(columnNode.Name, this.tableColumnTree);
                                if (columnIndex < 0)
                                    MessageBox.Show("Could not find matching column index for node " + columnNode.Name + " in page " + (counter + 1).ToString(),
                                        "No matching node", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                else
                                {
                                    // Builds a comma list in tree order: unchecked columns with
                                    // indices 3 and then 5 give "3,5".
                                    if (hideColCmd.Length == 0)
                                        hideColCmd += columnIndex.ToString();
                                    else
                                        hideColCmd += ("," + columnIndex.ToString());
                                }
                            }
                        }
                        NodeNameColumnStruct nameStruct;
                        // Finds the group's grid view through its first tableColumnTree entry;
                        // groups with no entries skip the whole step.
                        nameStruct = GetNodeNamePropertyFromGroupName(tableTree.nodeName, this.tableColumnTree);
                        
                        // The following loop is what does mapping of internal TIC/TAC column indices to external DGV view indices
                        if (nameStruct != null)
                        {
                            if (nameStruct.tableGridView == null)       // only log error for items that should always have DGV column index mapping
                            {                                              
                                // Entries standing for groups without columns have a null name and
                                // so do not trigger the message.
                                if (!string.IsNullOrEmpty(nameStruct.customTreeNodeName))
                                    MessageBox.Show("No table grid view was assigned in DynamicGridViewColumnNames class for group name " + tableTree.nodeName, "No matching grid view", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                            {
                                // Every column that dgvColumnNames marks invisible for this
                                // group's grid view is added too, even when its node is checked,
                                // so its index is written alongside those from unchecked nodes.
                                foreach (DynamicGridViewColumnNames.GridViewColumnStruct grid in dgvColumnNames.ColumnNameList)
                                {
                                    if ((grid._gridView == nameStruct.tableGridView) && !grid._visible)
                                    {
                                        // Each match goes to the front of the list: starting from
                                        // "3,5", invisible grid columns 7 and then 8 give "7,3,5"
                                        // and then "8,7,3,5".
                                        if (string.IsNullOrEmpty(hideColCmd))
                                            hideColCmd = grid._column.Index.ToString();
                                        else
                                            hideColCmd = grid._column.Index.ToString() + "," + hideColCmd;
                                    }
                                }
                            }
                        }
                        // Written even when empty, as "hide_columns=", so the page count stays in
                        // step on load.
                        writer.WriteLine("hide_columns=" + hideColCmd);
                    }
                    else
                    {
                        MessageBox.Show("Could not find starting " + tableTree.nodeName + " node in page " + (counter + 1).ToString(), "No matching node", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Applies a saved file to the trees that NewCustomInterface has just reset. Returns false
        /// when a key line appears before the header section or when the first section is not the
        /// header, and true once the stream ends. Format errors from bool.Parse or Convert.ToInt32
        /// are thrown to the caller rather than handled here.
        /// </summary>
        private bool LoadCustomInterface(StreamReader reader)
        {
            string line;
            string firstString = "";      // the section name...
            string[] valueName;
            // Index of the table page the next hide_columns line belongs to; every section header
            // resets it to 0.
            int currentPage = 0;
            // Becomes true only at the header section and then stays true, so later sections need
            // not repeat it.
            bool fileVerified = false;

            while (!reader.EndOfStream)
            {
                line = reader.ReadLine();
                // Trimming lets indented headers and keys match.
                line = line.Trim();

                // determine which key we're in
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Strips the brackets: "[sources]" becomes "sources".
                    firstString = line.Substring(1, line.Length - 2);
                    if (firstString == "Tally Console Custom Interface")        // hard coded match (this is presently the only way to determine that the file is legit...)
                        fileVerified = true;
                    else if (!fileVerified)
                        return false;
                    currentPage = 0;
                }
                else if (line.Length > 0 && !(line[0] == ';'))               // not a comment => do something
                {
                    // A key line before any header means the file is not a custom interface file.
                    if (!fileVerified)
                        return false;

                    valueName = line.Split('=');           // test for at least one equals sign...
                    // Only lines with exactly one '=' are used; "a=b=c" splits into three parts
                    // and, like a line without '=', is ignored without a message.
                    if (valueName.Length == 2)
                    {
                        // firstString is the current section name; [menu] and [tabs] lines are
                        // keyed by item, while every other section is a table group whose lines
                        // are keyed by flag name.
                        if (firstString == "menu")
                        {
                            string nodeName = GetNodeName(valueName[0], this.menuNodeKeywordPairs);
                            if (nodeName != null)
                            {
                                // Searches the menu groups in menuNodes order and sets the node in
                                // the first group that contains it.
                                foreach (string prefix in menuNodes)
                                {
                                    if ( this.menuInterfaceTree.Nodes["Menu"].Nodes[prefix].Nodes[nodeName] != null)
                                    {
                                        this.menuInterfaceTree.Nodes["Menu"].Nodes[prefix].Nodes[nodeName].Checked = bool.Parse(valueName[1]);
                                        break;
                                    }
                                }
                            }
                        }
                        else if (firstString == "tabs")
                        {
                            string nodeName = GetNodeName(valueName[0], this.tabPageNodeKeywordPairs);
                            if (nodeName != null)
                                this.menuInterfaceTree.Nodes["TabbedPages"].Nodes[nodeName].Checked = bool.Parse(valueName[1]);
                        }
                        // Now, parse the table information only when "key" equals "hide_columns"
                        else if (valueName[0] == "hide_columns")
                        {
                            // create new tab page if required...
                            if (currentPage >= _tablePages)
                            {
                                // A page index beyond the existing pages creates that page. The
                                // new page copies the previous page's checks, so every node is
                                // checked again before this line's hidden columns are applied.
                                // AddNewTablePageButton_Click also sets _modified, which the open
                                // handler clears afterwards.
                                AddNewTablePageButton_Click(this, null);
                                SetNodeChecked(this.pageList[_tablePages - 1].Nodes, true);
                            }
                            // Check state of the column nodes
                            if (!string.IsNullOrEmpty(valueName[1]))
                            {
                                // Entries are trimmed before conversion, so "3, 5" works, while an
                                // empty entry from "3,,5" makes Convert.ToInt32 throw.
                                string[] columns = valueName[1].Split(',');
                                if (columns.Length >= 1)            // Hide command exists with value(s)...
                                {
                                    // The section name is turned back into the group node name,
                                    // for example sources into SourceTable.
                                    string nodeName = GetNodeName(firstString, this.tableNodeKeywordPairs);
                                    if (nodeName != null)
                                    {
                                        int[] columnList = new int[columns.Length];
                                        for (int colIndex = 0; colIndex < columns.Length; colIndex++)
                                        {
                                            columnList[colIndex] = Convert.ToInt32(columns[colIndex].Trim());
                                            TreeNode tableRootNode = this.pageList[currentPage].Nodes[nodeName];
                                            if (tableRootNode != null)
                                            {
                                                // Numbers with no matching column in this group, or
                                                // whose node is absent from this page, are skipped
                                                // without a message.
                                                string colNodeName = GetNodeName(columnList[colIndex], nodeName, this.tableColumnTree);
                                                if ((colNodeName != null) && (tableRootNode.Nodes[colNodeName] != null))
                                                {
                                                    tableRootNode.Nodes[colNodeName].Checked = false;
                                                }
                                            }
                                            else
                                            {
                                                MessageBox.Show("Unable to locate group name " + nodeName + " in page " + currentPage.ToString(), "Invalid NodeName", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            }
                                        }
                                    }
                                }
                            }
                            currentPage++;      // vital to increment current page here
                        }
                        else if (valueName[0] == "hide_port_config_panel")
                        {
                            // The value is inverted because the file stores "hide" and the tree
                            // stores "show"; it is applied to every page currently in pageList,
                            // and tableNodeKeywordPairs[1] is the comm port group.
                            if (!string.IsNullOrEmpty(valueName[1]))
                            {
                                foreach (TreeView targetTree in this.pageList)
                                    targetTree.Nodes[this.tableNodeKeywordPairs[1].nodeName].Nodes["CommPortConfigPanel"].Checked = !bool.Parse(valueName[1]);
                            }
                        }
                        else if (valueName[0] == "hide_dynamic_columns")
                        {
                            if (!string.IsNullOrEmpty(valueName[1]))
                            {
                                // Which dynamic-columns node is set depends on the group named by
                                // the section, not on the key.
                                string nodeName = GetNodeName(firstString, this.tableNodeKeywordPairs);
                                if (nodeName != null)
                                {
                                    foreach (TreeView targetTree in this.pageList)
                                    {
                                        if (nodeName == "InterconnectTable")
                                            targetTree.Nodes[nodeName].Nodes["SignalColDynamic"].Checked = !bool.Parse(valueName[1]);
                                        else if (nodeName == "SourceTable")
                                            targetTree.Nodes[nodeName].Nodes["SourceColDynamic"].Checked = !bool.Parse(valueName[1]);
                                        else if (nodeName == "TallyAreaTable")
                                            targetTree.Nodes[nodeName].Nodes["TallyDestColDynamic"].Checked = !bool.Parse(valueName[1]);
                                        else
                                            MessageBox.Show("Unrecognized group name " + nodeName + " used in conjunction with hide_dynamic_column", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                }
                            }
                        }
                        else if (valueName[0] == "access_table")
                        {
                            // this is mostly just informational but not strictly illegal anyway
                            if (!string.IsNullOrEmpty(valueName[1]))
                            {
                                // Applied to pageList[currentPage], which is page 1 as long as
                                // this line comes before the section's first hide_columns line,
                                // the order SaveTableAndColumns writes.
                                string nodeName = GetNodeName(firstString, this.tableNodeKeywordPairs);
                                if (nodeName != null)
                                {
                                    TreeNode tableRootNode = this.pageList[currentPage].Nodes[nodeName];
                                    if (tableRootNode != null)
                                    {
                                        tableRootNode.Checked = bool.Parse(valueName[1]);
                                    }
                                }
                            }
                        }
                        else if (valueName[0] == "hide_in_tree")
                        {
                            // Inverse of the group check, applied to the current page like
                            // access_table; when a section holds both lines, the later one decides
                            // the group's final check.
                            if (!string.IsNullOrEmpty(valueName[1]))
                            {
                                string nodeName = GetNodeName(firstString, this.tableNodeKeywordPairs);
                                if (nodeName != null)
                                {
                                    TreeNode tableRootNode = this.pageList[currentPage].Nodes[nodeName];
                                    if (tableRootNode != null)
                                    {
                                        tableRootNode.Checked = !bool.Parse(valueName[1]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A file that never reaches a header, such as an empty file or one with only blank and
            // ';' lines, still returns true here.
            return true;
        }

        /// <summary>
        /// Asks for a target path and writes the file; returns true only when the user confirmed
        /// the dialog and the write succeeded, which NewCustomInterface relies on before discarding
        /// the current state.
        /// </summary>
        private bool SaveCustomInterfaceFile()
        {
            SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();

            saveFileDialog.Filter = "Customized Interface Files (*.ini)|*.ini|All files (*.*)|*.*";
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.DefaultExt = "ini";
            saveFileDialog.AddExtension = true;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    StreamWriter writer = new StreamWriter(saveFileDialog.FileName);
                    SaveCustomInterface(writer);
                    writer.Close();
                    // These updates come only after the write completed, so a failed save leaves
                    // _modified, file and the Use button as they were.
                    _modified = false;
                    this.file = saveFileDialog.FileName;
                    UpdateFileName();
                    // Use is enabled only once file names a saved or loaded interface.
                    useCustomInterfaceButton.Enabled = true;
                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error while opening file for write!  Reason: " + ex.Message, "Open", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Trace.WriteException(ex, false);
                }
            }
            return false;
        }


        //------------------------------------------------------------------------------------------
        // Section with Events dealing with Opening and Saving the custom interface
        //

        private void saveCustomInterfaceButton_Click(object sender, EventArgs e)
        {
            this.SaveCustomInterfaceFile();
        }

        /// <summary>
        /// Resets to defaults first, offering to save unsaved changes, then loads the chosen file;
        /// if the user cancels the save prompt, the current state is kept and nothing is read.
        /// </summary>
        private void openCustomInterfaceButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.AutoUpgradeEnabled = true;
            openFileDialog.AddExtension = true;
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.DefaultExt = "ini";
            openFileDialog.Filter = "Customized Interface Files (*.ini)|*.ini|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)      // user pressed ok, need to override...
            {
                if (!this.NewCustomInterface())
                {
                    return;
                }

                try
                {
                    StreamReader reader = new StreamReader(openFileDialog.FileName);
                    // A false result is turned into an exception so that a rejected file and a
                    // parse error share the message and logging below.
                    if (!(this.LoadCustomInterface(reader)))
                    {
                        reader.Close();
                        throw new Exception("Not a valid custom interface file for the Tally System Console 3 application");
                    }
                    reader.Close();
                    this.file = openFileDialog.FileName;
                    UpdateFileName();
                    useCustomInterfaceButton.Enabled = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error while opening/parsing custom interface file!\nReason: " + ex.Message, "Open Custom Interface", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Trace.WriteException(ex, false);
                    useCustomInterfaceButton.Enabled = false;
                }

                // Cleared after success and failure alike, so that changes made by the load itself
                // do not trigger a save prompt.
                _modified = false;
            }
        }

        /// <summary>
        /// Checks every node on the selected tab only: tab 0 is menuInterfaceTree and tab k is
        /// pageList[k-1], so the second tab maps to page0Tree.
        /// </summary>
        private void AllVisibleButton_Click(object sender, EventArgs e)
        {
            if (customInterfaceTabControl.SelectedIndex == 0)      // menu for selecting individual items
            {
                // iterate all of the child checkboxes in each and every menu item, chomping "true" on...
                SetNodeChecked(menuInterfaceTree.Nodes["Menu"].Nodes, true);       // recursive (private) function iterating thru child nodes
                SetNodeChecked(menuInterfaceTree.Nodes["TabbedPages"].Nodes, true);
                // set for parents...
                menuInterfaceTree.Nodes["Menu"].Checked = true;
                menuInterfaceTree.Nodes["TabbedPages"].Checked = true;
            }
            else
            {
                // determine what list is required for this tab page....
                int selIndex = customInterfaceTabControl.SelectedIndex;
                TreeView treeView = (TreeView)pageList[selIndex - 1];
                SetNodeChecked(treeView.Nodes, true);
            }
        }

        /// <summary>
        /// Mirror of AllVisibleButton_Click with false; on page 1 the ResourceIOTable handler
        /// rechecks that group and shows its message.
        /// </summary>
        private void AllHiddenButton_Click(object sender, EventArgs e)
        {
            if (customInterfaceTabControl.SelectedIndex == 0)      // menu for selecting individual items
            {
                // iterate all of the child checkboxes in each and every menu item, chomping "false" on...
                SetNodeChecked(menuInterfaceTree.Nodes["Menu"].Nodes, false);       // recursive (private) function iterating thru child nodes
                SetNodeChecked(menuInterfaceTree.Nodes["TabbedPages"].Nodes, false);
                // set for parents...
                menuInterfaceTree.Nodes["Menu"].Checked = false;
                menuInterfaceTree.Nodes["TabbedPages"].Checked = false;
            }
            else
            {
                // determine what list is required for this tab page....
                int selIndex = customInterfaceTabControl.SelectedIndex;
                TreeView treeView = (TreeView)pageList[selIndex - 1];
                SetNodeChecked(treeView.Nodes, false);
            }
        }

        // code to be called recursively over every single child node
        private void SetNodeChecked(TreeNodeCollection nodeCollection, bool state)
        {
            // Depth first, children before their parent, so the parent is set last and ends at
            // state even if a child's AfterCheck handler changed it.
            foreach (TreeNode tn in nodeCollection)
            {
                SetNodeChecked(tn.Nodes, state);
                tn.Checked = state;
            }
        }

        // registered event method that does not allow any tree node to be "collapsed" - aka no +/- buttons
        private void menuInterfaceTree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;        // absolutely no collapsing here....
        }

        // registered event method that does not allow any tree node to be "collapsed" - aka no +/- buttons
        private void page0Tree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;        // absolutely no collapsing here....
        }

        /// <summary>
        /// Calls Close only when NewCustomInterface returns true, meaning unsaved changes were
        /// saved or discarded through its prompt; that call also resets the trees to all-checked
        /// first.
        /// </summary>
        private void OKCustomInterfaceButton_Click(object sender, EventArgs e)
        {
            if (this.NewCustomInterface())
                this.Close();
        }

        /// <summary>
        /// Unchecking ResourceIOTable on page 1 is undone at once; setting Checked inside the
        /// handler raises AfterCheck again with the node checked, which then just sets the modified
        /// flag. This also runs during All Hidden and when a loaded file unchecks that group.
        /// </summary>
        private void page0Tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if ((e.Node.Name == "ResourceIOTable") && (!e.Node.Checked))
            {
                e.Node.Checked = true;
                MessageBox.Show(e.Node.Text + " is mandatory and must remain checked", "Tally System Console 3", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            _modified = true;
        }

        /// <summary>
        /// Example: checking Copy also checks Edit; Edit has children, so the chain stops there and
        /// Menu is left as it was. Unchecking never changes a parent.
        /// </summary>
        private void menuInterfaceTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // a checked leaf also checks its parent
            if (e.Node.Checked && e.Node.Nodes.Count == 0 && e.Node.Parent != null)
            {
                e.Node.Parent.Checked = true;
            }

            _modified = true;
        }

        /// <summary>
        /// Renumbers table tabs from 1 after a removal: with three pages, closing the second
        /// renames the old third tab to Page 2. Tab 0 is the menu tab and is left alone.
        /// </summary>
        private void UpdateTableTabNames()
        {
            for (int i = 0; i < _tablePages; i++)
                customInterfaceTabControl.TabPages[i + 1].Text = "Table Columns - Page " + (i + 1).ToString();
        }

        private void UpdateFileName()
        {
            this.fileLabel.Text = "Current loaded interface file: ";
            if (string.IsNullOrEmpty(file))
                this.fileLabel.Text += "<none>";
            else
            {
                // Strip off the directory information because it's sometimes too long for the dialog...
                string filename = file;
                int fNameIndex = filename.LastIndexOf('\\');
                if (fNameIndex >= 0)
                    filename = filename.Substring(fNameIndex + 1);
                this.fileLabel.Text += filename;
            }
            if (string.IsNullOrEmpty(Config.CustomInterfaceFile))
            {
                this.interfaceOnStartup.Text = "<none>";
            }
            else
            {
                this.interfaceOnStartup.Text = Config.CustomInterfaceFile;
            }
        }

        /// <summary>
        /// Image 0 marks the chosen table tab and image 1 every other table tab; the menu tab has
        /// no image, and the loop starts at tab 1 so it is never touched. The note above the tabs
        /// switches between the menu wording and the column wording.
        /// </summary>
        private void customInterfaceTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nIndex = this.customInterfaceTabControl.SelectedIndex;
            if (customInterfaceTabControl.TabPages[nIndex].ImageIndex > -1)
                customInterfaceTabControl.TabPages[nIndex].ImageIndex = 0;      // "Selected" state
            for (int i = 0; i < _tablePages; i++)
            {
                if ((i + 1) != nIndex)
                    customInterfaceTabControl.TabPages[i + 1].ImageIndex = 1;   // "Unselected" state
            }

            if (nIndex == 0)        // menu items
                notesLabel.Text = "Mark the menu items / tab pages that you want visible with a checkmark";
            else
                notesLabel.Text = "Mark the table columns that you want visible with a checkmark";
        }

        /// <summary>
        /// Resets the dialog to a blank, fully visible interface with one table page and returns
        /// true, or returns false with nothing changed when the user cancels or a requested save
        /// does not complete. Open and OK both rely on that false to stop.
        /// </summary>
        private bool NewCustomInterface()
        {
            // Delete all children nodes notes and remove all nested pages (table tree view windows)....
            if (this._modified)
            {
                DialogResult answer = MessageBox.Show("Current customization was modified.  Do you wish to save this first?", "Save Customization", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Yes saves first, No discards the changes, and Cancel stops the reset.
                if (answer == System.Windows.Forms.DialogResult.Yes)
                {
                    if (!this.SaveCustomInterfaceFile())
                    {
                        MessageBox.Show("Customized interface was not saved", "Save Customization", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
                else if (answer == System.Windows.Forms.DialogResult.Cancel)
                {
                    return false;
                }
            }

            // Pages are removed from the end: with three pages, the first pass drops pageList[2]
            // and tab 3 and the second drops pageList[1] and tab 2, leaving page0Tree on tab 1.
            while (this._tablePages > 1)
            {
                _tablePages--;
                pageList.RemoveAt(_tablePages);     // must do this first
                // TabPages[_tablePages + 1] is the tab that showed the tree just removed from
                // pageList.
                customInterfaceTabControl.Controls.Remove(customInterfaceTabControl.TabPages[_tablePages + 1]);
            }
            UpdateTableTabNames();

            SetNodeChecked(menuInterfaceTree.Nodes["Menu"].Nodes, true);
            SetNodeChecked(menuInterfaceTree.Nodes["TabbedPages"].Nodes, true);
            menuInterfaceTree.Nodes["Menu"].Checked = true;
            menuInterfaceTree.Nodes["TabbedPages"].Checked = true;
            useCustomInterfaceButton.Enabled = false;
            // Only page 1 remains, so checking its nodes resets all table columns; the menu tree
            // was reset just above.
            SetNodeChecked(pageList[0].Nodes, true);

            customInterfaceTabControl.SelectedIndex = 0;
            _modified = false;      // all changed changes made here don't need saving...
            file = "";
            UpdateFileName();

            return true;
        }

        private void newCustomInterfaceButton_Click(object sender, EventArgs e)
        {
            NewCustomInterface();
        }

        /// <summary>
        /// Highlights the close icon of the selected table tab while the pointer is over it. The
        /// icon box is 14 pixels wide and ends 18 pixels before the tab's right edge: for a tab at
        /// X 100 with width 120 it spans X 188 to 202, at the tab's full height.
        /// </summary>
        private void customInterfaceTabControl_MouseMove(object sender, MouseEventArgs e)
        {
            int index = customInterfaceTabControl.SelectedIndex;
            if (customInterfaceTabControl.TabPages[index].ImageIndex > -1)
            {
                Rectangle rectangle = customInterfaceTabControl.GetTabRect(index);
                rectangle.X = rectangle.X + rectangle.Width - 14 - 14 - 4;
                rectangle.Width = 14;
                if (rectangle.Contains(e.Location))
                    customInterfaceTabControl.TabPages[index].ImageIndex = (int)CloseButtonStyle.HIGHLIGHTED;
                else
                    customInterfaceTabControl.TabPages[index].ImageIndex = (int)CloseButtonStyle.SELECTED;
            }
        }

        /// <summary>
        /// Puts back the normal selected icon when the pointer leaves the tab control.
        /// </summary>
        private void customInterfaceTabControl_MouseLeave(object sender, EventArgs e)
        {
            int index = customInterfaceTabControl.SelectedIndex;
            if (customInterfaceTabControl.TabPages[index].ImageIndex > -1)
            {
                customInterfaceTabControl.TabPages[index].ImageIndex = (int)CloseButtonStyle.SELECTED;
            }
        }

        /// <summary>
        /// Closes the selected table page when its close icon is clicked, unless it is the last
        /// page; the menu tab has ImageIndex -1 and so never reaches the removal.
        /// </summary>
        private void customInterfaceTabControl_MouseClick(object sender, MouseEventArgs e)
        {
            int index = customInterfaceTabControl.SelectedIndex;
            if (customInterfaceTabControl.TabPages[index].ImageIndex > -1)
            {
                Rectangle rectangle = customInterfaceTabControl.GetTabRect(index);
                rectangle.X = rectangle.X + rectangle.Width - 14 - 14 - 4;
                rectangle.Width = 14;
                // Uses the same icon rectangle as MouseMove, computed for the selected tab only.
                if (rectangle.Contains(e.Location) && this._tablePages > 1)     // cannot close only remaining table page
                {
                    _tablePages--;
                    customInterfaceTabControl.Controls.Remove(customInterfaceTabControl.TabPages[index]);
                    // Tab index and page index differ by one, so closing tab 2 removes
                    // pageList[1].
                    pageList.RemoveAt(index - 1);
                    UpdateTableTabNames();     // only happens after removal completion!
                    _modified = true;
                }
            }
        }

        private void customInterfaceTabControl_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Inserts an Inputs and an Outputs group node for each available resource device into
        /// page0Tree, directly after ResourceIOTable, and adds matching pairs to
        /// tableNodeKeywordPairs so that save and load treat them as table sections. These groups
        /// have no column nodes and no tableColumnTree entries, so their hide_columns lines are
        /// always empty and the grid view step is skipped for them.
        /// </summary>
        private void frmCustomInterface_Shown(object sender, EventArgs e)
        {
            TreeNode input, output;
            int devIndex = 0;
            string inputName, outputName;
            int tvInputIdx = page0Tree.Nodes["ResourceIOTable"].Index + 1;          // must insert after this node for lists order correctly...
            foreach (AvailableResourceDeviceInfo devInfo in frmTallySystem.availableResourceDevices.AvailabilityList)
            {
                devIndex++;
                // Node names are device1Inputs, device1Outputs, device2Inputs and so on, counted
                // in AvailabilityList order.
                inputName = "device" + devIndex.ToString() + "Inputs";
                input = page0Tree.Nodes.Insert(tvInputIdx, inputName, devInfo.AvailableDeviceName + " - Inputs");
                input.NodeFont = new Font("Microsoft Sans Serif", 8.0f, FontStyle.Bold);
                input.Checked = true;

                resourceDeviceList.Add(input);      // keeps references to RIO frame data called a:b:c:d to route to frmTallySystem.GetGridView(n) (if I have to)...
                outputName = "device" + devIndex.ToString() + "Outputs";
                output = page0Tree.Nodes.Insert(tvInputIdx + 1, outputName, devInfo.AvailableDeviceName + " - Outputs");
                output.NodeFont = new Font("Microsoft Sans Serif", 8.0f, FontStyle.Bold);
                output.Checked = true;

                resourceDeviceList.Add(output);     // keeps references to RIO frame data called a:b:c:d to route to frmTallySystem.GetGridView(n) (if I have to)...

                // now add this items to the key/value pairs
                NodeKeywordPair[] tempPairs = new NodeKeywordPair[this.tableNodeKeywordPairs.Length + 2];
                // Each pass copies the pairs into an array two entries longer, so device sections
                // follow all fixed sections in the saved file, in device order, under names like
                // "resource input items - device " plus the device name.
                this.tableNodeKeywordPairs.CopyTo(tempPairs, 0);
                tempPairs[tempPairs.Length - 2] = new NodeKeywordPair("resource input items - device " + devInfo.AvailableDeviceName, inputName);
                tempPairs[tempPairs.Length - 1] = new NodeKeywordPair("resource output items - device " + devInfo.AvailableDeviceName, outputName);
                this.tableNodeKeywordPairs = tempPairs;

                // Example: with ResourceIOTable at index 10, the first device's nodes land at 11
                // and 12 and the second device's at 13 and 14.
                tvInputIdx += 2;
            }
        }

        /// <summary>
        /// KeyPreview is on, so Escape closes the form from any control; unlike OK, this path calls
        /// Close without going through the unsaved-changes prompt.
        /// </summary>
        private void frmCustomInterface_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        /// <summary>
        /// Stores the full path of the last saved or loaded file as the startup interface only when
        /// the user answers Yes; the labels are refreshed either way.
        /// </summary>
        private void useCustomInterfaceButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Use this custom interface the next time the application is started?", "Use Custom Interface", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                Config.CustomInterfaceFile = this.file;
            UpdateFileName();
        }

        private void clearCustomInterfaceButton_Click(object sender, EventArgs e)
        {
            Config.CustomInterfaceFile = "";
            UpdateFileName();
        }

        ///////////////////////////////////////////////////
        // Visual Studio generated code...
        // 
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components, imageList1 among them, and is disposed
            // only when disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCustomInterface));
            TreeNode treeNode7 = new TreeNode("New");
            TreeNode treeNode8 = new TreeNode("Open");
            TreeNode treeNode9 = new TreeNode("Open Backup On TSI");
            TreeNode treeNode10 = new TreeNode("Open Downloaded Backup File");
            TreeNode treeNode11 = new TreeNode("Merge");
            TreeNode treeNode12 = new TreeNode("Merge As Read-Only");
            TreeNode treeNode13 = new TreeNode("Merge Libraries");
            TreeNode treeNode14 = new TreeNode("Import");
            TreeNode treeNode15 = new TreeNode("Save");
            TreeNode treeNode16 = new TreeNode("Save As");
            TreeNode treeNode17 = new TreeNode("Connect to TSI System(s)");
            TreeNode treeNode18 = new TreeNode("Update TSI Configuration");
            TreeNode treeNode19 = new TreeNode("Update Selected TSI Configuration");
            TreeNode treeNode20 = new TreeNode("Validate Configuration");
            TreeNode treeNode21 = new TreeNode("Properties");
            TreeNode treeNode22 = new TreeNode("Most Recently Used Files");
            TreeNode treeNode23 = new TreeNode("Exit");
            TreeNode treeNode24 = new TreeNode("File", new TreeNode[] {
            treeNode7,
            treeNode8,
            treeNode9,
            treeNode10,
            treeNode11,
            treeNode12,
            treeNode13,
            treeNode14,
            treeNode15,
            treeNode16,
            treeNode17,
            treeNode18,
            treeNode19,
            treeNode20,
            treeNode21,
            treeNode22,
            treeNode23});
            TreeNode treeNode25 = new TreeNode("Cell");
            TreeNode treeNode26 = new TreeNode("Copy");
            TreeNode treeNode27 = new TreeNode("Paste");
            TreeNode treeNode28 = new TreeNode("Remove Row");
            TreeNode treeNode29 = new TreeNode("Remove Column");
            TreeNode treeNode30 = new TreeNode("Select All");
            TreeNode treeNode31 = new TreeNode("Edit", new TreeNode[] {
            treeNode25,
            treeNode26,
            treeNode27,
            treeNode28,
            treeNode29,
            treeNode30});
            TreeNode treeNode32 = new TreeNode("Row");
            TreeNode treeNode33 = new TreeNode("Column");
            TreeNode treeNode34 = new TreeNode("Replicated Row");
            TreeNode treeNode35 = new TreeNode("Replicated Rows (n) Times");
            TreeNode treeNode36 = new TreeNode("Use Command Window");
            TreeNode treeNode37 = new TreeNode("Insert", new TreeNode[] {
            treeNode32,
            treeNode33,
            treeNode34,
            treeNode35,
            treeNode36});
            TreeNode treeNode38 = new TreeNode("Navigate to Left Control");
            TreeNode treeNode39 = new TreeNode("Navigate to Right Control");
            TreeNode treeNode40 = new TreeNode("Navigate to Upper Control");
            TreeNode treeNode41 = new TreeNode("Navigate to Lower Control");
            TreeNode treeNode42 = new TreeNode("View", new TreeNode[] {
            treeNode38,
            treeNode39,
            treeNode40,
            treeNode41});
            TreeNode treeNode43 = new TreeNode("UMD Direct Entry");
            TreeNode treeNode44 = new TreeNode("Clear TSI Backup Directory");
            TreeNode treeNode45 = new TreeNode("Backup Session to TSI");
            TreeNode treeNode46 = new TreeNode("Tools", new TreeNode[] {
            treeNode43,
            treeNode44,
            treeNode45});
            TreeNode treeNode47 = new TreeNode("Customize Interface");
            TreeNode treeNode48 = new TreeNode("Configuration");
            TreeNode treeNode49 = new TreeNode("Management", new TreeNode[] {
            treeNode47,
            treeNode48});
            TreeNode treeNode50 = new TreeNode("Tally System Console 3  Help");
            TreeNode treeNode51 = new TreeNode("Wizards");
            TreeNode treeNode52 = new TreeNode("TSI License Activation");
            TreeNode treeNode53 = new TreeNode("Help", new TreeNode[] {
            treeNode50,
            treeNode51,
            treeNode52});
            TreeNode treeNode54 = new TreeNode("Menu", new TreeNode[] {
            treeNode24,
            treeNode31,
            treeNode37,
            treeNode42,
            treeNode46,
            treeNode49,
            treeNode53});
            TreeNode treeNode55 = new TreeNode("Hardware");
            TreeNode treeNode56 = new TreeNode("UMDs");
            TreeNode treeNode57 = new TreeNode("GPIs");
            TreeNode treeNode58 = new TreeNode("I/O and Signals");
            TreeNode treeNode59 = new TreeNode("Plant Layout");
            TreeNode treeNode60 = new TreeNode("Tally Logic");
            TreeNode treeNode61 = new TreeNode("Tabbed Pages", new TreeNode[] {
            treeNode55,
            treeNode56,
            treeNode57,
            treeNode58,
            treeNode59,
            treeNode60});
            TreeNode treeNode62 = new TreeNode("Active");
            TreeNode treeNode63 = new TreeNode("Backup Config");
            TreeNode treeNode64 = new TreeNode("Name");
            TreeNode treeNode65 = new TreeNode("Interface #");
            TreeNode treeNode66 = new TreeNode("IP Address");
            TreeNode treeNode67 = new TreeNode("Network Name");
            TreeNode treeNode68 = new TreeNode("Tally System Interface Units", new TreeNode[] {
            treeNode62,
            treeNode63,
            treeNode64,
            treeNode65,
            treeNode66,
            treeNode67});
            TreeNode treeNode69 = new TreeNode("Device Name");
            TreeNode treeNode70 = new TreeNode("TSI Tally Controller Unit");
            TreeNode treeNode71 = new TreeNode("Type");
            TreeNode treeNode72 = new TreeNode("Level");
            TreeNode treeNode73 = new TreeNode("Protocol");
            TreeNode treeNode74 = new TreeNode("Port Name");
            TreeNode treeNode75 = new TreeNode("UMD Group Name (VIP)");
            TreeNode treeNode76 = new TreeNode("Address Block");
            TreeNode treeNode77 = new TreeNode("IP Address");
            TreeNode treeNode78 = new TreeNode("{ Port Configuration Panel }");
            TreeNode treeNode79 = new TreeNode("Comm Port Setup", new TreeNode[] {
            treeNode69,
            treeNode70,
            treeNode71,
            treeNode72,
            treeNode73,
            treeNode74,
            treeNode75,
            treeNode76,
            treeNode77,
            treeNode78});
            TreeNode treeNode80 = new TreeNode("Display Name");
            TreeNode treeNode81 = new TreeNode("Device Port");
            TreeNode treeNode82 = new TreeNode("ID/Serial #");
            TreeNode treeNode83 = new TreeNode("Section #");
            TreeNode treeNode84 = new TreeNode("Tally Area");
            TreeNode treeNode85 = new TreeNode("Monitoring Style");
            TreeNode treeNode86 = new TreeNode("Monitoring Description");
            TreeNode treeNode87 = new TreeNode("Text Override");
            TreeNode treeNode88 = new TreeNode("Live Display");
            TreeNode treeNode89 = new TreeNode("Raw Control");
            TreeNode treeNode90 = new TreeNode("Raw Expression");
            TreeNode treeNode91 = new TreeNode("Display Units", new TreeNode[] {
            treeNode80,
            treeNode81,
            treeNode82,
            treeNode83,
            treeNode84,
            treeNode85,
            treeNode86,
            treeNode87,
            treeNode88,
            treeNode89,
            treeNode90});
            TreeNode treeNode92 = new TreeNode("Device Name");
            TreeNode treeNode93 = new TreeNode("Device Port");
            TreeNode treeNode94 = new TreeNode("Type");
            TreeNode treeNode95 = new TreeNode("IP Address");
            TreeNode treeNode96 = new TreeNode("Serial #");
            TreeNode treeNode97 = new TreeNode("Size");
            TreeNode treeNode98 = new TreeNode("Address");
            TreeNode treeNode99 = new TreeNode("Parallel Interface Devices", new TreeNode[] {
            treeNode92,
            treeNode93,
            treeNode94,
            treeNode95,
            treeNode96,
            treeNode97,
            treeNode98});
            TreeNode treeNode100 = new TreeNode("GPI and RCP Inputs");
            TreeNode treeNode101 = new TreeNode("Send Virtual GPI Output");
            TreeNode treeNode102 = new TreeNode("Name");
            TreeNode treeNode103 = new TreeNode("Address");
            TreeNode treeNode104 = new TreeNode("Size");
            TreeNode treeNode105 = new TreeNode("Monitoring Style");
            TreeNode treeNode106 = new TreeNode("Monitoring Description");
            TreeNode treeNode107 = new TreeNode("Tally Area");
            TreeNode treeNode108 = new TreeNode("Live Display");
            TreeNode treeNode109 = new TreeNode("Raw Control");
            TreeNode treeNode110 = new TreeNode("Raw Expression");
            TreeNode treeNode111 = new TreeNode("Color");
            TreeNode treeNode112 = new TreeNode("GPI and RCP LED Outputs", new TreeNode[] {
            treeNode101,
            treeNode102,
            treeNode103,
            treeNode104,
            treeNode105,
            treeNode106,
            treeNode107,
            treeNode108,
            treeNode109,
            treeNode110,
            treeNode111});
            TreeNode treeNode113 = new TreeNode("Name");
            TreeNode treeNode114 = new TreeNode("Origin Device");
            TreeNode treeNode115 = new TreeNode("Origin IO");
            TreeNode treeNode116 = new TreeNode("{ Signal Input Columns }");
            TreeNode treeNode117 = new TreeNode("Signal Paths", new TreeNode[] {
            treeNode113,
            treeNode114,
            treeNode115,
            treeNode116});
            TreeNode treeNode118 = new TreeNode("Name");
            TreeNode treeNode119 = new TreeNode("Short Name");
            TreeNode treeNode120 = new TreeNode("Long Name");
            TreeNode treeNode121 = new TreeNode("Style A");
            TreeNode treeNode122 = new TreeNode("Style B");
            TreeNode treeNode123 = new TreeNode("Redirect");
            TreeNode treeNode124 = new TreeNode("Priority");
            TreeNode treeNode125 = new TreeNode("{ Source Input Columns }");
            TreeNode treeNode126 = new TreeNode("Sources", new TreeNode[] {
            treeNode118,
            treeNode119,
            treeNode120,
            treeNode121,
            treeNode122,
            treeNode123,
            treeNode124,
            treeNode125});
            TreeNode treeNode127 = new TreeNode("Alias");
            TreeNode treeNode128 = new TreeNode("Input Device");
            TreeNode treeNode129 = new TreeNode("Input Device IO");
            TreeNode treeNode130 = new TreeNode("Input Definitions", new TreeNode[] {
            treeNode127,
            treeNode128,
            treeNode129});
            TreeNode treeNode131 = new TreeNode("Name");
            TreeNode treeNode132 = new TreeNode("Output Device");
            TreeNode treeNode133 = new TreeNode("Output Device IO");
            TreeNode treeNode134 = new TreeNode("Control Style");
            TreeNode treeNode135 = new TreeNode("Control Style Description");
            TreeNode treeNode136 = new TreeNode("Raw Control");
            TreeNode treeNode137 = new TreeNode("Raw Expression");
            TreeNode treeNode138 = new TreeNode("Destination Definitions", new TreeNode[] {
            treeNode131,
            treeNode132,
            treeNode133,
            treeNode134,
            treeNode135,
            treeNode136,
            treeNode137});
            TreeNode treeNode139 = new TreeNode("I/O Name");
            TreeNode treeNode140 = new TreeNode("Short Name");
            TreeNode treeNode141 = new TreeNode("Long Name");
            TreeNode treeNode142 = new TreeNode("Style A");
            TreeNode treeNode143 = new TreeNode("Style B");
            TreeNode treeNode144 = new TreeNode("Input Type");
            TreeNode treeNode145 = new TreeNode("Redirect");
            TreeNode treeNode146 = new TreeNode("Priority");
            TreeNode treeNode147 = new TreeNode("Router/Switcher IO Names", new TreeNode[] {
            treeNode139,
            treeNode140,
            treeNode141,
            treeNode142,
            treeNode143,
            treeNode144,
            treeNode145,
            treeNode146});
            TreeNode treeNode148 = new TreeNode("Tally Areas");
            TreeNode treeNode149 = new TreeNode("Name");
            TreeNode treeNode150 = new TreeNode("Status");
            TreeNode treeNode151 = new TreeNode("Monitor Walls/RCP Layout Info", new TreeNode[] {
            treeNode149,
            treeNode150});
            TreeNode treeNode152 = new TreeNode("[Layouts] Monitor Wall");
            TreeNode treeNode153 = new TreeNode("[Layouts] Remote Control Panels");
            TreeNode treeNode154 = new TreeNode("Name");
            TreeNode treeNode155 = new TreeNode("Monitoring Style");
            TreeNode treeNode156 = new TreeNode("Assigned Macros");
            TreeNode treeNode157 = new TreeNode("Comments");
            TreeNode treeNode158 = new TreeNode("RCP Button Groups", new TreeNode[] {
            treeNode154,
            treeNode155,
            treeNode156,
            treeNode157});
            TreeNode treeNode159 = new TreeNode("Name");
            TreeNode treeNode160 = new TreeNode("Value");
            TreeNode treeNode161 = new TreeNode("Comment");
            TreeNode treeNode162 = new TreeNode("RCP Button Group Properties", new TreeNode[] {
            treeNode159,
            treeNode160,
            treeNode161});
            TreeNode treeNode163 = new TreeNode("[Layouts] Tally Maps");
            TreeNode treeNode164 = new TreeNode("Input Name");
            TreeNode treeNode165 = new TreeNode("Control Style");
            TreeNode treeNode166 = new TreeNode("Description");
            TreeNode treeNode167 = new TreeNode("Assigned Output Device Type");
            TreeNode treeNode168 = new TreeNode("Raw Control");
            TreeNode treeNode169 = new TreeNode("Raw Expression");
            TreeNode treeNode170 = new TreeNode("Tally Map Inputs", new TreeNode[] {
            treeNode164,
            treeNode165,
            treeNode166,
            treeNode167,
            treeNode168,
            treeNode169});
            TreeNode treeNode171 = new TreeNode("Style Name");
            TreeNode treeNode172 = new TreeNode("Style Type");
            TreeNode treeNode173 = new TreeNode("Default For");
            TreeNode treeNode174 = new TreeNode("Control Expression");
            TreeNode treeNode175 = new TreeNode("Tally Mapper Control Expression");
            TreeNode treeNode176 = new TreeNode("Description");
            TreeNode treeNode177 = new TreeNode("Comment");
            TreeNode treeNode178 = new TreeNode("UMD Control Expressions", new TreeNode[] {
            treeNode171,
            treeNode172,
            treeNode173,
            treeNode174,
            treeNode175,
            treeNode176,
            treeNode177});
            TreeNode treeNode179 = new TreeNode("Style Name");
            TreeNode treeNode180 = new TreeNode("Style Type");
            TreeNode treeNode181 = new TreeNode("Default For");
            TreeNode treeNode182 = new TreeNode("Control Expression");
            TreeNode treeNode183 = new TreeNode("Tally Mapper Control Expression");
            TreeNode treeNode184 = new TreeNode("Description");
            TreeNode treeNode185 = new TreeNode("Tally Mapper Input Label");
            TreeNode treeNode186 = new TreeNode("Comment");
            TreeNode treeNode187 = new TreeNode("GPI Control Expressions", new TreeNode[] {
            treeNode179,
            treeNode180,
            treeNode181,
            treeNode182,
            treeNode183,
            treeNode184,
            treeNode185,
            treeNode186});
            TreeNode treeNode188 = new TreeNode("Style Name");
            TreeNode treeNode189 = new TreeNode("Default For");
            TreeNode treeNode190 = new TreeNode("Style Type");
            TreeNode treeNode191 = new TreeNode("Control Expression");
            TreeNode treeNode192 = new TreeNode("Tally Mapper Control Expression");
            TreeNode treeNode193 = new TreeNode("Description");
            TreeNode treeNode194 = new TreeNode("Tally Mapper Input Label");
            TreeNode treeNode195 = new TreeNode("RCP Button Label");
            TreeNode treeNode196 = new TreeNode("Comment");
            TreeNode treeNode197 = new TreeNode("LED Control Expressions", new TreeNode[] {
            treeNode188,
            treeNode189,
            treeNode190,
            treeNode191,
            treeNode192,
            treeNode193,
            treeNode194,
            treeNode195,
            treeNode196});
            TreeNode treeNode198 = new TreeNode("Style Name");
            TreeNode treeNode199 = new TreeNode("Control Expression");
            TreeNode treeNode200 = new TreeNode("Tally Mapper Control Expression");
            TreeNode treeNode201 = new TreeNode("Description");
            TreeNode treeNode202 = new TreeNode("Comment");
            TreeNode treeNode203 = new TreeNode("Crosspoint Control Expressions", new TreeNode[] {
            treeNode198,
            treeNode199,
            treeNode200,
            treeNode201,
            treeNode202});
            TreeNode treeNode204 = new TreeNode("Name");
            TreeNode treeNode205 = new TreeNode("Control Expression");
            TreeNode treeNode206 = new TreeNode("Comment");
            TreeNode treeNode207 = new TreeNode("Subroutines", new TreeNode[] {
            treeNode204,
            treeNode205,
            treeNode206});
            this.OKCustomInterfaceButton = new System.Windows.Forms.Button();
            this.AddNewTablePageButton = new System.Windows.Forms.Button();
            this.openCustomInterfaceButton = new System.Windows.Forms.Button();
            this.saveCustomInterfaceButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.interfaceOnStartup = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.clearCustomInterfaceButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.startupLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.useCustomInterfaceButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.newCustomInterfaceButton = new System.Windows.Forms.Button();
            this.AllVisibleButton = new System.Windows.Forms.Button();
            this.AllHiddenButton = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.notesLabel = new System.Windows.Forms.Label();
            this.fileLabel = new System.Windows.Forms.Label();
            this.customInterfaceTabControl = new CSharpCustomTabControl.CustomTabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.menuInterfaceTree = new System.Windows.Forms.TreeView();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.page0Tree = new System.Windows.Forms.TreeView();
            this.groupBox1.SuspendLayout();
            this.customInterfaceTabControl.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.SuspendLayout();
            // 
            // "OK" button
            // 
            this.OKCustomInterfaceButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.OKCustomInterfaceButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.OKCustomInterfaceButton.Location = new System.Drawing.Point(185, 564);
            this.OKCustomInterfaceButton.Name = "OKCustomInterfaceButton";
            this.OKCustomInterfaceButton.Size = new System.Drawing.Size(73, 22);
            this.OKCustomInterfaceButton.TabIndex = 4;
            this.OKCustomInterfaceButton.Text = "&OK";
            this.OKCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.OKCustomInterfaceButton.Click += new System.EventHandler(this.OKCustomInterfaceButton_Click);
            // 
            // addNewPageButton
            // 
            this.AddNewTablePageButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddNewTablePageButton.Location = new System.Drawing.Point(174, 523);
            this.AddNewTablePageButton.Name = "AddNewTablePageButton";
            this.AddNewTablePageButton.Size = new System.Drawing.Size(128, 21);
            this.AddNewTablePageButton.TabIndex = 7;
            this.AddNewTablePageButton.Text = "&Add New Table Page";
            this.AddNewTablePageButton.UseVisualStyleBackColor = true;
            this.AddNewTablePageButton.Click += new System.EventHandler(this.AddNewTablePageButton_Click);
            // 
            // openCustomInterfaceButton
            // 
            this.openCustomInterfaceButton.Location = new System.Drawing.Point(7, 44);
            this.openCustomInterfaceButton.Name = "openCustomInterfaceButton";
            this.openCustomInterfaceButton.Size = new System.Drawing.Size(71, 24);
            this.openCustomInterfaceButton.TabIndex = 8;
            this.openCustomInterfaceButton.Text = "O&pen";
            this.openCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.openCustomInterfaceButton.Click += new System.EventHandler(this.openCustomInterfaceButton_Click);
            // 
            // saveCustomInterfaceButton
            // 
            this.saveCustomInterfaceButton.Location = new System.Drawing.Point(7, 69);
            this.saveCustomInterfaceButton.Name = "saveCustomInterfaceButton";
            this.saveCustomInterfaceButton.Size = new System.Drawing.Size(71, 24);
            this.saveCustomInterfaceButton.TabIndex = 9;
            this.saveCustomInterfaceButton.Text = "Save &As...";
            this.saveCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.saveCustomInterfaceButton.Click += new System.EventHandler(this.saveCustomInterfaceButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(84, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(139, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Open a custom interface file";
            // 
            // interfaceOnStartup
            // 
            this.interfaceOnStartup.AutoSize = true;
            this.interfaceOnStartup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.interfaceOnStartup.Location = new System.Drawing.Point(6, 123);
            this.interfaceOnStartup.Name = "interfaceOnStartup";
            this.interfaceOnStartup.Size = new System.Drawing.Size(32, 13);
            this.interfaceOnStartup.TabIndex = 11;
            this.interfaceOnStartup.Text = "label:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.clearCustomInterfaceButton);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.startupLabel);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.useCustomInterfaceButton);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.newCustomInterfaceButton);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.interfaceOnStartup);
            this.groupBox1.Controls.Add(this.openCustomInterfaceButton);
            this.groupBox1.Controls.Add(this.saveCustomInterfaceButton);
            this.groupBox1.Location = new System.Drawing.Point(18, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(408, 194);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Custom Interface File Management";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(84, 145);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(162, 13);
            this.label5.TabIndex = 21;
            this.label5.Text = "Clear custom interface on startup";
            // 
            // clearCustomInterfaceButton
            // 
            this.clearCustomInterfaceButton.Location = new System.Drawing.Point(7, 139);
            this.clearCustomInterfaceButton.Name = "clearCustomInterfaceButton";
            this.clearCustomInterfaceButton.Size = new System.Drawing.Size(71, 24);
            this.clearCustomInterfaceButton.TabIndex = 20;
            this.clearCustomInterfaceButton.Text = "&Clear";
            this.clearCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.clearCustomInterfaceButton.Click += new System.EventHandler(this.clearCustomInterfaceButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(84, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "Save custom interface to a file";
            // 
            // startupLabel
            // 
            this.startupLabel.AutoSize = true;
            this.startupLabel.BackColor = System.Drawing.Color.Transparent;
            this.startupLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.startupLabel.Location = new System.Drawing.Point(6, 110);
            this.startupLabel.Name = "startupLabel";
            this.startupLabel.Size = new System.Drawing.Size(169, 13);
            this.startupLabel.TabIndex = 18;
            this.startupLabel.Text = "Custom interface on startup:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(84, 170);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(248, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "Use loaded interface file on next application startup";
            // 
            // useCustomInterfaceButton
            // 
            this.useCustomInterfaceButton.Enabled = false;
            this.useCustomInterfaceButton.Location = new System.Drawing.Point(7, 164);
            this.useCustomInterfaceButton.Name = "useCustomInterfaceButton";
            this.useCustomInterfaceButton.Size = new System.Drawing.Size(71, 24);
            this.useCustomInterfaceButton.TabIndex = 14;
            this.useCustomInterfaceButton.Text = "&Use";
            this.useCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.useCustomInterfaceButton.Click += new System.EventHandler(this.useCustomInterfaceButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(84, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(142, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Create new custom interface";
            // 
            // newCustomInterfaceButton
            // 
            this.newCustomInterfaceButton.Location = new System.Drawing.Point(7, 19);
            this.newCustomInterfaceButton.Name = "newCustomInterfaceButton";
            this.newCustomInterfaceButton.Size = new System.Drawing.Size(71, 24);
            this.newCustomInterfaceButton.TabIndex = 12;
            this.newCustomInterfaceButton.Text = "&New";
            this.newCustomInterfaceButton.UseVisualStyleBackColor = true;
            this.newCustomInterfaceButton.Click += new System.EventHandler(this.newCustomInterfaceButton_Click);
            // 
            // AllVisibleButton
            // 
            this.AllVisibleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AllVisibleButton.Location = new System.Drawing.Point(18, 523);
            this.AllVisibleButton.Name = "AllVisibleButton";
            this.AllVisibleButton.Size = new System.Drawing.Size(75, 21);
            this.AllVisibleButton.TabIndex = 13;
            this.AllVisibleButton.Text = "All &Visible";
            this.AllVisibleButton.UseVisualStyleBackColor = true;
            this.AllVisibleButton.Click += new System.EventHandler(this.AllVisibleButton_Click);
            // 
            // AllHiddenButton
            // 
            this.AllHiddenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AllHiddenButton.Location = new System.Drawing.Point(96, 523);
            this.AllHiddenButton.Name = "AllHiddenButton";
            this.AllHiddenButton.Size = new System.Drawing.Size(75, 21);
            this.AllHiddenButton.TabIndex = 14;
            this.AllHiddenButton.Text = "All &Hidden";
            this.AllHiddenButton.UseVisualStyleBackColor = true;
            this.AllHiddenButton.Click += new System.EventHandler(this.AllHiddenButton_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "CloseIcon.bmp");
            this.imageList1.Images.SetKeyName(1, "CloseIcon-Inactive.bmp");
            this.imageList1.Images.SetKeyName(2, "CloseIcon-Selected.bmp");
            // 
            // notesLabel
            // 
            this.notesLabel.AutoSize = true;
            this.notesLabel.Location = new System.Drawing.Point(18, 240);
            this.notesLabel.Name = "notesLabel";
            this.notesLabel.Size = new System.Drawing.Size(349, 13);
            this.notesLabel.TabIndex = 16;
            this.notesLabel.Text = "Mark the menu items / tab pages that you want visible with a checkmark";
            // 
            // fileLabel
            // 
            this.fileLabel.AutoSize = true;
            this.fileLabel.BackColor = System.Drawing.Color.Transparent;
            this.fileLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fileLabel.Location = new System.Drawing.Point(18, 219);
            this.fileLabel.Name = "fileLabel";
            this.fileLabel.Size = new System.Drawing.Size(167, 13);
            this.fileLabel.TabIndex = 17;
            this.fileLabel.Text = "Current loaded inferface file:";
            // 
            // customInterfaceTabControl
            // 
            this.customInterfaceTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customInterfaceTabControl.Controls.Add(this.tabPage3);
            this.customInterfaceTabControl.Controls.Add(this.tabPage4);
            this.customInterfaceTabControl.ImageList = this.imageList1;
            this.customInterfaceTabControl.ItemSize = new System.Drawing.Size(0, 18);
            this.customInterfaceTabControl.Location = new System.Drawing.Point(14, 264);
            this.customInterfaceTabControl.Name = "customInterfaceTabControl";
            this.customInterfaceTabControl.Padding = new System.Drawing.Point(9, 0);
            this.customInterfaceTabControl.SelectedIndex = 0;
            this.customInterfaceTabControl.Size = new System.Drawing.Size(412, 257);
            this.customInterfaceTabControl.TabIndex = 15;
            this.customInterfaceTabControl.SelectedIndexChanged += new System.EventHandler(this.customInterfaceTabControl_SelectedIndexChanged);
            this.customInterfaceTabControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.customInterfaceTabControl_MouseClick);
            this.customInterfaceTabControl.MouseLeave += new System.EventHandler(this.customInterfaceTabControl_MouseLeave);
            this.customInterfaceTabControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.customInterfaceTabControl_MouseMove);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.menuInterfaceTree);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(404, 231);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "Menu / Interface";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // menuInterfaceTree
            // 
            this.menuInterfaceTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.menuInterfaceTree.CheckBoxes = true;
            this.menuInterfaceTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.menuInterfaceTree.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuInterfaceTree.Location = new System.Drawing.Point(3, 3);
            this.menuInterfaceTree.Margin = new System.Windows.Forms.Padding(0);
            this.menuInterfaceTree.Name = "menuInterfaceTree";
            treeNode7.Name = "NewMenu";
            treeNode7.Text = "New";
            treeNode8.Name = "OpenMenu";
            treeNode8.Text = "Open";
            treeNode9.Name = "OpenTSIBackupMenu";
            treeNode9.Text = "Open Backup On TSI";
            treeNode10.Name = "OpenLocalBackupMenu";
            treeNode10.Text = "Open Downloaded Backup File";
            treeNode11.Name = "MergeMenu";
            treeNode11.Text = "Merge";
            treeNode12.Name = "MergeReadOnlyMenu";
            treeNode12.Text = "Merge As Read-Only";
            treeNode13.Name = "MergeLibsMenu";
            treeNode13.Text = "Merge Libraries";
            treeNode14.Name = "ImportMenu";
            treeNode14.Text = "Import";
            treeNode15.Name = "SaveMenu";
            treeNode15.Text = "Save";
            treeNode16.Name = "SaveAsMenu";
            treeNode16.Text = "Save As";
            treeNode17.Name = "ConnectTSIMenu";
            treeNode17.Text = "Connect to TSI System(s)";
            treeNode18.Name = "UpdateTSIMenu";
            treeNode18.Text = "Update TSI Configuration";
            treeNode19.Name = "SelectedUpdateTSIMenu";
            treeNode19.Text = "Update Selected TSI Configuration";
            treeNode20.Name = "ValidateConfigMenu";
            treeNode20.Text = "Validate Configuration";
            treeNode21.Name = "PropertiesMenu";
            treeNode21.Text = "Properties";
            treeNode22.Name = "MRUMenu";
            treeNode22.Text = "Most Recently Used Files";
            treeNode23.Name = "ExitMenu";
            treeNode23.Text = "Exit";
            treeNode24.Name = "FileMenu";
            treeNode24.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode24.Text = "File";
            treeNode25.Name = "CurrentCellMenu";
            treeNode25.Text = "Cell";
            treeNode26.Name = "CopyMenu";
            treeNode26.Text = "Copy";
            treeNode27.Name = "PasteMenu";
            treeNode27.Text = "Paste";
            treeNode28.Name = "RemoveRowMenu";
            treeNode28.Text = "Remove Row";
            treeNode29.Name = "RemoveColumnMenu";
            treeNode29.Text = "Remove Column";
            treeNode30.Name = "SelectAllMenu";
            treeNode30.Text = "Select All";
            treeNode31.Name = "EditMenu";
            treeNode31.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode31.Text = "Edit";
            treeNode32.Name = "InsertRowMenu";
            treeNode32.Text = "Row";
            treeNode33.Name = "InsertColumnMenu";
            treeNode33.Text = "Column";
            treeNode34.Name = "ReplicatedRowMenu";
            treeNode34.Text = "Replicated Row";
            treeNode35.Name = "ReplicatedNRowsMenu";
            treeNode35.Text = "Replicated Rows (n) Times";
            treeNode36.Name = "CmdWindowMenu";
            treeNode36.Text = "Use Command Window";
            treeNode37.Name = "InsertMenu";
            treeNode37.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode37.Text = "Insert";
            treeNode38.Name = "NavLeftMenu";
            treeNode38.Text = "Navigate to Left Control";
            treeNode39.Name = "NavRightMenu";
            treeNode39.Text = "Navigate to Right Control";
            treeNode40.Name = "NavUpperMenu";
            treeNode40.Text = "Navigate to Upper Control";
            treeNode41.Name = "NavLowerMenu";
            treeNode41.Text = "Navigate to Lower Control";
            treeNode42.Name = "ViewMenu";
            treeNode42.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode42.Text = "View";
            treeNode43.Name = "UMDDirectEntryMenu";
            treeNode43.Text = "UMD Direct Entry";
            treeNode44.Name = "ClearTSIBackupDirectoryMenu";
            treeNode44.Text = "Clear TSI Backup Directory";
            treeNode45.Name = "BackupSessionMenu";
            treeNode45.Text = "Backup Session to TSI";
            treeNode46.Name = "ToolsMenu";
            treeNode46.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode46.Text = "Tools";
            treeNode47.Name = "CustomizeMenu";
            treeNode47.Text = "Customize Interface";
            treeNode48.Name = "ConfigMenu";
            treeNode48.Text = "Configuration";
            treeNode49.Name = "ManagementMenu";
            treeNode49.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode49.Text = "Management";
            treeNode50.Name = "Console2HelpMenu";
            treeNode50.Text = "Tally System Console 3 Help";
            treeNode51.Name = "WizardMenu";
            treeNode51.Text = "Wizards";
            treeNode52.Name = "LicenseActivationMenu";
            treeNode52.Text = "TSI License Activation";
            treeNode53.Name = "HelpMenu";
            treeNode53.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            treeNode53.Text = "Help";
            treeNode54.Name = "Menu";
            treeNode54.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode54.Text = "Menu";
            treeNode55.Name = "HardwareTab";
            treeNode55.Text = "Hardware";
            treeNode56.Name = "UMDTab";
            treeNode56.Text = "UMDs";
            treeNode57.Name = "GPITab";
            treeNode57.Text = "GPIs";
            treeNode58.Name = "SignalsTab";
            treeNode58.Text = "I/O and Signals";
            treeNode59.Name = "LayoutTab";
            treeNode59.Text = "Plant Layout";
            treeNode60.Name = "TallyLogicTab";
            treeNode60.Text = "Tally Logic";
            treeNode61.Name = "TabbedPages";
            treeNode61.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode61.Text = "Tabbed Pages";
            this.menuInterfaceTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode54,
            treeNode61});
            this.menuInterfaceTree.ShowPlusMinus = false;
            this.menuInterfaceTree.Size = new System.Drawing.Size(398, 225);
            this.menuInterfaceTree.TabIndex = 8;
            this.menuInterfaceTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.menuInterfaceTree_AfterCheck);
            this.menuInterfaceTree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.menuInterfaceTree_BeforeCollapse);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.page0Tree);
            this.tabPage4.ImageIndex = 1;
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(404, 231);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "Table Columns - Page 1";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // page0Tree
            // 
            this.page0Tree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.page0Tree.CheckBoxes = true;
            this.page0Tree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.page0Tree.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.page0Tree.Location = new System.Drawing.Point(3, 3);
            this.page0Tree.Name = "page0Tree";
            treeNode62.Name = "TSISystemColActive";
            treeNode62.Text = "Active";
            treeNode63.Name = "TSISystemColBackup";
            treeNode63.Text = "Backup Config";
            treeNode64.Name = "TSISystemColName";
            treeNode64.Text = "Name";
            treeNode65.Name = "TSISystemColInterfaceNum";
            treeNode65.Text = "Interface #";
            treeNode66.Name = "TSISystemColIPAddress";
            treeNode66.Text = "IP Address";
            treeNode67.Name = "TSISystemColNetworkName";
            treeNode67.Text = "Network Name";
            treeNode68.Name = "TSISystemTable";
            treeNode68.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode68.Text = "Tally System Interface Units";
            treeNode69.Name = "CommPortColName";
            treeNode69.Text = "Device Name";
            treeNode70.Name = "CommPortColTSI";
            treeNode70.Text = "TSI Tally Controller Unit";
            treeNode71.Name = "CommPortColType";
            treeNode71.Text = "Type";
            treeNode72.Name = "CommPortColLevel";
            treeNode72.Text = "Level";
            treeNode73.Name = "CommPortColProtocol";
            treeNode73.Text = "Protocol";
            treeNode74.Name = "CommPortColPortName";
            treeNode74.Text = "Port Name";
            treeNode75.Name = "CommPortColUMDGroupName";
            treeNode75.Text = "UMD Group Name (VIP)";
            treeNode76.Name = "CommPortColAddress";
            treeNode76.Text = "Address Block";
            treeNode77.Name = "CommPortColPrimaryIP";
            treeNode77.Text = "IP Address";
            treeNode78.Name = "CommPortConfigPanel";
            treeNode78.Text = "{ Port Configuration Panel }";
            treeNode79.Name = "CommPortTable";
            treeNode79.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode79.Text = "Comm Port Setup";
            treeNode80.Name = "DisplayColName";
            treeNode80.Text = "Display Name";
            treeNode81.Name = "DisplayColPort";
            treeNode81.Text = "Device Port";
            treeNode82.Name = "DisplayColSerial";
            treeNode82.Text = "ID/Serial #";
            treeNode83.Name = "DisplayColSection";
            treeNode83.Text = "Section #";
            treeNode84.Name = "DisplayColTallyArea";
            treeNode84.Text = "Tally Area";
            treeNode85.Name = "DisplayColMonitoringStyle";
            treeNode85.Text = "Monitoring Style";
            treeNode86.Name = "DisplayColMonitoringDesc";
            treeNode86.Text = "Monitoring Description";
            treeNode87.Name = "DisplayColTextOverride";
            treeNode87.Text = "Text Override";
            treeNode88.Name = "DisplayColLiveView";
            treeNode88.Text = "Live Display";
            treeNode89.Name = "DisplayColRawControl";
            treeNode89.Text = "Raw Control";
            treeNode90.Name = "DisplayColRawExpression";
            treeNode90.Text = "Raw Expression";
            treeNode91.Name = "DisplayUnitTable";
            treeNode91.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode91.Text = "Display Units";
            treeNode92.Name = "ParallelColName";
            treeNode92.Text = "Device Name";
            treeNode93.Name = "ParallelColPort";
            treeNode93.Text = "Device Port";
            treeNode94.Name = "ParallelColType";
            treeNode94.Text = "Type";
            treeNode95.Name = "ParallelColIPAddress";
            treeNode95.Text = "IP Address";
            treeNode96.Name = "ParallelColSerial";
            treeNode96.Text = "Serial #";
            treeNode97.Name = "ParallelColSize";
            treeNode97.Text = "Size";
            treeNode98.Name = "ParallelColAddress";
            treeNode98.Text = "Address";
            treeNode99.Name = "ParallelInterfaceTable";
            treeNode99.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode99.Text = "Parallel Interface Devices";
            treeNode100.Name = "GPIandRCPInputTable";
            treeNode100.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode100.Text = "GPI and RCP Inputs";
            treeNode101.Name = "GPIOutputColSendVirtual";
            treeNode101.Text = "Send Virtual GPI Output";
            treeNode102.Name = "GPIOutputColName";
            treeNode102.Text = "Name";
            treeNode103.Name = "GPIOutputColAddress";
            treeNode103.Text = "Address";
            treeNode104.Name = "GPIOutputColSize";
            treeNode104.Text = "Size";
            treeNode105.Name = "GPIOutputColMonitoringStyle";
            treeNode105.Text = "Monitoring Style";
            treeNode106.Name = "GPIOutputColMonitoringDesc";
            treeNode106.Text = "Monitoring Description";
            treeNode107.Name = "GPIOutputColTallyArea";
            treeNode107.Text = "Tally Area";
            treeNode108.Name = "GPIOutputColLiveDisp";
            treeNode108.Text = "Live Display";
            treeNode109.Name = "GPIOutputColRawControl";
            treeNode109.Text = "Raw Control";
            treeNode110.Name = "GPIOutputColRawExpression";
            treeNode110.Text = "Raw Expression";
            treeNode111.Name = "GPIOutputColColor";
            treeNode111.Text = "Color";
            treeNode112.Name = "GPIandRCPOutputTable";
            treeNode112.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode112.Text = "GPI and RCP LED Outputs";
            treeNode113.Name = "SignalColName";
            treeNode113.Text = "Name";
            treeNode114.Name = "SignalColOriginDevice";
            treeNode114.Text = "Origin Device";
            treeNode115.Name = "SignalColOriginIO";
            treeNode115.Text = "Origin IO";
            treeNode116.Name = "SignalColDynamic";
            treeNode116.Text = "{ Signal Input Columns }";
            treeNode117.Name = "InterconnectTable";
            treeNode117.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode117.Text = "Signal Paths";
            treeNode118.Name = "SourceColName";
            treeNode118.Text = "Name";
            treeNode119.Name = "SourceColShort";
            treeNode119.Text = "Short Name";
            treeNode120.Name = "SourceColLong";
            treeNode120.Text = "Long Name";
            treeNode121.Name = "SourceColStyleA";
            treeNode121.Text = "Style A";
            treeNode122.Name = "SourceColStyleB";
            treeNode122.Text = "Style B";
            treeNode123.Name = "SourceColRedirect";
            treeNode123.Text = "Redirect";
            treeNode124.Name = "SourceColPriority";
            treeNode124.Text = "Priority";
            treeNode125.Name = "SourceColDynamic";
            treeNode125.Text = "{ Source Input Columns }";
            treeNode126.Name = "SourceTable";
            treeNode126.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode126.Text = "Sources";
            treeNode127.Name = "InputDefColAlias";
            treeNode127.Text = "Alias";
            treeNode128.Name = "InputDefColDevice";
            treeNode128.Text = "Input Device";
            treeNode129.Name = "InputDefColDeviceIO";
            treeNode129.Text = "Input Device IO";
            treeNode130.Name = "InputDefinitionsTable";
            treeNode130.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode130.Text = "Input Definitions";
            treeNode131.Name = "DestColName";
            treeNode131.Text = "Name";
            treeNode132.Name = "DestColOutputDevice";
            treeNode132.Text = "Output Device";
            treeNode133.Name = "DestColOutputIO";
            treeNode133.Text = "Output Device IO";
            treeNode134.Name = "DestColStyle";
            treeNode134.Text = "Control Style";
            treeNode135.Name = "DestColStyleDesc";
            treeNode135.Text = "Control Style Description";
            treeNode136.Name = "DestColRawControl";
            treeNode136.Text = "Raw Control";
            treeNode137.Name = "DestColRawExpression";
            treeNode137.Text = "Raw Expression";
            treeNode138.Name = "DestinationTable";
            treeNode138.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode138.Text = "Destination Definitions";
            treeNode139.Name = "ResIOColName";
            treeNode139.Text = "I/O Name";
            treeNode140.Name = "ResIOColShort";
            treeNode140.Text = "Short Name";
            treeNode141.Name = "ResIOColLong";
            treeNode141.Text = "Long Name";
            treeNode142.Name = "ResIOColStyleA";
            treeNode142.Text = "Style A";
            treeNode143.Name = "ResIOColStyleB";
            treeNode143.Text = "Style B";
            treeNode144.Name = "ResIOColInputType";
            treeNode144.Text = "Input Type";
            treeNode145.Name = "ResIOColRedirect";
            treeNode145.Text = "Redirect";
            treeNode146.Name = "ResIOColPriority";
            treeNode146.Text = "Priority";
            treeNode147.Name = "ResourceIOTable";
            treeNode147.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode147.Text = "Router/Switcher IO Names";
            treeNode148.Name = "TallyAreasListTable";
            treeNode148.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode148.Text = "Tally Areas";
            treeNode149.Name = "MonitorWallColName";
            treeNode149.Text = "Name";
            treeNode150.Name = "MonitorWallColStatus";
            treeNode150.Text = "Status";
            treeNode151.Name = "LayoutTable";
            treeNode151.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode151.Text = "Monitor Walls/RCP Layout Info";
            treeNode152.Name = "MonitorWallLayouts";
            treeNode152.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode152.Text = "[Layouts] Monitor Wall";
            treeNode153.Name = "RCPLayouts";
            treeNode153.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode153.Text = "[Layouts] Remote Control Panels";
            treeNode154.Name = "RCPGroupColName";
            treeNode154.Text = "Name";
            treeNode155.Name = "RCPGroupColStyle";
            treeNode155.Text = "Monitoring Style";
            treeNode156.Name = "RCPGroupColAssigned";
            treeNode156.Text = "Assigned Macros";
            treeNode157.Name = "RCPGroupColComments";
            treeNode157.Text = "Comments";
            treeNode158.Name = "RCPButtonGroupTable";
            treeNode158.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode158.Text = "RCP Button Groups";
            treeNode159.Name = "MacroDefColName";
            treeNode159.Text = "Name";
            treeNode160.Name = "MacroDefColValue";
            treeNode160.Text = "Value";
            treeNode161.Name = "MacroDefColComment";
            treeNode161.Text = "Comment";
            treeNode162.Name = "RCPMacroTable";
            treeNode162.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode162.Text = "RCP Button Group Properties";
            treeNode163.Name = "TallyMapLayouts";
            treeNode163.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode163.Text = "[Layouts] Tally Maps";
            treeNode164.Name = "TallyMapInputsColName";
            treeNode164.Text = "Input Name";
            treeNode165.Name = "TallyMapInputsColStyle";
            treeNode165.Text = "Control Style";
            treeNode166.Name = "TallyMapInputsColDesc";
            treeNode166.Text = "Description";
            treeNode167.Name = "TallyMapInputsColOutDevType";
            treeNode167.Text = "Assigned Output Device Type";
            treeNode168.Name = "TallyMapInputsColRawControl";
            treeNode168.Text = "Raw Control";
            treeNode169.Name = "TallyMapInputsColRawExpression";
            treeNode169.Text = "Raw Expression";
            treeNode170.Name = "TallyMapInputsTable";
            treeNode170.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode170.Text = "Tally Map Inputs";
            treeNode171.Name = "UMDStatusExpName";
            treeNode171.Text = "Style Name";
            treeNode172.Name = "UMDStatusExpStyleType";
            treeNode172.Text = "Style Type";
            treeNode173.Name = "UMDStatusExpDefault";
            treeNode173.Text = "Default For";
            treeNode174.Name = "UMDStatusExpControlExp";
            treeNode174.Text = "Control Expression";
            treeNode175.Name = "UMDStatusExpTallyMapExp";
            treeNode175.Text = "Tally Mapper Control Expression";
            treeNode176.Name = "UMDStatusExpDesc";
            treeNode176.Text = "Description";
            treeNode177.Name = "UMDStatusExpComment";
            treeNode177.Text = "Comment";
            treeNode178.Name = "UMDStatusExpressionTable";
            treeNode178.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode178.Text = "UMD Control Expressions";
            treeNode179.Name = "GPIStatusExpName";
            treeNode179.Text = "Style Name";
            treeNode180.Name = "GPIStatusExpStyleType";
            treeNode180.Text = "Style Type";
            treeNode181.Name = "GPIStatusExpDefault";
            treeNode181.Text = "Default For";
            treeNode182.Name = "GPIStatusExpControlExp";
            treeNode182.Text = "Control Expression";
            treeNode183.Name = "GPIStatusExpTallyMapExp";
            treeNode183.Text = "Tally Mapper Control Expression";
            treeNode184.Name = "GPIStatusExpDesc";
            treeNode184.Text = "Description";
            treeNode185.Name = "GPIStatusExpTallyMapInputLbl";
            treeNode185.Text = "Tally Mapper Input Label";
            treeNode186.Name = "GPIStatusExpComment";
            treeNode186.Text = "Comment";
            treeNode187.Name = "GPIStatusExpressionTable";
            treeNode187.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode187.Text = "GPI Control Expressions";
            treeNode188.Name = "RCPStatusExpName";
            treeNode188.Text = "Style Name";
            treeNode189.Name = "RCPStatusExpDefault";
            treeNode189.Text = "Default For";
            treeNode190.Name = "RCPStatusExpStyleType";
            treeNode190.Text = "Style Type";
            treeNode191.Name = "RCPStatusExpControlExp";
            treeNode191.Text = "Control Expression";
            treeNode192.Name = "RCPStatusExpTallyMapExp";
            treeNode192.Text = "Tally Mapper Control Expression";
            treeNode193.Name = "RCPStatusExpDesc";
            treeNode193.Text = "Description";
            treeNode194.Name = "RCPStatusExpTallyMapInputLbl";
            treeNode194.Text = "Tally Mapper Input Label";
            treeNode195.Name = "RCPStatusExpBtnLbl";
            treeNode195.Text = "RCP Button Label";
            treeNode196.Name = "RCPStatusExpComment";
            treeNode196.Text = "Comment";
            treeNode197.Name = "RCPStatusExpressionTable";
            treeNode197.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode197.Text = "LED Control Expressions";
            treeNode198.Name = "CrosspointColName";
            treeNode198.Text = "Style Name";
            treeNode199.Name = "CrosspointColExpression";
            treeNode199.Text = "Control Expression";
            treeNode200.Name = "CrosspointColTallyMapExp";
            treeNode200.Text = "Tally Mapper Control Expression";
            treeNode201.Name = "CrosspointColDesc";
            treeNode201.Text = "Description";
            treeNode202.Name = "CrosspointColComment";
            treeNode202.Text = "Comment";
            treeNode203.Name = "CrosspointExpressionTable";
            treeNode203.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode203.Text = "Crosspoint Control Expressions";
            treeNode204.Name = "SubroutineColName";
            treeNode204.Text = "Name";
            treeNode205.Name = "SubroutineColExpression";
            treeNode205.Text = "Control Expression";
            treeNode206.Name = "SubroutineColComment";
            treeNode206.Text = "Comment";
            treeNode207.Name = "SubroutineTable";
            treeNode207.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            treeNode207.Text = "Subroutines";
            this.page0Tree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode68,
            treeNode79,
            treeNode91,
            treeNode99,
            treeNode100,
            treeNode112,
            treeNode117,
            treeNode126,
            treeNode130,
            treeNode138,
            treeNode147,
            treeNode148,
            treeNode151,
            treeNode152,
            treeNode153,
            treeNode158,
            treeNode162,
            treeNode163,
            treeNode170,
            treeNode178,
            treeNode187,
            treeNode197,
            treeNode203,
            treeNode207});
            this.page0Tree.ShowPlusMinus = false;
            this.page0Tree.Size = new System.Drawing.Size(398, 225);
            this.page0Tree.TabIndex = 7;
            this.page0Tree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.page0Tree_AfterCheck);
            this.page0Tree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.page0Tree_BeforeCollapse);
            // 
            // frmCustomInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(442, 598);
            this.Controls.Add(this.fileLabel);
            this.Controls.Add(this.notesLabel);
            this.Controls.Add(this.customInterfaceTabControl);
            this.Controls.Add(this.AllHiddenButton);
            this.Controls.Add(this.AllVisibleButton);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.AddNewTablePageButton);
            this.Controls.Add(this.OKCustomInterfaceButton);
            this.KeyPreview = true;
            this.Name = "frmCustomInterface";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Custom Interface Manager";
            this.Shown += new System.EventHandler(this.frmCustomInterface_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmCustomInterface_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.customInterfaceTabControl.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
