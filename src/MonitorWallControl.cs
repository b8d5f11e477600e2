/*
 * Shows a LayoutGrid scrolled by a pan offset and turns mouse, wheel, key and drag-drop input into
 * edits of that grid. A left-button press in pan mode scrolls the view. Any other press is
 * converted to layout coordinates and passed to the virtual OnLayout* hooks, which share
 * _mouseAction and the positions recorded at mouse down until mouse up resets them. During a drag
 * the tree nodes are turned into a DragDropObject once and cached. OnLayoutDragOver decides
 * whether a drop is accepted and OnLayoutDragDrop applies it. Any change the user makes ends in
 * LayoutContentModified, which recomputes the pan limits and repaints. Full screen moves the
 * control onto its form and later puts it back where it was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Editor for a monitor wall: paints the objects of a LayoutGrid; selects, moves and resizes
    /// them on the 15-pixel grid; pans the view and shows it full screen; adds tiles from its
    /// right-click menu and for UMDs dropped from the trees. Base of the RCP layout and tally map
    /// editors, which override the Layout* hooks.
    /// </summary>
    public class MonitorWallControl : UserControl
    {
        #region Constants, enumerations and fields
        /// <summary>
        /// Kept equal to the grid's cell size, so positions snapped here line up with the cells
        /// LayoutGrid computes.
        /// </summary>
        public const int GRID_SIZE = LayoutGrid.GRID_SIZE;
        /// <summary>
        /// Empty space allowed past the content: with content reaching x 400 the view can scroll
        /// until x 460 is at the right edge.
        /// </summary>
        protected const int MARGIN = 4 * GRID_SIZE;
        /// <summary>
        /// Side of the gold square drawn inside the bottom-right corner of a selected resizable
        /// object; a press inside it starts a resize.
        /// </summary>
        private const int GRIP_SIZE = 8;

        /// <summary>
        /// Set on left mouse down, read on move and up. BAND also tells PaintContent to draw the
        /// band rectangle.
        /// </summary>
        protected enum MouseAction { NONE, PAN, MOVE, RESIZE, BAND }

        private LayoutGrid _layoutSource;
        /// <summary>
        /// Kept between the clamp limit and zero by ClampPan, so it is never positive.
        /// </summary>
        private Point _panOffset = Point.Empty;
        /// <summary>
        /// Offset at the start of a pan drag; each move sets the offset from it and the total mouse
        /// travel, so steps do not accumulate.
        /// </summary>
        private Point _panAtMouseDown;
        private Size _totalSize = Size.Empty;
        private bool _panLayout;
        private bool _fullScreenLayout;
        /// <summary>
        /// Where the control sat before full screen (parent, z-order, dock, bounds), used to put it
        /// back.
        /// </summary>
        private Control _normalParent;
        private int _normalChildIndex;
        private DockStyle _normalDock;
        private Rectangle _normalBounds;

        protected MouseAction _mouseAction = MouseAction.NONE;
        private Point _mouseDownClient;
        /// <summary>
        /// Layout point of the press; move deltas, resize sizes and the band corner are all
        /// measured from it.
        /// </summary>
        private Point _mouseDownVirtual;
        private Rectangle _band;
        private LayoutObject _resizeObject;
        /// <summary>
        /// Position of each selected object at mouse down, so every move step is start plus the
        /// snapped delta and rounding never drifts.
        /// </summary>
        private readonly Dictionary<LayoutObject, Point> _moveStart = new Dictionary<LayoutObject, Point>();
        /// <summary>
        /// Becomes true once a move or resize actually changed something; only then does mouse up
        /// count as a content change.
        /// </summary>
        private bool _moved;

        /// <summary>
        /// DragOver fires repeatedly during a drag, so the dragged tree nodes are converted once
        /// per IDataObject and cached here.
        /// </summary>
        private IDataObject _dragData;
        private DragDropObject _dragObject;
        #endregion

        #region Events
        /// <summary>
        /// Raised when pan or full-screen mode changes, so tool strips can follow.
        /// </summary>
        public event EventHandler LayoutModeChanged;

        /// <summary>
        /// Raised after the user changed the layout's content.
        /// </summary>
        public event EventHandler LayoutContentChanged;
        #endregion

        #region Init
        public MonitorWallControl()
        {
            // Double-buffered user painting avoids flicker, ResizeRedraw repaints everything on
            // resize, and Selectable lets the control take the focus that the Escape key handling
            // needs.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.FromArgb(48, 48, 54);
            // Without this no drag events reach the control.
            AllowDrop = true;
            Dock = DockStyle.Fill;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The grid shown; setting it scrolls back to the origin.
        /// </summary>
        public LayoutGrid LayoutSource
        {
            get { return _layoutSource; }
            set
            {
                _layoutSource = value;
                // The total size is not recomputed here; the new grid's pan limits come with the
                // next UpdateTotalControlSize.
                _panOffset = Point.Empty;
            }
        }

        /// <summary>
        /// While true, dragging with the left button scrolls the view instead of editing.
        /// </summary>
        public bool PanLayout
        {
            get { return _panLayout; }
            set
            {
                _panLayout = value;
                Cursor = value ? Cursors.Hand : Cursors.Default;
                OnLayoutModeChanged();
            }
        }

        /// <summary>
        /// While true, the control covers its whole window; Escape or its right-click menu ends it.
        /// </summary>
        public bool FullScreenLayout
        {
            get { return _fullScreenLayout; }
            set
            {
                // Without this check a second entry would save the full-screen bounds as the
                // normal ones.
                if (value == _fullScreenLayout)
                {
                    return;
                }
                Form form = FindForm();
                // With no form or parent only the flag changes and nothing moves; leaving then
                // finds no saved parent and also only clears the flag.
                if (value && form != null && Parent != null)
                {
                    // Removing the control from its parent loses the parent, index, dock and
                    // bounds, so they are saved first.
                    _normalParent = Parent;
                    _normalChildIndex = Parent.Controls.GetChildIndex(this);
                    _normalDock = Dock;
                    _normalBounds = Bounds;
                    _normalParent.Controls.Remove(this);
                    Dock = DockStyle.Fill;
                    form.Controls.Add(this);
                    // Added last and brought to the front so it covers the form's other controls.
                    BringToFront();
                    // Focus is needed for Escape to reach OnKeyDown.
                    Focus();
                }
                else if (!value && _normalParent != null)
                {
                    // Parent is the form at this point.
                    Parent.Controls.Remove(this);
                    Dock = _normalDock;
                    Bounds = _normalBounds;
                    _normalParent.Controls.Add(this);
                    // OnParentChanged brings a filling control to the front when it is added;
                    // restoring the saved index afterwards puts it back in its old place among its
                    // siblings.
                    _normalParent.Controls.SetChildIndex(this, _normalChildIndex);
                    _normalParent = null;
                }
                _fullScreenLayout = value;
                // The client size changed, so the pan limits are recomputed and the offset
                // clamped.
                UpdateTotalControlSize();
                Invalidate();
                OnLayoutModeChanged();
            }
        }

        /// <summary>
        /// How far the view is scrolled: layout point (0,0) is drawn at this client point.
        /// </summary>
        protected Point PanOffset
        {
            get { return _panOffset; }
        }
        #endregion

        #region Coordinates and size
        public Point GetVirtualMouseLocation(MouseEventArgs e)
        {
            return GetVirtualMouseLocation(e.X, e.Y);
        }

        /// <summary>
        /// Converts a client point to layout coordinates.
        /// </summary>
        public Point GetVirtualMouseLocation(int x, int y)
        {
            // Example: with the offset at (-30,-45), client point (100,100) is layout point
            // (130,145).
            return new Point(x - _panOffset.X, y - _panOffset.Y);
        }

        /// <summary>
        /// Recomputes the size of the content plus a margin, which limits how far the view pans.
        /// </summary>
        public virtual void UpdateTotalControlSize()
        {
            Rectangle extent = GetContentExtent();
            // Math.Max keeps an empty grid, whose extent ends at 0, at MARGIN by MARGIN. Example:
            // content ending at (400,250) gives 460 by 310.
            _totalSize = new Size(Math.Max(0, extent.Right) + MARGIN, Math.Max(0, extent.Bottom) + MARGIN);
            ClampPan();
        }

        protected virtual Rectangle GetContentExtent()
        {
            return (_layoutSource == null) ? Rectangle.Empty : _layoutSource.GetExtent();
        }

        private void ClampPan()
        {
            int minX = Math.Min(0, ClientSize.Width - _totalSize.Width);
            int minY = Math.Min(0, ClientSize.Height - _totalSize.Height);
            // The offset stays between the limit and 0. Example: client width 300 and total width
            // 460 give a limit of -160, so -200 becomes -160 and 20 becomes 0. When the content
            // fits, the limit is 0 and the view stays at the origin.
            _panOffset = new Point(Math.Max(minX, Math.Min(0, _panOffset.X)), Math.Max(minY, Math.Min(0, _panOffset.Y)));
        }

        protected static int Snap(int value)
        {
            // Rounds to the nearest multiple of 15; as 15 is odd no integer is exactly halfway.
            // Example: 7 gives 0, 8 gives 15, 22 gives 15, -8 gives -15.
            return (int)Math.Round(value / (double)GRID_SIZE) * GRID_SIZE;
        }

        private static Rectangle GripRectangle(LayoutObject obj)
        {
            Rectangle r = obj.Boundary;
            return new Rectangle(r.Right - GRIP_SIZE, r.Bottom - GRIP_SIZE, GRIP_SIZE, GRIP_SIZE);
        }

        protected static Rectangle RectangleFromPoints(Point a, Point b)
        {
            // Normalises the corners so a band dragged in any direction works: (50,40) and (20,10)
            // give x 20, y 10, width 30, height 30.
            return new Rectangle(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(a.X - b.X), Math.Abs(a.Y - b.Y));
        }

        /// <summary>
        /// A filling editor goes to the front of its parent, so docked tool strips and panels
        /// added before it keep their space.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null && Dock == DockStyle.Fill)
            {
                BringToFront();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A new client size changes the pan limit, so the offset is clamped again;
            // ResizeRedraw takes care of the repaint.
            ClampPan();
        }
        #endregion

        #region Notifications
        /// <summary>
        /// Call after the user changed the layout: resizes, repaints and marks the session
        /// modified.
        /// </summary>
        public void LayoutContentModified()
        {
            // Done before the event is raised, so handlers see the new pan limits.
            UpdateTotalControlSize();
            frmTallySystem.SetModifiedSession(true, false);
            if (LayoutContentChanged != null)
            {
                LayoutContentChanged(this, EventArgs.Empty);
            }
            Invalidate();
        }

        private void OnLayoutModeChanged()
        {
            if (LayoutModeChanged != null)
            {
                LayoutModeChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Derived editors override PaintContent, not OnPaint.
            PaintContent(e.Graphics);
        }

        /// <summary>
        /// Paints the layout scrolled by the pan offset, with selection frames and the band.
        /// </summary>
        protected virtual void PaintContent(Graphics g)
        {
            // Objects paint in layout coordinates; the transform shifts them onto the view.
            g.TranslateTransform(_panOffset.X, _panOffset.Y);
            if (_layoutSource != null)
            {
                // Drawn in list order, so later objects cover earlier ones, matching GetObjectAt's
                // search from the end.
                foreach (LayoutObject obj in _layoutSource.GridObjects)
                {
                    obj.Paint(g);
                }
                using (Pen selectionPen = new Pen(Color.Gold))
                {
                    selectionPen.DashStyle = DashStyle.Dash;
                    foreach (LayoutObject obj in _layoutSource.SelectedObjects)
                    {
                        // Inflated by 2 so the dashed frame sits just outside the object's edge.
                        g.DrawRectangle(selectionPen, Rectangle.Inflate(obj.Boundary, 2, 2));
                        if (obj.Resizable)
                        {
                            // Only resizable objects get a grip, matching the resize test in
                            // OnLayoutMouseDown.
                            g.FillRectangle(Brushes.Gold, GripRectangle(obj));
                        }
                    }
                }
            }
            if (_mouseAction == MouseAction.BAND)
            {
                using (Pen bandPen = new Pen(Color.White))
                {
                    bandPen.DashStyle = DashStyle.Dot;
                    // The band is in layout coordinates, so it is drawn inside the translation.
                    g.DrawRectangle(bandPen, _band);
                }
            }
            g.ResetTransform();
        }
        #endregion

        #region Mouse
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Focus makes later key presses, such as Escape, reach this control.
            Focus();
            _mouseDownClient = e.Location;
            _mouseDownVirtual = GetVirtualMouseLocation(e);
            _moved = false;
            // The positions are recorded for every button, but only the left one starts an action;
            // right clicks go through OnMouseClick.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (_panLayout)
            {
                // Refreshes the limits before panning, so content added since the last resize can
                // be reached.
                UpdateTotalControlSize();
                _panAtMouseDown = _panOffset;
                _mouseAction = MouseAction.PAN;
                return;
            }
            OnLayoutMouseDown(e, _mouseDownVirtual);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_mouseAction == MouseAction.PAN)
            {
                // Example: offset x -30 at the press at x 200, mouse now at x 150, gives -80
                // before clamping.
                _panOffset = new Point(_panAtMouseDown.X + e.X - _mouseDownClient.X, _panAtMouseDown.Y + e.Y - _mouseDownClient.Y);
                ClampPan();
                Invalidate();
                return;
            }
            // Also called with no button held; with no action the base hook does nothing.
            OnLayoutMouseMove(e, GetVirtualMouseLocation(e));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A pan ends here; every other action is finished and reset by OnLayoutMouseUp.
            if (_mouseAction == MouseAction.PAN)
            {
                _mouseAction = MouseAction.NONE;
                return;
            }
            OnLayoutMouseUp(e, GetVirtualMouseLocation(e));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Right)
            {
                OnLayoutRightClick(e, GetVirtualMouseLocation(e));
            }
        }

        /// <summary>
        /// The wheel scrolls the view, sideways with Shift held.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            UpdateTotalControlSize();
            // One step of 45 pixels per wheel event whatever the delta's size; rolling away from
            // the user raises the offset and scrolls back towards the origin.
            int step = Math.Sign(e.Delta) * 3 * GRID_SIZE;
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                _panOffset.X += step;
            }
            else
            {
                _panOffset.Y += step;
            }
            ClampPan();
            Invalidate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape && _fullScreenLayout)
            {
                FullScreenLayout = false;
            }
        }

        /// <summary>
        /// Left button down (not in pan mode): selects the object under the point (Ctrl toggles)
        /// and starts moving the selection or resizing by the grip; on empty space starts a band.
        /// </summary>
        protected virtual void OnLayoutMouseDown(MouseEventArgs e, Point v)
        {
            if (_layoutSource == null)
            {
                return;
            }
            LayoutObject obj = _layoutSource.GetObjectAt(v);
            bool ctrl = (ModifierKeys & Keys.Control) == Keys.Control;
            // Tested first, so pressing the grip of a selected object resizes it without changing
            // the selection.
            if (obj != null && obj.Resizable && _layoutSource.SelectedObjects.Contains(obj) && GripRectangle(obj).Contains(v))
            {
                _resizeObject = obj;
                _mouseAction = MouseAction.RESIZE;
            }
            else if (obj != null && obj.Selectable)
            {
                // Ctrl on a selected object removes it, and the test below then starts no move.
                if (ctrl && _layoutSource.SelectedObjects.Contains(obj))
                {
                    _layoutSource.UnselectObject(obj);
                }
                else if (ctrl)
                {
                    _layoutSource.AddToSelectedObjects(obj);
                }
                else if (!_layoutSource.SelectedObjects.Contains(obj))
                {
                    // Goes through the virtual UnselectAll so derived editors can clear their own
                    // selection state too.
                    UnselectAll();
                    _layoutSource.SelectObject(obj);
                }
                if (_layoutSource.SelectedObjects.Contains(obj))
                {
                    // Every selected object moves, not only the one pressed.
                    _moveStart.Clear();
                    foreach (LayoutObject selected in _layoutSource.SelectedObjects)
                    {
                        _moveStart[selected] = new Point(selected.Left, selected.Top);
                    }
                    _mouseAction = MouseAction.MOVE;
                }
            }
            else
            {
                // Reached on empty space or on an object that is not selectable. Without Ctrl the
                // selection is cleared; with Ctrl the band adds to it.
                if (!ctrl)
                {
                    UnselectAll();
                }
                _band = new Rectangle(v, Size.Empty);
                _mouseAction = MouseAction.BAND;
            }
            Invalidate();
        }

        protected virtual void OnLayoutMouseMove(MouseEventArgs e, Point v)
        {
            switch (_mouseAction)
            {
                case MouseAction.MOVE:
                    // The delta is snapped, not the position, so objects keep their offset within
                    // a cell. Example: 7 pixels gives 0, 8 or 22 pixels give 15.
                    int dx = Snap(v.X - _mouseDownVirtual.X);
                    int dy = Snap(v.Y - _mouseDownVirtual.Y);
                    // Once moved, updates continue even at a zero delta, so dragging back returns
                    // the objects to their start.
                    if (dx != 0 || dy != 0 || _moved)
                    {
                        _moved = true;
                        _layoutSource.DragObjectsMode = true;
                        foreach (KeyValuePair<LayoutObject, Point> start in _moveStart)
                        {
                            // Each object is clamped at 0 on its own, so against the edge some
                            // objects stop while others go on, changing the gaps between them.
                            start.Key.Left = Math.Max(0, start.Value.X + dx);
                            start.Key.Top = Math.Max(0, start.Value.Y + dy);
                            start.Key.UpdatePosition();
                        }
                        Invalidate();
                    }
                    break;
                case MouseAction.RESIZE:
                    // The size runs from the object's corner to the pointer, snapped, with at
                    // least one cell. Example: Left 30 and pointer x 100 give 70, snapped to 75.
                    int width = Math.Max(GRID_SIZE, Snap(v.X - _resizeObject.Left));
                    int height = Math.Max(GRID_SIZE, Snap(v.Y - _resizeObject.Top));
                    if (width != _resizeObject.Width || height != _resizeObject.Height)
                    {
                        _moved = true;
                        _resizeObject.Width = width;
                        _resizeObject.Height = height;
                        _resizeObject.UpdatePosition();
                        Invalidate();
                    }
                    break;
                case MouseAction.BAND:
                    _band = RectangleFromPoints(_mouseDownVirtual, v);
                    Invalidate();
                    break;
            }
        }

        protected virtual void OnLayoutMouseUp(MouseEventArgs e, Point v)
        {
            if (_mouseAction == MouseAction.BAND && _layoutSource != null)
            {
                foreach (LayoutObject obj in _layoutSource.GridObjects)
                {
                    // Objects the band only partly covers are picked up too; AddToSelectedObjects
                    // still skips objects that are not selectable.
                    if (obj.DragSelectable && _band.IntersectsWith(obj.Boundary))
                    {
                        _layoutSource.AddToSelectedObjects(obj);
                    }
                }
            }
            if (_layoutSource != null)
            {
                // Reset for every action, including presses that never moved anything.
                _layoutSource.DragObjectsMode = false;
            }
            // Selection changes, bands and presses without motion do not mark the session as
            // modified.
            bool changed = _moved && (_mouseAction == MouseAction.MOVE || _mouseAction == MouseAction.RESIZE);
            _mouseAction = MouseAction.NONE;
            _moved = false;
            if (changed)
            {
                LayoutContentModified();
            }
            Invalidate();
        }

        /// <summary>
        /// Right click: the object under the point handles it; on empty space the control's own
        /// menu opens.
        /// </summary>
        protected virtual void OnLayoutRightClick(MouseEventArgs e, Point v)
        {
            LayoutObject obj = (_layoutSource == null) ? null : _layoutSource.GetObjectAt(v);
            if (obj != null)
            {
                // The object gets the original event, in client coordinates.
                obj.OnMouseClick(this, e);
                Invalidate();
                return;
            }
            ContextMenuStrip menu = GetEmptyAreaContextMenu(v);
            // The menu is empty when there is no grid and the view is not full screen; nothing is
            // shown then.
            if (menu.Items.Count > 0)
            {
                menu.Show(this, e.Location);
            }
        }

        /// <summary>
        /// Menu for empty space: add a tile there, or leave full screen.
        /// </summary>
        protected virtual ContextMenuStrip GetEmptyAreaContextMenu(Point v)
        {
            // A new menu is built for each right click; Add Display is inserted ahead of the
            // full-screen item.
            ContextMenuStrip menu = GetFullScreenContextMenu();
            if (_layoutSource != null)
            {
                ToolStripMenuItem add = new ToolStripMenuItem("&Add Display");
                AddDisplayMenuItem(add, "&No Display (Text Only)", LayoutObjectType.UMD_NONE, v);
                AddDisplayMenuItem(add, "&Single Section", LayoutObjectType.UMD_SINGLE, v);
                AddDisplayMenuItem(add, "&Triple 4x3", LayoutObjectType.UMD_TRIPLE_4x3, v);
                AddDisplayMenuItem(add, "&Quad 16x9", LayoutObjectType.UMD_QUAD_16x9, v);
                menu.Items.Insert(0, add);
            }
            return menu;
        }

        private void AddDisplayMenuItem(ToolStripMenuItem parent, string text, LayoutObjectType type, Point v)
        {
            // The handler keeps the type and the clicked point, so the tile appears where the menu
            // was opened.
            parent.DropDownItems.Add(text).Click += (s, a) => AddDisplayObject(type, v);
        }

        protected ContextMenuStrip GetFullScreenContextMenu()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            if (_fullScreenLayout)
            {
                menu.Items.Add("E&xit Full Screen").Click += (s, a) => FullScreenLayout = false;
            }
            return menu;
        }
        #endregion

        #region Layout objects
        /// <summary>
        /// Clears the selection of the layout shown.
        /// </summary>
        public virtual void UnselectAll()
        {
            if (_layoutSource != null)
            {
                _layoutSource.UnselectAll();
            }
        }

        /// <summary>
        /// Adds a new tile of the type with its corner at the layout point (snapped to the grid).
        /// </summary>
        public LayoutObject AddDisplayObject(LayoutObjectType type, Point v)
        {
            if (_layoutSource == null)
            {
                return null;
            }
            // The corner is snapped and kept at 0 or more. The constructor sets the position, so
            // AddLayoutObject is passed no location and leaves it as it is.
            LayoutObject obj = CreateDisplayObject(type, new Point(Math.Max(0, Snap(v.X)), Math.Max(0, Snap(v.Y))), false);
            _layoutSource.AddLayoutObject(obj, null);
            // The new tile becomes the only selected object.
            _layoutSource.SelectObject(obj);
            LayoutContentModified();
            return obj;
        }

        /// <summary>
        /// A new tile of the type with its corner at the point and its text above or below the
        /// monitors; types without a tile of their own get a single-section strip.
        /// </summary>
        public static LayoutObject CreateDisplayObject(LayoutObjectType type, Point p, bool textIsBelow)
        {
            // UMD_SINGLE, UMD_SINGLE_4x3, UMD_DUAL_4x3, UMD_VXV16_4x3 and REMOTE_CONTROL_PANEL all
            // take the default branch, where textIsBelow is not passed on; the quad tile does not
            // get it either.
            switch (type)
            {
                case LayoutObjectType.UMD_NONE:
                    return new NoDisplay(p, textIsBelow);
                case LayoutObjectType.UMD_TRIPLE_4x3:
                    return new Triple4x3Display(p, textIsBelow);
                case LayoutObjectType.UMD_QUAD_16x9:
                    return new Quad16x9Object(p);
                default:
                    return new DisplayObject(p);
            }
        }
        #endregion

        #region Drag and drop
        /// <summary>
        /// The tree nodes being dragged, as a DragDropObject: each node's object (its Tag, or
        /// looked up by its name) with its drag type. Null when nothing usable is dragged. The
        /// result is kept for the rest of the drag.
        /// </summary>
        protected DragDropObject GetDragDropObject(IDataObject data)
        {
            // Compared by reference: the same data object arrives with every event of one drag.
            if (data == _dragData)
            {
                return _dragObject;
            }
            _dragData = data;
            // Can be null; that null is cached as well, so the drag is refused until a new data
            // object arrives.
            _dragObject = DragDropObject.FromTreeNodes(data);
            return _dragObject;
        }

        protected static bool HasDragType(DragDropObject dd, params DragDropObjectType[] types)
        {
            // True when any dragged reference has any of the given types.
            foreach (TargetReferenceObject r in dd.Reference)
            {
                if (Array.IndexOf(types, r.type) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            UpdateDragEffect(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            UpdateDragEffect(e);
        }

        private void UpdateDragEffect(DragEventArgs e)
        {
            DragDropObject dd = GetDragDropObject(e.Data);
            // Drag events carry screen coordinates.
            Point client = PointToClient(new Point(e.X, e.Y));
            bool accepted = (dd != null) && OnLayoutDragOver(client, GetVirtualMouseLocation(client.X, client.Y), dd);
            // Only Copy or None is ever offered.
            e.Effect = accepted ? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            // Cleared so the next drag converts its data again; the hook lets derived editors
            // remove drag highlights.
            _dragData = null;
            _dragObject = null;
            OnLayoutDragLeave();
            Invalidate();
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            // Uses the cached conversion, then clears the cache before the drop is handled.
            DragDropObject dd = GetDragDropObject(e.Data);
            _dragData = null;
            _dragObject = null;
            if (dd == null)
            {
                return;
            }
            Point client = PointToClient(new Point(e.X, e.Y));
            // The session is marked as modified only when the hook reports a change.
            if (OnLayoutDragDrop(client, GetVirtualMouseLocation(client.X, client.Y), dd))
            {
                LayoutContentModified();
            }
            Invalidate();
        }

        /// <summary>
        /// Whether a drop at the point would be taken; the monitor wall takes UMDs.
        /// </summary>
        protected virtual bool OnLayoutDragOver(Point client, Point v, DragDropObject dd)
        {
            return (_layoutSource != null) && HasDragType(dd, DragDropObjectType.DISPLAY_UNIT);
        }

        protected virtual void OnLayoutDragLeave()
        {
        }

        /// <summary>
        /// A UMD dropped on a tile becomes its reference; dropped on empty space, each UMD gets a
        /// new triple 4x3 tile, stacked downwards. Returns true when the layout changed.
        /// </summary>
        protected virtual bool OnLayoutDragDrop(Point client, Point v, DragDropObject dd)
        {
            if (_layoutSource == null)
            {
                return false;
            }
            LayoutObject target = _layoutSource.GetObjectAt(v);
            object updateObject = null;
            if (target != null)
            {
                // A drop on a tile goes to the tile, in client coordinates; its result decides
                // whether the layout counts as changed.
                return target.OnDragDrop(this, client.X, client.Y, dd, ref updateObject);
            }
            bool added = false;
            Point p = new Point(Math.Max(0, Snap(v.X)), Math.Max(0, Snap(v.Y)));
            foreach (TargetReferenceObject r in dd.Reference)
            {
                // References that are not UMDs are skipped; if there are none, nothing is added
                // and false is returned.
                if (r.type == DragDropObjectType.DISPLAY_UNIT)
                {
                    LayoutObject obj = CreateDisplayObject(LayoutObjectType.UMD_TRIPLE_4x3, p, false);
                    obj.ReferencedObject = r.reference;
                    _layoutSource.AddLayoutObject(obj, null);
                    // The next tile starts one cell below the previous one. Example: Top 30 and
                    // Height 120 give 165, which stays on the grid while top and height are
                    // multiples of 15.
                    p.Y = obj.Top + obj.Height + GRID_SIZE;
                    added = true;
                }
            }
            return added;
        }
        #endregion
    }
}
