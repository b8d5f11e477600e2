/*
 * Defines the main console form's shared helpers and its startup sequence. Two methods turn
 * encoded dynamic column names into readable grid headers, and the binding-list helpers create
 * editable lists for the grids. Form1_Load then runs startup in a fixed order. It loads registry
 * settings first, then the configuration XML, because the configured folders decide where the
 * wizard, definition and function files are read from. Once those files are loaded, it wires
 * timers, restore events and grid callbacks, optionally syncs TSI settings, and reads command-line
 * switches. Last, it loads sessions (from the command line or the startup setting), applies the
 * TSI active flags and refreshes the menus and custom interface.
 */
using Newtonsoft.Json;
using Renci.SshNet;
using StackExchange.Redis;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
using TSIBackupManagerLib;
using static TallyConsoleApplication.FuncInstantiator;
using ErrorLogMode = TallyConsoleApplication.Utils.ErrorLogMode;
using StopWatchLockClass = TallyConsoleApplication.Utils.StopWatchLockClass;
using TimeoutException = System.TimeoutException;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The main form for the console application.
    /// </summary>
    public partial class frmTallySystem : Form
    {
        #region Variables

        /// <summary>
        /// A struct used to define the predefined tally types.
        /// </summary>
        public struct TallyTypePredefStruct
        {
            /// <summary>
            /// Index paired with the tally type name; the form fills it from the TallyTypeIndex
            /// constants when it builds the predefined list in Form1_Load.
            /// </summary>
            public readonly int TallyTypeIndex;

            /// <summary>
            /// The tally type name.
            /// </summary>
            public readonly string TallyTypeName;


            /// <summary>
            /// Constructor to initialize the necessary variables.
            /// </summary>
            /// <param name="tallyTypeName"></param>
            /// <param name="tallyTypeIndex"></param>
            public TallyTypePredefStruct(string tallyTypeName, int tallyTypeIndex)
            {
                // Both fields are readonly, so only this constructor sets them; a
                // default-constructed struct has a null name and index zero.
                TallyTypeName = tallyTypeName;
                TallyTypeIndex = tallyTypeIndex;
            }
        }

        #endregion Variables

        #region Controls

        /// <summary>
        /// Generic method for instantiating a BindingList
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="l"></param>
        private void InitializeBindingList<T>(ref SortableBindingList<T> l)
        {
            // The list is passed by ref so the caller's field is replaced by a new, empty
            // instance; nothing from the previous list carries over, and controls bound to the old
            // instance keep pointing at it until they are rebound.
            l = new SortableBindingList<T>();

            // Editing, adding and removing are all enabled so a bound grid can change, append and
            // delete rows.
            l.AllowEdit = true;
            l.AllowNew = true;
            l.AllowRemove = true;
        }

        /// <summary>
        /// Generic method for instantiating a BindingList
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="l"></param>
        private void InitializeBindingList<T>(ref BindingList<T> l)
        {
            // Same setup as the SortableBindingList overload, for a plain BindingList: the
            // caller's variable gets a fresh, fully editable list.
            l = new BindingList<T>();

            l.AllowEdit = true;
            l.AllowNew = true;
            l.AllowRemove = true;
        }

        /// <summary>
        /// Generic method for instantiating a Custom BindingList derived object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="l"></param>
        private void InitializeFilterBindingList<T>(ref FilterBindingList<T> l)
        {
            // Same setup again for FilterBindingList, replacing the caller's reference with a new
            // editable instance.
            l = new FilterBindingList<T>();

            l.AllowEdit = true;
            l.AllowNew = true;
            l.AllowRemove = true;
        }

        #endregion Controls

        #region General Functions

        /// <summary>
        /// The automated header text generated to display router/switcher inputs
        /// </summary>
        /// <param name="tgv">The DynamicTableGridView on which the column name is referenced</param>
        /// <param name="columnName">The original name of the column</param>
        /// <returns>The automated header text</returns>
        private string DynamicColumnHeaderTextIOSpec(DynamicTableGridView tgv, string columnName)
        {
            // These three locals are filled through ref by ReadDynamicColumnName and are only
            // meaningful when it returns true.
            int columnInstanceID = 0;
            int colIndex = 0;
            string displayName = "";

            // A column name that does not parse as a dynamic column with this grid's prefix falls
            // through and is returned unchanged.
            if (Utils.ReadDynamicColumnName(columnName, tgv.DynamicColumnPrefix, ref colIndex, ref columnInstanceID,
                    ref displayName))
            {
                string switcherName = "";
                string levelName1 = "";
                string levelName2 = "";

                // The display part is split into a switcher name and up to two level names; only
                // the first level is used when building the header below.
                if (Utils.ReadSwitcherRouterName(displayName, ref switcherName, ref levelName1, ref levelName2))
                {
                    // Builds the name that the next instance (instance ID + 1) of the same
                    // switcher/level column would have. For example, switcher "SW1" with level "A"
                    // gives a display part of "SW1[A]" under the next instance number.
                    string genColName =
                        Utils.MakeDynamicColumnName(tgv.DynamicColumnPrefix, colIndex, columnInstanceID + 1,
                            switcherName +
                            (levelName1 == "" ? "" : "[" + levelName1 + "]"));

                    // found becomes true when the grid already holds that next instance, meaning
                    // this column is one of several for the same switcher and level.
                    bool found = false;

                    // Linear search over the grid's dynamic columns, comparing full generated
                    // names; the loop stops at the first match.
                    foreach (DynamicColumnInfo v in tgv.dynamicColumnList)
                    {
                        if (v.Name == genColName)
                        {
                            found = true;
                            break;
                        }
                    }

                    // Header is assembled as switcher name, then an optional " Level x", then "
                    // Inputs".
                    string headerText = switcherName;

                    if (levelName1 != "")
                    {
                        headerText = headerText + " Level " + levelName1;
                    }

                    headerText = headerText + " Inputs";

                    // The instance number is appended when this is not the first instance, or when
                    // a second instance exists. Instance 0 alone gives "SW1 Level A Inputs";
                    // instance 0 with a sibling gives "SW1 Level A Inputs (1)"; instance 1 gives
                    // "(2)".
                    if ((columnInstanceID > 0) | found)
                    {
                        headerText = headerText + " (" + (columnInstanceID + 1) + ")";
                    }

                    return headerText;
                }
            }

            // Also reached when the display part is not a valid switcher/router name, so the raw
            // column name is shown.
            return columnName;
        }

        /// <summary>
        /// The automated header text generated to display tally areas.
        /// </summary>
        /// <param name="tgv">The DynamicTableGridView on which the column name is referenced</param>
        /// <param name="columnName">The original name of the column</param>
        /// <returns>The automated header text</returns>
        private string DynamicColumnHeaderTextTallyArea(DynamicTableGridView tgv, string columnName)
        {
            int columnInstanceID = 0;
            int colIndex = 0;
            string displayName = "";

            if (Utils.ReadDynamicColumnName(columnName, tgv.DynamicColumnPrefix, ref colIndex, ref columnInstanceID,
                    ref displayName))
            {
                // The header ignores the display name and numbers from one: instance 0 gives
                // "Destinations (1)", instance 2 gives "Destinations (3)".
                return "Destinations (" + (columnInstanceID + 1) + ")";
            }

            return columnName;
        }

        /// <summary>
        /// Getter for the grid view list.
        /// </summary>
        /// <returns>A DynamicTableGridView collection.</returns>
        public static DynamicTableGridView[] GetGridViewList()
        {
            // Returns the shared static array itself, so callers see, and can change, the same
            // grid view entries the form holds.
            return gridViewList;
        }

        #endregion

        #region Main Form Window Methods

        /// <summary>
        /// Actions when the form is initially made visible.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Form1_Load(object sender, System.EventArgs e)
        {
            // The window position is restored before anything else so the later sizing and dialog
            // centering use the final form geometry.
            RestoreWindowPosition();
            // mainFormControl must be set here because the command-line progress dialog below is
            // centred using its Height and Width.
            mainFormControl = this;
            tscTables.SetMainForm(this);
            // mergingCompleted records whether command-line files were queued; when it stays
            // false, the startup session setting is used instead.
            var mergingCompleted = false;
            // Collects +name/-name entries from the set_tsi_active switch; they are applied only
            // after a session has been loaded.
            var tempTSIActiveMergeList = new List<TSIActiveMergeEntry>();

            // Console splitter fills the client area minus a fixed 55-pixel band.
            splitContainerConsole.Height = ClientSize.Height - 55;

            //The configuration page settings include the path to the definition files,
            //so we need to read those definitions after loading that registry.
            LoadRegistrySettings();
            // Runs after the registry settings are read and before the configuration XML is
            // loaded.
            ProcessCleanup.Cleanup();

            // The configuration XML must be loaded before WizardsFolder and DefinitionsFolder are
            // read below.
            Config.LoadConfigurationXML();
            Config.OpenTempFolder(false);

            RefreshTitleHeader(this);


            //Define WIZ navigation
            wiz = new WizardNavigation();
            // Wizard navigation files are searched in the wizard folder and all its subfolders.
            var dir = new DirectoryInfo(Config.WizardsFolder);

            if (dir.Exists)
            {
                foreach (var file in dir.GetFiles("*.nav", SearchOption.AllDirectories))
                {
                    // With a three-character extension such as ".nav", GetFiles can also match
                    // longer extensions that begin with it (like ".navx"), so the name is checked
                    // again and those files are only traced.
                    if (!file.Name.EndsWith(".nav", StringComparison.OrdinalIgnoreCase))
                    {
                        Trace.TraceEvent("Searching for navigation files.  Ignoring: " + file.FullName);
                    }
                    else
                    {
                        Trace.TraceEvent("Loading wizard navigation file: " + file.FullName);
                        // Only a parse error is reported to the user; loading continues with the
                        // remaining files either way.
                        if (wiz.LoadNavigationDefinition(file.FullName) == LoadDefinitionResult.PARSE_ERROR)
                        {
                            MessageBox.Show("Error while parsing wizard navigation file " + file.Name, "Parse Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }

                //Sort the filenames that have been found
                var fileInfoList = from x in wiz.GetWizards() orderby x.wizardTitle select x;

                // Any exception while building the menu is logged, and the items not yet added are
                // skipped.
                try
                {
                    foreach (var navEntry in fileInfoList)
                    {
                        // Wizards whose HTML file cannot be resolved get no menu entry.
                        if (GetWizardFileInfo(navEntry.wizardHTMLFile) != null)
                        {
                            var tsi = new ToolStripMenuItem();

                            // The menu sorts by full title, but the text drops everything before
                            // the first '-' and joins the rest with spaces. For example,
                            // "01-Setup-Router" sorts by its prefix and is shown as "Setup
                            // Router".
                            string[] vals = navEntry.wizardTitle.Split('-');
                            if (vals.Length > 1)
                            {
                                string newTitle = " ";
                                tsi.Text = String.Join(newTitle, vals, 1, vals.Length - 1);
                            }
                            else
                            {
                                tsi.Text = navEntry.wizardTitle;
                            }

                            // The Tag carries the navigation entry so Wiz_Entry_Click can tell
                            // which wizard was chosen.
                            tsi.Tag = navEntry;
                            tsi.Click += new System.EventHandler(Wiz_Entry_Click);
                            wizardToolStripMenuItem.DropDownItems.Add(tsi);
                        }
                    }
                }
                catch(Exception ex)
                {
                    Trace.WriteException(ex, false);
                }
            }
            else
            {
                // Without a wizard folder the Wizard menu stays empty; startup continues.
                Trace.LogError("No wizard files found within " + Config.WizardsFolder);
            }


            //Suppress the 1:x lines hiding the tabs in design mode.
            NavigateToTable(TableType.NONE, null);

            // A fixed tab size of zero width and one pixel height hides the tab headers, so the
            // pages can only be switched from code such as NavigateToTable.
            resourceTableTab.SizeMode = TabSizeMode.Fixed;
            resourceTableTab.ItemSize = new Size(0, 1);

            resourceTableTab.Visible = true;
            
            // Both panels share the same top position, and only the port configuration panel is
            // visible at startup.
            MVPConfigurationPanel.Visible = false;
            portConfigurationPanel.Visible = true;
            MVPConfigurationPanel.Top = portConfigurationPanel.Top;


            //Load the RCP layout initially from the control, but thereafter it it
            //is changed.
            rcpLayoutControl = RCPLayoutWall;

            //Load the initial tally map into the tally map workspace
            tallyMapControl = tallyMapWall;

            //By default, data copy and paste from/to the main table do not use the internal
            //cut and paste.
            pasteOperationActive = false;

            //Initialize with the predefined tally types
            predefinedTallyTypes = new TallyTypePredefStruct[]
            {
                new TallyTypePredefStruct(Config.DefinedTallyTypePGM, TallyTypeIndex.PROGRAM_IDX),
                new TallyTypePredefStruct(Config.DefinedTallyTypePST, TallyTypeIndex.PRESET_IDX)
            };


            // Load resourceDeviceIOList
            rIO = new ResourceIO();

            // The folder and file name are joined by plain concatenation, so DefinitionsFolder
            // must already end with a path separator.
            Trace.TraceEvent("Loading " + Config.DefinitionsFolder + resourceIOListTemplateDefinition);
            // Only FILE_MISSING triggers the fallback to the application folder, which uses a
            // fixed file name; other results from the first attempt are not checked here.
            if (rIO.LoadXMLDefinition(Config.DefinitionsFolder + resourceIOListTemplateDefinition) ==
                LoadDefinitionResult.FILE_MISSING)
            {
                Trace.LogError("Could not locate definition file in " + Config.DefinitionsFolder +
                               ".  Falling back to application folder " + System.Windows.Forms.Application.StartupPath);
                Trace.LogError("Loading " + System.Windows.Forms.Application.StartupPath + "\\DeviceIOList.dev");
                if (rIO.LoadXMLDefinition(System.Windows.Forms.Application.StartupPath + "\\DeviceIOList.dev") ==
                    LoadDefinitionResult.FILE_MISSING)
                {
                    // When both locations are missing, the user only sees a message and startup
                    // continues.
                    MessageBox.Show("Unable to locate definition file: DeviceIOList.dev\n" +
                                    "Please make sure this file exists in " + Config.DefinitionsFolder, "Load Definitions",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }



            // Load resourceDevice template
            rd = new ResourceDeviceTemplate();

            // Same two-step lookup for the resource device template: the configured definitions
            // folder first, then ResourceDevices.dev in the application folder.
            Trace.TraceEvent("Loading " + Config.DefinitionsFolder + resourceDevTemplateDefinition);
            if (rd.LoadXMLDefinition(Config.DefinitionsFolder + resourceDevTemplateDefinition) ==
                LoadDefinitionResult.FILE_MISSING)
            {
                Trace.LogError("Could not locate definition file in " + Config.DefinitionsFolder +
                               ".  Falling back to application folder " + System.Windows.Forms.Application.StartupPath);
                Trace.LogError("Loading " + System.Windows.Forms.Application.StartupPath + "\\ResourceDevices.dev");
                if (rd.LoadXMLDefinition(System.Windows.Forms.Application.StartupPath + "\\ResourceDevices.dev") ==
                    LoadDefinitionResult.FILE_MISSING)
                {
                    // Unlike the other messages, this one asks the user to change the folder and
                    // restart, because the definitions folder is read only during startup.
                    MessageBox.Show("Unable to locate definition file: ResourceDevices.dev\n" +
                                    "Please change the Definitions Folder in the Configuration page to the correct location and restart the application.",
                        "Load Definitions", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // Load statusDevice template
            sd = new StatusDeviceTemplate();

            // Same two-step lookup for the status device template, falling back to
            // StatusDevices.dev in the application folder.
            Trace.TraceEvent("Loading " + Config.DefinitionsFolder + statusDevTemplateDefinition);
            if (sd.LoadXMLDefinition(Config.DefinitionsFolder + statusDevTemplateDefinition) ==
                LoadDefinitionResult.FILE_MISSING)
            {
                Trace.LogError("Could not locate definition file in " + Config.DefinitionsFolder +
                               ".  Falling back to application folder " + System.Windows.Forms.Application.StartupPath);
                Trace.LogError("Loading " + System.Windows.Forms.Application.StartupPath + "\\StatusDevices.dev");
                if (sd.LoadXMLDefinition(System.Windows.Forms.Application.StartupPath + "\\StatusDevices.dev") ==
                    LoadDefinitionResult.FILE_MISSING)
                {
                    MessageBox.Show("Unable to locate definition file: StatusDevices.dev\n" +
                                    "Please make sure this file exists in " + Config.DefinitionsFolder, "Load Definitions",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // Load external expression definitions
            LoadDefinitionResult definitionReadResult;

            // Unlike the templates above, the function definition result is kept in a variable so
            // a parse error can be reported after the fallback.
            Trace.TraceEvent("Loading Functions.def");
            // definitionReadResult always holds the result of the last attempt, from the primary
            // folder or the fallback.
            definitionReadResult = expressionDefinition.LoadDefinition(Config.DefinitionsFolder + functionsDefinition);
            if (definitionReadResult == LoadDefinitionResult.FILE_MISSING)
            {
                Trace.LogError("Could not locate function definition file in " + Config.DefinitionsFolder +
                               ".  Falling back to application folder " + System.Windows.Forms.Application.StartupPath);
                Trace.LogError("Loading " + System.Windows.Forms.Application.StartupPath + "\\Functions.def");
                definitionReadResult =
                    expressionDefinition.LoadDefinition(System.Windows.Forms.Application.StartupPath + "\\Functions.def");
                if (definitionReadResult == LoadDefinitionResult.FILE_MISSING)
                {
                    MessageBox.Show("Unable to locate definition file: Functions.def\n" + "Please make sure this file exists in " +
                                    Config.DefinitionsFolder, "Load Definitions", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            // A parse error from either location is reported. The function list is handed to the
            // function helper only when the file was found and parsed, so the helper stays empty
            // otherwise.
            if (definitionReadResult == LoadDefinitionResult.PARSE_ERROR)
            {
                MessageBox.Show("Parse error with definition file: Functions.def.  File may be corrupted.",
                    "Load Definitions", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (definitionReadResult != LoadDefinitionResult.FILE_MISSING)
            {
                //Load the legal functions/arguments into the function helper control.
                funcAssist.SetFuncList(expressionDefinition.GetFunctionDefinitionList());
            }




            // Both predefined tally types (program and preset) are added to the tally type table
            // by name only.
            for (int i = 0; i < predefinedTallyTypes.Length; i++)
            {
                TallyTypePredefStruct v = predefinedTallyTypes[i];
                Tables.Add(Tables.tallyTypeList, new TallyType(v.TallyTypeName));
            }

            // The menu-column check timer fires every 500 ms from now on.
            tmr_CheckMenuColumns.Elapsed += tmr_CheckMenuColumns_Elapsed;
            tmr_CheckMenuColumns.Interval = 500;
            tmr_CheckMenuColumns.Start();

            // The data-communication status timer is given a 1000 ms interval and its handler
            // here, but it is not started in this method.
            tmr_UpdateDataComStatusLbl.Elapsed += tmr_UpdateDataComStatusLbl_Elapsed;
            tmr_UpdateDataComStatusLbl.Interval = 1000;



            // Restore progress events are attached once at load, before any restore can be started
            // from the menus.
            restoreProcess.FailedFTPDownload += restore_FailedFTPDownload;
            restoreProcess.FailedRestore += restore_FailedRestore;
            restoreProcess.FinishedRestore += restore_FinishedRestore;


            //Add new links here
            portDeviceGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListAllPortNames });
            // Each grid registers the tree refresh delegates for the names it feeds; some register
            // several. For example, source rows refresh the source, signal and destination name
            // lists.
            TSIGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListTSINames });
            sourceGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListSourceNames
                                                                                                       , UpdateTreeListSignalNames
                                                                                                       , UpdateTreeListDestinationNames });
            inputDefnGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListInputDefinitionNames });
            destGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListDestinationNames });
            tallyAreasListGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTallyAreaTree });
            signalGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListSignalNames });
            ParallelDeviceGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListInterfaceDeviceNames });
            UMDGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListUMDNames });
            monitorWallGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListMonitorWalls
                                                                                                            , UpdateTreeListRCPLayouts
                                                                                                            , UpdateTreeListTallyMaps});
            GPIOutGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListGPIOutputNames });
            GPIInputDefinitionGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListGPIInputUnits });
            macroEditorGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListRCPButtonGroupProperties
                                                                                                            , UpdateTreeListRCPMacroDefinitionNames });
            deviceExpGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListStatusDeviceExpressions });
            outCtrlGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListOutputControlExpressions });
            globExpGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListExtendedGlobalExpressions });
            RCPButtonGroupsGridView.SetUpdatetreeListCallback(new DynamicTableGridView.UpdateTreeListDelegate[] { UpdateTreeListRCPButtonGroups
                                                                                                                , UpdateTreeListRCPButtonGroupProperties
                                                                                                                , UpdateTreeListRCPMacroDefinitionNames });


            // Grids with both callbacks get passive row validation plus cell-change logic; from
            // the TSI grid onward, only validation is registered.
            portDeviceGridView.SetRowOperationCallbackFunctions(portDeviceGridView_PassiveValidation, portDeviceGridView_CellChangeLogic);
            sourceGridView.SetRowOperationCallbackFunctions(sourceGridView_PassiveValidation, sourceGridView_CellChangeLogic);
            destGridView.SetRowOperationCallbackFunctions(destGridView_PassiveValidation, destGridView_CellChangeLogic);
            UMDGridView.SetRowOperationCallbackFunctions(UMDGridView_PassiveValidation, UMDGridView_CellChangeLogic);
            GPIOutGridView.SetRowOperationCallbackFunctions(GPIOutGridView_PassiveValidation, GPIOutGridView_CellChangeLogic);
            deviceExpGridView.SetRowOperationCallbackFunctions(DeviceExpGridView_PassiveValidation, DeviceExpGridView_CellChangeLogic);
            outCtrlGridView.SetRowOperationCallbackFunctions(OutputCtrlExpGridView_PassiveValidation, OutputCtrlGridView_CellChangeLogic);
            globExpGridView.SetRowOperationCallbackFunctions(GlobalExpGridView_PassiveValidation, GlobalExpGridView_CellChangeLogic);
            TSIGridView.SetRowOperationCallbackFunctions(TSIGridView_PassiveValidation);
            inputDefnGridView.SetRowOperationCallbackFunctions(InputDefnGridView_PassiveValidation);
            signalGridView.SetRowOperationCallbackFunctions(signalGridView_PassiveValidation);
            ParallelDeviceGridView.SetRowOperationCallbackFunctions(ParallelDeviceGridView_PassiveValidation, ParallelDeviceGridView_CellChangeLogic);
            monitorWallGridView.SetRowOperationCallbackFunctions(MonitorWallGridView_PassiveValidation);
            GPIInputDefinitionGridView.SetRowOperationCallbackFunctions(GPIInputDefnGridView_PassiveValidation);
            macroEditorGridView.SetRowOperationCallbackFunctions(RCPMacroDefnGridView_PassiveValidation);
            RCPButtonGroupsGridView.SetRowOperationCallbackFunctions(RCPButtonGroupsGridView_PassiveValidation);
            tallyMapInputsGridView.SetRowOperationCallbackFunctions(TallyMapInputsGridView_PassiveValidation);
            tallyAreasListGridView.SetRowOperationCallbackFunctions(TallyAreasListGridView_PassiveValidation);
            tallyAreaGridView.SetRowOperationCallbackFunctions(TallyAreaEntryGridView_PassiveValidation);


            // Forces the status strip to repaint with its current contents.
            statusStrip.Invalidate();

            Trace.TraceEvent("Tally System Console 3 application started");
            Trace.TraceEvent("Build date: 06-05-2019 (" + 4000 + ")");
            // Reading Handle makes WinForms create the control's window handle now. After a short
            // pause on the UI thread, a failure to create it is only logged.
            IntPtr handle = tscTables.Handle;
            Thread.Sleep(100);
            if (!tscTables.IsHandleCreated)
            {
                Utils.WriteErrorLog4(@"Handle creation failed", Utils.__FUNCTION__(), Utils.__LINE__());
            }
            
            // Do not check backup if Production files are not being distributed using Redis.
            if (Config._SendCFGToRedis) {

                // Runs only when production files are distributed through Redis. The TSI list file
                // is checked first, then the settings are loaded, their connections tested and the
                // settings updated from the current configuration.
                CheckAndEditTSIListFile();
                TSIOpenSettings.LoadTSISettings(ref TsiSettingsList, null);
                TestTsiConnections(TsiSettingsList, this);
                TSIOpenSettings.updateTSISettingsListWithCurrentConfigs(ref TsiSettingsList, this);
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                                            // Consider applying the 'await' operator to the result of the call.
                TSIOpenSettings.updateTSITemplateFiles(ref TsiSettingsList, this);
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            }
            
            //Check for command line switches
            
            //Check for session file on command line
            if (System.Environment.GetCommandLineArgs().Length > 1)
            {
                // Switches are stateful: each file captures the merge type and read-only flag in
                // force when it appears. For example, "-ro a.ses -rw b.ses" merges a read-only and
                // b read-write.
                var mergeList = new List<MergeSessionInfo>();
                MergeType lineSwitchMergeType = MergeType.ASK_USER;
                bool readOnly = false;

                //First argument is the program file itself
                for (int param = 1; param < System.Environment.GetCommandLineArgs().Length; param++)
                {
                    // The loop starts at index 1 because GetCommandLineArgs returns the program
                    // path at index 0.
                    string item = System.Environment.GetCommandLineArgs()[param];
                    Trace.TraceEvent("Command line: Found parameter '" + item + "'");

                    // Items of two characters or fewer skip switch parsing entirely, so "-x" is
                    // never treated as a switch.
                    if (item.Length > 2)
                    {
                        if (item[0] == '/' || item[0] == '-')
                        {
                            // The leading '/' or '-' is dropped and the rest is lower-cased, so
                            // "/MO" and "-mo" match the same switch.
                            string sItem = item.Substring(1).ToLower();

                            if (sItem == "mo")
                            {
                                // mo, ml and ma choose how later files merge (overwrite, leave,
                                // ask); each one applies only to files named after it.
                                lineSwitchMergeType = MergeType.OVERWRITE;
                                continue;
                            }

                            if (sItem == "ml")
                            {
                                lineSwitchMergeType = MergeType.LEAVE;
                                continue;
                            }

                            if (sItem == "ma")
                            {
                                lineSwitchMergeType = MergeType.ASK_USER;
                                continue;
                            }

                            if (sItem == "ns")
                            {
                                // The ns switch disables saving both in the menu and through the
                                // configuration flag.
                                saveToolStripMenuItem.Enabled = false;
                                Config.DisableSaveInMenu = true;
                                continue;
                            }

                            if (sItem.StartsWith("set_tsi_ip:"))
                            {
                                // sItem and item.Substring(1) have the same length, so the colon
                                // index from the lower-cased copy also fits the original. That
                                // keeps the TSI name's original case; for example
                                // "-set_tsi_ip:Studio,<ip>" gives name "Studio".
                                string val = item.Substring(1).Substring(sItem.IndexOf(':') + 1);
                                string[] vals = val.Split(',');

                                // At least two comma-separated parts are needed (name, IP); extra
                                // parts are ignored, and a bad name or address is only logged.
                                if (vals.Length >= 2)
                                {
                                    var tmpip = new IPAddress(vals[1]);

                                    if (string.IsNullOrEmpty(vals[0]) || !tmpip.IsValidAddress())
                                    {
                                        Trace.LogError(
                                            "'set_tsi_ip' command line switch contains invalid parameters");
                                        continue;
                                    }
                                    else
                                    {
                                        // The replacement name and IP are kept for later use; with
                                        // several valid set_tsi_ip switches, the last one wins.
                                        Config.ReplaceTSIIP = true;
                                        cmdLineReplaceTSIName = vals[0];
                                        cmdLineReplaceTSIIP = vals[1];
                                    }
                                }
                                else
                                {
                                    Trace.LogError("'set_tsi_ip' command line switch contains invalid parameters");
                                }

                                continue;
                            }

                            if (sItem.StartsWith("set_tsi_active:"))
                            {
                                // Each comma-separated entry must be '+' or '-' followed by a TSI
                                // name. For example, "+A,-B" marks A active and B inactive;
                                // shorter or unsigned entries are skipped without a log.
                                string val = item.Substring(1).Substring(sItem.IndexOf(':') + 1);
                                string[] vals = val.Split(',');

                                foreach (string v in vals)
                                {
                                    if (v.Length >= 2)
                                    {
                                        if (v[0] == '+' || v[0] == '-')
                                        {
                                            string tsiName = v.Substring(1);
                                            TSIActiveMergeEntry.TSIActiveStates state;

                                            if (v[0] == '+')
                                            {
                                                state = TSIActiveMergeEntry.TSIActiveStates.SET_ACTIVE;
                                            }
                                            else
                                            {
                                                state = TSIActiveMergeEntry.TSIActiveStates.SET_INACTIVE;
                                            }

                                            // Entries are only collected here; they are applied
                                            // after the session loads, when the TSI systems exist.
                                            tempTSIActiveMergeList.Add(new TSIActiveMergeEntry(tsiName, state));
                                        }
                                    }
                                }

                                continue;
                            }

                            // ro and rw switch the read-only flag for the files that follow.
                            if (sItem == "ro")
                            {
                                readOnly = true;
                                continue;
                            }

                            if (sItem == "rw")
                            {
                                readOnly = false;
                                continue;
                            }

                            // An absolute path on Linux starts with '/' too: an existing file is a file.
                            if (!File.Exists(item))
                            {
                                // An unknown switch that is not an existing file is logged and
                                // skipped. An existing file (such as an absolute path starting
                                // with '/') falls through to the extension check.
                                Trace.LogError("Unrecognized switch on the command line: " + item);
                                continue;
                            }
                        }
                    }


                    // The last '.' decides the extension; items with no dot, or whose only dot is
                    // the first character, are ignored without a message.
                    int pos = item.LastIndexOf('.');

                    //Is there an extension?
                    if (pos > 0)
                    {
                        // An .ini file is a custom interface file. The first one is kept and later
                        // ones are logged and ignored.
                        if (item.Substring(pos).ToLower() == ".ini")
                        {
                            if (string.IsNullOrEmpty(customInterfaceFile))
                            {
                                customInterfaceFile = item;
                            }
                            else
                            {
                                Trace.LogError(
                                    "A previous custom interface file has already been applied.  Ignoring parameter '" +
                                    item + "'");
                            }
                        }
                        else
                        {
                            // Any other extension is treated as a session file to merge, using the
                            // switch settings in force at this point.
                            var aSesInfo = new MergeSessionInfo(item, readOnly, lineSwitchMergeType);

                            mergeList.Add(aSesInfo);
                        }
                    }
                }


                if (mergeList.Count > 0)
                {
                    // The flag is set as soon as files are queued, so the startup session is
                    // skipped whatever the merge outcome.
                    mergingCompleted = true;

                    //User has passed one or more file names on the command line

                    //Show session progress form
                    ClearSessionData();
                    // The progress dialog is positioned from the main form's size so it appears
                    // centred over it.
                    sessionLoadForm = new frmSessionLoadProgress();
                    sessionLoadForm.Top = (mainFormControl.Height - sessionLoadForm.Height) / 2;
                    sessionLoadForm.Left = (mainFormControl.Width - sessionLoadForm.Width) / 2;

                    //Launch asynchronous procedure (waits for dialog show to complete)
                    ThreadPool.QueueUserWorkItem(MergeMultipleSessionsCmdLine, mergeList);

                    // ShowDialog blocks Load until the dialog closes, while the queued work item
                    // merges the sessions on a thread-pool thread; the reference is cleared
                    // afterwards.
                    sessionLoadForm.ShowDialog();
                    sessionLoadForm = null;
                }
            }


            // After any command-line loading, the session is marked unmodified.
            SetModifiedSession(false, false);


            //No command line on startup
            if (!mergingCompleted)
            {
                // Debug trace of the startup TSI name and startup session file before the autoload
                // attempt.
                Utils.WriteDebugOutput07(
                    Utils.__FUNCTION__() + " " + Utils.__LINE__() + " " +
                    Config.StartupSessionTsiName + " " + Config.GetStartupSessionFile());


                //No sessions passed on command line, use autoload setting
                if (!SetupSession(Config.GetStartupSessionFile(true)))
                {
                    // When the startup session cannot be set up, the form falls back to an empty
                    // session: data is cleared, libraries are loaded and the title shows "<New
                    // Unsaved Session>".
                    Utils.WriteDebugOutput07(Utils.__LINE__());
                    //Nothing to load on startup, so clear all session data and reset to a new session
                    ClearSessionData();

                    LoadLibraries();
                    SetActiveSession("<New Unsaved Session>", "");

                    UpdateConnectionMenu();
                }
            }


            if (tempTSIActiveMergeList.Count > 0)
            {
                //Apply the active settings passed on the command line
                foreach (TSIActiveMergeEntry v in tempTSIActiveMergeList)
                {
                    // TSI names not found in the loaded session are skipped without a message.
                    TSISystem sw = TSISystemList.GetTSISystem(v.TSIName);

                    if (sw != null)
                    {
                        // The stored state is read back through GetActiveSetting, and the Active
                        // flag is set from whether it is SET_ACTIVE.
                        if (TSIActiveMergeEntry.GetActiveSetting(v.ActiveSetting) == TSIActiveMergeEntry.TSIActiveStates.SET_ACTIVE)
                        {
                            sw.Active = true;
                        }
                        else
                        {
                            sw.Active = false;
                        }
                    }
                }
            }

            // The title is refreshed again now that the active session is known; the extra string
            // records the caller for tracing.
            RefreshTitleHeader(this, string.Format("RefreshTitleHeader called from {0} {1} ",
                Utils.__FUNCTION__(),
                Utils.__LINE__()));

            // The recent-file menu is rebuilt once session loading is done.
            RefreshMRUItemsInMenu();


            //Monitor Wall Layout control needs to know where the size info destination should be.
            monitorWallToolStripControl.SetParentMonitorWallControl(monitorWallControl);

            //RCP Layout control needs to know where the size info destination should be.
            RCPLayoutEditorToolStripControl.SetParentMonitorWallControl(rcpLayoutControl);

            //Tally Map Layout control needs to know where the size info destination should be.
            this.GetTallyMapLayoutEditorControlStrip().SetParentMonitorWallControl(tallyMapControl);

            // Updates the backup-to-TSI menu entry.
            ShowBackupSessionToTSIToolStripMenuItem();

            // The custom interface file named on the command line, else the one chosen for start-up.
            ApplyCustomInterface(String.IsNullOrEmpty(customInterfaceFile) ? Config.CustomInterfaceFile : customInterfaceFile);
        }

        #endregion
    }
}
