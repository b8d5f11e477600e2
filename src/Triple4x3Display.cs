/*
 * Layout object for a display split into three 4:3 sections plus a text area, drawn as stacked
 * display, info and text overlay layers. Its size starts from the last width and height set on any
 * instance, so each new display copies the most recent size, falling back to 180 by 75. Section
 * rectangles come from the areas computed by the display overlay.
 */
using System.Drawing;

namespace TallyConsoleApplication
{
    class Triple4x3Display : DisplayObject
    {
        /// <summary>
        /// Passed to the display overlay, which uses it when laying out the three section areas.
        /// </summary>
        private const double ASPECT_RATIO = 4.0 / 3.0; // 1.333;

        public const int INITIAL_HEIGHT = 75;
        public const int INITIAL_WIDTH = 180;

        //
        // 15 for 3G
        // 30 HD / 3G
        // 8.75 for 3x3
	    // 35, for HD  ( TPM )
        // 17.5, for 3x3 HD ( TPM )
        //
        // helpful for positioning multisections for preview
        public Triple4x3Display(int xUnits, int yUnits, bool textIsBelow)
        {
            LayoutObjectType = LayoutObjectType.UMD_TRIPLE_4x3;
            TextIsBelow = textIsBelow;

            // The shared sizes start at -1, so the first display created uses INITIAL_WIDTH and
            // INITIAL_HEIGHT.
            if (lastHeight <= 0 || lastWidth <= 0)
            {
                lastHeight = INITIAL_HEIGHT;
                lastWidth = INITIAL_WIDTH;
            }
            Height = lastHeight;
            Width = lastWidth;
            // Position is in steps of 15, so xUnits 4 and yUnits 2 place the display at Left 60,
            // Top 30.
            Top = yUnits * 15;
            Left = xUnits * 15;
            UpdatePosition();

            // InitializeLayers reads Top, Left, Width and Height for the layer boundary, so those
            // are set before it runs.
            InitializeLayers();
        }


        /// <summary>
        /// Same as the grid constructor, but places the display at the exact coordinates in p.
        /// </summary>
        public Triple4x3Display(Point p, bool textIsBelow)
        {
            LayoutObjectType = LayoutObjectType.UMD_TRIPLE_4x3;
            TextIsBelow = textIsBelow;

            if (lastHeight <= 0 || lastWidth <= 0)
            {
                lastHeight = INITIAL_HEIGHT;
                lastWidth = INITIAL_WIDTH;
            }
            Height = lastHeight;
            Width = lastWidth;
            Top = p.Y;
            Left = p.X;
            UpdatePosition();

            InitializeLayers();
        }

        /// <summary>
        /// Shared by all instances. The Width and Height setters record every size assigned,
        /// including the ones the constructors apply.
        /// </summary>
        private static int lastHeight = -1;
        private static int lastWidth = -1;

        public override Rectangle Section1Area
        {
            get
            {
                // Indexes the areas computed by SetDisplayAreas in InitializeLayers; sections 1 to
                // 3 map to indexes 0 to 2, matching MaxSections.
                return ((UMDTripleDisplayOverlay)_displayOverlay).GetDisplayAreas()[0];
            }
        }
        public override Rectangle Section2Area
        {
            get
            {
                return ((UMDTripleDisplayOverlay)_displayOverlay).GetDisplayAreas()[1];
            }
        }
        public override Rectangle Section3Area
        {
            get
            {
                return ((UMDTripleDisplayOverlay)_displayOverlay).GetDisplayAreas()[2];
            }
        }

        /// <summary>
        /// Both overlays share the display's full rectangle and anchor to opposite edges. With text
        /// below, the section overlay anchors to the top and the text to the bottom; otherwise the
        /// reverse. Layers are added in the order display, info, text, and the info overlay is
        /// built with the display overlay.
        /// </summary>
        public override void InitializeLayers()
        {
            _sectionReference = new object[MaxSections];
            _displayOverlay = new UMDTripleDisplayOverlay(ASPECT_RATIO, this);
            _textOverlay = new UMDTextOverlay(this);

            Rectangle r;

            r = new Rectangle();
            r.Y = Top;
            r.X = Left;
            r.Width = Width;
            r.Height = Height;

            // display overlay() layer is the "header" layer
            _displayOverlay.Boundary = r;
            _displayOverlay.Anchor = (_textIsBelow ? Anchor.TOP : Anchor.BOTTOM);
            ((UMDTripleDisplayOverlay)_displayOverlay).SetDisplayAreas();

            // set up text overlay
            _textOverlay.Boundary = r;
            _textOverlay.ResizeOnHeight = true;
            _textOverlay.Anchor = (_textIsBelow ? Anchor.BOTTOM : Anchor.TOP);

            _layers.Add(_displayOverlay);

            _infoOverlay = new UMDInfoOverlay(this, _displayOverlay);
            _layers.Add(_infoOverlay);

            _layers.Add(_textOverlay);
        }
        public override int MaxSections
        {
            get { return 3; }
        }

        public override int Width {
            get { return base.Width; }
            set { base.Width = value; lastWidth = value; }
        }

        public override int Height
        {
            get { return base.Height; }
            set { base.Height = value; lastHeight = value; }
        }

    }

}
