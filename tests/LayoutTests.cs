/*
 * Drives the program's layout editors the way a user would, through a shared fixture's main form,
 * and checks the data behind them. Private event methods are called by reflection with synthetic
 * mouse, drag and key arguments. Menu clicks and modal-dialog answers go through the same route.
 * Each test adds table rows, opens its layout by clicking the layout tree and then acts on the
 * editor found in the form. Monitor walls, RCP layouts and tally maps are each checked against the
 * resulting layout objects, buttons, LEDs, crosspoints or painted pixels. Names are unique per
 * test, because every test in the collection shares one form and one set of tables.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TallyConsoleApplication.Communication;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// Monitor walls, RCP layouts and tally maps, made in their tables, opened from the layout
    /// tree and edited in their editors with the mouse, drops from the trees and the menus.
    /// </summary>
    [Collection("Program")]
    public class LayoutTests
    {
        /// <summary>
        /// The shared fixture; xUnit hands the same instance to every class in the "Program"
        /// collection and runs those classes one at a time, so rows added here stay for later
        /// tests.
        /// </summary>
        private readonly ProgramFixture program;
        /// <summary>
        /// The program's main window, which holds every tree, editor and tool strip these tests
        /// search for.
        /// </summary>
        private readonly frmTallySystem form;

        /// <summary>
        /// xUnit supplies the collection fixture through this constructor for each test.
        /// </summary>
        public LayoutTests(ProgramFixture program)
        {
            this.program = program;
            form = program.Form;
        }

        #region Helpers

        /// <summary>
        /// Calls a method of the object (or of its base classes) as the window system would.
        /// </summary>
        private static object Call(object target, string method, params object[] args)
        {
            // The search starts at the runtime type and climbs BaseType until one level declares a
            // match. DeclaredOnly limits each step to one level, so the most derived declaration
            // with that name and parameter count is the one called.
            MethodInfo m = null;
            for (Type t = target.GetType(); m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            }
            try
            {
                // Reflection wraps any exception the called method throws; unwrapping it lets
                // asserts and xUnit see the method's own exception type.
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private MultiselectTreeView Tree(string name)
        {
            // First throws when no tree has that name.
            return ProgramFixture.FindControls<MultiselectTreeView>(form).First(t => t.Name == name);
        }

        private T Editor<T>() where T : MonitorWallControl
        {
            // Subclasses such as RCPLayoutControl and TallyMapControl are also
            // MonitorWallControls, so the exact-type check keeps Editor<MonitorWallControl> from
            // returning one of them.
            return ProgramFixture.FindControls<T>(form).First(c => c.GetType() == typeof(T));
        }

        /// <summary>
        /// Depth-first, pre-order search that compares Tag by reference, so only the very row
        /// object matches. Returns null when no node in the subtree has it.
        /// </summary>
        private static TreeNode FindByTag(TreeNodeCollection nodes, object tag)
        {
            foreach (TreeNode n in nodes)
            {
                TreeNode found = (n.Tag == tag) ? n : FindByTag(n.Nodes, tag);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Clicks the layout tree's node of that text under the group node, on the tree's own tab.
        /// </summary>
        private void OpenLayout(string group, string text)
        {
            MultiselectTreeView tree = Tree("layoutTree");
            TreeNode node = tree.Nodes[group].Nodes.Cast<TreeNode>().First(n => n.Text == text);
            // Node bounds mean something only while the tree is on the selected tab, so its tab
            // page is brought forward first.
            TabPage page = (TabPage)tree.Parent;
            ((TabControl)page.Parent).SelectedTab = page;
            node.EnsureVisible();
            // Lets the form process the expand, scroll and layout work queued by EnsureVisible
            // before the node's bounds are read.
            ProgramFixture.Pump(30);
            Rectangle b = node.Bounds;
            // Aims 4 pixels in from the node's left edge and at its vertical middle, inside the
            // node's text and away from the expand glyph.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, b.X + 4, b.Y + b.Height / 2, 0);
            Call(tree, "OnMouseDown", e);
            Call(tree, "OnMouseClick", e);
            // Gives the editor the opening click triggers time to build and lay out before the
            // caller looks for it.
            ProgramFixture.Pump(30);
        }

        /// <summary>
        /// Drops tree nodes (the rows they show) on the control at a client point, as a drag
        /// from the named tree ends.
        /// </summary>
        private void Drop(Control target, Point client, string treeName, params object[] rows)
        {
            MultiselectTreeView tree = Tree(treeName);
            // The payload is a List<TreeNode>, stored under that list's type as its format. A row
            // with no node in the tree adds a null entry.
            DataObject data = new DataObject(rows.Select(r => FindByTag(tree.Nodes, r)).ToList());
            Point screen = target.PointToScreen(client);
            // DragEventArgs carries screen coordinates, so the client point is turned into screen
            // space with the target's own mapping.
            DragEventArgs e = new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.None);
            // Enter, over and drop are sent in the order a real drag ends, so any state the target
            // sets on enter or over is in place for the drop.
            Call(target, "OnDragEnter", e);
            Call(target, "OnDragOver", e);
            Call(target, "OnDragDrop", e);
        }

        /// <summary>
        /// One click count and a zero wheel delta, as a single press sends.
        /// </summary>
        private static void Mouse(Control target, string what, Point client, MouseButtons button = MouseButtons.Left)
        {
            Call(target, what, new MouseEventArgs(button, 1, client.X, client.Y, 0));
        }

        private static void Click(Control target, Point client)
        {
            Mouse(target, "OnMouseDown", client);
            Mouse(target, "OnMouseUp", client);
        }

        /// <summary>
        /// One move between press and release, so the editor sees a single jump from the start
        /// point to the end point.
        /// </summary>
        private static void DragMouse(Control target, Point from, Point to)
        {
            Mouse(target, "OnMouseDown", from);
            Mouse(target, "OnMouseMove", to);
            Mouse(target, "OnMouseUp", to);
        }

        /// <summary>
        /// Right-clicks the control and returns the context menu it opened.
        /// </summary>
        private static ContextMenuStrip RightClick(Control target, Point client)
        {
            // Menus here open on the right-button click event, not on mouse down.
            Mouse(target, "OnMouseClick", client, MouseButtons.Right);
            return ShownMenu();
        }

        /// <summary>
        /// The context menu on screen (Mono keeps every tool strip in ToolStripManager).
        /// </summary>
        private static ContextMenuStrip ShownMenu()
        {
            // Reads the private static list behind ToolStripManager by reflection. Entries are
            // weak references, so collected strips show up as null targets, and OfType drops them.
            List<WeakReference> strips = (List<WeakReference>)typeof(ToolStripManager)
                .GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // The last visible context menu is the one opened most recently. Last throws if none
            // is shown.
            return strips.Select(w => w.Target).OfType<ContextMenuStrip>().Last(m => m.Visible);
        }

        /// <summary>
        /// Clicks a menu item (in any submenu) by its text and closes the menu.
        /// </summary>
        private static void Choose(ContextMenuStrip menu, string text)
        {
            ToolStripItem item = Item(menu, text);
            // A disabled item would ignore PerformClick, so the assert fails with the item's text
            // instead of letting the test go on silently.
            Assert.True(item.Enabled, text);
            item.PerformClick();
            // Closing after the click keeps this menu from being found by a later ShownMenu call.
            menu.Close();
        }

        private static ToolStripItem Item(ToolStrip menu, string text)
        {
            foreach (ToolStripItem i in menu.Items)
            {
                // Mnemonic ampersands are removed before comparing, and submenus are searched
                // depth-first through their drop-downs. The result is null when nothing matches.
                ToolStripItem found = (i.Text.Replace("&", "") == text) ? i
                    : (i is ToolStripMenuItem) ? Item(((ToolStripMenuItem)i).DropDown, text) : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static Point Center(RCPButtonOverlay slot)
        {
            Rectangle r = slot.Boundary;
            // Integer division rounds down. For example, a slot at X 10 with width 45 gives a
            // centre X of 10 + 22 = 32.
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        private static Bitmap Paint(MonitorWallControl editor)
        {
            // Bitmap refuses zero sizes, so an editor that has not been laid out still gets a 1x1
            // canvas.
            Bitmap bmp = new Bitmap(Math.Max(1, editor.Width), Math.Max(1, editor.Height));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Paints straight into the bitmap through the editor's content painter, without a
                // window paint cycle. The caller owns and disposes the bitmap.
                Call(editor, "PaintContent", g);
            }
            return bmp;
        }

        private T NewRow<T>(TableType table, string name, string param = null)
        {
            // The optional parameter goes to the fixture's AddRow. Tally map inputs pass their
            // map's name there, and LED outputs pass their device's name.
            T row = program.AddRow<T>(table, param);
            program.SetCell(row, "Name", name);
            return row;
        }

        private MonitorWallControl OpenNewWall(string name)
        {
            NewRow<MonitorWall>(TableType.MONITOR_WALLS, name);
            OpenLayout("MonitorWallNode", name);
            return Editor<MonitorWallControl>();
        }

        private RCPDevice NewRcpDevice(string name, string size = "20")
        {
            RCPDevice device = NewRow<RCPDevice>(TableType.RCP_DEVICES, name);
            // Size sets the panel's button count. The tests see 20 overlays for the default "20"
            // and 40 for "40".
            program.SetCell(device, "Size", size);
            return device;
        }

        private StatusDeviceControlExpression NewLedExpression(string name, string expression, string buttonLabel = null)
        {
            StatusDeviceControlExpression exp = NewRow<StatusDeviceControlExpression>(TableType.LED_EXPRESSIONS, name);
            program.SetCell(exp, "Expression", expression);
            // The secondary description is set only when a label is given; it is what the paint
            // test expects to see drawn on the button.
            if (buttonLabel != null)
            {
                program.SetCell(exp, "SecondaryDescription", buttonLabel);
            }
            return exp;
        }

        /// <summary>
        /// Makes an RCP layout, opens it and places a panel for each device, as dropped from the
        /// GPI tree on the layout's empty space.
        /// </summary>
        private RCPPanelObject[] OpenNewRcpLayout(string name, params RCPDevice[] devices)
        {
            RCPLayout layout = NewRow<RCPLayout>(TableType.RCP_LAYOUTS, name);
            OpenLayout("RCPNode", name);
            // All devices are dropped together at one empty point, and the layout then holds one
            // panel for each device.
            Drop(Editor<RCPLayoutControl>(), new Point(30, 30), "GPIInputTree", devices);
            // Panels come back in the layout's grid order, which the tests index as the drop
            // order.
            return layout.Layout.GridObjects.Cast<RCPPanelObject>().ToArray();
        }

        private static object Parameter(StatusIndicatorOutputs output, string name)
        {
            // Looks the name up in the LED's expression-level parameter table. Both a missing name
            // and an unset parameter give null.
            InputParameter p = (InputParameter)output.GetExpressionLevelParameters().GetParameterHashTable()[name];
            return (p == null) ? null : p.objectReference;
        }

        #endregion

        #region Monitor walls

        [Fact]
        public void WallTileIsAddedMovedAndSizedInTheEditor()
        {
            MonitorWallControl editor = OpenNewWall("WALL T1");
            MonitorWall wall = Tables.GetMonitorWall("WALL T1");
            Assert.Same(wall.Layout, editor.LayoutSource);

            // The right-click at (31, 29) snaps to the 15-pixel grid, so the new tile lands at
            // (30, 30).
            Choose(RightClick(editor, new Point(31, 29)), "Triple 4x3");
            DisplayObject tile = (DisplayObject)Assert.Single(wall.Layout.GridObjects);
            Assert.Equal(LayoutObjectType.UMD_TRIPLE_4x3, tile.LayoutObjectType);
            Assert.Equal(new Point(30, 30), tile.Boundary.Location);

            // dragged by its body, snapped to the 15-pixel grid
            DragMouse(editor, new Point(60, 40), new Point(92, 71));
            Assert.Equal(new Point(60, 60), tile.Boundary.Location);
            // sized by its grip; the monitors keep their 4:3 shape inside the new size
            Point grip = new Point(tile.Boundary.Right - 2, tile.Boundary.Bottom - 2);
            DragMouse(editor, grip, new Point(grip.X + 60, grip.Y + 15));
            // Three 80-wide sections fill the 240 width, and 80 wide at 4:3 is 60 high, which fits
            // inside the 90 height.
            Assert.Equal(new Size(240, 90), tile.Boundary.Size);
            Assert.Equal(new Size(80, 60), tile.Section2Area.Size);
            Paint(editor).Dispose();
        }

        [Fact]
        public void WallPansAndGoesFullScreenFromItsToolStrip()
        {
            MonitorWallControl editor = OpenNewWall("WALL P1");
            // Adds the tile straight through the editor, without a menu, so the pan drag below has
            // something whose position can be checked.
            LayoutObject tile = editor.AddDisplayObject(LayoutObjectType.UMD_NONE, new Point(30, 30));
            MonitorWallLayoutEditorControlStrip strip = ProgramFixture.FindControls<MonitorWallLayoutEditorControlStrip>(form)
                .First(s => s.Parent == editor.Parent);

            Item(strip, "Pan").PerformClick();
            Assert.True(editor.PanLayout);
            DragMouse(editor, new Point(40, 35), new Point(100, 95));
            // In pan mode the drag moves the view and not the tile, so its boundary keeps its
            // location.
            Assert.Equal(new Point(30, 30), tile.Boundary.Location);

            Item(strip, "Full Screen").PerformClick();
            // Full screen reparents the editor onto the main form itself; Escape below puts it
            // back in its former parent.
            Assert.Same(form, editor.Parent);
            Call(editor, "OnKeyDown", new KeyEventArgs(Keys.Escape));
            Assert.False(editor.FullScreenLayout);
            Assert.NotSame(form, editor.Parent);
            Assert.False(((ToolStripButton)Item(strip, "Full Screen")).Checked);

            // opening a wall again leaves pan mode
            OpenLayout("MonitorWallNode", "WALL P1");
            Assert.False(editor.PanLayout);
            Assert.False(((ToolStripButton)Item(strip, "Pan")).Checked);
        }

        [Fact]
        public void LiveStatusLightsTheSectionOfTheTileShowingTheUMD()
        {
            PortDevice port = NewRow<PortDevice>(TableType.UMD_PORTS, "UMD PORT L1");
            program.SetCell(port, "Type", PortDeviceType.UMD);
            program.SetCell(port, "Protocol", "Generic Display (Serial)");
            // The ports editor does not look the protocol up in the status device library yet.
            port.deviceInfo = form.GetStatusDeviceLibrary().GetStatusDeviceInfoByAlias("Generic Display (Serial)");
            UMDDevice umd = NewRow<UMDDevice>(TableType.DISPLAYS, "UMD L1");
            program.SetCell(umd, "PortName", "UMD PORT L1");
            program.SetCell(umd, "SerialID", "7");
            program.SetCell(umd, "Section", 2);
            MonitorWallControl editor = OpenNewWall("WALL L1");
            MonitorWall wall = Tables.GetMonitorWall("WALL L1");

            // a UMD dropped on empty space gets a triple 4x3 tile
            Drop(editor, new Point(45, 45), "displaysTree", umd);
            DisplayObject tile = (DisplayObject)Assert.Single(wall.Layout.GridObjects);
            Assert.Same(umd, tile.ReferencedObject);

            // the status report the TSI's console link delivers for section 2 of display 7
            TSISystem tsi = program.AddRow<TSISystem>(TableType.TSI_SYSTEMS);
            // The fields are NUL-terminated and the frame ends with byte 0x03. The 7 and 2 match
            // the UMD's SerialID and Section cells set above, which is how the report finds this
            // tile.
            byte[] frame = System.Text.Encoding.Default.GetBytes("SR01" + "7\0" + "2\0" + "UMD L1\0" + "CAM 3\0\x03");
            // The TSI row itself is passed as the sender, as its console socket would pass it.
            Call(tsi, "TSCSocket_OnReceive", tsi, new ReceiveEventArgs(frame));
            Assert.Equal("CAM 3", tile.GetSectionText(2));
            // Only the section named in the report gets text.
            Assert.Null(tile.GetSectionText(1));
            Paint(editor).Dispose();
        }

        #endregion

        #region RCP layouts

        [Fact]
        public void PanelIsPlacedOnALayoutAndAButtonAssignedByADrop()
        {
            RCPDevice device = NewRcpDevice("RCP D1");
            StatusDeviceControlExpression exp = NewLedExpression("LED D1", "1", "CAM");
            RCPPanelObject panel = Assert.Single(OpenNewRcpLayout("LAYOUT D1", device));
            Assert.Same(device, panel.GetRCPPanel());
            Assert.Equal(20, panel.GetButtonOverlays().Length);

            RCPButtonOverlay slot = panel.GetButtonOverlays()[4];
            Drop(Editor<RCPLayoutControl>(), Center(slot), "expressionTree", exp);
            CPanelLED led = slot.RCPButton.LEDOutputEntry;
            // Slot index 4 is named BTN5 (counting from 1) but has address 4 (counting from 0),
            // under the panel's own ID.
            Assert.Equal("P" + panel.PanelID + "-BTN5", led.Name);
            Assert.Equal("4", led.Address);
            Assert.Equal("LED D1", led.ControlStyleName);
            Assert.Same(slot.RCPButton, Parameter(led, "%BT"));
            Assert.Contains(led, Tables.GetControlPanel("RCP D1").PanelLEDs);

            // the same device is not placed twice
            Func<bool> told = program.Answer("Add Panel", d => ProgramFixture.ClickButton(d, "OK"));
            // The point (30, 400) is empty layout space, so the drop reaches the add-panel path
            // rather than a button.
            Drop(Editor<RCPLayoutControl>(), new Point(30, 400), "GPIInputTree", device);
            Assert.True(told());
            Assert.Single(Tables.GetRCPLayout("LAYOUT D1").Layout.GridObjects);
        }

        [Fact]
        public void GroupAndLedExpressionDroppedOnASelectionReachEveryButton()
        {
            RCPDevice device = NewRcpDevice("RCP S1");
            StatusDeviceControlExpression exp = NewLedExpression("LED S1", "1");
            RCPButtonGroup group = NewRow<RCPButtonGroup>(TableType.RCP_BUTTON_GROUPS, "GRP S1");
            RCPPanelObject panel = OpenNewRcpLayout("LAYOUT S1", device)[0];
            RCPLayoutControl editor = Editor<RCPLayoutControl>();
            RCPButtonOverlay[] slots = panel.GetButtonOverlays();

            // a band from the gap under slot 3 to the top of slot 1 selects slots 1 to 3
            DragMouse(editor, new Point(slots[2].Boundary.X + 2, slots[2].Boundary.Bottom + 2), new Point(slots[0].Boundary.X + 2, slots[0].Boundary.Y + 2));
            Assert.Equal(3, panel.SelectedCount);
            Assert.False(slots[10].Selected);

            // Both drops land on slot 2, which is one of the selected slots, so they act on the
            // whole selection. The group is dropped first, and LogicalOrderIndex then follows the
            // selection order 0, 1, 2.
            Drop(editor, Center(slots[1]), "layoutTree", group);
            Drop(editor, Center(slots[1]), "expressionTree", exp);
            for (int i = 0; i < 3; i++)
            {
                Assert.Same(group, slots[i].RCPButton.Group);
                Assert.Equal(i, slots[i].RCPButton.LogicalOrderIndex);
                Assert.Equal("LED S1", slots[i].RCPButton.LEDOutputEntry.ControlStyleName);
            }
            // Slot 4 was outside the band, so no button was created there.
            Assert.Null(slots[3].RCPButton);
        }

        [Fact]
        public void ObjectsDroppedOnAGroupedButtonGoOnePerButtonInGroupOrder()
        {
            RCPDevice device = NewRcpDevice("RCP G1");
            StatusDeviceControlExpression exp = NewLedExpression("LED G1", "<src,S>");
            RCPButtonGroup group = NewRow<RCPButtonGroup>(TableType.RCP_BUTTON_GROUPS, "GRP G1");
            Source cam1 = NewRow<Source>(TableType.SOURCES, "SRC G1");
            Source cam2 = NewRow<Source>(TableType.SOURCES, "SRC G2");
            RCPPanelObject panel = OpenNewRcpLayout("LAYOUT G1", device)[0];
            RCPLayoutControl editor = Editor<RCPLayoutControl>();
            RCPButtonOverlay[] slots = panel.GetButtonOverlays();
            // Slot 6 is grouped before slot 3, so it gets the first place in the group's order
            // even though it comes later on the panel.
            foreach (int i in new[] { 5, 2 })
            {
                Drop(editor, Center(slots[i]), "expressionTree", exp);
                Drop(editor, Center(slots[i]), "layoutTree", group);
            }
            // Clears the selection left by the drops, so the next drop acts on the grouped button
            // under the point and its group.
            editor.UnselectAll();

            Drop(editor, Center(slots[2]), "sourceSignalTree", cam1, cam2);
            // Dropping more than one object opens a menu of choices, and the menu is read from the
            // screen instead of being returned by Drop.
            Choose(ShownMenu(), "Assign each item to an individual button in group order");
            Assert.Same(cam1, Parameter(slots[5].RCPButton.LEDOutputEntry, "src"));
            // In group order the first source goes to slot 6 and the second to slot 3, whatever
            // the drop point.
            Assert.Same(cam2, Parameter(slots[2].RCPButton.LEDOutputEntry, "src"));
        }

        [Fact]
        public void ButtonsAreReorderedWithinTheirGroupByClickingThemInTurn()
        {
            RCPDevice device = NewRcpDevice("RCP O1");
            RCPButtonGroup group = NewRow<RCPButtonGroup>(TableType.RCP_BUTTON_GROUPS, "GRP O1");
            RCPPanelObject panel = OpenNewRcpLayout("LAYOUT O1", device)[0];
            RCPLayoutControl editor = Editor<RCPLayoutControl>();
            RCPButtonOverlay[] slots = panel.GetButtonOverlays();
            for (int i = 0; i < 3; i++)
            {
                Drop(editor, Center(slots[i]), "layoutTree", group);
            }

            Choose(RightClick(editor, Center(slots[0])), "Change Button Order In Group");
            Assert.True(editor.ReOrderGroupFlag);
            Paint(editor).Dispose();
            // Clicking slots 3, 1 and 2 in turn hands out the order 0, 1, 2 to them. Read back by
            // slot, that is 1, 2, 0, and the mode ends once every button in the group has been
            // clicked.
            foreach (int i in new[] { 2, 0, 1 })
            {
                Click(editor, Center(slots[i]));
            }
            Assert.False(editor.ReOrderGroupFlag);
            Assert.Equal(new[] { 1, 2, 0 }, slots.Take(3).Select(s => s.RCPButton.LogicalOrderIndex));
        }

        [Fact]
        public void UnassignGroupTakesOnlyThatButtonOutOfItsGroup()
        {
            RCPDevice device = NewRcpDevice("RCP U1");
            StatusDeviceControlExpression exp = NewLedExpression("LED U1", "1");
            RCPButtonGroup group = NewRow<RCPButtonGroup>(TableType.RCP_BUTTON_GROUPS, "GRP U1");
            RCPPanelObject panel = OpenNewRcpLayout("LAYOUT U1", device)[0];
            RCPLayoutControl editor = Editor<RCPLayoutControl>();
            RCPButtonOverlay[] slots = panel.GetButtonOverlays();
            Drop(editor, Center(slots[0]), "expressionTree", exp);
            Drop(editor, Center(slots[1]), "expressionTree", exp);

            // Assign to Group acts on the selection: the right-clicked button and the one Ctrl-added
            Click(editor, Center(slots[1]));
            // Stands in for a Ctrl-click: toggles slot 1 into the selection that the plain click
            // on slot 2 started.
            panel.FlipSelectionOnButton(Center(slots[0]));
            // The group menu lists groups by name, and choosing one assigns every selected button.
            Choose(RightClick(editor, Center(slots[0])), "GRP U1");
            Assert.Same(group, slots[0].RCPButton.Group);
            Assert.Same(group, slots[1].RCPButton.Group);

            Choose(RightClick(editor, Center(slots[0])), "Unassign Group");
            Assert.Null(slots[0].RCPButton.Group);
            Assert.Same(group, slots[1].RCPButton.Group);
            // The group's own list drops the button too, not only the button's Group reference.
            Assert.Equal(new[] { slots[1].RCPButton }, group.GetAssignedButtons());
        }

        [Fact]
        public void ButtonMenuSelectsGroupOrPanelAndUnassignsTheSelection()
        {
            RCPDevice device = NewRcpDevice("RCP M1");
            StatusDeviceControlExpression exp = NewLedExpression("LED M1", "1");
            RCPButtonGroup group = NewRow<RCPButtonGroup>(TableType.RCP_BUTTON_GROUPS, "GRP M1");
            RCPPanelObject panel = OpenNewRcpLayout("LAYOUT M1", device)[0];
            RCPLayoutControl editor = Editor<RCPLayoutControl>();
            RCPButtonOverlay[] slots = panel.GetButtonOverlays();
            foreach (int i in new[] { 0, 1, 7 })
            {
                Drop(editor, Center(slots[i]), "expressionTree", exp);
            }
            Drop(editor, Center(slots[0]), "layoutTree", group);
            Drop(editor, Center(slots[7]), "layoutTree", group);

            Choose(RightClick(editor, Center(slots[0])), "Select Group");
            // SelectedButtons has no ordering guaranteed here, so it is sorted by index before the
            // compare.
            Assert.Equal(new[] { slots[0], slots[7] }, panel.SelectedButtons().OrderBy(s => s.Index));
            Choose(RightClick(editor, Center(slots[1])), "Select All Buttons Within Panel");
            // Selecting the panel covers only the three slots that have buttons.
            Assert.Equal(3, panel.SelectedCount);

            // a grouped button's own style is dropped so it follows its group's
            Choose(RightClick(editor, Center(slots[0])), "Remove Local RCP Button Style");
            Assert.Null(slots[0].RCPButton.RCPButtonStyleName);

            CPanelLED led = slots[7].RCPButton.LEDOutputEntry;
            // The panel selection from above is still in place, so all three buttons are
            // unassigned.
            Choose(RightClick(editor, Center(slots[1])), "Unassign Selected RCP Button(s)");
            Assert.True(slots.All(s => s.RCPButton == null));
            // The LED row remains after its button is gone, but its style is set to "OFF".
            Assert.Equal("OFF", led.ControlStyleName);
            Assert.Empty(group.GetAssignedButtons());
        }

        [Fact]
        public void PropertiesDialogPutsTheButtonInAGroup()
        {
            RCPDevice device = NewRcpDevice("RCP F1");
            StatusDeviceControlExpression exp = NewLedExpression("LED F1", "1");
            NewRow<RCPButtonGroup>(TableType.RCP_BUTTON_GROUPS, "GRP F1");
            RCPPanelObject panel = OpenNewRcpLayout("LAYOUT F1", device)[0];
            RCPLayoutControl editor = Editor<RCPLayoutControl>();
            RCPButtonOverlay slot = panel.GetButtonOverlays()[3];
            Drop(editor, Center(slot), "expressionTree", exp);

            // Registered before the menu click because the properties dialog is modal. The handler
            // picks the group in the combo box and confirms.
            Func<bool> answered = program.Answer("RCP Button Properties", dialog =>
            {
                ProgramFixture.FindControls<ComboBox>(dialog).First(c => c.Name == "groupComboBox").SelectedItem = "GRP F1";
                ProgramFixture.ClickButton(dialog, "OK");
            });
            Choose(RightClick(editor, Center(slot)), "Properties");
            Assert.True(answered());
            Assert.Equal("GRP F1", slot.RCPButton.Group.Name);
        }

        [Fact]
        public void ButtonMovedToAnotherPanelCarriesItsLedUnderTheNewPanelsName()
        {
            RCPDevice d1 = NewRcpDevice("RCP V1");
            RCPDevice d2 = NewRcpDevice("RCP V2", "40");
            StatusDeviceControlExpression exp = NewLedExpression("LED V1", "<src,S>");
            Source cam = NewRow<Source>(TableType.SOURCES, "SRC V1");
            RCPPanelObject[] panels = OpenNewRcpLayout("LAYOUT V1", d1, d2);
            // The second device's Size of 40 gives its panel 40 slots, so index 25 exists only
            // there.
            Assert.Equal(40, panels[1].GetButtonOverlays().Length);
            RCPLayoutControl editor = Editor<RCPLayoutControl>();
            RCPButtonOverlay from = panels[0].GetButtonOverlays()[1];
            RCPButtonOverlay to = panels[1].GetButtonOverlays()[25];
            Drop(editor, Center(from), "expressionTree", exp);
            Drop(editor, Center(from), "sourceSignalTree", cam);
            CPanelLED oldLed = from.RCPButton.LEDOutputEntry;

            // A drag from one button's centre to another slot moves the button, here across
            // panels.
            DragMouse(editor, Center(from), Center(to));
            Assert.Null(from.RCPButton);
            Assert.Equal("OFF", oldLed.ControlStyleName);
            RCPButton moved = to.RCPButton;
            Assert.Same(panels[1], moved.Panel);
            CPanelLED led = moved.LEDOutputEntry;
            // Index 25 becomes BTN26 under the second panel's ID; the LED is rebuilt there and its
            // source parameter is kept.
            Assert.Equal("P" + panels[1].PanelID + "-BTN26", led.Name);
            Assert.Contains(led, Tables.GetControlPanel("RCP V2").PanelLEDs);
            Assert.Equal("LED V1", led.ControlStyleName);
            Assert.Same(cam, Parameter(led, "src"));
            // The panel and button parameters now point at the new panel and the moved button.
            Assert.Same(panels[1], Parameter(led, "%PN"));
            Assert.Same(moved, Parameter(led, "%BT"));
        }

        [Fact]
        public void PanelMovesToAnotherLayoutAndIsRemovedWithItsLeds()
        {
            RCPDevice device = NewRcpDevice("RCP R1");
            StatusDeviceControlExpression exp = NewLedExpression("LED R1", "1");
            RCPLayout other = NewRow<RCPLayout>(TableType.RCP_LAYOUTS, "LAYOUT R2");
            RCPPanelObject panel = OpenNewRcpLayout("LAYOUT R1", device)[0];
            RCPLayoutControl editor = Editor<RCPLayoutControl>();
            Drop(editor, Center(panel.GetButtonOverlays()[0]), "expressionTree", exp);
            // A point 20 pixels in and 8 down from the panel's corner lies in its title area,
            // where the panel menu opens instead of a button menu.
            Point title = new Point(panel.Left + 20, panel.Top + 8);

            // The panel menu lists other layouts by name, and choosing one moves the panel there.
            Choose(RightClick(editor, title), "LAYOUT R2");
            Assert.Empty(Tables.GetRCPLayout("LAYOUT R1").Layout.GridObjects);
            Assert.Same(panel, Assert.Single(other.Layout.GridObjects));
            Assert.Same(other, panel.RCPLayoutWall);

            // The editor is reused for the newly opened layout, so the same title point now hits
            // the moved panel.
            OpenLayout("RCPNode", "LAYOUT R2");
            Func<bool> asked = program.Answer("Remove Panel", d => ProgramFixture.ClickButton(d, "Yes"));
            Choose(RightClick(editor, title), "Remove");
            Assert.True(asked());
            Assert.Empty(other.Layout.GridObjects);
            // Removing the panel also removes the LED that its button made on the device.
            Assert.Empty(Tables.GetControlPanel("RCP R1").PanelLEDs);
        }

        [Fact]
        public void PanelLedPlacesItsPanelOnALayoutNamedAfterIt()
        {
            RCPDevice device = NewRcpDevice("RCP C1");
            StatusDeviceControlExpression exp = NewLedExpression("LED C1", "1");
            // The device name is passed as the LED's parent row. Adding the row also makes a
            // layout named after the device and places its panel, as the lookup below shows.
            CPanelLED led = NewRow<CPanelLED>(TableType.LED_OUTPUTS, "LED OUT C1", "RCP C1");
            program.SetCell(led, "Address", "2");
            program.SetCell(led, "ControlStyleName", "LED C1");

            RCPLayout layout = Tables.GetRCPLayout("RCP C1");
            RCPPanelObject panel = layout.GetRCPPanelObject(device);
            Assert.Same(panel, Parameter(led, "%PN"));
            // No button exists yet at address 2, so only the panel parameter is set.
            Assert.Null(Parameter(led, "%BT"));
            OpenLayout("RCPNode", "RCP C1");

            // a button made at the LED's address takes the LED
            Drop(Editor<RCPLayoutControl>(), Center(panel.GetButtonOverlays()[2]), "expressionTree", exp);
            // Slot index 2 matches address "2", so the new button adopts the existing LED instead
            // of making a new one.
            Assert.Same(led, panel.GetButtonOverlays()[2].RCPButton.LEDOutputEntry);
            Assert.Same(panel.GetButtonOverlays()[2].RCPButton, Parameter(led, "%BT"));
        }

        [Fact]
        public void ButtonsPaintAssignedHoveredSelectedAndIncomplete()
        {
            RCPDevice device = NewRcpDevice("RCP P1");
            StatusDeviceControlExpression exp = NewLedExpression("LED P1", "1", "<src,S>");
            RCPPanelObject panel = OpenNewRcpLayout("LAYOUT P1", device)[0];
            RCPLayoutControl editor = Editor<RCPLayoutControl>();
            RCPButtonOverlay[] slots = panel.GetButtonOverlays();
            Drop(editor, Center(slots[0]), "expressionTree", exp);
            // A move with no button pressed is a hover and leaves the selection alone.
            Mouse(editor, "OnMouseMove", Center(slots[2]), MouseButtons.None);
            Click(editor, Center(slots[3]));
            Assert.True(slots[2].MouseOverButton);

            using (Bitmap bmp = Paint(editor))
            {
                // Samples 5 pixels in from the left and 8 up from the bottom of each slot. Slot 1
                // is assigned, slot 2 free, slot 3 hovered and slot 4 selected.
                Color[] at = slots.Take(4).Select(s => bmp.GetPixel(s.Boundary.X + 5, s.Boundary.Bottom - 8)).ToArray();
                // free, assigned, hovered and selected slots look different from each other
                Assert.Equal(4, at.Distinct().Count());
                // Slot 5 is free as well, so it must match slot 2's colour.
                Assert.Equal(at[1], bmp.GetPixel(slots[4].Boundary.X + 5, slots[4].Boundary.Bottom - 8));
                // the LED's label is drawn red while its source is missing
                Rectangle text = new Rectangle(slots[0].Boundary.X, slots[0].Boundary.Y + 4, 45, 27);
                bool red = false;
                for (int x = text.Left; x < text.Right; x++)
                {
                    for (int y = text.Top; y < text.Bottom; y++)
                    {
                        Color c = bmp.GetPixel(x, y);
                        // Any strongly red pixel counts, since the glyphs are antialiased and no
                        // single pixel position is fixed.
                        red |= c.R > 200 && c.G < 60 && c.B < 60;
                    }
                }
                Assert.True(red);
            }
        }

        #endregion

        #region Tally maps

        /// <summary>
        /// Each input row is created under the map's name with a destination output type. Repeated
        /// names make separate rows.
        /// </summary>
        private TallyMap NewTallyMap(string name, params string[] inputs)
        {
            TallyMap map = NewRow<TallyMap>(TableType.TALLY_MAPS, name);
            foreach (string input in inputs)
            {
                TallyMapInput row = NewRow<TallyMapInput>(TableType.TALLY_MAP_INPUTS, input, name);
                program.SetCell(row, "OutputDeviceType", "Destination");
            }
            return map;
        }

        [Fact]
        public void TallyMapIsEditedInItsEditorWithToolStripAndProfile()
        {
            Destination d1 = NewRow<Destination>(TableType.DESTINATIONS, "DEST E1");
            Destination d2 = NewRow<Destination>(TableType.DESTINATIONS, "DEST E2");
            TallyMap map = NewTallyMap("MAP E1", "IN A", "IN B", "IN A");
            OpenLayout("tallyMapsNode", "MAP E1");
            TallyMapControl editor = map.GetTallyMapControl();
            Assert.NotNull(editor.Parent);
            Assert.All(map.TallyMapInputList, input => Assert.Same(map, input.TallyMap));
            // inputs of one name (one per output type) are one row of the map
            Assert.Equal(new[] { "IN A", "IN B" }, editor.GetInputAxisOverlay().Items.Cast<string>());

            Drop(editor, new Point(300, 300), "sourceSignalTree", d1, d2);
            Assert.Equal(new object[] { d1, d2 }, editor.GetOutputAxisOverlay().Items.Cast<object>());
            int origin = TallyMap.DEFAULT_GRID_ORIGIN;
            // One cell width right of the grid origin and in the first row is crosspoint (0, 1).
            Click(editor, new Point(origin + TallyMapControl.CELL_SIZE + 5, origin + 5));
            Assert.True(editor.GetGridOverlay().CrosspointSelected(0, 1));

            TallyMapLayoutEditorControlStrip strip = form.GetTallyMapLayoutEditorControlStrip();
            Item(strip, "Swap Axes").PerformClick();
            Assert.True(editor.FlipAxisLayout);
            // Swapping axes transposes the selected crosspoint to (1, 0).
            Assert.True(editor.GetGridOverlay().CrosspointSelected(1, 0));
            Item(strip, "Freeze Axes").PerformClick();
            Assert.True(editor.FreezeAxisFlag);

            // the profile lists both axes; a double-clicked output is locked against changes
            ListView profile = ProgramFixture.FindControls<ListView>(ProgramFixture.FindControls<TallyMapProfileControl>(form).First()).First();
            // Two inputs plus two outputs give four profile items.
            Assert.Equal(4, profile.Items.Count);
            ListViewItem output = profile.Items.Cast<ListViewItem>().First(i => i.Tag == d2);
            output.Selected = true;
            Call(profile, "OnDoubleClick", EventArgs.Empty);
            Assert.True(editor.GetOutputAxisOverlay().GetOutputItemProperty(d2).IsLocked());
            // This click lands on the selected crosspoint of the locked output, and the crosspoint
            // stays selected.
            Click(editor, new Point(origin + 5, origin + TallyMapControl.CELL_SIZE + 5));
            Assert.True(editor.GetGridOverlay().CrosspointSelected(1, 0));
            Paint(editor).Dispose();
        }

        [Fact]
        public void TallyMapLayoutIsSavedAndLoadedBackEqual()
        {
            Destination d1 = NewRow<Destination>(TableType.DESTINATIONS, "DEST S1");
            Destination d2 = NewRow<Destination>(TableType.DESTINATIONS, "DEST S2");
            TallyMap map = NewTallyMap("MAP S1", "IN C", "IN D");
            OpenLayout("tallyMapsNode", "MAP S1");
            TallyMapControl editor = map.GetTallyMapControl();
            Drop(editor, new Point(300, 300), "sourceSignalTree", d1, d2);
            editor.GetGridOverlay().ToggleCrossPoint(0, 1);
            editor.GetGridOverlay().ToggleCrossPoint(1, 0);
            editor.FlipAxis();
            // The lock is set on the output's property directly, without the profile, to check
            // that it is saved.
            editor.GetOutputAxisOverlay().GetOutputItemProperty(d2).Locked = true;

            // the session's own writer and reader of the tally_map_layouts section
            object session = typeof(frmTallySystem).GetField("session", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            StringWriter text = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(text))
            {
                Call(session, "SaveSessionTallyMapLayouts", writer);
            }
            using (XmlTextReader reader = new XmlTextReader(new StringReader(text.ToString())))
            {
                // Whitespace is skipped and the reader is moved to the root element, which is
                // where the loader is expected to start.
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.MoveToContent();
                Exception ex = null;
                // The array is passed as the argument list itself, so its three elements become
                // the loader's three parameters.
                object[] args = { reader, false, ex };
                Assert.True((bool)Call(session, "LoadSessionTallyMapLayouts", args));
            }

            TallyMapControl loaded = map.GetTallyMapControl();
            // Loading builds a new editor for the map, so the checks below read restored state and
            // not leftover objects.
            Assert.NotSame(editor, loaded);
            Assert.Equal(new[] { "IN C", "IN D" }, loaded.GetInputAxisOverlay().Items.Cast<string>());
            Assert.Equal(new object[] { d1, d2 }, loaded.GetOutputAxisOverlay().Items.Cast<object>());
            Assert.True(loaded.FlipAxisLayout);
            // Freeze was never turned on before saving, so it must come back off.
            Assert.False(loaded.FreezeAxisFlag);
            Assert.True(loaded.GetOutputAxisOverlay().GetOutputItemProperty(d2).IsLocked());
            Assert.False(loaded.GetOutputAxisOverlay().GetOutputItemProperty(d1).IsLocked());
            Assert.Equal(2, loaded.GetGridOverlay().CrosspointCount);
            Assert.True(loaded.GetGridOverlay().CrosspointSelected(1, 0));
            Assert.True(loaded.GetGridOverlay().CrosspointSelected(0, 1));
        }

        [Fact]
        public void DeletedDestinationLeavesEveryMapsOutputAxis()
        {
            Destination keep = NewRow<Destination>(TableType.DESTINATIONS, "DEST K1");
            Destination gone = NewRow<Destination>(TableType.DESTINATIONS, "DEST K2");
            TallyMap[] maps = { NewTallyMap("MAP K1", "IN E"), NewTallyMap("MAP K2", "IN F") };
            foreach (TallyMap map in maps)
            {
                OpenLayout("tallyMapsNode", map.Name);
                Drop(map.GetTallyMapControl(), new Point(300, 300), "sourceSignalTree", keep, gone);
                map.GetTallyMapControl().GetGridOverlay().ToggleCrossPoint(0, 1);
            }

            // The long pump gives the table view time to build its grid before the grid list is
            // searched.
            form.NavigateToTable(TableType.DESTINATIONS);
            ProgramFixture.Pump(600);
            DataGridView grid = frmTallySystem.GetGridViewList().First(g => g != null && g.DataSource == Tables.destList);
            // Selects the deleted destination's row so that the Edit menu's Remove Row acts on it.
            grid.CurrentCell = grid[0, Tables.destList.IndexOf(gone)];
            program.ClickMenu("Edit", "Remove Row");
            Assert.DoesNotContain(gone, Tables.destList);
            foreach (TallyMap map in maps)
            {
                Assert.Equal(new object[] { keep }, map.GetTallyMapControl().GetOutputAxisOverlay().Items.Cast<object>());
                // Both maps had only the removed output's crosspoint toggled, so removing that
                // output leaves no crosspoints.
                Assert.Equal(0, map.GetTallyMapControl().GetGridOverlay().CrosspointCount);
            }
        }

        #endregion
    }
}
