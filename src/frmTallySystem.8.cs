using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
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
        /// Loads the application settings, the options and the developer flags from the registry.
        /// </summary>
        private void LoadRegistrySettings()
        {
            Config.LoadAppRegistrySettings();
            Config.LoadConfigRegistrySettings();
            Config.GetDevRegKeys();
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

        private void SetBackupStatus(string text)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new Action<string>(SetBackupStatus), text);
                return;
            }
            backupProgressLabel.Text = text;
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
        /// Offers to open the restored session.
        /// </summary>
        private void restore_FinishedRestore(object sender, RestoreEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, RestoreEventArgs>(restore_FinishedRestore), sender, e);
                return;
            }
            if (MessageBox.Show("The session was restored to " + e.FileName + ".\nOpen it now?", "Restore", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                SetupSession(e.FileName);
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
