/*
 * Tests the Remote Configuration Manager dialog end to end through the shared ProgramFixture, then
 * read the unit's folder on this machine to check the effect of each action. Each test instance
 * gets a random prefix for every file it writes, and the constructor points the global unit list
 * at a temporary file holding one unit. RunManager opens the dialog from a menu, runs a test's
 * action inside the modal dialog, closes it with Done and rethrows any failure afterwards.
 * SelectUnit and SelectFile pick tree nodes by their text. Config is static and shared, so each
 * test restores what it changes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using TallyConsoleApplication.SSH_handler;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// The Remote Configuration Manager (File > Open From TSI) against the unit's SSH/SFTP server,
    /// Debian's sshd on 127.0.0.1 (.ci/services/ssh.sh): the unit's folder /home/TSICFG/TC2/ is
    /// this machine's, so its files are checked here directly.
    /// </summary>
    [Collection("Program")]
    public class RemoteConfigTests : IDisposable
    {
        /// <summary>
        /// Ends with a slash because every path on the unit is built by plain concatenation, as in
        /// UnitDir + name.
        /// </summary>
        internal const string UnitDir = "/home/TSICFG/TC2/";
        internal const string UnitName = "VR Unit";
        private readonly ProgramFixture program;
        private readonly string savedListPath;
        /// <summary>
        /// "vr" plus the first six hex digits of a new GUID, e.g. "vr3f9a1c". Every file a test
        /// creates begins with it, so Dispose can delete them by pattern without touching other
        /// files in the shared folder.
        /// </summary>
        private readonly string prefix = "vr" + Guid.NewGuid().ToString("N").Substring(0, 6);

        public RemoteConfigTests(ProgramFixture program)
        {
            this.program = program;
            // Kept so Dispose can put back the global list path, which other test classes read.
            savedListPath = Config.TsiListFilePath;
            Config.TsiListFilePath = Path.Combine(Path.GetTempPath(), prefix + "-tsis.json");
            // An empty current name leaves the one unit with no configuration marked as current.
            WriteUnitList("");
            // These options are cleared before every test. A test that needs another value sets it
            // itself.
            Config.PromptOnRunningConfigChange = false;
            Config.PromptOnTsiReboot = false;
            Config.TSIConfigDownloadOnSelect = false;
            Config.TSIConfigSelectOnDownload = false;
        }

        public void Dispose()
        {
            // The pattern also catches renamed, copied and backup files, since they all keep the
            // prefix.
            foreach (string f in Directory.GetFiles(UnitDir, prefix + "*"))
                File.Delete(f);
            // The temporary list is deleted before the saved path is restored; after that the
            // property points elsewhere.
            File.Delete(Config.TsiListFilePath);
            Config.TsiListFilePath = savedListPath;
        }

        [Fact]
        public void UnitsConfigurationsAreListed()
        {
            PutOnUnit(prefix + "a.tc2", "x");
            // Only .tc2 files are listed, so the .acl file with the same base name must not
            // appear.
            PutOnUnit(prefix + "a.acl", "x");
            string[] listed = null;
            RunManager(program, dlg =>
            {
                SelectUnit(dlg, UnitName);
                listed = Tree(dlg, "frmTSIFileView").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
            });
            Assert.Contains(prefix + "a.tc2", listed);
            Assert.DoesNotContain(prefix + "a.acl", listed);
        }

        [Fact]
        public void OfflineManagerListsTheUnitsButNotTheirFiles()
        {
            PutOnUnit(prefix + "o.tc2", "x");
            string[] units = null;
            int files = -1;
            RunManager(program, dlg =>
            {
                units = Tree(dlg, "frmTSIListView").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                SelectUnit(dlg, UnitName);
                files = Tree(dlg, "frmTSIFileView").Nodes.Count;
            }, "Management", "Configuration");
            Assert.Contains(UnitName, units);
            Assert.Equal(0, files);
        }

        [Fact]
        public void MakeCurrentWritesTheRootFileOnTheUnitAndIsKeptOnReopen()
        {
            PutOnUnit(prefix + "m.tc2", "x");
            // With this option on, the root file gets a ":reboot" line before the configuration
            // name, which the assertion below expects.
            Config.TSIRebootOnCurrentUpload = true;
            RunManager(program, dlg =>
            {
                SelectUnit(dlg, UnitName);
                SelectFile(dlg, prefix + "m.tc2");
                ProgramFixture.ClickButton(dlg, "Make Current");
            });
            Assert.Equal(":reboot\n" + prefix + "m.tc2\n", File.ReadAllText(UnitDir + TsiSSH.default_tsiroot_file));

            // The second opening checks that the new current file is shown highlighted in yellow
            // and that Download is enabled.
            System.Drawing.Color current = System.Drawing.Color.Empty;
            bool download = false;
            RunManager(program, dlg =>
            {
                SelectUnit(dlg, UnitName);
                current = Tree(dlg, "frmTSIFileView").Nodes.Cast<TreeNode>().Single(n => n.Text == prefix + "m.tc2").BackColor;
                download = Find<Button>(dlg, "frmTsiLoadDownload_Button").Enabled;
            });
            Assert.Equal(System.Drawing.Color.Yellow, current);
            Assert.True(download);
        }

        [Fact]
        public void RenameMovesEveryCompanion()
        {
            PutCompanions(prefix + "r");
            RunManager(program, dlg =>
            {
                SelectUnit(dlg, UnitName);
                SelectFile(dlg, prefix + "r.tc2");
                Find<TextBox>(dlg, "frmTSIFileRename_TextBox").Text = prefix + "s.tc2";
                ProgramFixture.ClickButton(dlg, "Rename");
            });
            foreach (string ext in Companions)
            {
                // Passing ext as the message names the extension that was left behind.
                Assert.False(File.Exists(UnitDir + prefix + "r" + ext), ext);
                // PutCompanions writes each file's own extension as its content, so this shows
                // each file went to the matching new name.
                Assert.Equal(ext, File.ReadAllText(UnitDir + prefix + "s" + ext));
            }
        }

        [Fact]
        public void DuplicateAsCopiesEveryCompanion()
        {
            PutCompanions(prefix + "d");
            RunManager(program, dlg =>
            {
                SelectUnit(dlg, UnitName);
                SelectFile(dlg, prefix + "d.tc2");
                Find<TextBox>(dlg, "frmTSIFileRename_TextBox").Text = prefix + "e.tc2";
                ProgramFixture.ClickButton(dlg, "Duplicate as");
            });
            foreach (string ext in Companions)
            {
                Assert.Equal(ext, File.ReadAllText(UnitDir + prefix + "d" + ext));
                Assert.Equal(ext, File.ReadAllText(UnitDir + prefix + "e" + ext));
            }
        }

        [Fact]
        public void CopyAsCopiesTheConfiguration()
        {
            PutOnUnit(prefix + "c.tc2", "copied");
            // the copy passes through the local temp folder, where an earlier, longer copy lies
            File.WriteAllText(Config.LocalTempFolder + prefix + "c.tc2", "left by an earlier copy");
            RunManager(program, dlg =>
            {
                SelectUnit(dlg, UnitName);
                SelectFile(dlg, prefix + "c.tc2");
                Find<TextBox>(dlg, "frmTSIFileRename_TextBox").Text = prefix + "k.tc2";
                // The Copy as button is hidden (Visible = false in the designer): its handler runs.
                typeof(frmTSIOpen).GetMethod("frmTSICopyAsButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { null, EventArgs.Empty });
            });
            // The earlier leftover text is longer than "copied", so an exact match shows the
            // leftover was fully replaced and not partly overwritten.
            Assert.Equal("copied", File.ReadAllText(UnitDir + prefix + "k.tc2"));
        }

        [Fact]
        public void DeleteRemovesEveryCompanion()
        {
            PutCompanions(prefix + "x");
            // This extra file matches the prefix+"x*" pattern too, so Delete must remove it as
            // well for the check below to pass.
            PutOnUnit(prefix + "x.wtm.backup", "b");
            RunManager(program, dlg =>
            {
                SelectUnit(dlg, UnitName);
                SelectFile(dlg, prefix + "x.tc2");
                ProgramFixture.ClickButton(dlg, "Delete");
            });
            Assert.Empty(Directory.GetFiles(UnitDir, prefix + "x*"));
        }

        [Fact]
        public void UploadedSessionIsOpenedFromTheUnit()
        {
            string name = prefix + "u.tc2";
            Assert.True(program.Form.TallySystemSessionSave(UnitName, name, true));
            // The save leaves the session in the local temp folder, and its text serves as the
            // reference for both checks.
            string local = Config.LocalTempFolder + name;
            string saved = File.ReadAllText(local);
            // Storing the unit under this key opens the next dialog with the unit already
            // selected. The Upload click relies on that, since it makes no SelectUnit call.
            new Config.SaveToReg("TSIOpenSelectedTSI").Store(UnitName);
            RunManager(program, dlg => Find<Button>(dlg, "frmTsiLoadUpload_Button").PerformClick());
            Assert.Equal(saved, File.ReadAllText(UnitDir + name));

            // The local copy is removed so Open must fetch the file from the unit, which the next
            // checks confirm.
            File.Delete(local);
            RunManager(program, dlg =>
            {
                SelectUnit(dlg, UnitName);
                SelectFile(dlg, name);
                ProgramFixture.ClickButton(dlg, "Open");
            });
            Assert.Equal(saved, File.ReadAllText(local));
            Assert.Equal(local, Session.Filename);
            Assert.Equal(UnitName, Session.RemoteSessionTSIName);
        }

        [Fact]
        public void UnitsAreAddedEditedAndRemoved()
        {
            string stored = null;
            RunManager(program, dlg =>
            {
                // The handler is set up before "+" opens the settings form. Pairs are box index
                // and text: box 0 takes the name and box 1 the first address.
                program.Answer("TSI Settings", s => EditUnit(s, 0, "VR Added", 1, "127.0.0.1"));
                ProgramFixture.ClickButton(dlg, "+");
                SelectUnit(dlg, "VR Added");
                // Box 2 holds the second address. The edit goes through the Settings button on the
                // newly selected unit.
                program.Answer("TSI Settings", s => EditUnit(s, 2, "127.0.0.3"));
                Find<Button>(dlg, "frmOpenSettings").PerformClick();
                // Read while the dialog is open, before the removal below, so the file shows the
                // list was saved after the add and edit.
                stored = File.ReadAllText(Config.TsiListFilePath);
                SelectUnit(dlg, UnitName);
                ProgramFixture.ClickButton(dlg, "-");
            });
            Assert.Contains(UnitName, stored);
            TSIOpenSettingsList list = new TSIOpenSettingsList();
            Assert.True(TSIOpenSettings.LoadTSISettings(ref list, Config.TsiListFilePath));
            // The original unit was removed by "-", so only the added unit remains to check.
            Assert.Null(list.List.Find(t => t.TSIName == UnitName));
            TSIOpenSettings added = list.List.Single(t => t.TSIName == "VR Added");
            Assert.Equal("127.0.0.1", added.IPAddress1);
            Assert.Equal("127.0.0.3", added.IPAddress2);
        }

        [Fact]
        public void DownloadOpensTheCurrentConfigurationShownHighlighted()
        {
            string name = prefix + "w.tc2";
            Assert.True(program.Form.TallySystemSessionSave(UnitName, name, false));
            string local = Config.LocalTempFolder + name;
            // The unit gets the saved session's text, and the local copy is removed so Download
            // must fetch it.
            PutOnUnit(name, File.ReadAllText(local));
            File.Delete(local);
            PutOnUnit(prefix + "v.tc2", "x");
            // Marking the file as the unit's selected configuration is what should make it the
            // highlighted node.
            WriteUnitList(name);
            new Config.SaveToReg("TSIOpenSelectedTSI").Store(UnitName);
            System.Drawing.Color current = System.Drawing.Color.Empty, other = System.Drawing.Color.Empty;
            RunManager(program, dlg =>
            {
                TreeView files = Tree(dlg, "frmTSIFileView");
                current = files.Nodes.Cast<TreeNode>().Single(n => n.Text == name).BackColor;
                other = files.Nodes.Cast<TreeNode>().Single(n => n.Text == prefix + "v.tc2").BackColor;
                Find<Button>(dlg, "frmTsiLoadDownload_Button").PerformClick();
            });
            Assert.Equal(System.Drawing.Color.Yellow, current);
            Assert.NotEqual(System.Drawing.Color.Yellow, other);
            Assert.Equal(local, Session.Filename);
            Assert.True(File.Exists(local));
            Assert.Equal(UnitName, Session.RemoteSessionTSIName);
        }

        [Fact]
        public void OptionsAreConfirmedAndStored()
        {
            // Kept so the finally block can restore it. The other option is reset to false there.
            bool autoSelect = Config.TSIConfigAutoSelect;
            try
            {
                Config.TSIConfigAutoSelect = false;
                Config.TSIConfigSelectOnDownload = false;
                Func<bool> declined = null, accepted = null;
                RunManager(program, dlg =>
                {
                    // The No handler is set up before the box is ticked, so the refused change
                    // leaves AutoSelect false. Answer returns a check of whether the prompt was
                    // handled.
                    declined = program.Answer("Change Remote Configuration Manager Option", b => ProgramFixture.ClickButton(b, "No"));
                    Find<CheckBox>(dlg, "TSIConfigAutoSelect_Checkbox").Checked = true;
                    accepted = program.Answer("Change Remote Configuration Manager Option", b => ProgramFixture.ClickButton(b, "Yes"));
                    Find<CheckBox>(dlg, "TSIConfigSelectOnDownload_Checkbox").Checked = true;
                });
                // Both prompts must have appeared and been answered.
                Assert.True(declined() && accepted());
                Assert.False(Config.TSIConfigAutoSelect);
                Assert.True(Config.TSIConfigSelectOnDownload);
                // The accepted option is also read back from stored settings as 1.
                Assert.Equal(1, Convert.ToInt32(Config.LoadConfigRegSetting_Bool("TSIConfigSelectOnDownload")));
            }
            finally
            {
                Config.TSIConfigAutoSelect = autoSelect;
                Config.SetTSIConfigAutoSelect();
                Config.TSIConfigSelectOnDownload = false;
                Config.SetTSIConfigSelectOnDownload();
            }
        }

        [Fact]
        public void AdvancedViewIsToggledAndKept()
        {
            // "Retreive" is the method's own spelling.
            Config.SaveToReg mode = new Config.SaveToReg("TSIOpenAdvanced");
            mode.Store("False");
            int basic = 0, advanced = 0, reopened = 0;
            RunManager(program, dlg =>
            {
                basic = dlg.Width;
                ProgramFixture.ClickButton(dlg, ">");
                advanced = dlg.Width;
            });
            // Closing the dialog after ">" has stored the advanced mode as "True".
            Assert.Equal("True", mode.Retreive());
            RunManager(program, dlg =>
            {
                reopened = dlg.Width;
                ProgramFixture.ClickButton(dlg, "<");
            });
            Assert.True(advanced > basic);
            // Reopening at the advanced width shows the stored mode is applied on open. The "<"
            // click then returns the setting to "False".
            Assert.Equal(advanced, reopened);
            Assert.Equal("False", mode.Retreive());
        }

        [Fact]
        public void TemplateFilesArePushedWhenTheyDiffer()
        {
            // All three are deleted from the unit's template folder first, so the first update has
            // to push every one.
            string[] templates = { "ResourceDevices.dev", "StatusDevices.dev", "DeviceIOList.dev" };
            foreach (string t in templates)
                File.Delete(TsiSSH.default_template_directory + t);
            TSIOpenSettingsList list = new TSIOpenSettingsList();
            TSIOpenSettings.LoadTSISettings(ref list, null);
            Config.CopyTemplateFilesToTSI4000 = true;
            // The update returns a task. Wait gives false if it has not finished within 30
            // seconds, which fails the test.
            Assert.True(TSIOpenSettings.updateTSITemplateFiles(ref list, program.Form).Wait(30000));
            foreach (string t in templates)
                Assert.Equal(File.ReadAllText(Config.DefinitionsFolder + t), File.ReadAllText(TsiSSH.default_template_directory + t));
            // The size of DeviceIOList.dev is recorded on the first unit entry and written to the
            // list file.
            Assert.Equal(new FileInfo(Config.DefinitionsFolder + "DeviceIOList.dev").Length, list.List[0].DevFileDeviceIoListSize);
            Assert.Contains("DevFileDeviceIoListSize", File.ReadAllText(Config.TsiListFilePath));

            // Unchanged here but of another size on the unit: sent again.
            File.WriteAllText(TsiSSH.default_template_directory + "StatusDevices.dev", "");
            // The local file is unchanged, so only the size difference on the unit (now empty) can
            // cause the resend.
            Assert.True(TSIOpenSettings.updateTSITemplateFiles(ref list, program.Form).Wait(30000));
            Assert.Equal(File.ReadAllText(Config.DefinitionsFolder + "StatusDevices.dev"), File.ReadAllText(TsiSSH.default_template_directory + "StatusDevices.dev"));
        }

        [Fact]
        public void UnitFilesAreBackedUpAndRestored()
        {
            PutCompanions(prefix + "b");
            // A .txt file is not one of the companion extensions and must not appear in the backup
            // listing below.
            PutOnUnit(prefix + "b.txt", "not backed up");
            // Ends with "/" because Backup and Restore paths are built by concatenation, as on the
            // lines below.
            string local = Path.Combine(Path.GetTempPath(), prefix + "-backup") + "/";
            Directory.CreateDirectory(local);
            try
            {
                new Tsi4000Backup().Backup("127.0.0.1", UnitDir, local, program.Form);
                // Both sides are sorted, so the order the files were fetched in does not matter.
                Assert.Equal(Companions.Select(e => prefix + "b" + e).OrderBy(n => n), Directory.GetFiles(local, prefix + "*").Select(Path.GetFileName).OrderBy(n => n));

                foreach (string f in Directory.GetFiles(UnitDir, prefix + "b*"))
                    File.Delete(f);
                // After the unit's copies are deleted, the local .tc2 text is changed so the
                // restored file can be told apart from the original.
                File.WriteAllText(local + prefix + "b.tc2", "restored");
                new Tsi4000Backup().Restore("127.0.0.1", UnitDir, local, program.Form);
                Assert.Equal("restored", File.ReadAllText(UnitDir + prefix + "b.tc2"));
                // The .wtm file keeps the text it had when backed up, showing that restore sends
                // every local file and not only the changed one.
                Assert.Equal(".wtm", File.ReadAllText(UnitDir + prefix + "b.wtm"));
            }
            finally
            {
                Directory.Delete(local, true);
            }
        }

        [Fact]
        public void SshStatusIsShownInTheToolbarWhileListing()
        {
            StatusStrip strip = ProgramFixture.FindControls<StatusStrip>(program.Form).First();
            System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
            EventHandler record = (sender, e) => shown.Add(((ToolStripItem)sender).Text);
            // The status is cleared before subscribing, so a final "" shows listing set the status
            // back to empty.
            program.Form.SSHStatusToolbarUpdate("", Constants.ErrorState.Neutral);
            // TextChanged records every text any status item takes while the unit's files are
            // listed.
            foreach (ToolStripItem item in strip.Items)
                item.TextChanged += record;
            RunManager(program, dlg => SelectUnit(dlg, UnitName));
            // Unsubscribing keeps later tests from adding to this list through the shared form.
            foreach (ToolStripItem item in strip.Items)
                item.TextChanged -= record;
            Assert.Contains("Getting directory from 127.0.0.1", shown);
            Assert.Contains("Listing files from 127.0.0.1", shown);
            Assert.Equal("", shown.Last());
        }

        [Fact]
        public void FileLookupClosesTheConnectionItOpened()
        {
            PutOnUnit(prefix + "f.tc2", "abc");
            // Snapshot of connections already open to port 22, so only those opened by the lookups
            // below are counted.
            string[] before = SshConnections();
            // "abc" is three bytes. A missing file reports 0 and is not treated as an error.
            Assert.Equal(3, new TsiSSH().GetFileSize("127.0.0.1", UnitDir, prefix + "f.tc2", null));
            Assert.Equal(0, new TsiSSH().GetFileSize("127.0.0.1", UnitDir, prefix + "none.tc2", null));
            // Pumping for a while gives closed connections time to leave the Established state
            // before they are compared.
            ProgramFixture.Pump(200);
            Assert.Empty(SshConnections().Except(before));
        }

        /// <summary>
        /// The local ends of the open connections to the SSH server.
        /// </summary>
        private static string[] SshConnections()
        {
            // Established connections to port 22 only, identified by their local endpoint strings.
            return System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                .Where(c => c.RemoteEndPoint.Port == 22 && c.State == System.Net.NetworkInformation.TcpState.Established)
                .Select(c => c.LocalEndPoint.ToString()).ToArray();
        }

        private static void EditUnit(Form settings, params object[] boxAndText)
        {
            // Indexes refer to the form's text boxes in the order FindControls returns them.
            TextBox[] boxes = ProgramFixture.FindControls<TextBox>(settings).ToArray();
            for (int i = 0; i < boxAndText.Length; i += 2)
                boxes[(int)boxAndText[i]].Text = (string)boxAndText[i + 1];
            ProgramFixture.ClickButton(settings, "OK");
        }

        private static void WriteUnitList(string current)
        {
            File.WriteAllText(Config.TsiListFilePath, "[{\"TSIName\":\"" + UnitName + "\",\"IPAddress1\":\"127.0.0.1\",\"IPAddress2\":\"\",\"AssumeOnline\":true,\"SelectedConfig\":[\"" + current + "\"]}]");
        }

        /// <summary>
        /// The four extensions that rename, duplicate, delete and backup must handle together under
        /// one base name.
        /// </summary>
        private static readonly string[] Companions = { ".acl", ".exj", ".tc2", ".wtm" };

        private static void PutCompanions(string baseName)
        {
            foreach (string ext in Companions)
                PutOnUnit(baseName + ext, ext);
        }

        #region Helpers
        /// <summary>
        /// Writes a file into the unit's folder, owned by the unit's SSH account.
        /// </summary>
        internal static void PutOnUnit(string name, string text)
        {
            File.WriteAllText(UnitDir + name, text);
            // The file is handed to the SSH account so the dialog can rename or delete it.
            // WaitForExit makes sure ownership is set before the test goes on.
            Process.Start("chown", TsiSSH.default_user + " \"" + UnitDir + name + "\"").WaitForExit();
        }

        /// <summary>
        /// Opens File > Open From TSI (or the given menu item), runs action in the dialog and
        /// closes it with Done.
        /// </summary>
        internal static void RunManager(ProgramFixture program, Action<Form> action, params string[] menu)
        {
            // An open session taken from a unit is offered for saving first when modified.
            frmTallySystem.SetModifiedSession(false, false);
            // The action runs inside the modal dialog's handler. Its exception is stored here and
            // rethrown once the dialog has closed.
            Exception error = null;
            // The handler is set up before the menu click that opens the dialog.
            Func<bool> answered = program.Answer("Remote Configuration Manager", dlg =>
            {
                try
                {
                    action(dlg);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    // Done is clicked only while the dialog is still shown, since the action may
                    // already have closed it.
                    if (dlg.Visible)
                        ProgramFixture.ClickButton(dlg, "Done");
                }
            });
            // With no menu path given, File > Open From TSI is used.
            program.ClickMenu(menu.Length > 0 ? menu : new[] { "File", "Open From TSI" });
            // False if the dialog never appeared, which fails the test before any stored error is
            // looked at.
            Assert.True(answered());
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        internal static T Find<T>(Control window, string name) where T : Control
        {
            // First throws if no control has this name, which fails the test at once.
            return ProgramFixture.FindControls<T>(window).First(c => c.Name == name);
        }

        internal static TreeView Tree(Control window, string name)
        {
            return Find<TreeView>(window, name);
        }

        internal static void SelectUnit(Form dlg, string name)
        {
            TreeView units = Tree(dlg, "frmTSIListView");
            // Cleared first, so choosing the unit that is already selected still counts as a new
            // selection and its files are listed again.
            units.SelectedNode = null;
            units.SelectedNode = units.Nodes.Cast<TreeNode>().First(n => n.Text == name);
        }

        internal static void SelectFile(Form dlg, string name)
        {
            TreeView files = Tree(dlg, "frmTSIFileView");
            // First throws if the file is not listed, so a missing file fails the test here.
            files.SelectedNode = files.Nodes.Cast<TreeNode>().First(n => n.Text == name);
        }
        #endregion
    }
}
