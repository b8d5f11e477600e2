/*
 * Keeps the selected crosspoints of a tally map as (input, output) pairs and lays them on a grid
 * of cells whose rows and columns come from whichever axis is vertical or horizontal. Every cell
 * lookup goes through GetPair, which reads the input axis orientation on each call, so the same
 * pair lands in the transposed cell after the axes flip. UpdateGridDimensions must run after the
 * axes change: it prunes pairs whose items are gone and sets Boundary, which HitTest and Paint
 * both read to turn pixels into cells and back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The crosspoint grid of a tally map. Rows are the items of the vertical axis and columns
    /// those of the horizontal axis, so they swap when the axes flip; a crosspoint is kept as its
    /// (input name, output) pair, so it survives the flip.
    /// </summary>
    public class TallyMapGridOverlay : ObjectOverlay
    {
        /// <summary>
        /// Source of the axis overlays, the grid origin and the cell size; the grid keeps no item
        /// lists of its own.
        /// </summary>
        private readonly TallyMapControl _control;
        /// <summary>
        /// Selected crosspoints as (input, output) pairs, kept free of duplicates by the lookups in
        /// SelectCrossPoint and ToggleCrossPoint; list order is insertion order and carries no
        /// meaning.
        /// </summary>
        private readonly List<KeyValuePair<object, object>> _crosspoints = new List<KeyValuePair<object, object>>();

        public TallyMapGridOverlay(TallyMapControl control)
        {
            _control = control;
        }

        #region Rows, columns and crosspoints
        /// <summary>
        /// Read on every call rather than cached, so a flip of the input axis takes effect at the
        /// next lookup without the grid being told.
        /// </summary>
        private bool InputsAreRows
        {
            get { return _control.GetInputAxisOverlay().AxisOrientation == TallyMapAxisOverlay.Orientation.VERTICAL; }
        }

        public IList GetRowItems()
        {
            return InputsAreRows ? _control.GetInputAxisOverlay().Items : _control.GetOutputAxisOverlay().Items;
        }

        public IList GetColumnItems()
        {
            return InputsAreRows ? _control.GetOutputAxisOverlay().Items : _control.GetInputAxisOverlay().Items;
        }

        /// <summary>
        /// The (input name, output) pair at a cell; false when the cell is outside the grid.
        /// </summary>
        private bool GetPair(int row, int col, out object input, out object output)
        {
            input = null;
            output = null;
            IList rows = GetRowItems();
            IList columns = GetColumnItems();
            // Negative or too-large indexes return false with both outs left null, so callers
            // never index past either list.
            if (row < 0 || col < 0 || row >= rows.Count || col >= columns.Count)
            {
                return false;
            }
            // With inputs vertical, cell (1, 3) gives input rows[1] and output columns[3];
            // flipped, the same cell gives input columns[3] and output rows[1].
            input = InputsAreRows ? rows[row] : columns[col];
            output = InputsAreRows ? columns[col] : rows[row];
            return true;
        }

        private int IndexOfCrosspoint(object input, object output)
        {
            // Static Equals compares by value where the items override it, so equal strings match
            // even as different instances; this is a linear scan over all pairs.
            return _crosspoints.FindIndex(kv => Equals(kv.Key, input) && Equals(kv.Value, output));
        }

        public bool CrosspointSelected(int row, int col)
        {
            object input, output;
            return GetPair(row, col, out input, out output) && IndexOfCrosspoint(input, output) >= 0;
        }

        public void SelectCrossPoint(int row, int col)
        {
            object input, output;
            // Adds only when absent; unlike ToggleCrossPoint this does not check whether the
            // output is locked.
            if (GetPair(row, col, out input, out output) && IndexOfCrosspoint(input, output) < 0)
            {
                _crosspoints.Add(new KeyValuePair<object, object>(input, output));
            }
        }

        /// <summary>
        /// Switches a crosspoint on or off, unless its output is locked; true when it changed.
        /// </summary>
        public bool ToggleCrossPoint(int row, int col)
        {
            object input, output;
            // A locked output refuses both switching on and switching off, so its crosspoints stay
            // as they are.
            if (!GetPair(row, col, out input, out output) || IsOutputLocked(output))
            {
                return false;
            }
            int index = IndexOfCrosspoint(input, output);
            if (index >= 0)
            {
                _crosspoints.RemoveAt(index);
            }
            else
            {
                _crosspoints.Add(new KeyValuePair<object, object>(input, output));
            }
            return true;
        }

        private bool IsOutputLocked(object output)
        {
            TallyMapAxisOverlay.OutputItemProperties properties = _control.GetOutputAxisOverlay().GetOutputItemProperty(output);
            // An output with no properties counts as unlocked.
            return properties != null && properties.IsLocked();
        }

        public int CrosspointCount
        {
            get { return _crosspoints.Count; }
        }
        #endregion

        #region Geometry and painting
        /// <summary>
        /// Sizes the grid to the axes and drops crosspoints whose input or output has gone.
        /// </summary>
        public void UpdateGridDimensions()
        {
            IList inputs = _control.GetInputAxisOverlay().Items;
            IList outputs = _control.GetOutputAxisOverlay().Items;
            // Pruning before sizing means Paint and CrosspointCount never report a pair whose
            // input or output has left its axis.
            _crosspoints.RemoveAll(kv => !inputs.Contains(kv.Key) || !outputs.Contains(kv.Value));
            Point origin = _control.GridOrigin;
            // Width follows the column count and height the row count, so after a flip the
            // rectangle's sides swap once this is called again.
            Boundary = new Rectangle(origin.X, origin.Y, GetColumnItems().Count * TallyMapControl.CELL_SIZE, GetRowItems().Count * TallyMapControl.CELL_SIZE);
        }

        /// <summary>
        /// The cell containing the point (layout coordinates).
        /// </summary>
        public bool HitTest(Point p, out int row, out int col)
        {
            row = -1;
            col = -1;
            if (!Boundary.Contains(p))
            {
                return false;
            }
            // Integer division floors the offset: a point 2.5 cells right and 1.2 cells down from
            // the origin gives col 2, row 1. Rectangle.Contains excludes the right and bottom
            // edges, so the result stays inside the grid.
            col = (p.X - Boundary.X) / TallyMapControl.CELL_SIZE;
            row = (p.Y - Boundary.Y) / TallyMapControl.CELL_SIZE;
            return true;
        }

        public override void Paint(Graphics g)
        {
            int cell = TallyMapControl.CELL_SIZE;
            Rectangle b = Boundary;
            using (Brush lockedBrush = new SolidBrush(Color.FromArgb(60, 40, 40)))
            {
                g.FillRectangle(Brushes.Black, b);
                // Cell counts come from Boundary rather than the axis lists, so the painting
                // matches the last UpdateGridDimensions.
                for (int row = 0; row * cell < b.Height; row++)
                {
                    for (int col = 0; col * cell < b.Width; col++)
                    {
                        Rectangle r = new Rectangle(b.X + col * cell, b.Y + row * cell, cell, cell);
                        object input, output;
                        GetPair(row, col, out input, out output);
                        // The locked fill goes under the crosspoint dot and the grid line, which
                        // are drawn after it.
                        if (IsOutputLocked(output))
                        {
                            g.FillRectangle(lockedBrush, r);
                        }
                        if (IndexOfCrosspoint(input, output) >= 0)
                        {
                            // Shrinking by 4 on each side leaves a margin between the dot and the
                            // cell border.
                            g.FillEllipse(Brushes.LimeGreen, Rectangle.Inflate(r, -4, -4));
                        }
                        g.DrawRectangle(Pens.DimGray, r);
                    }
                }
            }
        }
        #endregion
    }
}
