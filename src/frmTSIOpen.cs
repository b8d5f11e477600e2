/*
 * Runs the dialog that keeps the list of TSI units known to the console and manages the
 * configuration files stored on the selected one. Both constructors share CommonInit, which builds
 * the controls, restores the basic or advanced layout from the registry and copies three Config
 * options into the checkboxes, then load the shared frmTallySystem.TsiSettingsList into the left
 * tree. Picking a TSI stores its name in the registry and, in live mode, reads its current
 * configuration through Redis and lists its remote directory into the right tree. Each file action
 * runs over SSH against the TSI's valid IP addresses, then refills the file view and calls
 * RemoteFilesInterface.CheckTSIConfigs. Making a file current writes a local tsiroot copy (a
 * ":reboot" or ":continue" line followed by config names) and uploads it, while the static members
 * TsiToReboot and TsiToLoad pass pending work to frmTallySystem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TallyConsoleApplication.SSH_handler;

namespace TallyConsoleApplication
{
    public partial class frmTSIOpen : Form
    {
        /// <summary>
        /// SSH helper created in CommonInit; its directory listing, rename, delete, copy and upload
        /// methods back every remote file action here.
        /// </summary>
        private TsiSSH RemoteInterface;
        /// <summary>
        /// Built by both constructors after CommonInit; handles whole-configuration upload,
        /// download and open, and re-checks a TSI's configurations after each change.
        /// </summary>
        private frmTsiRemoteFiles RemoteFilesInterface;
        /// <summary>
        /// Only the live constructor assigns this, so the other constructor hands frmTsiRemoteFiles
        /// the field's default null.
        /// </summary>
        private dlgInitializeSessionLoad dlgLoadSession;
        frmTallySystem TallySystem;
        /// <summary>
        /// Cached name stored under the registry key "TSIOpenSelectedTSI"; StoredSelectedTSIName
        /// loads it on demand, and PopulateTSIView uses it to reselect that TSI.
        /// </summary>
        private string SelectedTSIName;
        /// <summary>
        /// True until the first AfterSelect on the TSI list; that event does not write the
        /// registry, so rebuilding the list at load does not overwrite the stored choice.
        /// </summary>
        private bool firstNodeSelection;
        /// <summary>
        /// Gates the file view, the download button and the file action buttons, which stay off
        /// when this is false.
        /// </summary>
        private bool Live; // false if the dialog box is launched without knowing it is coming from a Live redis system.
        /// <summary>
        /// Set by SetCurrentConfig(TSI) when Make Current changes a TSI's current entry; the Done
        /// handler reads it to decide on a download, then clears it.
        /// </summary>
        private bool currentConfigChanged;
        /// <summary>
        /// Captured before InitializeComponent sets the caption, so it can be empty here;
        /// SetCurrentConfig re-reads this.Text in that case before adding the "* " prefix.
        /// </summary>
        private string titleText;
        /// <summary>
        /// Set to true after each change made to remote files.
        /// </summary>
        bool Modified { get; set; }
        /// <summary>
        /// Non-live constructor: Live is false, so the file view and every remote file action stay
        /// disabled and only the TSI list can be edited.
        /// </summary>
        public frmTSIOpen(frmTallySystem system, bool LoadTSIList = true, bool SaveRemoteConfig = false )
        {
            Live = false;
            CommonInit();
            TallySystem = system;

            // The parent is pinned on top only when KeepDialogBoxesOnTop is off and this form is
            // itself TopMost; with the option on the parent is never raised over this dialog.
            system.TopMost = !Config.KeepDialogBoxesOnTop && TopMost;

            RemoteFilesInterface = new frmTsiRemoteFiles(system, dlgLoadSession);
            // A button whose DialogResult is OK closes a modal form when clicked; with auto-select
            // on it is None, so the dialog stays open after an upload. The checkbox handler keeps
            // this in step later.
            frmTsiLoadUpload_Button.DialogResult = Config.TSIConfigAutoSelect ? DialogResult.None : DialogResult.OK;
            frmTsiLoadUpload_Button.Enabled = false;
            // The stored name must be known before LoadTSISettings, because PopulateTSIView
            // selects the node that matches it.
            SelectedTSIName = RetrieveSelectedTSI();
            if (LoadTSIList) LoadTSISettings(system);

        }
        /// <summary>
        /// Live constructor: the session loader is stored before frmTsiRemoteFiles is built from
        /// it, and the parent saves its remote session before any controls exist.
        /// </summary>
        public frmTSIOpen(frmTallySystem system, dlgInitializeSessionLoad load)
        {
            Live = true;
            dlgLoadSession = load;
            TallySystem = system;

            system.TopMost = !Config.KeepDialogBoxesOnTop && TopMost;

            TallySystem.SaveRemoteSession();

            CommonInit();

            RemoteFilesInterface = new frmTsiRemoteFiles(system, dlgLoadSession);
            frmTsiLoadUpload_Button.Enabled = false;
            LoadTSISettings(system);
        }

        /// <summary>
        /// Steps run in a fixed order: fields are reset, the title is captured, InitializeComponent
        /// creates the controls, and only then can RetrieveProperty read their positions and set
        /// the expand button text. Setting each checkbox from Config fires its CheckedChanged
        /// handler; since the Config flag already matches, no prompt is shown and the same value is
        /// written back.
        /// </summary>
        void CommonInit()
        {
            RemoteInterface = new TsiSSH();
            Modified = false;
            firstNodeSelection = true;
            currentConfigChanged = false;
            titleText = this.Text;
            InitializeComponent();
            RetrieveProperty();
            TSIConfigAutoSelect_Checkbox.Checked = Config.TSIConfigAutoSelect;
            TSIConfigSelectOnDownload_Checkbox.Checked = Config.TSIConfigSelectOnDownload;
            TSIConfigDownloadOnSelect_Checkbox.Checked = Config.TSIConfigDownloadOnSelect;
        }
        /// <summary>
        /// Finds the settings entry whose TSIName equals the selected node's text. Returns null
        /// with an error box when no node is selected, and null without a box when no entry has
        /// that name.
        /// </summary>
        private TSIOpenSettings SelectedTSI()
        {
            if (frmTSIListView.SelectedNode == null)
            {
                MessageBox.Show("", "TSI not selected", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            else return frmTallySystem.TsiSettingsList.List.Find(item => item.TSIName == frmTSIListView.SelectedNode.Text);
        }
     
        /// <summary>
        /// The new entry is filled in by reference in the settings dialog and added only on OK when
        /// no entry has the same name, so a duplicate name is dropped silently. If the lookup
        /// throws, the entry is added without that check. The list is rebuilt and stored whether or
        /// not the dialog returned OK.
        /// </summary>
        private void frmTSIOpenAddButton_Click(object sender, EventArgs e)
        {
            TSIOpenSettings tsi = new TSIOpenSettings("");
            frmTsiOpenSettings settings = new frmTsiOpenSettings(ref tsi);
            
            if ( settings.ShowDialog() == DialogResult.OK )
            {
                try
                {
                    TSIOpenSettings t = frmTallySystem.TsiSettingsList.List.Find(item => item.TSIName == tsi.TSIName);
                    if ( t == null )
                    {
                        frmTallySystem.TsiSettingsList.List.Add(tsi);
                    }
                }
                catch
                {
                    frmTallySystem.TsiSettingsList.List.Add(tsi);
                }
            }
            PopulateTSIView();
            StoreTSISettings();
        }

        /// <summary>
        /// Removes the node and the matching entry, then rebuilds and stores the list; nothing
        /// happens when no TSI is selected, apart from the error box from SelectedTSI.
        /// </summary>
        private void frmTSIOpenDeleteButton_Click(object sender, EventArgs e)
        {
            TSIOpenSettings tsi = SelectedTSI();
            if (tsi != null)
            {
                frmTSIListView.SelectedNode.Remove();
                frmTallySystem.TsiSettingsList.List.Remove(tsi);
                PopulateTSIView();
                StoreTSISettings();
            }
        }

        /// <summary>
        /// Opens the properties dialog for the selected TSI; afterwards the tree is rebuilt from
        /// the list, so a new name shows even though Renamed is read before the dialog is shown.
        /// </summary>
        private void frmTSIOpenSettingsButton_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = frmTSIListView.SelectedNode;

            if (selectedNode == null)
            {
                MessageBox.Show("No TSI is selected in the TSI List View", "Tsi List View", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                // Raises the parent when KeepDialogBoxesOnTop is set or this form is TopMost,
                // after the message box was shown on the default desktop.
                TallySystem.TopMost = Config.KeepDialogBoxesOnTop || TopMost;
                return;
            }

            TSIOpenSettings item = frmTallySystem.TsiSettingsList.List.Find(tsiOpenSettings => tsiOpenSettings.TSIName == selectedNode.Text);
            frmTsiOpenSettings settings = new frmTsiOpenSettings(item, ref item);
            if ((item.Renamed == true))
                {
                    frmTSIListView.SelectedNode.Text = item.TSIName;
            }
            settings.ShowDialog();
            PopulateTSIView();
            StoreTSISettings();
        }

        /// <summary>
        /// Rebuilds the TSI tree from the shared list; TSIs not assumed online are drawn struck
        /// through. Setting SelectedNode to the stored TSI raises AfterSelect, so that TSI's file
        /// view is loaded straight away. The upload button follows only that TSI's online flag and
        /// is otherwise left as it was. Every listed entry gets Listed = true.
        /// </summary>
        private void PopulateTSIView()
        {
            frmTSIListView.Nodes.Clear();
            foreach (TSIOpenSettings tsi in frmTallySystem.TsiSettingsList.List)
            {
                TreeNode node = frmTSIListView.Nodes.Add(tsi.TSIName);
                node.NodeFont = new System.Drawing.Font(frmTSIListView.Font, (tsi.AssumeOnline ? System.Drawing.FontStyle.Regular : System.Drawing.FontStyle.Strikeout));
                if (tsi.TSIName == StoredSelectedTSIName())
                {
                    frmTSIListView.SelectedNode = node;
                    frmTsiLoadUpload_Button.Enabled = tsi.AssumeOnline;
                }
                tsi.Listed = true;
            }
        }

        /// <summary>
        /// Reads the registry only while the cached name is null; afterwards the cached value is
        /// returned.
        /// </summary>
        private String StoredSelectedTSIName()
        {
            if (SelectedTSIName == null) SelectedTSIName = RetrieveSelectedTSI();
            return SelectedTSIName;
        }

        /// <summary>
        /// Passes null as the frmTallySystem to ListDirectory, unlike the node-selection path that
        /// passes the dialog's field.
        /// </summary>
        private void PopulateFileView()
        {
            PopulateFileView(null);
        }
        /// <summary>
        /// The parameter hides the TallySystem field. Outside live mode the view is left untouched.
        /// IPAddress1 is listed when it is a valid IPv4 string, otherwise IPAddress2; when neither
        /// is valid the cleared tree stays empty. The TSI's SelectedConfig goes to ListDirectory
        /// with the directory.
        /// </summary>
        private void PopulateFileView(frmTallySystem TallySystem)
        {
            if (!Live) return;

            // Update the config list
            frmTSIFileView.Nodes.Clear();

            TreeNode tn = frmTSIListView.SelectedNode;

            TSIOpenSettings tsiSettings = frmTallySystem.TsiSettingsList.List.Find(item => item.TSIName == tn.Text);
            if ( PhysicalSessionFile.ValidIPv4String(tsiSettings.IPAddress1)) RemoteInterface.ListDirectory(tsiSettings.IPAddress1, TsiSSH.default_tc2_directory,ref frmTSIFileView, tsiSettings.SelectedConfig, TallySystem);
            else if (PhysicalSessionFile.ValidIPv4String(tsiSettings.IPAddress2)) RemoteInterface.ListDirectory(tsiSettings.IPAddress2, TsiSSH.default_tc2_directory, ref frmTSIFileView, tsiSettings.SelectedConfig, TallySystem);
            // A refill can drop the selected file, so the name-based buttons are re-evaluated
            // afterwards.
            UpdateFileControlButtons();
        }

        private void frmTSIOpenOKButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Done is also the form's CancelButton, so Esc runs this handler too. A download happens
        /// only when Make Current changed a configuration during this dialog, the download option
        /// is on, and the open remote session file is not already that TSI's current config.
        /// </summary>
        private void frmTSIOpenCancelButton_Click(object sender, EventArgs e)
        {
            // ?If Dialog Completed with 'Done' (not with 'Open')
            if ( currentConfigChanged && Config.TSIConfigDownloadOnSelect )
            {
                // Download the current config to the Tally System Console
                if ( !frmTallySystem.FileIsTsiCurrentConfig(Session.RemoteSessionTSIName, Session.RemoteSessionFile) )
                {
                    frmTSIDownloadSelectedTsiCurrentConfig();
                }
            }
            currentConfigChanged = false;
        }


        /// <summary>
        /// The view is rebuilt only when the store reports success.
        /// </summary>
        private void StoreTSISettings()
        {
            if ( TSIOpenSettings.StoreTSISettings(frmTallySystem.TsiSettingsList) ) PopulateTSIView();
        }

        /// <summary>
        /// Loads into the current shared list by reference and merges in the current configs; only
        /// on success is the shared list replaced and the tree rebuilt, so on failure the list and
        /// view stay as they were.
        /// </summary>
        private void LoadTSISettings(frmTallySystem ts)
        {
            TSIOpenSettingsList New = frmTallySystem.TsiSettingsList;
            if (TSIOpenSettings.LoadTSISettings(ref New, null))
            {
                TSIOpenSettings.updateTSISettingsListWithCurrentConfigs(ref New, ts);
                frmTallySystem.TsiSettingsList = New;
                PopulateTSIView();
            }
        }

        /// <summary>
        /// Works on a freshly loaded copy of the stored list rather than the shared one, so it can
        /// run without the dialog. A TSI with this name gets a new entry built from the given
        /// addresses; an existing entry keeps its addresses. The list is then stored.
        /// </summary>
        static public void SaveTSI(String Name, String IPAddress1, String IPAddress2, frmTallySystem ts)
        {
            TSIOpenSettingsList TsiList = new TSIOpenSettingsList();
            TSIOpenSettings.LoadTSISettings(ref TsiList,null);
            TSIOpenSettings.updateTSISettingsListWithCurrentConfigs(ref TsiList, ts);
            TSIOpenSettings tsi = TsiList.List.Find(item => item.TSIName == Name);
            if ( tsi == null )
            {
                tsi = new TSIOpenSettings(Name, IPAddress1, IPAddress2, true);
                TsiList.List.Add(tsi);
            }
            TsiList.Add(tsi);
            TSIOpenSettings.StoreTSISettings(TsiList);
        }

        private void frmTSIOpen_Load(object sender, EventArgs e)
        {
         }

        /// <summary>
        /// After the first event the chosen TSI's name is saved to the registry. The file buttons
        /// are disabled until a file is picked, and the remote queries (current config,
        /// unsaved-state refresh, directory listing) run only in live mode for a TSI assumed
        /// online.
        /// </summary>
        private void frmTSIOpenTSINode_Selected(object sender, TreeViewEventArgs e)
        {
            TSIOpenSettings tsi = SelectedTSI();

            if (firstNodeSelection)
            {
                foreach (TreeNode node in frmTSIListView.Nodes)
                {
                    if (node.Name == StoredSelectedTSIName())
                    {
                        frmTSIListView.SelectedNode = node;
                    }
                }
                firstNodeSelection = false;
            }
            else SaveSelectedTSI(tsi.TSIName);

            if (tsi == null) return;

            frmTSIDownloadButtonEnable(tsi);
            // A file selected for the previous TSI no longer applies; frmTSIFileView_AfterSelect
            // turns these on again.
            frmTSIOpenButton.Enabled = false;
            frmTSISelect_Button.Enabled = false;
            frmTSIDelete_Button.Enabled = false;

            if (!Live) return;

            if (!tsi.AssumeOnline) return;

            // Runs before the listing so that SelectedConfig is up to date when it is passed to
            // ListDirectory.
            GetCurrentConfig(TallySystem);
      
            RefreshUnsavedRemoteConfig(tsi);
            PopulateFileView(TallySystem);
        }

        /// <summary>
        /// Enabled only in live mode, for an online TSI whose first SelectedConfig entry is a
        /// non-empty string. For example SelectedConfig = {""} or an empty array leaves it
        /// disabled.
        /// </summary>
        private void frmTSIDownloadButtonEnable(TSIOpenSettings TSI)
        {
            if (!Live) frmTsiLoadDownload_Button.Enabled = false;
            else if (!TSI.AssumeOnline) frmTsiLoadDownload_Button.Enabled = false;
            else if (TSI.SelectedConfig == null) frmTsiLoadDownload_Button.Enabled = false;
            else if (TSI.SelectedConfig.Length == 0) frmTsiLoadDownload_Button.Enabled = false;
            else if (TSI.SelectedConfig[0] == null) frmTsiLoadDownload_Button.Enabled = false;
            else if (TSI.SelectedConfig[0].Length == 0) frmTsiLoadDownload_Button.Enabled = false;
            else frmTsiLoadDownload_Button.Enabled = true;
        }

        /// <summary>
        /// Copies the four files that make up a configuration under a new base name on the TSI.
        /// When the source is the TSI's current config, every valid IP must report a saved state in
        /// Redis, otherwise the copy is refused. GetIPAddress advances index and returns null after
        /// the last address.
        /// </summary>
        private void frmTSIDuplicateAsButton_Click(object sender, EventArgs e)
        {
            if (frmTSIListView.SelectedNode == null) return;
            if (frmTSIFileView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;
            if (!TSI.AssumeOnline) return;

            // Just check that at least one of the TSI's is not configured with this file as the TSI, in which case don't allow copying
            if (frmTallySystem.FileIsTsiCurrentConfig(TSI, frmTSIFileView.SelectedNode.Text) )
            {
                String ip = null;
                int index = 0;
                while ( (ip = TSI.GetIPAddress(ref index)) != null)
                {
                    if (PhysicalSessionFile.ValidIPv4String(ip))
                    {
                        if (TSIOpenSettings.GetTsiCurrentConfigSaveStateFromRedis(ip) == false)
                        {
                            MessageBox.Show(String.Format("Can't duplicate unsaved configuration in TSI {0} {1} ", TSI.TSIName, TSI.IPAddress1), "TSI config not saved", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }
            }


            // Extensions are stripped from both names, so a box holding "show2.tc2" and one
            // holding "show2" give the same target.
            String FromName = System.IO.Path.GetFileNameWithoutExtension(frmTSIFileView.SelectedNode.Text);
            String ToName = System.IO.Path.GetFileNameWithoutExtension(frmTSIFileRename_TextBox.Text);
            String[] extList = { ".acl", ".exj", ".tc2", ".wtm" };

            // Only the first four slots are filled; the count passed to TSICommandExecute limits
            // how many are used.
            string[] Files = new string[20];
            string[] commands = new string[20];
            string[] results = new string[20];
            int index1 = 0;
            String quote = "'", space = " ";

            foreach (string ext in extList)
            {
                String File1 = Utils.ConcatenatePathAndFile(TsiSSH.default_tc2_directory, FromName + ext);
                String File2 = Utils.ConcatenatePathAndFile(TsiSSH.default_tc2_directory, ToName + ext);
                // ConcatenatePathAndFile yields a full local path (on Windows with backslash
                // separators and a drive such as "C:"), so separators become forward slashes for
                // the remote shell and the drive, if any, is dropped.
                File1 = File1.Replace('\\', '/').Substring(System.IO.Path.GetPathRoot(File1).Length - 1);
                // Worked example with Windows paths: "C:\tsi\show.acl" becomes "C:/tsi/show.acl",
                // its root "C:\" has length 3, and Substring(2) leaves "/tsi/show.acl". With a
                // Unix root "/" the length is 1, so nothing is cut.
                File2 = File2.Replace('\\', '/').Substring(System.IO.Path.GetPathRoot(File2).Length - 1);
                // Inside single quotes the shell allows no escapes, so each quote ends the quoted
                // part, adds an escaped quote and starts a new one: o'k becomes o'\''k, which
                // within '...' reads as o'k.
                File1 = File1.Replace("'", "'\\''");
                File2 = File2.Replace("'", "'\\''");
                // Builds lines such as cp '/dir/show.acl' '/dir/show2.acl', one for each
                // extension.
                Files[index1++] = "cp" + space + quote + File1 + quote + space + quote + File2 + quote;
            }
            TSIOpenSettings.TSICommandExecute(TSI, index1, Files, commands, results, null);
            PopulateFileView();
            Modified = true;
            RemoteFilesInterface.CheckTSIConfigs(TSI);
            UpdateFileControlButtons();
        }

        /// <summary>
        /// Copies the single selected file name as shown, extension included, to the name in the
        /// box through the local temp folder, unlike Duplicate as, which copies four files by base
        /// name. The button is hidden in the designer.
        /// </summary>
        private void frmTSICopyAsButton_Click(object sender, EventArgs e)
        {
            if (frmTSIListView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;
            if (!TSI.AssumeOnline) return;

            String FromFile = frmTSIFileView.SelectedNode.Text;
            String ToFile = frmTSIFileRename_TextBox.Text;
            TSIOpenSettings.UpdateAction1 updater = new TSIOpenSettings.UpdateAction1(RemoteInterface.TsiSSHcopy);
            TSIOpenSettings.TSIFilesWrite(TSI, TsiSSH.default_tc2_directory, FromFile, Config.LocalTempFolder, ToFile, updater, null);
            PopulateFileView();
            Modified = true;
            RemoteFilesInterface.CheckTSIConfigs(TSI);
            UpdateFileControlButtons();
        }

        /// <summary>
        /// Deletes one named file from the default directory on each address that is a valid IPv4
        /// string, so a TSI with two valid addresses gets two delete calls.
        /// </summary>
        private void frmTSIFileDelete(TSIOpenSettings TSI, String File)
        {
            if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress1))
            {
                RemoteInterface.TsiSSHfileDelete(TSI.IPAddress1, TsiSSH.default_tc2_directory, File, TallySystem);
            }
            if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress2))
            {
                RemoteInterface.TsiSSHfileDelete(TSI.IPAddress2, TsiSSH.default_tc2_directory, File, TallySystem);
            }
        }

        /// <summary>
        /// Renames the four files of a configuration on each valid IP address. The box extension is
        /// dropped, so renaming "show.tc2" with "new.tc2" in the box renames show.acl to new.acl,
        /// show.exj to new.exj, and so on.
        /// </summary>
        private void frmTSIRenameButton_Click(object sender, EventArgs e)
        {
            if (frmTSIListView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;
            if (!TSI.AssumeOnline) return;

            String FromName = System.IO.Path.GetFileNameWithoutExtension(frmTSIFileView.SelectedNode.Text);
            String ToName = System.IO.Path.GetFileNameWithoutExtension(frmTSIFileRename_TextBox.Text);
            String[] extList = { ".acl", ".exj", ".tc2", ".wtm" };
            foreach (string ext in extList)
            {
                if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress1))
                {
                    RemoteInterface.TsiSSHrename(TSI.IPAddress1, TsiSSH.default_tc2_directory, FromName + ext, ToName + ext, TallySystem);
                }
                if (PhysicalSessionFile.ValidIPv4String(TSI.IPAddress2))
                {
                    RemoteInterface.TsiSSHrename(TSI.IPAddress2, TsiSSH.default_tc2_directory, FromName + ext, ToName + ext, TallySystem);
                }
            }
            PopulateFileView();
            Modified = true;
            RemoteFilesInterface.CheckTSIConfigs(TSI);
            UpdateFileControlButtons();
        }

        /// <summary>
        /// Rename, Copy as, Duplicate as and Open as all share one rule. The comparison uses the
        /// full text, so a box holding "show" while "show.tc2" is selected counts as different and
        /// enables them.
        /// </summary>
        private void UpdateFileControlButtons()
        {
            // First determine if the name string in RENAME_TEXTBOX is different and non-zero and the TSI selected
            Boolean enabled =
                (frmTSIFileRename_TextBox.TextLength > 0) &&
                (frmTSIFileView.SelectedNode != null) &&
                (frmTSIListView.SelectedNode != null) &&
                (frmTSIFileView.SelectedNode.Text != frmTSIFileRename_TextBox.Text) &&
                Live;

            frmTSIRename_Button.Enabled = enabled;
            frmTSICopyAs_Button.Enabled = enabled;
            frmTSIDuplicateAs_Button.Enabled = enabled;

            frmTSIOpenAs_Button.Enabled = enabled;

        }
        private void frmTSIFileRename_TextBox_Changed(object sender, EventArgs e)
        {
            UpdateFileControlButtons();
        }

        /// <summary>
        /// Open and Make Current turn on once a file is picked in live mode; Delete stays off for
        /// the file that is the TSI's current config. Copying the file name into the box also fires
        /// its TextChanged handler.
        /// </summary>
        private void frmTSIFileView_AfterSelect(object sender, TreeViewEventArgs e)
        {

            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null ) return;
            if (frmTSIListView.SelectedNode != null)
            {
                Boolean enabled = Live && (TSI != null);
                frmTSIOpenButton.Enabled = enabled;
                frmTSISelect_Button.Enabled = enabled;
                frmTSIDelete_Button.Enabled = enabled && !IsSelectedConfig(TSI, frmTSIFileView.SelectedNode.Text);
                frmTSIFileRename_TextBox.Text = frmTSIFileView.SelectedNode.Text;
                UpdateFileControlButtons();
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison with the first SelectedConfig entry; a null or empty
        /// array, or an empty first entry, counts as not current.
        /// </summary>
        Boolean IsSelectedConfig(TSIOpenSettings TSI, String ConfigName)
        {
            if (TSI.SelectedConfig == null) return false;
            if (TSI.SelectedConfig.Length == 0) return false;
            if (TSI.SelectedConfig[0] == null) return false;
            if (TSI.SelectedConfig[0].Length == 0) return false;
            if (TSI.SelectedConfig[0] == ConfigName) return true;
            return false;
        }

        /// <summary>
        /// Deletes five files for the base name, including the ".wtm.backup" copy, each through
        /// TSIFilesWrite with the SSH delete action. Unlike Rename and Duplicate, no ".wtm.backup"
        /// is renamed or copied elsewhere.
        /// </summary>
        private void frmTSIFileDelete_Button_Click(object sender, EventArgs e)
        {
            if (frmTSIListView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;
            if (!TSI.AssumeOnline) return;

            String File = System.IO.Path.GetFileNameWithoutExtension(frmTSIFileView.SelectedNode.Text);
            String[] extList = { ".acl", ".exj", ".tc2", ".wtm", ".wtm.backup" };
            foreach (string ext in extList)
            {
                TSIOpenSettings.UpdateAction2 updater = new TSIOpenSettings.UpdateAction2(RemoteInterface.TsiSSHdelete);
                TSIOpenSettings.TSIFilesWrite(TSI, TsiSSH.default_tc2_directory, File + ext, ref updater, null);
            }
            PopulateFileView();
            Modified = true;
            RemoteFilesInterface.CheckTSIConfigs(TSI);
        }

        private void frmTSISelect_Button_Click(object sender, EventArgs e)
        {
            frmTSISelect_Button_Click_2(sender, e);
        }
        /// <summary>
        /// Make Current: None (no prompt configured, or the file is already current) and Yes both
        /// go ahead; No and Cancel stop. Going ahead updates SelectedConfig and the title, writes
        /// the local tsiroot copy with a reboot or continue line, uploads it, refreshes the file
        /// view and the main window title.
        /// </summary>
        private void frmTSISelect_Button_Click_2(object sender, EventArgs e, String newConfigFile = null)
        {
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;


            // now check to see that the current running configuration is different that the currently selected
            Boolean IsCurrent;
            DialogResult Continue = ConfirmConfigChange(TSI, out IsCurrent);

            switch (Continue)
            {
                case DialogResult.None:
                case DialogResult.Yes:
                    SetCurrentConfig(TSI);
                    frmTSIDownloadButtonEnable(TSI);
                    // The reboot question appears only when both options are set; with prompting
                    // off, the reboot option alone decides the first line.
                    if (Config.PromptOnTsiReboot && Config.TSIRebootOnCurrentUpload)
                    {
                        Continue = MessageBox.Show("Reboot system ?\n(Recommended)", "Current configuration file is changing", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        WriteToLocalTsiRootFileTempCopy(TSI, Continue == DialogResult.Yes );
                    }
                    else
                    {
                        WriteToLocalTsiRootFileTempCopy(TSI, Config.TSIRebootOnCurrentUpload);
                    }

                    TSIOpenSettings.UpdateAction2 updater = new TSIOpenSettings.UpdateAction2(RemoteInterface.TsiSSHupload);
                    TSIOpenSettings.TSIFilesWrite(TSI, TsiSSH.default_tsiroot_directory, TsiSSH.default_tsiroot_file, ref updater, null);

                    PopulateFileView();
                    Modified = true;

                    RemoteFilesInterface.CheckTSIConfigs(TSI);
                    TallySystem.RefreshTitleHeader(TallySystem, String.Format("RefreshTitleHeader called from {0} {1} ", Utils.__FUNCTION__("frmTSISelect_Button_Click_2"), Utils.__LINE__(700)));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// With a file selected, an already current file returns None without a prompt and any
        /// other file triggers the prompt. With no file selected, the prompt names the open session
        /// file and FileIsCurrent is false.
        /// </summary>
        private DialogResult ConfirmConfigChange(TSIOpenSettings TSI, out Boolean FileIsCurrent)
        {
            DialogResult continueOn = DialogResult.None;
            if (frmTSIFileView != null)
            {
                if (frmTSIFileView.SelectedNode != null)
                {
                    FileIsCurrent = SelectedConfigFileIsCurrent(TSI);
                    if (!FileIsCurrent)
                    {
                        return ConfirmConfigChange(frmTSIFileView.SelectedNode.Text);
                    }
                    return continueOn;
                }
            }
            FileIsCurrent = false;
            return ConfirmConfigChange(System.IO.Path.GetFileName(Session.Filename));
        }
        /// <summary>
        /// Prompts only when PromptOnRunningConfigChange is set; otherwise returns None, which
        /// every caller here treats as permission to go ahead.
        /// </summary>
        private DialogResult ConfirmConfigChange(String selectedFile)
        {
            DialogResult continueOn = DialogResult.None;
            if (Config.PromptOnRunningConfigChange)
            {
                return MessageBox.Show("Set running configuration to " + selectedFile + " ?", "Change running configuration", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
            }
            return continueOn;
        }
        /// <summary>
        /// True only when the selected node has non-empty text and frmTallySystem reports that name
        /// as this TSI's current configuration.
        /// </summary>
        public Boolean SelectedConfigFileIsCurrent(TSIOpenSettings TSI)
        {
            String ConfigName = frmTSIFileView.SelectedNode.Text;
            if (frmTSIFileView == null) return false;
            if (frmTSIFileView.SelectedNode == null) return false;
            if (String.IsNullOrEmpty(ConfigName)) return false;

            return frmTallySystem.FileIsTsiCurrentConfig(TSI, ConfigName);
        }

        /// <summary>
        /// On a real change the caption gets a "* " prefix, for example "* Remote Configuration
        /// Manager". Done clears the flag but leaves the caption as it is.
        /// </summary>
        private void SetCurrentConfig(TSIOpenSettings TSI)
        {
            Boolean selected, changed;
            SetCurrentConfig(TSI, out selected, out changed);
            if (changed)
            {
                currentConfigChanged = true;
                if ( String.IsNullOrEmpty(titleText))
                    titleText = this.Text;
                this.Text = (currentConfigChanged ? "* " : "") + titleText;
            }
        }

        /// <summary>
        /// When the first entry differs from the selected name, every entry is blanked first, so
        /// changed ends up true whenever the node text is non-empty. Example: {"a.tc2","b.tc2"}
        /// with "c.tc2" selected becomes {"", ""}, changed is true, then entry 0 gets the quoted
        /// "c.tc2" and the whole shared list is stored. selected reports whether entry 0 is
        /// populated.
        /// </summary>
        private void SetCurrentConfig(TSIOpenSettings TSI, out Boolean selected, out Boolean changed)
        {
            if (TSI.SelectedConfig[0] != frmTSIFileView.SelectedNode.Text)
            {
                for ( int index = 0; index < TSI.SelectedConfig.Length; index ++ )
                {
                    TSI.SelectedConfig[index] = "";
                }
                changed = TSI.SelectedConfig[0] != frmTSIFileView.SelectedNode.Text;
                TSI.SelectedConfig[0] = Utils.GetQuotedName(frmTSIFileView.SelectedNode.Text);
                TSIOpenSettings.StoreTSISettings(frmTallySystem.TsiSettingsList);
                Utils.WriteDebugOutput08(Utils.__FUNCTION__("SetCurrentConfig") + " " + Utils.__LINE__(807) + " changed=" + changed.ToString(), true);
            }
            else
            {
                changed = false;
            }
            selected = Utils.StringIsPopulated(TSI.SelectedConfig[0]);
        }

        /// <summary>
        /// Does nothing unless configs are sent to Redis and an online TSI is selected; then
        /// refreshes SelectedConfig from Redis and the download button from it.
        /// </summary>
        private void GetCurrentConfig(frmTallySystem TallySystem)
        {
            if (!Config.SendCFGToRedis ) return;
            if (frmTSIListView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;
            if (!TSI.AssumeOnline) return;
            ReadCurrentConfigList(TSI);
            frmTSIDownloadButtonEnable(TSI);
        }

        /// <summary>
        /// Fills TSI.SelectedConfig from Redis and validates it; the return value is 0 in every
        /// case.
        /// </summary>
        static public int ReadCurrentConfigList(TSIOpenSettings TSI)
        {
            int status = 0;
            TSIOpenSettings.GetTsiCurrentConfigFromRedis(TSI);
            TSIOpenSettings.ValidateTSISelectedConfig(TSI, true);
            return status;
        }

        private void SaveCurrentSessionToTSI()
        {
        }

        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {

        }

        /// <summary>
        /// Uploads the open session to the selected TSI after the same confirmation rule as Make
        /// Current. An unsaved session is first saved under the default config name. A file from
        /// outside the temp folder has its support files copied and is saved under its own name
        /// before the upload.
        /// </summary>
        private void frmTSIUploadButton_Click(object sender, EventArgs e)
        {
            // First get the TSI selected
            if (frmTSIListView.SelectedNode == null) return;
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;
            if (!TSI.AssumeOnline) return;


            // now check to see that the current running configuration is different that the currently selected
            Boolean IsCurrent;
            DialogResult Continue = ConfirmConfigChange(TSI, out IsCurrent);

            switch (Continue)
            {
                case DialogResult.None:
                case DialogResult.Yes:
                    // The literal must match the main window's placeholder session name exactly;
                    // any other name is taken as a real file path.
                    if (Session.Filename == "<New Unsaved Session>") TallySystem.SetActiveSession(TallySystem, TsiSSH.default_tsi_config_file, TSI.TSIName);
                    else TallySystem.SetActiveSession(TallySystem, Session.Filename, TSI.TSIName);
                    // Remote session info is recorded only when at least one address string is
                    // non-empty.
                    if (TSI.IPAddress1.Length > 0 || TSI.IPAddress2.Length > 0)
                    {
                        Session.SetRemoteSessionInfo(TallySystem, TSI.TSIName, System.IO.Path.GetFileName(Session.Filename), "", "");
                        TallySystem.RefreshTitleHeader(TallySystem, String.Format("RefreshTitleHeader called from {0} {1} ", Utils.__FUNCTION__("frmTSIUploadButton_Click"), Utils.__LINE__(928)));
                    }
                    // GetDirectoryName drops the trailing separator, so one is added back;
                    // LocalTempFolder must end with a separator to match. For example
                    // "C:\cfg\show.tc2" yields "C:\cfg\", equal only to a LocalTempFolder of
                    // exactly "C:\cfg\".
                    if (Session.Filename == "<New Unsaved Session>") TallySystem.TallySystemSessionSave(TSI.TSIName, TsiSSH.default_tsi_config_file, true);
                    // If the config file is not already in the local .tsiroot folder ...
                    else if (System.IO.Path.GetDirectoryName(Session.Filename) + System.IO.Path.DirectorySeparatorChar != Config.LocalTempFolder)
                    {
                        RemoteFilesInterface.CopySupportFiles(Session.Filename);
                        TallySystem.TallySystemSessionSave(TSI.TSIName, System.IO.Path.GetFileName(Session.Filename), true);
                    }
                    // But if the open config file was previously active on the TSI then the TSI must reboot
                    Boolean reboot = Config.TSIRebootOnCurrentUpload && frmTallySystem.FileIsTsiCurrentConfig(TSI, Session.Filename);

                    RemoteFilesInterface.frmTSIRemoteFileUpload(TSI, Session.Filename, reboot);

                    // With auto-select on, the uploaded file also becomes entry 0 of
                    // SelectedConfig and a new tsiroot is uploaded.
                    if ( Config.TSIConfigAutoSelect )
                    {
                        SetSelectedConfig(TSI, Session.Filename, Config.TSIRebootOnCurrentUpload);
                    }
                    PopulateFileView();
                    Modified = true;

                    RemoteFilesInterface.CheckTSIConfigs(TSI);
                    break;
                default:
                    break;
            }
        }


        private void frmTSIDownloadButton_Click(object sender, EventArgs e)
        {
            frmTSIDownloadSelectedTsiCurrentConfig();
        }
        /// <summary>
        /// Download of the current configuration is delegated to RemoteFilesInterface; with no TSI
        /// selected, SelectedTSI shows its error and nothing runs.
        /// </summary>
        private void frmTSIDownloadSelectedTsiCurrentConfig()
        {
            TSIOpenSettings TSI = SelectedTSI();
            if (TSI == null) return;
            RemoteFilesInterface.frmTSIDownloadGivenTsiCurrentConfig(TSI);

        }

        /// <summary>
        /// Called from outside the dialog after a download. With the select-on-download option on
        /// and a TSI set in TsiToReboot by the Open button, a tsiroot copy is written and uploaded
        /// to it and the field is cleared. In every other case the extension file delay thread runs
        /// instead. A new TsiSSH is made because the method is static.
        /// </summary>
        static public void frmTSIRestartDownloadedTsi(frmTallySystem ts)
        {
            if (!Config.SendCFGToRedis) return;

            if (Config.TSIConfigSelectOnDownload)
            {
                // Then a new configuration file has been made current, so the TSISetting needs to be written ...
                if (frmTallySystem.TsiToReboot != null)
                {
                    DialogResult reboot;
                    if (Config.TSIRebootOnCurrentUpload && Config.PromptOnTsiReboot)
                    {
                        reboot = MessageBox.Show("Reboot system ?\n(Recommended)", "Current configuration file is changing", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        WriteToLocalTsiRootFileTempCopy(frmTallySystem.TsiToReboot, reboot == DialogResult.Yes);

                    }
                    else
                    {
                        WriteToLocalTsiRootFileTempCopy(frmTallySystem.TsiToReboot, Config.TSIRebootOnCurrentUpload);
                    }
                    TSIOpenSettings.UpdateAction2 updater = new TSIOpenSettings.UpdateAction2(new TsiSSH().TsiSSHupload);
                    TSIOpenSettings.TSIFilesWrite(frmTallySystem.TsiToReboot, TsiSSH.default_tsiroot_directory, TsiSSH.default_tsiroot_file, ref updater, null);
                    frmTallySystem.TsiToReboot = null;
                }
                else
                {
                    ts.ExtensionFileChangeEvent.RunDelayThread();
                }
            }
            else
            {
                ts.ExtensionFileChangeEvent.RunDelayThread();
            }
        }

        /// <summary>
        /// Open: with select-on-download on, the file is made current when prompting is off, the
        /// user says Yes, or no prompt was shown because the file is already current. A real change
        /// sets TsiToReboot so frmTSIRestartDownloadedTsi writes the tsiroot later. This path
        /// leaves currentConfigChanged unset. The button's DialogResult closes the dialog after the
        /// open.
        /// </summary>
        private void frmTSIOpenButton_Click(object sender, EventArgs e)
        {
            TSIOpenSettings TSI = SelectedTSI();
            if ( TSI == null ) return;
            if ( frmTSIListView.SelectedNode == null)
            {
                Utils.WriteErrorLog("No TSI node selected (1) ", Utils.__FUNCTION__("frmTSIOpenButton_Click"), Utils.__LINE__(1035), Utils.ErrorLogMode.FILE);
                return;
            }
            if ( Config.TSIConfigSelectOnDownload)
            {
                // able to read and parse tsiroot file and can compare with selected config
                // So first confirm that the name of the current file is different
                Boolean changed, selected;
                DialogResult Continue = DialogResult.None;
                if (Config.PromptOnRunningConfigChange && !SelectedConfigFileIsCurrent(TSI) )
                {
                    Continue = MessageBox.Show("Set running configuration to " + frmTSIFileView.SelectedNode.Text + " ?", "Change running configuration", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                }

                if (!Config.PromptOnRunningConfigChange  || Continue == DialogResult.Yes || Continue == DialogResult.None)
                {
                 
                        SetCurrentConfig(TSI, out selected, out changed);
                        if (Config.TSIConfigSelectOnDownload && selected && changed)
                        {
                            // Then a new configuration file has been made current, so the TSISetting needs to be written ...
                            frmTallySystem.TsiToReboot = TSI;
                        }
                }
            }
            String File = frmTSIFileView.SelectedNode.Text;
            frmTSIRemoteFileOpen(TSI, File);
        }

        private void frmTSIRemoteFileOpen(TSIOpenSettings TSI, String File)
        {
            RemoteFilesInterface.frmTSIRemoteFileOpen(TSI, File);
        }

        /// <summary>
        /// Prompts only when the box is switched on while the option is off. Declining unchecks the
        /// box, which re-enters this handler with Checked false; that inner call stores false and
        /// persists it, and the outer call then returns. The upload button's DialogResult is kept
        /// in step with the option.
        /// </summary>
        private void TSIConfigAutoSelect_Checkbox_Changed(object sender, EventArgs e)
        {
            if (TSIConfigAutoSelect_Checkbox.Checked && !Config.TSIConfigAutoSelect)
            {
                DialogResult ok = MessageBox.Show("Enabling this option means that from now on \n" +
                    "clicking the green arrow 'Upload' button \n" +
                    "will upload the currently open configuration file \n" +
                    "and also assign it as the currently running \n" +
                    "configuration on the TSI-4000. \n" +
                    "Go ahead with this?",
                                                    "Change Remote Configuration Manager Option",
                                                    MessageBoxButtons.YesNoCancel,
                                                    MessageBoxIcon.Warning);
                if ((ok == DialogResult.Cancel) || (ok == DialogResult.No))
                {
                    TSIConfigAutoSelect_Checkbox.Checked = false;
                    return;
                }
            }
            Config.TSIConfigAutoSelect = TSIConfigAutoSelect_Checkbox.Checked;
            frmTsiLoadUpload_Button.DialogResult = Config.TSIConfigAutoSelect ? DialogResult.None : DialogResult.OK;
            Config.SetTSIConfigAutoSelect();
        }

        /// <summary>
        /// Same prompt and decline path as the auto-select box, persisted through
        /// SetTSIConfigSelectOnDownload.
        /// </summary>
        private void TSIConfigSelectOnDownload_Checkbox_Changed(object sender, EventArgs e)
        {
            if (TSIConfigSelectOnDownload_Checkbox.Checked && !Config.TSIConfigSelectOnDownload)
            {
                DialogResult ok = MessageBox.Show("Enabling this option means that from now on \n" +
                    "clicking the 'Open' button \n" +
                    "will open a selected configuration file \n" +
                    "and also assign it as the currently running \n" +
                    "configuration on the TSI-4000. \n" +
                    "Go ahead with this?",
                                                    "Change Remote Configuration Manager Option",
                                                    MessageBoxButtons.YesNoCancel,
                                                    MessageBoxIcon.Warning);
                if ((ok == DialogResult.Cancel) || (ok == DialogResult.No))
                {
                    TSIConfigSelectOnDownload_Checkbox.Checked = false;
                    return;
                }
            }
            Config.TSIConfigSelectOnDownload = TSIConfigSelectOnDownload_Checkbox.Checked;
            Config.SetTSIConfigSelectOnDownload();
        }

        /// <summary>
        /// Same prompt and decline path; here only the in-memory Config value is set, with no Set
        /// call afterwards.
        /// </summary>
        private void TSIConfigDownloadOnSelect_Checkbox_Changed(object sender, EventArgs e)
        {
            if (TSIConfigDownloadOnSelect_Checkbox.Checked && !Config.TSIConfigDownloadOnSelect)
            {
                DialogResult ok = MessageBox.Show("Enabling this option means that from now on \n" +
                    "Configuration files that have been \"made current\" \n" +
                    "during this  Remote Configuration Manager Session\n" +
                    "will be opened when the Done button is pressed \n" +
                    "Go ahead with this?",
                                                    "Change Remote Configuration Manager Option",
                                                    MessageBoxButtons.YesNoCancel,
                                                    MessageBoxIcon.Warning);
                if ((ok == DialogResult.Cancel) || (ok == DialogResult.No))
                {
                    TSIConfigDownloadOnSelect_Checkbox.Checked = false;
                    return;
                }
            }
            Config.TSIConfigDownloadOnSelect = TSIConfigDownloadOnSelect_Checkbox.Checked;
        }

        /// <summary>
        /// Only entry 0 is overwritten, and later entries are kept. The reboot question is asked
        /// only when reboot is requested and prompting is on; afterwards the form's TopMost is
        /// restored before the copy is written and uploaded.
        /// </summary>
        private void SetSelectedConfig(TSIOpenSettings TSI, String Filename, Boolean reboot )
        {
            TSI.SelectedConfig[0] = Utils.GetQuotedName(System.IO.Path.GetFileName(Filename));
            frmTSIDownloadButtonEnable(TSI);
            // And now upload it ....
            TSIOpenSettings.UpdateAction2 updater;
            if (reboot && Config.PromptOnTsiReboot)
            {
                DialogResult Continue = MessageBox.Show("Reboot system ?\n(Recommended)", "Current configuration file is changing", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                TopMost = (Config.KeepDialogBoxesOnTop || TopMost);
                WriteToLocalTsiRootFileTempCopy(TSI, Continue == DialogResult.Yes);
            }
            else
            {
                WriteToLocalTsiRootFileTempCopy(TSI, reboot);
            }

            updater = new TSIOpenSettings.UpdateAction2(RemoteInterface.TsiSSHupload);
            TSIOpenSettings.TSIFilesWrite(TSI, TsiSSH.default_tsiroot_directory, TsiSSH.default_tsiroot_file, ref updater, null);
        }

        static private String GetTsirootLocalFileName(String TsiIPAddress)
        {
            if (String.IsNullOrEmpty(TsiSSH.default_tsiroot_file) || String.IsNullOrEmpty(TsiIPAddress) || String.IsNullOrEmpty(System.IO.Path.GetExtension(TsiSSH.default_tsiroot_file)))
            {
                return null;
            }
            else return System.IO.Path.GetFileNameWithoutExtension(TsiSSH.default_tsiroot_file) + "-" + TsiIPAddress + System.IO.Path.GetExtension(TsiSSH.default_tsiroot_file);
        }
        /// <summary>
        /// Uses the address that TSIRemoteSession picks for this TSI.
        /// </summary>
        static private String GetTsirootLocalFileName(TSIOpenSettings TSI)
        {
            return GetTsirootLocalFileName(TSIRemoteSession.GetValidIPAddressForTSI(TSI));
        }

        /// <summary>
        /// These delegates are generic in the key type, so UpdateRemoteRootFile can serve both a
        /// TSIOpenSettings and a bare IP string.
        /// </summary>
        [Serializable()]
        public delegate String[] GetCurrentConfigsFromSettingListDelegate<T1>(T1 tsi);

        [Serializable()]
        public delegate Boolean TsirootFileUpdateDelegate<T1>(T1 tsi, String File, frmTallySystem ts = null);

        [Serializable()]
        public delegate String TsirootGetFilenameDelegate<T1>(T1 tsi);


        /// <summary>
        /// Reads the TSI's current configs, writes a local tsiroot copy and uploads it. If the read
        /// returns null, it logs and returns false. With reboot and prompting on, the user's answer
        /// sets the first line when continue commands are allowed; otherwise only Yes writes, and
        /// No counts as success without writing. Without prompting, the file is written when
        /// continue commands are allowed or a reboot is requested, and in any other case nothing is
        /// written but the result is still success.
        /// </summary>
        static public Boolean UpdateRemoteRootFile<T1>(T1 TsiIPAddress, GetCurrentConfigsFromSettingListDelegate<T1> read, TsirootFileUpdateDelegate<T1> write, TsirootGetFilenameDelegate<T1> GetFilename, frmTallySystem ts = null, Boolean reboot = false)
        {
            Boolean ok = false;
            Boolean ok1 = false;
            String[] Configs = new String[0];
            String TsiuRootFilename = GetFilename(TsiIPAddress);
            if ( TsiuRootFilename == null) Utils.WriteErrorLog("TsiuRootFilename is unknown", Utils.__FUNCTION__("UpdateRemoteRootFile"), Utils.__LINE__(1237), Utils.ErrorLogMode.FSTACK);
            ok = (Configs = read(TsiIPAddress)) != null;
            if ( Configs == null)
            {
                Utils.WriteErrorLog("Current config list is null from " + TsiIPAddress, Utils.__FUNCTION__("UpdateRemoteRootFile"), Utils.__LINE__(1244), Utils.ErrorLogMode.FILE );
                return false;
            }
            // An empty list is only logged; the file written then holds just the reboot or
            // continue line.
            if (Configs.Length == 0) Utils.WriteErrorLog("Current config list is empty from " + TsiIPAddress, Utils.__FUNCTION__("UpdateRemoteRootFile"), Utils.__LINE__(1250), Utils.ErrorLogMode.FILE );
            if (reboot && Config.PromptOnTsiReboot)
            {
                DialogResult Reboot = MessageBox.Show("Reboot system ?\n(Recommended)", "Current configuration file is changing", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if ( ts != null ) ts.TopMost = (Config.KeepDialogBoxesOnTop || ts.TopMost);
                if (Config.AllowRedisContinueCommand)
                {
                    WriteToLocalTsiRootFileTempCopy(Config.LocalTempFolder, TsiuRootFilename, Configs, Reboot == DialogResult.Yes);
                    ok1 = write(TsiIPAddress, TsiuRootFilename, ts);
                }
                else if ( Reboot == DialogResult.Yes )
                {
                    WriteToLocalTsiRootFileTempCopy(Config.LocalTempFolder, TsiuRootFilename, Configs, true );
                    ok1 = write(TsiIPAddress, TsiuRootFilename, ts);
                }
                else
                {
                    ok1 = true;
                }
        }
            else if ( Config.AllowRedisContinueCommand )
            {
                WriteToLocalTsiRootFileTempCopy(Config.LocalTempFolder, TsiuRootFilename, Configs, reboot);
                ok1 = write(TsiIPAddress, TsiuRootFilename, ts);
            }
            else if (reboot)
            {
                WriteToLocalTsiRootFileTempCopy(Config.LocalTempFolder, TsiuRootFilename, Configs, reboot);
                ok1 = write(TsiIPAddress, TsiuRootFilename, ts);
            }
            else
            {
                ok1 = true;
            }
            // When the write fails, the failure is logged and the temp folder is checked.
            if (!ok1)
            {
                Utils.WriteErrorLogMessage(TsiuRootFilename + " not written to " + Config.LocalTempFolder, Utils.__FUNCTION__("UpdateRemoteRootFile"), Utils.__LINE__(1295));
                Config.ValidateLocalTempFolder(Utils.__FUNCTION__("UpdateRemoteRootFile"), Utils.__LINE__(1297));
            }
            return (ok && ok1);
        }

        /// <summary>
        /// Keyed by IP address: configs come from the settings list entry for that address.
        /// </summary>
        static public Boolean WriteRemoteRootFile(String TsiIPAddress, frmTallySystem ts = null, Boolean reboot = false)
        {
            return UpdateRemoteRootFile(TsiIPAddress, TSIRemoteSession.GetCurrentConfigsFromSettingListByIp, TSIRemoteRootFileWriteByIP, GetTsirootLocalFileName, ts, reboot);
        }
        /// <summary>
        /// Keyed by TSI entry: configs come from that entry, and the local file name uses the TSI's
        /// chosen address.
        /// </summary>
        static public Boolean WriteRemoteRootFile(TSIOpenSettings TSI, frmTallySystem ts = null, Boolean reboot = false)
        {
            return UpdateRemoteRootFile( TSI, TSIRemoteSession.GetCurrentConfigsFromSettingList, TSIRemoteRootFileWrite, GetTsirootLocalFileName, ts, reboot);
        }
        
        /// <summary>
        /// Uploads the local per-address copy to the TSI under the standard tsiroot name; a fresh
        /// TsiSSH is needed because the method is static.
        /// </summary>
        static private Boolean TSIRemoteRootFileWrite(TSIOpenSettings tsi, String LocalTempTsirootFilename, frmTallySystem ts = null)
        {
            return TSIOpenSettings.TSIFilesWrite(tsi,TsiSSH.default_tsiroot_directory, TsiSSH.default_tsiroot_file, Config.LocalTempFolder, LocalTempTsirootFilename, new TSIOpenSettings.UpdateAction1(new TsiSSH().TsiSSHupload), ts);
        }
        /// <summary>
        /// Same upload, addressed to one IP rather than to a TSI entry.
        /// </summary>
        static private Boolean TSIRemoteRootFileWriteByIP(String IPAddress, String LocalTempTsirootFilename, frmTallySystem ts = null)
        {
            return TSIOpenSettings.TSIFilesWrite(IPAddress, TsiSSH.default_tsiroot_directory, TsiSSH.default_tsiroot_file, Config.LocalTempFolder, LocalTempTsirootFilename, new TSIOpenSettings.UpdateAction1(new TsiSSH().TsiSSHupload), ts);
        }
        /// <summary>
        /// The file has a first line ":reboot" or ":continue", then one line for each
        /// SelectedConfig entry. For example reboot false with {"a", ""} gives ":continue", "a" and
        /// an empty line. The path is joined by plain concatenation, so LocalTempFolder must end
        /// with a separator.
        /// </summary>
        static public void WriteToLocalTsiRootFileTempCopy(TSIOpenSettings TSI, Boolean reboot)
        {
            System.IO.File.WriteAllText(Config.LocalTempFolder + TsiSSH.default_tsiroot_file, reboot ? String.Format(":reboot\n") : String.Format(":continue\n"));
            System.IO.File.AppendAllLines(Config.LocalTempFolder + TsiSSH.default_tsiroot_file, TSI.SelectedConfig);
        }
        /// <summary>
        /// Same format as the overload above, but at a per-address file name joined by
        /// ConcatenatePathAndFile; I/O exceptions reach the caller unchanged.
        /// </summary>
        static public void WriteToLocalTsiRootFileTempCopy(String folder, String local_tsiroot_file, String[] ConfigFileList, Boolean reboot)
        {
            try
            {
                String Filename = Utils.ConcatenatePathAndFile(folder, local_tsiroot_file);
                System.IO.File.WriteAllText(Filename, reboot ? String.Format(":reboot\n") : String.Format(":continue\n"));
                System.IO.File.AppendAllLines(Filename, ConfigFileList);
            }
            catch(Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// The lines returned include the leading reboot or continue line. ReadAllLines throws on a
        /// missing file instead of returning null, so a normal return gives true.
        /// </summary>
        static public Boolean ReadTsiRootFileLocalCopy(String local_tsiroot_file, ref String[] FileList)
        {
            FileList = System.IO.File.ReadAllLines(Config.LocalTempFolder + local_tsiroot_file);
            return FileList != null;
        }

    #region Advanced/Minimal View
        /// <summary>
        /// Static, so the last width is shared by every instance in the process; FormWidthIsDefault
        /// stays true until the first resize, and advanced mode uses MAX_WIDTH until then.
        /// </summary>
        static FormSize FormWidth = FormSize.ADVANCED_WIDTH;
        static int BasicWidth = 00; // Width of the minimum size Dialog box
        static int BasicHeight = 00; // Height of the minimum size Dialog box
        static Boolean FormWidthIsDefault = true;
        static String AdvancedButtonText = "<";
        static String BasicButtonText = ">";

        /// <summary>
        /// Values are pixel widths; a stored width such as 470 is cast to FormSize even though no
        /// member has that value, and DialogSize casts it back to int.
        /// </summary>
        enum FormSize { HEIGHT = 400, BASIC_WIDTH = 210, ADVANCED_WIDTH = 440, MAX_WIDTH = 500 }

        /// <summary>
        /// Every resize records the width, but SaveProperty writes it to the registry only in
        /// advanced mode.
        /// </summary>
        private void frmTSIOpen_resized(object sender, EventArgs e)
        {

            {
                FormWidth = (FormSize)Size.Width;
                FormWidthIsDefault = false;
                SaveProperty();
            }
        }
        private void frmTSIOpenExpand_Click(object sender, EventArgs e)
        {
            ToggleAdvancedMode();
        }

        private void frmTSIOpen_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveProperty();
        }

        /// <summary>
        /// Saving only in advanced mode keeps the narrow basic width from replacing the advanced
        /// width in "TSIOpenWidth".
        /// </summary>
        private void SaveProperty()
        {
            Config.SaveToReg Width = new Config.SaveToReg("TSIOpenWidth");
            Config.SaveToReg Advanced = new Config.SaveToReg("TSIOpenAdvanced");
            if (Advanced.Retreive() == "True") Width.Store(this.Size.Width.ToString());
        }
        /// <summary>
        /// With the designer layout BasicWidth is 173 + 8 + 20 = 201 and BasicHeight is 336 + 27 +
        /// 20 = 383 plus the system caption height. A missing width entry converts to 0 and falls
        /// back to BASIC_WIDTH. The mode "True" opens advanced, while "0", "False" or anything else
        /// opens basic. In basic mode the size of 210 is then clamped to 201 by the maximum.
        /// </summary>
        private void RetrieveProperty()
        {
            Config.SaveToReg WidthKey = new Config.SaveToReg("TSIOpenWidth");
            Config.SaveToReg ModeKey = new Config.SaveToReg("TSIOpenAdvanced");

            BasicWidth = frmTSIListView.Size.Width + frmTSIListView.Location.X + 20;
            BasicHeight = frmOpenSettings.Location.Y + frmOpenSettings.Size.Height + (int)SystemInformation.CaptionHeight + 20;

            int width = Convert.ToInt32(WidthKey.Retreive());
            FormWidth = (FormSize)width;
            if (width == 0) FormWidth = FormSize.BASIC_WIDTH;
            if (ModeKey.Retreive() == "0")
            {
                frmTSIOpenExpand_button.Text = BasicButtonText;
                this.Size = DialogSize(FormSize.BASIC_WIDTH);
                this.MaximumSize = DialogSize(BasicWidth);
                this.MinimumSize = DialogSize(BasicWidth);
            }
            else if (ModeKey.Retreive() == "True")
            {
                frmTSIOpenExpand_button.Text = AdvancedButtonText;
                this.MaximumSize = DialogSize(FormSize.MAX_WIDTH);
                this.MinimumSize = DialogSize(BasicWidth);
                this.Size = FormWidthIsDefault ? DialogSize(FormSize.MAX_WIDTH) : DialogSize(FormWidth);
            }
            else
            {
                frmTSIOpenExpand_button.Text = BasicButtonText;
                this.Size = DialogSize(FormSize.BASIC_WIDTH);
                this.MaximumSize = DialogSize(BasicWidth);
                this.MinimumSize = DialogSize(BasicWidth);
            }

        }
        /// <summary>
        /// Switches between modes and stores "True" or "False"; RetrieveProperty reads "False"
        /// through its final else branch as basic.
        /// </summary>
        private void ToggleAdvancedMode()
        {
            Config.SaveToReg WidthKey = new Config.SaveToReg("TSIOpenWidth");
            Config.SaveToReg ModeKey = new Config.SaveToReg("TSIOpenAdvanced");
            if (ModeKey.Retreive() != "True")
            {
                frmTSIOpenExpand_button.Text = AdvancedButtonText;
                this.MaximumSize = DialogSize(FormSize.MAX_WIDTH);
                this.MinimumSize = DialogSize(BasicWidth);
                this.Size = FormWidthIsDefault ? DialogSize(FormSize.MAX_WIDTH) : DialogSize(FormWidth);
                ModeKey.Store("True");
            }
            else
            {
                frmTSIOpenExpand_button.Text = BasicButtonText;
                this.Size = DialogSize(FormSize.BASIC_WIDTH);
                this.MaximumSize = DialogSize(BasicWidth);
                this.MinimumSize = DialogSize(BasicWidth);
                ModeKey.Store("False");
            }
        }

        /// <summary>
        /// The height is BasicHeight in both overloads, so only the width changes between modes.
        /// </summary>
        private System.Drawing.Size DialogSize(FormSize Width)
        {
            return new System.Drawing.Size((int)Width, BasicHeight);
        }
        private System.Drawing.Size DialogSize(int Width)
        {
            return new System.Drawing.Size((int)Width, BasicHeight);
        }

        /// <summary>
        /// Stores the TSI name under "TSIOpenSelectedTSI"; StoredSelectedTSIName and
        /// RetrieveSelectedTSI read it back.
        /// </summary>
        private void SaveSelectedTSI(String TSIName)
        {
            Config.SaveToReg Selected = new Config.SaveToReg("TSIOpenSelectedTSI");
            Selected.Store(TSIName);
        }

        private String RetrieveSelectedTSI()
        {
            Config.SaveToReg Selected = new Config.SaveToReg("TSIOpenSelectedTSI");
            return Selected.Retreive();
        }
    #endregion
        /// <summary>
        /// Refuses paths under five characters, so a root such as "C:\" (three) is rejected, as is
        /// the default open folder. Otherwise it deletes the folder's own *.tc2 and *.ext files and
        /// files named like the tsiroot file; subfolders are not searched.
        /// </summary>
        static public void ClearTempFiles(String directory)
        {
            if (directory.Length < 5)
            {
                MessageBox.Show("Temp file delete path " + directory + " too short", "", MessageBoxButtons.OK);
                return;
            }
            else if ( Utils.PathsAreEqual(directory, Config.OpenFolder))
            {
                MessageBox.Show("Temp file path " + directory + "must not be DEFAULT file folder " + Config.OpenFolder, "", MessageBoxButtons.OK);
                return;
            }
            // delete the file
            {

                foreach ( String filename in System.IO.Directory.GetFiles(directory, "*.tc2"))
                {
                    System.IO.File.Delete(filename);
                }
                foreach (String filename in System.IO.Directory.GetFiles(directory, "*.ext"))
                {
                    System.IO.File.Delete(filename);
                }
                foreach (String filename in System.IO.Directory.GetFiles(directory, TsiSSH.default_tsiroot_file))
                {
                    System.IO.File.Delete(filename);
                }
            }
        }
        /// <summary>
        /// Acts only when Redis is in use and the open remote session file is its TSI's current
        /// config; each address of the given TSI that reports unsaved changes gets a save command.
        /// </summary>
        public void RefreshUnsavedRemoteConfig(TSIOpenSettings TSI)
        {
            //If this is the currently running config, but with unsaved changes, then save it to TSI for locking purposes so the files can't be deleted until this run closed down
            if (Config.SendCFGToRedis && frmTallySystem.FileIsTsiCurrentConfig(Session.RemoteSessionTSIName, Session.RemoteSessionFile))
            {
                String ip = null;
                int i = 0;
                while ((ip = TSI.GetIPAddress(ref i)) != null)
                {
                    if (TSIOpenSettings.GetTsiCurrentConfigSaveStateFromRedis(ip) == false) TSIOpenSettings.CommandRedisSaveCurrentConfig(ip);
                }
            }
        }

        /// <summary>
        /// Sends the first SelectedConfig entry as the new current config to every address of the
        /// TSI.
        /// </summary>
        public void RefreshCurrentRemoteConfig(TSIOpenSettings TSI)
        {
            String ip = null;
            int i = 0;
            while ((ip = TSI.GetIPAddress(ref i)) != null)
            {
                TSIOpenSettings.CommandRedisChangeCurrentConfig(ip, TSI.SelectedConfig[0]);
            }
        }
        /// <summary>
        /// Same as RefreshCurrentRemoteConfig, but sends the given name instead of entry 0.
        /// </summary>
        public void SetCurrentRemoteConfig(TSIOpenSettings TSI, String ConfigName)
        {
            String ip = null;
            int i = 0;
            while ((ip = TSI.GetIPAddress(ref i)) != null)
            {
                TSIOpenSettings.CommandRedisChangeCurrentConfig(ip, ConfigName);
            }
        }

        /// <summary>
        /// After the duplicate, the new file has to be found by a node whose text equals the typed
        /// name exactly; if none matches, nothing more happens. Selecting it fires the file
        /// AfterSelect handler. It is then made current locally and in Redis on every address, and
        /// TsiToLoad tells the main window what to open. The button's DialogResult closes the
        /// dialog.
        /// </summary>
        private void frmTSIOpenAsButton_Click(object sender, EventArgs e)
        {
            // The new name is read first: refilling the file view after the duplicate can select
            // other files (Mono does so as it clears the nodes), which rewrites the rename box.
            String newName = frmTSIFileRename_TextBox.Text;
            this.frmTSIDuplicateAsButton_Click(sender, e);
            foreach ( TreeNode node in frmTSIFileView.Nodes)
            {
                if ( node.Text == newName)
                {
                    this.frmTSIFileView.SelectedNode = node;
                    TSIOpenSettings TSI = SelectedTSI();
                    Boolean selected, changed;
                    SetCurrentConfig(TSI, out selected, out changed);
                    SetCurrentRemoteConfig(TSI, node.Text);
                    frmTallySystem.TsiToLoad = TSI;
                    return;
                }
            }
        }
    }

}
