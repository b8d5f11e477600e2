using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Base of everything placed on a layout grid (monitor wall tiles, RCP panels): its position
    /// and size in layout pixels, the overlay layers it paints, and the hooks the layout control
    /// calls for clicks and drops.
    /// </summary>
    public abstract class LayoutObject
    {
        #region Fields
        /// <summary>
        /// Painted in list order, so later layers cover earlier ones.
        /// </summary>
        protected List<ObjectOverlay> _layers = new List<ObjectOverlay>();
        private Rectangle _bounds;
        private LayoutGrid _parentGrid;
        #endregion

        #region Init
        protected LayoutObject()
        {
            Resizable = true;
            Selectable = true;
            DragSelectable = true;
        }
        #endregion

        #region Properties
        public LayoutObjectType LayoutObjectType { get; set; }

        /// <summary>
        /// The layout control offers a resize grip only on resizable objects.
        /// </summary>
        public bool Resizable { get; set; }

        public bool Selectable { get; set; }

        /// <summary>
        /// Whether a rubber-band selection on the layout picks this object up.
        /// </summary>
        public bool DragSelectable { get; set; }

        /// <summary>
        /// Left, Top, Width and Height only store the values; UpdatePosition moves the layers.
        /// </summary>
        public int Left
        {
            get { return _bounds.X; }
            set { _bounds.X = value; }
        }

        public int Top
        {
            get { return _bounds.Y; }
            set { _bounds.Y = value; }
        }

        public virtual int Width
        {
            get { return _bounds.Width; }
            set { _bounds.Width = value; }
        }

        public virtual int Height
        {
            get { return _bounds.Height; }
            set { _bounds.Height = value; }
        }

        public Rectangle Boundary
        {
            get { return new Rectangle(Left, Top, Width, Height); }
        }

        /// <summary>
        /// The grid the object was last added to; null until then.
        /// </summary>
        public LayoutGrid ParentGrid
        {
            get { return _parentGrid; }
            internal set { _parentGrid = value; }
        }

        /// <summary>
        /// The table entry the object shows, e.g. the UMD device of a display; null when none.
        /// </summary>
        public virtual object ReferencedObject { get; set; }
        #endregion

        #region Layout and painting
        /// <summary>
        /// Moves the layers to the object's current position and size.
        /// </summary>
        public virtual void UpdatePosition()
        {
        }

        public virtual void Paint(Graphics g)
        {
            foreach (ObjectOverlay layer in _layers)
            {
                layer.Paint(g);
            }
        }

        public virtual bool HasUMDDeviceReference(UMDDevice umdDevice)
        {
            return (umdDevice != null) && (ReferencedObject == umdDevice);
        }

        /// <summary>
        /// True when the point (layout coordinates) is on a part of the object that is selected on
        /// its own, such as an RCP button.
        /// </summary>
        public virtual bool SelectedSubComponents(Point p)
        {
            return false;
        }
        #endregion

        #region Mouse and drag-drop hooks
        /// <summary>
        /// sender is the layout control; e is in client coordinates.
        /// </summary>
        public virtual void OnMouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// x and y are layout coordinates.
        /// </summary>
        public virtual void OnDragOver(object sender, int x, int y, DragDropObject ddObject)
        {
        }

        /// <summary>
        /// The drop hooks get client coordinates of the layout control (sender) and return true
        /// when the object changed.
        /// </summary>
        public virtual bool OnDragDropToGroupedObjects(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            return false;
        }

        public virtual bool OnDragDropToSelectedObjects(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            return false;
        }

        public virtual bool OnDragDrop(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            return false;
        }

        /// <summary>
        /// Releases what the object holds before it leaves its grid.
        /// </summary>
        public virtual void OnRemove()
        {
        }

        public virtual void MoveToLayout(LayoutTable layoutWall)
        {
            LayoutGrid oldGrid = ParentGrid;
            layoutWall.Layout.AddLayoutObject(this, null);
            if (oldGrid != null && oldGrid != layoutWall.Layout)
            {
                oldGrid.RemoveLayoutObject(this);
            }
        }
        #endregion
    }
}
