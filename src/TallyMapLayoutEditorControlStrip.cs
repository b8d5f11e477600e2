/*
 * Adds Swap Axes and Freeze Axes toggle buttons after a separator on the inherited editor strip.
 * Each click acts only when the inherited _parentControl is a TallyMapControl: it changes the
 * map's layout, then sets the button's checked state and tooltip from the map's resulting flag and
 * marks the session as modified.
 */
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Tool strip above the tally map editor: Pan and Full Screen, plus Swap Axes (inputs down or
    /// across) and Freeze Axes (labels stay put while the grid scrolls).
    /// </summary>
    public class TallyMapLayoutEditorControlStrip : MonitorWallLayoutEditorControlStrip
    {
        private readonly ToolStripButton _swapAxisButton;
        private readonly ToolStripButton _freezeAxisButton;

        public TallyMapLayoutEditorControlStrip()
        {
            _swapAxisButton = new ToolStripButton("Swap Axes");
            _swapAxisButton.Click += (s, e) =>
            {
                TallyMapControl map = _parentControl as TallyMapControl;
                if (map != null)
                {
                    map.FlipAxis();
                    // The button is set from the map's FlipAxisLayout as read after FlipAxis, not
                    // from a local toggle, so it matches the map's actual state.
                    UpdateSwapAxisButtonImage(map.FlipAxisLayout);
                    frmTallySystem.SetModifiedSession(true, false);
                }
            };
            _freezeAxisButton = new ToolStripButton("Freeze Axes");
            _freezeAxisButton.Click += (s, e) =>
            {
                TallyMapControl map = _parentControl as TallyMapControl;
                if (map != null)
                {
                    // Freezing is toggled by passing the negation of the map's current flag; the
                    // button is then set from the flag read back.
                    map.FreezeAxis(!map.FreezeAxisFlag);
                    UpdateFreezeAxisButtonImage(map.FreezeAxisFlag);
                    frmTallySystem.SetModifiedSession(true, false);
                }
            };
            Items.Add(new ToolStripSeparator());
            Items.Add(_swapAxisButton);
            Items.Add(_freezeAxisButton);
            // Only the swap button is set up here, showing inputs running down; the freeze button
            // starts unchecked with no tooltip until UpdateFreezeAxisButtonImage is called.
            UpdateSwapAxisButtonImage(false);
        }

        /// <summary>
        /// Shows whether the inputs run across (flipped) or down.
        /// </summary>
        public void UpdateSwapAxisButtonImage(bool flipped)
        {
            _swapAxisButton.Checked = flipped;
            _swapAxisButton.ToolTipText = flipped ? "Inputs run across; click to list them down" : "Inputs run down; click to list them across";
        }

        public void UpdateFreezeAxisButtonImage(bool frozen)
        {
            _freezeAxisButton.Checked = frozen;
            _freezeAxisButton.ToolTipText = frozen ? "Axis labels stay in place while scrolling" : "Axis labels scroll with the grid";
        }
    }
}
