/*
 * Draws a tile's labels inside the area of the display layer it was given. The top-left corner
 * gets the referenced object's name, or "(no UMD)" when there is none. Layout is read from that
 * layer each time the overlay paints, and it keeps no state of its own.
 */
using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Labels drawn over a tile's monitors: the referenced UMD's name and each monitor's section
    /// number.
    /// </summary>
    public class UMDInfoOverlay : ObjectOverlay
    {
        private readonly DisplayObject _display;
        private readonly ObjectOverlay _displayOverlay;

        public UMDInfoOverlay(DisplayObject display, ObjectOverlay displayOverlay)
        {
            _display = display;
            _displayOverlay = displayOverlay;
        }

        public override void Paint(Graphics g)
        {
            Rectangle area = _displayOverlay.Boundary;
            using (Font font = new Font("Arial", 7))
            {
                string name = (_display.ReferencedObject == null) ? "(no UMD)" : _display.ReferencedObject.ToString();
                g.DrawString(name, font, Brushes.LightGray, area.X + 3, area.Y + 3);
                // Only a UMDTripleDisplayOverlay gets monitor numbers. They run from 1 in the
                // order of its display areas, which is left to right; any other layer shows just
                // the name.
                UMDTripleDisplayOverlay monitors = _displayOverlay as UMDTripleDisplayOverlay;
                if (monitors != null)
                {
                    Rectangle[] areas = monitors.GetDisplayAreas();
                    for (int i = 0; i < areas.Length; i++)
                    {
                        g.DrawString((i + 1).ToString(), font, Brushes.Gray, areas[i].Right - 10, areas[i].Bottom - 13);
                    }
                }
            }
        }
    }
}
