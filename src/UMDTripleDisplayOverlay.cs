using System;
using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Three monitors side by side across a display tile, each of the given aspect ratio; the
    /// layer keeps to its anchored edge and leaves the rest of the tile to the text strip.
    /// </summary>
    public class UMDTripleDisplayOverlay : ObjectOverlay
    {
        private const int SECTIONS = 3;

        private readonly double _aspectRatio;
        private readonly Rectangle[] _displayAreas = new Rectangle[SECTIONS];

        /// <summary>
        /// display is the tile the monitors belong to; the layer takes its size from Boundary.
        /// </summary>
        public UMDTripleDisplayOverlay(double aspectRatio, DisplayObject display)
        {
            _aspectRatio = aspectRatio;
        }

        /// <summary>
        /// The three monitor rectangles, left to right; set by SetDisplayAreas.
        /// </summary>
        public Rectangle[] GetDisplayAreas()
        {
            return _displayAreas;
        }

        /// <summary>
        /// Shrinks the layer to the monitors' height at its anchored edge and splits it into the
        /// three monitor areas. Call after Boundary or Anchor change.
        /// </summary>
        public void SetDisplayAreas()
        {
            Rectangle r = _location;
            int width = r.Width / SECTIONS;
            int height = Math.Min(r.Height, (int)(width / _aspectRatio));
            if (Anchor == Anchor.BOTTOM)
            {
                r.Y = r.Bottom - height;
            }
            r.Height = height;
            _location = r;
            for (int i = 0; i < SECTIONS; i++)
            {
                _displayAreas[i] = new Rectangle(r.X + i * width, r.Y, width, height);
            }
        }

        public override void Paint(Graphics g)
        {
            using (Brush screen = new SolidBrush(Color.FromArgb(30, 34, 44)))
            {
                foreach (Rectangle area in _displayAreas)
                {
                    Rectangle inner = Rectangle.Inflate(area, -2, -2);
                    g.FillRectangle(Brushes.Black, area);
                    g.FillRectangle(screen, inner);
                    g.DrawRectangle(Pens.DimGray, inner);
                }
            }
        }
    }
}
