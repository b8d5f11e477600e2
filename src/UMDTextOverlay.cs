/*
 * Paints a tile's text strip as MaxSections equal cells. A cell with text for its section is
 * filled in the lit colour and gets centred white text; other cells stay dark. If no cell has
 * text, the referenced object's name is drawn in grey across the whole strip. TextArea places the
 * strip, and CreateFont sizes the text from the tile's TallyTextSize.
 */
using System;
using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The UMD text strip of a display tile, split into the tile's sections. A section with live
    /// text is drawn lit; with no live text at all the strip shows the referenced UMD's name.
    /// </summary>
    public class UMDTextOverlay : ObjectOverlay
    {
        private static readonly Color LitColor = Color.FromArgb(150, 105, 20);
        private static readonly Color UnlitColor = Color.FromArgb(35, 35, 40);

        private readonly DisplayObject _display;

        public UMDTextOverlay(DisplayObject display)
        {
            _display = display;
        }

        /// <summary>
        /// When true the strip takes only the height the tile's display layer leaves free, at the
        /// anchored edge.
        /// </summary>
        public bool ResizeOnHeight { get; set; }

        /// <summary>
        /// The rectangle the text is drawn in.
        /// </summary>
        public Rectangle TextArea
        {
            get
            {
                Rectangle area = Boundary;
                ObjectOverlay display = _display.DisplayOverlay;
                if (ResizeOnHeight && display != null)
                {
                    // The strip keeps only what the display layer leaves: a 60-pixel boundary and
                    // a 45-pixel layer give 15, and never less than 0. With a BOTTOM anchor the
                    // strip's bottom edge stays put; any other anchor keeps the top.
                    int height = Math.Max(0, area.Height - display.Height);
                    if (Anchor == Anchor.BOTTOM)
                    {
                        area.Y = area.Bottom - height;
                    }
                    area.Height = height;
                }
                return area;
            }
        }

        public override void Paint(Graphics g)
        {
            Rectangle area = TextArea;
            // A MaxSections of zero or less counts as one cell. Integer division can leave pixels
            // unpainted on the right: 100 pixels over 3 cells gives 33 each, covering 99.
            int sections = Math.Max(1, _display.MaxSections);
            int width = area.Width / sections;
            // A strip with no height, or too narrow to give each cell a pixel, paints nothing, not
            // even the fallback name.
            if (width <= 0 || area.Height <= 0)
            {
                return;
            }
            bool anyText = false;
            using (Font font = CreateFont(area.Height))
            using (StringFormat format = new StringFormat())
            using (Brush lit = new SolidBrush(LitColor))
            using (Brush unlit = new SolidBrush(UnlitColor))
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.FormatFlags = StringFormatFlags.NoWrap;
                format.Trimming = StringTrimming.EllipsisCharacter;
                for (int i = 0; i < sections; i++)
                {
                    Rectangle s = new Rectangle(area.X + i * width, area.Y, width, area.Height);
                    string text = _display.GetSectionText(i + 1);
                    bool isLit = !string.IsNullOrEmpty(text);
                    anyText |= isLit;
                    g.FillRectangle(isLit ? lit : unlit, s);
                    g.DrawRectangle(Pens.DimGray, s);
                    if (isLit)
                    {
                        g.DrawString(text, font, Brushes.White, s, format);
                    }
                }
                // The fallback name spans the unlit cell borders and uses the same centred,
                // single-line, ellipsis-trimmed format.
                if (!anyText && _display.ReferencedObject != null)
                {
                    g.DrawString(_display.ReferencedObject.ToString(), font, Brushes.Gray, area, format);
                }
            }
        }

        /// <summary>
        /// Fixed sizes are in points, and CUSTOM has a floor of 1. Any other size setting scales
        /// with the strip height in pixels at 60% with a floor of 6, so a 20-pixel strip gets a
        /// 12-pixel font.
        /// </summary>
        private Font CreateFont(int areaHeight)
        {
            switch (_display.TallyTextSize)
            {
                case TallySize.SMALL:
                    return new Font("Arial", 7);
                case TallySize.MEDIUM:
                    return new Font("Arial", 9);
                case TallySize.LARGE:
                    return new Font("Arial", 12);
                case TallySize.CUSTOM:
                    return new Font("Arial", Math.Max(1, _display.CustomFontSize));
                default:
                    return new Font("Arial", Math.Max(6, areaHeight * 0.6f), GraphicsUnit.Pixel);
            }
        }
    }
}
