using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Tree nodes dragged from the main window's trees onto a row whose entry has a control style
    /// (a destination, display unit, GPI output or panel LED): each dragged object fills a
    /// parameter of the style's expression, and the row is then handled as a changed row (sent to
    /// the TSIs and validated).
    /// </summary>
    public partial class DynamicTableGridView
    {
        #region Drag and drop onto rows

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            UpdateDropEffect(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            UpdateDropEffect(e);
        }

        private void UpdateDropEffect(DragEventArgs e)
        {
            bool accepted = GetRowExpression(GetDropRow(e)) != null && DragDropObject.FromTreeNodes(e.Data) != null;
            e.Effect = accepted ? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            int row = GetDropRow(e);
            DescriptiveExpression de = GetRowExpression(row);
            DragDropObject dd = DragDropObject.FromTreeNodes(e.Data);
            if (de == null || dd == null)
            {
                return;
            }

            bool assigned = false;
            foreach (TargetReferenceObject r in dd.Reference)
            {
                if (de.AddParameter(r, NodeName.ConvertFromDragDropType(r.type)))
                {
                    assigned = true;
                }
            }
            if (!assigned)
            {
                return;
            }

            object item = Rows[row].DataBoundItem;
            if (item is IRawExpression)
            {
                ((IRawExpression)item).UpdateRawExpression();
            }
            else if (item is UMDDevice)
            {
                ((UMDDevice)item).UpdateRawExpression();
            }
            else if (item is StatusIndicatorOutputs)
            {
                ((StatusIndicatorOutputs)item).UpdateRawExpression();
            }
            if (_cellChangeLogic != null)
            {
                _cellChangeLogic(this, row);
            }
            if (PassiveValidate && _rowValidation != null)
            {
                _rowValidation(this, row);
            }
            InvalidateRow(row);
        }

        /// <summary>
        /// The row under the drop point; -1 outside the rows.
        /// </summary>
        private int GetDropRow(DragEventArgs e)
        {
            Point client = PointToClient(new Point(e.X, e.Y));
            return HitTest(client.X, client.Y).RowIndex;
        }

        /// <summary>
        /// The expression a row's dropped objects go into; null for rows without a control style.
        /// </summary>
        private DescriptiveExpression GetRowExpression(int row)
        {
            if (row < 0 || row >= Rows.Count)
            {
                return null;
            }
            object item = Rows[row].DataBoundItem;
            if (item is IMonitorControl)
            {
                return ((IMonitorControl)item).GetExpressionLevelParameters();
            }
            if (item is UMDDevice)
            {
                return ((UMDDevice)item).GetExpressionLevelParameters();
            }
            if (item is StatusIndicatorOutputs)
            {
                return ((StatusIndicatorOutputs)item).GetExpressionLevelParameters();
            }
            return null;
        }

        #endregion
    }
}
