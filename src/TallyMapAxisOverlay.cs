using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One axis of a tally map: the inputs (by name) or the output devices, drawn as a row of
    /// labels along the grid, down its left side (VERTICAL) or across its top (HORIZONTAL).
    /// </summary>
    public class TallyMapAxisOverlay : ObjectOverlay
    {
        #region Enumerations and structures
        public enum Orientation { VERTICAL, HORIZONTAL }

        /// <summary>
        /// Per-item settings of an output: a locked output's crosspoints cannot be changed and it
        /// cannot be removed.
        /// </summary>
        public class OutputItemProperties
        {
            public bool Locked { get; set; }

            public bool IsLocked()
            {
                return Locked;
            }
        }
        #endregion

        #region Fields
        private readonly TallyMapControl _control;
        private readonly bool _isOutputAxis;
        private readonly List<object> _items = new List<object>();
        private readonly Dictionary<object, OutputItemProperties> _itemProperties = new Dictionary<object, OutputItemProperties>();
        private readonly List<Rectangle> _shapeCache = new List<Rectangle>();
        #endregion

        public TallyMapAxisOverlay(TallyMapControl control, bool isOutputAxis)
        {
            _control = control;
            _isOutputAxis = isOutputAxis;
        }

        #region Items
        public Orientation AxisOrientation { get; set; }

        public bool IsOutputAxis
        {
            get { return _isOutputAxis; }
        }

        /// <summary>
        /// The items in axis order (the list itself).
        /// </summary>
        public IList Items
        {
            get { return _items; }
        }

        public IEnumerable GetItems()
        {
            return _items;
        }

        public void AddItem(object item)
        {
            if (item != null && !_items.Contains(item))
            {
                _items.Add(item);
                _itemProperties[item] = new OutputItemProperties();
            }
        }

        /// <summary>
        /// Takes the item off the axis, with its crosspoints.
        /// </summary>
        public void RemoveItem(object item)
        {
            if (item != null && _items.Remove(item))
            {
                _itemProperties.Remove(item);
                _control.GetGridOverlay().UpdateGridDimensions();
                BuildShapeCache(true);
                _control.Invalidate();
            }
        }

        /// <summary>
        /// The item's settings; null when the item is not on the axis.
        /// </summary>
        public OutputItemProperties GetOutputItemProperty(object item)
        {
            OutputItemProperties properties;
            return (item != null && _itemProperties.TryGetValue(item, out properties)) ? properties : null;
        }

        public string GetItemLabel(int index)
        {
            object item = _items[index];
            return _isOutputAxis ? TallyMapControl.GetOutputLabel(item) : _control.GetInputLabel((string)item);
        }
        #endregion

        #region Shapes and painting
        /// <summary>
        /// Works out the label rectangles from the grid origin and the orientation; without
        /// rebuild, only when the item count changed.
        /// </summary>
        public void BuildShapeCache(bool rebuild)
        {
            if (!rebuild && _shapeCache.Count == _items.Count)
            {
                return;
            }
            _shapeCache.Clear();
            Point origin = _control.GridOrigin;
            int cell = TallyMapControl.CELL_SIZE;
            Rectangle bounds = Rectangle.Empty;
            for (int i = 0; i < _items.Count; i++)
            {
                Rectangle r = (AxisOrientation == Orientation.VERTICAL)
                    ? new Rectangle(0, origin.Y + i * cell, origin.X - 1, cell)
                    : new Rectangle(origin.X + i * cell, 0, cell, origin.Y - 1);
                _shapeCache.Add(r);
                bounds = Rectangle.Union(bounds, r);
            }
            Boundary = bounds;
        }

        /// <summary>
        /// The index of the label containing the point (axis coordinates), or -1.
        /// </summary>
        public int GetItemIndexAt(Point p)
        {
            BuildShapeCache(false);
            for (int i = 0; i < _shapeCache.Count; i++)
            {
                if (_shapeCache[i].Contains(p))
                {
                    return i;
                }
            }
            return -1;
        }

        public override void Paint(Graphics g)
        {
            BuildShapeCache(false);
            using (Font font = new Font("Arial", 8))
            using (StringFormat format = new StringFormat())
            using (Brush labelBrush = new SolidBrush(Color.FromArgb(62, 62, 72)))
            using (Brush lockedBrush = new SolidBrush(Color.FromArgb(90, 50, 50)))
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Far;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;
                for (int i = 0; i < _shapeCache.Count; i++)
                {
                    Rectangle r = _shapeCache[i];
                    OutputItemProperties properties = GetOutputItemProperty(_items[i]);
                    bool locked = _isOutputAxis && properties != null && properties.IsLocked();
                    g.FillRectangle(locked ? lockedBrush : labelBrush, r);
                    g.DrawRectangle(Pens.DimGray, r);
                    if (AxisOrientation == Orientation.VERTICAL)
                    {
                        g.DrawString(GetItemLabel(i), font, Brushes.White, Rectangle.Inflate(r, -2, 0), format);
                    }
                    else
                    {
                        // Labels across the top read upwards, ending next to the grid.
                        System.Drawing.Drawing2D.GraphicsState state = g.Save();
                        g.TranslateTransform(r.X, r.Bottom);
                        g.RotateTransform(-90);
                        g.DrawString(GetItemLabel(i), font, Brushes.White, new RectangleF(2, 0, r.Height - 4, r.Width), format);
                        g.Restore(state);
                    }
                }
            }
        }
        #endregion
    }
}
