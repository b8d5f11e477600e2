/*
 * These tests drive the program's single main window, which the shared "Program" fixture starts
 * once, through its own controls. Each test typically adds a crosspoint style, adds table rows
 * through Insert > Row, and binds a row to the style by typing its name into a cell. It then drags
 * tree nodes onto grid rows by calling the protected mouse and drag handlers through reflection.
 * Finally it reads the formatted description cell or queries the DescriptiveExpression directly.
 * Rows, Session option entries and Config settings outlive each test, so every test uses its own
 * row names and restores any static it changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// Descriptive expressions (styles typed in the expression editors, filled by tree nodes
    /// dropped on the rows that use them), the function list and the natural sort of the tables.
    /// </summary>
    [Collection("Program")]
    public class ExpressionTests
    {
        /// <summary>
        /// Shared with every test in the collection, so rows added here stay in the program's
        /// tables for the tests that follow.
        /// </summary>
        private readonly ProgramFixture program;
        private readonly frmTallySystem form;

        public ExpressionTests(ProgramFixture program)
        {
            this.program = program;
            form = program.Form;
        }

        [Fact]
        public void StyleTypedInAnEditorRendersInTheGridAndTakesDroppedTreeNodes()
        {
            // Unfilled placeholders are expected to render as "[ ]", and a third field such as
            // "none" is expected to stand in until its parameter is filled.
            AddCrosspointStyle("XP ROUTE", "<src,S> on <dst,D>", "<<<src.name,S>>> to <dst.name,D,none>");
            AddRow<Source>(TableType.SOURCES, "CAM X1");
            AddRow<Destination>(TableType.DESTINATIONS, "MON X2");
            Destination dest = AddRow<Destination>(TableType.DESTINATIONS, "MON X1");
            // The style must already exist in the crosspoint editor before this cell names it.
            program.SetCell(dest, "ControlStyleName", "XP ROUTE");

            // With nothing dropped, the source placeholder shows "[ ]" between the literal angle
            // brackets and the destination shows its "none" text.
            Assert.Equal("<[ ]> to none", DescriptionCell(dest));
            Assert.False(dest.GetExpressionLevelParameters().IsComplete());

            // The first drop fills src and the second fills dst, and only then is the expression
            // complete.
            Assert.Equal(DragDropEffects.Copy, DropOnRow(dest, TreeNodeOf(NodeName.SOURCE_NODE, "CAM X1")));
            Assert.Equal("<CAM X1> to none", DescriptionCell(dest));
            DropOnRow(dest, TreeNodeOf(NodeName.DEST_NODE, "MON X2"));
            Assert.Equal("<CAM X1> to MON X2", DescriptionCell(dest));
            Assert.True(dest.GetExpressionLevelParameters().IsComplete());
            // the raw expression sent to the unit follows: a source's default text is its iospec
            Assert.Equal(Session.DADeviceName + "::CAM X1 on ", dest.RawExpression);
        }

        [Fact]
        public void SourceStylesThatNameEachOtherRenderEmpty()
        {
            // The two source styles refer to each other, and both halves are expected to render
            // empty, leaving only the literal "|".
            AddCrosspointStyle("XP STYLES", "<src,S>", "<src.stylea,S>|<src.styleb,S>");
            Source src = AddRow<Source>(TableType.SOURCES, "CAM W1");
            program.SetCell(src, "StyleA", "Style B");
            program.SetCell(src, "StyleB", "Style A");
            Destination dest = AddRow<Destination>(TableType.DESTINATIONS, "MON W1");
            program.SetCell(dest, "ControlStyleName", "XP STYLES");

            Assert.Equal(DragDropEffects.Copy, DropOnRow(dest, TreeNodeOf(NodeName.SOURCE_NODE, "CAM W1")));
            Assert.Equal("|", DescriptionCell(dest));
        }

        [Fact]
        public void DroppedSignalFillsASourceParameterWithItsName()
        {
            AddCrosspointStyle("XP SIGNAL", "<sig,S>", "<sig,S>");
            AddRow<Interconnect>(TableType.SIGNALS, "SIG X1");
            Destination dest = AddRow<Destination>(TableType.DESTINATIONS, "MON S1");
            program.SetCell(dest, "ControlStyleName", "XP SIGNAL");

            Assert.Equal(DragDropEffects.Copy, DropOnRow(dest, TreeNodeOf(NodeName.SIGNAL_NODE, "SIG X1")));
            Assert.True(dest.GetExpressionLevelParameters().IsComplete());
            Assert.Equal("SIG X1", dest.RawExpression);
        }

        [Fact]
        public void DropOfAnIncompatibleObjectIsRefusedWithAMessage()
        {
            AddCrosspointStyle("XP DEST ONLY", "<dst,D>", "<dst.name,D>");
            AddRow<Source>(TableType.SOURCES, "CAM Y1");
            Destination dest = AddRow<Destination>(TableType.DESTINATIONS, "MON Y1");
            program.SetCell(dest, "ControlStyleName", "XP DEST ONLY");

            // The refusal dialog is modal and blocks the drop call, so the timer that clicks OK is
            // armed beforehand and runs inside that dialog's message loop.
            Func<bool> answered = program.Answer("Assign Drag-Drop Object Error", d => ProgramFixture.ClickButton(d, "OK"));
            DropOnRow(dest, TreeNodeOf(NodeName.SOURCE_NODE, "CAM Y1"));

            Assert.True(answered());
            // After the refusal the description stays unfilled and the dst parameter stays unbound
            // (null).
            Assert.Equal("[ ]", DescriptionCell(dest));
            Assert.Null(dest.GetExpressionLevelParameters().GetParameterHashTable()["dst"]);
        }

        [Fact]
        public void TallyAreaDraggedStraightFromThePlantLayoutTreeFillsItsParameter()
        {
            AddCrosspointStyle("XP AREA", "<cam,S> AND <area,TA>", "<cam,S> in <area.name,TA>");
            AddRow<TallyArea>(TableType.SINGLE_CR_TALLY_AREA_LIST, "STUDIO B");
            Destination dest = AddRow<Destination>(TableType.DESTINATIONS, "MON T1");
            program.SetCell(dest, "ControlStyleName", "XP AREA");

            // The third argument selects the plant layout tree instead of the default
            // source/signal tree.
            Assert.Equal(DragDropEffects.Copy, DropOnRow(dest, TreeNodeOf(NodeName.TALLY_AREA_NODE, "STUDIO B", NodeName.LAYOUT_TYPE)));
            Assert.Equal("[ ] in STUDIO B", DescriptionCell(dest));
        }

        [Fact]
        public void ReassignmentMovesPrioritiesAsTheCodeIntends()
        {
            // the destination binds %THIS with the three-argument ReassignParameter: a new
            // parameter goes after the last one, never level with it
            AddCrosspointStyle("XP ABC", "<a,S><b,S><c,D>", "");
            Destination dest = AddRow<Destination>(TableType.DESTINATIONS, "MON Z1");
            program.SetCell(dest, "ControlStyleName", "XP ABC");
            DescriptiveExpression de = dest.GetExpressionLevelParameters();
            // Parameters take priorities in declaration order, and %THIS, bound to the destination
            // itself, comes last at 4.
            Assert.Equal(new[] { 1, 2, 3, 4 }, Priorities(de, "a", "b", "c", "%THIS"));

            // moving c to the front shifts the ones it passes back by one
            de.ReassignParameter("c", null, 1, false);
            // c goes from 3 to 1, a and b move back from 1,2 to 2,3, and %THIS is not passed, so
            // it keeps 4.
            Assert.Equal(new[] { 2, 3, 1, 4 }, Priorities(de, "a", "b", "c", "%THIS"));

            // a parameter bound to nothing (as the virtual GPI mirror does) still takes the next drop
            Source src = AddRow<Source>(TableType.SOURCES, "CAM Z1");
            // The three-argument overload leaves a with no object but keeps it eligible for the
            // next drop.
            de.ReassignParameter("a", null, false);
            Assert.True(de.AddParameter(new TargetReferenceObject(src, "CAM Z1", DragDropObjectType.SOURCE), NodeName.SOURCE_NODE));
            Assert.Same(src, ((InputParameter)de.GetParameterHashTable()["a"]).objectReference);

            // a removed object leaves its parameter first in line for the next drop
            DescriptiveExpression copy = de.Clone();
            de.RemoveParameter("a");
            Assert.Equal(1, Priorities(de, "a")[0]);
            Assert.NotEqual(1, Priorities(copy, "a")[0]);
            // Clearing the dropped parameters is expected to keep %THIS bound to its destination.
            de.ClearDragDropParameters();
            Assert.Same(dest, ((InputParameter)de.GetParameterHashTable()["%THIS"]).objectReference);
        }

        [Fact]
        public void DescriptionRulesPathsAndErrorTexts()
        {
            Destination dest = AddRow<Destination>(TableType.DESTINATIONS, "MON P1");
            program.SetCell(dest, "AvailableDeviceName", "RTR Level 2");
            program.SetCell(dest, "AvailableDeviceIO", "OUT 7");
            // Appended to a static list and removed again in the finally block, with RemoveAt on
            // the last index, so later tests see the list unchanged.
            Session.optionEntries.Add(new OptionParameterEntry("STUDIO", "Studio 4"));
            try
            {
                // Each placeholder probes a different rule: a whole object, its ioname, its
                // resource, an unknown property, an out-of-range iospec index, a defined option,
                // an empty type with a fourth field, and an over-long placeholder.
                DescriptiveExpression de = new DescriptiveExpression(
                    "<d,D>|<d.iospec[0].ioname>|<d.resource>|<d.bogus>|<d.iospec[5].name>|<%OP.STUDIO>|<opt,,,no>|<x,a,b,c,d,e>");
                Assert.Equal("[ ]|[ ]|[ ]|[ ]|[ ]|Studio 4||", de.GetDescription());
                Assert.False(de.IsComplete());

                // After the drop, unknown properties and bad indexes render as bracketed error
                // text in their own slot and do not stop the rest of the description.
                Assert.True(de.AddParameter(new TargetReferenceObject(dest, "MON P1", DragDropObjectType.DESTINATION), NodeName.DEST_NODE));
                Assert.Equal("RTR[2]::OUT 7|OUT 7|RTR|[unrecognized object property bogus]|[invalid object - cannot continue from iospec[5]]|Studio 4||",
                    de.GetDescription());
                Assert.False(de.IsComplete());

                // Unknown option names and a %OP with no name each produce their own bracketed
                // message.
                Assert.Equal("[undefined option: NONE][missing option name for %OP]", new DescriptiveExpression("<%OP.NONE><%OP>").GetDescription());

                // a placeholder left open spoils the whole description, not only its end
                AddCrosspointStyle("XP OPEN", "<d,D>", "<d,D> on <x");
                program.SetCell(dest, "ControlStyleName", "XP OPEN");
                // The open "<x" is expected to leave the grid cell wholly empty.
                Assert.Equal("", DescriptionCell(dest));
            }
            finally
            {
                Session.optionEntries.RemoveAt(Session.optionEntries.Count - 1);
            }
        }

        [Fact]
        public void FunctionDefinitionsLoadAtStartIntoTheFunctionList()
        {
            // Single also asserts that the form holds exactly one function list.
            FunctionAssist list = ProgramFixture.FindControls<FunctionAssist>(form).Single();
            Assert.Contains("AND(a, b)", list.Items.Cast<object>().Select(o => o.ToString()));
        }

        [Fact]
        public void TableNamesSortNaturallyInTheConfiguredMode()
        {
            // The names mix leading zeros, a trailing letter and a twelve-digit run that is too
            // large for a 32-bit int, so the sort must compare digit groups without relying on int
            // range.
            string[] names = { "IN10", "IN007", "IN9", "IN7A", "SN123456789012", "SN99" };
            foreach (string name in names)
            {
                AddRow<InputDefinition>(TableType.INPUT_DEFINITIONS, name);
            }
            // TableSortMethod is a static setting, so it is saved and put back even when an
            // assertion fails.
            TableSortMethods saved = Config.TableSortMethod;
            try
            {
                Config.TableSortMethod = TableSortMethods.BY_ORDERED_SEQUENCE;
                // after an equal group, fewer groups sort first
                Assert.Equal(new[] { "IN007", "IN9", "IN10", "IN7A", "SN99", "SN123456789012" }, SortedByName(names));

                Config.TableSortMethod = TableSortMethods.BY_ORDERED_GROUP;
                // groups one by one; equal values sort the shorter group first
                Assert.Equal(new[] { "IN7A", "IN007", "IN9", "IN10", "SN99", "SN123456789012" }, SortedByName(names));
            }
            finally
            {
                Config.TableSortMethod = saved;
            }
        }

        #region Helpers

        /// <summary>
        /// The row is named through its grid cell so that the program sees the name as if it were
        /// typed, which is how trees and styles find it.
        /// </summary>
        private T AddRow<T>(TableType table, string name) where T : TableEntry
        {
            T row = program.AddRow<T>(table);
            program.SetCell(row, "Name", name);
            return row;
        }

        private void AddCrosspointStyle(string name, string expression, string description)
        {
            ControlExpression style = AddRow<ControlExpression>(TableType.CROSSPOINT_EXPRESSIONS, name);
            program.SetCell(style, "Expression", expression);
            program.SetCell(style, "Description", description);
        }

        private static int[] Priorities(DescriptiveExpression de, params string[] names)
        {
            // First throws when a name is not among the parameters, which fails the test instead
            // of returning a default.
            return names.Select(n => de.GetParameterList().First(p => p.ParameterName == n).PriorityLevel).ToArray();
        }

        private static DataGridView GridOf(object entry)
        {
            // The program's grid list can hold null slots, so those are skipped before each grid's
            // bound list is searched for the entry.
            return frmTallySystem.GetGridViewList().First(g => g != null && g.DataSource is IList && ((IList)g.DataSource).Contains(entry));
        }

        private string DescriptionCell(Destination dest)
        {
            DataGridView grid = GridOf(dest);
            DataGridViewColumn column = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "ControlDescription");
            // The row index is taken from the destination table list instead of the grid's own
            // data source.
            return (string)grid[column.Index, Tables.destList.IndexOf(dest)].FormattedValue;
        }

        /// <summary>
        /// Sorts the open editor by its name column, as a click on the column header does, and
        /// returns the given names in the order the rows then show them.
        /// </summary>
        private string[] SortedByName(string[] names)
        {
            // Only the input definitions editor is sorted, and it must already be open, which
            // AddRow ensures.
            DataGridView grid = frmTallySystem.GetGridViewList().First(g => g != null && g.DataSource == Tables.inputDefinitionList);
            DataGridViewColumn column = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "Name");
            grid.Sort(column, ListSortDirection.Ascending);
            // Pumping lets the grid apply the sort and redraw before its rows are read.
            ProgramFixture.Pump(20);
            // Other tests leave rows in this table, so only this test's names are kept, in
            // displayed order.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[column.Index].FormattedValue).Where(names.Contains).ToArray();
        }

        /// <summary>
        /// The node of a row in the source/signal/destination tree (or in the given tree type).
        /// </summary>
        private TreeNode TreeNodeOf(string nodeType, string name, string treeType = NodeName.SIGNALSRC_TYPE)
        {
            // The key is built with the same generator the program uses, and Find with true
            // searches every level of every tree on the form.
            string key = NodeName.Generate(treeType, nodeType, name);
            return ProgramFixture.FindControls<MultiselectTreeView>(form).SelectMany(t => t.Nodes.Find(key, true)).First();
        }

        /// <summary>
        /// Presses the mouse on a tree node (on its own tab) and drags it as the tree's ItemDrag
        /// handler does (the tree's selected nodes) over the grid row of an entry and drops it
        /// there if the grid takes it; returns the effect the grid offered.
        /// </summary>
        private DragDropEffects DropOnRow(object entry, TreeNode node)
        {
            // The tree's tab must be the selected tab so the node has real bounds to click.
            MultiselectTreeView tree = (MultiselectTreeView)node.TreeView;
            ((TabControl)tree.Parent.Parent).SelectedTab = (TabPage)tree.Parent;
            node.EnsureVisible();
            ProgramFixture.Pump(20);
            Rectangle b = node.Bounds;
            // OnMouseDown is protected and is reached by reflection; clicking inside the node's
            // bounds selects it, so GetSelectedNodes includes it.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, b.X + 4, b.Y + b.Height / 2, 0) });
            DataGridView grid = GridOf(entry);
            int row = ((IList)grid.DataSource).IndexOf(entry);
            // GetCellDisplayRectangle returns an empty rectangle for rows that are not displayed,
            // so the row is scrolled into view first.
            grid.FirstDisplayedScrollingRowIndex = row;
            ProgramFixture.Pump(20);
            DataGridViewColumn column = grid.Columns.Cast<DataGridViewColumn>().First(c => c.Visible);
            Rectangle cell = grid.GetCellDisplayRectangle(column.Index, row, false);
            // DragEventArgs carries screen coordinates, which the grid maps back to a row when
            // handling the drag.
            Point screen = grid.PointToScreen(new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2));
            // Copy is the only allowed effect and the effect starts at None, so a grid that does
            // not set it has refused the drop.
            DragEventArgs e = new DragEventArgs(new DataObject(tree.GetSelectedNodes()), 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.None);
            Invoke(grid, "OnDragOver", e);
            // The drop is sent only when OnDragOver accepted, as a real drag would do.
            if (e.Effect != DragDropEffects.None)
            {
                Invoke(grid, "OnDragDrop", e);
            }
            ProgramFixture.Pump(50);
            return e.Effect;
        }

        private static void Invoke(Control control, string method, DragEventArgs e)
        {
            // OnDragOver and OnDragDrop are protected members of Control, so they are found and
            // invoked through reflection.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        #endregion
    }
}
