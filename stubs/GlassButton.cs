// Stands in for Glass.GlassButton, an outside "glass" look button control that no package
// registry serves. Only what the program uses: a Button with glow, shine and border colours and an
// outer-border switch, drawn plainly (fill, shine on the upper half, glow on hover, borders,
// image, text).
using System.Drawing;
using System.Windows.Forms;

namespace Glass
{
    public class GlassButton : Button
    {
        private bool _hover;

        public GlassButton()
        {
            GlowColor = Color.White;
            ShineColor = Color.White;
            InnerBorderColor = Color.Black;
            ShowOuterBorder = true;
        }

        /// <summary>
        /// Laid over the button while the pointer is on it.
        /// </summary>
        public Color GlowColor { get; set; }

        /// <summary>
        /// Laid over the upper half of the button.
        /// </summary>
        public Color ShineColor { get; set; }

        public Color InnerBorderColor { get; set; }

        public bool ShowOuterBorder { get; set; }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            _hover = true;
            Invalidate();
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            _hover = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = ClientRectangle;
            g.Clear((Parent != null) ? Parent.BackColor : SystemColors.Control);
            using (Brush back = new SolidBrush(Enabled ? BackColor : ControlPaint.Light(BackColor)))
            using (Brush shine = new SolidBrush(Color.FromArgb(90, ShineColor)))
            using (Brush glow = new SolidBrush(Color.FromArgb(110, GlowColor)))
            using (Pen inner = new Pen(Color.FromArgb(150, InnerBorderColor)))
            {
                g.FillRectangle(back, r);
                g.FillRectangle(shine, r.X, r.Y, r.Width, r.Height / 2);
                if (_hover && Enabled)
                {
                    g.FillRectangle(glow, r);
                }
                g.DrawRectangle(inner, r.X + 1, r.Y + 1, r.Width - 3, r.Height - 3);
                if (ShowOuterBorder)
                {
                    g.DrawRectangle(Pens.Black, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
            }
            if (Image != null)
            {
                Point p = new Point(r.X + (r.Width - Image.Width) / 2, r.Y + (r.Height - Image.Height) / 2);
                if (Enabled)
                {
                    g.DrawImage(Image, p.X, p.Y, Image.Width, Image.Height);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(g, Image, p.X, p.Y, BackColor);
                }
            }
            if (!string.IsNullOrEmpty(Text))
            {
                // a label too close to the fill (silver on dark grey) is drawn black or white
                Color text = Enabled ? ForeColor : SystemColors.GrayText;
                if (System.Math.Abs(text.GetBrightness() - BackColor.GetBrightness()) < 0.3f)
                {
                    text = BackColor.GetBrightness() > 0.5f ? Color.Black : Color.White;
                }
                TextRenderer.DrawText(g, Text, Font, r, text,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
            }
            if (Focused && ShowFocusCues)
            {
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(r, -3, -3));
            }
        }
    }
}
