using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A named group of RCP buttons, across panels and layouts, in an order; buttons without a
    /// style of their own show the group's style.
    /// </summary>
    public class RCPButtonGroup : TableEntry
    {
        private string _styleName;
        private readonly List<RCPButton> _buttons = new List<RCPButton>();
        private SortableBindingList<RCPMacroDefinition> _macroDefinitionList = new SortableBindingList<RCPMacroDefinition>();

        /// <summary>
        /// The RCP macros defined for the group's buttons.
        /// </summary>
        public SortableBindingList<RCPMacroDefinition> MacroDefinitionList
        {
            get { return _macroDefinitionList; }
            set { _macroDefinitionList = value; }
        }

        /// <summary>
        /// Setting it restyles the LED outputs of the member buttons that have no style of their
        /// own.
        /// </summary>
        public string StyleName
        {
            get { return _styleName; }
            set
            {
                _styleName = value;
                foreach (RCPButton b in _buttons)
                {
                    if (string.IsNullOrEmpty(b.RCPButtonStyleName))
                    {
                        ApplyStyleToButton(b);
                    }
                }
            }
        }

        /// <summary>
        /// The group's own list, not a copy: removing a button from the group shrinks it.
        /// </summary>
        public List<RCPButton> GetAssignedButtons()
        {
            return _buttons;
        }

        public void RemoveButton(RCPButton button)
        {
            _buttons.Remove(button);
        }

        internal void AddButton(RCPButton button)
        {
            if (!_buttons.Contains(button))
            {
                _buttons.Add(button);
            }
        }

        /// <summary>
        /// One past the highest order index in the group.
        /// </summary>
        internal int NextOrderIndex()
        {
            int next = 0;
            foreach (RCPButton b in _buttons)
            {
                if (b.PhysicalOrderIndex >= next)
                {
                    next = b.PhysicalOrderIndex + 1;
                }
            }
            return next;
        }

        internal int GetLogicalIndex(RCPButton button)
        {
            List<RCPButton> sorted = new List<RCPButton>(_buttons);
            sorted.Sort(RCPButton.CompareRCPButtonOrderIndex);
            return sorted.IndexOf(button);
        }

        /// <summary>
        /// Puts the group's style on the button's LED output and sends the change to the TSI.
        /// </summary>
        internal void ApplyStyleToButton(RCPButton button)
        {
            CPanelLED led = button.LEDOutputEntry;
            if (led != null && !string.IsNullOrEmpty(_styleName))
            {
                led.ControlStyleName = _styleName;
                led.UpdateRawExpression();
                frmTallySystem.mainFormControl.UpdateTSIConfiguration(led);
            }
        }
    }
}
