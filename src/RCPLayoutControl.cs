/*
 * Edits one RCP layout on a monitor-wall canvas, adding button-level work on top of the base panel
 * handling. A mouse press chooses between a reorder click, base handling, button selection with a
 * possible drag, or a band selection. _subComponentPanel carries the chosen panel through mouse
 * move to mouse up, where a button drag is carried out. During drag-and-drop, each drag-over
 * clears the highlight state and lets the hovered panel, which is given this control, update it;
 * the drop then reads MouseOverSelection and MouseOverGroup to pick its target. Reorder mode hands
 * out pending order indices click by click and commits them once every group member on this layout
 * has been clicked.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Editor for an RCP layout: panels are moved like monitor wall tiles, and their buttons are
    /// selected (click, Ctrl+click, band), dragged to other slots or panels, given LED expressions,
    /// groups and parameters by drops from the trees, and put in order within their group.
    /// </summary>
    public class RCPLayoutControl : MonitorWallControl
    {
        #region Fields
        /// <summary>
        /// Set from outside through SetCurrentRCPLayout; AddRCPPanels trusts it only when its
        /// Layout is the one being shown, and otherwise searches Tables.RCPLayoutList.
        /// </summary>
        private RCPLayout _currentLayout;
        private bool _reOrderGroupFlag;
        /// <summary>
        /// The next pending order index a reorder click hands out; it counts up from 0 within one
        /// reorder run.
        /// </summary>
        private int _reOrderNext;
        /// <summary>
        /// The panel whose buttons are being dragged or band-selected, or null.
        /// </summary>
        private RCPPanelObject _subComponentPanel;
        /// <summary>
        /// The slot last given the mouse-over highlight, kept so SetHoverOverlay can skip the
        /// clear-and-repaint when the pointer stays on the same slot.
        /// </summary>
        private RCPButtonOverlay _hoverOverlay;
        #endregion

        #region Properties
        /// <summary>
        /// While true, clicks on the buttons of ReOrderGroup give them their new order, one after
        /// the other; Escape or a right click cancels.
        /// </summary>
        public bool ReOrderGroupFlag
        {
            get { return _reOrderGroupFlag; }
            set
            {
                _reOrderGroupFlag = value;
                // Resetting here means both starting and cancelling a reorder begin the numbering
                // again at 0.
                _reOrderNext = 0;
            }
        }

        /// <summary>
        /// The group being reordered; reorder clicks on buttons of any other group are ignored, and
        /// EndReorder sets it back to null.
        /// </summary>
        public RCPButtonGroup ReOrderGroup { get; set; }

        /// <summary>
        /// True while a drag hovers over a selected button.
        /// </summary>
        public bool MouseOverSelection { get; set; }

        /// <summary>
        /// The group of the unselected button a drag hovers over, or null.
        /// </summary>
        public RCPButtonGroup MouseOverGroup { get; set; }

        public void SetCurrentRCPLayout(RCPLayout layout)
        {
            _currentLayout = layout;
        }

        public RCPLayout GetCurrentRCPLayout()
        {
            return _currentLayout;
        }

        /// <summary>
        /// Builds a new list on every read from the grid's RCPPanelObject entries, and returns an
        /// empty list when there is no LayoutSource, so loops read it once rather than per item.
        /// </summary>
        private List<RCPPanelObject> Panels
        {
            get
            {
                List<RCPPanelObject> panels = new List<RCPPanelObject>();
                if (LayoutSource != null)
                {
                    foreach (LayoutObject o in LayoutSource.GridObjects)
                    {
                        if (o is RCPPanelObject)
                        {
                            panels.Add((RCPPanelObject)o);
                        }
                    }
                }
                return panels;
            }
        }

        /// <summary>
        /// Gives null when there is no source or when the object under v is not an RCP panel.
        /// </summary>
        private RCPPanelObject GetPanelAt(Point v)
        {
            return (LayoutSource == null) ? null : LayoutSource.GetObjectAt(v) as RCPPanelObject;
        }
        #endregion

        #region Selection and assignment
        /// <summary>
        /// Clears the panel selection and every panel's button selection.
        /// </summary>
        public override void UnselectAll()
        {
            base.UnselectAll();
            foreach (RCPPanelObject panel in Panels)
            {
                panel.UnselectButtons();
            }
        }

        /// <summary>
        /// Unassigns the buttons of every selected slot on the layout.
        /// </summary>
        public void UnassignSelectedButtons()
        {
            foreach (RCPPanelObject panel in Panels)
            {
                // Loops over a copy, so the loop does not rely on the panel's selection staying
                // unchanged while buttons are unassigned.
                foreach (RCPButtonOverlay overlay in new List<RCPButtonOverlay>(panel.SelectedButtons()))
                {
                    // Selected empty slots have no button and are skipped.
                    if (overlay.RCPButton != null)
                    {
                        panel.UnassignRCPButton(overlay.RCPButton);
                    }
                }
            }
            Invalidate();
        }

        /// <summary>
        /// Selected slots of all panels, panel by panel in layout order, slots in index order.
        /// </summary>
        private List<RCPButtonOverlay> GetSelectedOverlays()
        {
            List<RCPButtonOverlay> selected = new List<RCPButtonOverlay>();
            foreach (RCPPanelObject panel in Panels)
            {
                foreach (RCPButtonOverlay overlay in panel.GetButtonOverlays())
                {
                    if (overlay.Selected)
                    {
                        selected.Add(overlay);
                    }
                }
            }
            return selected;
        }

        /// <summary>
        /// Adds every dropped object to the button's LED expression; an empty slot (null button)
        /// has nothing to add to.
        /// </summary>
        public void AssignAllObjectsToSingleButton(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
        {
            if (assignmentButton == null)
            {
                MessageBox.Show("No button has been defined at that position.", "Object Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The work is handed to the button's own panel, which can be any panel on the layout.
            assignmentButton.Panel.AssignAllObjectsToSingleButton(referencedObjects, assignmentButton);
            Invalidate();
        }

        /// <summary>
        /// Adds every dropped object to each assigned button of the selection.
        /// </summary>
        public void AssignAllObjectsToEachButtonInSelection(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
        {
            // Every assigned selected button on every panel gets the whole list of dropped
            // objects; selected empty slots are skipped.
            foreach (RCPButtonOverlay overlay in GetSelectedOverlays())
            {
                if (overlay.RCPButton != null)
                {
                    overlay.RCPButton.Panel.AssignAllObjectsToSingleButton(referencedObjects, overlay.RCPButton);
                }
            }
            Invalidate();
        }

        /// <summary>
        /// Gives the n-th dropped object to the n-th selected slot; an empty slot gets a button
        /// with the object's default LED expression.
        /// </summary>
        public void AssignSingleObjectToEachButtonInSelection(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
        {
            List<RCPButtonOverlay> selected = GetSelectedOverlays();
            // Pairs objects and slots by position and stops at the shorter list: 3 objects on 5
            // selected slots fill the first 3 slots (panel order, then slot index) and leave 2
            // unchanged; 5 objects on 2 slots use only the first 2 objects.
            for (int i = 0; (i < referencedObjects.Count) && (i < selected.Count); i++)
            {
                // The slot may be empty and so have no RCPButton.Panel, which is why the panel is
                // found by searching the overlays.
                RCPPanelObject panel = LayoutPanelOf(selected[i]);
                if (panel != null)
                {
                    panel.AssignSingleObjectToButton(new List<TargetReferenceObject> { referencedObjects[i] }, selected[i]);
                }
            }
            Invalidate();
        }

        private RCPPanelObject LayoutPanelOf(RCPButtonOverlay overlay)
        {
            foreach (RCPPanelObject panel in Panels)
            {
                // Matches by reference against the panel's overlay array.
                if (System.Array.IndexOf(panel.GetButtonOverlays(), overlay) >= 0)
                {
                    return panel;
                }
            }
            return null;
        }

        public void RemoveRCPPanelFromLayout(RCPPanelObject panel)
        {
            // A panel nested in a sub-grid is removed from that grid; otherwise it comes off the
            // top-level source.
            LayoutGrid grid = (panel.ParentGrid != null) ? panel.ParentGrid : LayoutSource;
            grid.RemoveLayoutObject(panel);
            // Tree view, scroll extent and drawing are refreshed because the panel set has
            // changed.
            frmTallySystem.mainFormControl.UpdateTreeListRCPLayouts();
            UpdateTotalControlSize();
            Invalidate();
        }
        #endregion

        #region Reordering
        /// <summary>
        /// A group can span panels on other layouts; only members on panels whose wall shows this
        /// LayoutSource count, so the reorder can finish from clicks on this layout alone.
        /// </summary>
        private List<RCPButton> GetReorderMembers()
        {
            List<RCPButton> members = new List<RCPButton>();
            foreach (RCPButton b in ReOrderGroup.GetAssignedButtons())
            {
                if (b.Panel.RCPLayoutWall != null && b.Panel.RCPLayoutWall.Layout == LayoutSource)
                {
                    members.Add(b);
                }
            }
            return members;
        }

        /// <summary>
        /// The clicked button of the group takes the next place; when every button on the layout
        /// has one, the order is committed.
        /// </summary>
        private void ReorderClick(Point v)
        {
            RCPPanelObject panel = GetPanelAt(v);
            RCPButtonOverlay overlay = (panel == null) ? null : panel.GetRCPButtonOverlay(v);
            // Clicks off a slot, on an empty slot, or on a button of another group do nothing, and
            // the mode stays on.
            if (ReOrderGroup == null || overlay == null || overlay.RCPButton == null || overlay.RCPButton.Group != ReOrderGroup)
            {
                return;
            }
            RCPButton button = overlay.RCPButton;
            // A button whose pending index is below _reOrderNext was already placed in this run,
            // so clicking it again is ignored.
            if (button.PhysicalPendingOrderIndex < _reOrderNext)
            {
                return;
            }
            List<RCPButton> members = GetReorderMembers();
            // Swapping with whichever member holds the next index keeps the set of pending indices
            // the same. With A=0, B=1, C=2, clicking C makes C=0 and A=2; clicking A then makes
            // A=1 and B=2; clicking B leaves B=2, and the count reaches 3, which commits.
            RCPButton holder = members.Find(m => m.PhysicalPendingOrderIndex == _reOrderNext);
            if (holder != null)
            {
                holder.SetPendingOrderIndex(button.PhysicalPendingOrderIndex);
            }
            button.SetPendingOrderIndex(_reOrderNext++);
            // Reaching the member count means every member on this layout has received its place.
            if (_reOrderNext >= members.Count)
            {
                CommitReorder(members);
            }
            Invalidate();
        }

        /// <summary>
        /// The buttons keep the set of order indices they had between them, now handed out in the
        /// clicked order, so members on other layouts keep theirs.
        /// </summary>
        private void CommitReorder(List<RCPButton> members)
        {
            // Collects the committed indices the members hold now; sorted, they are handed out by
            // pending index, so slots[p] needs each pending index p to be below members.Count.
            List<int> slots = new List<int>();
            foreach (RCPButton m in members)
            {
                slots.Add(m.PhysicalOrderIndex);
            }
            slots.Sort();
            foreach (RCPButton m in members)
            {
                // Example: members hold 4, 7 and 9, and the clicks gave C=0, A=1, B=2; then C gets
                // 4, A gets 7 and B gets 9, and indices held by members on other layouts are not
                // touched.
                m.SetOrderIndex(slots[m.PhysicalPendingOrderIndex]);
            }
            EndReorder();
            // Marks the session as modified so the new order is treated as an unsaved change.
            frmTallySystem.SetModifiedSession(true, false);
        }

        private void EndReorder()
        {
            // Going through the property also resets _reOrderNext; the Invalidate removes the
            // on-screen prompt.
            ReOrderGroupFlag = false;
            ReOrderGroup = null;
            Invalidate();
        }
        #endregion

        #region Painting
        protected override void PaintContent(Graphics g)
        {
            base.PaintContent(g);
            // The band exists only during a band selection. Its points are in layout coordinates,
            // so the pan offset is applied first and reset afterwards, so that later drawing is
            // not shifted.
            if (_subComponentPanel != null && _subComponentPanel.DragSelectSubComponents)
            {
                g.TranslateTransform(PanOffset.X, PanOffset.Y);
                using (Pen bandPen = new Pen(Color.White))
                {
                    bandPen.DashStyle = DashStyle.Dot;
                    g.DrawRectangle(bandPen, RectangleFromPoints(_subComponentPanel.StartDragSelectSubComponentPos, _subComponentPanel.EndDragSelectSubComponentPos));
                }
                g.ResetTransform();
            }
            // Drawn after the transform reset, so the prompt stays in the top-left corner of the
            // control whatever the pan.
            if (_reOrderGroupFlag && ReOrderGroup != null)
            {
                g.DrawString("Click the buttons of group '" + ReOrderGroup.Name + "' in their new order (Esc cancels)",
                    Font, Brushes.White, 8, 8);
            }
        }
        #endregion

        #region Mouse and keys
        protected override void OnLayoutMouseDown(MouseEventArgs e, Point v)
        {
            // In reorder mode every press is a reorder click; no selection or panel move starts.
            if (_reOrderGroupFlag)
            {
                ReorderClick(v);
                return;
            }
            RCPPanelObject panel = GetPanelAt(v);
            // A press outside the panel's button area goes to the base class, which moves and
            // selects whole panels.
            if (panel == null || !panel.SelectedSubComponents(v))
            {
                base.OnLayoutMouseDown(e, v);
                return;
            }
            bool ctrl = (ModifierKeys & Keys.Control) == Keys.Control;
            RCPButtonOverlay overlay = panel.GetRCPButtonOverlay(v);
            // A plain press on an unselected slot, or on the button area outside any slot, clears
            // everything first; a plain press on an already selected slot keeps the selection so
            // several buttons can be dragged together.
            if (!ctrl && (overlay == null || !overlay.Selected))
            {
                UnselectAll();
            }
            // The panel itself becomes the selected layout object as well.
            LayoutSource.SelectObject(panel);
            _subComponentPanel = panel;
            if (overlay != null)
            {
                if (ctrl)
                {
                    panel.FlipSelectionOnButton(v);
                }
                else
                {
                    panel.SelectButton(overlay);
                }
                // A drag is armed only if the slot ends up selected and holds a button, so a
                // Ctrl+click that deselects a slot, or a click on an empty slot, never starts a
                // move.
                if (overlay.Selected && overlay.RCPButton != null)
                {
                    panel.DragMoveSubComponents = true;
                    panel.MoveFromOverlay = overlay;
                    panel.MoveToPanel = null;
                    panel.MoveToOverlay = null;
                    panel.MoveMouseLocation = v;
                }
            }
            else
            {
                // Start and end are the same point, so the band starts with zero size and grows in
                // OnLayoutMouseMove.
                panel.DragSelectSubComponents = true;
                panel.StartDragSelectSubComponentPos = v;
                panel.EndDragSelectSubComponentPos = v;
            }
            Invalidate();
        }

        protected override void OnLayoutMouseMove(MouseEventArgs e, Point v)
        {
            RCPPanelObject source = _subComponentPanel;
            // While the left button is held after a press that armed a drag or band, the move is
            // handled here and the base class does not see it.
            if (source != null && e.Button == MouseButtons.Left)
            {
                if (source.DragMoveSubComponents)
                {
                    RCPPanelObject dest = GetPanelAt(v);
                    source.MoveToPanel = dest;
                    // The target can be a slot on another panel; it is null outside panels or
                    // slots, and a release there moves nothing.
                    source.MoveToOverlay = (dest == null) ? null : dest.GetRCPButtonOverlay(v);
                    source.MoveMouseLocation = v;
                    SetHoverOverlay(source.MoveToOverlay);
                }
                else if (source.DragSelectSubComponents)
                {
                    bool ctrl = (ModifierKeys & Keys.Control) == Keys.Control;
                    source.EndDragSelectSubComponentPos = v;
                    // The band is rebuilt from the press point on every move, and only the slots
                    // of the panel where the press began are tested.
                    Rectangle band = RectangleFromPoints(source.StartDragSelectSubComponentPos, v);
                    foreach (RCPButtonOverlay overlay in source.GetButtonOverlays())
                    {
                        if (band.IntersectsWith(overlay.Boundary))
                        {
                            source.SelectButton(overlay);
                        }
                        else if (!ctrl)
                        {
                            source.UnselectButton(overlay);
                        }
                    }
                    Invalidate();
                }
                return;
            }
            // Hover highlighting only runs when no mouse button is held; the base class still
            // receives the move.
            if (e.Button == MouseButtons.None)
            {
                RCPPanelObject panel = GetPanelAt(v);
                SetHoverOverlay((panel == null) ? null : panel.GetRCPButtonOverlay(v));
            }
            base.OnLayoutMouseMove(e, v);
        }

        private void SetHoverOverlay(RCPButtonOverlay overlay)
        {
            if (overlay == _hoverOverlay)
            {
                return;
            }
            foreach (RCPPanelObject panel in Panels)
            {
                panel.UnhighlightMouseOverButtons();
            }
            if (overlay != null)
            {
                overlay.MouseOverHighlightButton();
            }
            _hoverOverlay = overlay;
            Invalidate();
        }

        /// <summary>
        /// Ends a button drag: the selected buttons move so the dragged one lands on the slot
        /// under the pointer, on this or another panel.
        /// </summary>
        protected override void OnLayoutMouseUp(MouseEventArgs e, Point v)
        {
            RCPPanelObject source = _subComponentPanel;
            if (source == null)
            {
                base.OnLayoutMouseUp(e, v);
                return;
            }
            // Cleared before anything else, so later mouse moves no longer take the drag branch.
            _subComponentPanel = null;
            // A move happens only when the release lands on a slot other than the starting one;
            // every other release just ends the drag, and the flags below are reset in all cases.
            if (source.DragMoveSubComponents && source.MoveToPanel != null && source.MoveToOverlay != null
                && source.MoveToOverlay != source.MoveFromOverlay)
            {
                source.MoveButtonPosition(this, source.MoveFromOverlay, source.MoveToPanel, source.MoveToOverlay);
            }
            source.DragMoveSubComponents = false;
            source.DragSelectSubComponents = false;
            source.MoveToPanel = null;
            source.MoveToOverlay = null;
            source.MoveFromOverlay = null;
            Invalidate();
        }

        protected override void OnLayoutRightClick(MouseEventArgs e, Point v)
        {
            // In reorder mode a right click cancels the reorder and opens no context menu.
            if (_reOrderGroupFlag)
            {
                EndReorder();
                return;
            }
            base.OnLayoutRightClick(e, v);
        }

        protected override ContextMenuStrip GetEmptyAreaContextMenu(Point v)
        {
            // Empty space offers the full-screen context menu.
            return GetFullScreenContextMenu();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape is taken here only in reorder mode; otherwise the base class handles it.
            if (e.KeyCode == Keys.Escape && _reOrderGroupFlag)
            {
                EndReorder();
                return;
            }
            base.OnKeyDown(e);
        }
        #endregion

        #region Drag and drop
        /// <summary>
        /// Resets both kinds of button highlight on every panel and the two drag-state properties
        /// the drop depends on.
        /// </summary>
        private void ClearDragHighlights()
        {
            foreach (RCPPanelObject panel in Panels)
            {
                panel.UnhighlightMouseOverButtons();
                panel.UnhighlightAssignedGroupButtons();
            }
            MouseOverSelection = false;
            MouseOverGroup = null;
        }

        /// <summary>
        /// Over a panel the panel tracks the slot, selection or group under the pointer; over
        /// empty space only an RCP device (a new panel) is taken.
        /// </summary>
        protected override bool OnLayoutDragOver(Point client, Point v, DragDropObject dd)
        {
            // Drops are refused while no layout is shown or while a reorder is running.
            if (LayoutSource == null || _reOrderGroupFlag)
            {
                return false;
            }
            // Cleared on every drag-over, so MouseOverSelection and MouseOverGroup only ever
            // describe the current pointer position.
            ClearDragHighlights();
            RCPPanelObject panel = GetPanelAt(v);
            bool accepted;
            if (panel != null)
            {
                panel.OnDragOver(this, v.X, v.Y, dd);
                // Members of the hovered group are highlighted on every panel, not just the one
                // under the pointer.
                if (MouseOverGroup != null)
                {
                    foreach (RCPPanelObject p in Panels)
                    {
                        p.HighlightAssignedGroupButtons(MouseOverGroup);
                    }
                }
                // Over a panel, a drop is accepted only on a slot; over empty space, only when an
                // RCP device is among the dragged items.
                accepted = panel.GetRCPButtonOverlay(v) != null;
            }
            else
            {
                accepted = HasDragType(dd, DragDropObjectType.RCP_DEVICE);
            }
            Invalidate();
            return accepted;
        }

        protected override void OnLayoutDragLeave()
        {
            ClearDragHighlights();
        }

        /// <summary>
        /// LED expressions and groups dropped on a selected button go to every selected button;
        /// other objects dropped on a selection or on a grouped button open the panel's choice
        /// menu; anything else goes to the button under the pointer. RCP devices dropped on empty
        /// space become new panels.
        /// </summary>
        protected override bool OnLayoutDragDrop(Point client, Point v, DragDropObject dd)
        {
            bool changed = false;
            object updateObject = null;
            RCPPanelObject panel = GetPanelAt(v);
            // The first dragged item alone decides which branch handles the drop.
            DragDropObjectType type = dd.Reference[0].type;
            bool styleOrGroup = (type == DragDropObjectType.LED_EXPRESSION) || (type == DragDropObjectType.RCP_BUTTON_GROUP);
            if (panel != null)
            {
                // LED expressions and groups dropped on a selection reach every panel that has
                // selected buttons, not only the panel under the pointer.
                if (MouseOverSelection && styleOrGroup)
                {
                    foreach (RCPPanelObject p in Panels)
                    {
                        if (p.SelectedCount > 0)
                        {
                            changed |= p.OnDragDropToSelectedObjects(this, client.X, client.Y, dd, ref updateObject);
                        }
                    }
                }
                else if (MouseOverSelection)
                {
                    changed = panel.OnDragDropToSelectedObjects(this, client.X, client.Y, dd, ref updateObject);
                }
                else if (MouseOverGroup != null && !styleOrGroup)
                {
                    // The group branch is for other object types only; LED expressions and groups
                    // dropped on a grouped button fall through to that button.
                    changed = panel.OnDragDropToGroupedObjects(this, client.X, client.Y, dd, ref updateObject);
                }
                else
                {
                    changed = panel.OnDragDrop(this, client.X, client.Y, dd, ref updateObject);
                }
            }
            else
            {
                changed = AddRCPPanels(dd, v);
            }
            ClearDragHighlights();
            return changed;
        }

        /// <summary>
        /// Places a panel for each dropped RCP device that is on no layout yet, stacked downwards
        /// from the drop point.
        /// </summary>
        private bool AddRCPPanels(DragDropObject dd, Point v)
        {
            // A stale current layout is replaced by a search of all RCP layouts for the one on
            // display; if several match, the last one wins.
            RCPLayout layout = _currentLayout;
            if (layout == null || layout.Layout != LayoutSource)
            {
                layout = null;
                foreach (RCPLayout l in Tables.RCPLayoutList)
                {
                    if (l.Layout == LayoutSource)
                    {
                        layout = l;
                    }
                }
            }
            if (layout == null)
            {
                return false;
            }
            bool added = false;
            // The drop point becomes grid units, clamped at 0; if GRID_SIZE were 10, the point
            // (35, -25) would give 3 and 0.
            int xUnits = System.Math.Max(0, v.X / GRID_SIZE);
            int yUnits = System.Math.Max(0, v.Y / GRID_SIZE);
            foreach (TargetReferenceObject r in dd.Reference)
            {
                RCPDevice device = r.reference as RCPDevice;
                // Dragged items that are not RCP devices are skipped.
                if (r.type != DragDropObjectType.RCP_DEVICE || device == null)
                {
                    continue;
                }
                RCPLayout placed = null;
                // Every layout is searched, so a device can have a panel on at most one layout; a
                // device already placed only gets a message.
                foreach (RCPLayout l in Tables.RCPLayoutList)
                {
                    if (l.GetRCPPanelObject(device) != null)
                    {
                        placed = l;
                    }
                }
                if (placed != null)
                {
                    MessageBox.Show("Panel '" + device.Name + "' is already placed on RCP layout '" + placed.Name + "'.", "Add Panel",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    continue;
                }
                // The ID is worked out again for each device after the previous panel was added,
                // so one higher than the largest ID on any layout.
                CameraDelegationPanel newPanel = new CameraDelegationPanel(this, layout, device, RCPLayout.GetLargestPanelID() + 1, xUnits, yUnits);
                layout.Layout.AddLayoutObject(newPanel, null);
                // The next panel starts one grid unit below this one's bottom edge: with Top 40,
                // Height 60 and GRID_SIZE 10, it becomes 100 / 10 + 1 = 11.
                yUnits = (newPanel.Top + newPanel.Height) / GRID_SIZE + 1;
                added = true;
            }
            if (added)
            {
                // The tree is refreshed only when at least one panel was added.
                frmTallySystem.mainFormControl.UpdateTreeListRCPLayouts();
            }
            return added;
        }
        #endregion
    }
}
