/*
 * Moves files between this machine and remote hosts over SFTP, lists and filters remote
 * directories, and runs shell commands over SSH, all through the SSH.NET library. Most public
 * methods are thin overloads that fill in the default user, password, port or local temp folder,
 * then call one worker per operation. The upload and download workers check names and trailing
 * path separators first. They then either borrow a caller's SftpClient or open their own through
 * connect, and they close only connections they opened themselves. The directory-wide methods open
 * one client and pass it to the per-file workers, so every file in the batch shares one session.
 * Status text goes to the frmTallySystem toolbar when a form is given, progress goes to
 * frmSSHProgressBar, and failures are mostly logged or shown in message boxes.
 */
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace TallyConsoleApplication.SSH_handler
{
    public class TsiSSH
    {
        /// <summary>
        /// The user, password and port in these shared static fields are used by every overload
        /// that takes no explicit credentials; changing one affects all later calls from every
        /// instance.
        /// </summary>
        public static string default_user = "root";
        public static string default_superuser = "root";
        public static string default_pw = "CHANGE_ME";
        /// <summary>
        /// The remote and local directory constants end in a separator because callers join them to
        /// file names by plain string concatenation.
        /// </summary>
        public static string default_template_directory = "/home/TSICFG/";
        public static string default_tc2_directory = "/home/TSICFG/TC2/";
        public static string default_tsiroot_directory = "/home/TSICFG/TC2/";
        public static string default_tsisys_directory = "/root/TSISYS/";
        public static string default_tsiroot_file = "TSIROOT.TXT";
        public static string default_tsi_config_file = "TSI-Default.tc2";
        public static string default_tsiview_list = "RemoteTSIs.json";
        /// <summary>
        /// In the download worker, a missing remote file with this extension is not logged, and a
        /// failed download of such a file skips the Utils.Breakpoint call.
        /// </summary>
        public static string default_extension_file_extension = ".ext";

        public static int default_sshport = 22;

        /// <summary>
        /// Carries the arguments of one transfer for the struct overloads of upload and download.
        /// The hostname field is passed on as the SSH user name given to connect, not as a host
        /// address.
        /// </summary>
        public struct TsiInfo
        {
            public string ip;
            public string hostname;
            public int sshport;
            public string localPath;
            public string remotePath;
            public string localFile;
            public string remoteFile;
            public string password;
        }

        /// <summary>
        /// Uses the default user, password and port. A non-null client is reused and left open.
        /// With a null client, the worker opens and closes its own connection. Both directory
        /// arguments are joined directly to file names, so they must end with a slash or backslash.
        /// </summary>
        public bool TsiSSHupload(string ip, SftpClient client, string remoteDirectory, string remoteFile,
           string localDirectory, string localFile, frmTallySystem ts = null)
        {
            return TsiSSHupload(ip, client, remoteDirectory, remoteFile, localDirectory, localFile, default_user, default_pw, default_sshport, ts);
        }

        /// <summary>
        /// Always passes a null client, so the worker opens and closes its own connection with the
        /// struct's port, user and password.
        /// </summary>
        public bool TsiSSHupload(TsiInfo tsi4000, frmTallySystem ts)
        {
            return TsiSSHupload(tsi4000.ip, null, tsi4000.remotePath, tsi4000.remoteFile, tsi4000.localPath,
                tsi4000.localFile, tsi4000.hostname, tsi4000.password, tsi4000.sshport, ts);
        }

        /// <summary>
        /// Uploads the local file of the same name from Config.LocalTempFolder, which must end in a
        /// separator or the path check rejects the call.
        /// </summary>
        public bool TsiSSHupload(string ip, string remotePath, string remoteFile, frmTallySystem ts )
        {
            return TsiSSHupload(ip, null, remotePath, remoteFile, Config.LocalTempFolder, remoteFile, default_user, default_pw, default_sshport, ts);
        }

        public bool TsiSSHupload(string ip, string remotePath, string remoteFile,string localPath, string localFile, frmTallySystem ts)
        {
            return TsiSSHupload(ip, null, remotePath, remoteFile, localPath, localFile, default_user, default_pw, default_sshport,ts);
        }

        /// <summary>
        /// Returns true only after UploadFile completes without an exception. All other outcomes
        /// return false: a rejected argument, an invalid IPv4 string, a failed connection or a
        /// caught upload error.
        /// </summary>
        public bool TsiSSHupload(string ip, SftpClient c, string remotePath, string remoteFile,
            string localPath, string localFile, string hostname, string password, int sshport,
            frmTallySystem ts)
        {
            bool res = false;

           // Runs before any validation, so it happens even for calls that are rejected just
           // below.
           Utils.LogSSHIntrusion(Utils.__FUNCTION__("TsiSSHupload") + " " + Path.GetFileName(Utils.__FILE__()) + " " + Utils.__LINE__());

            // The checks stop at the first failure, and each one only writes to the log. For
            // example, remotePath "/home/TSICFG/" with remoteFile "a.tc2" gives
            // "/home/TSICFG/a.tc2", but "/home/TSICFG" would fail the termination check.
            if (!ValidateFile(remoteFile, Utils.__FUNCTION__("TsiSSHupload"), Utils.__LINE__())) return false;
            if (!ValidateFile(localFile, Utils.__FUNCTION__("TsiSSHupload"), Utils.__LINE__())) return false;
            if (!ValidatePathTermination(remotePath, Utils.__FUNCTION__("TsiSSHupload"), Utils.__LINE__())) return false;
            if (!ValidatePathTermination(localPath, Utils.__FUNCTION__("TsiSSHupload"), Utils.__LINE__())) return false;

            // Only this worker checks the IP string. A bad address returns false before any
            // connection is attempted, and nothing is logged at this point.
            if (!PhysicalSessionFile.ValidIPv4String(ip))
            {
                return false;
            }

            SftpClient client;

            // A null client means this call owns the connection: it opens one here and closes it
            // below. A client passed in is used as it is and stays open for the caller.
            if (c == null)
            {
                client = connect(ip, sshport, hostname, password, ts);
            }
            else
                client = c;

            // connect returns a client even when Connect threw, so IsConnected is the real test of
            // whether the connection succeeded.
            if (client.IsConnected)
            {
                // ChangeDirectory and OpenRead are outside the try, so a missing remote directory
                // or local file throws to the caller instead of being logged here.
                client.ChangeDirectory(remotePath);
                using (var fileStream = System.IO.File.OpenRead(localPath + localFile))
                {
                    try
                    {
                        frmSSHProgressBar pro = new frmSSHProgressBar(fileStream.Length);
                        // The true argument lets the upload overwrite an existing remote file. The
                        // callback passes the running byte count to a progress form sized from the
                        // stream length.
                        client.UploadFile(fileStream, remotePath + remoteFile, true, pro.UpdateProgresBar);
                        res = true;
                    }
                    catch (Exception ex)
                    {
                        // The error is both logged and shown to the user, and res stays false.
                        Utils.WriteErrorLog("TSI at " + ip + " upload error " + remotePath + " " + remoteFile + " " + ex.ToString(),
                              Utils.__FUNCTION__("TsiSSHupload"), Utils.__LINE__()); MessageBox.Show("File not uploaded: " + remoteFile + " on " + ip, "File Transfer Error", MessageBoxButtons.OK,  MessageBoxIcon.Error);
                    }
                }
                // Only a connection opened by this call is closed; a borrowed one stays open for
                // further transfers.
                if (c == null)
                {
                    client.Disconnect();
                }
            }
            else
            {
                // connect has already logged why the connection failed, so this only records that
                // the upload was skipped.
                Utils.WriteErrorLog("TSI at " + ip + " not connected",Utils.__FUNCTION__("TsiSSHupload"), Utils.__LINE__());
            }
            return res;
        }

        /// <summary>
        /// The timeout is in milliseconds. Integer division truncates it to whole seconds, and
        /// Math.Max raises the result to at least 1. For example, 2500 gives 2 seconds, and 500
        /// gives 0, which becomes 1.
        /// </summary>
        public bool TsiSSHTest(string ip, int timeout, frmTallySystem ts)
        {
            double t = Math.Max(1, timeout / 1000);

            // Uses the default port and credentials. The using block disposes the client whether
            // or not the connection succeeded.
            using (SftpClient client = connect(ip, default_sshport, default_user, default_pw, ts, t))
            {
                if (client.IsConnected)
                {
                    client.Disconnect();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private void Disconnect(string ip)
        {

        }

        private void Disconnect(SftpClient c)
        {
            c.Disconnect();
        }

        /// <summary>
        /// Always opens a fresh connection with the struct's port, user and password.
        /// </summary>
        public bool TsiSSHdownload(TsiSSH.TsiInfo tsi4000, frmTallySystem ts)
        {
            return TsiSSHdownload(tsi4000.ip, null, tsi4000.remotePath, tsi4000.remoteFile, tsi4000.localPath,
                tsi4000.localFile, tsi4000.hostname, tsi4000.password, tsi4000.sshport, ts);
        }

        public bool TsiSSHdownload(string ip, string remotePath, string remoteFile, string localPath, string localFile,
            frmTallySystem ts)
        {
            return TsiSSHdownload(ip, null, remotePath, remoteFile, localPath, localFile, default_user, default_pw, default_sshport,ts);
        }
        
        /// <summary>
        /// Lets DownloadDirectory pass its shared client, so each file reuses one session instead
        /// of reconnecting.
        /// </summary>
        public bool TsiSSHdownload(string ip, SftpClient client, string remotePath, string remoteFile, string localPath, string localFile, frmTallySystem ts)
        {
            return TsiSSHdownload(ip, client, remotePath, remoteFile, localPath, localFile, default_user, default_pw, default_sshport, ts);
        }

        /// <summary>
        /// Saves the file under its remote name in Config.LocalTempFolder, which must end in a
        /// separator.
        /// </summary>
        public bool TsiSSHdownload(string ip, string remotePath, string remoteFile, frmTallySystem ts)
        {
            return TsiSSHdownload(ip , null,  remotePath, remoteFile, Config.LocalTempFolder, 
                remoteFile ,  default_user, default_pw, default_sshport, ts);
        }

        public bool TsiSSHdownload(string ip, string remotepath, string remotefile, string localpath, string localfile, string hostname, string password, int sshport, frmTallySystem ts)
        {
            return TsiSSHdownload(ip, null, remotepath, remotefile, localpath, localfile, hostname, password, sshport, ts);
        }

        /// <summary>
        /// Returns true only when the remote file exists, its listed size is above zero, and
        /// DownloadFile completes without an exception.
        /// </summary>
        public bool TsiSSHdownload(string ip, SftpClient c, string remotePath, string remoteFile, string localPath,
            string localFile, string hostname, string password, int sshport, frmTallySystem ts)
        {
            bool bres = false;

            Utils.LogSSHIntrusion(Utils.__FUNCTION__("TsiSSHdownload") + " " + Path.GetFileName(Utils.__FILE__()) + " " + Utils.__LINE__());

            if (!ValidateFile(remoteFile, Utils.__FUNCTION__("TsiSSHdownload"), Utils.__LINE__())) return false;
            if (!ValidateFile(localFile, Utils.__FUNCTION__("TsiSSHdownload"), Utils.__LINE__())) return false;
            if (!ValidatePathTermination(remotePath, Utils.__FUNCTION__("TsiSSHdownload"), Utils.__LINE__())) return false;
            if (!ValidatePathTermination(localPath, Utils.__FUNCTION__("TsiSSHdownload"), Utils.__LINE__())) return false;


            // File.OpenWrite does not truncate, so the old local file is deleted first to stop a
            // shorter download from keeping its trailing bytes. A failed delete is only logged,
            // and the download still goes ahead.
            if (File.Exists(localPath + localFile))
            {
                try { File.Delete(localPath + localFile); }
                catch (Exception ex)
                {
                    Utils.WriteErrorLog("Error deleting " + localPath + localFile + ": " + ex.ToString(), Utils.__FUNCTION__("TsiSSHdownload"), Utils.__LINE__());
                }
            }

            SftpClient client;

            if (c == null)
            {
                client = connect(ip, sshport, hostname, password, ts);
            }
            else
                client = c;

            if (client.IsConnected)
            {
                client.ChangeDirectory(remotePath);
                // Existence is checked before the local file is opened, so a missing remote file
                // creates no new local file, although an old one has already been deleted above.
                if (client.Exists(remotePath + remoteFile))
                {
                    using (var fileStream = File.OpenWrite(localPath + localFile))
                    {
                        try
                        {
                            // Reuses the same client, which lists the remote directory to find the
                            // file's length. A length of 0, whether the file is empty or not found
                            // in the listing, skips the download and leaves bres false. An empty
                            // local file created by OpenWrite is left behind.
                            long sz = this.GetFileSize(ip, client, remotePath, remoteFile, ts);
                            if (sz > 0)
                            {
                                frmSSHProgressBar pro = new frmSSHProgressBar(sz);
                                client.DownloadFile(remotePath + remoteFile, fileStream, pro.UpdateProgresBar);
                                bres = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Utils.Breakpoint();
                            Utils.WriteErrorLog("TSI at " + ip + " download error " + remotePath + " " + remoteFile + " " + ex.ToString(),
                               Utils.__FUNCTION__("TsiSSHdownload"), Utils.__LINE__());
                        }
                    }
                }
                else
                {
                    // A missing file with the default_extension_file_extension extension is not
                    // logged; any other missing file is logged with ErrorLogMode.ALL.
                    if (Path.GetExtension(remoteFile) != default_extension_file_extension)
                    {
                        Utils.WriteErrorLog(" File not found " + remotePath + " " + remoteFile,
                            Utils.__FUNCTION__("TsiSSHdownload"), Utils.__LINE__(), Utils.ErrorLogMode.ALL);
                    }
                }
                // Closes only a connection this call opened, matching the ownership rule in the
                // upload worker.
                if (c == null)
                {
                    client.Disconnect();
                }
            }
            else
            {
                Utils.WriteErrorLog("TSI at " + ip + " not connected", Utils.__FUNCTION__("TsiSSHdownload"), Utils.__LINE__());
            }

            // Failures for files with the default_extension_file_extension extension skip the
            // Breakpoint call, in the same way they skip the not-found log above.
            if (Path.GetExtension(remoteFile) != default_extension_file_extension)
            {
                if (!bres) Utils.Breakpoint();
            }

            return bres;
        }
        /// <summary>
        /// Opens its own connection with the defaults. Returns true whenever the connection
        /// succeeds, even if the file was not found or the delete failed; it returns false only for
        /// a bad path or a failed connection.
        /// </summary>
        public bool TsiSSHfileDelete(string ip, string remotePath, string remoteFile, frmTallySystem ts)
        {
            if (!ValidatePathTermination(remotePath, Utils.__FUNCTION__("TsiSSHfileDelete"), Utils.__LINE__()))
            {
                return false;
            }

            using (SftpClient client = connect(ip, ts))
            {
                if (client.IsConnected)
                {
                    client.ChangeDirectory(remotePath);

                    try
                    {
                        if (client.Exists(remotePath + remoteFile))
                        {
                            // The toolbar shows the removal while it runs and is cleared
                            // afterwards. Both calls do nothing visible when ts is null.
                            StatusUpdate(ts, "Removing " + remoteFile);
                            client.DeleteFile(remotePath + remoteFile);
                            StatusUpdate(ts, "");
                        }
                        else
                        {
                            // A missing file is only traced and logged, and the method still
                            // returns true.
                            Trace.Write("File " + remoteFile + "to delete not found " );
                            Utils.WriteErrorLog3("File " + remoteFile + "to delete not found ");
                        }
                    }
                    catch (Exception ex)
                    {
                        // After an exception, the error is shown only if the file still exists. If
                        // the file is gone anyway, the failure is silent.
                        if (client.Exists(remotePath + remoteFile))
                        {
                            MessageBox.Show(string.Format("{0}: {1}{2} ", ex.Message, remotePath, remoteFile), "File Delete Error (2) ",  MessageBoxButtons.OK,  MessageBoxIcon.Error);
                        }
                    }
                    client.Disconnect();
                    return true;
                }
                else
                {
                    Utils.WriteErrorLog7("TSI at " + ip + " not connected", Utils.__FUNCTION__("TsiSSHfileDelete"), Utils.__LINE__());
                }
            }
            return false;
        }

        /// <summary>
        /// Renames a file within one remote directory. Like the delete methods, it returns true
        /// whenever the connection succeeds, whatever happens to the rename.
        /// </summary>
        public bool TsiSSHrename(string ip, string remotePath, string remoteFile1, string remoteFile2, frmTallySystem ts)
        {
            if (!ValidatePathTermination(remotePath, Utils.__FUNCTION__("TsiSSHrename"), Utils.__LINE__()))
            {
                return false;
            }

            using (SftpClient client = connect(ip, ts))
            {
                if (client.IsConnected)
                {
                    client.ChangeDirectory(remotePath);

                    // A missing source shows an error, but the rename is still attempted and will
                    // then fail into the catch below.
                    if (!client.Exists(remotePath + remoteFile1))
                    {
                        MessageBox.Show(string.Format("Source file {0}{1}", remotePath, remoteFile1), "File Rename Error (1)", MessageBoxButtons.OK,  MessageBoxIcon.Error);
                    }

                    try
                    {
                        client.RenameFile(remotePath + remoteFile1, remotePath + remoteFile2);
                    }
                    catch (Exception ex)
                    {
                        // After a failure, both names are checked again to pick a message. Both
                        // missing reports both names. A missing source alone reports the source,
                        // and a missing destination alone reports the destination. If both still
                        // exist, no message is shown.
                        if (!client.Exists(remotePath + remoteFile1) && !client.Exists(remotePath + remoteFile2))
                        {
                          MessageBox.Show(string.Format("{0}: {1}{2} to {3}{4}", ex.Message, remotePath, remoteFile1, remotePath, remoteFile2), "File Rename Error", MessageBoxButtons.OK,  MessageBoxIcon.Error);
                        }
                        else if (!client.Exists(remotePath + remoteFile1))
                        {
                            MessageBox.Show(string.Format("{0}: Source file {1}{2}", ex.Message,remotePath, remoteFile1), "File Rename Error", MessageBoxButtons.OK,  MessageBoxIcon.Error);
                        }
                        else if (!client.Exists(remotePath + remoteFile2))
                        {
                            MessageBox.Show(string.Format("{0}: Destination file {1}{2}",ex.Message, remotePath, remoteFile2), "File Rename Error", MessageBoxButtons.OK,  MessageBoxIcon.Error);
                        }
                    }
                    client.Disconnect();
                    return true;
                }
                else
                {
                    Utils.WriteErrorLog7("TSI at " + ip + " not connected", Utils.__FUNCTION__("TsiSSHrename"), Utils.__LINE__());
                }
            }
            return false;
        }

        /// <summary>
        /// Copies a remote file to a new name in the same remote directory by way of a local file
        /// named remoteFile1 under localPath. The download and upload are not wrapped in try, so
        /// transfer errors reach the caller.
        /// </summary>
        public bool TsiSSHcopy(string ip, string remotePath, string remoteFile1,
            string localPath, string remoteFile2, frmTallySystem ts)
        {

            if (!ValidatePathTermination(remotePath, Utils.__FUNCTION__("TsiSSHcopy"), Utils.__LINE__()))
            {
                return false;
            }

            if (!ValidatePathTermination(localPath, Utils.__FUNCTION__("TsiSSHcopy"), Utils.__LINE__()))
            {
                return false;
            }


            using (SftpClient client = connect(ip, ts))
            {
                if (client.IsConnected)
                {
                    // Both transfers below use full paths, so this directory change also fails
                    // early if remotePath does not exist.
                    client.ChangeDirectory(remotePath);

                    // Create empties a local file left by an earlier copy, so only the source's
                    // bytes are sent.
                    using (var fileStream = File.Create(localPath + remoteFile1))
                    {
                        // This size query opens its own extra connection, because no client is
                        // passed. A size of 0 skips the download, and the upload below then sends
                        // an empty file.
                        long sz = this.GetFileSize(ip, remotePath, remoteFile1, ts);
                        if (sz > 0)
                        {
                            frmSSHProgressBar pro = new frmSSHProgressBar(sz);
                            client.DownloadFile(remotePath + remoteFile1, fileStream,pro.UpdateProgresBar);
                        }
                    }

                    // The local file is read back from disk, and UploadFile overwrites remoteFile2
                    // if it already exists. The local copy is left in localPath.
                    using (var fileStream = System.IO.File.OpenRead(localPath + remoteFile1))
                    {
                        frmSSHProgressBar pro = new frmSSHProgressBar(fileStream.Length);
                        client.UploadFile(fileStream, remotePath + remoteFile2, true,pro.UpdateProgresBar);
                    }

                    client.Disconnect();
                    return true;
                }
                else
                {
                    Utils.WriteErrorLog7("TSI at " + ip + " not connected", Utils.__FUNCTION__("TsiSSHcopy"), Utils.__LINE__());

                }
            }
            return false;
        }

        /// <summary>
        /// Works like TsiSSHfileDelete without status text, messages or a catch block. A missing
        /// file is skipped, and the method still returns true.
        /// </summary>
        public bool TsiSSHdelete(string ip, string remotePath, string remoteFile1, frmTallySystem ts)
        {
            if (!ValidatePathTermination(remotePath, Utils.__FUNCTION__("TsiSSHdelete"), Utils.__LINE__()))
            {
                return false;
            }

            using (SftpClient client = connect(ip, ts))
            {
                if (client.IsConnected)
                {
                    client.ChangeDirectory(remotePath);

                    if (client.Exists(remotePath + remoteFile1))
                    {
                        client.DeleteFile(remotePath + remoteFile1);
                    }

                    client.Disconnect();
                    return true;
                }
                else
                {
                    Utils.WriteErrorLog7("TSI at " + ip + " not connected", Utils.__FUNCTION__("TsiSSHdelete"), Utils.__LINE__());
                }
            }
            return false;

        }

        /// <summary>
        /// Returns false both when the file is missing and when the host cannot be reached, so
        /// callers cannot tell these two cases apart.
        /// </summary>
        public bool TsiSSHFileExists(string ip, string remotePath, string remoteFile, frmTallySystem ts)
        {
            bool retStatus = false;

            if (!ValidatePathTermination(remotePath, Utils.__FUNCTION__("TsiSSHFileExists"), Utils.__LINE__()))
            {
                return false;
            }

            using (SftpClient client = connect(ip, ts))
            {
                if (client.IsConnected)
                {
                    client.ChangeDirectory(remotePath);
                    retStatus = client.Exists(remotePath + remoteFile);
                    client.Disconnect();
                }
                else
                {
                    Utils.WriteErrorLog7("TSI at " + ip + " not connected", Utils.__FUNCTION__("TsiSSHFileExists"), Utils.__LINE__());
                }
            }

            return retStatus;

        }

        /// <summary>
        /// Accepts either '/' or '\\' as the last character, so the same check serves Windows local
        /// paths and Unix remote paths. For example, "C:\\temp\\" and "/root/TSISYS/" pass, "/root"
        /// fails, and null or empty fails before indexing.
        /// </summary>
        private bool ValidatePathTermination(string path, string function, string line)
        {
            if (string.IsNullOrEmpty(path))
            {
                Utils.WriteErrorLog("Null Path", function, line, Utils.ErrorLogMode.FILE);
                Utils.WriteStackTrace();
                return false;
            }
            if (path[path.Length - 1] != '\\' && path[path.Length - 1] != '/')
            {
                Utils.WriteErrorLog("Path Termination Error: " + path, function, line, Utils.ErrorLogMode.FILE);
                Utils.WriteStackTrace();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects only null or empty names; separators or other characters inside a name are not
        /// checked.
        /// </summary>
        private bool ValidateFile(string filename, string function, string line)
        {
           
            if (string.IsNullOrEmpty(filename))
            {
                Utils.WriteErrorLog("Null Filename", function, line, Utils.ErrorLogMode.FILE);
                Utils.WriteStackTrace();
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// Fills a TreeView and colors the nodes whose names appear in selected. The TreeView
        /// reference is passed by ref only to fit the generic AddString signature.
        /// </summary>
        public void ListDirectory(string ip, string remoteDirectory, ref TreeView fileList, string[] selected, frmTallySystem ts)
        {
            this.ListDirectoryObj(ip, remoteDirectory, ref fileList, selected, AddToTreeViewFnc,ts);
        }

        public void ListDirectory(string ip, string remoteDirectory, ref TreeView fileList, frmTallySystem ts)
        {
            this.ListDirectoryObj(ip, remoteDirectory, ref fileList, null, AddToTreeViewFnc, ts);
        }

        /// <summary>
        /// Adds matching names to a caller's List&lt;string&gt;. The selection array is null
        /// because AddToStringList ignores it.
        /// </summary>
        public void ListDirectory(string ip, string remoteDirectory, ref List<string> fileList, frmTallySystem ts)
        {
            this.ListDirectoryObj(ip, remoteDirectory, ref fileList, null, AddToStringList, ts);
        }

        /// <summary>
        /// This is the per-entry callback type used by ListDirectoryObj. T is the collection type,
        /// which is passed by ref so one generic walker can fill either a TreeView or a string
        /// list.
        /// </summary>
        public delegate void AddString<T>(string fn, ref T list, string[] select);
        public delegate SftpClient ConnectDelegate<Address>(Address ip, int port, string user, string pw, frmTallySystem ts, double timeout = 3);
        public delegate void DisconnectDelegate<Address>(Address ip);

        /// <summary>
        /// Only holds the callback for the duration of one ListDirectoryObj call.
        /// </summary>
        class StringList<T>
        {
            public AddString<T> AddStringFnc;

            public StringList(AddString<T> addS)
            {
                AddStringFnc = addS;
            }
        }

        /// <summary>
        /// Adds a node for the name and colors it yellow when Utils.FindString locates the name in
        /// selected. A null selection adds plain nodes.
        /// </summary>
        public void AddToTreeViewFnc(string fn, ref TreeView fileList, string[] selected)
        {
            TreeNode n = fileList.Nodes.Add(fn);

            if (selected != null)
            {
                if (Utils.FindString(selected, fn) != null)
                {
                    n.BackColor = System.Drawing.Color.Yellow;
                }
            }
        }

        public void AddToStringList(string fn, ref List<string> fileList, string[] selected)
        {
            fileList.Add(fn);
        }

        /// <summary>
        /// Opens its own default connection, lists remoteDirectory, and passes each qualifying file
        /// name (not the full path) to AddS. The status toolbar shows connecting, fetching and
        /// listing steps, and is cleared at the end even if the connection failed.
        /// </summary>
        public void ListDirectoryObj<T>(string ip, string remoteDirectory, ref T fileList, string[] selected,  AddString<T> AddS, frmTallySystem ts)
        {
            StatusUpdate(ts, "Connecting to " + ip);
            Utils.LogSSHIntrusion(Utils.__FUNCTION__("ListDirectoryObj") + " " + Path.GetFileName(Utils.__FILE__()) + " " + Utils.__LINE__());
            using (SftpClient client = connect(ip, ts))
            {
                if (client.IsConnected)
                {
                    StringList<T> sl = new StringList<T>(AddS);

                    StatusUpdate(ts, "Getting directory from " + ip);
                    var files = client.ListDirectory(remoteDirectory);
                    StatusUpdate(ts, "Listing files from " + ip);

                    foreach (var file in files)
                    {
                        string fn = System.IO.Path.GetFileName(file.FullName);
                        string ext = System.IO.Path.GetExtension(file.FullName);

                        // SFTP listings include the "." and ".." entries, so they are dropped
                        // before the extension test.
                        if (fn != "." && fn != "..")
                        {
                            // The extension includes its leading dot, as Path.GetExtension returns
                            // it. Only entries for which Utils.StringNotEqual(ext, ".tc2") returns
                            // false reach the callback.
                            if (!Utils.StringNotEqual(ext, ".tc2") )
                            {
                                sl.AddStringFnc(fn, ref fileList, selected);
                            }
                        }
                    }
                    client.Disconnect();
                }
                else
                {
                    Utils.WriteErrorLog7("TSI at " + ip + " not connected",Utils.__FUNCTION__("ListDirectoryObj"), Utils.__LINE__());
                }
            }
            StatusUpdate(ts, "");
        }

        /// <summary>
        /// Always writes a debug line. The toolbar is updated only when a form is given, so every
        /// caller in this class may pass a null ts.
        /// </summary>
        public void StatusUpdate(frmTallySystem ts ,string message, Constants.ErrorState errStatus = Constants.ErrorState.Neutral)
        {
            Utils.WriteDebugOutput03(string.Format("{0} {1}", Utils.__FUNCTION__("StatusUpdate"), message));

            if (ts != null)
            {
                ts.SSHStatusToolbarUpdate(message, errStatus);
            }
            else
            {
                Utils.WriteDebugOutput03(string.Format("{0} Status not written ", Utils.__FUNCTION__("StatusUpdate")));
            }
        }

        /// <summary>
        /// Uses one shared connection for the listing and for every download. Filter entries are
        /// compared with extensions that include the dot, such as ".tc2". Per-file results are
        /// ignored, and remoteDirectory must end in a separator or each file fails validation
        /// inside TsiSSHdownload.
        /// </summary>
        public void DownloadDirectory(string ip, string remoteDirectory, string localDirectory, string[] filter, frmTallySystem ts)
        {
           
            Utils.LogSSHIntrusion(Utils.__FUNCTION__("DownloadDirectory") + " " + Path.GetFileName(Utils.__FILE__()) + " " + Utils.__LINE__());

            using (SftpClient client = connect(ip, ts))
            {
                if (client.IsConnected)
                {
                    var files = client.ListDirectory(remoteDirectory);
                    foreach (var file in files)
                    {
                        string fn = System.IO.Path.GetFileName(file.FullName);
                        string ext = System.IO.Path.GetExtension(file.FullName);

                        if (fn != "." && fn != "..")
                        {
                            if (Utils.FindString(filter, ext) != null)
                            {
                                StatusUpdate(ts,"Downloading " + fn);
                                // Passing the shared client keeps it open between files; the
                                // download worker will not disconnect a client it was given.
                                this.TsiSSHdownload(ip, client, remoteDirectory, fn, localDirectory, fn,ts);
                                System.Console.WriteLine(file.FullName);
                            }
                        }
                    }
                    client.Disconnect();
                }
                else
                {
                    Utils.WriteErrorLog7("TSI at " + ip + " not connected", Utils.__FUNCTION__("DownloadDirectory"), Utils.__LINE__());
                }
                StatusUpdate(ts, "");
            }
        }

        /// <summary>
        /// Walks local files with Directory.GetFiles and sends every one whose extension is found
        /// in filter over one shared connection. Individual upload results are discarded.
        /// </summary>
        public void UploadDirectory(string ip, string remoteDirectory, string localDirectory, string[] filter, frmTallySystem ts)
        {
            Utils.LogSSHIntrusion(Utils.__FUNCTION__("UploadDirectory") + " " + Path.GetFileName(Utils.__FILE__()) + " " + Utils.__LINE__());

            using (SftpClient client = connect(ip, ts))
            {
                if (client.IsConnected)
                {

                    foreach (string f in Directory.GetFiles(localDirectory, "*.*"))
                    {
                        string fn = System.IO.Path.GetFileName(f);
                        string ext = System.IO.Path.GetExtension(f);

                        if (fn != "." && fn != "..")
                        {
                            if (Utils.FindString(filter, ext) != null)
                            {
                                StatusUpdate(ts, "Downloading " + fn);
                                // Each call still runs the upload worker's path, name and IPv4
                                // checks, so a bad ip or a missing trailing separator skips every
                                // file.
                                this.TsiSSHupload(ip, client, remoteDirectory, fn, localDirectory, fn,  ts);
                                System.Console.WriteLine(fn);
                            }
                        }
                    }
                    client.Disconnect();
                }
                else
                {
                    Utils.WriteErrorLog7("TSI at " + ip + " not connected", Utils.__FUNCTION__("UploadDirectory"), Utils.__LINE__());
                }
                StatusUpdate(ts, "");
            }
        }

        /// <summary>
        /// Sends a file from Config.DefinitionsFolder to default_template_directory under the same
        /// name. The client argument follows the same borrow-or-own rule as the upload worker.
        /// </summary>
        public bool TsiSSHTemplateFileupload(string ip, SftpClient c, string templateFileName, frmTallySystem ts)
        {
            return TsiSSHupload(ip, c, default_template_directory, templateFileName,
                Config.DefinitionsFolder, templateFileName, default_user, default_pw, default_sshport, ts);
        }

        /// <summary>
        /// Opens its own connection and looks the file up in default_template_directory.
        /// </summary>
        public long GetTemplateFileSize(string ip, string remoteFile, frmTallySystem ts)
        {
            return (GetFileSize(ip, null, default_template_directory, remoteFile,ts));
        }

        public long GetFileSize(string ip, string remoteDirectory, string remoteFile, frmTallySystem ts)
        {
            return this.GetFileSize(ip, null, remoteDirectory, remoteFile,ts);
        }

        /// <summary>
        /// Returns 0 when the file is not found or the host cannot be reached, the same as for an
        /// empty file, so callers cannot tell these cases apart.
        /// </summary>
        public long GetFileSize(string ip, SftpClient client, string remoteDirectory, string remoteFile, frmTallySystem ts)
        {
            var info = this.GetFileInfo(ip, client, remoteDirectory, remoteFile, ts);

            if (info != null)
            {
                return info.Length;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Finds the file by listing the whole directory and matching names. Returns the listing
        /// entry, or null when the name is absent or the connection failed.
        /// </summary>
        public Renci.SshNet.Sftp.SftpFile GetFileInfo(string ip, SftpClient c, string remoteDirectory, string remoteFile, frmTallySystem ts)
        {
            StatusUpdate(ts, "Connecting to " + ip);

            Utils.LogSSHIntrusion(Utils.__FUNCTION__("GetFileInfo") + " " + Path.GetFileName(Utils.__FILE__()) + " " + Utils.__LINE__());

            SftpClient client;

            if (c == null)
            {
                client = connect(ip, ts);
            }
            else
                client = c;

            // If a borrowed client is not connected, the method logs the failure and returns null
            // without trying to reconnect.
            if (client.IsConnected)
            {
                var files = client.ListDirectory(remoteDirectory);
                StatusUpdate(ts, "Listing " + ip);
                foreach (var file in files)
                {
                    string fn = System.IO.Path.GetFileName(file.FullName);
                    // The name match is exact and case-sensitive. The first match is returned at
                    // once. Only a connection opened here is closed; a caller's stays open.
                    if (fn == remoteFile)
                    {
                        StatusUpdate(ts, "");
                        if (c == null) client.Disconnect();
                        return file;
                    }
                }
                // Reached only when no name matched. Only a connection opened here is closed.
                if (c == null) client.Disconnect();
            }
            else
            {
                Utils.WriteErrorLog7("TSI at " + ip + " not connected", Utils.__FUNCTION__("GetFileInfo"), Utils.__LINE__());
            }
            StatusUpdate(ts, "");
            return null;
        }

        /// <summary>
        /// Returns the given client unchanged; the port, credentials, form and timeout are not
        /// used.
        /// </summary>
        private SftpClient connect(SftpClient client, int port, string user, string pw, frmTallySystem ts, double timeout = 3)
        {
            return client;

        }

        /// <summary>
        /// Always returns a new SftpClient, connected or not. Callers decide success by checking
        /// IsConnected, and they own the returned client.
        /// </summary>
        private SftpClient connect(string ip, int port, string user, string pw, frmTallySystem ts, double timeout = 3)
        {
            // Setup Credentials and Server Information
            Utils.LogSSHIntrusion(Utils.__FUNCTION__("connect") + " " + Path.GetFileName(Utils.__FILE__()) + " " + Utils.__LINE__());

            string k = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ssh", "secret_key.pem");
            
            // Only password authentication is set up, with the given user name and password.
            PasswordAuthenticationMethod authm = new PasswordAuthenticationMethod(user, pw);

            ConnectionInfo ConnNfo = new ConnectionInfo(ip, port, user, authm);
            SftpClient sftp = new SftpClient(ConnNfo);

            // The timeout is in seconds and defaults to 3; only TsiSSHTest passes a different
            // value.
            sftp.ConnectionInfo.Timeout = TimeSpan.FromSeconds(timeout);

            if (Config.DisplayLowLevelSSHConnectingStatus)
            {
                StatusUpdate(ts,"Connecting to " + ip);
            }

            try
            {
                // A connect failure is logged to file and swallowed, so the returned client simply
                // reports IsConnected as false.
                sftp.Connect();
            }
            catch (Exception ex)
            {
                Utils.WriteErrorLog4("SFTP Client " + ip + " connect error " + ex.Message,
                    Utils.__FUNCTION__("connect"), Utils.__LINE__(), Utils.ErrorLogMode.FILE);
            }

            if (Config.DisplayLowLevelSSHConnectingStatus)
            {
                StatusUpdate(ts, "");
            }

            return sftp;
        }

        /* special cases for client connection */

        private SftpClient connect(string ip, string user, string pw, frmTallySystem ts)
        {
            Utils.LogSSHIntrusion(Utils.__FUNCTION__("connect") + " " + Path.GetFileName(Utils.__FILE__()) + " " + Utils.__LINE__());

            return connect(ip, default_sshport, user, pw, ts);
        }

        /// <summary>
        /// Opens a connection with the default port, user, password and 3-second timeout; most
        /// single-file operations in this class use it.
        /// </summary>
        private SftpClient connect(string ip, frmTallySystem ts)
        {
            Utils.LogSSHIntrusion(Utils.__FUNCTION__("connect") + " " + Path.GetFileName(Utils.__FILE__()) + " " + Utils.__LINE__());

            return connect(ip, default_sshport, default_user, default_pw, ts);
        }

        private void disconnect(string ip)
        {

        }

        private void disconnect(SftpClient c)
        {
            c.Disconnect();
        }

        /// <summary>
        /// Runs each command in order on one SSH session with the default credentials, stopping at
        /// the first null entry. Connect is not wrapped, so a connection failure throws to the
        /// caller. Returns the number of results stored, which is 0 when ResultList is null even if
        /// commands ran.
        /// </summary>
        public int RunCommand(string ip, string[] CommandList, string[] ResultList, int count)
        {
            int i = 0;
            using (var client = new SshClient(ip, default_user, default_pw))
            {
                client.Connect();
                foreach (string c in CommandList)
                {
                    if (c == null)
                        break;
                    if (client.IsConnected)
                    {
                        var answer = client.RunCommand(c);
                        Trace.Write(c);
                        // Writes each command, its output, its error text and its exit status to
                        // the trace listeners.
                        Trace.Write("Result:" + answer.Result + " " + answer.Error.ToString() + " " + answer.ExitStatus.ToString());

                        if (ResultList != null)
                        {
                            // ResultList must have at least one slot for each command before the
                            // first null, or this store throws IndexOutOfRangeException.
                            ResultList[i++] = answer.Result;
                        }
                    }
                    else
                    {
                        Trace.Write(Utils.__FUNCTION__("RunCommand") + " Client not connected");
                    }
                }
                client.Disconnect();
            }
            return i;
        }
    }
}
