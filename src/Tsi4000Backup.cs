/*
 * Copies a TSI's files over SSH in either direction: Backup downloads remotePath into localPath
 * and Restore uploads localPath to remotePath.
 */
using System;

namespace TallyConsoleApplication
{
    class Tsi4000Backup
    {
        public void Backup(String IPAddress, String remotePath, String localPath, frmTallySystem ts)
        {
            TallyConsoleApplication.SSH_handler.TsiSSH tsi = new TallyConsoleApplication.SSH_handler.TsiSSH();
            tsi.DownloadDirectory(IPAddress, remotePath, localPath, filter, ts);
        }

        public void Restore(String IPAddress, String remotePath, String localPath, frmTallySystem ts)
        {
            TallyConsoleApplication.SSH_handler.TsiSSH tsi = new TallyConsoleApplication.SSH_handler.TsiSSH();
            tsi.UploadDirectory(IPAddress, remotePath, localPath, filter, ts);
        }

        /// <summary>
        /// Extension filter handed to TsiSSH, shared by both directions.
        /// </summary>
        String[] filter = { ".acl", ".exj", ".tc2", ".wtm" };

    }
}
