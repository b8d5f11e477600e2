using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// Session files from the File menu: saved, opened, merged, backed up; their properties,
    /// options and every section written and read back.
    /// </summary>
    [Collection("Program")]
    public class SessionTests : IDisposable
    {
        private readonly ProgramFixture program;
        private readonly frmTallySystem form;
        private readonly string folder;
        private readonly string openFolder;

        public SessionTests(ProgramFixture program)
        {
            this.program = program;
            form = program.Form;
            // Only the first 8 hex digits of the Guid are used. FilePath puts this folder name in
            // front of every file, so the backups in the shared backup folder can be picked out by
            // it afterwards.
            folder = Path.Combine(Path.GetTempPath(), "tc-session-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(folder);
            // the file dialogs open in the folder of the last file chosen; Mono's refuse a file
            // while they show a folder that is gone
            openFolder = Config.OpenFolder;
            Config.OpenFolder = folder;
        }

        public void Dispose()
        {
            Config.OpenFolder = openFolder;
            // This leaves the shared form with an empty, unmodified session for the next test.
            NewSession();
            try
            {
                Directory.Delete(folder, true);
                // The backups are named after the file without its extension, followed by "-" and
                // a stamp. Every file here starts with the folder name, so this pattern finds them
                // all.
                foreach (string backup in Directory.GetFiles(Config.BackupFilesFolder, Path.GetFileName(folder) + "-*"))
                    File.Delete(backup);
            }
            catch (IOException)
            {
            }
        }

        #region Helpers

        /// <summary>
        /// File / New, with any change left by an earlier test given up.
        /// </summary>
        private void NewSession()
        {
            // The session is marked unmodified, so File / New has no change to ask about.
            frmTallySystem.SetModifiedSession(false, true);
            program.ClickMenu("File", "New");
        }

        /// <summary>
        /// A file of this test's own, named after its folder, so that its backups are its own too.
        /// </summary>
        private string FilePath(string name)
        {
            return Path.Combine(folder, Path.GetFileName(folder) + "-" + name);
        }

        /// <summary>
        /// Clicks a File menu item and answers the file dialog it opens with the file given; then
        /// runs, if given, what answers the windows that come after it.
        /// </summary>
        private void FileMenu(string item, string dialogTitle, string file, Action then = null)
        {
            // The answer is registered before the click that opens the dialog. answered() then
            // fails the test if the dialog never appeared.
            Func<bool> answered = program.Answer(dialogTitle, dialog =>
            {
                // The file name box is taken to be the first combo box that can be typed into.
                ProgramFixture.FindControls<ComboBox>(dialog).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                // Titles starting with "Save" are answered with Save. Every other title, including
                // the merge dialogs, is answered with Open.
                ProgramFixture.ClickButton(dialog, dialogTitle.StartsWith("Save") ? "Save" : "Open");
                // This runs while the file dialog is still being answered. That way the answers
                // for the windows that follow are registered before those windows open.
                if (then != null)
                    then();
            });
            program.ClickMenu("File", item);
            Assert.True(answered());
        }

        private T Row<T>(TableType table, string name, string param = null)
        {
            return Rows<T>(table, param, (row, n) => { }, name)[0];
        }

        /// <summary>
        /// Opens a table's editor once and adds a row for each name with Insert > Row, naming it
        /// and filling its other cells with fill(row, position from 1).
        /// </summary>
        private List<T> Rows<T>(TableType table, string param, Action<T, int> fill, params string[] names)
        {
            form.NavigateToTable(table, param);
            // the Insert menu follows the open editor on the half-second menu timer
            ToolStripItem insertRow = ((ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripItem>().First(m => m.Text == "&Insert"))
                .DropDownItems.Cast<ToolStripItem>().First(m => m.Text.Replace("&", "") == "Row");
            // This waits up to 60 x 20 ms = 1.2 s, which covers more than two ticks of the menu
            // timer.
            for (int wait = 0; !insertRow.Enabled && wait < 60; wait++)
                ProgramFixture.Pump(20);
            System.Collections.IList list = form.GetTableDatasource(table, param);
            List<T> rows = new List<T>();
            foreach (string name in names)
            {
                program.ClickMenu("Insert", "Row");
                // The row Insert > Row added is taken to be the last one in the list.
                T row = (T)list[list.Count - 1];
                program.SetCell(row, "Name", name);
                rows.Add(row);
                // The position counts from 1, so the two names get 1 and 2.
                fill(row, rows.Count);
            }
            return rows;
        }

        #endregion

        /// <summary>
        /// Two rows of each kind, made in the editors; layouts, panels and dropped objects placed
        /// through the layout and expression objects the editors use.
        /// </summary>
        private void BuildSession(string p)
        {
            Rows<TSISystem>(TableType.TSI_SYSTEMS, null, (r, i) => program.SetCell(r, "IPAddress", "127.0.0." + i), p + "TSI 1", p + "TSI 2");
            Rows<PortDevice>(TableType.RTR_PORTS, null, (r, i) =>
            {
                program.SetCell(r, "Protocol", "Generic Router (Serial)");
                program.SetCell(r, "PrimaryIPOctets", "127.0.0." + i);
            }, p + "RTR PORT 1", p + "RTR PORT 2");
            Rows<PortDevice>(TableType.UMD_PORTS, null, (r, i) =>
            {
                program.SetCell(r, "Protocol", "Generic Display (Serial)");
                // UMD PORT i names TSI i. The rows are made in an order where everything a row
                // names already exists: TSIs before ports, styles and ports before devices,
                // devices before their inputs and outputs.
                program.SetCell(r, "TSIName", p + "TSI " + i);
            }, p + "UMD PORT 1", p + "UMD PORT 2");
            Rows<PortDevice>(TableType.PARALLEL_INTERFACE_PORTS, null, (r, i) =>
                program.SetCell(r, "Type", i == 1 ? PortDeviceType.PARALLEL_4211 : PortDeviceType.RCP), p + "GPI PORT 1", p + "GPI PORT 2");
            Rows<StatusDeviceControlExpression>(TableType.UMD_EXPRESSIONS, null, (r, i) => program.SetCell(r, "Expression", "<a,D>"), p + "UMD STYLE 1", p + "UMD STYLE 2");
            Rows<StatusDeviceControlExpression>(TableType.GPI_EXPRESSIONS, null, (r, i) => { }, p + "GPI STYLE 1", p + "GPI STYLE 2");
            Rows<StatusDeviceControlExpression>(TableType.LED_EXPRESSIONS, null, (r, i) => { }, p + "LED STYLE 1", p + "LED STYLE 2");
            Rows<ControlExpression>(TableType.CROSSPOINT_EXPRESSIONS, null, (r, i) => program.SetCell(r, "Expression", "<o>"), p + "XP STYLE 1", p + "XP STYLE 2");
            Rows<GlobalExpression>(TableType.GLOBAL_EXPRESSIONS, null, (r, i) => { }, p + "SUB 1", p + "SUB 2");
            Rows<Source>(TableType.SOURCES, null, (r, i) => program.SetCell(r, "ShortName", "C" + i), p + "CAM 1", p + "CAM 2");
            Rows<Interconnect>(TableType.SIGNALS, null, (r, i) => { }, p + "SIG 1", p + "SIG 2");
            Rows<InputDefinition>(TableType.INPUT_DEFINITIONS, null, (r, i) => { }, p + "DEF 1", p + "DEF 2");
            // Only MON 2 gets a control style; MON 1 keeps none.
            Rows<Destination>(TableType.DESTINATIONS, null, (r, i) => program.SetCell(r, "ControlStyleName", i == 2 ? p + "XP STYLE 1" : null), p + "MON 1", p + "MON 2");
            Rows<TallyArea>(TableType.MULTI_CR_TALLY_AREA_LIST, null, (r, i) => { }, p + "AREA 1", p + "AREA 2");
            Rows<MonitorWall>(TableType.MONITOR_WALLS, null, (r, i) => { }, p + "WALL 1", p + "WALL 2");
            Rows<RCPLayout>(TableType.RCP_LAYOUTS, null, (r, i) => { }, p + "RCP LAYOUT 1", p + "RCP LAYOUT 2");
            Rows<TallyMap>(TableType.TALLY_MAPS, null, (r, i) => { }, p + "MAP 1", p + "MAP 2");
            Rows<RCPButtonGroup>(TableType.RCP_BUTTON_GROUPS, null, (r, i) => { }, p + "GROUP 1", p + "GROUP 2");
            Rows<Parallel4211Device>(TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES, null, (r, i) => program.SetCell(r, "PortName", p + "GPI PORT 1"), p + "PAR 1", p + "PAR 2");
            Rows<RCPDevice>(TableType.RCP_DEVICES, null, (r, i) =>
            {
                program.SetCell(r, "PortName", p + "GPI PORT 2");
                program.SetCell(r, "Serial", "1" + i);
            }, p + "RCP 1", p + "RCP 2");
            Rows<UMDDevice>(TableType.DISPLAYS, null, (r, i) =>
            {
                program.SetCell(r, "PortName", p + "UMD PORT " + i);
                program.SetCell(r, "SerialID", i.ToString());
                program.SetCell(r, "ControlStyleName", p + "UMD STYLE " + i);
            }, p + "UMD 1", p + "UMD 2");
            for (int i = 1; i <= 2; i++)
            {
                // Names are device number then position. PAR 1 gets S IN 11 and S IN 12, which is
                // what the open checks.
                Rows<GPIInputDefinition>(TableType.GPI_INPUT_DEFINITIONS, p + "PAR " + i, (r, j) => program.SetCell(r, "Value", j.ToString()), p + "IN " + i + "1", p + "IN " + i + "2");
                Rows<RCPMacroDefinition>(TableType.RCP_MACROS, p + "GROUP " + i, (r, j) => program.SetCell(r, "Value", "V" + j), p + "MACRO " + i + "1", p + "MACRO " + i + "2");
                Rows<TallyMapInput>(TableType.TALLY_MAP_INPUTS, p + "MAP " + i, (r, j) => { }, p + "MAP IN " + i + "1", p + "MAP IN " + i + "2");
            }
            // routers with their named inputs and outputs (no editor adds a router itself)
            for (int i = 1; i <= 2; i++)
            {
                TopologyObject router = new TopologyObject { Name = p + "RTR " + i, PortName = p + "RTR PORT " + i, LevelNames = "1" };
                Tables.Add(Tables.switcherRouterDeviceList, router);
                // The parameter names the router and its level, here the "1" set in LevelNames.
                // The check after opening reads the same level.
                Rows<ResourceItemIO>(TableType.RESOURCE_INPUT_ITEMS, p + "RTR " + i + "[1]", (r, j) => program.SetCell(r, "ShortName", "IN" + j), "1", "2");
                Rows<ResourceItemIO>(TableType.RESOURCE_OUTPUT_ITEMS, p + "RTR " + i + "[1]", (r, j) => program.SetCell(r, "LongName", "Output " + j), "1", "2");
            }
            Rows<GPIOutput>(TableType.GPI_OUTPUTS, p + "PAR 1", (r, i) => program.SetCell(r, "ControlStyleName", p + "GPI STYLE " + i), p + "OUT 1", p + "OUT 2");
            Rows<CPanelLED>(TableType.LED_OUTPUTS, p + "RCP 1", (r, i) => program.SetCell(r, "ControlStyleName", p + "LED STYLE " + i), p + "LED 1", p + "LED 2");

            // objects dropped into expressions: a destination on a UMD, a GPI output on a destination
            UMDDevice umd1 = Tables.umdDeviceList.First(u => u.Name == p + "UMD 1");
            // The result is asserted, so a drop that is refused fails here and not in a later
            // comparison.
            Assert.True(umd1.GetExpressionLevelParameters().AddParameter(new TargetReferenceObject(Tables.GetDestinationEntry(p + "MON 1"), p + "MON 1", DragDropObjectType.DESTINATION), NodeName.DEST_NODE));
            // A GPI output is looked up as device name, "::", then output name.
            GPIOutput out2 = Tables.GetGPIOutput(p + "PAR 1::" + p + "OUT 2");
            Assert.True(Tables.GetDestinationEntry(p + "MON 2").GetExpressionLevelParameters().AddParameter(new TargetReferenceObject(out2, p + "OUT 2", DragDropObjectType.GPI_OUTPUTS), NodeName.GPIOUT_NODE));
            // layouts: a UMD tile on each wall, a panel with a button, a tally map crosspoint
            foreach (MonitorWall wall in Tables.monitorWallList.Where(w => w.Name.StartsWith(p)))
            {
                LayoutObject tile = MonitorWallControl.CreateDisplayObject(LayoutObjectType.UMD_SINGLE, new Point(30, 30), true);
                tile.ReferencedObject = umd1;
                wall.Layout.AddLayoutObject(tile, null);
            }
            RCPLayout rcpLayout = Tables.GetRCPLayout(p + "RCP LAYOUT 1");
            form.rcpLayoutControl.SetCurrentRCPLayout(rcpLayout);
            CameraDelegationPanel panel = new CameraDelegationPanel(form.rcpLayoutControl, rcpLayout, (RCPDevice)Tables.GetFirstInterfaceDevice(p + "RCP 1"), 1, 0, 0);
            rcpLayout.Layout.AddLayoutObject(panel, null);
            RCPButtonOverlay overlay = panel.GetButtonOverlays()[0];
            overlay.RCPButton = new RCPButton(panel, overlay, Tables.GetRCPButtonGroup(p + "GROUP 1"));
            overlay.RCPButton.LEDOutputEntry = Tables.GetLEDOutput(p + "RCP 1::" + p + "LED 1");
            panel.AssignRCPButton(overlay.RCPButton);
            panel.AssignControlExpressionToButton(overlay, Tables.GetLEDControlExpressionFromFilteredTable(p + "LED STYLE 1"), true);
            TallyMapControl map = Tables.GetTallyMap(p + "MAP 1").GetTallyMapControl();
            map.GetOutputAxisOverlay().AddItem(umd1);
            map.GetOutputAxisOverlay().AddItem(out2);
            // The crosspoint, the frozen axis and the expression labeling below are all checked
            // after the file is reopened.
            map.GetGridOverlay().SelectCrossPoint(0, 1);
            map.GetOutputAxisOverlay().GetOutputItemProperty(umd1).Locked = true;
            map.GetInputLabelingTable().Add(new TallyMapControl.InputAxisLabeling(p + "MAP IN 11", TallyMapControl.InputLabelingType.EXPRESSION));
            map.FreezeAxis(true);
        }

        [Fact]
        public void SessionMadeInTheEditorsIsSavedAndOpenedBackEqual()
        {
            NewSession();
            BuildSession("S ");
            DataGridView sources = frmTallySystem.GetGridView(GridType.SOURCE);
            // The file keeps the order the grid shows. Sorted descending, the sources come back as
            // S CAM 2, S CAM 1, which is what the check after reopening expects.
            sources.Sort(sources.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "Name"), System.ComponentModel.ListSortDirection.Descending);
            string saved = FilePath("editors.tc2"), again = FilePath("again.tc2");
            FileMenu("Save As", "Save Session As", saved);
            Assert.EndsWith("editors.tc2", form.Text);

            // Saving cleared the modified state, so File / New asks nothing here.
            program.ClickMenu("File", "New");
            Assert.Empty(Tables.sourceList);
            FileMenu("Open", "Open Session", saved);

            Assert.Equal(new[] { "S CAM 2", "S CAM 1" }, Tables.sourceList.Select(x => x.Name));
            Assert.Equal("S GPI PORT 2", Tables.interfaceDeviceRCPList.First(d => d.Name == "S RCP 1").PortName);
            Assert.Equal(new[] { "S IN 11", "S IN 12" }, Tables.GetInterfaceDevice("S PAR 1").GPIInputDefTable.Select(a => a.Name));
            UMDDevice umd = Tables.umdDeviceList.First(u => u.Name == "S UMD 1");
            // UMD 1 uses UMD STYLE 1, whose expression "<a,D>" gives the parameter "a" that the
            // dropped destination filled.
            Assert.Same(Tables.GetDestinationEntry("S MON 1"), ((InputParameter)umd.GetExpressionLevelParameters().GetParameterHashTable()["a"]).objectReference);
            // MON 2 uses XP STYLE 1, whose expression "<o>" gives the parameter "o" that the
            // dropped GPI output filled.
            Assert.Same(Tables.GetGPIOutput("S PAR 1::S OUT 2"), ((InputParameter)Tables.GetDestinationEntry("S MON 2").GetExpressionLevelParameters().GetParameterHashTable()["o"]).objectReference);
            Assert.Same(umd, Tables.GetMonitorWall("S WALL 2").Layout.GridObjects.Single().ReferencedObject);
            RCPPanelObject panel = (RCPPanelObject)Tables.GetRCPLayout("S RCP LAYOUT 1").Layout.GridObjects.Single();
            Assert.Equal("S LED 1", panel.GetRCPButtons().Single().LEDOutputEntry.Name);
            Assert.Equal(2, Tables.GetRCPButtonGroup("S GROUP 2").MacroDefinitionList.Count);
            Assert.Equal(new[] { "IN1", "IN2" }, Tables.GetSwitcherRouterEntry("S RTR 2")["1"].InputItems.Select(r => r.ShortName));
            TallyMapControl map = Tables.GetTallyMap("S MAP 1").GetTallyMapControl();
            Assert.True(map.GetGridOverlay().CrosspointSelected(0, 1));
            Assert.True(map.FreezeAxisFlag);
            Assert.Equal(TallyMapControl.InputLabelingType.EXPRESSION, map.GetInputLabelingTable().Single()._labelType);

            // saved again, the file is the same, section by section
            FileMenu("Save As", "Save Session As", again);
            // A session that has been opened and saved again must give the same text. Any
            // difference means some section did not make the round trip.
            Assert.Equal(File.ReadAllText(saved), File.ReadAllText(again));

            // the recent files list opens it too
            program.ClickMenu("File", "New");
            ToolStripMenuItem recent = (ToolStripMenuItem)((ToolStripMenuItem)form.MainMenuStrip.Items[0]).DropDownItems
                .Cast<ToolStripItem>().First(i => i.Text == "Most Recently Used Files");
            // The most recent file comes first: "again" is at index 0 and "saved" is at index 1.
            Assert.EndsWith(again, recent.DropDownItems[0].Text);
            recent.DropDownItems[1].PerformClick();
            Assert.Equal(saved, Session.Filename);
            Assert.Equal(2, Tables.umdDeviceList.Count);
        }

        /// <summary>
        /// Saves a session of two sources and a signal, from the File menu.
        /// </summary>
        private string SaveSources(string file, string firstShortName, string otherSource)
        {
            NewSession();
            Source cam = Row<Source>(TableType.SOURCES, "M CAM 1");
            program.SetCell(cam, "ShortName", firstShortName);
            Row<Source>(TableType.SOURCES, otherSource);
            Row<Interconnect>(TableType.SIGNALS, "M SIG 1");
            string path = FilePath(file);
            Assert.True(form.SaveSessionToFile(path));
            return path;
        }

        [Fact]
        public void MergeInLeaveModeKeepsTheOpenRows()
        {
            // Both files hold M CAM 1 and M SIG 1. They differ in M CAM 1's short name and in
            // their second source.
            string merged = SaveSources("merged.tc2", "NEW", "M CAM 2");
            string opened = SaveSources("opened.tc2", "OLD", "M CAM 3");
            // the session asks for the other file to be merged after it, leaving its own rows
            File.WriteAllText(opened, File.ReadAllText(opened).Replace("<library_metadata>",
                "<library_metadata><merge_file read_only=\"false\" merge_type=\"LEAVE\">" + Path.GetFileName(merged) + "</merge_file>"));

            NewSession();
            FileMenu("Open", "Open Session", opened);

            Assert.Equal(new[] { "M CAM 1", "M CAM 2", "M CAM 3" }, Tables.sourceList.Select(x => x.Name).OrderBy(n => n));
            Assert.Equal("OLD", Tables.GetSourceEntry("M CAM 1").ShortName);
            Assert.Single(Tables.signalList);
            Assert.Equal(Path.GetFileName(merged), Session.PendingMergeFiles.Single().FileName);
        }

        [Fact]
        public void MergeAsReadOnlyAsksOnEachClashAndSavesNothingMerged()
        {
            string merged = SaveSources("merged.tc2", "NEW", "M CAM 2");
            string opened = SaveSources("opened.tc2", "OLD", "M CAM 3");
            NewSession();
            FileMenu("Open", "Open Session", opened);

            // the clash of M CAM 1 is answered "replace", that of M SIG 1 "keep"
            Func<bool> keep = null;
            // Each answer registers the next one before its own window closes. The first clash
            // prompt gets Yes and the second gets No; keep() shows that the second prompt was
            // really asked.
            FileMenu("Merge As Read-Only", "Merge Session as Read-Only", merged, () => program.Answer("Merge Session", d =>
            {
                ProgramFixture.ClickButton(d, "Yes");
                keep = program.Answer("Merge Session", d2 => ProgramFixture.ClickButton(d2, "No"));
            }));
            Assert.True(keep());

            Source cam1 = Tables.GetSourceEntry("M CAM 1");
            Assert.Equal("NEW", cam1.ShortName);
            Assert.True(cam1.ReadOnly);
            Assert.True(Tables.GetSourceEntry("M CAM 2").ReadOnly);
            Assert.False(Tables.signalList.Single().ReadOnly);
            // Merging counts as a change, so the Save below writes the opened file.
            Assert.True(frmTallySystem.SessionModified);

            program.ClickMenu("File", "Save");
            string text = File.ReadAllText(opened);
            // M CAM 1 was in the opened file, but the clash answered "replace" swapped in the
            // read-only row. After the save it is gone from the file, just like M CAM 2.
            Assert.DoesNotContain("M CAM 1", text);
            Assert.DoesNotContain("M CAM 2", text);
            Assert.Contains("M CAM 3", text);
        }

        [Fact]
        public void Version10FileIsPatchedOnLoad()
        {
            // version 1.0 numbered a GPI input from the first address of its port
            string file = FilePath("v10.tc2");
            // Version 1.0 numbered a GPI input from its port's base address. Here the port's
            // gpi_base_address is 16, so the target V GPI::17|3 should load as V GPI::1|3, since
            // 17 - 16 = 1.
            File.WriteAllText(file, @"<TallyConsoleApplication><version>1.0</version><session>
<session_portUMDList><session_portUMDList_entry><name>V UMD PORT</name><port_type>UMD</port_type></session_portUMDList_entry></session_portUMDList>
<session_portGPIList><session_portGPIList_entry><name>V GPI</name><port_type>PARALLEL_4211</port_type><gpi_base_address>16</gpi_base_address></session_portGPIList_entry></session_portGPIList>
<umd_control_expressions><expression_entry><control_style>V STYLE</control_style><control_expression><![CDATA[<g,GPI>]]></control_expression></expression_entry></umd_control_expressions>
<umd_devices><umd_device_entry><name>V UMD</name><port_name>V UMD PORT</port_name><serial_id>4</serial_id><control_style>V STYLE</control_style><section>1</section></umd_device_entry></umd_devices>
<umd_description><controls><name>V UMD PORT::4::1</name><descriptive_expression_params><parameter_name>g</parameter_name><target>V GPI::17|3</target><node_type>GPIInput</node_type></descriptive_expression_params></controls></umd_description>
</session></TallyConsoleApplication>");

            FileMenu("Open", "Open Session", file);

            UMDDevice umd = Tables.umdDeviceList.Single();
            Assert.Equal("V GPI::1|3", ((InputParameter)umd.GetExpressionLevelParameters().GetParameterHashTable()["g"]).objectReference.ToString());
            // a current file is left as it is
            Assert.True(form.SaveSessionToFile(file));
            FileMenu("Open", "Open Session", file);
            Assert.Equal("V GPI::1|3", ((InputParameter)Tables.umdDeviceList.Single().GetExpressionLevelParameters().GetParameterHashTable()["g"]).objectReference.ToString());
        }

        [Fact]
        public void TallyMapLayoutWithElementsItDoesNotKnowIsOpened()
        {
            NewSession();
            Row<TallyMap>(TableType.TALLY_MAPS, "N MAP 1");
            Tables.GetTallyMap("N MAP 1").GetTallyMapControl().GetInputLabelingTable()
                .Add(new TallyMapControl.InputAxisLabeling("N MAP IN", TallyMapControl.InputLabelingType.EXPRESSION));
            string file = FilePath("unknown.tc2");
            Assert.True(form.SaveSessionToFile(file));
            // unknown elements in the section and in the entry, before the labeling
            File.WriteAllText(file, File.ReadAllText(file)
                .Replace("<tally_map_layouts>", "<tally_map_layouts><zoom>2</zoom>")
                .Replace("<tally_map_entry><name>N MAP 1</name>", "<tally_map_entry><name>N MAP 1</name><note><text>A</text></note>"));

            NewSession();
            FileMenu("Open", "Open Session", file);

            Assert.Equal(TallyMapControl.InputLabelingType.EXPRESSION,
                Tables.GetTallyMap("N MAP 1").GetTallyMapControl().GetInputLabelingTable().Single()._labelType);
        }

        [Fact]
        public void PropertiesMetadataAndOptionsTravelWithTheFile()
        {
            NewSession();
            Func<bool> answered = program.Answer("Session Properties", d =>
            {
                // The boxes are found in order and the fourth is left as it is. The peek below
                // expects name, version, description and DA name from boxes 0, 1, 2 and 4.
                TextBox[] boxes = ProgramFixture.FindControls<TextBox>(d).ToArray();
                boxes[0].Text = "Studio A";
                boxes[1].Text = "7";
                boxes[2].Text = "Main studio";
                boxes[4].Text = "DA";
                ProgramFixture.ClickButton(d, "OK");
            });
            program.ClickMenu("File", "Properties");
            Assert.True(answered());
            string file = FilePath("props.tc2");
            Assert.True(form.SaveSessionToFile(file));
            File.WriteAllText(file, File.ReadAllText(file).Replace("</library_metadata>",
                "<metadata_entry field=\"Site\">North</metadata_entry><option key=\"STUDIO\">Studio 4</option></library_metadata>"));

            SessionProperties peeked = new SessionProperties();
            // Metadata can be read straight from the file. The option it holds stays unknown until
            // the file is opened, as the next check shows.
            Assert.True(Session.PeekSessionMetadata(file, ref peeked));
            Assert.Equal(new[] { "Studio A", "7", "Main studio", "DA" }, new[] { peeked.name, peeked.version, peeked.description, peeked.DAName });

            NewSession();
            Assert.False(Session.ExistsOptionName("STUDIO"));
            FileMenu("Open", "Open Session", file);
            Assert.Equal("Studio 4", Session.GetOptionValue("STUDIO"));
            // An option that does not exist renders as "[undefined option: NAME]" and does not
            // stop the expression.
            Assert.Equal("Studio 4 on [undefined option: NONE]", new DescriptiveExpression("<%OP.STUDIO> on <%OP.NONE>").GetDescription());
            Assert.Equal("North", Session.metadataEntries.Single().Value);
            Assert.Equal("Studio A", Session.LibraryProperties.name);

            Assert.True(form.SaveSessionToFile(file));
            // An option read from the file is written back on the next save.
            Assert.Contains("<option key=\"STUDIO\">Studio 4</option>", File.ReadAllText(file));
        }

        [Fact]
        public void SavingOverTheSessionFileBacksUpTheOldOne()
        {
            string file = SaveSources("backed.tc2", "ONE", "M CAM 2");
            string before = File.ReadAllText(file);
            Row<Source>(TableType.SOURCES, "M CAM 9");
            // The time is taken before the save, so the stamp in the backup's name has to land
            // within 30 seconds of it.
            DateTime now = DateTime.Now;
            program.ClickMenu("File", "Save");

            string name = Path.GetFileNameWithoutExtension(file) + "-";
            // There must be exactly one backup. The first write of the file made none; only the
            // save over it did.
            string backup = Directory.GetFiles(Config.BackupFilesFolder, name + "*.tc2").Single();
            Assert.Equal(before, File.ReadAllText(backup));
            // named by the 24-hour clock
            DateTime stamp = DateTime.ParseExact(Path.GetFileNameWithoutExtension(backup).Substring(name.Length), "yyyyMMdd_HHmmss", null);
            Assert.True(Math.Abs((stamp - now).TotalSeconds) < 30);
            Assert.Contains("M CAM 9", File.ReadAllText(file));
        }

        [Fact]
        public void ExtensionStringRenamesASourceAndSkipsWhatItDoesNotKnow()
        {
            NewSession();
            Source cam = Row<Source>(TableType.SOURCES, "X CAM 1");
            // The modified state is cleared first, so the check at the end proves the extension
            // load set it.
            frmTallySystem.SetModifiedSession(false, false);
            // The umd element and the NOT HERE source match nothing here and have to be skipped
            // without error.
            string xml = "<extension_file><extension>src</extension><version>1</version><id/>" +
                "<umd><name>X</name></umd>" +
                "<source><name>X CAM 1</name><short_name>XS</short_name><long_name>X Long</long_name><styleA>Short Name</styleA></source>" +
                "<source><name>NOT HERE</name><short_name>N</short_name></source></extension_file>";

            Session.LoadExtensionString(form, null, xml, frmTallySystem.tscTables);

            Assert.Equal(new[] { "XS", "X Long", "Short Name" }, new[] { cam.ShortName, cam.LongName, cam.StyleA });
            Assert.True(frmTallySystem.SessionModified);
        }
    }
}
