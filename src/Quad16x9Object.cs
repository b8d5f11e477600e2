/*
 * Draws a monitor tile as a two-by-two grid of quadrants and sends clicks and drops to the
 * quadrant under the pointer. UpdatePosition derives the height from the width and stores each
 * quadrant's area and strip placement. Painting, drag-drop and the context menu all hit-test
 * against those stored areas, so UpdatePosition must run after any move or resize.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A 16:9 monitor split into four quadrants (A to D, left to right, top to bottom), each with
    /// its own UMD text strip along its bottom edge.
    /// </summary>
    public class Quad16x9Object : LayoutObject
    {
        #region Constants, structures and fields
        /// <summary>
        /// Starting size; 240 * 9 / 16 gives exactly 135, so UpdatePosition keeps this height
        /// unchanged.
        /// </summary>
        public const int INITIAL_WIDTH = 240;
        public const int INITIAL_HEIGHT = 135;
        private const int TOTAL_OBJECTS = 4;
        private const int TEXT_HEIGHT = 15;

        /// <summary>
        /// One quadrant: its rectangle and the text strip that shows its UMD.
        /// </summary>
        public class ContainerItem
        {
            public DisplayObject displayObject;
            /// <summary>
            /// Quadrant rectangle in layout coordinates, rewritten by every UpdatePosition call and
            /// used for all hit tests.
            /// </summary>
            public Rectangle area;
        }

        /// <summary>
        /// Index 0 to 3 is quadrant A to D; the letter shown is 'A' plus the index.
        /// </summary>
        private readonly ContainerItem[] _items = new ContainerItem[TOTAL_OBJECTS];
        #endregion

        #region Init
        public Quad16x9Object(Point p)
        {
            LayoutObjectType = LayoutObjectType.UMD_QUAD_16x9;
            Width = INITIAL_WIDTH;
            Height = INITIAL_HEIGHT;
            Left = p.X;
            Top = p.Y;
            for (int i = 0; i < TOTAL_OBJECTS; i++)
            {
                _items[i] = new ContainerItem();
                // Placed at p only until UpdatePosition below moves and sizes each strip.
                _items[i].displayObject = new DisplayObject(p);
            }
            UpdatePosition();
        }
        #endregion

        #region Quadrants
        public int TotalObjects
        {
            get { return TOTAL_OBJECTS; }
        }

        public ContainerItem GetContainerItem(int index)
        {
            return _items[index];
        }

        /// <summary>
        /// Sets the live text of a quadrant, 1 (A) to 4 (D); other numbers are ignored.
        /// </summary>
        public void SetSectionText(int quadrant, string text)
        {
            // Example: quadrant 3 writes _items[2], quadrant C; only section 1 of its strip is
            // set.
            if (quadrant >= 1 && quadrant <= TOTAL_OBJECTS)
            {
                _items[quadrant - 1].displayObject.SetSectionText(1, text);
            }
        }

        private ContainerItem GetContainerItemAt(Point p)
        {
            // Returns the first area containing p. Rectangle.Contains excludes the right and
            // bottom edges, so a point on a shared edge falls to the right or lower quadrant, and
            // a point outside all four gives null.
            foreach (ContainerItem item in _items)
            {
                if (item.area.Contains(p))
                {
                    return item;
                }
            }
            return null;
        }

        public override bool HasUMDDeviceReference(UMDDevice umdDevice)
        {
            foreach (ContainerItem item in _items)
            {
                if (item.displayObject.HasUMDDeviceReference(umdDevice))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Layout and painting
        /// <summary>
        /// Keeps the 16:9 shape from the width, then places the quadrants and their strips.
        /// </summary>
        public override void UpdatePosition()
        {
            Height = Width * 9 / 16;
            int w = Width / 2;
            int h = Height / 2;
            for (int i = 0; i < TOTAL_OBJECTS; i++)
            {
                // i % 2 picks the column and i / 2 the row. Example with Width 240 at (0,0): w =
                // 120 and h = 67, so D (i = 3) is (120, 67, 120, 67) and its strip top is 134 - 15
                // = 119.
                Rectangle area = new Rectangle(Left + (i % 2) * w, Top + (i / 2) * h, w, h);
                DisplayObject d = _items[i].displayObject;
                _items[i].area = area;
                d.Left = area.X;
                d.Width = area.Width;
                d.Height = TEXT_HEIGHT;
                d.Top = area.Bottom - TEXT_HEIGHT;
                d.UpdatePosition();
            }
        }

        public override void Paint(Graphics g)
        {
            g.FillRectangle(Brushes.Black, Boundary);
            using (Font font = new Font("Arial", 7))
            {
                for (int i = 0; i < TOTAL_OBJECTS; i++)
                {
                    ContainerItem item = _items[i];
                    object umd = item.displayObject.ReferencedObject;
                    // Example: C with no UMD shows "C"; with one it shows "C: " plus the
                    // referenced object's text.
                    string label = ((char)('A' + i)).ToString() + ((umd == null) ? "" : ": " + umd);
                    g.DrawString(label, font, Brushes.LightGray, item.area.X + 3, item.area.Y + 3);
                    item.displayObject.Paint(g);
                    // The outline is drawn after the strip so it stays visible on top; the outer
                    // border follows last.
                    g.DrawRectangle(Pens.DimGray, item.area);
                }
            }
            g.DrawRectangle(Pens.Gray, Boundary);
        }
        #endregion

        #region Mouse and drag-drop
        /// <summary>
        /// A dropped UMD goes to the quadrant under the drop point.
        /// </summary>
        public override bool OnDragDrop(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            // The hit test uses virtual coordinates, but the raw x and y are passed on to the
            // quadrant's display object; the result is false when no quadrant is under the drop.
            ContainerItem item = GetContainerItemAt(((MonitorWallControl)sender).GetVirtualMouseLocation(x, y));
            return (item != null) && item.displayObject.OnDragDrop(sender, x, y, ddObject, ref updateObject);
        }

        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            MonitorWallControl control = (MonitorWallControl)sender;
            ContainerItem item = GetContainerItemAt(control.GetVirtualMouseLocation(e));
            // The hit test runs first, yet only a right-click on a quadrant opens the menu.
            if (e.Button != MouseButtons.Right || item == null)
            {
                return;
            }
            ContextMenuStrip menu = new ContextMenuStrip();
            string quadrant = ((char)('A' + System.Array.IndexOf(_items, item))).ToString();
            object umd = item.displayObject.ReferencedObject;
            menu.Items.Add("Quadrant " + quadrant + ": " + ((umd == null) ? "(No UMD assigned)" : umd.ToString())).Enabled = false;
            menu.Items.Add(new ToolStripSeparator());
            ToolStripItem clear = menu.Items.Add("&Clear Quadrant UMD");
            clear.Enabled = (umd != null);
            // The handlers capture item and control; each change ends with LayoutContentModified.
            clear.Click += (s, a) =>
            {
                item.displayObject.ReferencedObject = null;
                control.LayoutContentModified();
            };
            menu.Items.Add("&Remove").Click += (s, a) =>
            {
                // Removes the whole quad, not one quadrant.
                ParentGrid.RemoveLayoutObject(this);
                control.LayoutContentModified();
            };
            menu.Show(control, e.Location);
        }
        #endregion
    }
}
