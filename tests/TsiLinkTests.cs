/*
 * Runs the program's TSI links (TSINet and TSCNet) against a separate TsiUnit process and checks
 * them end to end. The constructor starts the unit on two free loopback ports and waits for it to
 * report that it is listening; Dispose disconnects, switches off the units this test made active
 * and stops the process. Tests build rows through the program's editors and click its menus, then
 * read the unit's log through Frames and Got to see what was sent, and use Type to send frames
 * back on TSCNet. Helpers that add a unit, a port or a device must run in order: a unit before its
 * ports, a port before the device that names it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// The TSI link against the TSI unit stand-in (stubs/TsiUnit), started for each test on free
    /// loopback ports with the program's Config ports pointed at it, and stopped after it. The
    /// unit's log shows every frame it got; frames typed on its standard input go out on TSCNet.
    /// </summary>
    [Collection("Program")]
    public class TsiLinkTests : IDisposable
    {
        private readonly ProgramFixture program;
        private readonly frmTallySystem form;
        private readonly Process unit;
        /// <summary>
        /// The unit writes every frame it receives to this temporary file, and Frames reads it back
        /// while the unit keeps writing.
        /// </summary>
        private readonly string log = Path.GetTempFileName();
        /// <summary>
        /// Every unit this test adds is recorded here so that Dispose can make it inactive again in
        /// the shared program.
        /// </summary>
        private readonly List<TSISystem> units = new List<TSISystem>();
        /// <summary>
        /// Two free ports, one for TSINet and one for TSCNet, so each test's unit listens on its
        /// own pair.
        /// </summary>
        private readonly int[] ports = ProgramFixture.FreePorts(2);

        public TsiLinkTests(ProgramFixture program)
        {
            this.program = program;
            form = program.Form;
            // The program's connect ports are pointed at this test's unit; the other tests in the
            // collection set their own ports in the same way.
            Config.SendCFGToRedis = false;
            Config.TSIConnectPort = ports[0];
            Config.TSCNetConnectPort = ports[1];
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // The search climbs from the test binaries' directory until one contains "stubs"; the
            // TsiUnit executable is found under that directory.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            string exe = Path.Combine(dir, "stubs", "TsiUnit", "bin", "Debug", "net48", "TsiUnit.exe");
            // The unit is a .NET executable started under mono, with the log path and both port
            // numbers as arguments.
            unit = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --log \"{1}\" --tsinet {2} --tscnet {3}", exe, log, ports[0], ports[1]))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            // It is listening once it says so on standard error.
            string first = null;
            ManualResetEvent started = new ManualResetEvent(false);
            // The empty handler still lets BeginOutputReadLine read standard output, so the unit
            // cannot block on a full output pipe.
            unit.OutputDataReceived += (s, e) => { };
            // Only the first line on standard error is kept; it decides whether the unit started.
            unit.ErrorDataReceived += (s, e) =>
            {
                if (first == null)
                {
                    // A null line (stream closed) is stored as "", so a unit that exits early is
                    // still seen as started but not listening.
                    first = e.Data ?? "";
                    started.Set();
                }
            };
            unit.BeginOutputReadLine();
            unit.BeginErrorReadLine();
            // On a 10 s timeout first stays null and the check below fails.
            started.WaitOne(10000);
            if (first == null || !first.Contains("listening"))
            {
                // xUnit does not call Dispose when the constructor throws, so the process is
                // stopped here before the exception.
                Dispose();
                throw new InvalidOperationException("TSI unit stand-in did not start: " + first);
            }
        }

        /// <summary>
        /// Disconnects, leaves this test's units inactive and stops the stand-in.
        /// </summary>
        public void Dispose()
        {
            // The connection list is copied first, because Disconnect removes entries from it
            // during the loop.
            foreach (TSISystem tsi in form.currentTSIConnections.ToList())
            {
                if (tsi.TSISocket != null && tsi.TSISocket.IsConnected())
                {
                    tsi.Disconnect();
                }
            }
            ProgramFixture.WaitFor(() => form.currentTSIConnections.Count == 0, 8000);
            // Units are switched off through the TSI Systems editor, which is shown and given time
            // to draw first, so that later tests on the shared program do not connect to them.
            if (units.Count > 0)
            {
                form.NavigateToTable(TableType.TSI_SYSTEMS);
                ProgramFixture.Pump(600);
                foreach (TSISystem tsi in units)
                {
                    program.SetCell(tsi, "Active", false);
                }
            }
            // The process may have exited already, for example after a test kills it.
            if (!unit.HasExited)
            {
                unit.Kill();
            }
            unit.WaitForExit(2000);
        }

        #region Helpers
        /// <summary>
        /// The frames the unit got on a link ("TSINet" or "TSCNet"), in the log's notation (control
        /// bytes as &lt;HH&gt;), from the skip-th on.
        /// </summary>
        private List<string> Frames(string link, int skip = 0)
        {
            // FileShare.ReadWrite is needed because the unit still has the log open for writing.
            using (FileStream f = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader r = new StreamReader(f))
            {
                // The spaces around the link name keep it from matching inside a frame's own text.
                string marker = " " + link + " ";
                // Everything after the marker is the frame; Skip(skip) drops frames logged before
                // a point, so callers pass a count taken earlier. Example: with 12 TSINet frames
                // logged before an action, skip = 12 returns only the frames sent by that action.
                return r.ReadToEnd().Split('\n').Where(l => l.Contains(marker))
                    .Select(l => l.Substring(l.IndexOf(marker) + marker.Length).TrimEnd('\r')).Skip(skip).ToList();
            }
        }

        private bool Got(string link, string frame, int skip = 0)
        {
            // Only an exact match of a whole frame counts, not a prefix.
            return Frames(link, skip).Contains(frame);
        }

        /// <summary>
        /// Sends a frame from the unit on its TSCNet link, as typed on its standard input.
        /// </summary>
        private void Type(string frame)
        {
            // Each line typed into the unit's standard input goes out as one frame on TSCNet;
            // Flush sends it now and not when the buffer fills.
            unit.StandardInput.WriteLine(frame);
            unit.StandardInput.Flush();
        }

        private ToolStripMenuItem MenuItem(params string[] path)
        {
            ToolStripItemCollection items = form.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                // Ampersands and trailing dots are removed from menu text, so "&Connect to TSI
                // System(s)..." matches "Connect to TSI System(s)"; First throws if no item
                // matches.
                item = items.OfType<ToolStripMenuItem>().First(i => i.Text.Replace("&", "").TrimEnd('.') == text);
                items = item.DropDownItems;
            }
            return item;
        }

        /// <summary>
        /// A unit at 127.0.0.1 made in the TSI Systems editor (interface 1, the only active one),
        /// connected from the File menu and logged in on both links.
        /// </summary>
        private TSISystem ConnectUnit(string name)
        {
            TSISystem tsi = AddUnit(name);
            program.ClickMenu("File", "Connect to TSI System(s)");
            // Both sockets must be logged in within 5 s; only then do the tests that follow see a
            // working link.
            Assert.True(ProgramFixture.WaitFor(() => tsi.TSISocket.IsLoggedIn() && tsi.TSCSocket.IsLoggedIn(), 5000), "not logged in");
            return tsi;
        }

        private TSISystem AddUnit(string name)
        {
            TSISystem tsi = program.AddRow<TSISystem>(TableType.TSI_SYSTEMS);
            // The unit is recorded before any cell is edited, so Dispose still switches it off if
            // a later step fails.
            units.Add(tsi);
            program.SetCell(tsi, "Name", name);
            program.SetCell(tsi, "InterfaceNumber", "1");
            program.SetCell(tsi, "IPAddress", "127.0.0.1");
            program.SetCell(tsi, "Active", true);
            // Every other active unit is switched off, so the connect command from the File menu
            // reaches only this one.
            foreach (TSISystem other in TSISystemList.tsiSystemList.ToList())
            {
                if (other != tsi && other.Active)
                {
                    program.SetCell(other, "Active", false);
                }
            }
            return tsi;
        }

        /// <summary>
        /// A port of the unit made in the Ports editor, with its definition taken from the
        /// device library by its protocol, as a loaded session's port gets it (the editor's
        /// Protocol column leaves it unset).
        /// </summary>
        private PortDevice Port(TSISystem tsi, TableType table, string name, PortDeviceType type, string protocol, string com)
        {
            PortDevice port = program.AddRow<PortDevice>(table);
            program.SetCell(port, "Name", name);
            program.SetCell(port, "Type", type);
            program.SetCell(port, "TSIName", tsi.Name);
            program.SetCell(port, "Protocol", protocol);
            // RCP ports take their definition from the resource device library; every other kind
            // takes it from the status device library, found by the protocol's alias.
            port.deviceInfo = type == PortDeviceType.RCP
                ? form.GetResourceDeviceLibrary().GetResourceDeviceInfoByAlias(protocol)
                : form.GetStatusDeviceLibrary().GetStatusDeviceInfoByAlias(protocol);
            port.PrimaryCOMPort = com;
            return port;
        }

        /// <summary>
        /// A serial display, serial number 5 section 1, on its own UMD port (COM2) of the unit.
        /// </summary>
        private UMDDevice Display(TSISystem tsi, string name)
        {
            // The display's port is named after the display plus " PORT".
            PortDevice port = Port(tsi, TableType.UMD_PORTS, name + " PORT", PortDeviceType.UMD, "Generic Display (Serial)", "COM2");
            UMDDevice umd = program.AddRow<UMDDevice>(TableType.DISPLAYS);
            program.SetCell(umd, "Name", name);
            program.SetCell(umd, "PortName", port.Name);
            program.SetCell(umd, "SerialID", "5");
            program.SetCell(umd, "Section", 1);
            return umd;
        }

        /// <summary>
        /// A 4211 GPI device (COM3) named in its editor, which gives it its GPI output unit.
        /// </summary>
        private Parallel4211Device GpiDevice(TSISystem tsi, string name)
        {
            // The port is named after the device plus " PORT", and the device's PortName uses the
            // same text to link to it.
            Port(tsi, TableType.PARALLEL_INTERFACE_PORTS, name + " PORT", PortDeviceType.PARALLEL_4211, "Generic Parallel GPI (Serial)", "COM3");
            Parallel4211Device device = program.AddRow<Parallel4211Device>(TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES);
            program.SetCell(device, "Name", name);
            program.SetCell(device, "PortName", name + " PORT");
            program.SetCell(device, "Address", "0");
            program.SetCell(device, "Size", "16");
            return device;
        }

        /// <summary>
        /// An RCP device (COM4) named in its editor, which gives it its control panel.
        /// </summary>
        private RCPDevice Rcp(TSISystem tsi, string name)
        {
            Port(tsi, TableType.PARALLEL_INTERFACE_PORTS, name + " PORT", PortDeviceType.RCP, "Generic Control Panel (Serial)", "COM4");
            RCPDevice device = program.AddRow<RCPDevice>(TableType.RCP_DEVICES);
            program.SetCell(device, "Name", name);
            program.SetCell(device, "PortName", name + " PORT");
            program.SetCell(device, "Address", "0");
            return device;
        }

        private TreeNode GpiNode(string group, string parent, string name)
        {
            // The tree's Nodes[] indexer looks nodes up by key; a parent that is not there yields
            // null, and so does the whole call. A missing group is not checked and throws.
            TreeView tree = ProgramFixture.FindControls<TreeView>(form).First(t => t.Name == "GPIInputTree");
            TreeNode p = tree.Nodes[group].Nodes[parent];
            return p == null ? null : p.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == name);
        }
        #endregion

        #region Jobs
        [Fact]
        public void ConnectLogsInKeepsAliveAndDisconnectsFromTheFileMenu()
        {
            TSISystem tsi = ConnectUnit("LINK CONNECT");
            // Each link's login frame must reach the unit within 3 s of logging in.
            Assert.True(ProgramFixture.WaitFor(() => Got("TSINet", "ZZREG13<03>") && Got("TSCNet", "ZCONSOL1<03>"), 3000), "no login frames");
            Assert.True(MenuItem("File", "Connect to TSI System(s)").Checked);
            Assert.Contains("LINK CONNECT (127.0.0.1): ", MenuItem("File", "Connect to TSI System(s)").ToolTipText);
            Assert.True(MenuItem("File", "Update TSI Configuration").Enabled);
            // An idle link is kept alive: a ping on TSINet, the console registration on TSCNet.
            Assert.True(ProgramFixture.WaitFor(() => Got("TSINet", "ZPING1<03>") && Frames("TSCNet").Count(f => f == "ZCONSOL1<03>") > 1, 5000), "no keep-alive");

            // Clicking the same checked item again disconnects every connected unit.
            program.ClickMenu("File", "Connect to TSI System(s)");
            Assert.True(ProgramFixture.WaitFor(() => form.currentTSIConnections.Count == 0, 8000), "still connected");
            // Disconnecting sends a frame on each link before the socket closes.
            Assert.True(Got("TSINet", "ZZREG03<03>"));
            Assert.True(Got("TSCNet", "ZCONSOL0<03>"));
            Assert.False(tsi.TSISocket.IsConnected());
            Assert.True(ProgramFixture.WaitFor(() => !MenuItem("File", "Connect to TSI System(s)").Checked, 1000), "menu still checked");
        }

        [Fact]
        public void ClockFollowsTheUnitIsQueriedAndSetAndFallsOutOfSyncWhenItStops()
        {
            TSISystem tsi = ConnectUnit("LINK CLOCK");
            // The unit sends its date and time after login; all three flags must be set before the
            // clock is trusted.
            Assert.True(ProgramFixture.WaitFor(() => tsi.ClockInSync && tsi.ReceivedClockDateFromTSI && tsi.ReceivedClockTimeFromTSI, 3000), "no clock");
            Assert.Equal(DateTime.Today, tsi.ClockDate);

            tsi.scheduler.ScheduleQueryTSIDate();
            tsi.scheduler.ScheduleQueryTSITime();
            // 3 February 2031 is a Monday (weekday 2); mode 5 is sync to the internal clock and
            // compensate the decode delay, without hold on fault.
            tsi.scheduler.ScheduleSetTSIDate(0, 2031, 2, 3);
            tsi.scheduler.ScheduleSetTSITime(5, 10, 20, 30, 0, 25);
            Assert.True(ProgramFixture.WaitFor(() => tsi.ClockDate == new DateTime(2031, 2, 3) && tsi.ClockTime.Hour == 10 && tsi.ClockTime.Minute == 20, 4000),
                tsi.ClockDate + " " + tsi.ClockTime);
            Assert.True(Got("TSINet", "QY<03>") && Got("TSINet", "QT<03>"));
            Assert.True(Got("TSINet", "YS0203102032<03>"));
            Assert.True(Got("TSINet", "TS51020300024<03>"));
            // The last argument of ScheduleSetTSITime becomes the clock's frames per second.
            Assert.Equal(25, tsi.ClockTime.FPS);
            Assert.True(tsi.TCSyncToInternalClock);
            Assert.False(tsi.TCHoldOnPortFault);
            Assert.True(tsi.TCCompensateDecodeDelay);
            Assert.True(tsi.TCReferenceGood);
            // The status strip item for this unit is found by its text, which starts with the
            // unit's name and "HB".
            ToolStripItem status = ProgramFixture.FindControls<StatusStrip>(form).SelectMany(s => s.Items.Cast<ToolStripItem>())
                .First(i => i.Text != null && i.Text.StartsWith("LINK CLOCK: HB"));
            Assert.True(ProgramFixture.WaitFor(() => status.Text.Contains(" 2031-02-03 10:20:"), 2000), status.Text);

            // The unit goes away: the link is dropped at once, the clock 5 s after its last frame.
            unit.Kill();
            // Killing the process closes both sockets, so the unit leaves the connection list at
            // once while its clock still counts as in sync.
            Assert.True(ProgramFixture.WaitFor(() => !form.currentTSIConnections.Contains(tsi), 3000), "still listed");
            Assert.True(tsi.ClockInSync);
            Assert.True(ProgramFixture.WaitFor(() => !tsi.ClockInSync, 6000), "still in sync");
            Assert.False(tsi.ReceivedClockTimeFromTSI);
        }

        [Fact]
        public void AFailedConnectOnEitherLinkDropsTheUnit()
        {
            TSISystem tsi = AddUnit("LINK FAIL");
            // Nothing listens on this freshly picked free port, so a connect to it fails.
            int closed = ProgramFixture.FreePorts(1)[0];
            // The loop runs twice, failing TSCNet first and then TSINet; either failure must drop
            // the unit and uncheck the menu.
            foreach (bool tscNetFails in new[] { true, false })
            {
                Config.TSIConnectPort = tscNetFails ? ports[0] : closed;
                Config.TSCNetConnectPort = tscNetFails ? closed : ports[1];
                program.ClickMenu("File", "Connect to TSI System(s)");
                Assert.True(ProgramFixture.WaitFor(() => !form.currentTSIConnections.Contains(tsi), 3000), (tscNetFails ? "TSCNet" : "TSINet") + " failure not seen");
                Assert.True(ProgramFixture.WaitFor(() => !MenuItem("File", "Connect to TSI System(s)").Checked, 1000), "menu still checked");
            }
        }

        [Fact]
        public void LiveStatusReachesDisplaysWallsGpiOutputsPanelLedsAndGpiInputs()
        {
            TSISystem tsi = ConnectUnit("LINK LIVE");
            UMDDevice umd = Display(tsi, "LINK LIVE UMD");
            MonitorWall wall = program.AddRow<MonitorWall>(TableType.MONITOR_WALLS);
            program.SetCell(wall, "Name", "LINK LIVE WALL");
            // The tile refers to the display, so the display's live text should also appear on the
            // wall tile.
            DisplayObject tile = new DisplayObject(new Point(30, 30)) { ReferencedObject = umd };
            wall.Layout.GridObjects.Add(tile);

            GpiDevice(tsi, "LINK GPI");
            GPIOutput output = program.AddRow<GPIOutput>(TableType.GPI_OUTPUTS, "LINK GPI");
            program.SetCell(output, "Name", "LINK OUT");
            GPIInputDefinition input = program.AddRow<GPIInputDefinition>(TableType.GPI_INPUT_DEFINITIONS, "LINK GPI");
            program.SetCell(input, "Name", "LINK IN");
            // Value 3 is the input state that the GR02 frames below switch on and off.
            program.SetCell(input, "Value", "3");
            Rcp(tsi, "LINK RCP");
            CPanelLED led = program.AddRow<CPanelLED>(TableType.LED_OUTPUTS, "LINK RCP");
            program.SetCell(led, "Name", "LINK LED");
            // The GPI trees are rebuilt so that GpiNode can find the nodes of the rows just added.
            form.RefreshAllTreeLists();

            // Interface 1 is '0', the display's port COM2 is 1, the GPI port COM3 is 2.
            Type("SR01" + "5<00>1<00>LINK LIVE UMD<00>ON AIR<00>");
            Type("SR02" + "<00><00>LINK OUT<00>1<00>");
            Type("SR03" + "<00><00>LINK LED<00>CAM 2<00>");
            Type("GR02" + "00031<00>");
            Assert.True(ProgramFixture.WaitFor(() => umd.LiveDisplayContent != null && umd.LiveDisplayContent.DisplayText == "ON AIR", 3000), "display");
            Assert.Equal("ON AIR", tile.GetSectionText(1));
            Assert.True(ProgramFixture.WaitFor(() => output.LiveDisplay != null && output.LiveDisplay.IsOn, 3000), "GPI output");
            Assert.True(ProgramFixture.WaitFor(() => led.LiveDisplay != null && led.LiveDisplay.IsOn, 3000), "panel LED");
            // An active GPI input is shown in light green; an inactive one goes back to
            // Color.Empty.
            Assert.True(ProgramFixture.WaitFor(() => GpiNode("GPIInNode", "LINK GPI", "LINK IN").BackColor == Color.LightGreen, 3000), "GPI input");
            // A GPI output's tree node takes the output's own display color.
            Assert.Equal(output.DisplayColor, GpiNode("GPIOutNode", "LINK GPI", "LINK OUT").BackColor);

            Type("SR02" + "<00><00>LINK OUT<00>0<00>");
            Type("GR02" + "00030<00>");
            Assert.True(ProgramFixture.WaitFor(() => !output.LiveDisplay.IsOn, 3000), "GPI output still on");
            Assert.True(ProgramFixture.WaitFor(() => GpiNode("GPIInNode", "LINK GPI", "LINK IN").BackColor == Color.Empty, 3000), "GPI input still on");
        }

        [Fact]
        public void WholeUploadReachesTheUnitAndIsRecordedOnTheSession()
        {
            TSISystem tsi = ConnectUnit("LINK UPLOAD");
            Display(tsi, "LINK UP UMD");
            int shown = 0;
            form.UpdateConnectionMenu();
            // The handler counts each time the progress window becomes visible, so a window shown
            // twice or never fails the check below.
            frmTallySystem.progressForm.VisibleChanged += (s, e) => { if (frmTallySystem.progressForm.Visible) shown++; };
            // Both session flags are cleared first, so only this upload can set them.
            Session.UploadedToTSIToday = false;
            Session.LastUploadSuccessful = false;
            // Frames logged before the upload are skipped so that the order check below only sees
            // this upload.
            int skip = Frames("TSINet").Count;

            program.ClickMenu("File", "Update TSI Configuration");
            Assert.True(ProgramFixture.WaitFor(() => Got("TSINet", "ZCFG:END<03>", skip), 10000), "no end marker");
            List<string> frames = Frames("TSINet", skip);
            int start = frames.IndexOf("ZCFG:START<03>");
            // The display's definition must come after the start marker and before the end marker;
            // LastIndexOf picks its last copy if it is sent more than once.
            int display = frames.LastIndexOf("SD0151<00>80010LINK UP UMD<00><03>");
            Assert.True(start >= 0 && start < display && display < frames.IndexOf("ZCFG:END<03>"), string.Join("\n", frames));
            Assert.True(ProgramFixture.WaitFor(() => Session.UploadedToTSIToday && Session.LastUploadSuccessful, 2000), "not recorded");
            Assert.True(ProgramFixture.WaitFor(() => shown == 1 && !frmTallySystem.progressForm.Visible, 2000), "progress window");
        }

        [Fact]
        public void ProgressWindowShowsTheUploadRisingAndClosesAfterTheEndMarkerHasGoneOut()
        {
            TSISystem tsi = ConnectUnit("LINK PROGRESS");
            // Three displays give the upload several steps, so the bar can be seen part of the way
            // through.
            for (int d = 1; d <= 3; d++)
            {
                Display(tsi, "LINK PROG UMD " + d);
            }
            form.UpdateConnectionMenu();
            frmTSIProgress window = frmTallySystem.progressForm;
            ProgressBar bar = ProgramFixture.FindControls<ProgressBar>(window).First();
            Label label = ProgramFixture.FindControls<Label>(window).First();
            List<string> seen = new List<string>();
            int skip = Frames("TSINet").Count;
            bool endFirst = false;
            // When the window hides, this records whether the end marker was already in the unit's
            // log.
            EventHandler closed = (s, e) => { if (!window.Visible) endFirst = Got("TSINet", "ZCFG:END<03>", skip); };
            window.VisibleChanged += closed;
            // the program's own pacing setting: one message every 100 ms
            ProgramFixture.Setting("_MessageSendDelay", 100);
            try
            {
                program.ClickMenu("File", "Update TSI Configuration");
                // The window's bar value and label are sampled on every poll while it is visible,
                // for up to 30 s.
                Assert.True(ProgramFixture.WaitFor(() =>
                {
                    if (window.Visible)
                        seen.Add(bar.Value + " " + label.Text.Trim());
                    return seen.Count > 0 && !window.Visible;
                }, 30000), "progress window not shown and closed");
            }
            finally
            {
                window.VisibleChanged -= closed;
                ProgramFixture.Setting("_MessageSendDelay", null);
            }
            Assert.True(endFirst, "closed before the end marker reached the unit");
            // the bar and the unit's line, part way through its displays
            Assert.Contains(seen, t => System.Text.RegularExpressions.Regex.IsMatch(t, @"^([1-9][0-9]?) LINK PROGRESS: DISPLAY_UNIT \1%$"));
        }

        [Fact]
        public void SelectedUploadSendsOnlyTheChosenGroupsWithoutMarkers()
        {
            TSISystem tsi = ConnectUnit("LINK SELECT");
            Display(tsi, "LINK SEL UMD");
            Destination dest = program.AddRow<Destination>(TableType.DESTINATIONS);
            program.SetCell(dest, "Name", "LINK SEL MON");
            program.SetCell(dest, "AvailableDeviceName", "RTR Level 2");
            program.SetCell(dest, "AvailableDeviceIO", "OUT 7");
            // Destinations without a control style are sent too, unless their group is left out.
            ProgramFixture.Setting("UploadDestinationDef", 1);
            int skip = Frames("TSINet").Count;

            // Answer handles the dialog with this title when it opens; the returned function tells
            // whether it was handled.
            Func<bool> answered = program.Answer("Update Selected TSI Configuration", dialog =>
            {
                CheckedListBox groups = ProgramFixture.FindControls<CheckedListBox>(dialog).First();
                // Only the UMDS group is checked, using the group's enum value as its list index.
                groups.SetItemChecked((int)frmTallySystem.MsgGroups.UMDS, true);
                ProgramFixture.ClickButton(dialog, "OK");
            });
            try
            {
                program.ClickMenu("File", "Update Selected TSI Configuration");
                Assert.True(answered());
                Assert.True(ProgramFixture.WaitFor(() => Got("TSINet", "SA0151<00>000 0 0 0 <00><03>", skip), 5000), "no display attributes");
                // A short pause gives any frames that should not be sent time to reach the log
                // before the check below.
                ProgramFixture.Pump(300);
            }
            finally
            {
                ProgramFixture.Setting("UploadDestinationDef", null);
            }
            List<string> frames = Frames("TSINet", skip);
            Assert.Contains("SD0151<00>80010LINK SEL UMD<00><03>", frames);
            // A selected upload has no start or end markers, and no destination frames because
            // their group was not chosen.
            Assert.DoesNotContain(frames, f => f.StartsWith("ZCFG") || f.StartsWith("OC"));
            Assert.True(tsi.scheduler.allMsgSend);
        }

        [Fact]
        public void EditedRowsArePushedToTheUnit()
        {
            TSISystem tsi = ConnectUnit("LINK EDIT");
            UMDDevice umd = Display(tsi, "LINK EDIT UMD");
            int skip = Frames("TSINet").Count;
            // Changing the serial number from 5 to 7 re-sends the display's definition and its
            // configuration with the new number.
            program.SetCell(umd, "SerialID", "7");
            Assert.True(ProgramFixture.WaitFor(() => Got("TSINet", "SD0171<00>80010LINK EDIT UMD<00><03>", skip) && Got("TSINet", "SC0171<00><00>00000000<03>", skip), 3000), "display");

            ControlExpression style = program.AddRow<ControlExpression>(TableType.CROSSPOINT_EXPRESSIONS);
            program.SetCell(style, "Name", "LINKXP");
            program.SetCell(style, "Expression", "<src,S> on <%THIS>");
            Destination dest = program.AddRow<Destination>(TableType.DESTINATIONS);
            program.SetCell(dest, "Name", "LINK EDIT MON");
            program.SetCell(dest, "AvailableDeviceName", "RTR Level 2");
            program.SetCell(dest, "AvailableDeviceIO", "OUT 7");
            skip = Frames("TSINet").Count;
            // Only giving the destination a control style pushes it to the unit; the frame names
            // the router, output and level.
            program.SetCell(dest, "ControlStyleName", "LINKXP");
            Assert.True(ProgramFixture.WaitFor(() => Frames("TSINet", skip).Any(f => f.StartsWith("OCRTR<00>OUT 7[2]<00>")), 3000), "destination");

            GpiDevice(tsi, "LINK EDIT GPI");
            GPIOutput output = program.AddRow<GPIOutput>(TableType.GPI_OUTPUTS, "LINK EDIT GPI");
            program.SetCell(output, "Name", "LINK EDIT OUT");
            skip = Frames("TSINet").Count;
            program.SetCell(output, "Address", "4");
            Assert.True(ProgramFixture.WaitFor(() => Frames("TSINet", skip).Any(f => f.StartsWith("SD02") && f.Contains("LINK EDIT OUT")), 3000), "GPI output");

            RCPDevice rcp = Rcp(tsi, "LINK EDIT RCP");
            CPanelLED led = program.AddRow<CPanelLED>(TableType.LED_OUTPUTS, "LINK EDIT RCP");
            program.SetCell(led, "Name", "LINK EDIT LED");
            program.SetCell(led, "Size", "1");
            skip = Frames("TSINet").Count;
            program.SetCell(led, "Address", "2");
            Assert.True(ProgramFixture.WaitFor(() => Got("TSINet", "SD03002<00>70001LINK EDIT LED<00><03>", skip), 3000), string.Join("\n", Frames("TSINet", skip)));

            // What the RCP layout editor sends for a button's new LED and for a panel taken off.
            skip = Frames("TSINet").Count;
            // These two calls do what the RCP layout editor does: update the LED on the panel,
            // then take it off again.
            form.UpdateTSIConfiguration(new frmTallySystem.UpdateStatusOutputControlWrapper { device = rcp, statusOutput = led });
            form.RemoveTSIConfiguration(led);
            Assert.True(ProgramFixture.WaitFor(() => Got("TSINet", "SD03002<00>70000LINK EDIT LED<00><03>", skip), 3000), string.Join("\n", Frames("TSINet", skip)));
            // The configuration frame for the LED is sent first, before its definition frame.
            Assert.StartsWith("SC03002<00>", Frames("TSINet", skip)[0]);
        }

        [Fact]
        public void IpChangeMessageCarriesTheCurrentThenTheNewAddress()
        {
            TSISystem tsi = ConnectUnit("LINK IP");
            tsi.scheduler.ScheduleUpdateTCPIPDefinition(1, new IPAddress("127.0.0.2"), new IPAddress("127.0.0.1"));
            Assert.True(ProgramFixture.WaitFor(() => Got("TSINet", "DI07F0000017F000002<03>"), 3000), string.Join("\n", Frames("TSINet")));
        }

        [Fact]
        public void DirectEntryTypesOntoTheSelectedDisplay()
        {
            TSISystem tsi = ConnectUnit("LINK DIRECT");
            Display(tsi, "LINK DIRECT UMD");
            int skip = Frames("TSINet").Count;
            Func<bool> answered = program.Answer("UMD Direct Entry", dialog =>
            {
                ListView displays = ProgramFixture.FindControls<ListView>(dialog).First();
                displays.Items.Cast<ListViewItem>().First(i => i.Text == "LINK DIRECT UMD").Selected = true;
                ProgramFixture.ClickButton(dialog, "Begin Direct Entry Operation With Selected UMDs");
                // OnKeyPress is protected, so it is called through reflection to type 'A' into the
                // dialog as a key press.
                typeof(Form).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { new KeyPressEventArgs('A') });
                ProgramFixture.ClickButton(dialog, "Show Menu");
                ProgramFixture.ClickButton(dialog, "OK");
            });
            program.ClickMenu("Tools", "UMD Direct Entry");
            Assert.True(answered());
            Assert.True(ProgramFixture.WaitFor(() => Got("TSINet", "XD0151<00><00><00><03>", skip), 3000), string.Join("\n", Frames("TSINet", skip)));
            // The unit must receive exactly these four XD frames, in this order, for the sequence
            // of begin, key, menu and OK.
            Assert.Equal(new[] { "XD0151<00>.<00><03>", "XD0151<00>A<00><03>", "XD0151<00><1B><1B><1B><1B><1B><1B><1B><1B><1B><1B>%D%2X<00><03>", "XD0151<00><00><00><03>" },
                Frames("TSINet", skip).Where(f => f.StartsWith("XD")));
        }
        #endregion
    }
}
