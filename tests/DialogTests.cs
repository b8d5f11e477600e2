using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// The dialogs of the main window's menus: the Custom Interface Manager and its file applied
    /// to the main window, the display section picker and the credits.
    /// </summary>
    [Collection("Program")]
    public class DialogTests
    {
        private readonly ProgramFixture program;
        private readonly frmTallySystem form;

        public DialogTests(ProgramFixture program)
        {
            this.program = program;
            form = program.Form;
        }

        #region Helpers

        /// <summary>
        /// First throws when no control has this name, so a renamed control fails the test here
        /// instead of leading to a null later on.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return ProgramFixture.FindControls<T>(parent).First(c => c.Name == name);
        }

        private static TreeNode Node(TreeView tree, string name)
        {
            // Nodes.Find matches on the node's Name key and, with true, also searches nested
            // nodes; indexing [0] throws when nothing matches.
            return tree.Nodes.Find(name, true)[0];
        }

        private ToolStripItem MenuItem(string name)
        {
            // Only the items one level below each top-level menu are searched, so items inside a
            // nested submenu are not found.
            return form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).First(i => i.Name == name);
        }

        /// <summary>
        /// Clicks the button with this text, "&amp;" and a trailing "..." left out.
        /// </summary>
        private static void Click(Control window, string text)
        {
            // For example, a button with the text "&Save As..." matches "Save As": the ampersand
            // is removed and TrimEnd drops every trailing dot.
            ProgramFixture.FindControls<Button>(window).First(b => b.Text.Replace("&", "").TrimEnd('.') == text).PerformClick();
        }

        /// <summary>
        /// Types a path into Mono's open or save file dialog and presses its button.
        /// </summary>
        private static void ChooseFile(Form fileDialog, string path, string button)
        {
            // The file name box is the one whose type is exactly ComboBox and whose style is not
            // DropDownList, because a DropDownList box cannot take typed text. Derived combo types
            // are skipped.
            ComboBox fileName = ProgramFixture.FindControls<ComboBox>(fileDialog).First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList);
            fileName.Text = path;
            ProgramFixture.ClickButton(fileDialog, button);
        }

        /// <summary>
        /// Every node of the dialog's trees (menus and tabs, then each table page) with its check.
        /// </summary>
        private static List<string> CheckStates(Form dialog)
        {
            List<string> states = new List<string>();
            // The trees are sorted by name, which puts menuInterfaceTree before page0Tree,
            // page1Tree and so on. The two lists taken before and after reopening then line up
            // entry by entry in Assert.Equal.
            foreach (TreeView tree in ProgramFixture.FindControls<TreeView>(dialog).OrderBy(t => t.Name))
            {
                // The walk is depth-first with a stack: root nodes are taken last-first and
                // children are handled before the next sibling. The order depends only on the
                // tree's structure, so two identical trees give identical lists.
                Stack<TreeNode> nodes = new Stack<TreeNode>(tree.Nodes.Cast<TreeNode>());
                while (nodes.Count > 0)
                {
                    TreeNode n = nodes.Pop();
                    // The tree name in front of the node's full path keeps a node that appears on
                    // several pages distinct in the list.
                    states.Add(tree.Name + "/" + n.FullPath + "=" + n.Checked);
                    foreach (TreeNode child in n.Nodes)
                    {
                        nodes.Push(child);
                    }
                }
            }
            return states;
        }

        /// <summary>
        /// Opens a dialog from its menu item and runs the action on it; the dialog is closed
        /// afterwards if the action left it open, and a failure inside is raised here.
        /// </summary>
        private void WithDialog(string title, Action<Form> action, params string[] menu)
        {
            // An exception thrown by the action is stored here so that the dialog still gets
            // closed below. It is rethrown after the menu click, wrapped with the dialog title.
            Exception failure = null;
            Func<bool> answered = program.Answer(title, dialog =>
            {
                try
                {
                    action(dialog);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                // The dialog is closed only when the action did not already close it, for example
                // by clicking OK.
                if (dialog.Visible)
                {
                    dialog.Close();
                }
            });
            program.ClickMenu(menu);
            // The function returned by Answer must report true once the menu click returns;
            // otherwise the dialog never reached the handler.
            Assert.True(answered());
            if (failure != null)
            {
                throw new Exception("In " + title, failure);
            }
        }

        private void WithCustomInterfaceManager(Action<Form> action)
        {
            WithDialog("Custom Interface Manager", action, "Management", "Customize Interface");
        }

        private static string StartupInterfaceInRegistry()
        {
            // This reads the CustomInterface value under Config.SUBKEY in HKLM. The test expects
            // it to hold the file after Use and an empty string after Clear.
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Config.SUBKEY))
            {
                return (string)key.GetValue("CustomInterface");
            }
        }

        #endregion

        [Fact]
        public void CustomInterfaceSavedAndOpenedBackIsEqual()
        {
            // A new Guid in the name keeps this file apart from any other temp file; the finally
            // block deletes it.
            string file = Path.Combine(Path.GetTempPath(), "dialogtests-" + Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                WithCustomInterfaceManager(dialog =>
                {
                    TreeView menus = Find<TreeView>(dialog, "menuInterfaceTree");
                    Node(menus, "ValidateConfigMenu").Checked = false;
                    Node(menus, "LayoutTab").Checked = false;
                    // The dynamic-column flag holds for every page, a table's own check for page 1.
                    TreeView page1 = Find<TreeView>(dialog, "page0Tree");
                    Node(page1, "SourceColDynamic").Checked = false;
                    // The second page's tree is named page1Tree, since the page trees are numbered
                    // from zero while the pages are numbered from one.
                    Click(dialog, "Add New Table Page");
                    Node(page1, "DisplayColSection").Checked = false;
                    Node(page1, "LayoutTable").Checked = false;
                    Node(Find<TreeView>(dialog, "page1Tree"), "DisplayColSerial").Checked = false;
                    // This snapshot of every check on every tree is taken after all edits and
                    // compared with the state after Open.
                    List<string> saved = CheckStates(dialog);

                    // The handler is registered before the click that opens the Save As dialog,
                    // and it types the temp path there.
                    program.Answer("Save As", save => ChooseFile(save, file, "Save"));
                    Click(dialog, "Save As");
                    Assert.True(File.Exists(file));

                    // New resets the dialog: the menu item unchecked earlier is checked again and
                    // the second page is gone.
                    Click(dialog, "New");
                    Assert.True(Node(Find<TreeView>(dialog, "menuInterfaceTree"), "ValidateConfigMenu").Checked);
                    Assert.Equal(0, ProgramFixture.FindControls<TreeView>(dialog).Count(t => t.Name == "page1Tree"));

                    program.Answer("Open", open => ChooseFile(open, file, "Open"));
                    Click(dialog, "Open");
                    // Reopening the file must restore every check on both pages and on the menu
                    // tree.
                    Assert.Equal(saved, CheckStates(dialog));

                    // Use sets the start-up file after its question.
                    program.Answer("Use Custom Interface", box => ProgramFixture.ClickButton(box, "Yes"));
                    Click(dialog, "Use");
                    Assert.Equal(file, Config.CustomInterfaceFile);
                });
                // After the manager closes, the start-up file chosen with Use must also be in the
                // registry.
                Assert.Equal(file, StartupInterfaceInRegistry());
                WithCustomInterfaceManager(dialog => Click(dialog, "Clear"));
                Assert.Equal("", StartupInterfaceInRegistry());
            }
            finally
            {
                // The config and the registry are reset even when an assertion fails, so later
                // tests start without a start-up interface.
                Config.CustomInterfaceFile = "";
                new Config.SaveToReg("CustomInterface").Store("");
                File.Delete(file);
            }
        }

        [Fact]
        public void CustomInterfaceManagerRulesPagesAndModifiedColumns()
        {
            WithCustomInterfaceManager(dialog =>
            {
                TreeView menus = Find<TreeView>(dialog, "menuInterfaceTree");
                TabControl tabs = Find<TabControl>(dialog, "customInterfaceTabControl");

                // Router/Switcher IO Names stays checked on page 1, and says so.
                tabs.SelectedIndex = 1;
                TreeView page1 = Find<TreeView>(dialog, "page0Tree");
                // The predicate accepts any window other than the manager itself, so the notice
                // about the row that stays checked is answered with OK.
                Func<bool> told = program.Answer(box => box != dialog, box => ProgramFixture.ClickButton(box, "OK"));
                Click(dialog, "All Hidden");
                Assert.True(told());
                Assert.True(Node(page1, "ResourceIOTable").Checked);
                Assert.False(Node(page1, "DisplayColSection").Checked);

                // Column edits alone are a change: New offers to save them, and Cancel keeps them.
                Func<bool> asked = program.Answer("Save Customization", box => ProgramFixture.ClickButton(box, "Cancel"));
                Click(dialog, "New");
                Assert.True(asked());
                Assert.False(Node(page1, "DisplayColSection").Checked);
                // Page 1 is made fully visible again before the menu tab steps.
                Click(dialog, "All Visible");

                // On the menu tab: checking one item of a hidden menu checks the menu again.
                tabs.SelectedIndex = 0;
                Click(dialog, "All Hidden");
                Assert.False(Node(menus, "FileMenu").Checked);
                Node(menus, "SaveMenu").Checked = true;
                Assert.True(Node(menus, "FileMenu").Checked);
                Click(dialog, "All Visible");
                Assert.True(Node(menus, "LayoutTab").Checked && Node(menus, "ExitMenu").Checked);

                // A page is added, and closed again with the close icon of its tab.
                Click(dialog, "Add New Table Page");
                // There are three tabs: menus, page 1 and the new page.
                Assert.Equal(3, tabs.TabCount);
                tabs.SelectedIndex = 2;
                // The click lands 25 pixels inside the tab's right edge at half its height.
                // OnMouseClick is protected, so it is called through reflection to raise the click
                // that the tab control handles.
                System.Drawing.Rectangle tab = tabs.GetTabRect(2);
                typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(tabs, new object[] { new MouseEventArgs(MouseButtons.Left, 1, tab.Right - 25, tab.Top + tab.Height / 2, 0) });
                Assert.Equal(2, tabs.TabCount);
            });
        }

        [Fact]
        public void CustomInterfaceAppliedHidesMenusTabsAndColumnsPerPage()
        {
            TabControl trees = Find<TabControl>(form, "areaSelectionTab");
            TabPage layoutPage = trees.TabPages["layoutTabPage"];
            DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.UMD_DEVICE);
            DataGridViewColumn section = grid.Columns["UMDSectionColumn"], serial = grid.Columns["UMDSerialIDColumn"];
            ToolStripItem validate = MenuItem("validateConfigurationToolStripMenuItem");
            ToolStripItem navigateLeft = MenuItem("navigateToLeftControlToolStripMenuItem");
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new string[]
            {
                "[menu]", "validateConfigurationToolStripMenuItem=False", "navigateToLeftControlToolStrip MenuItem=False",
                "exitToolStripMenuItem=True", "",
                "[tabs]", "hardwareTabPage=True", "layoutTabPage=False", "",
                "[display devices]", "access_table=True", "hide_in_tree=False",
                "hide_columns=" + section.Index, "hide_columns=" + serial.Index
            });
            try
            {
                form.ApplyCustomInterface(file);
                Assert.False(validate.Available);
                Assert.False(navigateLeft.Available);
                Assert.False(trees.TabPages.Contains(layoutPage));
                // The tree tab of a table is still found with a tab before it removed.
                form.NavigateToTable(TableType.GLOBAL_EXPRESSIONS, null, true);
                Assert.Equal("expressionsTabPage", trees.SelectedTab.Name);

                Assert.Equal(2, grid.ExclusionPageCount);
                Assert.False(section.Visible);
                Assert.True(serial.Visible);
                // Switching to the second exclusion page swaps which of the two columns is hidden.
                grid.ShowNextExclusionPage();
                Assert.True(section.Visible);
                Assert.False(serial.Visible);
            }
            finally
            {
                // The form is shared, so its menu items, the removed tree tab and the grid are
                // restored. The grid gets a single exclusion page that hides no columns.
                validate.Visible = navigateLeft.Visible = true;
                trees.TabPages.Insert(4, layoutPage);
                grid.SetExclusionPages(new List<int[]> { new int[0] });
                File.Delete(file);
            }
        }
        /// <summary>
        /// The stand-in TSI unit on free loopback ports, with the program's ports pointed at it;
        /// it logs every frame to the given file.
        /// </summary>
        private static Process StartUnit(string log)
        {
            TcpListener[] listeners = { new TcpListener(System.Net.IPAddress.Loopback, 0), new TcpListener(System.Net.IPAddress.Loopback, 0) };
            foreach (TcpListener l in listeners)
            {
                l.Start();
            }
            int tsiPort = ((IPEndPoint)listeners[0].LocalEndpoint).Port, tscPort = ((IPEndPoint)listeners[1].LocalEndpoint).Port;
            foreach (TcpListener l in listeners)
            {
                l.Stop();
            }
            Config.SendCFGToRedis = false;
            Config.TSIConnectPort = tsiPort;
            Config.TSCNetConnectPort = tscPort;
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // This walks up from the test binaries until it reaches a folder that contains stubs.
            // At the root, GetDirectoryName returns null and the next Path.Combine throws.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" --log \"{1}\" --tsinet {2} --tscnet {3}",
                Path.Combine(dir, "stubs/TsiUnit/bin/Debug/net48/TsiUnit.exe"), log, tsiPort, tscPort));
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            Process unit = Process.Start(start);
            unit.OutputDataReceived += (sender, e) => { };
            unit.BeginOutputReadLine();
            Assert.Contains("listening", unit.StandardError.ReadLine());
            return unit;
        }

        private static string[] DirectFrames(string log)
        {
            using (FileStream f = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader r = new StreamReader(f))
            {
                // For example, "12:00:00.000 TSINet XD00121<00>H<00><03>" becomes
                // "XD00121<00>H<00><03>": the substring starts one character after " XD", and any
                // trailing carriage return is removed.
                return r.ReadToEnd().Split('\n').Where(l => l.Contains(" TSINet XD")).Select(l => l.Substring(l.IndexOf(" XD") + 1).TrimEnd('\r')).ToArray();
            }
        }

        /// <summary>
        /// This returns without failing when the time runs out, so the caller's next assertion
        /// reports the failure. Pumping keeps the form's messages flowing while it waits.
        /// </summary>
        private static void WaitFor(Func<bool> condition, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < milliseconds)
            {
                ProgramFixture.Pump(50);
            }
        }

        [Fact]
        public void UmdDirectEntrySendsItsStartKeysPresetsAndStopToTheUnit()
        {
            string log = Path.GetTempFileName();
            Process unit = StartUnit(log);
            TSISystem tsi = program.AddRow<TSISystem>(TableType.TSI_SYSTEMS);
            program.SetCell(tsi, "Name", "DIRECT TSI");
            program.SetCell(tsi, "InterfaceNumber", "1");
            program.SetCell(tsi, "IPAddress", "127.0.0.1");
            PortDevice port = program.AddRow<PortDevice>(TableType.UMD_PORTS);
            program.SetCell(port, "Name", "DIRECT PORT");
            program.SetCell(port, "Type", PortDeviceType.UMD);
            program.SetCell(port, "TSIName", "DIRECT TSI");
            UMDDevice umd = program.AddRow<UMDDevice>(TableType.DISPLAYS);
            program.SetCell(umd, "Name", "DIRECT UMD");
            program.SetCell(umd, "PortName", "DIRECT PORT");
            program.SetCell(umd, "SerialID", "12");
            program.SetCell(umd, "Section", 1);
            try
            {
                WithDialog("UMD Direct Entry", dialog =>
                {
                    ListView displays = Find<ListView>(dialog, "displaysListView");
                    ListViewItem item = displays.Items.Cast<ListViewItem>().First(i => i.Tag == umd);
                    // The row shows the display's name, port, serial ID and section.
                    Assert.Equal(new[] { "DIRECT UMD", "DIRECT PORT", "12", "1" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text));
                    Click(dialog, "Select All");
                    Assert.Equal(displays.Items.Count, displays.SelectedItems.Count);
                    Click(dialog, "Unselect All");
                    Assert.Equal(0, displays.SelectedItems.Count);
                    item.Selected = true;

                    Click(dialog, "Begin Direct Entry Operation With Selected UMDs");
                    Assert.True(Find<GroupBox>(dialog, "presetGroupBox").Enabled, "direct entry did not begin");
                    // OnKeyPress and OnKeyDown are protected, so they are called through
                    // reflection to feed the dialog typed characters and the Ctrl+F3 key.
                    System.Reflection.MethodInfo keyPress = typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    keyPress.Invoke(dialog, new object[] { new KeyPressEventArgs('H') });
                    keyPress.Invoke(dialog, new object[] { new KeyPressEventArgs('i') });
                    Click(dialog, "Show Menu");
                    typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(dialog, new object[] { new KeyEventArgs(Keys.Control | Keys.F3) });
                    Assert.False(Find<GroupBox>(dialog, "presetGroupBox").Enabled);
                    Click(dialog, "OK");
                }, "Tools", "UMD Direct Entry");

                string escapes = string.Concat(Enumerable.Repeat("<1B>", 10));
                // 0x2E, printable, is logged as "."
                string[] expected = { ".", "H", "i", escapes + "%D%2X", "<00>" };
                // The frames cross a socket to another process, so the test waits up to three
                // seconds for all five of them.
                WaitFor(() => DirectFrames(log).Length >= expected.Length, 3000);
                // Every logged frame must share the XD00121<00> prefix and end in <00> followed by
                // ETX, which is shown as <03>. The payloads must arrive in exactly this order.
                Assert.Equal(expected.Select(payload => "XD00121<00>" + payload + "<00><03>"), DirectFrames(log));
            }
            finally
            {
                if (tsi.TSISocket != null && tsi.TSISocket.IsConnected())
                {
                    tsi.Disconnect();
                }
                WaitFor(() => form.currentTSIConnections.Count == 0, 5000);
                unit.Kill();
                unit.WaitForExit();
                File.Delete(log);
            }
        }
        [Fact]
        public void SectionPickerReturnsTheSectionChosenWithinItsMaximum()
        {
            using (frmDisplaySectionSelect picker = new frmDisplaySectionSelect())
            {
                // The maximum is 3, and five up presses still give 3 as the selected section.
                picker.SetMaxSection(3);
                program.Answer("Display Section", dialog =>
                {
                    NumericUpDown section = Find<NumericUpDown>(dialog, "sectionNumeric");
                    for (int i = 0; i < 5; i++)
                    {
                        section.UpButton();
                    }
                    Click(dialog, "OK");
                });
                Assert.Equal(DialogResult.OK, picker.ShowDialog(form));
                Assert.Equal(3, picker.GetSelectedSection());

                program.Answer("Display Section", dialog => Click(dialog, "Cancel"));
                Assert.Equal(DialogResult.Cancel, picker.ShowDialog(form));
            }
        }

        [Fact]
        public void CreditsShowBothLicencesFromTheHelpMenu()
        {
            string[] texts = null;
            Func<bool> answered = program.Answer("Credits", dialog =>
            {
                // The boxes are sorted by control name, and that order must match the expected
                // order of the REDIS licence before the SSH.NET licence.
                texts = ProgramFixture.FindControls<RichTextBox>(dialog).OrderBy(t => t.Name).Select(t => t.Text).ToArray();
                Click(dialog, "OK");
            });
            program.ClickMenu("Help", "Licenses");
            Assert.True(answered());
            Assert.Equal(new[] { Properties.Resources.REDIS_License, Properties.Resources.SSH_NET_License }, texts);
            // No box may be empty or hold only whitespace.
            Assert.DoesNotContain("", texts.Select(t => t.Trim()));
        }
    }
}
