/*
 * Models a layout item of type UMD_NONE as one rectangle split into three equal-width sections,
 * with one text overlay spread over the whole rectangle. The static lastHeight and lastWidth are
 * shared by every instance: the Height and Width setters record each size they store, and each
 * constructor starts from the last recorded size, or from 15 by 180 if either is not positive.
 * Both constructors set size and position before InitializeLayers, which reads all four values to
 * place the overlay.
 */
using System.Linq;
using System.Drawing;

namespace TallyConsoleApplication
{
    internal class NoDisplay : DisplayObject
    {
        /// <summary>
        /// Start at -1 so the first construction falls back to the initial size; a later stored
        /// width of zero or less resets both values the same way.
        /// </summary>
        private static int lastHeight = -1;
        private static int lastWidth = -1;
        private const double ASPECT_RATIO = 4.0 / 3.0;

        public const int INITIAL_HEIGHT = 15;
        public const int INITIAL_WIDTH = 180;

        /// <summary>
        /// Grid placement: Top steps by INITIAL_HEIGHT per y unit and Left also steps by
        /// INITIAL_HEIGHT per x unit, so xUnits 4 and yUnits 2 give Left 60 and Top 30.
        /// </summary>
        public NoDisplay(int xUnits, int yUnits)
        {
            LayoutObjectType = LayoutObjectType.UMD_NONE;
            if (lastHeight<=0 || lastWidth<=0)
            {
                lastHeight = INITIAL_HEIGHT;
                lastWidth = INITIAL_WIDTH;
            }
            // Goes through the overridden setters, so the size is written back to the static
            // fields and the height is raised to at least 15.
            Height = lastHeight;
            Width = lastWidth;
            Top = yUnits * INITIAL_HEIGHT;
            Left = xUnits * INITIAL_HEIGHT;
            InitializeLayers();
        }

        public NoDisplay(Point p, bool textIsBelow)
        {
            LayoutObjectType = LayoutObjectType.UMD_NONE;

            TextIsBelow = textIsBelow;
            if(lastHeight<=0 || lastWidth<=0)
            {
                lastHeight = INITIAL_HEIGHT;
                lastWidth = INITIAL_WIDTH;
            }
            Height = lastHeight;
            Width = lastWidth;

            Top = p.Y;
            Left = p.X;
            InitializeLayers();
        }

        public override Rectangle Section1Area
        {
            get
            {
                // Integer division: a width of 180 gives three 60-wide sections at Left, Left+60
                // and Left+120, while a width of 200 gives 66 each and leaves the last 2 units
                // outside every section.
                Rectangle s1 = new Rectangle
                {
                    Height = Height,
                    Width = Width / MaxSections,
                    X = Left,
                    Y = Top
                };
                return s1;
            }
        }

        public override Rectangle Section2Area
        {
            get
            {
                Rectangle s = new Rectangle
                {
                    Height = Height,
                    Width = Width / MaxSections,
                    X = Left + (Width/MaxSections), // the farther from left the bigger the number
                    Y = Top
                };
                return s;
            }
        }

        public override Rectangle Section3Area
        {
            get
            {
                Rectangle s = new Rectangle
                {
                    Height = Height,
                    Width = Width / MaxSections,
                    X = Left + (2 * (Width / MaxSections)), // the farther from left the bigger the number
                    Y = Top
                };
                return s;
            }
        }

        public override void InitializeLayers()
        {
            // The overlay receives a copy of this rectangle taken at call time, so position and
            // size must already be set.
            Rectangle loc = new Rectangle
            {
                Y = this.Top,
                X = this.Left,
                Width = this.Width,
                Height = this.Height
            };
            _tallySize = TallySize.ENTIRE_DISPLAY;
            _sectionReference = new object[MaxSections]; // should always be three sections

            // add text overlay for label text (text object)
            _textOverlay = new UMDTextOverlay(this);
            _sectionReference = new object[MaxSections]; // should always be 3 sections
            _textOverlay.Boundary = loc;
            ((UMDTextOverlay)_textOverlay).ResizeOnHeight = false;
            ((UMDTextOverlay)_textOverlay).Anchor = Anchor.NONE;
            _layers.Add(_textOverlay);
        }

        public override bool TextIsBelow
        {
            get
            {
                return _textIsBelow;
            }
            set
            {
                _textIsBelow = value;
            }
        }

        public override int MaxSections
        {
            get
            {
                return 3;
            }
        }


        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
               lastWidth = base.Width = value;
            }
        }

        public override int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // Heights below 15 are raised to 15, so setting 10 stores and records 15, while 20
                // is kept as is.
                if (value < INITIAL_HEIGHT)
                {
                    lastHeight = (base.Height = INITIAL_HEIGHT);
                }
                else
                {
                    lastHeight = base.Height = value;
                }
            }
        }
    }
}
