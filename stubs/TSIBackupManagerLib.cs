// Stands in for TSIBackupManagerLib, the outside restore library that fetches a session backed up
// on a unit (TSIBackup: TSIBCKUP/<name>.txt manifest plus <name>_NN.gz chunks, anonymous FTP),
// checks each chunk's size and CRC16 against the manifest and rebuilds the session file. Written
// from its callers: frmTallySystem's restoreProcess and its FailedFTPDownload, FailedRestore and
// FinishedRestore events.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;

namespace TSIBackupManagerLib
{
    /// <summary>
    /// The outcome of a restore: the restored file, or the failure.
    /// </summary>
    public class RestoreEventArgs : EventArgs
    {
        public RestoreEventArgs(string ipAddress, string fileName, Exception error)
        {
            IPAddress = ipAddress;
            FileName = fileName;
            Error = error;
        }

        public string IPAddress { get; private set; }
        public string FileName { get; private set; }
        public Exception Error { get; private set; }
    }

    public delegate void RestoreEventHandler(object sender, RestoreEventArgs e);

    /// <summary>
    /// Restores one backed-up session from a unit on a worker thread and reports through events.
    /// </summary>
    public class TSIRestoreManager
    {
        private const string BackupFolder = "TSIBCKUP";
        private Task _task;

        /// <summary>
        /// The manifest or a chunk could not be downloaded.
        /// </summary>
        public event RestoreEventHandler FailedFTPDownload;

        /// <summary>
        /// The backup was downloaded but is damaged or cannot be written.
        /// </summary>
        public event RestoreEventHandler FailedRestore;

        /// <summary>
        /// The session file was rebuilt; FileName is its local path.
        /// </summary>
        public event RestoreEventHandler FinishedRestore;

        public bool IsRunning
        {
            get { return _task != null && !_task.IsCompleted; }
        }

        /// <summary>
        /// Starts restoring the backup of sessionName (with or without extension) from the unit at
        /// ipAddress into localFolder. False when a restore is already running.
        /// </summary>
        public bool Start(string ipAddress, string sessionName, string localFolder)
        {
            if (IsRunning)
                return false;
            _task = Task.Run(() => Restore(ipAddress, Path.GetFileNameWithoutExtension(sessionName), localFolder));
            return true;
        }

        private void Restore(string ip, string name, string localFolder)
        {
            string uri = "ftp://" + ip + "/" + BackupFolder + "/";
            Dictionary<string, string> manifest = new Dictionary<string, string>();
            List<string[]> parts = new List<string[]>();
            List<byte[]> chunks = new List<byte[]>();
            try
            {
                using (StringReader reader = new StringReader(System.Text.Encoding.ASCII.GetString(Download(uri + name + ".txt"))))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0)
                            manifest[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
                string chunk;
                for (int i = 1; manifest.TryGetValue("BkpFile" + i, out chunk); i++)
                {
                    parts.Add(chunk.Split(','));
                    chunks.Add(Download(uri + parts[i - 1][0]));
                }
            }
            catch (WebException ex)
            {
                Raise(FailedFTPDownload, new RestoreEventArgs(ip, null, ex));
                return;
            }
            try
            {
                string sessionFile;
                if (!manifest.TryGetValue("session_filename", out sessionFile) || chunks.Count == 0)
                    throw new InvalidDataException("Backup manifest of " + name + " is incomplete");
                // Each chunk must have the size and CRC16 the manifest lists for it.
                for (int i = 0; i < chunks.Count; i++)
                {
                    if (parts[i].Length != 3 || chunks[i].Length.ToString() != parts[i][1]
                        || TallyConsoleApplication.CRC16.Calculate(chunks[i], chunks[i].Length).ToString() != parts[i][2])
                        throw new InvalidDataException(parts[i][0] + " does not match the backup manifest");
                }
                string target = Path.Combine(localFolder, Path.GetFileName(sessionFile));
                using (MemoryStream compressed = new MemoryStream())
                {
                    chunks.ForEach(c => compressed.Write(c, 0, c.Length));
                    compressed.Position = 0;
                    using (GZipStream gzip = new GZipStream(compressed, CompressionMode.Decompress))
                    using (FileStream output = File.Create(target))
                    {
                        gzip.CopyTo(output);
                    }
                }
                Raise(FinishedRestore, new RestoreEventArgs(ip, target, null));
            }
            catch (Exception ex)
            {
                Raise(FailedRestore, new RestoreEventArgs(ip, null, ex));
            }
        }

        private static byte[] Download(string uri)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.Credentials = new NetworkCredential("anonymous", "anonymous@anon.net");
            request.UseBinary = true;
            request.KeepAlive = false;
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream data = new MemoryStream())
            {
                stream.CopyTo(data);
                return data.ToArray();
            }
        }

        private void Raise(RestoreEventHandler handler, RestoreEventArgs e)
        {
            if (handler != null)
                handler(this, e);
        }
    }
}
