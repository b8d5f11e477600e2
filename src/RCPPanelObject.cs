/*
 * Provides the layout-editor behaviour of a remote control panel: a grid of button overlays where
 * the user selects buttons, drops LED expressions, button groups or other objects onto them, and
 * moves buttons within a panel or to another panel. An overlay position may carry an RCPButton.
 * When it does, the button is listed in panelButtons, its overlay links back to it, and it usually
 * owns a CPanelLED entry that FindAndAssignLocalStyleToLEDOutput finds or creates in
 * Tables.controlPanelList. Drop handlers and context-menu handlers lead into
 * AssignControlExpressionToButton and the Assign* methods, which add parameters to the LED's
 * expression, rebuild its raw expression and push it through UpdateTSIConfiguration. A drop that
 * needs a user choice stores its references in dragDropAssignment before showing a menu, and the
 * menu's click handler reads them back later. selectedButtons is shared state: the drop handlers
 * read it and the move code rewrites it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Nothing in this class fills buttonOverlays, buttonsDrawingArea, _panelSize,
    /// numButtonsAcross, RCPPanel or rcpLayout. Until they are set, buttonOverlays is an empty
    /// array, so every overlay hit test returns null.
    /// </summary>
    public abstract class RCPPanelObject : LayoutObject
    {
        #region Structure, enumeration, constants and variables
        /// <summary>
        /// Owning layout control. The click handler reads its ReOrderGroupFlag and the menu
        /// handlers delegate selection-wide and single-button assignments to it, so it must be set
        /// before any mouse or menu event arrives.
        /// </summary>
        public  RCPLayoutControl rcpLayoutControl;

        /// <summary>
        /// The enum values are button counts. The code casts _panelSize to int and uses it as the
        /// exclusive upper bound on button indices, so SIZE_20 allows indices 0 to 19.
        /// </summary>
        public enum RCPPanelSize { SIZE_20 = 20, SIZE_40 = 40};
        protected RCPPanelSize _panelSize;
        /// <summary>
        /// Buttons per row. Button index i lies in column i % numButtonsAcross and row i /
        /// numButtonsAcross, which the move code uses to turn a drag offset into an index shift.
        /// </summary>
        protected int numButtonsAcross;
        /// <summary>
        /// Device whose LED entries back the buttons. FindAndAssignLocalStyleToLEDOutput matches it
        /// against each CPanel.ControlPanel, and OnRemove deletes the LEDs of the CPanel that
        /// matches it.
        /// </summary>
        protected RCPDevice RCPPanel;
        /// <summary>
        /// Overlays currently selected on this panel. SelectButton, UnselectButton,
        /// FlipSelectionOnButton and UnselectButtons keep each overlay's Selected flag in step with
        /// membership, and the drop and move operations act on this list.
        /// </summary>
        protected List<RCPButtonOverlay> selectedButtons;
        protected RCPButtonOverlay selectPendingButton;

        /// <summary>
        /// Drag state kept for callers through the properties below; no method in this class reads
        /// these fields.
        /// </summary>
        private bool _dragSelectSubComponents;
        private Point _startDragSubComponentPos;
        private Point _endDragSubComponentPos;
        private bool _dragMoveSubComponents;
        private RCPButtonOverlay _sourceMoveComponent;
        private RCPButtonOverlay _destMoveComponent;
        private RCPPanelObject _destPanelMoveComponent;
        private Point _moveMouseLocation;
        private Point _moveMouseOffset;
        /// <summary>
        /// Snapshot of a drop that waits for a context-menu choice. The menu click handlers read it
        /// after the drop handler has already returned.
        /// </summary>
        private DragDropAssignment dragDropAssignment;

        /// <summary>
        /// Button area relative to the panel's Boundary, not in layout coordinates;
        /// SelectedSubComponents offsets it before hit testing.
        /// </summary>
        protected Rectangle buttonsDrawingArea;
        protected int ID;
        protected RCPLayout rcpLayout;

        /// <summary>
        /// Holds only the positions that carry an RCPButton. Each entry's overlay links back to it,
        /// and AssignRCPButton keeps at most one entry per Index.
        /// </summary>
        protected List<RCPButton> panelButtons = new List<RCPButton>();
        /// <summary>
        /// One overlay per button position. The move code indexes this array by button index, so an
        /// overlay's array position and its Index coincide.
        /// </summary>
        protected RCPButtonOverlay[] buttonOverlays = new RCPButtonOverlay[0];
        #endregion

        #region Structures and enumerations
        /// <summary>
        /// Copy of a button taken before the move code unassigns it, so the style, group position
        /// and LED parameters can be reapplied at the destination after the original button has
        /// been detached.
        /// </summary>
        private struct CloneButtonStruct
        {
            public RCPButtonOverlay RCPButtonOverlay;
            public string styleName;
            public RCPButton cloneOfRCPButton;
            public List<ParameterStructure> cloneOfAssignedParameters;
            public Hashtable cloneOfAssignedParameterObjects;

            /// <summary>
            /// A null button leaves every field null, and the LED fields stay null when the button
            /// has no LED entry. Hashtable.Clone makes a shallow copy: the table is new but its
            /// values are shared with the source.
            /// </summary>
            public CloneButtonStruct(RCPButton button)
            {
                RCPButtonOverlay = null;
                styleName = null;
                cloneOfAssignedParameters = null;
                cloneOfAssignedParameterObjects = null;
                cloneOfRCPButton = null;

                if (button != null)
                {
                    cloneOfRCPButton = button.Clone();
                    RCPButtonOverlay = button.RCPButtonOverlay;
                    if (button.LEDOutputEntry != null)
                    {
                        Hashtable paramObjects = button.LEDOutputEntry.GetExpressionLevelParameters().GetParameterHashTable();
                        cloneOfAssignedParameterObjects = (Hashtable)paramObjects.Clone();
                        List<ParameterStructure> assignedParameters = button.LEDOutputEntry.GetExpressionLevelParameters().GetParameterList();
                        cloneOfAssignedParameters = ParameterStructure.CloneParameterList(assignedParameters);
                        styleName = button.LEDOutputEntry.ControlStyleName;
                    }
                }
            }
        }

        /// <summary>
        /// Drop references and target button, held between a drop and the user's pick in the
        /// drag-drop menu.
        /// </summary>
        private struct DragDropAssignment
        {
            public object dragDropReferences;
            public RCPButton assignmentButton;
        }
        #endregion

        #region Accessors and modifiers
        /// <summary>
        /// Marks the object as a remote control panel that can be selected and drag-selected but
        /// not resized.
        /// </summary>
        public RCPPanelObject()
            : base()
        {
            selectedButtons = new List<RCPButtonOverlay>();
            base.LayoutObjectType = LayoutObjectType.REMOTE_CONTROL_PANEL;
            Resizable = false;
            Selectable = true;
            DragSelectable = true;
        }

        /// <summary>
        /// A panel holds no UMD device references, so this returns false for any device.
        /// </summary>
        public override bool HasUMDDeviceReference(UMDDevice umdDevice)
        {
            return false;
        }

        public bool DragSelectSubComponents {
            get { return _dragSelectSubComponents; }
            set { _dragSelectSubComponents = value; }
        }

        public Point StartDragSelectSubComponentPos
        {
            get { return _startDragSubComponentPos; }
            set { _startDragSubComponentPos = value; }
        }

        public Point EndDragSelectSubComponentPos
        {
            get { return _endDragSubComponentPos; }
            set { _endDragSubComponentPos = value; }
        }

        /// <summary>
        /// The drag-move properties only store state. MoveButtonPosition takes its source, target
        /// and panel as arguments instead of reading them.
        /// </summary>
        public bool DragMoveSubComponents
        {
            get { return _dragMoveSubComponents; }
            set { _dragMoveSubComponents = value; }
        }

        public RCPPanelObject MoveToPanel
        {
            get { return _destPanelMoveComponent; }
            set { _destPanelMoveComponent = value; }
        }

        public RCPButtonOverlay MoveFromOverlay
        {
            get { return _sourceMoveComponent; }
            set { _sourceMoveComponent = value; }
        }

        public RCPButtonOverlay MoveToOverlay
        {
            get { return _destMoveComponent; }
            set { _destMoveComponent = value; }
        }

        public Point MoveMouseLocation
        {
            get { return _moveMouseLocation; }
            set { _moveMouseLocation = value; }
        }

        public Point MoveMouseOffset
        {
            get { return _moveMouseOffset;  }
            set { _moveMouseOffset = value; }
        }

        /// <summary>
        /// Relative to Boundary, as described for the field.
        /// </summary>
        public Rectangle ButtonsDrawingArea { get { return buttonsDrawingArea; } }

        /// <summary>
        /// The layout that holds this panel; MoveToLayout replaces it.
        /// </summary>
        public RCPLayout RCPLayoutWall { get { return rcpLayout; } }
        #endregion

        #region Overrided Methods

        /// <summary>
        /// Tests whether p falls inside the button area in layout coordinates. Example: Boundary at
        /// (100,50) and buttonsDrawingArea (10,20,200,80) give the rectangle (110,70,200,80), so
        /// the point (150,100) is inside.
        /// </summary>
        public override bool SelectedSubComponents(Point p)
        {
            Rectangle r = new Rectangle();
            r.X = buttonsDrawingArea.X + this.Boundary.X;
            r.Y = buttonsDrawingArea.Y + this.Boundary.Y;
            r.Width = buttonsDrawingArea.Width;
            r.Height = buttonsDrawingArea.Height;
            return r.Contains(p);
        }

        /// <summary>
        /// Handles only right clicks, and only while the layout control is not reordering a group;
        /// left clicks do nothing here.
        /// </summary>
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (!rcpLayoutControl.ReOrderGroupFlag)
            {
                // Converts the mouse position to virtual layout coordinates, the same space as the
                // overlay boundaries.
                Point p = ((MonitorWallControl)sender).GetVirtualMouseLocation(e);

                if (e.Button == MouseButtons.Right)
                {
                    if (this.SelectedSubComponents(p))
                    {
                        RCPButtonOverlay roverlay = GetRCPButtonOverlay(p);
                        if (roverlay != null)
                        {
                            // Right-clicking an unselected button replaces the whole selection
                            // with that button. Right-clicking a button that is already selected
                            // leaves the current selection unchanged.
                            if (!selectedButtons.Contains(roverlay))
                            {
                                rcpLayoutControl.UnselectAll();
                                SelectButton(roverlay);
                                ((MonitorWallControl)sender).Invalidate();
                            }
                            // The click is forwarded to the overlay whether or not the selection
                            // changed.
                            roverlay.OnMouseClick(sender, e);
                        }
                    }
                    else
                    {
                        // A right click outside the button area opens the panel's own menu at the
                        // click position, in the sender's client coordinates.
                        ContextMenuStrip rightClickMenu = this.GetRightClickContextMenu();
                        rightClickMenu.Show((Control)sender, new Point(e.X, e.Y));
                    }
                }
            }
        }

        /// <summary>
        /// Runs repeatedly while an object is dragged over the panel. Each call makes this panel
        /// the only selected grid object, clears every hover and group highlight, then highlights
        /// the button under the cursor and reports to the layout control what that button belongs
        /// to.
        /// </summary>
        public override void OnDragOver(object sender, int x, int y, DragDropObject ddObject)
        {
            Point p = new Point(x, y);
            ParentGrid.UnselectAll();
            ParentGrid.AddToSelectedObjects(this);

            RCPButtonOverlay overlay = GetRCPButtonOverlay(p);
            UnhighlightMouseOverButtons();
            // SelectedGroup is cleared both on selected overlays and on every assigned button's
            // overlay, so group outlines left from an earlier hover disappear.
            foreach (RCPButtonOverlay o in selectedButtons)
            {
                o.SelectedGroup = false;
            }
            foreach (RCPButton b in panelButtons)
            {
                b.RCPButtonOverlay.SelectedGroup = false;
            }
            ((RCPLayoutControl)sender).MouseOverSelection = false;
            ((RCPLayoutControl)sender).MouseOverGroup = null;

            // MouseOverSelection is set when the hovered button is in the selection; otherwise
            // MouseOverGroup is set when the button belongs to a group. Over an empty spot, or a
            // button in neither, both stay cleared.
            if (overlay != null)
            {
                overlay.MouseOverHighlightButton();
                if(selectedButtons.Contains(overlay))
                {
                    ((RCPLayoutControl)sender).MouseOverSelection = true;
                }
                else if(overlay.RCPButton != null && overlay.RCPButton.Group != null)
                {
                    ((RCPLayoutControl)sender).MouseOverGroup = overlay.RCPButton.Group;
                }
            }
        }

        /// <summary>
        /// Drop handler for grouped targets. An LED expression goes to every selected button. A
        /// group goes to the selection, or to the single button under the cursor when nothing is
        /// selected. Any other object opens the group menu. Returns false when the menu is shown,
        /// because the assignment happens later in a click handler.
        /// </summary>
        public override bool OnDragDropToGroupedObjects(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            GridView objectListView = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            RCPLayoutControl layoutControl = (RCPLayoutControl)sender;
            
            bool created = false;
            Point p = layoutControl.GetVirtualMouseLocation(x, y);

            // Each drop operation adds all the selected objects to every button so long as it does not exceed the button limit
            if (ddObject.ObjectCount > 0)
            {
                // Only the first reference's type picks the branch, and the expression and group
                // branches use only that first reference.
                if (ddObject.Reference[0].type == DragDropObjectType.LED_EXPRESSION)
                {
                    // A drag-drop LED expression assigns this function to one or more RCP buttons for each function reference
                    StatusDeviceControlExpression controlExpression = (StatusDeviceControlExpression)ddObject.Reference[0].reference;
                    UnhighlightMouseOverButtons();
                    foreach (RCPButtonOverlay o in selectedButtons)
                    {
                        // With an empty selection nothing is assigned, yet created is still set to
                        // true.
                        AssignControlExpressionToButton(o, controlExpression, true);
                    }
                    created = true;
                }
                else if (ddObject.Reference[0].type == DragDropObjectType.RCP_BUTTON_GROUP)
                {
                    // If an RCP button group is dragged in, then the group is assigned to all buttons that are selected
                    // If there are no selected buttons, then the one button under the drop operation is synthesized as the selected group
                    RCPButtonGroup rcpGroup = (RCPButtonGroup)ddObject.Reference[0].reference;
                    List<RCPButtonOverlay> selectedGroupButtons;
                    if (selectedButtons.Count == 0)
                    {
                        selectedGroupButtons = new List<RCPButtonOverlay>();
                        RCPButtonOverlay singleButtonSelection = GetRCPButtonOverlay(p);
                        if (singleButtonSelection != null)
                        {
                            selectedGroupButtons.Add(singleButtonSelection);
                        }
                    }
                    else
                    {
                        selectedGroupButtons = selectedButtons;
                    }

                    // An overlay without a button first gets one from
                    // AssignControlExpressionToButton, with an LED entry but no expression style.
                    // An existing button is taken out of its current group before it joins
                    // rcpGroup.
                    foreach (RCPButtonOverlay s in selectedGroupButtons)
                    {
                        if (s.RCPButton == null)
                        {
                            created = AssignControlExpressionToButton(s, null, true);
                        }
                        else
                        {
                            s.RCPButton.RemoveFromGroup();
                        }
                        s.RCPButton.AddToGroup(rcpGroup);
                        created = true;
                    }
                }
                else
                {
                    // Any other object type needs the user to choose how it is spread. The
                    // references and the button under the cursor are stored, and the menu is shown
                    // at the drop point.
                    RCPButtonOverlay overlay = GetRCPButtonOverlay(p);
                    if (overlay != null)
                    {
                        // Offer a context menu option for method of assigning parameter/function when dropped on an RCP button that belongs to a group
                        // Need to avoid automatic assignment of button group parameter/function to all buttons without some user input
                        dragDropAssignment.dragDropReferences = ddObject.Reference;
                        dragDropAssignment.assignmentButton = overlay.RCPButton;
                        ContextMenuStrip contextMenu = GetDragDropContextMenuForGroup();
                        contextMenu.Show((Control)sender, new Point(x, y));
                    }
                }
            }
            return created;
        }

        /// <summary>
        /// Same flow as OnDragDropToGroupedObjects, but limited to the current selection. A dropped
        /// group reaches only selected buttons, with no fallback to the button under the cursor,
        /// and other objects open the selection menu.
        /// </summary>
        public override bool OnDragDropToSelectedObjects(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            GridView objectListView = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            RCPLayoutControl layoutControl = (RCPLayoutControl)sender;
            
            bool created = false;
            Point p = layoutControl.GetVirtualMouseLocation(x, y);

            // Each drop operation adds all the selected objects to every button so long as it does not exceed the button limit
            if (ddObject.ObjectCount > 0)
            {
                if (ddObject.Reference[0].type == DragDropObjectType.LED_EXPRESSION)
                {
                    // A drag-drop LED expression assigns this function to one or more RCP buttons for each function reference
                    StatusDeviceControlExpression controlExpression = (StatusDeviceControlExpression)ddObject.Reference[0].reference;
                    // Hover and group highlights are cleared before the expression is assigned, so
                    // no group outline stays shown after the drop.
                    UnhighlightMouseOverButtons();
                    foreach (RCPButtonOverlay o in selectedButtons)
                    {
                        o.SelectedGroup = false;
                    }
                    foreach (RCPButton b in panelButtons)
                    {
                        b.RCPButtonOverlay.SelectedGroup = false;
                    }
                    foreach (RCPButtonOverlay o in selectedButtons)
                    {
                        AssignControlExpressionToButton(o, controlExpression, true);
                    }
                    created = true;
                }
                else if (ddObject.Reference[0].type == DragDropObjectType.RCP_BUTTON_GROUP)
                {
                    // If an RCP button group is dragged in, then the group is assigned to all buttons that are selected
                    RCPButtonGroup rcpGroup = (RCPButtonGroup)ddObject.Reference[0].reference;

                    foreach (RCPButtonOverlay s in selectedButtons)
                    {
                        if (s.RCPButton == null)
                        {
                            created = AssignControlExpressionToButton(s, null, true);
                        }
                        else
                        {
                            s.RCPButton.RemoveFromGroup();
                        }
                        s.RCPButton.AddToGroup(rcpGroup);
                        created = true;
                    }
                }
                else
                {
                    RCPButtonOverlay overlay = GetRCPButtonOverlay(p);
                    if (overlay != null)
                    {
                        // Offer a context menu option for method of assigning parameter/function when dropped on an RCP button that belongs to a group
                        // Need to avoid automatic assignment of button group parameter/function to all buttons without some user input
                        dragDropAssignment.dragDropReferences = ddObject.Reference;
                        dragDropAssignment.assignmentButton = overlay.RCPButton;
                        ContextMenuStrip contextMenu = GetDragDropContextMenuForSelection();
                        contextMenu.Show((Control)sender, new Point(x, y));
                    }
                }
            }
            return created;
        }

        /// <summary>
        /// Makes sure the overlay has an RCPButton. When createOutputIfNonExistent is true, it also
        /// makes sure the button has an LED entry styled after controlExpression's name. It then
        /// sets the button's style name, which is null for a null expression. Returns true on
        /// success and also when the overlay is null; any exception is logged and gives false.
        /// </summary>
        public bool AssignControlExpressionToButton(RCPButtonOverlay selectedButtonOverlay, StatusDeviceControlExpression controlExpression, bool createOutputIfNonExistent)
        {
            DescriptiveExpression expressionParameters;
            CPanelLED newLEDOutput = null;
            bool updated = false;
            try
            {
                if (selectedButtonOverlay != null)
                {
                    if (selectedButtonOverlay.RCPButton != null)
                    {
                        if (createOutputIfNonExistent)
                        {
                            // The LED entry is looked up again when the button has none, or when
                            // the entry's expression is not the one given. The lookup reuses an
                            // LED at the same address, so this changes the style of that LED
                            // instead of adding a second one.
                            if ((selectedButtonOverlay.RCPButton.LEDOutputEntry == null)
                                || ((selectedButtonOverlay.RCPButton.LEDOutputEntry != null) && (selectedButtonOverlay.RCPButton.LEDOutputEntry.GetControlExpression() != controlExpression)))
                            {
                                // If the LED output entry for this RCP button has not been created already, do so now.
                                // This also re-creates the LED output entry if the button's function (i.e. if this is a new function drag-dropped in).
                                if (controlExpression == null)
                                {
                                    newLEDOutput = FindAndAssignLocalStyleToLEDOutput(RCPPanel, selectedButtonOverlay.RCPButton, null);
                                }
                                else
                                {
                                    newLEDOutput = FindAndAssignLocalStyleToLEDOutput(RCPPanel, selectedButtonOverlay.RCPButton, controlExpression.Name);
                                }
                            }
                            else
                            {
                                newLEDOutput = selectedButtonOverlay.RCPButton.LEDOutputEntry;
                            }
                            // If no CPanel matches RCPPanel, the lookup returns null and this
                            // dereference throws, which the catch turns into a false result.
                            // Otherwise %PN and %BT are rebound to this button and its panel
                            // before the raw expression is rebuilt and sent to the configuration.
                            expressionParameters = newLEDOutput.GetExpressionLevelParameters();
                            ApplyPanelAndButtonObjectParameters(expressionParameters, selectedButtonOverlay.RCPButton);
                            newLEDOutput.UpdateRawExpression();
                            frmTallySystem.mainFormControl.UpdateTSIConfiguration(newLEDOutput);
                        }
                        if (controlExpression == null)
                        {
                            selectedButtonOverlay.RCPButton.RCPButtonStyleName = null;
                        }
                        else
                        {
                            selectedButtonOverlay.RCPButton.RCPButtonStyleName = controlExpression.Name;
                        }
                    }
                    else
                    {
                        // If the RCP button object has not been created, create it now and assign tied into the group, if any
                        RCPButton newButton = new RCPButton(this, selectedButtonOverlay, null);
                        AssignRCPButton(newButton);

                        // When createOutputIfNonExistent is false, the new button gets only a
                        // style name and no LED entry.
                        if (controlExpression == null)
                        {
                            if (createOutputIfNonExistent)
                            {
                                newLEDOutput = FindAndAssignLocalStyleToLEDOutput(RCPPanel, newButton, null);
                            }
                            newButton.RCPButtonStyleName = null;
                        }
                        else
                        {
                            if (createOutputIfNonExistent)
                            {
                                newLEDOutput = FindAndAssignLocalStyleToLEDOutput(RCPPanel, newButton, controlExpression.Name);
                            }
                            newButton.RCPButtonStyleName = controlExpression.Name;
                        }
                        if (createOutputIfNonExistent)
                        {
                            expressionParameters = newLEDOutput.GetExpressionLevelParameters();
                            ApplyPanelAndButtonObjectParameters(expressionParameters, newButton);
                            newLEDOutput.UpdateRawExpression();
                            frmTallySystem.mainFormControl.UpdateTSIConfiguration(newLEDOutput);
                        }
                    }
                }
                updated = true;
            }
            catch (Exception exc)
            {
                Trace.WriteException(exc, false);
            }
            return updated;
        }

        /// <summary>
        /// Plain drop onto one button. LED expressions and groups go to the overlay under the
        /// cursor. Other objects become parameters of that button's LED, and an empty position gets
        /// a button built from each type's default LED expression. A drop of other objects on an
        /// empty spot shows a warning; a group dropped on an empty spot is ignored.
        /// </summary>
        public override bool OnDragDrop(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            GridView objectListView = frmTallySystem.GetGridView(GridType.GPI_OUTPUT);
            RCPLayoutControl layoutControl = (RCPLayoutControl)sender;
            
            bool created = false;
            bool success;
            CPanelLED newLEDOutput;
            Point p = layoutControl.GetVirtualMouseLocation(x, y);

            if (ddObject.ObjectCount > 0)
            {
                RCPButtonOverlay overlay = GetRCPButtonOverlay(p);
                if (ddObject.Reference[0].type == DragDropObjectType.LED_EXPRESSION)
                {
                    // A drag-drop LED expression assigns this function to an RCP buttons for each function reference
                    // If no button under the drop operation has been defined, then the new function is assigned to said button
                    StatusDeviceControlExpression controlExpression = (StatusDeviceControlExpression)ddObject.Reference[0].reference;
                    UnhighlightMouseOverButtons();
                    foreach (RCPButtonOverlay o in selectedButtons)
                    {
                        o.SelectedGroup = false;
                    }
                    foreach (RCPButton b in panelButtons)
                    {
                        b.RCPButtonOverlay.SelectedGroup = false;
                    }
                    // The overlay may be null here, in which case AssignControlExpressionToButton
                    // changes nothing and still returns true.
                    created = AssignControlExpressionToButton(overlay, controlExpression, true);
                }
                else if (ddObject.Reference[0].type == DragDropObjectType.RCP_BUTTON_GROUP)
                {
                    RCPButtonGroup rcpGroup = (RCPButtonGroup)ddObject.Reference[0].reference;

                    if (overlay != null)
                    {
                        if (overlay.RCPButton == null)
                        {
                            created = AssignControlExpressionToButton(overlay, null, true);
                        }
                        else
                        {
                            overlay.RCPButton.RemoveFromGroup();
                        }
                        // An empty position first gets a button with an LED entry; then the
                        // existing or new button joins rcpGroup.
                        overlay.RCPButton.AddToGroup(rcpGroup);
                        created = true;
                    }
                }
                else if (overlay != null)
                {
                    // Otherwise, little or no pre-processing is done and the drag-dropped object, column, is the parameter that is added to the button 
                    if (overlay.RCPButton == null)
                    {
                        StatusDeviceControlExpression controlExpression = null;
                        bool isMissingFromTables = false;
                        foreach (TargetReferenceObject r in ddObject.Reference)
                        {
                            controlExpression = Tables.GetDefaultLEDExpression(r.type);
                            if (controlExpression != null)
                            {
                                success = AssignControlExpressionToButton(overlay, controlExpression, true);
                                if (success)
                                {
                                    newLEDOutput = overlay.RCPButton.LEDOutputEntry;
                                    newLEDOutput.GetExpressionLevelParameters().AddParameter(r, NodeName.ConvertFromDragDropType(r.type));
                                    newLEDOutput.UpdateRawExpression();
                                    frmTallySystem.mainFormControl.UpdateTSIConfiguration(newLEDOutput);
                                }
                            }
                            else
                            {
                                isMissingFromTables = true;
                            }
                        }
                        // Types without a default expression are skipped and reported together in
                        // one warning after the loop; the drop still counts as created.
                        if (isMissingFromTables)
                        {
                            MessageBox.Show("Could not assign one or more drag-and-drop objects because no default LED expression has been defined for their type", "Object Assignment Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        newLEDOutput = overlay.RCPButton.LEDOutputEntry;
                        // An existing button without an LED gets one styled "OFF".
                        // CreatePanelLEDOnOffExpressions is called first, as UnassignRCPButton
                        // also does before it uses "OFF".
                        if (newLEDOutput == null)
                        {
                            frmTallySystem.mainFormControl.CreatePanelLEDOnOffExpressions();
                            newLEDOutput = FindAndAssignLocalStyleToLEDOutput(RCPPanel, overlay.RCPButton, "OFF");
                        }
                        // The raw expression is rebuilt after each parameter, but the
                        // configuration is pushed only once, after all references are added.
                        foreach (TargetReferenceObject r in ddObject.Reference)
                        {
                            newLEDOutput.GetExpressionLevelParameters().AddParameter(r, NodeName.ConvertFromDragDropType(r.type));
                            newLEDOutput.UpdateRawExpression();
                        }
                        frmTallySystem.mainFormControl.UpdateTSIConfiguration(newLEDOutput);
                    }
                    created = true;
                }
                else
                {
                    MessageBox.Show("Could not assign one or more drag-and-drop objects because no button has been defined at that position", "Object Assignment Error",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return created;
        }

        public override void Paint(Graphics g)
        {
            base.Paint(g);
        }
        #endregion

        #region Button Overlay Assignment and Functions
        /// <summary>
        /// Returns the array itself, not a copy.
        /// </summary>
        public RCPButtonOverlay[] GetButtonOverlays()
        {
            return buttonOverlays;
        }

        /// <summary>
        /// Hit-tests p and selects the overlay found. When p misses every button, it returns null
        /// and the selection is unchanged.
        /// </summary>
        public RCPButtonOverlay SelectButton(Point p)
        {
            RCPButtonOverlay overlay = GetRCPButtonOverlay(p);
            SelectButton(overlay);
            return overlay;
        }

        /// <summary>
        /// Does nothing for null or unselected overlays, so it can be called for any button.
        /// </summary>
        public void UnselectButton(RCPButtonOverlay selectedButtonOverlay)
        {
            if ((selectedButtonOverlay != null) && (selectedButtons.Contains(selectedButtonOverlay)))
            {
                selectedButtons.Remove(selectedButtonOverlay);
                selectedButtonOverlay.Selected = false;
            }
        }
       
        /// <summary>
        /// Adds the overlay at most once but sets Selected on every call, so repeated calls leave
        /// the same state.
        /// </summary>
        public RCPButtonOverlay SelectButton(RCPButtonOverlay selectedButtonOverlay)
        {
            if (selectedButtonOverlay != null)
            {
                if (!selectedButtons.Contains(selectedButtonOverlay))
                {
                    selectedButtons.Add(selectedButtonOverlay);
                }
                selectedButtonOverlay.Selected = true;
            }
            return selectedButtonOverlay;
        }

        /// <summary>
        /// Adds each overlay whose button belongs to group to the existing selection without
        /// clearing it first; a null group changes nothing.
        /// </summary>
        public void SelectGroup(RCPButtonGroup group)
        {
            if (group != null)
            {
                foreach (RCPButtonOverlay overlay in GetButtonOverlays())
                {
                    if ((overlay.RCPButton != null) && (overlay.RCPButton.Group == group))
                    {
                        selectedButtons.Add(overlay);
                        overlay.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the button under p in and out of the selection, then refreshes its hover
        /// highlight so the new state is drawn. A miss changes nothing.
        /// </summary>
        public void FlipSelectionOnButton(Point p)
        {
            RCPButtonOverlay overlay = GetRCPButtonOverlay(p);
            if (overlay != null)
            {
                if (!selectedButtons.Contains(overlay))
                {
                    selectedButtons.Add(overlay);
                    overlay.Selected = true;
                }
                else
                {
                    selectedButtons.Remove(overlay);
                    overlay.Selected = false;
                }
                overlay.MouseOverHighlightButton();
            }
        }

        /// <summary>
        /// Clears Selected on each overlay before emptying the list, so no overlay stays drawn as
        /// selected.
        /// </summary>
        public void UnselectButtons()
        {
            foreach (RCPButtonOverlay overlay in selectedButtons)
            {
                overlay.Selected = false;
            }
            selectedButtons.Clear();
        }

        public int SelectedCount { get { return selectedButtons.Count; } }
        
        /// <summary>
        /// Returns the list itself. A caller that changes it changes this panel's selection without
        /// updating the overlays' Selected flags.
        /// </summary>
        public List<RCPButtonOverlay> SelectedButtons()
        {
            return selectedButtons;
        }
        #endregion

        #region RCPButton & RCPButtonOverlay Assignment Functions
        /// <summary>
        /// Walks every layer inherited from the base class and clears the hover highlight on those
        /// that are button overlays.
        /// </summary>
        public void UnhighlightMouseOverButtons()
        {
            foreach (ObjectOverlay overlay in _layers)
            {
                if (overlay is RCPButtonOverlay)
                {
                    ((RCPButtonOverlay)overlay).MouseOverUnhighlightButton();
                }
            }
        }
        /// <summary>
        /// Sets the group outline on the overlay of every button in group;
        /// UnhighlightAssignedGroupButtons clears it on every assigned button.
        /// </summary>
        public void HighlightAssignedGroupButtons(RCPButtonGroup group)
        {
            if (group != null)
            {
                foreach (RCPButton b in panelButtons)
                {
                    if (b.Group == group)
                    {
                        b.RCPButtonOverlay.SelectedGroup = true;
                    }
                }
            }
        }

        public void UnhighlightAssignedGroupButtons()
        {
            foreach (RCPButton b in panelButtons)
            {
                b.RCPButtonOverlay.SelectedGroup = false;
            }
        }

        /// <summary>
        /// Returns the list itself, which AssignRCPButton and UnassignRCPButton change.
        /// </summary>
        public List<RCPButton> GetRCPButtons()
        {
            return panelButtons;
        }

        /// <summary>
        /// Returns the first assigned button whose overlay contains p, or null. Empty positions are
        /// never found here, because only assigned buttons are in panelButtons.
        /// </summary>
        public RCPButton GetRCPButton(Point p)
        {
            foreach (RCPButton b in panelButtons)
            {
                if (b.RCPButtonOverlay.Boundary.Contains(p))
                {
                    return b;
                }
            }
            return null;
        }

        /// <summary>
        /// Hit test over every position, assigned or not; returns the first overlay containing p,
        /// or null.
        /// </summary>
        public RCPButtonOverlay GetRCPButtonOverlay(Point p)
        {
            foreach (RCPButtonOverlay o in buttonOverlays)
            {
                if (o.Boundary.Contains(p))
                {
                    return o;
                }
            }
            return null;
        }

        /// <summary>
        /// Stores button and replaces any entry with the same Index, so each position holds at most
        /// one button. Then it marks the overlay as assigned and links the overlay back to the
        /// stored button.
        /// </summary>
        public void AssignRCPButton(RCPButton button)
        {
            RCPButton r = null;
            for (int i = 0; i < panelButtons.Count; i++)
            {
                if (panelButtons[i].Index == button.Index)
                {
                    panelButtons[i] = button;
                    r = panelButtons[i];
                    break;
                }
            }
            if (r == null)
            {
                panelButtons.Add(button);
                r = panelButtons[panelButtons.Count - 1];
            }
            
            r.RCPButtonOverlay.AssignButton();
            r.RCPButtonOverlay.RCPButton = r;
        }

        /// <summary>
        /// Detaches a button from its position. Its LED entry is kept but restyled to "OFF" and
        /// pushed to the configuration. The button leaves its group, and the overlay loses its
        /// selection, group outline and button link. Buttons that are not in panelButtons are
        /// ignored, apart from the "OFF" check.
        /// </summary>
        public void UnassignRCPButton(RCPButton button)
        {
            // Makes sure the "OFF" control expression exists before any LED below is set to it.
            if (!frmTallySystem.mainFormControl.uniqueIDPKTables.LEDControlExp.ContainsKey("OFF"))
            {
                frmTallySystem.mainFormControl.CreatePanelLEDOnOffExpressions();
            }
            if (panelButtons.Contains(button))
            {
                UnselectButton(button.RCPButtonOverlay);
                button.RCPButtonOverlay.UnassignButton();
                button.RCPButtonOverlay.SelectedGroup = false;
                if (button.RCPButtonOverlay.RCPButton != null && button.RCPButtonOverlay.RCPButton.LEDOutputEntry != null)
                {
                    button.RCPButtonOverlay.RCPButton.LEDOutputEntry.ControlStyleName = "OFF";
                    button.RCPButtonOverlay.RCPButton.LEDOutputEntry.UpdateRawExpression();
                    frmTallySystem.mainFormControl.UpdateTSIConfiguration(button.RCPButtonOverlay.RCPButton.LEDOutputEntry);
                }
                if (button.Group != null)
                {
                    button.Group.RemoveButton(button);
                }
                // Removing the button shrinks panelButtons, which the OnRemove loop relies on. The
                // earlier UnselectButton call shrinks selectedButtons, which the move code relies
                // on.
                button.RCPButtonOverlay.RCPButton = null;
                panelButtons.Remove(button);

            }
        }

        public RCPDevice GetRCPPanel()
        {
            return RCPPanel;
        }

        /// <summary>
        /// Used in LED names built by FindAndAssignLocalStyleToLEDOutput, in the context menu and
        /// in ToString.
        /// </summary>
        public int PanelID
        {
            get { return ID; }
            set {  ID = value; }
        }

        /// <summary>
        /// Finds the LED for button on the CPanel whose ControlPanel is panel, by matching the
        /// LED's Address to the button's zero-based Index, and links that LED to the button. An
        /// existing LED takes controlStyleName if it is non-empty, else the group's style, else
        /// keeps its own. A missing LED is created, added to the tables and announced as a new
        /// output. Returns null when no CPanel matches.
        /// </summary>
        public CPanelLED FindAndAssignLocalStyleToLEDOutput(RCPDevice panel, RCPButton button, string controlStyleName)
        {
            // The name uses the one-based button number while Address uses the zero-based index:
            // index 4 on panel 2 gives the name "P2-BTN5" and the address "4".
            string buttonStatusOutputName = "P" + PanelID.ToString() + "-BTN" + (button.Index + 1).ToString();
            CPanelLED newStatusOutput;

            foreach (CPanel p in Tables.controlPanelList)
            {
                if (p.ControlPanel == panel)
                {
                    foreach (CPanelLED s in p.PanelLEDs)
                    {
                        if (s.Address == button.Index.ToString())
                        {
                            if (!string.IsNullOrEmpty(controlStyleName))
                            {
                                s.ControlStyleName = controlStyleName;
                            }
                            else if (button.Group != null && !string.IsNullOrEmpty(button.Group.StyleName))
                            {
                                s.ControlStyleName = button.Group.StyleName;
                            }
                            button.LEDOutputEntry = s;
                            return s;
                        }
                    }
                    newStatusOutput = new CPanelLED(p);
                    newStatusOutput.Name = buttonStatusOutputName;
                    newStatusOutput.Address = button.Index.ToString();
                    newStatusOutput.Size = "1";
                    // The new LED takes controlStyleName as given, even when it is null. Unlike
                    // the reuse path, this path does not fall back to the group's style.
                    newStatusOutput.ControlStyleName = controlStyleName;
                    newStatusOutput.UpdateRawExpression();

                    // Adds the LED to the panel's list and to its key and name lookups together,
                    // then refreshes the output name tree.
                    Tables.Add(p.PanelLEDs, p.pkCPanelLEDHash, p.nameCPanelLEDHash, newStatusOutput);
                    frmTallySystem.mainFormControl.UpdateTreeListGPIOutputNames();
                    button.LEDOutputEntry = newStatusOutput;
                    // A new LED is announced through a wrapper that also carries its device, while
                    // other updates pass the LED alone.
                    frmTallySystem.UpdateStatusOutputControlWrapper updateStatusOutput = default(frmTallySystem.UpdateStatusOutputControlWrapper);
                    updateStatusOutput.device = p.ControlPanel;
                    updateStatusOutput.statusOutput = newStatusOutput;
                    frmTallySystem.mainFormControl.UpdateTSIConfiguration(updateStatusOutput);
                    return newStatusOutput;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves a run of numSelected consecutive buttons starting at s, within this panel.
        /// Positions past the panel's end are not selected: with 20 buttons, s.Index 18 and
        /// numSelected 4 select only 18 and 19. The selection is replaced first and cleared
        /// afterwards, including the destination selection the move creates.
        /// </summary>
        public void MoveButtonPosition(object sender, RCPButtonOverlay s, RCPButtonOverlay d, int numSelected)
        {
            this.UnselectButtons();
            for (int i = 0; i < numSelected; i++)
            {
                if (s.Index + i < (int)_panelSize)
                {
                    this.SelectButton(buttonOverlays[s.Index + i]);
                }
            }
            MoveButtonPosition(sender, s, this, d);
            this.UnselectButtons();
        }

        public void MoveButtonPosition(object sender, RCPButtonOverlay s, RCPButtonOverlay d)
        {
            MoveButtonPosition(sender, s, this, d);
        }

        /// <summary>
        /// Moves every selected button so that s lands on d while keeping the buttons' relative
        /// layout, possibly onto destPanel. All selected buttons are cloned first, then all are
        /// unassigned, and then the clones are recreated at the shifted positions. Because of this
        /// order, a move that overlaps its own source, such as a shift of one column, never
        /// overwrites a button before it is copied. Destination overlays become selected on
        /// destPanel.
        /// </summary>
        public void MoveButtonPosition(object sender, RCPButtonOverlay s, RCPPanelObject destPanel, RCPButtonOverlay d)
        {            
            bool updated = false;
            List<RCPButtonOverlay> overlaysToUnassign = new List<RCPButtonOverlay>();
            RCPButtonOverlay unassignedButton;
            CPanelLED newLEDOutput;

            // Column and row offset from s to d, using this panel's row width for the destination
            // too. Example: with 10 buttons across, s.Index 3 and d.Index 15 give xFactor 2 and
            // yFactor 1, so a button at index 4 moves to 4 + 2 + 10 = 16.
            int xFactor = (d.Index % numButtonsAcross) - (s.Index % numButtonsAcross);
            int yFactor = (d.Index / numButtonsAcross) - (s.Index / numButtonsAcross);

            List<CloneButtonStruct> cloneButtonStructs = new List<CloneButtonStruct>();
            for (int i = 0; i < selectedButtons.Count; i++)
            {
                RCPButtonOverlay overlay = selectedButtons[i];
                if (overlay.RCPButton != null)
                {
                    CloneButtonStruct cloneButtonObject = new CloneButtonStruct(overlay.RCPButton);
                    cloneButtonStructs.Add(cloneButtonObject);
                }
            }
            // UnassignRCPButton removes the overlay from selectedButtons through UnselectButton.
            // The list shrinks, so i is stepped back to read the same position again. Overlays
            // without a button stay in the list and are passed over.
            for(int i=0; i<selectedButtons.Count; i++)
            {
                if (selectedButtons[i].RCPButton != null)
                {
                    this.UnassignRCPButton(selectedButtons[i].RCPButton);
                    i--;
                }
            }
            for (int i = 0; i < cloneButtonStructs.Count; i++)
            {
                CloneButtonStruct currentCloneStruct = cloneButtonStructs[i];
                // Only clones whose shifted index falls inside destPanel are recreated. The others
                // were already unassigned above and are not placed anywhere.
                int destButtonIndex = currentCloneStruct.cloneOfRCPButton.Index + xFactor + numButtonsAcross * yFactor;
                if ((destButtonIndex >= 0) && (destButtonIndex < (int)destPanel._panelSize))
                {
                    unassignedButton = destPanel.buttonOverlays[destButtonIndex];
                    unassignedButton.Selected = true;
                    destPanel.selectedButtons.Add(unassignedButton);
                    // A destination overlay still has a button only when it was not one of the
                    // sources unassigned above, for example on another panel. That button takes
                    // the clone's style and is regrouped at the clone's physical order position.
                    if (unassignedButton.RCPButton != null)
                    {
                        unassignedButton.RCPButton.RCPButtonStyleName = currentCloneStruct.cloneOfRCPButton.RCPButtonStyleName;
                        unassignedButton.RCPButton.RemoveFromGroup();
                        unassignedButton.RCPButton.InsertIntoGroup(currentCloneStruct.cloneOfRCPButton.Group, currentCloneStruct.cloneOfRCPButton.PhysicalOrderIndex);
                        newLEDOutput = unassignedButton.RCPButton.LEDOutputEntry;
                        if (newLEDOutput == null)
                        {
                            newLEDOutput = destPanel.FindAndAssignLocalStyleToLEDOutput(destPanel.RCPPanel, unassignedButton.RCPButton, currentCloneStruct.styleName);
                        }
                        // Applies the clone's StyleName together with the copied parameter list
                        // and parameter table, restoring what the source LED held.
                        newLEDOutput.AssignStyleNameAndParameters(currentCloneStruct.cloneOfRCPButton.StyleName, currentCloneStruct.cloneOfAssignedParameters, currentCloneStruct.cloneOfAssignedParameterObjects);
                        newLEDOutput.UpdateRawExpression();
                    }
                    else
                    {
                        // The new button belongs to the destination panel, which also names its LED.
                        RCPButton newButton = new RCPButton(destPanel, unassignedButton, null);
                        newButton.RCPButtonStyleName = currentCloneStruct.cloneOfRCPButton.RCPButtonStyleName;
                        newLEDOutput = destPanel.FindAndAssignLocalStyleToLEDOutput(destPanel.RCPPanel, newButton, currentCloneStruct.styleName);
                        // Marks the overlay as assigned and adds the button straight to
                        // destPanel's list, then places it in the clone's group at the clone's
                        // physical order position before linking the overlay to it.
                        unassignedButton.AssignButton();
                        destPanel.panelButtons.Add(newButton);
                        newButton.InsertIntoGroup(currentCloneStruct.cloneOfRCPButton.Group, currentCloneStruct.cloneOfRCPButton.PhysicalOrderIndex);
                        unassignedButton.RCPButton = newButton;
                        newLEDOutput.AssignStyleNameAndParameters(currentCloneStruct.cloneOfRCPButton.StyleName, currentCloneStruct.cloneOfAssignedParameters, currentCloneStruct.cloneOfAssignedParameterObjects);
                        // After the copied parameters are applied, %PN and %BT are rebound to the
                        // new button and its panel.
                        ApplyPanelAndButtonObjectParameters(newLEDOutput.GetExpressionLevelParameters(), newButton);
                        newLEDOutput.UpdateRawExpression();
                    }
                    updated = true;
                }
            }

            // The session is marked modified only if at least one button was placed.
            if (updated)
            {
                frmTallySystem.SetModifiedSession(true, false);
            }
        }

        /// <summary>
        /// Binds the %PN parameter in control to the button's panel and the %BT parameter to the
        /// button itself.
        /// </summary>
        public void ApplyPanelAndButtonObjectParameters(DescriptiveExpression control, RCPButton button)
        {
            control.ReassignParameter("%PN", new InputParameter(button.Panel, "RCPPanel"), true);
            control.ReassignParameter("%BT", new InputParameter(button, "RCPButton"), true);
        }
        #endregion

        #region Handling Event Actions

        #region CONTEXT MENU FUNCTIONS
        /// <summary>
        /// Menu shown after a drop of other objects onto a grouped target; each handler reads the
        /// stored dragDropAssignment to know what to assign. An ampersand in an item's text marks
        /// its keyboard access key.
        /// </summary>
        private ContextMenuStrip GetDragDropContextMenuForGroup()
        {
            ContextMenuStrip dragDropMenu = new ContextMenuStrip();
            dragDropMenu.BackColor = Color.GhostWhite;
            dragDropMenu.ShowCheckMargin = false;
            dragDropMenu.ShowImageMargin = false;

            dragDropMenu.Items.Add("Assign &all items to each button in group order");
            dragDropMenu.Items[0].Click += new EventHandler(RCPPanelObject_AssignAllToButtonsInGroup_Click);
            dragDropMenu.Items.Add("Assign &each item to an individual button in group order");
            dragDropMenu.Items[1].Click += new EventHandler(RCPPanelObject_AssignEachToButtonsInGroup_Click);
            dragDropMenu.Items.Add("Assign all items &only to this button");
            dragDropMenu.Items[2].Click += new EventHandler(RCPPanelObject_AssignSingleButton_Click);

            return dragDropMenu;
        }

        /// <summary>
        /// Same three choices as the group menu, but for a selection. The first two items call the
        /// layout control's selection methods instead of this panel's group methods.
        /// </summary>
        private ContextMenuStrip GetDragDropContextMenuForSelection()
        {
            ContextMenuStrip dragDropMenu = new ContextMenuStrip();
            dragDropMenu.BackColor = Color.GhostWhite;
            dragDropMenu.ShowCheckMargin = false;
            dragDropMenu.ShowImageMargin = false;

            dragDropMenu.Items.Add("Assign &all items to each button in the selection");
            dragDropMenu.Items[0].Click += new EventHandler(RCPPanelObject_AssignAllToButtonsInSelection_Click);
            dragDropMenu.Items.Add("Assign &each item to an individual button in the selection");
            dragDropMenu.Items[1].Click += new EventHandler(RCPPanelObject_AssignEachToButtonsInSelection_Click);
            dragDropMenu.Items.Add("Assign all items &only to this button");
            dragDropMenu.Items[2].Click += new EventHandler(RCPPanelObject_AssignSingleButton_Click);

            return dragDropMenu;
        }


        /// <summary>
        /// The first two items only show the panel ID and device name and have no click handlers.
        /// The move submenu lists every other layout, and it is disabled when only one layout
        /// exists.
        /// </summary>
        private ContextMenuStrip GetRightClickContextMenu()
        {
            ContextMenuStrip rightClickMenu = new ContextMenuStrip();
            rightClickMenu.BackColor = Color.GhostWhite;
            rightClickMenu.ShowCheckMargin = false;
            rightClickMenu.ShowImageMargin = true;

            rightClickMenu.Items.Add("Panel ID: " + ID.ToString());
            rightClickMenu.Items.Add("Panel: " + GetRCPPanel().Name);
           
            rightClickMenu.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem moveLayout = (ToolStripMenuItem)rightClickMenu.Items.Add("&Move to RCP Layout");

            if (Tables.RCPLayoutList.Count > 1)
            {
                foreach (RCPLayout l in Tables.RCPLayoutList)
                {
                    // The current layout is left out by comparing each layout's grid with the
                    // control's LayoutSource.
                    if (l.Layout != rcpLayoutControl.LayoutSource)
                    {
                        moveLayout.DropDownItems.Add(l.Name).Click += new EventHandler(RCPPanelObject_MoveToLayout_Click);
                    }
                }
            }
            else
            {
                moveLayout.Enabled = false;
            }

            rightClickMenu.Items.Add("&Remove").Click += new EventHandler(RCPPanelObject_RemovePanel_Click);

            return rightClickMenu;
        }

        /// <summary>
        /// Looks up the target layout by the clicked item's text, so the layout name is what
        /// identifies it. If no layout has that name, nothing happens.
        /// </summary>
        private void RCPPanelObject_MoveToLayout_Click(object sender, EventArgs e)
        {
            RCPLayout targetLayout = Tables.GetRCPLayout(((ToolStripItem)sender).Text);
            if (targetLayout != null)
            {
                this.MoveToLayout(targetLayout);
                rcpLayoutControl.Invalidate();
            }
        }
        /// <summary>
        /// Casts the stored drop references back to the list type that the assignment methods take.
        /// </summary>
        private void RCPPanelObject_AssignAllToButtonsInGroup_Click(object sender, EventArgs e)
        {
            AssignAllObjectsToEachButtonInGroup((List<TargetReferenceObject>)dragDropAssignment.dragDropReferences, dragDropAssignment.assignmentButton);
        }

        private void RCPPanelObject_AssignEachToButtonsInGroup_Click(object sender, EventArgs e)
        {
            AssignSingleObjectToEachButtonInGroup((List<TargetReferenceObject>)dragDropAssignment.dragDropReferences, dragDropAssignment.assignmentButton);
        }

        private void RCPPanelObject_AssignSingleButton_Click(object sender, EventArgs e)
        {
            // The single-button choice is delegated to rcpLayoutControl, not to this panel's
            // AssignAllObjectsToSingleButton.
            rcpLayoutControl.AssignAllObjectsToSingleButton((List<TargetReferenceObject>)dragDropAssignment.dragDropReferences, dragDropAssignment.assignmentButton);
        }

        private void RCPPanelObject_AssignAllToButtonsInSelection_Click(object sender, EventArgs e)
        {

            rcpLayoutControl.AssignAllObjectsToEachButtonInSelection((List<TargetReferenceObject>)dragDropAssignment.dragDropReferences, dragDropAssignment.assignmentButton);
        }

        private void RCPPanelObject_AssignEachToButtonsInSelection_Click(object sender, EventArgs e)
        {
            rcpLayoutControl.AssignSingleObjectToEachButtonInSelection((List<TargetReferenceObject>)dragDropAssignment.dragDropReferences, dragDropAssignment.assignmentButton);
        }

        /// <summary>
        /// Assigns only referencedObjects[0] to the overlay. An empty position gets a button and
        /// LED from that object's default LED expression, then the object as a parameter. An
        /// assigned button with an LED only gets the parameter. A button without an LED is logged
        /// and left unchanged.
        /// </summary>
        public void AssignSingleObjectToButton(List<TargetReferenceObject> referencedObjects, RCPButtonOverlay assignedOverlay)
        {
            bool success = false;
            int i = 0;
            if (assignedOverlay.RCPButton == null)
            {
                CPanelLED newLEDOutput;
                StatusDeviceControlExpression controlExpression = null;
                controlExpression = Tables.GetDefaultLEDExpression(referencedObjects[0].type);
                if (controlExpression != null)
                {
                    success = AssignControlExpressionToButton(assignedOverlay, controlExpression, true);
                    if (success)
                    {
                        newLEDOutput = assignedOverlay.RCPButton.LEDOutputEntry;
                        newLEDOutput.GetExpressionLevelParameters().AddParameter(referencedObjects[0], NodeName.ConvertFromDragDropType(referencedObjects[0].type));
                        newLEDOutput.UpdateRawExpression();
                        frmTallySystem.mainFormControl.UpdateTSIConfiguration(newLEDOutput);
                    }
                }
            }
            else if (assignedOverlay.RCPButton.LEDOutputEntry != null)
            {
                // i is still 0 here, so this also uses the first reference. The configuration is
                // pushed only when AddParameter reports a change.
                bool updateParams = assignedOverlay.RCPButton.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[i], NodeName.ConvertFromDragDropType(referencedObjects[i].type));
                assignedOverlay.RCPButton.LEDOutputEntry.UpdateRawExpression();
                if (updateParams)
                {
                    frmTallySystem.mainFormControl.UpdateTSIConfiguration(assignedOverlay.RCPButton.LEDOutputEntry);
                }
                success = true;
            }
            else
            {
                Trace.LogError("No LED output entry for button index " + assignedOverlay.Index + ".  Cannot assign dragged-in parameter.");
            }
            if (success)
            {
                frmTallySystem.SetModifiedSession(true, false);
            }
        }

        /// <summary>
        /// Adds every reference as a parameter to each button in assignmentButton's group. Example:
        /// 3 buttons and 2 references give 6 parameter additions but 3 configuration pushes, one
        /// per button after its inner loop. Buttons without LEDs are logged and skipped.
        /// </summary>
        public void AssignAllObjectsToEachButtonInGroup(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
        {
            bool success = false;
            RCPButtonGroup assignmentGroup = assignmentButton.Group;
            int i = 0;
            foreach (RCPButton rh in assignmentGroup.GetAssignedButtons())
            {
                i = 0;
                while (i < referencedObjects.Count)
                {
                    if (rh.LEDOutputEntry != null)
                    {
                        rh.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[i], NodeName.ConvertFromDragDropType(referencedObjects[i].type));
                        rh.LEDOutputEntry.UpdateRawExpression();
                        success = true;
                    }
                    else
                    {
                        Trace.LogError("No LED output entry for button index " + rh.Index + ".  Cannot assign dragged-in parameter.");
                    }
                    i++;
                }
                if (rh.LEDOutputEntry != null)
                {
                    frmTallySystem.mainFormControl.UpdateTSIConfiguration(rh.LEDOutputEntry);
                }
            }
            if (success)
            {
                frmTallySystem.SetModifiedSession(true, false);
            }
        }

        /// <summary>
        /// Pairs reference i with the group button whose PhysicalOrderIndex is i, and stops when
        /// either the references or the buttons run out. Example: 5 references on a 3-button group
        /// assign references 0 to 2 to positions 0 to 2 and leave references 3 and 4 unused. A
        /// position with no matching button gets nothing.
        /// </summary>
        public void AssignSingleObjectToEachButtonInGroup(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
        {
            bool success = false;
            RCPButtonGroup assignmentGroup = assignmentButton.Group;
            int i = 0;
            while ((i < referencedObjects.Count) && (i < assignmentGroup.GetAssignedButtons().Count))
            {
                
                // The inner loop stops at the first button with the matching order index, whether
                // or not that button had an LED.
                foreach (RCPButton rh in assignmentGroup.GetAssignedButtons())
                {
                    if (rh.PhysicalOrderIndex == i)
                    {
                        if (rh.LEDOutputEntry != null)
                        {
                            rh.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[i], NodeName.ConvertFromDragDropType(referencedObjects[i].type));
                            rh.LEDOutputEntry.UpdateRawExpression();
                            frmTallySystem.mainFormControl.UpdateTSIConfiguration(rh.LEDOutputEntry);
                            success = true;
                            break;
                        }
                        else
                        {
                            Trace.LogError("No LED output entry for button index " + rh.Index + ".  Cannot assign dragged-in parameter.");
                        }
                        break;
                    }
                }
                i++;
            }
            if (success)
            {
                frmTallySystem.SetModifiedSession(true, false);
            }
        }

        /// <summary>
        /// Adds each reference to one button's LED and pushes the configuration after each
        /// addition. When the button has no LED, it logs one error per reference.
        /// </summary>
        public void AssignAllObjectsToSingleButton(List<TargetReferenceObject> referencedObjects, RCPButton assignmentButton)
        {
            bool success = false;
            RCPButton rButton = assignmentButton;
            int i = 0;
            while (i < referencedObjects.Count)
            {
                if (rButton.LEDOutputEntry != null)
                {
                    rButton.LEDOutputEntry.GetExpressionLevelParameters().AddParameter(referencedObjects[i], NodeName.ConvertFromDragDropType(referencedObjects[i].type));
                    rButton.LEDOutputEntry.UpdateRawExpression();
                    frmTallySystem.mainFormControl.UpdateTSIConfiguration(rButton.LEDOutputEntry);
                    success = true;
                }
                else
                {
                    Trace.LogError("No LED output entry for button index " + rButton.Index + ".  Cannot assign dragged-in parameter.");
                }
                i++;
            }
            if (success)
            {
                frmTallySystem.SetModifiedSession(true, false);
            }
        }

        /// <summary>
        /// Asks for confirmation first, and a No leaves the panel untouched. On Yes it releases the
        /// buttons and LEDs, removes the panel from the layout and marks the session modified.
        /// </summary>
        private void RCPPanelObject_RemovePanel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to remove the panel from the layout?", "Remove Panel",
                           MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            OnRemove();
            rcpLayoutControl.RemoveRCPPanelFromLayout(this);
            frmTallySystem.SetModifiedSession(true, false);
        }
        #endregion

        /// <summary>
        /// Tears down the panel's assignments. Each button is unassigned, which sets its LED to
        /// "OFF", and the selection is cleared. Then every LED of the CPanel tied to this device is
        /// removed from the configuration and the tables, and the output name tree is refreshed.
        /// </summary>
        public override void OnRemove()
        {
            // Always takes index 0, because UnassignRCPButton removes that button from
            // panelButtons.
            while (panelButtons.Count > 0)
            {
                UnassignRCPButton(panelButtons[0]);
            }
            panelButtons.Clear();
            selectedButtons.Clear();
            for (int i = 0; i < Tables.controlPanelList.Count; i++)
            {
                if (Tables.controlPanelList[i].ControlPanel == GetRCPPanel())
                {
                    // The step clause leaves j at 0, so each pass works on the LED at index 0
                    // after the previous one has been removed.
                    for (int j = 0; j < Tables.controlPanelList[i].PanelLEDs.Count; j--, j++)
                    {
                        frmTallySystem.mainFormControl.RemoveTSIConfiguration(Tables.controlPanelList[i].PanelLEDs[j]);
                        Tables.RemoveAt(Tables.controlPanelList[i].PanelLEDs, j);
                    }
                }
            }
            frmTallySystem.mainFormControl.UpdateTreeListGPIOutputNames();
        }

        /// <summary>
        /// Shows as "Panel: " plus the ID, for example "Panel: 5".
        /// </summary>
        public override string ToString()
        {
            return "Panel: " + ID;
        }

        /// <summary>
        /// Moves this panel to another layout, which must be an RCPLayout. The old grid is captured
        /// before rcpLayout is replaced. The panel is then added to and selected on the new grid,
        /// and only after that removed from the old grid's selection and object list. Buttons and
        /// LEDs are not changed by this method.
        /// </summary>
        public override void MoveToLayout(LayoutTable layoutWall)
        {
            RCPLayout rcpLayoutWall = (RCPLayout)layoutWall;
            LayoutGrid layoutGrid = rcpLayout.Layout;

            rcpLayoutWall.Layout.AddLayoutObject(this, null);
            rcpLayoutWall.Layout.SelectObject(this);
            rcpLayout = rcpLayoutWall;

            layoutGrid.SelectedObjects.Remove(this);
            layoutGrid.GridObjects.Remove(this);
        }
        #endregion
    }
}
