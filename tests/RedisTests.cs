/*
 * Drives the main window's Redis mode from outside. Each test writes a temporary unit list and
 * connects its own Redis client as the unit. It then sets the unit's currentconfig key or
 * publishes on its channels, and checks the window's unit list, manager dialog, open session or
 * menus. The constructor saves three Config settings that Dispose restores, and sets prompt and
 * download flags that it does not restore. A random prefix marks every file and configuration name
 * a test creates, so Dispose can delete them by pattern. Tests that need notices call Subscribe
 * before publishing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using StackExchange.Redis;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// Redis mode against the unit's Redis server, Debian's redis-server on 127.0.0.1:6379
    /// (.ci/services/redis.sh), with its SSH/SFTP server (.ci/services/ssh.sh). The test plays the
    /// unit's side: it sets the keys the unit keeps and publishes the unit's notices.
    /// </summary>
    [Collection("Program")]
    public class RedisTests : IDisposable
    {
        private const string UnitName = RemoteConfigTests.UnitName;
        private const string UnitDir = RemoteConfigTests.UnitDir;
        private readonly ProgramFixture program;
        private readonly string savedListPath;
        private readonly bool savedRedis, savedNoRedisForUnknown;
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own prefix, e.g. "vq3f9a1c",
        /// and Dispose can find its files with prefix + "*".
        /// </summary>
        private readonly string prefix = "vq" + Guid.NewGuid().ToString("N").Substring(0, 6);
        private readonly ConnectionMultiplexer unit;

        public RedisTests(ProgramFixture program)
        {
            this.program = program;
            // Only these three settings are put back in Dispose; the prompt and download flags set
            // below stay as set for later tests.
            savedListPath = Config.TsiListFilePath;
            savedRedis = Config._SendCFGToRedis;
            savedNoRedisForUnknown = Config.NoRedisForUnknownTSIs;
            Config.TsiListFilePath = Path.Combine(Path.GetTempPath(), prefix + "-tsis.json");
            WriteUnitList(UnitName, "127.0.0.1");
            Config._SendCFGToRedis = true;
            Config.NoRedisForUnknownTSIs = false;
            Config.PromptOnRunningConfigChange = false;
            Config.PromptOnTsiReboot = false;
            Config.TSIConfigDownloadOnSelect = false;
            Config.TSIConfigSelectOnDownload = false;
            // This connection plays the unit and uses the port the program is configured with, so
            // both sides share one server.
            unit = ConnectionMultiplexer.Connect("127.0.0.1:" + Config.RedisServerPort);
            // Clearing the key leaves the unit with no current configuration until a test sets
            // one.
            unit.GetDatabase().KeyDelete("currentconfig");
            // The notices arrive on the listeners' threads: the window must not be touched there.
            Control.CheckForIllegalCrossThreadCalls = true;
        }

        public void Dispose()
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Unsubscribing stops notices published later from reaching a window that the next
            // test is using.
            program.Form.ExtensionFileChangeEvent.UnsubscribeFromRedis();
            frmTallySystem.TsiToLoad = null;
            unit.GetDatabase().KeyDelete("currentconfig");
            unit.Dispose();
            // Only files starting with this test's prefix are removed from the unit's folder.
            foreach (string f in Directory.GetFiles(UnitDir, prefix + "*"))
                File.Delete(f);
            File.Delete(Config.TsiListFilePath);
            Config.TsiListFilePath = savedListPath;
            Config._SendCFGToRedis = savedRedis;
            Config.NoRedisForUnknownTSIs = savedNoRedisForUnknown;
        }

        [Fact]
        public void StartChecksTheListTestsTheUnitsAndReadsTheirCurrentConfigurations()
        {
            // The second unit's address is one where no server is expected to answer, so testing
            // it should clear its AssumeOnline, which the written list sets to true.
            WriteUnitList(UnitName, "127.0.0.1", "VR Gone", "127.0.0.2");
            RemoteConfigTests.PutOnUnit(prefix + "c.tc2", "x");
            unit.GetDatabase().StringSet("currentconfig", prefix + "c.tc2");
            // With the precheck on, TestTsiConnections is expected to set AssumeOnline from each
            // unit's result.
            Config.PrecheckTsiConnections = true;

            // Form1_Load's Redis-mode steps, in its order.
            Invoke("CheckAndEditTSIListFile");
            TSIOpenSettings.LoadTSISettings(ref frmTallySystem.TsiSettingsList, null);
            Invoke("TestTsiConnections", frmTallySystem.TsiSettingsList, program.Form);
            // This runs after the connection test, so only the online unit gets SelectedConfig[0]
            // from its currentconfig key.
            TSIOpenSettings.updateTSISettingsListWithCurrentConfigs(ref frmTallySystem.TsiSettingsList, program.Form);

            TSIOpenSettings online = frmTallySystem.TsiSettingsList.List.Single(t => t.TSIName == UnitName);
            TSIOpenSettings gone = frmTallySystem.TsiSettingsList.List.Single(t => t.TSIName == "VR Gone");
            Assert.True(online.AssumeOnline);
            Assert.Equal(prefix + "c.tc2", online.SelectedConfig[0]);
            Assert.False(gone.AssumeOnline);
        }

        [Fact]
        public void UnreadableUnitListIsKeptAsBadAndReplaced()
        {
            File.WriteAllText(Config.TsiListFilePath, "{ not a list");
            // The warning box is modal, so its answer must be armed before the call, which does
            // not return until the box is closed.
            Func<bool> warned = program.Answer("TSI List", box => ProgramFixture.ClickButton(box, "OK"));
            Invoke("CheckAndEditTSIListFile");
            Assert.True(warned());
            // The unreadable text is kept beside the list with a .bad suffix, and the list file
            // itself becomes an empty JSON array.
            Assert.Equal("{ not a list", File.ReadAllText(Config.TsiListFilePath + ".bad"));
            Assert.Equal("[]", File.ReadAllText(Config.TsiListFilePath).Trim());
            File.Delete(Config.TsiListFilePath + ".bad");
        }

        [Fact]
        public void ManagerShowsTheCurrentConfigurationReadFromRedis()
        {
            // The file named by currentconfig must exist on the unit for the manager to mark it
            // yellow and enable download.
            RemoteConfigTests.PutOnUnit(prefix + "c.tc2", "x");
            unit.GetDatabase().StringSet("currentconfig", prefix + "c.tc2");
            System.Drawing.Color shown = System.Drawing.Color.Empty;
            bool download = false;
            RemoteConfigTests.RunManager(program, dlg =>
            {
                RemoteConfigTests.SelectUnit(dlg, UnitName);
                shown = RemoteConfigTests.Tree(dlg, "frmTSIFileView").Nodes.Cast<TreeNode>().Single(n => n.Text == prefix + "c.tc2").BackColor;
                download = RemoteConfigTests.Find<Button>(dlg, "frmTsiLoadDownload_Button").Enabled;
            });
            Assert.Equal(System.Drawing.Color.Yellow, shown);
            Assert.True(download);

            // A current configuration the unit no longer holds is not offered.
            unit.GetDatabase().StringSet("currentconfig", prefix + "gone.tc2");
            // Here SelectedConfig[0] of the unit is also left empty, as the last assert checks.
            RemoteConfigTests.RunManager(program, dlg =>
            {
                RemoteConfigTests.SelectUnit(dlg, UnitName);
                download = RemoteConfigTests.Find<Button>(dlg, "frmTsiLoadDownload_Button").Enabled;
            });
            Assert.False(download);
            Assert.Equal("", frmTallySystem.TsiSettingsList.List.Single(t => t.TSIName == UnitName).SelectedConfig[0]);
        }

        [Fact]
        public void OpenAsMakesTheDuplicateCurrentAndOpensItOnTheNewconfigNotice()
        {
            string name = prefix + "a.tc2", copy = prefix + "n.tc2";
            // The session is saved locally, copied to the unit under the same name and deleted
            // locally, so the manager can find it only on the unit.
            Assert.True(program.Form.TallySystemSessionSave(UnitName, name, false));
            RemoteConfigTests.PutOnUnit(name, File.ReadAllText(Config.LocalTempFolder + name));
            File.Delete(Config.LocalTempFolder + name);
            Subscribe();
            // The unit: a change of current configuration is made and announced.
            string changed = null;
            // Messages without this test's prefix are ignored. The handler records the name, makes
            // it current and announces it on newconfig, which the window's listener answers by
            // opening it.
            unit.GetSubscriber().Subscribe(RedisChannel.Literal("changeconfig"), (channel, message) =>
            {
                if (!((string)message).StartsWith(prefix))
                    return;
                changed = message;
                unit.GetDatabase().StringSet("currentconfig", message);
                unit.GetSubscriber().Publish(RedisChannel.Literal("newconfig"), message);
            });

            RemoteConfigTests.RunManager(program, dlg =>
            {
                RemoteConfigTests.SelectUnit(dlg, UnitName);
                RemoteConfigTests.SelectFile(dlg, name);
                RemoteConfigTests.Find<TextBox>(dlg, "frmTSIFileRename_TextBox").Text = copy;
                ProgramFixture.ClickButton(dlg, "Open as");
            });
            // The session opens on the newconfig notice, not within the click, so the test waits
            // for the file name to change.
            WaitFor(() => Session.Filename == Config.LocalTempFolder + copy);

            Assert.Equal(copy, changed);
            Assert.True(File.Exists(UnitDir + copy));
            Assert.Equal(Config.LocalTempFolder + copy, Session.Filename);
            Assert.Equal(UnitName, Session.RemoteSessionTSIName);
            Assert.Null(frmTallySystem.TsiToLoad);
        }

        [Fact]
        public void ExtensionContentUpdatesTheOpenSession()
        {
            // The row's name equals the prefix, which the extension message below uses to pick out
            // this source.
            Source source = program.AddRow<Source>(TableType.SOURCES);
            program.SetCell(source, "Name", prefix);
            Assert.True(program.Form.TallySystemSessionSave(UnitName, prefix + "e.tc2", true));
            // A title without " *" right after saving lets the later " *" show that the extension
            // update counts as an unsaved change.
            Assert.DoesNotContain(" *", program.Form.Text);
            Subscribe();
            // The XML names one source matching the row; its short_name is the value expected to
            // reach the row.
            unit.GetSubscriber().Publish(RedisChannel.Literal("ExtFileContent"),
                "<tsi>\n\t<extension>ext</extension>\n\t<source>\n\t\t<name>" + prefix + "</name>\n\t\t<short_name>VR SHORT</short_name>\n\t</source>\n</tsi>");
            WaitFor(() => source.ShortName == "VR SHORT");
            Assert.Equal("VR SHORT", source.ShortName);
            ProgramFixture.Pump(100);
            Assert.Contains(" *", program.Form.Text);
        }

        [Fact]
        public void NewconfigNoticeRefreshesTheUnitsAndFiveSecondsLaterTheOpenCurrentConfiguration()
        {
            unit.GetDatabase().StringSet("currentconfig", prefix + "c.tc2");
            program.Form.UpdateTSISettingsList();
            // The open session is the unit's current configuration, the same name the newconfig
            // notice carries.
            Session.SetRemoteSessionInfo(program.Form, UnitName, prefix + "c.tc2", "", "");
            Subscribe();
            // A refresh still pending from an earlier notice is let finish first.
            FieldInfo running = typeof(ExtFileEvent).GetField("DelayThreadRunning", BindingFlags.NonPublic | BindingFlags.Instance);
            WaitFor(() => !(bool)running.GetValue(program.Form.ExtensionFileChangeEvent));
            // After this call File > Open... is disabled, as the assert checks; the delayed
            // refresh is what enables it again.
            program.Form.UpdateFileMenuItemState(true);
            ProgramFixture.Pump(50);
            ToolStripItem open = program.Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "&File").DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "&Open...");
            Assert.False(open.Enabled);

            TSIOpenSettingsList units = frmTallySystem.TsiSettingsList;
            unit.GetSubscriber().Publish(RedisChannel.Literal("newconfig"), prefix + "c.tc2");
            // The notice replaces the list object itself, so a different reference shows the units
            // were refreshed.
            WaitFor(() => frmTallySystem.TsiSettingsList != units);
            Assert.NotSame(units, frmTallySystem.TsiSettingsList);
            // At three seconds the menu must still be disabled, and the wait after it allows up to
            // eight more seconds for the five-second delayed refresh.
            ProgramFixture.Pump(3000);
            Assert.False(open.Enabled);
            WaitFor(() => open.Enabled);
            Assert.True(open.Enabled);
        }

        #region Helpers
        private void WriteUnitList(params string[] nameAndIp)
        {
            File.WriteAllText(Config.TsiListFilePath, "[" + string.Join(",", Enumerable.Range(0, nameAndIp.Length / 2).Select(i =>
                "{\"TSIName\":\"" + nameAndIp[2 * i] + "\",\"IPAddress1\":\"" + nameAndIp[2 * i + 1] + "\",\"IPAddress2\":\"\",\"AssumeOnline\":true}")) + "]");
        }

        private void Invoke(string method, params object[] args)
        {
            // This reaches the window's non-public start-up steps by name.
            typeof(frmTallySystem).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(program.Form, args);
        }

        /// <summary>
        /// Subscribes the main window to the units' notices, as at start in Redis mode, and waits
        /// until the unit's server has all five listeners.
        /// </summary>
        private void Subscribe()
        {
            program.Form.ExtensionFileChangeEvent.SubscribeToRedis(program.Form);
            string[] channels = { "ExtFileContent", "newconfig", "readconfig", "configsaved", "recycle" };
            // NUMSUB answers with a channel and count pair, so element 1 is that channel's
            // listener count, and every channel needs at least one.
            WaitFor(() => channels.All(c => (long)((RedisResult[])unit.GetServer(unit.GetEndPoints()[0]).Execute("PUBSUB", "NUMSUB", c))[1] > 0));
        }

        /// <summary>
        /// Unlike ProgramFixture.WaitFor it reports nothing and just stops at the limit, leaving
        /// the asserts after it to catch a timeout.
        /// </summary>
        private static void WaitFor(Func<bool> condition, int milliseconds = 8000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < milliseconds)
                ProgramFixture.Pump(50);
        }
        #endregion
    }
}
