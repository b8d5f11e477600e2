using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TallyConsoleApplication.Communication;
using TallyConsoleApplication.SSH_handler;
using TSIBackupManagerLib;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Main window: settings at start, the Remote Configuration Manager's unit list, SSH status,
    /// session backup to a unit and restore from it.
    /// </summary>
    public partial class frmTallySystem
    {
        #region Settings and window position
        private const string WINDOW_POSITION = "MainWindowPosition";

        /// <summary>
        /// Loads the application settings, the options, the developer flags and the units' SSH
        /// account (SSHUser, SSHPassword) from the registry.
        /// The backup query of a unit (not a registry setting) is automatic: TCP first, then UDP
        /// when TCP gets no answer.
        /// </summary>
        private void LoadRegistrySettings()
        {
            Config.LoadAppRegistrySettings();
            Config.LoadConfigRegistrySettings();
            Config.GetDevRegKeys();
            Config.autoBackupQuery = true;
            Config.LoadSSHRegistrySettings();
        }

        /// <summary>
        /// Puts the window where it was last closed ("x,y,width,height,maximized" in the registry)
        /// if that place is on a screen, and stores the position again when the window closes.
        /// </summary>
        private void RestoreWindowPosition()
        {
            string[] v = Convert.ToString(Config.LoadConfigRegSetting_Bool(WINDOW_POSITION)).Split(',');
            int[] n = new int[4];
            if (v.Length == 5 && Enumerable.Range(0, 4).All(i => int.TryParse(v[i], out n[i])))
            {
                Rectangle bounds = new Rectangle(n[0], n[1], n[2], n[3]);
                if (bounds.Width > 0 && bounds.Height > 0 && Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(bounds)))
                {
                    StartPosition = FormStartPosition.Manual;
                    Bounds = bounds;
                }
                if (v[4] == "1")
                    WindowState = FormWindowState.Maximized;
            }
            FormClosing += (sender, e) =>
            {
                Rectangle r = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
                new Config.SaveToReg(WINDOW_POSITION).Store(string.Format("{0},{1},{2},{3},{4}", r.X, r.Y, r.Width, r.Height, WindowState == FormWindowState.Maximized ? 1 : 0));
            };
        }

        /// <summary>
        /// On exit a modified session may be saved first (Cancel keeps the window open); then the
        /// application settings, with the startup session and the recent files, are saved and the
        /// temp folder is released.
        /// </summary>
        private void frmTallySystem_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!PromptSaveModifiedSession())
            {
                e.Cancel = true;
                return;
            }
            Config.SaveAppRegistrySettings();
            Config.CloseTempFolder();
        }
        #endregion

        #region Remote Configuration Manager unit list
        /// <summary>
        /// The units known to the Remote Configuration Manager. A field: it is passed by ref.
        /// </summary>
        public static TSIOpenSettingsList TsiSettingsList = new TSIOpenSettingsList();

        /// <summary>
        /// Makes sure the TSI list file exists and can be read: a missing file is created empty,
        /// an unreadable one is kept as .bad and replaced by an empty list.
        /// </summary>
        private void CheckAndEditTSIListFile()
        {
            string path = Config.TsiListFilePath;
            TSIOpenSettingsList probe = new TSIOpenSettingsList();
            if (File.Exists(path) && TSIOpenSettings.LoadTSISettings(ref probe, path))
                return;
            if (File.Exists(path))
            {
                File.Copy(path, path + ".bad", true);
                MessageBox.Show("The TSI list file " + path + " could not be read and has been replaced by an empty list.\nThe old file is kept as " + path + ".bad",
                    "TSI List", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            TSIOpenSettings.StoreTSISettings(new TSIOpenSettingsList());
        }

        /// <summary>
        /// With Config.PrecheckTsiConnections set, a unit is taken to be online when one of its
        /// addresses answers over SSH within Config.PrecheckTimeout ms.
        /// </summary>
        private void TestTsiConnections(TSIOpenSettingsList list, frmTallySystem ts)
        {
            if (!Config.PrecheckTsiConnections)
                return;
            TsiSSH ssh = new TsiSSH();
            foreach (TSIOpenSettings tsi in list.List)
            {
                bool online = false;
                string ip;
                int index = 0;
                while (!online && (ip = tsi.GetIPAddress(ref index)) != null)
                {
                    online = PhysicalSessionFile.ValidIPv4String(ip) && ssh.TsiSSHTest(ip, Config.PrecheckTimeout, ts);
                }
                tsi.AssumeOnline = online;
            }
        }
        /// <summary>
        /// File / Open From TSI: the Remote Configuration Manager on the units (live), loading a
        /// configuration it opens through InitializeSessionLoad; after it closes, a configuration
        /// made current on opening is completed (frmTSIOpen.frmTSIRestartDownloadedTsi).
        /// </summary>
        private void openFromTsiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frmTSIOpen dialog = new frmTSIOpen(this, new dlgInitializeSessionLoad(InitializeSessionLoad)))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    frmTSIOpen.frmTSIRestartDownloadedTsi(this);
            }
        }
        #endregion

        #region SSH status
        private ToolStripStatusLabel sshStatusLabel;

        /// <summary>
        /// Shows an SSH transfer message in the status strip (red unless the state is neutral);
        /// an empty message clears it. Safe to call from any thread.
        /// </summary>
        public void SSHStatusToolbarUpdate(string message, Constants.ErrorState errStatus)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new Action<string, Constants.ErrorState>(SSHStatusToolbarUpdate), message, errStatus);
                return;
            }
            if (sshStatusLabel == null)
            {
                sshStatusLabel = new ToolStripStatusLabel();
                statusStrip.Items.Add(sshStatusLabel);
            }
            sshStatusLabel.Text = message ?? "";
            sshStatusLabel.ForeColor = errStatus == Constants.ErrorState.Neutral ? SystemColors.ControlText : Color.Red;
        }
        #endregion

        #region Backup to a unit
        private readonly object updateBackupStatusBarLock = new object();
        private int backupStatusBarItemCount;

        /// <summary>
        /// The session backup to a unit (FTP) is offered when configurations are not distributed
        /// through Redis, or when the developer flag forces it.
        /// </summary>
        private void ShowBackupSessionToTSIToolStripMenuItem()
        {
            backupSessionToTSIToolStripMenuItem.Visible = !Config._SendCFGToRedis || Config.DeveloperForceBkup;
        }

        /// <summary>
        /// Starts backing up the saved session file to the unit, with progress and failures shown
        /// in the backup status label. Null when the session has not been saved to a file.
        /// </summary>
        public TSIBackup StartBackupAfterUpload(TSISystem tsi)
        {
            string file = Session.Filename;
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return null;
            TSIBackup backup = new TSIBackup();
            backup.ProgressChanged += (sender, e) => SetBackupStatus("Config backup to " + e.TSIName + ": " + e.Progress + "%");
            backup.FinishedBackup += (sender, e) => SetBackupStatus("Config backup finished");
            backup.FailedBackup += (sender, e) => AddFailedStatusToBackupStatusToolbar();
            OrderedDictionary files = new OrderedDictionary();
            files.Add(Path.GetFileName(file), file);
            if (backup.Start(new List<TSISystem> { tsi }, files) != TSIBackup.BackupState.OK)
                AddFailedStatusToBackupStatusToolbar();
            return backup;
        }

        /// <summary>
        /// Tools / Backup Session to TSI: backs up the session file to each active unit that is
        /// not already busy with a backup. A modified session may be saved first.
        /// </summary>
        private void BackupSessionToTSI()
        {
            List<TSISystem> units = GetActiveTSIs();
            if (units == null || !PromptSaveModifiedSession())
                return;
            ClearFailedStatusFromBackupStatusToolbar();
            foreach (TSISystem tsi in units)
            {
                if (tsi.BackupProcess != null && tsi.BackupProcess.IsBackupRunning())
                {
                    Trace.TraceEvent("Backup to " + tsi.Name + " skipped: a previous backup process is still running...");
                    continue;
                }
                tsi.BackupProcess = StartBackupAfterUpload(tsi);
                if (tsi.BackupProcess == null)
                {
                    MessageBox.Show(this, "Save the session to a file before backing it up.", "Backup Session to TSI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
        }

        /// <summary>
        /// Tools / Clear TSI Backup Directory: after confirmation, deletes the backup folder
        /// contents on each active unit on a worker thread, then queries the backup state again.
        /// </summary>
        private void ClearTSIBackupDirectory()
        {
            List<TSISystem> units = GetActiveTSIs();
            if (units == null || MessageBox.Show(this, "Delete all session backups on " + string.Join(", ", units.Select(t => t.Name)) + "?",
                "Clear TSI Backup Directory", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            TSIBackup clear = new TSIBackup();
            clear.FinishedBackup += (sender, e) => SetBackupStatus(e.FinishedBackupInfo);
            clear.FailedBackup += (sender, e) => ShowRestoreResult("Clearing the backups on " + e.TSIName + " failed:\n" + e.FailedDescription, MessageBoxIcon.Error);
            Task.Run(() =>
            {
                clear.ClearFilesFromTSI(units);
                units.ForEach(t => t.RunBackupQuery());
            });
        }

        /// <summary>
        /// The active units; null, after telling the user, when there are none.
        /// </summary>
        private List<TSISystem> GetActiveTSIs()
        {
            List<TSISystem> units = TSISystemList.tsiSystemList.Cast<TSISystem>().Where(t => t.Active).ToList();
            if (units.Count == 0)
            {
                MessageBox.Show(this, "There is no active TSI in the session.", "TSI Backup", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            return units;
        }

        /// <summary>
        /// A round of backups (an upload or Backup Session to TSI) starts with no failure shown.
        /// </summary>
        private void ClearFailedStatusFromBackupStatusToolbar()
        {
            lock (updateBackupStatusBarLock)
            {
                backupStatusBarItemCount = 0;
                backupProgressLabel.Image = null;
                backupProgressLabel.Text = "";
            }
        }

        private void SetBackupStatus(string text)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new Action<string>(SetBackupStatus), text);
                return;
            }
            // A failure shown stays until the next round of backups starts.
            if (backupStatusBarItemCount == 0)
            {
                backupProgressLabel.Text = text;
            }
        }
        #endregion

        #region Backup state of the connected units
        private ToolStripStatusLabel tsiBackupStateLabel;

        /// <summary>
        /// Shows, beside the backup progress label, the backup state and free disk space last
        /// reported by each connected unit with Backup set; red when a backup is missing, damaged
        /// or out of date, the unit did not answer, or free space is below the configured minimum.
        /// Safe to call from any thread.
        /// </summary>
        public void UpdateConnectedTSIBackupStateToolbar()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new MethodInvoker(UpdateConnectedTSIBackupStateToolbar));
                return;
            }
            if (tsiBackupStateLabel == null)
            {
                tsiBackupStateLabel = new ToolStripStatusLabel();
                tsiBackupStateLabel.BorderSides = ToolStripStatusLabelBorderSides.Left;
                tsiBackupStateLabel.BorderStyle = Border3DStyle.SunkenOuter;
                statusStrip.Items.Insert(statusStrip.Items.IndexOf(backupProgressLabel) + 1, tsiBackupStateLabel);
            }
            List<string> states = new List<string>();
            List<string> details = new List<string>();
            bool warning = false;
            foreach (TSISystem tsi in TSISystemList.tsiSystemList)
            {
                if (!tsi.Backup || tsi.TSISocket == null || !tsi.TSISocket.IsConnected())
                    continue;
                bool ok;
                string state = BackupStateText(tsi, out ok);
                if (tsi.CurrentFreeSpace != -1)
                {
                    state += ", " + FormatDiskSize(tsi.CurrentFreeSpace) + " free" + (tsi.CurrentTotalSpace != -1 ? " of " + FormatDiskSize(tsi.CurrentTotalSpace) : "");
                    ok &= !Config.UseMinBackupFreeSpace || tsi.CurrentFreeSpace >= (double)Config.MinBackupFreeSpace * 1024;
                }
                warning |= !ok;
                states.Add(tsi.Name + ": " + state);
                details.Add(tsi.Name + " (" + tsi.IPAddress + "): " + tsi.BackupProtocolUsed + " " + tsi.CommMsg);
            }
            tsiBackupStateLabel.Visible = states.Count > 0;
            tsiBackupStateLabel.Text = string.Join(" | ", states);
            tsiBackupStateLabel.ToolTipText = string.Join(Environment.NewLine, details);
            tsiBackupStateLabel.ForeColor = warning ? Color.Red : SystemColors.ControlText;
        }

        /// <summary>
        /// The state of the unit's backup files (one status per file); ok when all are valid and
        /// none is known to be out of date.
        /// </summary>
        private static string BackupStateText(TSISystem tsi, out bool ok)
        {
            List<UDPProtocol.FileControlActionValidateStatus> valid = tsi.BackupValidationStatus ?? new List<UDPProtocol.FileControlActionValidateStatus>();
            List<UDPProtocol.ConfigStatus> config = tsi.BackupConfigStatus ?? new List<UDPProtocol.ConfigStatus>();
            ok = false;
            if (tsi.BackupProtocolUsed != null && tsi.BackupProtocolUsed.StartsWith("Fail"))
                return "no backup reply";
            if (valid.Contains(UDPProtocol.FileControlActionValidateStatus.INVALID))
                return "backup invalid";
            if (valid.Contains(UDPProtocol.FileControlActionValidateStatus.NOT_FOUND))
                return "no backup";
            if (valid.Count == 0 || valid.Contains(UDPProtocol.FileControlActionValidateStatus.NONE))
            {
                ok = true;
                return "backup state unknown";
            }
            if (config.Contains(UDPProtocol.ConfigStatus.OUT_OF_DATE))
                return "backup out of date";
            ok = true;
            return config.Count > 0 && config.All(c => c == UDPProtocol.ConfigStatus.CURRENT) ? "backup current" : "backup valid";
        }

        private static string FormatDiskSize(int bytes)
        {
            return bytes >= 1024 * 1024 ? (bytes / (1024.0 * 1024)).ToString("0.0") + " MB" : (bytes / 1024) + " KB";
        }
        #endregion

        #region Restore from a unit
        /// <summary>
        /// Restores a session backed up on a unit into the backup folder.
        /// </summary>
        private readonly TSIRestoreManager restoreProcess = new TSIRestoreManager();

        private void restore_FailedFTPDownload(object sender, RestoreEventArgs e)
        {
            ShowRestoreResult("The backup could not be downloaded from " + e.IPAddress + ":\n" + e.Error.Message, MessageBoxIcon.Error);
        }

        private void restore_FailedRestore(object sender, RestoreEventArgs e)
        {
            ShowRestoreResult("The backup from " + e.IPAddress + " could not be restored:\n" + e.Error.Message, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Opens the restored session.
        /// </summary>
        private void restore_FinishedRestore(object sender, RestoreEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, RestoreEventArgs>(restore_FinishedRestore), sender, e);
                return;
            }
            OpenSession(e.FileName);
        }

        /// <summary>
        /// File / Open Backup On TSI: picks an active unit and one of the session backups in its
        /// TSIBCKUP folder, restores it into the backup folder on a worker thread, and opens it
        /// when done (restore_FinishedRestore).
        /// </summary>
        private void OpenBackupOnTSI()
        {
            if (restoreProcess.IsRunning)
            {
                MessageBox.Show(this, "A restore is already running.", "Open Backup On TSI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            List<TSISystem> units = GetActiveTSIs();
            if (units == null || !PromptSaveModifiedSession())
                return;
            string unitName = PickItem("Open Backup On TSI", "TSI:", units.Select(t => t.Name).ToList());
            if (unitName == null)
                return;
            TSISystem tsi = units.First(t => t.Name == unitName);
            List<FTPFileProperty> files = new List<FTPFileProperty>();
            try
            {
                Cursor = Cursors.WaitCursor;
                new FTPHelper().FTPListDirectory("ftp://" + tsi.IPAddress + "/TSIBCKUP", files, false);
            }
            catch (System.Net.WebException ex)
            {
                MessageBox.Show(this, "The backups on " + tsi.Name + " (" + tsi.IPAddress + ") could not be listed:\n" + ex.Message, "Open Backup On TSI", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            // Each backed-up session has a manifest <name>.txt beside its chunks.
            List<string> sessions = files.Where(f => f.name.EndsWith(".txt", StringComparison.OrdinalIgnoreCase)).Select(f => Path.GetFileNameWithoutExtension(f.name)).ToList();
            if (sessions.Count == 0)
            {
                MessageBox.Show(this, "There is no session backup on " + tsi.Name + ".", "Open Backup On TSI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string sessionName = PickItem("Open Backup On TSI", "Session backup on " + tsi.Name + ":", sessions);
            if (sessionName == null)
                return;
            Directory.CreateDirectory(Config.BackupFilesFolder);
            restoreProcess.Start(tsi.IPAddress, sessionName, Config.BackupFilesFolder);
        }

        /// <summary>
        /// Lets the user pick one of items; a single item is taken without asking. Null on cancel.
        /// </summary>
        private string PickItem(string title, string prompt, List<string> items)
        {
            if (items.Count == 1)
                return items[0];
            using (Form form = new Form())
            {
                Label label = new Label { Text = prompt, Location = new Point(12, 9), AutoSize = true };
                ListBox list = new ListBox { Location = new Point(12, 28), Size = new Size(296, 150) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 188) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(233, 188) };
                list.Items.AddRange(items.ToArray());
                list.SelectedIndex = 0;
                list.DoubleClick += (sender, e) => form.DialogResult = DialogResult.OK;
                form.Text = title;
                form.ClientSize = new Size(320, 223);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.Controls.AddRange(new Control[] { label, list, ok, cancel });
                return form.ShowDialog(this) == DialogResult.OK ? (string)list.SelectedItem : null;
            }
        }

        private void ShowRestoreResult(string text, MessageBoxIcon icon)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string, MessageBoxIcon>(ShowRestoreResult), text, icon);
                return;
            }
            MessageBox.Show(text, "Restore", MessageBoxButtons.OK, icon);
        }
        #endregion
    }
}
