using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TallyConsoleApplication.SSH_handler;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Moves session files between the local temp folder (Config.LocalTempFolder) and a unit's
    /// configuration folder over SFTP, and opens a fetched session through the load delegate. A
    /// session travels as its .tc2 file plus its optional extension (.ext) file.
    /// </summary>
    public class frmTsiRemoteFiles
    {
        private readonly frmTallySystem tallySystem;
        private readonly dlgInitializeSessionLoad loadSession;
        private readonly TsiSSH ssh = new TsiSSH();

        public frmTsiRemoteFiles(frmTallySystem ts, dlgInitializeSessionLoad load)
        {
            tallySystem = ts;
            loadSession = load;
        }

        private static string ExtensionFile(string file)
        {
            return Path.GetFileNameWithoutExtension(file) + TsiSSH.default_extension_file_extension;
        }

        /// <summary>
        /// Warns when the unit's current configuration is no longer among its .tc2 files.
        /// </summary>
        public void CheckTSIConfigs(TSIOpenSettings tsi)
        {
            string ip = TSIRemoteSession.GetValidIPAddressForTSI(tsi);
            string current = tsi.SelectedConfig == null || tsi.SelectedConfig.Length == 0 ? null : tsi.SelectedConfig[0];
            if (ip == null || string.IsNullOrEmpty(current))
                return;
            List<string> files = new List<string>();
            ssh.ListDirectory(ip, TsiSSH.default_tc2_directory, ref files, tallySystem);
            if (!files.Contains(current.Trim('"')))
            {
                MessageBox.Show("The current configuration " + current + " is no longer on " + tsi.TSIName, "Remote Configuration Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Copies the session's extension file, if any, into the local temp folder.
        /// </summary>
        public void CopySupportFiles(string sessionFile)
        {
            string source = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sessionFile)), ExtensionFile(sessionFile));
            if (File.Exists(source))
                File.Copy(source, Config.LocalTempFolder + ExtensionFile(sessionFile), true);
        }

        /// <summary>
        /// Uploads the session (from the local temp folder) to each address of the unit; with
        /// reboot set the root file is then rewritten so the unit restarts on it.
        /// </summary>
        public void frmTSIRemoteFileUpload(TSIOpenSettings tsi, string file, bool reboot)
        {
            string name = Path.GetFileName(file);
            TSIOpenSettings.UpdateAction1 upload = new TSIOpenSettings.UpdateAction1(ssh.TsiSSHupload);
            bool ok = TSIOpenSettings.TSIFilesWrite(tsi, TsiSSH.default_tc2_directory, name, Config.LocalTempFolder, name, upload, tallySystem);
            if (ok && File.Exists(Config.LocalTempFolder + ExtensionFile(name)))
                ok = TSIOpenSettings.TSIFilesWrite(tsi, TsiSSH.default_tc2_directory, ExtensionFile(name), Config.LocalTempFolder, ExtensionFile(name), upload, tallySystem);
            if (!ok)
            {
                MessageBox.Show(name + " was not uploaded to " + tsi.TSIName, "File Transfer Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (reboot)
                frmTSIOpen.WriteRemoteRootFile(tsi, tallySystem, true);
        }

        /// <summary>
        /// Fetches and opens the unit's current configuration.
        /// </summary>
        public void frmTSIDownloadGivenTsiCurrentConfig(TSIOpenSettings tsi)
        {
            string current = tsi.SelectedConfig == null || tsi.SelectedConfig.Length == 0 ? null : tsi.SelectedConfig[0];
            if (string.IsNullOrEmpty(current))
            {
                MessageBox.Show(tsi.TSIName + " has no current configuration", "Remote Configuration Manager", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            frmTSIRemoteFileOpen(tsi, current.Trim('"'));
        }

        /// <summary>
        /// Downloads the session (and its extension file when the unit has one) into the local
        /// temp folder, then loads it through the load delegate.
        /// </summary>
        public void frmTSIRemoteFileOpen(TSIOpenSettings tsi, string file)
        {
            string ip = TSIRemoteSession.GetValidIPAddressForTSI(tsi);
            string name = Path.GetFileName(file);
            if (ip == null || !ssh.TsiSSHdownload(ip, TsiSSH.default_tc2_directory, name, Config.LocalTempFolder, name, tallySystem))
            {
                MessageBox.Show(name + " could not be downloaded from " + tsi.TSIName, "File Transfer Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            ssh.TsiSSHdownload(ip, TsiSSH.default_tc2_directory, ExtensionFile(name), Config.LocalTempFolder, ExtensionFile(name), tallySystem);
            if (loadSession != null)
                loadSession(Config.LocalTempFolder + name, tsi.TSIName);
        }
    }
}
