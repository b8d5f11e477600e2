using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The main window's session side: the File menu's New, Open, Merge, Save and Save As, the
    /// most recently used files, libraries, the command-line merge and the window title.
    /// </summary>
    public partial class frmTallySystem
    {
        #region Fields

        private const string SESSION_FILE_FILTER = "Session files (*.tc2)|*.tc2|All files (*.*)|*.*";

        /// <summary>
        /// The menu can show up to this many recent files; Config keeps fewer.
        /// </summary>
        private const int MAX_MRU_MENU_ITEMS = 10;

        private frmSessionLoadProgress sessionLoadForm;
        private string cmdLineReplaceTSIName;
        private string cmdLineReplaceTSIIP;
        private string customInterfaceFile;

        /// <summary>
        /// Reads and writes the session's sections.
        /// </summary>
        private Session session = new Session();

        private static bool sessionModified = false;

        /// <summary>
        /// The window's own title, taken the first time the title is refreshed.
        /// </summary>
        private static string titleBase = null;

        #endregion

        #region Session state and title

        /// <summary>
        /// True when the session has changes that are not saved.
        /// </summary>
        public static bool SessionModified
        {
            get { return sessionModified; }
        }

        /// <summary>
        /// Marks the session changed or saved. The title shows the change unless keepTitle is set.
        /// </summary>
        public static void SetModifiedSession(bool modified, bool keepTitle)
        {
            sessionModified = modified;
            if (!keepTitle && mainFormControl != null && !mainFormControl.InvokeRequired)
            {
                mainFormControl.RefreshTitleHeader(mainFormControl);
            }
        }

        public void RefreshTitleHeader(Form form)
        {
            RefreshTitleHeader(form, null);
        }

        /// <summary>
        /// Shows the session's name (its full path when Config.ShowFullSessionPath is set), a "*"
        /// when it is modified, and the TSI a remote session belongs to. reason is only traced.
        /// </summary>
        public void RefreshTitleHeader(Form form, string reason)
        {
            if (form == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(reason))
            {
                Utils.WriteDebugOutput07(reason);
            }
            if (titleBase == null)
            {
                titleBase = form.Text;
            }
            string name = Session.Filename;
            if (name != Session.NEW_SESSION_NAME && !Config.ShowFullSessionPath)
            {
                name = Path.GetFileName(name);
            }
            string title = titleBase + " - " + name + (sessionModified ? " *" : "");
            if (Utils.StringIsPopulated(Session.RemoteSessionTSIName))
            {
                title = title + "  [TSI: " + Session.RemoteSessionTSIName + "]";
            }
            form.Text = title;
        }

        public void SetActiveSession(string fileName, string tsiName)
        {
            SetActiveSession(this, fileName, tsiName);
        }

        /// <summary>
        /// Makes fileName the open session: its name, the startup session, the recent files and
        /// the title of form. tsiName is the TSI the session belongs to, or empty.
        /// </summary>
        public void SetActiveSession(frmTallySystem form, string fileName, string tsiName)
        {
            Session.Filename = fileName;
            if (Session.Filename == Session.NEW_SESSION_NAME)
            {
                Session.SetRemoteSessionInfo(form, "", "", "", "");
            }
            else
            {
                Config.StartupSessionTsiName = tsiName ?? "";
                Config.SetStartupSessionFile(tsiName, fileName, false);
                // Working copies in the temp folder are not offered as recent files.
                if (!Utils.PathsAreEqual(Utils.GetDirectoryWithTrailingBackslash(fileName), Config.LocalTempFolder))
                {
                    AddRecentFile(fileName);
                }
            }
            RefreshTitleHeader(form);
        }

        #endregion

        #region Loading

        /// <summary>
        /// Empties every session table, the inputs the signal and source grids hold in their
        /// dynamic columns, and the session's properties. Every session starts again with the
        /// predefined tally types (PGM, PST).
        /// </summary>
        public void ClearSessionData()
        {
            Tables.ClearAllTables();
            foreach (TallyTypePredefStruct predefined in predefinedTallyTypes ?? new TallyTypePredefStruct[0])
            {
                Tables.Add(Tables.tallyTypeList, new TallyType(predefined.TallyTypeName));
            }
            GetGridView(GridType.SIGNALS).ClearDynamicColumns();
            GetGridView(GridType.SOURCE).ClearDynamicColumns();
            Session.ClearSessionProperties();
            Session.Filename = Session.NEW_SESSION_NAME;
            SetModifiedSession(false, true);
        }

        /// <summary>
        /// Merges the active library files read-only; entries already in the tables are kept.
        /// A relative library name is taken from Config.LibraryFolder.
        /// </summary>
        public void LoadLibraries()
        {
            foreach (string library in Config.GetActiveLibraries())
            {
                if (string.IsNullOrEmpty(library))
                {
                    continue;
                }
                string path = Path.IsPathRooted(library) ? library : Utils.ConcatenatePathAndFile(Config.LibraryFolder, library);
                if (!File.Exists(path))
                {
                    Trace.LogError("Library file not found: " + path);
                    continue;
                }
                ReadSessionFile(path, true, MergeType.LEAVE, true);
            }
        }

        /// <summary>
        /// Reads one file into the tables and reports a failure to the user. The files the
        /// session lists to merge after it are merged too when it is the file opened.
        /// </summary>
        private ReadStatus ReadSessionFile(string fileName, bool readOnly, MergeType mergeType, bool merge)
        {
            Exception ex = null;
            ReadStatus status = session.LoadSession(fileName, readOnly, mergeType, merge, ref ex);
            if (status == ReadStatus.FAILED)
            {
                MessageBox.Show(this, "Unable to read session file " + fileName +
                    (ex != null ? "\r\n\r\n" + ex.Message : ""), "Session", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return status;
            }
            if (status == ReadStatus.SUCCESS && !merge)
            {
                foreach (MergeSessionInfo info in Session.PendingMergeFiles)
                {
                    string path = Path.IsPathRooted(info.FileName) ? info.FileName :
                        Utils.ConcatenatePathAndFile(Path.GetDirectoryName(fileName), info.FileName);
                    if (ReadSessionFile(path, info.ReadOnly, info.MergeType, true) == ReadStatus.CANCELLED)
                    {
                        return ReadStatus.CANCELLED;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Sets each TSI named in the session's active_after_merge entries active or inactive.
        /// </summary>
        private void ApplyTSIActiveAfterMerge()
        {
            foreach (TSIActiveMergeEntry entry in Session.tsiActiveEntryAfterMerge)
            {
                TSISystem tsi = TSISystemList.GetTSISystem(entry.TSIName);
                if (tsi != null)
                {
                    tsi.Active = TSIActiveMergeEntry.GetActiveSetting(entry.ActiveSetting) == TSIActiveMergeEntry.TSIActiveStates.SET_ACTIVE;
                }
            }
        }

        /// <summary>
        /// Opens fileName as the session: clears the tables, merges the libraries, then reads the
        /// file. Returns false, with the tables possibly part-filled, when the file is missing or
        /// cannot be read.
        /// </summary>
        public bool SetupSession(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return false;
            }
            ClearSessionData();
            LoadLibraries();
            if (ReadSessionFile(fileName, false, MergeType.OVERWRITE, false) != ReadStatus.SUCCESS)
            {
                return false;
            }
            ApplyTSIActiveAfterMerge();
            SetActiveSession(fileName, Config.StartupSessionTsiName);
            RefreshSessionViews();
            SetModifiedSession(false, false);
            return true;
        }

        /// <summary>
        /// Thread-pool worker for the sessions named on the command line. It waits for the
        /// progress box, reads the files one after the other on the window's thread (the first
        /// is opened, the others merged), applies set_tsi_ip, and closes the box.
        /// </summary>
        private void MergeMultipleSessionsCmdLine(object state)
        {
            List<MergeSessionInfo> mergeList = (List<MergeSessionInfo>)state;
            frmSessionLoadProgress progress = sessionLoadForm;
            try
            {
                progress.WaitUntilShown();
                Invoke(new Action(LoadLibraries));
                string openedFile = null;
                foreach (MergeSessionInfo info in mergeList)
                {
                    progress.SetFileName(info.FileName);
                    if (!File.Exists(info.FileName))
                    {
                        Trace.LogError("Command line: session file not found: " + info.FileName);
                        continue;
                    }
                    bool merge = openedFile != null;
                    ReadStatus status = (ReadStatus)Invoke(new Func<ReadStatus>(() =>
                        ReadSessionFile(info.FileName, info.ReadOnly, info.MergeType, merge)));
                    Trace.Write("Command line: " + (merge ? "merged " : "opened ") + info.FileName +
                        (info.ReadOnly ? " read-only, " : ", ") + info.MergeType + ": " + status);
                    if (status == ReadStatus.CANCELLED)
                    {
                        break;
                    }
                    if (status == ReadStatus.SUCCESS && openedFile == null)
                    {
                        openedFile = Path.GetFullPath(info.FileName);
                    }
                }
                Invoke(new Action(() =>
                {
                    ApplyTSIActiveAfterMerge();
                    if (Config.ReplaceTSIIP)
                    {
                        TSISystem tsi = TSISystemList.GetTSISystem(cmdLineReplaceTSIName);
                        if (tsi != null)
                        {
                            tsi.IPAddress = cmdLineReplaceTSIIP;
                        }
                        else
                        {
                            Trace.LogError("'set_tsi_ip': no TSI named " + cmdLineReplaceTSIName);
                        }
                    }
                    SetActiveSession(openedFile ?? Session.NEW_SESSION_NAME, "");
                    RefreshSessionViews();
                    UpdateConnectionMenu();
                }));
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
            }
            finally
            {
                progress.CloseProgress();
            }
        }

        /// <summary>
        /// Redraws the trees that list what a session holds.
        /// </summary>
        private void RefreshSessionViews()
        {
            UpdateTreeListTSINames();
            UpdateTreeListAllPortNames();
            UpdateTreeListInterfaceDeviceNames();
            UpdateTreeListGPIInputUnits();
            UpdateTreeListGPIOutputNames();
            UpdateTreeListUMDNames();
            UpdateTreeListSourceNames();
            UpdateTreeListSignalNames();
            UpdateTreeListDestinationNames();
            UpdateTreeListInputDefinitionNames();
            UpdateTallyAreaTree();
            UpdateTreeListStatusDeviceExpressions();
            UpdateTreeListOutputControlExpressions();
            UpdateTreeListExtendedGlobalExpressions();
            UpdateTreeListMonitorWalls();
            UpdateTreeListRCPLayouts();
            UpdateTreeListRCPButtonGroups();
            // The group headers under RCP Macros, with each group's macros.
            UpdateTreeListRCPButtonGroupProperties();
            UpdateTreeListTallyMaps();
        }

        #endregion

        #region Recent files

        private void AddRecentFile(string fileName)
        {
            if (Config.MRUList.Contains(fileName))
            {
                Config.MoveMRUItemToTop(fileName);
                Config.SaveMRUListRegSetting();
            }
            else
            {
                Config.AddMRUItem(fileName);
            }
            RefreshMRUItemsInMenu();
        }

        /// <summary>
        /// Lists Config.MRUList, newest first, under the File menu's recent files item.
        /// </summary>
        public void RefreshMRUItemsInMenu()
        {
            MRUMenuItem.DropDownItems.Clear();
            for (int i = 0; i < Config.MRUList.Count && i < MAX_MRU_MENU_ITEMS; i++)
            {
                ToolStripMenuItem item = new ToolStripMenuItem("&" + ((i + 1) % 10) + " " + Config.MRUList[i]);
                item.Name = "MRUMenuItem" + (i + 1);
                item.Tag = Config.MRUList[i];
                item.Click += MRUItem_Click;
                MRUMenuItem.DropDownItems.Add(item);
            }
            MRUMenuItem.Enabled = MRUMenuItem.DropDownItems.Count > 0;
        }

        private void MRUItem_Click(object sender, EventArgs e)
        {
            OpenSession((string)((ToolStripItem)sender).Tag);
        }

        #endregion

        #region File menu

        /// <summary>
        /// Asks whether to save a modified session. Returns false when the user cancels.
        /// </summary>
        public bool PromptSaveModifiedSession()
        {
            if (!sessionModified)
            {
                return true;
            }
            switch (MessageBox.Show(this, "The session has been modified. Save the changes?", "Session",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    return SaveSession();
                case DialogResult.No:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Asks for a session file; null when the user cancels.
        /// </summary>
        private string AskSessionFile(string title, string folder, bool save)
        {
            FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
            using (dialog)
            {
                dialog.Title = title;
                dialog.Filter = SESSION_FILE_FILTER;
                dialog.DefaultExt = "tc2";
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    dialog.InitialDirectory = folder;
                }
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return null;
                }
                return dialog.FileName;
            }
        }

        /// <summary>
        /// File / New: an empty session holding only the libraries.
        /// </summary>
        public void NewSession()
        {
            if (PromptSaveModifiedSession())
            {
                ResetToNewSession();
            }
        }

        /// <summary>
        /// File / Open: asks for a file in Config.OpenFolder and opens it.
        /// </summary>
        public void OpenSession()
        {
            if (!PromptSaveModifiedSession())
            {
                return;
            }
            string fileName = AskSessionFile("Open Session", Config.OpenFolder, false);
            if (fileName != null)
            {
                Config.OpenFolder = Utils.GetDirectoryWithTrailingBackslash(fileName);
                OpenSessionFile(fileName);
            }
        }

        /// <summary>
        /// Opens fileName (a recent file) after asking to save a modified session.
        /// </summary>
        public void OpenSession(string fileName)
        {
            if (PromptSaveModifiedSession())
            {
                OpenSessionFile(fileName);
            }
        }

        /// <summary>
        /// File / Open local backup: asks for a file in the backup folder and opens it.
        /// </summary>
        public void OpenLocalBackupFile()
        {
            if (!PromptSaveModifiedSession())
            {
                return;
            }
            string fileName = AskSessionFile("Open Local Backup", Config.BackupFilesFolder, false);
            if (fileName != null)
            {
                OpenSessionFile(fileName);
            }
        }

        private void OpenSessionFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                MessageBox.Show(this, "Session file not found: " + fileName, "Session", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!SetupSession(fileName))
            {
                // A part-read file is not left behind as the session.
                ResetToNewSession();
            }
            UpdateConnectionMenu();
        }

        /// <summary>
        /// Makes the session a new, unsaved one holding only the libraries.
        /// </summary>
        private void ResetToNewSession()
        {
            ClearSessionData();
            LoadLibraries();
            SetActiveSession(Session.NEW_SESSION_NAME, "");
            RefreshSessionViews();
            UpdateConnectionMenu();
            SetModifiedSession(false, false);
        }

        /// <summary>
        /// File / Merge and Merge as read-only: adds a file's entries to the session, asking
        /// what to do with each entry already there.
        /// </summary>
        public void MergeSession(bool readOnly)
        {
            string fileName = AskSessionFile(readOnly ? "Merge Session as Read-Only" : "Merge Session", Config.OpenFolder, false);
            if (fileName == null)
            {
                return;
            }
            ReadSessionFile(fileName, readOnly, MergeType.ASK_USER, true);
            ApplyTSIActiveAfterMerge();
            RefreshSessionViews();
            UpdateConnectionMenu();
            SetModifiedSession(true, false);
        }

        /// <summary>
        /// File / Merge libraries: the chosen files become the active libraries and are merged
        /// read-only.
        /// </summary>
        public void MergeLibraries()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Merge Libraries";
                dialog.Filter = SESSION_FILE_FILTER;
                dialog.Multiselect = true;
                if (!string.IsNullOrEmpty(Config.LibraryFolder) && Directory.Exists(Config.LibraryFolder))
                {
                    dialog.InitialDirectory = Config.LibraryFolder;
                }
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                Config.SaveActiveLibraries(dialog.FileNames);
            }
            LoadLibraries();
            RefreshSessionViews();
            UpdateConnectionMenu();
        }

        /// <summary>
        /// File / Save: saves to the session's file, or asks for one when it has none.
        /// </summary>
        public bool SaveSession()
        {
            if (Session.Filename == Session.NEW_SESSION_NAME)
            {
                return SaveSessionAs();
            }
            return SaveSessionToFile(Session.Filename);
        }

        /// <summary>
        /// File / Save As: asks for a file name and saves there.
        /// </summary>
        public bool SaveSessionAs()
        {
            string fileName = AskSessionFile("Save Session As", Config.OpenFolder, true);
            if (fileName == null)
            {
                return false;
            }
            Config.OpenFolder = Utils.GetDirectoryWithTrailingBackslash(fileName);
            return SaveSessionToFile(fileName);
        }

        /// <summary>
        /// Writes the session to fileName, first copying the file it replaces into the backup
        /// folder, and makes it the open session.
        /// </summary>
        public bool SaveSessionToFile(string fileName)
        {
            if (File.Exists(fileName) && fileName == Session.Filename)
            {
                try
                {
                    Session.BackupSession();
                }
                catch (Exception e)
                {
                    Trace.WriteException(e, false);
                }
            }
            Exception ex = null;
            if (!session.SaveSession(fileName, ref ex))
            {
                MessageBox.Show(this, "Unable to save session file " + fileName +
                    (ex != null ? "\r\n\r\n" + ex.Message : ""), "Session", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            SetModifiedSession(false, true);
            SetActiveSession(fileName, Session.RemoteSessionTSIName);
            return true;
        }

        /// <summary>
        /// File / Properties: edits the session's name, version, description, notes and DA
        /// device name.
        /// </summary>
        public void ShowSessionProperties()
        {
            SessionProperties props = Session.LibraryProperties;
            string[] labels = { "Name", "Version", "Description", "Notes", "DA device name" };
            string[] values = { props.name, props.version, props.description, props.notes, Session.DADeviceName };
            using (Form dialog = new Form())
            {
                dialog.Text = "Session Properties - " + Path.GetFileName(Session.Filename);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.ClientSize = new System.Drawing.Size(420, 40 + labels.Length * 28);
                TextBox[] boxes = new TextBox[labels.Length];
                for (int i = 0; i < labels.Length; i++)
                {
                    dialog.Controls.Add(new Label { Text = labels[i], Left = 10, Top = 13 + i * 28, Width = 100 });
                    boxes[i] = new TextBox { Text = values[i] ?? "", Left = 115, Top = 10 + i * 28, Width = 295 };
                    dialog.Controls.Add(boxes[i]);
                }
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 250, Top = 10 + labels.Length * 28, Width = 75 };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 335, Top = ok.Top, Width = 75 };
                dialog.Controls.Add(ok);
                dialog.Controls.Add(cancel);
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                props.name = boxes[0].Text;
                props.version = boxes[1].Text;
                props.description = boxes[2].Text;
                props.notes = boxes[3].Text;
                Session.DADeviceName = boxes[4].Text;
            }
            SetModifiedSession(true, false);
        }

        #endregion

        #region Sessions on a TSI

        /// <summary>
        /// Opens a session file fetched from a TSI (its local copy) as the session of that TSI.
        /// True when it was loaded. Safe to call from any thread (a Redis notice opens a unit's new
        /// current configuration from its listener thread).
        /// </summary>
        public bool InitializeSessionLoad(string sessionFile, string tsiName)
        {
            if (InvokeRequired)
            {
                return (bool)Invoke(new dlgInitializeSessionLoad(InitializeSessionLoad), sessionFile, tsiName);
            }
            if (!PromptSaveModifiedSession())
            {
                return false;
            }
            if (!SetupSession(sessionFile))
            {
                ResetToNewSession();
                return false;
            }
            Session.SetRemoteSessionInfo(this, tsiName, Path.GetFileName(sessionFile), "", "");
            SetActiveSession(this, sessionFile, tsiName);
            UpdateConnectionMenu();
            return true;
        }

        /// <summary>
        /// Before another TSI session is taken, offers to save changes to the open one.
        /// </summary>
        public void SaveRemoteSession()
        {
            if (Utils.StringIsPopulated(Session.RemoteSessionTSIName))
            {
                PromptSaveModifiedSession();
            }
        }

        /// <summary>
        /// Saves the session as file in the local temp folder, the copy that is sent to the TSI
        /// tsiName; with makeActive it becomes the open session.
        /// </summary>
        public bool TallySystemSessionSave(string tsiName, string file, bool makeActive)
        {
            string path = Utils.ConcatenatePathAndFile(Config.LocalTempFolder, Path.GetFileName(file));
            Exception ex = null;
            if (!session.SaveSession(path, ref ex))
            {
                MessageBox.Show(this, "Unable to save session file " + path +
                    (ex != null ? "\r\n\r\n" + ex.Message : ""), "Session", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (makeActive)
            {
                SetModifiedSession(false, true);
                SetActiveSession(this, path, tsiName);
            }
            return true;
        }

        #endregion
    }
}
