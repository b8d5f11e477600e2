/*
 * Draws one 45×45 button cell of an RCP panel widget and serves its right-click menu. Painting
 * stacks several layers: a fill for assigned or unassigned, group reorder colouring, hover,
 * selection and group highlights. It then draws the 1-based button number, the LED's secondary
 * description, or the pending order index while a group is being reordered. The flags it reads are
 * set from outside through AssignButton, Selected, SelectedGroup and the mouse-over methods, and
 * from the panel's layout control. The menu handlers act on the assigned RCPButton, its group and
 * the selection state held by that layout control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication {
    public class RCPButtonOverlay : ObjectOverlay {
        public const int BUTTON_HEIGHT = 45;
        public const int BUTTON_WIDTH = 45;
        /// <summary>
        /// Its position is refreshed from the overlay location on every Paint; the constructor's x
        /// and y only hold until then.
        /// </summary>
        private Rectangle drawingRect = new Rectangle();
        /// <summary>
        /// Stays empty until the first Paint, so hit tests before that return false.
        /// </summary>
        private Rectangle addToGroupIcon = new Rectangle();
        /// <summary>
        /// Set only through AssignButton and UnassignButton; it chooses the fill and number colour,
        /// while _rcpButton gates text and menu items.
        /// </summary>
        private bool buttonAssigned = false;
        private bool mouseOverButton = false;
        private Font buttonNumberFont = new Font("Arial", 9, FontStyle.Bold);
        private Font buttonTextFont = new Font("Arial", 8, FontStyle.Bold);
        private string _text = "";
        private bool _selected = false;
        private bool _selectedGroup = false;
        private bool _selectedAddToGroupIcon = false;
        /// <summary>
        /// Zero-based slot on the panel; every label shows _index + 1.
        /// </summary>
        private int _index = -1;
        private RCPPanelObject _panel;
        private RCPButton _rcpButton;
        /// <summary>
        /// Centres the pending order index both ways in a single line during group reordering.
        /// </summary>
        private StringFormat verticalCenter = new StringFormat(StringFormat.GenericTypographic);
        private Point origin = new Point(0, 0);

        public RCPButtonOverlay(RCPPanelObject panel, int x, int y, int idx) {
            _index = idx;
            _panel = panel;
            drawingRect.Width = BUTTON_WIDTH;
            drawingRect.Height = BUTTON_HEIGHT;
            drawingRect.X = x;
            drawingRect.Y = y;
            verticalCenter.LineAlignment = StringAlignment.Center;
            verticalCenter.Alignment = StringAlignment.Center;
            verticalCenter.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
        }

        private void SetDisplayAreas() {
            drawingRect.X = _location.X;
            drawingRect.Y = _location.Y;
        }

        public override void Paint(Graphics g) {
            SetDisplayAreas();
            // Runs after SetDisplayAreas so the 15×15 add-to-group hit area follows the cell's
            // current top-left corner.
            addToGroupIcon = new Rectangle(drawingRect.X, drawingRect.Y, 15, 15);
            PaintOverlay(g, drawingRect);
        }

        /// <summary>
        /// Each later fill is painted over the earlier ones, so the order of the blocks below sets
        /// which highlight shows on top.
        /// </summary>
        public void PaintOverlay(Graphics g, Rectangle paintArea) {
            bool reorderButtonsFlag = _panel.rcpLayoutControl.ReOrderGroupFlag;
            SolidBrush transWhite = new SolidBrush(Color.FromArgb(200, Color.LightSlateGray));
            SolidBrush gray2 = new SolidBrush(Color.FromArgb(90, 90, 90));
            SolidBrush buttonDark = new SolidBrush(Color.FromArgb(30, 30, 30));
            SolidBrush buttonLight = new SolidBrush(Color.Ivory);
            SolidBrush buttonErrorRed = new SolidBrush(Color.Red);
            // For a 45 px cell this is 45 / 2 − 4 = 18 px tall, since the division is on integers.
            Rectangle topHalf = new Rectangle(paintArea.X, paintArea.Y, paintArea.Width, paintArea.Height / 2 - 4);
            Rectangle inner = new Rectangle(paintArea.X, paintArea.Y, paintArea.Width, paintArea.Height);
            // The 45×45 area shrinks to a 39×39 frame starting 3 px in on each side.
            inner.Inflate(-3, -3);
            Brush b;
            Brush top;
            Brush bottom;
            Brush g2;
            Brush blu;
            b = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(paintArea.X, paintArea.Y, paintArea.Width, paintArea.Height), Color.FromArgb(150, Color.MediumAquamarine), Color.FromArgb(30, Color.Gainsboro),
                System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            top = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(paintArea.X, paintArea.Y, paintArea.Width, paintArea.Height), Color.FromArgb(200, Color.LemonChiffon), Color.FromArgb(60, Color.Gainsboro),
                System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            bottom = new System.Drawing.Drawing2D.LinearGradientBrush(topHalf, Color.FromArgb(40, Color.DimGray), Color.FromArgb(30, Color.Gainsboro),
                System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            g2 = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(paintArea.X, paintArea.Y, paintArea.Width, paintArea.Height), Color.FromArgb(110, Color.CornflowerBlue), Color.FromArgb(110, Color.Gainsboro),
                System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            blu = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(paintArea.X, paintArea.Y, paintArea.Width, paintArea.Height), Color.FromArgb(80, Color.DodgerBlue), Color.FromArgb(120, Color.White),
                System.Drawing.Drawing2D.LinearGradientMode.Vertical);

            if (buttonAssigned == false) {
                g.FillRectangle(new SolidBrush(Color.FromArgb(60, 60, 68)), paintArea);
            }
            else {
                if (reorderButtonsFlag == false) {
                    g.FillRectangle(new SolidBrush(Color.FromArgb(180, 140, 140, 148)), paintArea);
                }
                else {
                    // In reorder mode, buttons of the group being reordered get a blue wash; all
                    // other assigned buttons are dimmed.
                    if (_rcpButton.Group == _panel.rcpLayoutControl.ReOrderGroup) {
                        g.FillRectangle(new SolidBrush(Color.FromArgb(180, 140, 140, 148)), paintArea);
                        g.FillRectangle(g2, paintArea);
                    }
                    else {
                        g.FillRectangle(new SolidBrush(Color.FromArgb(180, 45, 50, 60)), paintArea);
                    }
                }
            }
    
            g.FillRectangle(bottom, topHalf);
            g.DrawRectangle(new Pen(Color.FromArgb(30, 30, 30)), paintArea);
            // Hover and selection highlights are suppressed while the layout is dragging objects.
            if ((mouseOverButton == true) && (_panel != null) && (!_panel.rcpLayoutControl.LayoutSource.DragObjectsMode)) {
                g.FillRectangle(blu, paintArea);
                Rectangle mouseOverRect = new Rectangle(paintArea.X, paintArea.Y, paintArea.Width, paintArea.Height);
                mouseOverRect.Inflate(-2, -2);
                g.DrawRectangle(new Pen(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal, Color.Transparent, Color.LightGray), 4), mouseOverRect);
            }
            if ((_selected == true) && (_panel != null) && (!_panel.rcpLayoutControl.LayoutSource.DragObjectsMode)) {
                // When the panel drags its sub-components, only cells with a button show the
                // selection fill.
                if (_panel.DragMoveSubComponents) {
                    if (_rcpButton != null) {
                        g.FillRectangle(b, paintArea);
                        g.DrawRectangle(new Pen(Color.FromArgb(80, Color.Ivory), 5), inner);
                    }
                }
                else {
                    g.FillRectangle(b, paintArea);
                    g.DrawRectangle(new Pen(Color.FromArgb(80, Color.Ivory), 5), inner);
                }
            }
            // A mouse-over on the selection takes precedence over a mouse-over on a group; each
            // lightens only the cells that are selected, or marked as group members.
            if (_panel.rcpLayoutControl.MouseOverSelection == true) {
                if ((_panel != null) && (!_panel.rcpLayoutControl.LayoutSource.DragObjectsMode)) {
                    if (Selected) {
                        g.FillRectangle(top, paintArea);
                    }
                }
            }
            else if (_panel.rcpLayoutControl.MouseOverGroup != null) {
                if ((_panel != null) && (!_panel.rcpLayoutControl.LayoutSource.DragObjectsMode)) {
                    if (_selectedGroup) {
                        g.FillRectangle(top, paintArea);
                    }
                }
            }
            if (buttonAssigned == false) {
                g.DrawRectangle(new Pen(Color.FromArgb(60, 130, 130, 130), 3), inner);
            }
            else {
                g.DrawRectangle(new Pen(Color.FromArgb(60, 30, 30, 30), 3), inner);
            }
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            // The number is centred horizontally and placed 3 px above the bottom edge, so "12"
            // measured at 14 px wide in a 45 px cell starts at X + 15.5.
            SizeF sz = g.MeasureString((_index + 1).ToString(), buttonNumberFont);
            if (!reorderButtonsFlag) {
                g.DrawString((_index + 1).ToString(), buttonNumberFont, buttonAssigned ? buttonDark : gray2, paintArea.X + (paintArea.Width - sz.Width) / 2, paintArea.Y + (paintArea.Height - sz.Height - 3));
                if ((buttonAssigned == true) && (_rcpButton != null) && (_rcpButton.LEDOutputEntry != null)) {
                    SizeF sz2 = g.MeasureString(_rcpButton.LEDOutputEntry.SecondaryControlDescription, buttonTextFont);
                    // The description is drawn light when its level parameters are complete and
                    // red when they are not.
                    Brush texX = _rcpButton.LEDOutputEntry.GetSecondaryDescriptionLevelParameters().IsComplete() ? buttonLight : buttonErrorRed;
                    StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    // For a 45 px cell the text band runs from 4 px to 31 px down, above the
                    // button number.
                    Rectangle textRect = new Rectangle(paintArea.X, paintArea.Y + 4, paintArea.Width, paintArea.Height - 18);
                    g.DrawString(_rcpButton.LEDOutputEntry.SecondaryControlDescription, buttonTextFont, texX, textRect, format);
                    format.Dispose();
                    texX.Dispose();
                }
            }
            else {
                if (_rcpButton != null) {
                    if (_panel.rcpLayoutControl.ReOrderGroup != null) {
                        // Only members of the group being reordered show their pending order
                        // index, in a larger centred font; other cells keep their number.
                        if (_rcpButton.Group == _panel.rcpLayoutControl.ReOrderGroup) {
                            Font largerFont = new Font("Arial", 14);
                            SizeF sz3 = g.MeasureString(_rcpButton.PhysicalPendingOrderIndex.ToString(), largerFont, origin, verticalCenter);
                            Brush pendingIndexColor = new SolidBrush(Color.Beige);
                            g.DrawString(_rcpButton.PhysicalPendingOrderIndex.ToString(), largerFont, pendingIndexColor, paintArea, verticalCenter);
                            pendingIndexColor.Dispose();
                            largerFont.Dispose();
                        }
                        else {
                            g.DrawString((_index + 1).ToString(), buttonNumberFont, buttonAssigned ? buttonDark : gray2, paintArea.X + (paintArea.Width - sz.Width) / 2, paintArea.Y + (paintArea.Height - sz.Height - 3));
                        }
                    }
                    else {
                        g.DrawString((_index + 1).ToString(), buttonNumberFont, buttonAssigned ? buttonDark : gray2, paintArea.X + (paintArea.Width - sz.Width) / 2, paintArea.Y + (paintArea.Height - sz.Height - 3));
                    }
                }
                else {
                    g.DrawString((_index + 1).ToString(), buttonNumberFont, buttonAssigned ? buttonDark : gray2, paintArea.X + (paintArea.Width - sz.Width) / 2, paintArea.Y + (paintArea.Height - sz.Height - 3));
                }
            }
    
            // Every brush made by this call is released here, because a new set is made on each
            // paint.
            g2.Dispose();
            b.Dispose();
            top.Dispose();
            bottom.Dispose();
            blu.Dispose();
            buttonDark.Dispose();
            gray2.Dispose();
            buttonLight.Dispose();
            transWhite.Dispose();
            buttonErrorRed.Dispose();
        }

        public bool MouseOverButton {
            get { return mouseOverButton; }
        }

        public void MouseOverHighlightButton() {
            mouseOverButton = true;
        }

        public void MouseOverUnhighlightButton() {
            mouseOverButton = false;
        }
        
        public void AssignButton() {
            buttonAssigned = true;
        }

        public void UnassignButton() {
            buttonAssigned = false;
        }

        public bool SelectedGroup {
            get { return _selectedGroup; }
            set { _selectedGroup = value; }
        }

        public bool Selected {
            get { return _selected; }
            set { _selected = value; }
        }

        public bool MouseOverAddToGroupIcon {
            get { return _selectedAddToGroupIcon; }
            set { _selectedAddToGroupIcon = value; }
        }

        public int Index {
            get { return _index; }
        }

        public string Text {
            get { return _text; }
            set { _text = value; }
        }

        public RCPButton RCPButton {
            get { return _rcpButton; }
            set { _rcpButton = value; }
        }

        /// <summary>
        /// Only a right click opens the menu, and it is rebuilt each time so its texts and enabled
        /// states match the button's current state.
        /// </summary>
        public void OnMouseClick(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                GetRightClickContextMenu().Show((sender as Control), new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// The first four items are read-only labels; their texts are filled in according to
        /// whether a button is assigned.
        /// </summary>
        private ContextMenuStrip GetRightClickContextMenu() {
            ContextMenuStrip opstrip = new ContextMenuStrip();
            opstrip.BackColor = Color.GhostWhite;
            opstrip.ShowCheckMargin = false;
            opstrip.ShowImageMargin = true;
            opstrip.Items.Add("[button name]");
            opstrip.Items.Add("Style:");
            opstrip.Items.Add("Group:");
            opstrip.Items.Add("Order Index:");
            if (_rcpButton == null) {
                opstrip.Items[0].Text = "(Not assigned)";
                opstrip.Items[1].Text = "Style: n/a";
                opstrip.Items[2].Text = "Group: n/a";
                opstrip.Items[3].Text = "Order Index: n/a";
            }
            else {
                if (_rcpButton.LEDOutputEntry != null) {
                    // An LED whose description is "CAM 1" on a button with Index 4 gives "CAM 1
                    // (Button #5)".
                    opstrip.Items[0].Text = _rcpButton.LEDOutputEntry.SecondaryControlDescription + " (Button #" + (_rcpButton.Index + 1).ToString() + ")";
                }
                else {
                    opstrip.Items[0].Text = "(Button #" + (_rcpButton.Index + 1).ToString() + ")";
                }
                string info;
                // The style is labelled as a group style only when the button has no local style
                // name and its group has a non-empty style.
                if ((string.IsNullOrEmpty(_rcpButton.RCPButtonStyleName) == true) && (_rcpButton.Group != null) && (string.IsNullOrEmpty(_rcpButton.Group.StyleName) == false)) {
                    info = "(group style) ";
                }
                else {
                    info = "(local style) ";
                }
                info += _rcpButton.StyleName;
                opstrip.Items[1].Text = "Style: " + info;
                opstrip.Items[2].Text = "Group: " + ((_rcpButton.Group == null) ? "None" : _rcpButton.Group.Name);
                // A logical order index of −1 is shown as "n/a".
                opstrip.Items[3].Text = "Order Index: " + ((_rcpButton.LogicalOrderIndex == (-1)) ? "n/a" : _rcpButton.LogicalOrderIndex.ToString());
            }

            opstrip.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem grouping = new ToolStripMenuItem("&Grouping");
            ToolStripMenuItem assign = (ToolStripMenuItem)grouping.DropDownItems.Add("&Assign to Group");
            // Each group becomes a sub-item whose text the click handler uses to look the group up
            // by name.
            assign.Enabled = (_rcpButton != null) && (_rcpButton.Group == null) && (Tables.RCPButtonGroupList.Count > 0);
            foreach (RCPButtonGroup g in Tables.RCPButtonGroupList) {
                assign.DropDownItems.Add(g.Name).Click += RCPButtonOverlay_AssignToGroup_Click;
            }
            ToolStripItem removeGroup = grouping.DropDownItems.Add("&Unassign Group");
            removeGroup.Enabled = (_rcpButton != null) && (_rcpButton.Group != null);
            removeGroup.Click += RCPButtonOverlay_RemoveFromGroup_Click;
            ToolStripItem changeOrder = grouping.DropDownItems.Add("&Change Button Order In Group");
            changeOrder.Click += RCPButtonOverlay_ReorderButtonInGroup_Click;
            changeOrder.Enabled = (_rcpButton != null) && (_rcpButton.Group != null);
            opstrip.Items.Add(grouping);
            // The item just added is the Grouping menu, so this disables the whole submenu when no
            // button is assigned.
            opstrip.Items[opstrip.Items.Count - 1].Enabled = (_rcpButton != null);

            ToolStripItem removeStyle = opstrip.Items.Add("&Remove Local RCP Button Style");
            removeStyle.Click += RCPButtonOverlay_RemoveLocalStyle_Click;
            // A local style can be removed only when a group exists for the button to fall back
            // on.
            removeStyle.Enabled = (_rcpButton != null) && (!string.IsNullOrEmpty(_rcpButton.RCPButtonStyleName)) && (_rcpButton.Group != null);

            // The layout control unassigns every selected button, not only this one.
            ToolStripItem unassignBtnX = opstrip.Items.Add("U&nassign Selected RCP Button(s)");
            unassignBtnX.Click += RCPButtonOverlay_Unassign_Click;
            unassignBtnX.Enabled = (_rcpButton != null);

            opstrip.Items.Add(new ToolStripSeparator());
            ToolStripItem selectGroupBtnX = opstrip.Items.Add("&Select Group");
            selectGroupBtnX.Click += RCPButtonOverlay_SelectGroup_Click;
            selectGroupBtnX.Enabled = (_rcpButton != null) && (_rcpButton.Group != null);
            
            ToolStripItem selectBtn = opstrip.Items.Add("Select &All Buttons Within Panel");
            selectBtn.Click += RCPButtonOverlay_SelectAll_Click;
            selectBtn.Enabled = (_rcpButton != null);

            ToolStripItem propertiesBtn = opstrip.Items.Add("&Properties");
            propertiesBtn.Click += RCPButtonOverlay_Properties_Click;
            propertiesBtn.Enabled = (_rcpButton != null);
            return opstrip;
        }

        /// <summary>
        /// Takes this button out of its group; the group's other buttons stay in it.
        /// </summary>
        private void RCPButtonOverlay_RemoveFromGroup_Click(object sender, EventArgs e) {
            this.RCPButton.RemoveFromGroup();
        }

        private void RCPButtonOverlay_AssignToGroup_Click(object sender, EventArgs e) {
            // The group is found by the clicked item's text, so group names act as keys here.
            RCPButtonGroup group = Tables.GetRCPButtonGroup((sender as ToolStripItem).Text);
            object opaqueData = new Object();
            if (group != null) {
                // The button leaves its current group before the new one is applied.
                RCPButtonOverlay_RemoveFromGroup_Click(sender, e);
                DragDropObject ddo = new DragDropObject();
                ddo.AddObjectReference(group, group.Name, DragDropObjectType.RCP_BUTTON_GROUP);
                // The group is dropped onto the selected objects of every panel that has a
                // selection, so selected buttons across panels all join it.
                foreach (LayoutObject g in _panel.rcpLayoutControl.LayoutSource.GridObjects) {
                    if (g is RCPPanelObject) {
                        if (((RCPPanelObject)g).SelectedCount > 0) {
                            ((RCPPanelObject)g).OnDragDropToSelectedObjects(((RCPPanelObject)g).rcpLayoutControl, 0, 0, ddo, ref opaqueData);
                        }
                    }
                }
            }
        }

        private void RCPButtonOverlay_ReorderButtonInGroup_Click(object sender, EventArgs e) {
            // Entering reorder mode clears selection and hover highlights so only the reorder
            // colouring shows.
            _panel.rcpLayoutControl.ReOrderGroup = this.RCPButton.Group;
            _panel.rcpLayoutControl.ReOrderGroupFlag = true;
            _panel.rcpLayoutControl.UnselectAll();
            _panel.rcpLayoutControl.MouseOverGroup = null;
            _panel.rcpLayoutControl.MouseOverSelection = false;
            List<RCPButton> panelButtons = new List<RCPButton>();
            foreach (RCPButton btn in this.RCPButton.Group.GetAssignedButtons()) {
                // Only group members on panels in this same layout are renumbered.
                if (btn.Panel.RCPLayoutWall.Layout == _panel.rcpLayoutControl.LayoutSource) {
                    panelButtons.Add(btn);
                }
            }
            // After sorting with the button comparer, the first button gets pending index 0, the
            // next 1, and so on; PaintOverlay shows these values.
            panelButtons.Sort(RCPButton.CompareRCPButtonOrderIndex);
            for (int i = 0; i < panelButtons.Count; ++i) {
                panelButtons[i].SetPendingOrderIndex(i);
            }
            panelButtons.Clear();
            _panel.rcpLayoutControl.Invalidate();
        }

        private void RCPButtonOverlay_RemoveLocalStyle_Click(object sender, EventArgs e) {
            this.RCPButton.RCPButtonStyleName = null;
        }

        private void RCPButtonOverlay_Unassign_Click(object sender, EventArgs e) {
            if (_panel != null) {
                _panel.rcpLayoutControl.UnassignSelectedButtons();
                // The session is marked as changed only when a panel exists to perform the
                // unassign.
                frmTallySystem.SetModifiedSession(true, false);
            }
        }

        private void RCPButtonOverlay_SelectGroup_Click(object sender, EventArgs e) {
            if ((_panel != null) && (_rcpButton != null)) {
                // Every panel on the grid drops its selection before selecting this button's
                // group, so the group ends up selected on all panels.
                foreach (LayoutObject g in _panel.ParentGrid.GridObjects) {
                    if (g is RCPPanelObject) {
                        (g as RCPPanelObject).UnselectButtons();
                        (g as RCPPanelObject).SelectGroup(_rcpButton.Group);
                    }
                }
            }
        }

        private void RCPButtonOverlay_SelectAll_Click(object sender, EventArgs e) {
            if ((_panel != null) && (_rcpButton != null)) {
                // All selections in the layout are cleared first, then every cell on this panel
                // that holds a button is selected.
                _panel.rcpLayoutControl.UnselectAll();
                for (int i = 0; i < _panel.GetButtonOverlays().Length; ++i) {
                    RCPButtonOverlay btn = (_panel.GetButtonOverlays()[i] as RCPButtonOverlay);
                    if (btn._rcpButton != null) {
                        _panel.SelectButton(btn);
                    }
                }
            }
        }

        private void RCPButtonOverlay_Properties_Click(object sender, EventArgs e) {
            frmRCPButtonProperties frm = new frmRCPButtonProperties(this.RCPButton);
            DialogResult result = frm.ShowDialog();
            // Only a Yes result from the properties dialog marks the session as changed.
            if (result == DialogResult.Yes) {
                frmTallySystem.SetModifiedSession(true, false);
            }
        }

        public bool IsMouseOverAddToGroupIcon(Point mousePosition) {
            // An empty rectangle, as before the first Paint, never counts as a hit.
            if (!(addToGroupIcon.IsEmpty) && (addToGroupIcon.Contains(mousePosition) == true)) {
                return true;
            }
            else {
                return false;
            }
        }
    }
}
