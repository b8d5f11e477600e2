using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A monitor wall tile that shows the UMD it references. Used as is, it is a single-section
    /// text strip (UMD_SINGLE); subclasses add sections and monitor areas. Each section shows the
    /// live text the TSI last sent for it.
    /// </summary>
    public class DisplayObject : LayoutObject
    {
        #region Constants and fields
        public const int INITIAL_HEIGHT = 15;
        public const int INITIAL_WIDTH = 120;

        protected bool _textIsBelow;
        protected TallySize _tallySize;
        protected int _customFontSize;
        /// <summary>
        /// What each section shows: the live text of section n sits at index n-1, null when none.
        /// </summary>
        protected object[] _sectionReference = new object[0];
        protected UMDTextOverlay _textOverlay;
        protected ObjectOverlay _displayOverlay;
        protected ObjectOverlay _infoOverlay;
        #endregion

        #region Init
        /// <summary>
        /// Takes the tally text size from the configured defaults; subclasses set type, size,
        /// position and layers.
        /// </summary>
        protected DisplayObject()
        {
            _tallySize = (TallySize)Config.DefaultTallyTextSize;
            _customFontSize = Config.CustomTallyFontSize;
        }

        /// <summary>
        /// A single-section strip with its top-left corner at the point.
        /// </summary>
        public DisplayObject(Point p)
            : this()
        {
            LayoutObjectType = LayoutObjectType.UMD_SINGLE;
            Width = INITIAL_WIDTH;
            Height = INITIAL_HEIGHT;
            Left = p.X;
            Top = p.Y;
            InitializeLayers();
        }

        /// <summary>
        /// Builds the layers from the current position and size.
        /// </summary>
        public virtual void InitializeLayers()
        {
            _sectionReference = new object[MaxSections];
            _textOverlay = new UMDTextOverlay(this);
            _textOverlay.Boundary = Boundary;
            _textOverlay.Anchor = Anchor.NONE;
            _layers.Add(_textOverlay);
        }
        #endregion

        #region Properties
        public virtual Rectangle Section1Area
        {
            get { return Boundary; }
        }

        public virtual Rectangle Section2Area
        {
            get { return Rectangle.Empty; }
        }

        public virtual Rectangle Section3Area
        {
            get { return Rectangle.Empty; }
        }

        public virtual bool TextIsBelow
        {
            get { return _textIsBelow; }
            set { _textIsBelow = value; }
        }

        public virtual int MaxSections
        {
            get { return 1; }
        }

        public TallySize TallyTextSize
        {
            get { return _tallySize; }
            set { _tallySize = value; }
        }

        /// <summary>
        /// Font size in points used when TallyTextSize is CUSTOM.
        /// </summary>
        public int CustomFontSize
        {
            get { return _customFontSize; }
            set { _customFontSize = value; }
        }

        /// <summary>
        /// The monitor-area layer, or null for a text-only tile.
        /// </summary>
        public ObjectOverlay DisplayOverlay
        {
            get { return _displayOverlay; }
        }

        /// <summary>
        /// Setting a new reference clears the live text of the old one.
        /// </summary>
        public override object ReferencedObject
        {
            get { return base.ReferencedObject; }
            set
            {
                base.ReferencedObject = value;
                Array.Clear(_sectionReference, 0, _sectionReference.Length);
            }
        }
        #endregion

        #region Section text
        /// <summary>
        /// Sets the live text of a section (1-based); sections the tile does not have are ignored.
        /// </summary>
        public void SetSectionText(int section, string text)
        {
            if (section >= 1 && section <= _sectionReference.Length)
            {
                _sectionReference[section - 1] = text;
            }
        }

        public string GetSectionText(int section)
        {
            if (section >= 1 && section <= _sectionReference.Length)
            {
                return _sectionReference[section - 1] as string;
            }
            return null;
        }
        #endregion

        #region Layout and painting
        public override void UpdatePosition()
        {
            Rectangle r = Boundary;
            foreach (ObjectOverlay layer in _layers)
            {
                layer.Boundary = r;
            }
            UMDTripleDisplayOverlay display = _displayOverlay as UMDTripleDisplayOverlay;
            if (display != null)
            {
                display.SetDisplayAreas();
            }
        }

        public override void Paint(Graphics g)
        {
            Rectangle r = Boundary;
            g.FillRectangle(Brushes.Black, r);
            base.Paint(g);
            g.DrawRectangle(Pens.Gray, r);
        }
        #endregion

        #region Mouse and drag-drop
        /// <summary>
        /// A dropped UMD becomes the tile's reference.
        /// </summary>
        public override bool OnDragDrop(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            foreach (TargetReferenceObject r in ddObject.Reference)
            {
                if (r.reference is UMDDevice)
                {
                    ReferencedObject = r.reference;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Right-click menu: the UMD shown, text placement, tally text size, clear and remove.
        /// </summary>
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            MonitorWallControl control = (MonitorWallControl)sender;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add((ReferencedObject == null) ? "(No UMD assigned)" : "UMD: " + ReferencedObject).Enabled = false;
            menu.Items.Add(new ToolStripSeparator());
            if (_displayOverlay != null)
            {
                ToolStripMenuItem below = new ToolStripMenuItem("Text &Below Display");
                below.Checked = TextIsBelow;
                below.Click += (s, a) =>
                {
                    TextIsBelow = !TextIsBelow;
                    _layers.Clear();
                    InitializeLayers();
                    control.LayoutContentModified();
                };
                menu.Items.Add(below);
            }
            ToolStripMenuItem size = new ToolStripMenuItem("Tally &Text Size");
            foreach (TallySize ts in Enum.GetValues(typeof(TallySize)))
            {
                TallySize value = ts;
                ToolStripMenuItem item = new ToolStripMenuItem(value.ToString());
                item.Checked = (_tallySize == value);
                item.Click += (s, a) =>
                {
                    TallyTextSize = value;
                    control.LayoutContentModified();
                };
                size.DropDownItems.Add(item);
            }
            menu.Items.Add(size);
            ToolStripItem clear = menu.Items.Add("&Clear UMD");
            clear.Enabled = (ReferencedObject != null);
            clear.Click += (s, a) =>
            {
                ReferencedObject = null;
                control.LayoutContentModified();
            };
            menu.Items.Add("&Remove").Click += (s, a) =>
            {
                OnRemove();
                ParentGrid.RemoveLayoutObject(this);
                control.LayoutContentModified();
            };
            menu.Show(control, e.Location);
        }
        #endregion
    }
}
