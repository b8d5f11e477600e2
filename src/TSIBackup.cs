/*
 * Backs up session files to TSI devices over FTP. Start compresses each listed session file to a
 * gzip copy in the temp folder on the caller's thread, then runs MainBackupProcess on a background
 * task. For each TSI and each compressed file, that task makes the backup folder, lists it to
 * check free space, uploads the file as numbered chunks and then uploads a text metadata file
 * describing those chunks. _running is the shared cancellation flag, checked between steps; Stop
 * clears it and waits for the task. Progress, connection, failure and completion are reported
 * through events raised synchronously on the working thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Specialized;
using System.IO.Compression;
using System.Threading;
using System.Net;
using System.Security.Cryptography;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The TSI Backup object provides suppport for backing up session files to a TSI.
    /// </summary>
    public class TSIBackup
    {
        /// <summary>
        /// Start returns OK, ERROR_ALREADY_RUNNING or ERROR_EXCEED_MAX_BCKUP_SIZE. The working code
        /// records phases such as MAKE_FOLDER, LIST_FOLDER, CHECK_DISK_SPACE, UPLOAD_FILE and
        /// DELETE_FILE, so a failure event can say which step failed.
        /// </summary>
        public enum BackupState
        {
            NONE,
            ERROR_SAVE,
            ERROR_EXCEED_MAX_BCKUP_SIZE,
            ERROR_ALREADY_RUNNING,
            ERROR,
            OK,
            CHECK_DISK_SPACE,
            MAKE_FOLDER,
            LIST_FOLDER,
            DELETE_FILE,
            UPLOAD_FILE,
        }
        private List<TSISystem> _tsiList;
        private MemoryStream _backupMetadataMS;
        private Task _backupTask;
        /// <summary>
        /// Set by StartMainBackupProc and cleared by Stop, ClearFilesFromTSI and a finished run.
        /// The task polls it before each TSI, each file and after each chunk, and aborts by
        /// throwing when it is false.
        /// </summary>
        private bool _running;
        /// <summary>
        /// Sum in bytes of the files listed in the TSI backup folder, as computed by
        /// CheckBackupFreeSpace; -1 means it is not yet computed for the current file.
        /// </summary>
        private int _totalBackupFileSize;
        private byte[] _backupFileHashValue;
        private bool _backupFileInSync;
        /// <summary>
        /// Accumulates the text of every metadata line written for the current file, without line
        /// breaks, as the input to the metadata CRC.
        /// </summary>
        private string _checkString;
        private ManualResetEvent manualReset = new ManualResetEvent(false);

        public TSIBackup()
        {
            // Starts in the same state MainBackupProcess resets to before each file: size unknown,
            // empty hash, not in sync.
            _totalBackupFileSize = -1;
            _backupFileHashValue = new byte[0];
            _backupFileInSync = false;
        }

        public int TotalBackupFileSize
        {
            get { return _totalBackupFileSize; }
            set { _totalBackupFileSize = value; }
        }

        public byte[] BackupFileHashValue
        {
            get { return _backupFileHashValue; }
            set { _backupFileHashValue = value; }
        }

        /// <summary>
        /// Becomes true, and BackupFileHashValue becomes the MD5 of the uncompressed session file,
        /// only after a file's metadata upload succeeds. Both are reset when the next file starts,
        /// so after several files they describe the last one.
        /// </summary>
        public bool BackupFileInSync
        {
            get { return _backupFileInSync; }
            set { _backupFileInSync = value; }
        }

        /// <summary>
        /// Subscribe to this event to receive track progress changed signals.
        /// </summary>
        public event ProgressChangedHandler ProgressChanged;

        /// <summary>
        /// Subscribe to this event to receive signals when a backup is connecting to a TSI device.
        /// </summary>
        public event BackupConnectHandler BackupConnect;

        /// <summary>
        /// Subscribe to this event to receive signals when a backup fails.
        /// </summary>
        public event FailedBackupHandler FailedBackup;

        /// <summary>
        /// Subscribe to this event to receive signals when a backup is finished.
        /// </summary>
        public event FinishedBackupHandler FinishedBackup;

        /// <summary>
        /// Start the backup procedure by initiating a background thread, the next 
        /// major phase include:  
        ///     1) compressing each of the session files into .gz format
        ///     2) make backup metadata from the set of compressed session files
        ///     3) upload the compressed session backup set to each of the listed TSI devices
        ///
        /// Subscribe to the <c>ProgressChanged</c> and <c>FinishedBackup</c> events to for 
        /// status messages.
        /// </summary>
        /// <param name="tsiList"></param>
        /// <param name="sessionFileList"></param>
        public BackupState Start(List<TSISystem> tsiList, OrderedDictionary sessionFileList)
        {
            return StartMainBackupProc(tsiList, sessionFileList);
        }

        private BackupState StartMainBackupProc(List<TSISystem> tsiList, OrderedDictionary sessionFileList)
        {
            // A second start is rejected while a previous task is still working; the check looks
            // at the task, not at _running.
            if (IsBackupRunning())
            {
                return BackupState.ERROR_ALREADY_RUNNING;
            }

            _running = true;

            // The list is copied so that changes the caller makes after Start returns do not
            // affect the running task.
            _tsiList = new List<TSISystem>(tsiList);

            // Collect all session file(s)
            OrderedDictionary compressFileDict = new OrderedDictionary();

            foreach (DictionaryEntry o in sessionFileList)
            {
                var fileName = (string)o.Value;
                // Entries with a null path are skipped and get no compressed copy, so they are
                // never uploaded.
                if (fileName == null)
                    continue;
                var f = new FileInfo(fileName);

				Trace.TraceEvent("Creating backup files...opening source file: " + f.Name);

                using (var fs = f.OpenRead())
                {
                    string dirPath = Path.GetTempPath();
                    Guid id = Guid.NewGuid();
                    // A fresh GUID name keeps temp files of concurrent or repeated runs apart.
                    // They are deleted when the run ends or is rejected.
                    string compressionPath = dirPath + id.ToString() + ".gz";

                    // Compress session files and store in temp directory.
                    compressFileDict.Add(o.Key, compressionPath);
                    // The entry was added before compressing, so a failed compression still leaves
                    // its temp path in the dictionary for the final cleanup to delete.
                    try
                    {
                        using (FileStream compressedFileStream = new FileStream(compressionPath, FileMode.Create))
                        {
                            using (GZipStream compressionStream = new GZipStream(compressedFileStream, CompressionMode.Compress, true))
                            {
                                fs.CopyTo(compressionStream);
                            }
                            Trace.TraceEvent("Compressed source orig=" + fs.Length.ToString() + " to compressed=" + compressedFileStream.Length.ToString());
                            // The size check runs once the GZipStream (which leaves the file
                            // open) is disposed, so the compressed length includes the data
                            // flushed on dispose. MaxBackupSize is in KiB. Returning here leaves
                            // _running true and starts no task.
                            if(Config.UseMaxBackupSize &&  compressedFileStream.Length > (long)Config.MaxBackupSize * 1024)
                            {
                                // Disposed before the enclosing using ends, so the file handle is
                                // released before DeleteCompressedFiles removes this copy and
                                // every earlier one.
                                compressedFileStream.Dispose();
                                DeleteCompressedFiles(compressFileDict);
                                return BackupState.ERROR_EXCEED_MAX_BCKUP_SIZE;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A compression failure is only logged; the loop continues with the next
                        // session file and the backup still starts.
                        Trace.LogError("Backup Process. Compressing file " + compressionPath + "Error:"+ ex.ToString());
                    }

					Trace.TraceEvent("Stored compressed file for backup: " + compressionPath);
				}
            }

            // Start the transfer.
            _backupTask = Task.Factory.StartNew(() => MainBackupProcess(sessionFileList, compressFileDict));
            // OK means the upload task has started, not that the backup succeeded; the outcome
            // arrives later through FinishedBackup or FailedBackup.
            return BackupState.OK;
        }

        /// <summary>
        /// Clear Files for selected TSI from the list.
        /// </summary>
        /// <param name="tsiList"></param>
        public void ClearFilesFromTSI(List<TSISystem> tsiList)
        {
            // Gives the failure event a non-null TSI even if no TSI was reached; it is replaced by
            // each TSI as its folder is cleared.
            TSISystem currentTsi = new TSISystem();

            try
            {
                // Clearing the flag also makes a backup task running at the same time stop at its
                // next check.
                _running = false;
                foreach (var tsi in tsiList)
                {
                    Trace.TraceEvent("Begin to remove all TC2 backup files from " + tsi.IPAddress);
                    currentTsi = tsi;

                    string FTPUri = string.Format("ftp://" + tsi.IPAddress + "/");
                    DeleteFilesfromDirectory(FTPUri, "TSIBCKUP");
                }
                // Raised on the caller's thread once every listed TSI's TSIBCKUP folder has been
                // emptied.
                OnFinishedBackup(new FinishedBackupEventArgs(tsiList, "Finished Clearing backup Files from TSI"));
            }
            catch (Exception e)
            {
                // The first failure stops the loop, so later TSIs are not cleared, and the TSI
                // being cleared at that moment is reported.
                OnFailedBackup(new FailedBackupEventArgs(currentTsi, e, TSIBackup.BackupState.DELETE_FILE));
            }
        }

		public Task GetBackupTask()
		{
			return _backupTask;
		}

		public bool IsBackupRunning()
        {
            // True only while a task exists and has not completed, faulted or been cancelled.
            return (_backupTask != null && !_backupTask.IsCanceled && !_backupTask.IsCompleted && !_backupTask.IsFaulted);
        }

        /// <summary>
        /// Stop any background backup mechanism currently active.
        /// </summary>
        public void Stop()
        {
            // The task notices the cleared flag only at its next check, so the Wait below can last
            // until the FTP request in progress returns.
            _running = false;
            if (_backupTask != null)
            {
                if (IsBackupRunning())
                {
                    Trace.TraceEvent("Stopping running backup...");
                    // Handlers of this class's events run on the task's thread, so calling Stop
                    // from one of them during a backup would wait on the task that is calling it.
                    _backupTask.Wait();
                    Trace.TraceEvent("Backup stopped.");
                }
                // The reference is dropped in every case, so IsBackupRunning is false afterwards
                // and a new Start is allowed.
                _backupTask.Dispose();
            }
            _backupTask = null;
        }

        /// <summary>
        /// Start the backup process to multiple TSI device, steps for backing up to each TSI: 
        /// 1) FTP make backup folder
        /// 2) loop thru compressed session files
        /// 3) create a new FTP stream for each compressed session file
        /// 4) upload compressed session file to backup folder
        /// 5) after each FTP stream loop -> update backup metadata
        /// </summary>
        /// <param name="sessionFileDict"></param>
        /// <param name="compressFileDict"></param>
        private void MainBackupProcess(OrderedDictionary sessionFileDict, OrderedDictionary compressFileDict)
        {
            // Replaced by the free-space report of the last CheckBackupFreeSpace call and passed
            // to FinishedBackup. It stays "BackUp" if none of the compressed copies existed.
            string result = "BackUp";
            // Set only when a file starts processing, so a failure before the first file, such as
            // creating the first folder, is reported with a null TSI.
            TSISystem currentTsi = null;
            BackupState backupState = BackupState.NONE;

            string backupFolderPath = "TSIBCKUP";

            try
            {
                // Returning here raises neither FinishedBackup nor FailedBackup; the finally block
                // still removes the temp files.
                if (!_running || compressFileDict == null || compressFileDict.Count < 1)
                {
                    return;
                }

                // BACKUP TO EACH LISTED TSI
                foreach (var tsi in _tsiList)
                {
                    string FTPUri = string.Format("ftp://" + tsi.IPAddress + "/");
                    var backupFileList = new List<FTPFileProperty>();
                    bool result_folder_exists = false;

                    FTPHelper FTPHandler = new FTPHelper();

                    // Cancellation is signalled by throwing, so it reaches the catch below and is
                    // reported as FailedBackup with the current phase.
                    if (!_running)
                    {
                        throw new Exception("User cancelled operation");
                    }

                    //Create BackupDirectory o TSI 
                    backupState = BackupState.MAKE_FOLDER;
                    FTPHandler.FTPCreateFolder(FTPUri + backupFolderPath, ref result_folder_exists);

                    //if Normal Backup, delete existed FTP file
                    if (Config.NormalBkup)
                    {
                        // In normal backup mode every file in the folder is removed first, so the
                        // listing below sees only this run's uploads. Otherwise older backup files
                        // stay and count toward the size used in the free-space check.
                        DeleteFilesfromDirectory(FTPUri, backupFolderPath);
                    }

                    // Process Each File 
                    foreach (DictionaryEntry de in compressFileDict)
                    {
                        if (!_running)
                        {
                            throw new Exception("User cancelled operation");
                        }

                        // Keys of both dictionaries are the session names and must be strings. The
                        // original path is looked up to hash and date the uncompressed file.
                        var sessionFile = (string)sessionFileDict[(string)de.Key];
                        var compressedSessionFile = new FileInfo((string)de.Value);

                        // A compressed copy that does not exist on disk is skipped without any
                        // event.
                        if (compressedSessionFile.Exists)
                        {
                            FileInfo fileInfo = new FileInfo(sessionFile);
                            // The MD5 is taken from the original session file, not from the
                            // compressed copy.
                            var hashAlgo = MD5.Create();
                            byte[] hash;
                            using (var hashStream = fileInfo.OpenRead())
                                hash = hashAlgo.ComputeHash(hashStream);

                            var tmpBackupFileList = new List<FTPFileProperty>();

                            //Backup Meta Data
                            _backupMetadataMS = new MemoryStream();

                            //Reset compressed Files to First File each time finishing upload to one FTP Site
                            int location = 1;

                            //sessionFileDict => Key: Session name , value: file path
                            string fName = Path.GetFileNameWithoutExtension(de.Key.ToString());

                            currentTsi = tsi;
                            _checkString = "";
                            // Per-file results are reset before any network step, so a failure
                            // partway through leaves them reading as not in sync.
                            _totalBackupFileSize = -1;
                            _backupFileInSync = false;
                            _backupFileHashValue = new byte[0];
                            // Raised once for every file on every TSI, not once per TSI.
                            OnBackupConnect(new BackupConnectEventArgs(tsi));

                            // List files in backup folder; LISTING CONTAINS FILE SIZE
                            backupState = BackupState.LIST_FOLDER;
                            // The folder is listed again for each file, so chunks already uploaded
                            // for earlier files in this run count toward the existing backup size.
                            backupFileList.Clear();
                            FTPHandler.FTPListDirectory(FTPUri + backupFolderPath, backupFileList, false);
                            
                            // Check free space based on total size of backup files retrieved from above listing(backupFileList).
                            //  Throws exception if not enough free space available 
                            backupState = BackupState.CHECK_DISK_SPACE;
                            // The passed size is ignored; the check recomputes it from the
                            // listing into the field.
                            result = CheckBackupFreeSpace(tsi, _totalBackupFileSize, backupFileList);

                            // BACKUP COMPRESSED SESSION FILE
                            backupState = BackupState.UPLOAD_FILE;
                            // location starts at 1 and comes back as one past the last chunk
                            // number. A 70000-byte copy read in full 32767-byte buffers becomes
                            // chunks _01, _02 and _03 of 32767, 32767 and 4466 bytes, and location
                            // returns as 4.
                            FTPUploadCompressedFile(tsi, compressedSessionFile, backupFolderPath, fName, ref location, ref tmpBackupFileList);

                            // CREATE METADATA FILE
                            StreamWriter writer = new StreamWriter(_backupMetadataMS, Encoding.ASCII);

                            // The metadata is built in memory as ASCII key=value lines, and every
                            // line is also appended to _checkString for the trailing CRC.
                            AddToBackupMetadata(writer, "session_filename=" + de.Key);
                            // Timestamps are written as Windows file times: counts of
                            // 100-nanosecond intervals since 1601 UTC.
                            AddToBackupMetadata(writer, "create_timestamp=" + fileInfo.CreationTimeUtc.ToFileTimeUtc().ToString());
                            AddToBackupMetadata(writer, "modified_timestamp=" + fileInfo.LastWriteTimeUtc.ToFileTimeUtc().ToString());
                            AddToBackupMetadata(writer, "compressed_filesize=" + compressedSessionFile.Length.ToString());

                            // Writes one BkpFile line per chunk, numbered from 1, giving the chunk
                            // name, byte count and CRC16; for example, BkpFile2 describes chunk
                            // _02.
                            for (var i = 1; i < location; i++)
                            {
                                AddToBackupMetadata(writer, string.Format("BkpFile{0}={1},{2},{3}", i, tmpBackupFileList[i - 1].name, tmpBackupFileList[i - 1].size, tmpBackupFileList[i - 1].crc));
                            }
                            _checkString += "ThisFileCRC=";
                            // The CRC covers all earlier lines joined without line breaks plus the
                            // literal ThisFileCRC=. With ASCII at one byte per character, the
                            // string length equals the byte count.
                            var chksum = CRC16.Calculate(Encoding.ASCII.GetBytes(_checkString), _checkString.Length);
                            AddToBackupMetadata(writer, "ThisFileCRC=" + chksum.ToString());
                            // Flushed so the memory stream holds every line before upload. The
                            // metadata goes up only after all chunks, so a metadata file on the
                            // TSI means its chunks were all sent.
                            writer.Flush();

                            // FTP UPLOAD IN BACKUP MANIFEST FILE  for this compressedSessionFile file ONLY
                            FTPHandler.FTPUpload(FTPUri + backupFolderPath + "/", fName + ".txt", _backupMetadataMS);
                            // Disposing the writer also disposes the metadata memory stream, which
                            // is recreated for the next file.
                            writer.Dispose();
                            writer = null;
                            _backupFileInSync = true;
                            _backupFileHashValue = hash;
                        }
                    }
                }

                // Reached only after every existing compressed file was sent to every TSI.
                backupState = BackupState.NONE;
                _running = false;
                OnFinishedBackup(new FinishedBackupEventArgs(_tsiList, result));
            }
            catch (Exception ex)
            {
				Trace.WriteException(ex, false);
                // Any failure, including a cancellation, ends the whole run, and the remaining
                // TSIs and files are not attempted.
                OnFailedBackup(new FailedBackupEventArgs(currentTsi, ex, backupState));
            }
            finally
            {
                // Runs on success, failure and the early return, so the temp copies are removed
                // whichever way the task ends.
                DeleteCompressedFiles(compressFileDict);
            }
        }

        /// <summary>
        /// Deletes the compressed temp copies of a run.
        /// </summary>
        private static void DeleteCompressedFiles(OrderedDictionary compressFileDict)
        {
            // File.Delete does nothing for a path that does not exist, so entries whose copy was
            // never written cause no error.
            foreach (DictionaryEntry de in compressFileDict)
                File.Delete((string)de.Value);
        }

        private void FTPUploadCompressedFile(TSISystem tsi, FileInfo compressedSessionFile, string backupFolderPath, string fName, ref int filePart, ref List<FTPFileProperty> backupFileList)
        {
            string FTPUri = string.Format("ftp://" + tsi.IPAddress + "/");

            using (var file = compressedSessionFile.OpenRead())
            {
                int percent, lastProgressPercent;
                byte[] uploadBuffer = new byte[32767]; //ushort, short, max = 32767
                int bytesRead;
                long uploadBytes = 0;
                long total = (long)compressedSessionFile.Length;
                lastProgressPercent = percent = 0;
                // An initial 0 percent event is sent before any data. An empty file sends nothing
                // else and produces no chunks.
                OnProgressChanged(new ProgressChangedEventArgs(tsi, percent));

                // This is a read-ahead loop: the first buffer is read here, and each pass reads
                // the next buffer after writing the current one, so the loop ends when a read
                // returns 0.
                bytesRead = file.Read(uploadBuffer, 0, 32767);
                uploadBytes += bytesRead;
                while (bytesRead != 0)
                {
                    string chunkName = string.Format(fName + "_{0:d2}.gz", filePart);

                    // Each chunk is a separate FTP upload, named from the session name and a
                    // two-digit part number; for example, part 3 of session A becomes A_03.gz.
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(string.Format(FTPUri + "{0}/{1}", backupFolderPath, chunkName));
                    request.Method = WebRequestMethods.Ftp.UploadFile;
                    request.Credentials = new NetworkCredential("anonymous", "anonymous@anon.net");
                    request.UseBinary = true;
                    // Without keep-alive, every chunk opens and closes its own connection.
                    request.KeepAlive = false;
                    request.ContentLength= bytesRead;

                    // The CRC is recorded before the send and covers only the bytesRead bytes of
                    // the buffer, not data left past them by a longer earlier read.
                    var crc = CRC16.Calculate(uploadBuffer, bytesRead);
                    backupFileList.Add(new FTPFileProperty(chunkName, bytesRead, (int)crc));

                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(uploadBuffer, 0, bytesRead);
                        bytesRead = file.Read(uploadBuffer, 0, 32767);
                        uploadBytes += bytesRead;

                        stream.Close();
                    }

                    // uploadBytes already includes the buffer read for the next pass, so progress
                    // counts bytes read from the file. For 70000 bytes the passes report 93 and
                    // then 100, and the last pass sends no event.
                    percent = (int)((uploadBytes * 100) / total);
                    if (percent > lastProgressPercent)
                    {
                        OnProgressChanged(new ProgressChangedEventArgs(tsi, percent));
                        lastProgressPercent = percent;
                    }
                    // Cancellation is checked only after a chunk has been sent and counted.
                    filePart++;
                    if (!_running)
                    {
                        throw new Exception("User cancelled operation");
                    }

                }
				file.Close();
            }    
        }

        private void DeleteFilesfromDirectory(string FTPUri, string direcName)
        {
            var fileList = new List<FTPFileProperty>();
            var handler = new FTPHelper();

            try
            {
                // Each listed entry with a name is deleted in its own request; an empty folder
                // needs no deletes.
                handler.FTPListDirectory(FTPUri + direcName, fileList, false);
                if (fileList.Count > 0)
                {
                    foreach (var file in fileList)
                    {
                        if (file.name != null)
                            handler.FTPDelete(FTPUri + direcName + "/" + file.name);
                    }
                }
            }
            catch (WebException ex)
            {
                // WebExceptions pass through, and any other failure is rewrapped as a WebException
                // carrying only its message, so callers see a single exception type.
                throw ex;
            }
            catch (Exception ep)
            {
                throw new WebException(ep.Message);
            }
        }


        // Get TSI space information  
        private string CheckBackupFreeSpace(TSISystem tsi, int totalBackupFileSize, List<FTPFileProperty> fileList)
        {
            // A value of -1 in either field means the TSI did not report its disk space; the check
            // below is skipped when free space is unknown.
            if(tsi.CurrentFreeSpace != -1 && tsi.CurrentTotalSpace != -1)
                Trace.TraceEvent("TSI freespace=" + tsi.CurrentFreeSpace.ToString() + "  total=" + tsi.CurrentTotalSpace.ToString());
            else
				Trace.LogError("TSI does not respond with freespace/totalspace information");

			// Sum of all files currently in backup folder selected TSI.
			_totalBackupFileSize = 0;
            foreach (FTPFileProperty x in fileList)
            {
				_totalBackupFileSize += x.size;
            }
			// Config sizes are in KiB, so a MinBackupFreeSpace of 1024 gives 1048576 bytes.
			var minRequired = (double)Config.MinBackupFreeSpace * 1024;
			var message = System.Environment.NewLine + "\nMinimum required disk space on TSI to backup =" + minRequired.ToString() + " bytes" 
							+ System.Environment.NewLine + "\nMaximum allowable backup file size =" + ((long)Config.MaxBackupSize*1024).ToString() + " bytes"
							+ System.Environment.NewLine + "\nCurrent total space on TSI =" + tsi.CurrentTotalSpace.ToString() + " bytes"
							+ System.Environment.NewLine + "\nCurrent free space on TSI =" + tsi.CurrentFreeSpace.ToString() + " bytes"
							+ System.Environment.NewLine + "\nCurrent backup file size =" + _totalBackupFileSize.ToString() + " bytes";

			// Free space plus the existing backup size must reach the minimum. With 600000 bytes
			// free, 500000 already backed up and 1048576 required, the total of 1100000 passes.
			if (Config.UseMinBackupFreeSpace && tsi.CurrentFreeSpace != -1 && ((tsi.CurrentFreeSpace + _totalBackupFileSize) < minRequired))
			{
				throw new Exception("Not enough required free space to perform backup procedure.  " + message);
			}

			// The same report is returned on success and becomes the FinishedBackup text.
			return message;
        }

        private void AddToBackupMetadata(StreamWriter writer, string s)
        {
            writer.WriteLine(s);
            _checkString += s;
        }

        protected virtual void OnProgressChanged(ProgressChangedEventArgs e)
        {
            // Each On method raises its event synchronously on the calling thread, so a slow
            // handler holds up the backup task.
            if (ProgressChanged != null)
            {
                ProgressChanged(this, e);
            }
        }

        protected virtual void OnBackupConnect(BackupConnectEventArgs e)
        {
            if (BackupConnect != null)
            {
                BackupConnect(this, e);
            }
        }

        protected virtual void OnFailedBackup(FailedBackupEventArgs e)
        {
            if (FailedBackup != null)
            {
                FailedBackup(this, e);
            }
        }

        protected virtual void OnFinishedBackup(FinishedBackupEventArgs e)
        {
            if (FinishedBackup != null)
            {
                FinishedBackup(this, e);
            }
        }


    } //class TSIBackup

    public class FinishedBackupEventArgs : EventArgs
    {
        private List<TSISystem> _tsiList;
        private string _finishedBackupInfo;

        /// <summary>
        /// This constructor leaves FinishedBackupInfo null.
        /// </summary>
        public FinishedBackupEventArgs(List<TSISystem> tsiList)
        {
            _tsiList = tsiList;
        }

        public FinishedBackupEventArgs(List<TSISystem> tsiList, string backupInfo)
        {
            _tsiList = tsiList;
            _finishedBackupInfo = backupInfo;
        }

        public List<TSISystem> TSISystem
        {
            get
            {
                return _tsiList;
            }
        }

        public string FinishedBackupInfo
        {
            get
            {
                return _finishedBackupInfo;
            }
        }
    }// FinishedBackupEventArgs

    public class ProgressChangedEventArgs : EventArgs
    {
        private int _progress;
        private TSISystem _tsi;

        public ProgressChangedEventArgs(TSISystem tsi, int percent)
        {
            _progress = percent;
            _tsi = tsi;
        }

        public int Progress
        {
            get
            {
                return _progress;
            }
        }

        public string TSIName
        {
            get
            {
                // The TSI can be null, so the name and the address fall back to <unknown>.
                if (_tsi != null)
                    return _tsi.Name;
                return "<unknown>";
            }
        }

        public string TSIIPAddress
        {
            get
            {
                if (_tsi != null)
                    return _tsi.IPAddress;
                return "<unknown>";
            }
        }

        public TSISystem TSISystem
        {
            get
            {
                return _tsi;
            }
        }
    }//ProgressChangedEventArgs

    public class BackupConnectEventArgs : EventArgs
    {
        private TSISystem _tsi;

        public BackupConnectEventArgs(TSISystem tsi)
        {
            _tsi = tsi;
        }

        public string TSIName
        {
            get
            {
                if (_tsi != null)
                    return _tsi.Name;
                return "<unknown>";
            }
        }

        public string TSIIPAddress
        {
            get
            {
                if (_tsi != null)
                    return _tsi.IPAddress;
                return "<unknown>";
            }
        }

        public TSISystem TSISystem
        {
            get
            {
                return _tsi;
            }
        }
    }//BackupConnectEventArgs

    public class FailedBackupEventArgs : EventArgs
    {
        private TSISystem _tsi;
        private Exception _ex;
        private TSIBackup.BackupState _backupState;

        /// <summary>
        /// The TSI is null when MainBackupProcess fails before it reaches its first file.
        /// </summary>
        public FailedBackupEventArgs(TSISystem tsi, Exception ex, TSIBackup.BackupState backupState)
        {
            _tsi = tsi;
            _ex = ex;
            _backupState = backupState;
        }

        public string TSIName
        {
            get
            {
                if (_tsi != null)
                    return _tsi.Name;
                return "<unknown>";
            }
        }

        public string TSIIPAddress
        {
            get
            {
                if (_tsi != null)
                    return _tsi.IPAddress;
                return "<unknown>";
            }
        }

        /// <summary>
        /// Taken from the exception passed by the failing step; for example, a stop gives "User
        /// cancelled operation".
        /// </summary>
        public string FailedDescription
        {
            get
            {
                return _ex.Message;
            }
        }

        public string BackupStateDescription
        {
            get
            {
                // NONE, OK, ERROR and ERROR_ALREADY_RUNNING have no description and give n/a.
                if (_backupState == TSIBackup.BackupState.MAKE_FOLDER)
                    return "Creating FTP folder";
                if (_backupState == TSIBackup.BackupState.LIST_FOLDER)
                    return "Listing files in FTP folder";
                if (_backupState == TSIBackup.BackupState.UPLOAD_FILE)
                    return "Uploading file to FTP";
                if (_backupState == TSIBackup.BackupState.DELETE_FILE)
                    return "Deleting file on FTP";
                if (_backupState == TSIBackup.BackupState.CHECK_DISK_SPACE)
                    return "Checking freespace on TSI";
                if (_backupState == TSIBackup.BackupState.ERROR_EXCEED_MAX_BCKUP_SIZE)
                    return "Validating maximum backup size";
                if (_backupState == TSIBackup.BackupState.ERROR_SAVE)
                    return "Saving session";

                return "n/a";
            }
        }

        public TSISystem TSISystem
        {
            get
            {
                return _tsi;
            }
        }
    }//FailedBackupEventArgs
}
