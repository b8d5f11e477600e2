using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// The TSI unit stand-in on free loopback ports, answering the backup query about the
    /// loopback FTP server's backup folder (.ci/services/ftp.sh), for the backup tests.
    /// </summary>
    public class BackupUnit : IDisposable
    {
        public const string FtpFolder = "/srv/ftp/TSIBCKUP";
        public readonly int[] Ports = new int[3];
        private readonly Process unit;

        public BackupUnit()
        {
            // Port 0 lets the system choose a free port. All three listeners are held open at
            // once, so the three ports differ.
            List<System.Net.Sockets.TcpListener> listeners = Enumerable.Range(0, 3).Select(i => new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0)).ToList();
            listeners.ForEach(l => l.Start());
            for (int i = 0; i < 3; i++)
                Ports[i] = ((IPEndPoint)listeners[i].LocalEndpoint).Port;
            listeners.ForEach(l => l.Stop());
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "TsiUnit", "bin", "Debug", "net48", "TsiUnit.exe");
            // For example, ports 40001, 40002 and 40003 give "--tsinet 40001 --tscnet 40002
            // --query 40003 --backup /srv/ftp/TSIBCKUP".
            unit = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --tsinet {1} --tscnet {2} --query {3} --backup {4}", Path.GetFullPath(exe), Ports[0], Ports[1], Ports[2], FtpFolder))
            {
                // Redirecting the output streams requires UseShellExecute to be false.
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            System.Threading.ManualResetEvent started = new System.Threading.ManualResetEvent(false);
            unit.OutputDataReceived += (sender, e) => { };
            unit.ErrorDataReceived += (sender, e) => started.Set();
            unit.BeginOutputReadLine();
            unit.BeginErrorReadLine();
            // The result is ignored: without any line, the constructor simply returns after 10
            // seconds.
            started.WaitOne(10000);
        }

        public void Dispose()
        {
            if (!unit.HasExited)
                unit.Kill();
            unit.WaitForExit(2000);
        }
    }

    /// <summary>
    /// xUnit runs the tests of one collection one at a time, and these tests share the form and
    /// static Config with the other tests in "Program".
    /// </summary>
    [Collection("Program")]
    public class BackupTests : IClassFixture<BackupUnit>, IDisposable
    {
        /// <summary>
        /// Dispose matches names by this prefix, so it also covers the second unit "BKUP TSI 2".
        /// </summary>
        private const string UnitName = "BKUP TSI";
        private const string Ftp = "ftp://127.0.0.1/TSIBCKUP/";
        private readonly ProgramFixture program;
        private readonly frmTallySystem form;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "backup-tests");

        public BackupTests(ProgramFixture program, BackupUnit unit)
        {
            this.program = program;
            form = program.Form;
            Directory.CreateDirectory(folder);
            Config.SendCFGToRedis = false;
            Config.TSIConnectPort = unit.Ports[0];
            Config.TSCNetConnectPort = unit.Ports[1];
            Config.UDPPort = unit.Ports[2];
        }

        /// <summary>
        /// Other tests connect every active unit: the test unit is left inactive.
        /// </summary>
        public void Dispose()
        {
            // The Cast is needed because the list is iterated through LINQ.
            foreach (TSISystem tsi in TSISystemList.tsiSystemList.Cast<TSISystem>().Where(t => t.Name.StartsWith(UnitName)))
                tsi.Active = false;
        }

        #region Jobs
        [Fact]
        public void UploadIsFollowedByABackupOfTheSession()
        {
            TSISystem tsi = Unit("127.0.0.1");
            string session = SaveSession("upload.tc2");
            Upload(Ftp + "stale.txt", Encoding.ASCII.GetBytes("old"));
            List<string> progress = WatchBackupProgress();
            try
            {
                program.ClickMenu("File", "Connect to TSI System(s)");
                Assert.True(ProgramFixture.WaitFor(() => tsi.TSISocket != null && tsi.TSISocket.IsConnected(), 5000), "not connected");
                // The result is not asserted; the click that follows is what must succeed.
                ProgramFixture.WaitFor(() => MenuItem("File", "Update TSI Configuration").Enabled, 2000);
                program.ClickMenu("File", "Update TSI Configuration");
                Assert.True(ProgramFixture.WaitFor(() => progress.Contains("Config backup finished"), 20000), string.Join("; ", progress));
            }
            finally
            {
                // Disconnect clicks the same Connect menu item again, which toggles the link off.
                Disconnect(tsi);
            }

            Assert.Contains(progress, p => p.EndsWith("100%"));
            Assert.Equal(new[] { "upload.txt", "upload_01.gz" }, List().OrderBy(n => n));
            // One chunk is expected, because a saved session compresses to less than one chunk.
            CheckManifest("upload", session, 1);
        }

        [Fact]
        public void BackupSessionMenuItemBacksUpAndARestoreBringsTheSessionBack()
        {
            Unit("127.0.0.1");
            string session = SaveSession("restore.tc2");
            List<string> progress = WatchBackupProgress();
            // A snapshot taken before the backup, so that only copies made by this backup are
            // counted.
            string[] copies = TempCopies();
            program.ClickMenu("Tools", "Backup Session to TSI");
            Assert.True(ProgramFixture.WaitFor(() => progress.Contains("Config backup finished"), 20000), string.Join("; ", progress));
            Assert.Contains("restore.txt", List());
            Assert.True(ProgramFixture.WaitFor(() => !TempCopies().Except(copies).Any(), 5000), "compressed copy left in the temp folder");

            string restored = Path.Combine(Config.BackupFilesFolder, "restore.tc2");
            // Deleting the file first means the byte comparison proves that the restore wrote it.
            File.Delete(restored);
            program.ClickMenu("File", "Open Backup On TSI");
            Assert.True(ProgramFixture.WaitFor(() => Session.Filename == restored, 20000), Session.Filename);
            Assert.Equal(File.ReadAllBytes(session), File.ReadAllBytes(restored));
            Assert.NotNull(TSISystemList.GetTSISystem(UnitName));
        }

        [Fact]
        public void BackupStateAndFreeSpaceAreQueriedAndShown()
        {
            TSISystem tsi = Unit("127.0.0.1");
            SaveSession("state.tc2");
            List<string> progress = WatchBackupProgress();
            program.ClickMenu("Tools", "Backup Session to TSI");
            Assert.True(ProgramFixture.WaitFor(() => progress.Contains("Config backup finished"), 20000), string.Join("; ", progress));
            try
            {
                program.ClickMenu("File", "Connect to TSI System(s)");
                Assert.True(ProgramFixture.WaitFor(() => tsi.TSISocket != null && tsi.TSISocket.IsConnected(), 5000), "not connected");
                // Cleared so that the wait below only sees the answer to the query that the Backup
                // edit triggers.
                tsi.BackupProtocolUsed = null;
                program.SetCell(tsi, "Backup", true);
                Assert.True(ProgramFixture.WaitFor(() => tsi.BackupProtocolUsed == "TCP/IP", 5000), tsi.BackupProtocolUsed);
                Assert.Equal(new List<string> { "state.tc2" }, tsi.ValidatedBackupName);
                // Gives the status strip time to show the unit's state.
                ProgramFixture.Pump(300);
                ToolStripItem state = StatusItems().First(i => i.Text.StartsWith(UnitName + ": "));
                Assert.StartsWith(UnitName + ": backup valid, ", state.Text);
                Assert.Contains(" free of ", state.Text);
            }
            finally
            {
                Disconnect(tsi);
            }
        }
        #endregion

        #region Rules and error paths
        [Fact]
        public void MergeBackupKeepsOtherFilesAndSplitsALargeFileInto32767ByteChunks()
        {
            TSISystem tsi = Unit("127.0.0.1");
            // Empties the backup folder, so other.txt and the new backup are the only files there.
            List().ForEach(n => Request(Ftp + n, WebRequestMethods.Ftp.DeleteFile).GetResponse().Close());
            Upload(Ftp + "other.txt", new byte[100]);
            string file = Path.Combine(folder, "large.tc2");
            // Seeded random bytes barely compress. The gzip is therefore just over 70000 bytes:
            // 32767 + 32767 plus a remainder of over 4466 bytes makes three chunks.
            byte[] content = new byte[70000];
            new Random(1).NextBytes(content);
            File.WriteAllBytes(file, content);
            bool normal = Config.NormalBkup;
            // Turned off for the merge mode that the test name describes, in which other.txt must
            // survive.
            Config.NormalBkup = false;
            try
            {
                TSIBackup backup = new TSIBackup();
                string failure = null;
                backup.FailedBackup += (sender, e) => failure = e.BackupStateDescription + ": " + e.FailedDescription;
                Assert.Equal(TSIBackup.BackupState.OK, backup.Start(new List<TSISystem> { tsi }, Files(file)));
                backup.GetBackupTask().Wait(20000);
                Assert.True(failure == null, failure);
                // Equals the 100 bytes of other.txt, the only file in the folder before the
                // backup.
                Assert.Equal(100, backup.TotalBackupFileSize);
            }
            finally
            {
                Config.NormalBkup = normal;
            }
            Assert.Contains("other.txt", List());
            Assert.Equal(new[] { 32767, 32767 }, new[] { Download(Ftp + "large_01.gz").Length, Download(Ftp + "large_02.gz").Length });
            CheckManifest("large", file, 3);
        }

        [Fact]
        public void ASessionOverTheMaximumBackupSizeIsNotBackedUp()
        {
            Unit("127.0.0.1");
            SaveSession("toolarge.tc2");
            List<string> progress = WatchBackupProgress();
            string[] copies = TempCopies();
            int max = Config.MaxBackupSize;
            // With a maximum of 0, every session is too large. The failure is asserted right after
            // the click without waiting, so it is reported during the click.
            Config.MaxBackupSize = 0;
            try
            {
                program.ClickMenu("Tools", "Backup Session to TSI");
            }
            finally
            {
                Config.MaxBackupSize = max;
            }
            Assert.Contains(progress, p => p.StartsWith("Config backup failed for "));
            Assert.DoesNotContain("toolarge.txt", List());
            // The rejected backup must leave no new GUID-named copy in the temp folder.
            Assert.Empty(TempCopies().Except(copies));
        }

        [Fact]
        public void FailedStepsAreReportedWithTheStepAndInTheStatusBar()
        {
            TSISystem tsi = Unit("127.0.0.1");
            string file = SaveSession("blocked.tc2");
            List<string> progress = WatchBackupProgress();

            // Free space below the minimum (in KiB): the stand-in reports at most 1 GiB.
            int min = Config.MinBackupFreeSpace;
            Config.MinBackupFreeSpace = 4 * 1024 * 1024;
            try
            {
                Assert.Equal("Checking freespace on TSI", FailedStep(tsi, file));
                program.ClickMenu("Tools", "Backup Session to TSI");
                Assert.True(ProgramFixture.WaitFor(() => progress.Any(p => p.StartsWith("Config backup failed for ")), 10000), string.Join("; ", progress));
            }
            finally
            {
                Config.MinBackupFreeSpace = min;
            }

            // A chunk that cannot be stored (a folder of that name is in the way).
            Request(Ftp + "blocked_01.gz", WebRequestMethods.Ftp.MakeDirectory).GetResponse().Close();
            try
            {
                Assert.Equal("Uploading file to FTP", FailedStep(tsi, file));
            }
            finally
            {
                Request(Ftp + "blocked_01.gz", WebRequestMethods.Ftp.RemoveDirectory).GetResponse().Close();
            }
        }

        [Fact]
        public void AFailedUnitStaysShownAfterTheOtherUnitsBackupEnds()
        {
            TSISystem alpha = Unit("127.0.0.1");
            TSISystem beta = program.AddRow<TSISystem>(TableType.TSI_SYSTEMS);
            program.SetCell(beta, "Name", UnitName + " 2");
            program.SetCell(beta, "IPAddress", "127.0.0.2");
            program.SetCell(beta, "Active", true);
            program.SetCell(beta, "Backup", true);
            SaveSession("twounits.tc2");
            List<string> progress = WatchBackupProgress();
            program.ClickMenu("Tools", "Backup Session to TSI");
            // Both units' backups must end before the final status text is read.
            Assert.True(ProgramFixture.WaitFor(() => !alpha.BackupProcess.IsBackupRunning() && !beta.BackupProcess.IsBackupRunning(), 20000));
            ProgramFixture.Pump(200);
            Assert.Contains("twounits.txt", List());
            Assert.Equal("Config backup failed for 1 TSI(s)...", StatusItems().First(i => i.Name == "backupProgressLabel").Text);
        }

        [Fact]
        public void AQueryWithoutTcpAnswerFallsBackToUdp()
        {
            int timeout = Config.ConnectTimeout;
            // A short timeout keeps the unanswered attempts below within the 3-second waits.
            Config.ConnectTimeout = 500;
            try
            {
                TSISystem tsi = Unit("127.0.0.2");
                Assert.True(ProgramFixture.WaitFor(() => tsi.BackupProtocolUsed == "Fail UDP", 3000), tsi.BackupProtocolUsed);

                Config.autoBackupQuery = false;
                Config.UDPBackupQuery = true;
                tsi = Unit("127.0.0.1");
                Assert.True(ProgramFixture.WaitFor(() => tsi.BackupProtocolUsed == "UDP", 3000), tsi.BackupProtocolUsed);
            }
            finally
            {
                Config.ConnectTimeout = timeout;
                // Reset to fixed values rather than to the values read before the test.
                Config.autoBackupQuery = true;
                Config.UDPBackupQuery = false;
            }
        }

        [Fact]
        public void ADamagedOrIncompleteBackupIsNotRestored()
        {
            Unit("127.0.0.1");
            SaveSession("damaged.tc2");
            List<string> progress = WatchBackupProgress();
            program.ClickMenu("Tools", "Backup Session to TSI");
            Assert.True(ProgramFixture.WaitFor(() => progress.Contains("Config backup finished"), 20000), string.Join("; ", progress));

            byte[] chunk = Download(Ftp + "damaged_01.gz");
            // Flipping one byte in the middle leaves the chunk's length unchanged but makes it
            // differ from the CRC16 listed in the manifest.
            chunk[chunk.Length / 2] ^= 0xFF;
            Upload(Ftp + "damaged_01.gz", chunk);
            Assert.Contains("could not be restored", RestoreMessage());

            // With the chunk deleted, the manifest names a file that cannot be fetched.
            Request(Ftp + "damaged_01.gz", WebRequestMethods.Ftp.DeleteFile).GetResponse().Close();
            Assert.Contains("could not be downloaded", RestoreMessage());
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The compressed copies that backups leave in the temp folder (GUID-named .gz files).
        /// </summary>
        private static string[] TempCopies()
        {
            // Declared outside the lambda only to receive the out value. Files whose names are not
            // GUIDs are filtered out.
            Guid id;
            return Directory.GetFiles(Path.GetTempPath(), "*.gz").Where(f => Guid.TryParse(Path.GetFileNameWithoutExtension(f), out id)).ToArray();
        }

        /// <summary>
        /// File / Open Backup On TSI of the one backup there; the text of the Restore message
        /// box that follows, which is closed.
        /// </summary>
        private string RestoreMessage()
        {
            string text = null;
            // answered is polled below, after the menu click opens the box.
            Func<bool> answered = program.Answer("Restore", box =>
            {
                // The message text is read from the box's non-public instance field msgbox_text
                // through reflection.
                text = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
                box.Close();
            });
            program.ClickMenu("File", "Open Backup On TSI");
            Assert.True(ProgramFixture.WaitFor(answered, 20000), "no Restore message");
            return text;
        }

        /// <summary>
        /// The test unit (added once through the TSI editor), active, with backup on, at ip.
        /// </summary>
        private TSISystem Unit(string ip)
        {
            TSISystem tsi = TSISystemList.GetTSISystem(UnitName);
            if (tsi == null)
            {
                tsi = program.AddRow<TSISystem>(TableType.TSI_SYSTEMS);
                program.SetCell(tsi, "Name", UnitName);
                program.SetCell(tsi, "InterfaceNumber", "1");
            }
            else
            {
                // With an existing row, the table is shown again and pumped before its cells are
                // edited.
                form.NavigateToTable(TableType.TSI_SYSTEMS, null);
                ProgramFixture.Pump(600);
            }
            program.SetCell(tsi, "IPAddress", ip);
            program.SetCell(tsi, "Active", true);
            program.SetCell(tsi, "Backup", true);
            // The backup query reports the unit's free space, which the backup checks.
            if (ip == "127.0.0.1")
                ProgramFixture.WaitFor(() => tsi.CurrentFreeSpace > 0, 5000);
            return tsi;
        }

        private static OrderedDictionary Files(string file)
        {
            OrderedDictionary files = new OrderedDictionary();
            // The key is the bare file name and the value its full path.
            files.Add(Path.GetFileName(file), file);
            return files;
        }

        /// <summary>
        /// The step a backup of file to tsi reports it failed at.
        /// </summary>
        private static string FailedStep(TSISystem tsi, string file)
        {
            string step = null;
            TSIBackup backup = new TSIBackup();
            // Keeps the last failure's step; step stays null if the backup does not fail.
            backup.FailedBackup += (sender, e) => step = e.BackupStateDescription;
            Assert.Equal(TSIBackup.BackupState.OK, backup.Start(new List<TSISystem> { tsi }, Files(file)));
            backup.GetBackupTask().Wait(20000);
            return step;
        }

        private string SaveSession(string name)
        {
            string path = Path.Combine(folder, name);
            Assert.True(form.SaveSessionToFile(path));
            return path;
        }

        private void Disconnect(TSISystem tsi)
        {
            if (tsi.TSISocket != null && tsi.TSISocket.IsConnected())
            {
                program.ClickMenu("File", "Connect to TSI System(s)");
                // The same menu item toggles the links off.
                ProgramFixture.WaitFor(() => !tsi.TSISocket.IsConnected(), 6000);
            }
        }

        private ToolStripMenuItem MenuItem(params string[] path)
        {
            ToolStripItemCollection items = form.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                // Ignores the & accelerator markers and the trailing dots of "...", so "Open
                // Backup On TSI..." matches "Open Backup On TSI".
                item = items.OfType<ToolStripMenuItem>().First(i => i.Text.Replace("&", "").TrimEnd('.') == text);
                items = item.DropDownItems;
            }
            return item;
        }

        private IEnumerable<ToolStripItem> StatusItems()
        {
            return ProgramFixture.FindControls<StatusStrip>(form).SelectMany(s => s.Items.Cast<ToolStripItem>());
        }

        /// <summary>
        /// Every text the backup progress label shows from now on.
        /// </summary>
        private List<string> WatchBackupProgress()
        {
            List<string> texts = new List<string>();
            ToolStripItem label = StatusItems().First(i => i.Name == "backupProgressLabel");
            // The handler stays attached, so the list keeps growing for as long as the label
            // changes.
            label.TextChanged += (sender, e) => texts.Add(label.Text);
            return texts;
        }

        private static FtpWebRequest Request(string uri, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = new NetworkCredential("anonymous", "test@localhost");
            // Each request closes its own connection when done.
            request.KeepAlive = false;
            return request;
        }

        private static List<string> List()
        {
            using (WebResponse response = Request(Ftp, WebRequestMethods.Ftp.ListDirectory).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(Path.GetFileName).ToList();
        }

        private static byte[] Download(string uri)
        {
            using (WebResponse response = Request(uri, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (MemoryStream data = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(data);
                return data.ToArray();
            }
        }

        private static void Upload(string uri, byte[] data)
        {
            FtpWebRequest request = Request(uri, WebRequestMethods.Ftp.UploadFile);
            using (Stream stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            request.GetResponse().Close();
        }

        /// <summary>
        /// The manifest of name lists its chunks with their sizes and CRC16s, the session's
        /// compressed size and its own CRC; the chunks hold the gzip of the session.
        /// </summary>
        private static void CheckManifest(string name, string session, int chunks)
        {
            string[] lines = Encoding.ASCII.GetString(Download(Ftp + name + ".txt")).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("session_filename=" + Path.GetFileName(session), lines[0]);
            // The count is four header lines, one BkpFile line per chunk and the final ThisFileCRC
            // line. One chunk gives 6 lines; lines[1] and lines[2] are not checked.
            Assert.Equal(4 + chunks + 1, lines.Length);
            MemoryStream gzip = new MemoryStream();
            for (int i = 1; i <= chunks; i++)
            {
                string chunk = string.Format("{0}_{1:d2}.gz", name, i);
                byte[] data = Download(Ftp + chunk);
                Assert.Equal(string.Format("BkpFile{0}={1},{2},{3}", i, chunk, data.Length, CRC16.Calculate(data, data.Length)), lines[3 + i]);
                gzip.Write(data, 0, data.Length);
            }
            // The compressed size is the sum of all chunk lengths.
            Assert.Equal("compressed_filesize=" + gzip.Length, lines[3]);
            string checkedText = string.Concat(lines.Take(lines.Length - 1)) + "ThisFileCRC=";
            Assert.Equal("ThisFileCRC=" + CRC16.Calculate(Encoding.ASCII.GetBytes(checkedText), checkedText.Length), lines.Last());
            gzip.Position = 0;
            MemoryStream plain = new MemoryStream();
            // The chunks, joined in order, form one gzip stream that must decompress to the saved
            // session.
            using (System.IO.Compression.GZipStream unzip = new System.IO.Compression.GZipStream(gzip, System.IO.Compression.CompressionMode.Decompress))
                unzip.CopyTo(plain);
            Assert.Equal(File.ReadAllBytes(session), plain.ToArray());
        }
        #endregion
    }
}
