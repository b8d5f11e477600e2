using System.Collections.Generic;
using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The objects placed on one monitor wall or RCP layout, and which of them are selected.
    /// Positions are in layout pixels; the editors snap them to cells of GRID_SIZE pixels.
    /// </summary>
    public class LayoutGrid
    {
        public const int GRID_SIZE = 15;

        #region Fields
        private readonly List<LayoutObject> _gridObjects = new List<LayoutObject>();
        private readonly List<LayoutObject> _selectedObjects = new List<LayoutObject>();
        #endregion

        #region Properties
        /// <summary>
        /// In paint order: later objects are drawn over, and hit before, earlier ones.
        /// </summary>
        public List<LayoutObject> GridObjects
        {
            get { return _gridObjects; }
        }

        public List<LayoutObject> SelectedObjects
        {
            get { return _selectedObjects; }
        }

        /// <summary>
        /// True while the editor drags whole objects; button highlights are not drawn meanwhile.
        /// </summary>
        public bool DragObjectsMode { get; set; }
        #endregion

        #region Objects
        /// <summary>
        /// Adds the object (once) and lays out its layers; a location, when given, becomes its
        /// top-left corner.
        /// </summary>
        public void AddLayoutObject(LayoutObject obj, Point? location)
        {
            if (location.HasValue)
            {
                obj.Left = location.Value.X;
                obj.Top = location.Value.Y;
            }
            if (!_gridObjects.Contains(obj))
            {
                _gridObjects.Add(obj);
            }
            obj.ParentGrid = this;
            obj.UpdatePosition();
        }

        public void RemoveLayoutObject(LayoutObject obj)
        {
            _gridObjects.Remove(obj);
            _selectedObjects.Remove(obj);
        }

        /// <summary>
        /// The topmost object containing the point, or null.
        /// </summary>
        public LayoutObject GetObjectAt(Point p)
        {
            for (int i = _gridObjects.Count - 1; i >= 0; i--)
            {
                if (_gridObjects[i].Boundary.Contains(p))
                {
                    return _gridObjects[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The rectangle from the origin that holds every object.
        /// </summary>
        public Rectangle GetExtent()
        {
            Rectangle extent = Rectangle.Empty;
            foreach (LayoutObject o in _gridObjects)
            {
                extent = Rectangle.Union(extent, o.Boundary);
            }
            return extent;
        }

        /// <summary>
        /// The first cell, going down the second column, where the object fits with a free cell
        /// around it. The result is in cells, not pixels.
        /// </summary>
        public Point FindFreeVerticalSpot(LayoutObject obj)
        {
            int x = 1;
            int y = 1;
            bool moved = true;
            while (moved)
            {
                moved = false;
                Rectangle wanted = new Rectangle(x * GRID_SIZE, y * GRID_SIZE, obj.Width, obj.Height);
                wanted.Inflate(GRID_SIZE - 1, GRID_SIZE - 1);
                foreach (LayoutObject o in _gridObjects)
                {
                    if (o != obj && o.Boundary.IntersectsWith(wanted))
                    {
                        // Jump to the first cell below the object in the way.
                        y = (o.Top + o.Height + GRID_SIZE - 1) / GRID_SIZE + 1;
                        moved = true;
                        break;
                    }
                }
            }
            return new Point(x, y);
        }
        #endregion

        #region Selection
        /// <summary>
        /// Makes the object the only selected one.
        /// </summary>
        public void SelectObject(LayoutObject obj)
        {
            UnselectAll();
            AddToSelectedObjects(obj);
        }

        public void AddToSelectedObjects(LayoutObject obj)
        {
            if ((obj != null) && obj.Selectable && !_selectedObjects.Contains(obj))
            {
                _selectedObjects.Add(obj);
            }
        }

        public void UnselectObject(LayoutObject obj)
        {
            _selectedObjects.Remove(obj);
        }

        public void UnselectAll()
        {
            _selectedObjects.Clear();
        }
        #endregion
    }
}
