/*
 * Edits one tally map as a grid drawn through three overlays: the input axis lists the distinct
 * input names from the map's table, the output axis holds outputs dropped onto the control, and
 * the grid overlay sits between them. Construction creates the overlays, Initialize binds the map,
 * origin and orientation, and AddTallyControlsToLayout adds the overlays to the paint list; until
 * that last call only the map name is painted. Every paint first refreshes the input axis from the
 * map's table, so table edits show up without extra calls. Clicks toggle crosspoints, and right
 * clicks on labels open per-item menus.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Editor of one tally map: the map's inputs on one axis, output devices (dropped from the
    /// trees) on the other, and a grid of crosspoints between them toggled by clicking. The axes
    /// can be swapped, and frozen so their labels stay in view while the grid scrolls.
    /// </summary>
    public class TallyMapControl : MonitorWallControl
    {
        #region Constants, enumerations, structures and fields
        /// <summary>
        /// Each axis item takes this many pixels along its axis, starting at the grid origin: with
        /// the default origin of 75, item 2 starts at 75 + 2 * 20 = 115.
        /// </summary>
        public const int CELL_SIZE = 20;

        /// <summary>
        /// What an input's label on the axis shows. Session files store the integer value.
        /// </summary>
        public enum InputLabelingType { NAME, EXPRESSION }

        /// <summary>
        /// How one input (by name) is labelled on the input axis.
        /// </summary>
        public class InputAxisLabeling
        {
            /// <summary>
            /// Matched by plain string equality in GetInputLabeling, so the name must equal the
            /// input's Name exactly.
            /// </summary>
            public string _inputName;
            /// <summary>
            /// Changed in place by SetInputLabelType when the input already has an entry.
            /// </summary>
            public InputLabelingType _labelType;

            public InputAxisLabeling(string inputName, InputLabelingType labelType)
            {
                _inputName = inputName;
                _labelType = labelType;
            }

            public string InputName
            {
                get { return _inputName; }
            }
        }

        private TallyMap _tallyMap;
        /// <summary>
        /// Labels fill the space from 0 up to one pixel before this point, so the default gives
        /// 74-pixel labels on each axis.
        /// </summary>
        private Point _gridOrigin = new Point(TallyMap.DEFAULT_GRID_ORIGIN, TallyMap.DEFAULT_GRID_ORIGIN);
        private TallyMapAxisOverlay _inputAxis;
        private TallyMapAxisOverlay _outputAxis;
        private TallyMapGridOverlay _gridOverlay;
        /// <summary>
        /// Paint order: the grid first, so both axes are drawn over it.
        /// </summary>
        private readonly List<ObjectOverlay> _overlays = new List<ObjectOverlay>();
        /// <summary>
        /// Only inputs whose label type was set from the menu have an entry; a missing entry means
        /// NAME.
        /// </summary>
        private readonly List<InputAxisLabeling> _inputLabelingTable = new List<InputAxisLabeling>();
        private bool _freezeAxisFlag;
        #endregion

        #region Init
        public TallyMapControl()
        {
            // The overlays exist from construction, so the axis and grid getters never return
            // null, even before Initialize.
            InitializeControl();
        }

        /// <summary>
        /// Creates empty axes and grid (again, if called twice); Initialize then binds them to a
        /// map.
        /// </summary>
        public void InitializeControl()
        {
            // The flag sets how labels are made: the output axis uses GetOutputLabel and can show
            // locked items, while the input axis uses GetInputLabel.
            _inputAxis = new TallyMapAxisOverlay(this, false);
            _outputAxis = new TallyMapAxisOverlay(this, true);
            _gridOverlay = new TallyMapGridOverlay(this);
            _inputAxis.AxisOrientation = TallyMapAxisOverlay.Orientation.VERTICAL;
            _outputAxis.AxisOrientation = TallyMapAxisOverlay.Orientation.HORIZONTAL;
        }

        /// <summary>
        /// Binds the control to the map with the input axis in the given orientation; x and y are
        /// where the grid starts (the axis labels fill the space before it).
        /// </summary>
        public void Initialize(TallyMap tallyMap, TallyMapAxisOverlay.Orientation inputOrientation, int x, int y, int width, int height)
        {
            _tallyMap = tallyMap;
            // Set before SetOrientation, because the shape caches it rebuilds are laid out from
            // the grid origin.
            _gridOrigin = new Point(x, y);
            Size = new Size(width, height);
            SetOrientation(inputOrientation);
            RefreshInputAxis();
        }

        /// <summary>
        /// Puts the grid and axes on the editor once the items are loaded.
        /// </summary>
        public void AddTallyControlsToLayout()
        {
            _overlays.Clear();
            _overlays.Add(_gridOverlay);
            _overlays.Add(_inputAxis);
            _overlays.Add(_outputAxis);
            // Picks up inputs added to the table between Initialize and this call.
            RefreshInputAxis();
            Invalidate();
        }
        #endregion

        #region Properties and parts
        public TallyMap TallyMap
        {
            get { return _tallyMap; }
        }

        public Point GridOrigin
        {
            get { return _gridOrigin; }
        }

        public TallyMapAxisOverlay GetInputAxisOverlay()
        {
            return _inputAxis;
        }

        public TallyMapAxisOverlay GetOutputAxisOverlay()
        {
            return _outputAxis;
        }

        public TallyMapGridOverlay GetGridOverlay()
        {
            return _gridOverlay;
        }

        public List<InputAxisLabeling> GetInputLabelingTable()
        {
            return _inputLabelingTable;
        }

        /// <summary>
        /// True when the inputs run across the top instead of down the side.
        /// </summary>
        public bool FlipAxisLayout
        {
            get { return _inputAxis.AxisOrientation == TallyMapAxisOverlay.Orientation.HORIZONTAL; }
        }

        public bool FreezeAxisFlag
        {
            get { return _freezeAxisFlag; }
        }
        #endregion

        #region Axes
        public void FlipAxis()
        {
            // The output axis always takes the opposite orientation, so one call swaps both axes;
            // the content size is then recomputed for the new extent.
            SetOrientation(FlipAxisLayout ? TallyMapAxisOverlay.Orientation.VERTICAL : TallyMapAxisOverlay.Orientation.HORIZONTAL);
            UpdateTotalControlSize();
            Invalidate();
        }

        public void FreezeAxis(bool freeze)
        {
            // Only the flag changes here; the offsets are applied at paint time by GetAxisOffset.
            _freezeAxisFlag = freeze;
            Invalidate();
        }

        private void SetOrientation(TallyMapAxisOverlay.Orientation inputOrientation)
        {
            _inputAxis.AxisOrientation = inputOrientation;
            _outputAxis.AxisOrientation = (inputOrientation == TallyMapAxisOverlay.Orientation.VERTICAL)
                ? TallyMapAxisOverlay.Orientation.HORIZONTAL : TallyMapAxisOverlay.Orientation.VERTICAL;
            // Grid dimensions are updated before the shape caches are rebuilt for the new
            // orientations.
            _gridOverlay.UpdateGridDimensions();
            _inputAxis.BuildShapeCache(true);
            _outputAxis.BuildShapeCache(true);
        }

        /// <summary>
        /// Makes the input axis list the distinct names of the map's inputs, in table order.
        /// </summary>
        private void RefreshInputAxis()
        {
            List<string> names = new List<string>();
            if (_tallyMap != null)
            {
                foreach (TallyMapInput input in _tallyMap.TallyMapInputList)
                {
                    // Empty names are skipped and repeats are kept once, at their first position:
                    // A, B, A, "" gives A, B.
                    if (!string.IsNullOrEmpty(input.Name) && !names.Contains(input.Name))
                    {
                        names.Add(input.Name);
                    }
                }
            }
            // This runs on every paint, so an axis already matching the names in the same order
            // returns early without rebuilding anything.
            bool same = names.Count == _inputAxis.Items.Count;
            for (int i = 0; same && i < names.Count; i++)
            {
                same = names[i] == (string)_inputAxis.Items[i];
            }
            if (same)
            {
                return;
            }
            // The items are copied first because RemoveItem changes the list being walked; a name
            // that is gone goes through RemoveItem so its settings are dropped and the grid
            // resized.
            foreach (object old in new List<object>(_inputAxis.GetItems() as IEnumerable<object>))
            {
                if (!names.Contains((string)old))
                {
                    _inputAxis.RemoveItem(old);
                }
            }
            // Kept names are cleared and added again so the axis follows table order: an axis of
            // A, B with table rows B, C removes A, then becomes B, C.
            _inputAxis.Items.Clear();
            foreach (string name in names)
            {
                _inputAxis.AddItem(name);
            }
            _gridOverlay.UpdateGridDimensions();
            _inputAxis.BuildShapeCache(true);
        }

        private InputAxisLabeling GetInputLabeling(string inputName)
        {
            // Returns null when the input has no labelling entry.
            return _inputLabelingTable.Find(l => l._inputName == inputName);
        }

        private void SetInputLabelType(string inputName, InputLabelingType labelType)
        {
            InputAxisLabeling labeling = GetInputLabeling(inputName);
            if (labeling == null)
            {
                // Adds an entry only for an input without one, so this method keeps at most one
                // entry per name.
                _inputLabelingTable.Add(new InputAxisLabeling(inputName, labelType));
            }
            else
            {
                labeling._labelType = labelType;
            }
        }

        /// <summary>
        /// The input's name, or the description of its first expression when it is labelled by
        /// expression.
        /// </summary>
        public string GetInputLabel(string inputName)
        {
            InputAxisLabeling labeling = GetInputLabeling(inputName);
            // Expression labels need both an EXPRESSION entry and a bound map; otherwise the plain
            // name is shown.
            if (labeling != null && labeling._labelType == InputLabelingType.EXPRESSION && _tallyMap != null)
            {
                foreach (TallyMapInput input in _tallyMap.TallyMapInputList)
                {
                    // The first row of that name with a non-empty expression is used: with two
                    // rows named CAM1, where only the second has an expression, the second row's
                    // description is shown.
                    if (input.Name == inputName && !string.IsNullOrEmpty(input.Expression))
                    {
                        return input.GetExpressionLevelParameters().GetDescription();
                    }
                }
            }
            return inputName;
        }

        public static string GetOutputLabel(object output)
        {
            ITableEntry entry = output as ITableEntry;
            // Table entries show their displayed name; any other dropped object shows its ToString
            // text.
            return (entry != null) ? entry.DisplayedName : output.ToString();
        }
        #endregion

        #region Size and painting
        protected override Rectangle GetContentExtent()
        {
            Rectangle grid = _gridOverlay.Boundary;
            // The extent starts at the control's corner, so the label space before the grid is
            // part of the scrollable area.
            return new Rectangle(0, 0, grid.Right, grid.Bottom);
        }

        /// <summary>
        /// Where an axis is drawn: scrolled with the grid, or, when frozen, only along itself.
        /// </summary>
        private Point GetAxisOffset(TallyMapAxisOverlay axis)
        {
            if (!_freezeAxisFlag)
            {
                return PanOffset;
            }
            // A frozen axis moves only along its own length: with a pan offset of (-40, -60), a
            // vertical axis is drawn at (0, -60) and a horizontal one at (-40, 0).
            return (axis.AxisOrientation == TallyMapAxisOverlay.Orientation.VERTICAL) ? new Point(0, PanOffset.Y) : new Point(PanOffset.X, 0);
        }

        protected override void PaintContent(Graphics g)
        {
            RefreshInputAxis();
            foreach (ObjectOverlay overlay in _overlays)
            {
                Point offset = (overlay is TallyMapAxisOverlay) ? GetAxisOffset((TallyMapAxisOverlay)overlay) : PanOffset;
                // The transform is reset after each overlay, so each offset is applied alone and
                // does not add up.
                g.TranslateTransform(offset.X, offset.Y);
                overlay.Paint(g);
                g.ResetTransform();
            }
            if (_freezeAxisFlag)
            {
                using (Brush corner = new SolidBrush(BackColor))
                {
                    // While frozen, both axes can slide under the top-left corner; painting the
                    // corner over them after the overlays hides those labels, and the map name is
                    // drawn on top afterwards.
                    g.FillRectangle(corner, 0, 0, _gridOrigin.X - 1, _gridOrigin.Y - 1);
                }
            }
            if (_tallyMap != null)
            {
                // kept to the corner left free by the axes
                g.DrawString(_tallyMap.Name, Font, Brushes.White, new RectangleF(4, 4, _gridOrigin.X - 8, _gridOrigin.Y - 8));
            }
        }
        #endregion

        #region Mouse and drag-drop
        /// <summary>
        /// A click on a cell switches its crosspoint.
        /// </summary>
        protected override void OnLayoutMouseDown(MouseEventArgs e, Point v)
        {
            int row, col;
            // LayoutContentModified runs only when the hit lands in a cell and the toggle reports
            // a change.
            if (_gridOverlay.HitTest(v, out row, out col) && _gridOverlay.ToggleCrossPoint(row, col))
            {
                LayoutContentModified();
            }
        }

        protected override void OnLayoutMouseMove(MouseEventArgs e, Point v)
        {
        }

        protected override void OnLayoutMouseUp(MouseEventArgs e, Point v)
        {
        }

        /// <summary>
        /// Right click on an output label: lock or remove it; on an input label: choose what the
        /// label shows.
        /// </summary>
        protected override void OnLayoutRightClick(MouseEventArgs e, Point v)
        {
            foreach (TallyMapAxisOverlay axis in new TallyMapAxisOverlay[] { _inputAxis, _outputAxis })
            {
                Point offset = GetAxisOffset(axis);
                // Uses the mouse position less the axis's own offset rather than v, because a
                // frozen axis is not shifted by the full pan.
                int index = axis.GetItemIndexAt(new Point(e.X - offset.X, e.Y - offset.Y));
                if (index >= 0)
                {
                    // The input axis is tested first, and the first label hit opens its menu at
                    // the mouse position.
                    ContextMenuStrip menu = axis.IsOutputAxis ? GetOutputItemMenu(axis.Items[index]) : GetInputItemMenu((string)axis.Items[index]);
                    menu.Show(this, e.Location);
                    return;
                }
            }
            // A right click that hits no label falls through to the base handling.
            base.OnLayoutRightClick(e, v);
        }

        private ContextMenuStrip GetOutputItemMenu(object output)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            TallyMapAxisOverlay.OutputItemProperties properties = _outputAxis.GetOutputItemProperty(output);
            menu.Items.Add("Output: " + GetOutputLabel(output)).Enabled = false;
            menu.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem locked = new ToolStripMenuItem("&Locked");
            // The menu is built on each right click, so the check mark and the Remove item's state
            // come from the lock state at that moment.
            locked.Checked = properties.IsLocked();
            locked.Click += (s, a) =>
            {
                // The handler changes the same settings object the axis keeps, so painting and
                // later menus see the new lock state.
                properties.Locked = !properties.Locked;
                LayoutContentModified();
            };
            menu.Items.Add(locked);
            ToolStripItem remove = menu.Items.Add("&Remove Output");
            remove.Enabled = !properties.IsLocked();
            remove.Click += (s, a) =>
            {
                _outputAxis.RemoveItem(output);
                LayoutContentModified();
            };
            return menu;
        }

        private ContextMenuStrip GetInputItemMenu(string inputName)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            InputAxisLabeling labeling = GetInputLabeling(inputName);
            // An input without a labelling entry is shown as labelled by name.
            InputLabelingType current = (labeling == null) ? InputLabelingType.NAME : labeling._labelType;
            menu.Items.Add("Input: " + inputName).Enabled = false;
            menu.Items.Add(new ToolStripSeparator());
            AddLabelTypeItem(menu, "Label by &Name", inputName, InputLabelingType.NAME, current);
            AddLabelTypeItem(menu, "Label by &Expression", inputName, InputLabelingType.EXPRESSION, current);
            return menu;
        }

        private void AddLabelTypeItem(ContextMenuStrip menu, string text, string inputName, InputLabelingType type, InputLabelingType current)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            // Only the label type now in use is checked.
            item.Checked = (type == current);
            item.Click += (s, a) =>
            {
                SetInputLabelType(inputName, type);
                LayoutContentModified();
            };
            menu.Items.Add(item);
        }

        protected override ContextMenuStrip GetEmptyAreaContextMenu(Point v)
        {
            return GetFullScreenContextMenu();
        }

        private static readonly DragDropObjectType[] OutputTypes =
        {
            DragDropObjectType.DISPLAY_UNIT, DragDropObjectType.GPI_OUTPUTS, DragDropObjectType.LED_OUTPUTS, DragDropObjectType.DESTINATION
        };

        protected override bool OnLayoutDragOver(Point client, Point v, DragDropObject dd)
        {
            // A drag is accepted only when a map is bound and it carries at least one output type.
            return (_tallyMap != null) && HasDragType(dd, OutputTypes);
        }

        /// <summary>
        /// Dropped outputs (UMDs, GPI outputs, panel LEDs, destinations) join the output axis.
        /// </summary>
        protected override bool OnLayoutDragDrop(Point client, Point v, DragDropObject dd)
        {
            bool added = false;
            foreach (TargetReferenceObject r in dd.Reference)
            {
                // References of other types are ignored, as are outputs already on the axis.
                if (System.Array.IndexOf(OutputTypes, r.type) >= 0 && !_outputAxis.Items.Contains(r.reference))
                {
                    _outputAxis.AddItem(r.reference);
                    added = true;
                }
            }
            if (added)
            {
                // The grid and output labels are rebuilt once after all references are added, and
                // only when one was added.
                _gridOverlay.UpdateGridDimensions();
                _outputAxis.BuildShapeCache(true);
            }
            // False when nothing was added, so such a drop is reported as not taken.
            return added;
        }
        #endregion
    }
}
