/*
 * Keeps a tool strip's two check buttons and a MonitorWallControl's pan and full-screen modes in
 * step, in both directions. A click on a button writes its new checked state into the control. The
 * control's LayoutModeChanged event copies the control's modes back onto the buttons.
 * SetParentMonitorWallControl must be called before the buttons have any effect. Until then a
 * click only toggles the check mark.
 */
using System;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Tool strip above a layout editor (monitor wall or RCP layout) with its Pan and Full Screen
    /// switches; the buttons follow the editor when it changes mode itself.
    /// </summary>
    public class MonitorWallLayoutEditorControlStrip : ToolStrip
    {
        /// <summary>
        /// Null until SetParentMonitorWallControl is called. The click handlers test it before use.
        /// </summary>
        protected MonitorWallControl _parentControl;
        private readonly ToolStripButton _panButton;
        private readonly ToolStripButton _fullScreenButton;

        public MonitorWallLayoutEditorControlStrip()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            _panButton = new ToolStripButton("Pan");
            _panButton.CheckOnClick = true;
            _panButton.ToolTipText = "Drag the layout with the mouse to scroll it";
            // CheckOnClick flips Checked before Click is raised, so the handler passes the state
            // the user just chose.
            _panButton.Click += (s, e) =>
            {
                if (_parentControl != null)
                {
                    _parentControl.PanLayout = _panButton.Checked;
                }
            };
            _fullScreenButton = new ToolStripButton("Full Screen");
            _fullScreenButton.CheckOnClick = true;
            _fullScreenButton.ToolTipText = "Show the layout over the whole window (Esc returns)";
            _fullScreenButton.Click += (s, e) =>
            {
                if (_parentControl != null)
                {
                    _parentControl.FullScreenLayout = _fullScreenButton.Checked;
                }
            };
            Items.Add(_panButton);
            Items.Add(_fullScreenButton);
        }

        /// <summary>
        /// The editor the buttons act on.
        /// </summary>
        public void SetParentMonitorWallControl(MonitorWallControl control)
        {
            // Unhooking the previous control stops its later mode changes from overwriting the
            // buttons once another control is attached.
            if (_parentControl != null)
            {
                _parentControl.LayoutModeChanged -= ParentControl_LayoutModeChanged;
            }
            _parentControl = control;
            if (control != null)
            {
                control.LayoutModeChanged += ParentControl_LayoutModeChanged;
                // The immediate call makes the buttons show the new control's current modes.
                ParentControl_LayoutModeChanged(control, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Setting Checked does not raise Click, so copying the state onto the button does not
        /// write it back to the control.
        /// </summary>
        public void SetPanLayoutButtonCheckState(bool state)
        {
            _panButton.Checked = state;
        }

        public void SetFullScreenButtonCheckState(bool state)
        {
            _fullScreenButton.Checked = state;
        }

        private void ParentControl_LayoutModeChanged(object sender, EventArgs e)
        {
            SetPanLayoutButtonCheckState(_parentControl.PanLayout);
            SetFullScreenButtonCheckState(_parentControl.FullScreenLayout);
        }
    }
}
