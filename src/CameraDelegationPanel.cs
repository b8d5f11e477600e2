using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A camera delegation control panel on an RCP layout: 20 or 40 buttons (as the RCP device's
    /// size says) in rows of ten under a title bar. Its size follows from the button count.
    /// </summary>
    public class CameraDelegationPanel : RCPPanelObject
    {
        private const int BUTTONS_ACROSS = 10;
        private const int BUTTON_GAP = 5;
        private const int PANEL_MARGIN = 8;
        private const int TITLE_HEIGHT = 20;

        /// <summary>
        /// xUnits and yUnits place the panel in grid cells of 15 pixels.
        /// </summary>
        public CameraDelegationPanel(RCPLayoutControl layoutControl, RCPLayout layout, RCPDevice device, int panelID, int xUnits, int yUnits)
        {
            rcpLayoutControl = layoutControl;
            rcpLayout = layout;
            RCPPanel = device;
            ID = panelID;
            int size;
            int.TryParse((device == null) ? null : device.Size, out size);
            _panelSize = (size > (int)RCPPanelSize.SIZE_20) ? RCPPanelSize.SIZE_40 : RCPPanelSize.SIZE_20;
            numButtonsAcross = BUTTONS_ACROSS;

            int count = (int)_panelSize;
            int rows = count / BUTTONS_ACROSS;
            buttonsDrawingArea = new Rectangle(PANEL_MARGIN, TITLE_HEIGHT + PANEL_MARGIN / 2,
                BUTTONS_ACROSS * RCPButtonOverlay.BUTTON_WIDTH + (BUTTONS_ACROSS - 1) * BUTTON_GAP,
                rows * RCPButtonOverlay.BUTTON_HEIGHT + (rows - 1) * BUTTON_GAP);
            buttonOverlays = new RCPButtonOverlay[count];
            for (int i = 0; i < count; i++)
            {
                buttonOverlays[i] = new RCPButtonOverlay(this, 0, 0, i);
                _layers.Add(buttonOverlays[i]);
            }
            Left = xUnits * LayoutGrid.GRID_SIZE;
            Top = yUnits * LayoutGrid.GRID_SIZE;
            UpdatePosition();
        }

        /// <summary>
        /// Fixed by the button count; a size set from outside (e.g. a session file) is ignored.
        /// </summary>
        public override int Width
        {
            get { return buttonsDrawingArea.Right + PANEL_MARGIN; }
            set { }
        }

        public override int Height
        {
            get { return buttonsDrawingArea.Bottom + PANEL_MARGIN; }
            set { }
        }

        /// <summary>
        /// Places the button slots at the panel's position.
        /// </summary>
        public override void UpdatePosition()
        {
            for (int i = 0; i < buttonOverlays.Length; i++)
            {
                int column = i % numButtonsAcross;
                int row = i / numButtonsAcross;
                buttonOverlays[i].Boundary = new Rectangle(
                    Left + buttonsDrawingArea.X + column * (RCPButtonOverlay.BUTTON_WIDTH + BUTTON_GAP),
                    Top + buttonsDrawingArea.Y + row * (RCPButtonOverlay.BUTTON_HEIGHT + BUTTON_GAP),
                    RCPButtonOverlay.BUTTON_WIDTH, RCPButtonOverlay.BUTTON_HEIGHT);
            }
        }

        /// <summary>
        /// Panel body and title ("P&lt;id&gt;  device name"), then the buttons.
        /// </summary>
        public override void Paint(Graphics g)
        {
            Rectangle r = Boundary;
            using (Brush body = new SolidBrush(Color.FromArgb(70, 70, 80)))
            using (Font titleFont = new Font("Arial", 9, FontStyle.Bold))
            {
                g.FillRectangle(body, r);
                string title = "P" + PanelID + "  " + ((RCPPanel == null) ? "" : RCPPanel.Name);
                g.DrawString(title, titleFont, Brushes.WhiteSmoke, r.X + PANEL_MARGIN, r.Y + 4);
            }
            g.DrawRectangle(Pens.Black, r);
            base.Paint(g);
        }
    }
}
