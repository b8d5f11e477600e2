namespace TallyConsoleApplication
{
    /// <summary>
    /// A button assigned to a slot of an RCP panel: the LED output it drives, its own style (if
    /// any), and its group with its place in the group's order.
    /// </summary>
    public class RCPButton
    {
        #region Fields
        private readonly RCPPanelObject _panel;
        private readonly RCPButtonOverlay _overlay;
        private RCPButtonGroup _group;
        private int _orderIndex = -1;
        private int _pendingOrderIndex = -1;
        #endregion

        #region Init
        /// <summary>
        /// Joins the group, if one is given, at the end of its order.
        /// </summary>
        public RCPButton(RCPPanelObject panel, RCPButtonOverlay overlay, RCPButtonGroup group)
        {
            _panel = panel;
            _overlay = overlay;
            if (group != null)
            {
                AddToGroup(group);
            }
        }

        /// <summary>
        /// A copy that shares the panel, slot, LED output and group, but is not added to the
        /// group's button list.
        /// </summary>
        public RCPButton Clone()
        {
            return (RCPButton)MemberwiseClone();
        }
        #endregion

        #region Properties
        public RCPPanelObject Panel
        {
            get { return _panel; }
        }

        public RCPButtonOverlay RCPButtonOverlay
        {
            get { return _overlay; }
        }

        /// <summary>
        /// The zero-based slot on the panel.
        /// </summary>
        public int Index
        {
            get { return _overlay.Index; }
        }

        public CPanelLED LEDOutputEntry { get; set; }

        public RCPButtonGroup Group
        {
            get { return _group; }
        }

        /// <summary>
        /// The button's own style; null or empty when it follows its group's style.
        /// </summary>
        public string RCPButtonStyleName { get; set; }

        /// <summary>
        /// The style in force: the button's own, otherwise its group's.
        /// </summary>
        public string StyleName
        {
            get
            {
                if (string.IsNullOrEmpty(RCPButtonStyleName) && (_group != null))
                {
                    return _group.StyleName;
                }
                return RCPButtonStyleName;
            }
        }

        /// <summary>
        /// The saved place in the group's order; -1 when not in a group.
        /// </summary>
        public int PhysicalOrderIndex
        {
            get { return _orderIndex; }
        }

        /// <summary>
        /// The place given while the group is being reordered, before it is committed.
        /// </summary>
        public int PhysicalPendingOrderIndex
        {
            get { return _pendingOrderIndex; }
        }

        /// <summary>
        /// The position among the group's buttons sorted by order; -1 when not in a group.
        /// </summary>
        public int LogicalOrderIndex
        {
            get { return (_group == null) ? -1 : _group.GetLogicalIndex(this); }
        }
        #endregion

        #region Order and group
        public void SetOrderIndex(int index)
        {
            _orderIndex = index;
        }

        public void SetPendingOrderIndex(int index)
        {
            _pendingOrderIndex = index;
        }

        public static int CompareRCPButtonOrderIndex(RCPButton a, RCPButton b)
        {
            return a.PhysicalOrderIndex.CompareTo(b.PhysicalOrderIndex);
        }

        /// <summary>
        /// Moves the button to the end of the group's order. A button without a style of its own
        /// takes the group's style on its LED output.
        /// </summary>
        public void AddToGroup(RCPButtonGroup group)
        {
            if (group == null)
            {
                return;
            }
            InsertIntoGroup(group, group.NextOrderIndex());
            if (string.IsNullOrEmpty(RCPButtonStyleName))
            {
                group.ApplyStyleToButton(this);
            }
        }

        /// <summary>
        /// Moves the button into the group at a given place in its order; a null group leaves the
        /// button ungrouped.
        /// </summary>
        public void InsertIntoGroup(RCPButtonGroup group, int physicalIndex)
        {
            RemoveFromGroup();
            if (group != null)
            {
                _group = group;
                _orderIndex = physicalIndex;
                group.AddButton(this);
            }
        }

        public void RemoveFromGroup()
        {
            if (_group != null)
            {
                RCPButtonGroup group = _group;
                _group = null;
                _orderIndex = -1;
                group.RemoveButton(this);
            }
        }
        #endregion

        public override string ToString()
        {
            return "P" + _panel.PanelID + "-BTN" + (Index + 1);
        }
    }
}
