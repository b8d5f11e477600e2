using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A table grid bound to a list of table entries, with:
    /// - dynamic columns added at run time after the bound ones (for example one column of inputs
    ///   per switcher/router level), whose values are kept here per row primary key and column
    ///   name;
    /// - exclusion pages: each page hides a set of columns (from the custom interface file), and
    ///   one page is shown at a time;
    /// - passive validation and cell-change callbacks run when a cell value changes, and tree
    ///   refresh callbacks run when names may have changed or rows were deleted;
    /// - the entry of the last row the user deleted, for the RowsRemoved handlers.
    /// </summary>
    public partial class DynamicTableGridView : GridView
    {
        #region Delegates and nested types

        /// <summary>
        /// Rebuilds one of the main window's trees.
        /// </summary>
        public delegate void UpdateTreeListDelegate();

        /// <summary>
        /// Validates one row and shows its errors; sender is the grid.
        /// </summary>
        public delegate void RowValidationDelegate(object sender, int row);

        /// <summary>
        /// Acts on a changed row; sender is the grid.
        /// </summary>
        public delegate void CellChangeLogicDelegate(object sender, int row);

        /// <summary>
        /// Gives the header text of a dynamic column from its column name.
        /// </summary>
        public delegate string DynamicColumnHeaderTextDelegate(DynamicTableGridView tgv, string columnName);

        /// <summary>
        /// Maps internal column indices to the position the column is displayed at.
        /// </summary>
        public class ColumnMapping
        {
            private readonly DynamicTableGridView _grid;

            public ColumnMapping(DynamicTableGridView grid)
            {
                _grid = grid;
            }

            /// <summary>
            /// The 0-based position of the column among the columns shown on its exclusion page,
            /// in display order; -1 for an unknown column or one hidden on every page.
            /// </summary>
            public int DisplayedColumnIndex(int colIndex)
            {
                if (colIndex < 0 || colIndex >= _grid.Columns.Count)
                {
                    return -1;
                }
                int page = _grid.GetExclusionPageWithColumn(colIndex);
                if (page < 0 || !_grid.IsColumnShownOnPage(colIndex, page))
                {
                    return -1;
                }
                int displayIndex = _grid.Columns[colIndex].DisplayIndex;
                int position = 0;
                foreach (DataGridViewColumn c in _grid.Columns)
                {
                    if (c.DisplayIndex < displayIndex && _grid.IsColumnShownOnPage(c.Index, page))
                    {
                        position++;
                    }
                }
                return position;
            }
        }

        #endregion

        #region Fields

        public ColumnMapping _mappedColumn;

        /// <summary>
        /// The dynamic columns, in the order they were added.
        /// </summary>
        public List<DynamicColumnInfo> dynamicColumnList = new List<DynamicColumnInfo>();

        private UpdateTreeListDelegate[] _updateTreeListCallbacks = new UpdateTreeListDelegate[0];
        private RowValidationDelegate _rowValidation;
        private CellChangeLogicDelegate _cellChangeLogic;

        // row primary key -> (dynamic column name -> value)
        private Dictionary<string, Dictionary<string, object>> _dynamicValues = new Dictionary<string, Dictionary<string, object>>();

        // one list of hidden column indices per exclusion page
        private List<List<int>> _exclusionPages = new List<List<int>>();
        // columns hidden by design, recorded before the first page is applied; no page shows them
        private List<int> _hiddenByDesign;
        private int _currentExclusionPage;

        private object _lastRowDeleted;
        private string _sortedDynamicColumnName;

        #endregion

        #region Constructors

        public DynamicTableGridView()
        {
            _mappedColumn = new ColumnMapping(this);
            PassiveValidate = true;
            DynamicColumnPrefix = "";
            // Rows are added through Insert > Row: Mono's grid fails on its own new-row line and
            // on a row added to a bound list while that line is shown.
            AllowUserToAddRows = false;
            // Tree nodes dropped on a row fill its control style's parameters.
            AllowDrop = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The index of the column holding the row's name (its primary key).
        /// </summary>
        public int PrimaryColumnIndex { get; set; }

        /// <summary>
        /// When true, a changed row is validated at once through the row validation callback.
        /// </summary>
        public bool PassiveValidate { get; set; }

        /// <summary>
        /// The prefix of this grid's dynamic column names.
        /// </summary>
        public string DynamicColumnPrefix { get; set; }

        public DynamicColumnHeaderTextDelegate DynamicColumnHeaderText { get; set; }

        /// <summary>
        /// The index of the first dynamic column; the dynamic columns follow the bound ones.
        /// </summary>
        public int DynamicColumnIndex
        {
            get { return Columns.Count - dynamicColumnList.Count; }
        }

        public int DynamicColumnCount
        {
            get { return dynamicColumnList.Count; }
        }

        public bool IsDynamicColumnSorted
        {
            get { return _sortedDynamicColumnName != null; }
        }

        public string SortedDynamicColumnName
        {
            get { return _sortedDynamicColumnName; }
        }

        /// <summary>
        /// The entry of the row the user deleted last; cleared once the RowsRemoved handlers have
        /// run.
        /// </summary>
        public object LastRowDeleted
        {
            get { return _lastRowDeleted; }
        }

        public int ExclusionPageCount
        {
            get { return _exclusionPages.Count; }
        }

        public int CurrentExclusionPage
        {
            get { return _currentExclusionPage; }
        }

        #endregion

        #region Callbacks

        public void SetUpdatetreeListCallback(UpdateTreeListDelegate[] callbacks)
        {
            _updateTreeListCallbacks = callbacks ?? new UpdateTreeListDelegate[0];
        }

        public void SetRowOperationCallbackFunctions(RowValidationDelegate rowValidation, CellChangeLogicDelegate cellChangeLogic = null)
        {
            _rowValidation = rowValidation;
            _cellChangeLogic = cellChangeLogic;
        }

        private void UpdateTreeLists()
        {
            foreach (UpdateTreeListDelegate d in _updateTreeListCallbacks)
            {
                d();
            }
        }

        #endregion

        #region Exclusion pages

        /// <summary>
        /// Sets the columns hidden on each page (one array of column indices per page) and shows
        /// the first page. An empty list leaves every column as designed.
        /// </summary>
        public void SetExclusionPages(IList<int[]> hiddenColumnsPerPage)
        {
            if (_hiddenByDesign == null)
            {
                _hiddenByDesign = new List<int>();
                foreach (DataGridViewColumn c in Columns)
                {
                    if (!c.Visible)
                    {
                        _hiddenByDesign.Add(c.Index);
                    }
                }
            }
            _exclusionPages.Clear();
            foreach (int[] hidden in hiddenColumnsPerPage)
            {
                _exclusionPages.Add(new List<int>(hidden));
            }
            if (_exclusionPages.Count > 0)
            {
                ShowExclusionPage(0);
            }
        }

        /// <summary>
        /// Shows the columns of one page and hides those it excludes.
        /// </summary>
        public void ShowExclusionPage(int page)
        {
            if (page < 0 || page >= _exclusionPages.Count)
            {
                return;
            }
            _currentExclusionPage = page;
            foreach (DataGridViewColumn c in Columns)
            {
                c.Visible = IsColumnShownOnPage(c.Index, page);
            }
        }

        /// <summary>
        /// Shows the page after the current one, or the first after the last.
        /// </summary>
        public void ShowNextExclusionPage()
        {
            if (_exclusionPages.Count > 0)
            {
                ShowExclusionPage((_currentExclusionPage + 1) % _exclusionPages.Count);
            }
        }

        /// <summary>
        /// The first page that shows the column; 0 when the grid has no pages and -1 when every
        /// page hides it.
        /// </summary>
        public int GetExclusionPageWithColumn(int colIndex)
        {
            if (_exclusionPages.Count == 0)
            {
                return 0;
            }
            for (int p = 0; p < _exclusionPages.Count; p++)
            {
                if (IsColumnShownOnPage(colIndex, p))
                {
                    return p;
                }
            }
            return -1;
        }

        private bool IsColumnShownOnPage(int colIndex, int page)
        {
            if (_exclusionPages.Count == 0)
            {
                return Columns[colIndex].Visible;
            }
            return !_exclusionPages[page].Contains(colIndex) && !_hiddenByDesign.Contains(colIndex);
        }

        #endregion

        #region Dynamic columns

        public bool HasDynamicColumns()
        {
            return dynamicColumnList.Count > 0;
        }

        /// <summary>
        /// Appends a dynamic column holding inputs of the given switcher/router ("Device[Level]").
        /// A second column for the same target gets the next instance ID.
        /// </summary>
        public DynamicColumnInfo AddDynamicColumn(string target)
        {
            // The columns of one target share its column index and are told apart by their
            // instance IDs (the header texts look for the next instance of the same index); a new
            // target takes the next index. Instance IDs follow the highest one of the target, so
            // names stay unique after columns are removed.
            int nextIndex = 0, targetIndex = -1, instanceID = 0;
            foreach (DynamicColumnInfo info in dynamicColumnList)
            {
                int index = 0, instance = 0;
                string displayName = "";
                if (Utils.ReadDynamicColumnName(info.Name, DynamicColumnPrefix, ref index, ref instance, ref displayName))
                {
                    nextIndex = Math.Max(nextIndex, index + 1);
                    if (info.Target == target)
                    {
                        targetIndex = index;
                        instanceID = Math.Max(instanceID, instance + 1);
                    }
                }
            }
            int colIndex = targetIndex >= 0 ? targetIndex : nextIndex;

            string name = Utils.MakeDynamicColumnName(DynamicColumnPrefix, colIndex, instanceID, target);
            DynamicColumnInfo column = new DynamicColumnInfo(name, target);

            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
            c.Name = name;
            c.SortMode = DataGridViewColumnSortMode.Programmatic;
            VirtualMode = true;
            dynamicColumnList.Add(column);
            Columns.Add(c);
            UpdateDynamicColumnHeaders();
            return column;
        }

        /// <summary>
        /// Appends one more column for the target of the current cell's dynamic column, or of the
        /// last dynamic column; a grid without dynamic columns gets one with no target.
        /// </summary>
        public DynamicColumnInfo AddDynamicColumn()
        {
            DynamicColumnInfo current = CurrentCell != null ? FindDynamicColumnName(Columns[CurrentCell.ColumnIndex].Name) : null;
            if (current == null && dynamicColumnList.Count > 0)
            {
                current = dynamicColumnList[dynamicColumnList.Count - 1];
            }
            return AddDynamicColumn(current != null ? current.Target : "");
        }

        /// <summary>
        /// Removes a dynamic column and its values; other columns are left alone.
        /// </summary>
        public void RemoveDynamicColumn(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= Columns.Count)
            {
                return;
            }
            DynamicColumnInfo info = FindDynamicColumnName(Columns[columnIndex].Name);
            if (info == null)
            {
                return;
            }
            Columns.RemoveAt(columnIndex);
            dynamicColumnList.Remove(info);
            foreach (Dictionary<string, object> row in _dynamicValues.Values)
            {
                row.Remove(info.Name);
            }
            if (_sortedDynamicColumnName == info.Name)
            {
                _sortedDynamicColumnName = null;
            }
            UpdateDynamicColumnHeaders();
        }

        /// <summary>
        /// Removes every dynamic column and its values.
        /// </summary>
        public void ClearDynamicColumns()
        {
            foreach (DynamicColumnInfo info in dynamicColumnList)
            {
                if (Columns.Contains(info.Name))
                {
                    Columns.Remove(info.Name);
                }
            }
            dynamicColumnList.Clear();
            _dynamicValues.Clear();
            _sortedDynamicColumnName = null;
        }

        private void UpdateDynamicColumnHeaders()
        {
            foreach (DynamicColumnInfo info in dynamicColumnList)
            {
                Columns[info.Name].HeaderText = DynamicColumnHeaderText != null ? DynamicColumnHeaderText(this, info.Name) : info.Target;
            }
        }

        public DynamicColumnInfo FindDynamicColumnName(string columnName)
        {
            foreach (DynamicColumnInfo info in dynamicColumnList)
            {
                if (info.Name == columnName)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// The value of a dynamic column for the row with this primary key; null when unset.
        /// </summary>
        public object GetValue(string primaryKey, string columnName)
        {
            Dictionary<string, object> row;
            object value;
            if (primaryKey != null && _dynamicValues.TryGetValue(primaryKey, out row) && row.TryGetValue(columnName, out value))
            {
                return value;
            }
            return null;
        }

        public void SetValue(string primaryKey, string columnName, object value)
        {
            if (primaryKey == null)
            {
                return;
            }
            Dictionary<string, object> row;
            if (!_dynamicValues.TryGetValue(primaryKey, out row))
            {
                row = new Dictionary<string, object>();
                _dynamicValues[primaryKey] = row;
            }
            row[columnName] = value;
            Invalidate();
        }

        /// <summary>
        /// How many dynamic columns hold a non-empty value for the row with this primary key.
        /// </summary>
        public int GetValueCount(string primaryKey)
        {
            int count = 0;
            Dictionary<string, object> row;
            if (primaryKey != null && _dynamicValues.TryGetValue(primaryKey, out row))
            {
                foreach (DynamicColumnInfo info in dynamicColumnList)
                {
                    object value;
                    if (row.TryGetValue(info.Name, out value) && value != null && value.ToString() != "")
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Clears every dynamic cell holding this value, for example a deleted destination.
        /// </summary>
        public void RemoveAllWithValue(object value)
        {
            foreach (Dictionary<string, object> row in _dynamicValues.Values)
            {
                List<string> keys = new List<string>();
                foreach (KeyValuePair<string, object> kv in row)
                {
                    if (kv.Value != null && kv.Value.Equals(value))
                    {
                        keys.Add(kv.Key);
                    }
                }
                foreach (string k in keys)
                {
                    row.Remove(k);
                }
            }
            Invalidate();
        }

        /// <summary>
        /// The primary key of the entry shown in a row; null for the new-row placeholder.
        /// </summary>
        private string GetRowKey(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= Rows.Count)
            {
                return null;
            }
            return KeyOf(Rows[rowIndex].DataBoundItem);
        }

        /// <summary>
        /// The key dynamic values are kept under: a table entry's PrimaryKey.
        /// </summary>
        private static string KeyOf(object item)
        {
            if (item is TableEntry)
            {
                return ((TableEntry)item).PrimaryKey;
            }
            return item != null ? item.ToString() : null;
        }

        /// <summary>
        /// Reorders the bound list by the values of a dynamic column, compared with TokenSort.
        /// </summary>
        public void SortByDynamicColumn(string columnName, SortOrder order)
        {
            IList list = DataSource as IList;
            if (list == null || FindDynamicColumnName(columnName) == null || order == SortOrder.None)
            {
                return;
            }

            Comparison<object> byValue = (a, b) =>
            {
                object va = GetValue(KeyOf(a), columnName) ?? "";
                object vb = GetValue(KeyOf(b), columnName) ?? "";
                return TokenSort.Compare(va.ToString(), vb.ToString());
            };
            // OrderBy is stable, so rows with equal values keep their current order
            List<object> sorted = list.Cast<object>().OrderBy(o => o, Comparer<object>.Create(byValue)).ToList();
            if (order == SortOrder.Descending)
            {
                sorted.Reverse();
            }

            list.Clear();
            foreach (object o in sorted)
            {
                list.Add(o);
            }

            _sortedDynamicColumnName = columnName;
            foreach (DataGridViewColumn c in Columns)
            {
                c.HeaderCell.SortGlyphDirection = c.Name == columnName ? order : SortOrder.None;
            }
            Invalidate();
        }

        #endregion

        #region Rows

        /// <summary>
        /// Removes a row in code the same way a user deletion does, so LastRowDeleted is set for
        /// the RowsRemoved handlers.
        /// </summary>
        public void RemoveRow(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= Rows.Count || Rows[rowIndex].IsNewRow)
            {
                return;
            }
            _lastRowDeleted = Rows[rowIndex].DataBoundItem;
            // Mono's grid only takes a bound row off the screen: the entry leaves its list (and
            // the list owner's lookup tables), and the grid follows the list.
            IList list = DataSource as IList;
            if (list != null && _lastRowDeleted is TableEntry && list.Contains(_lastRowDeleted))
            {
                Tables.RemoveAt(list, list.IndexOf(_lastRowDeleted));
            }
            else
            {
                Rows.RemoveAt(rowIndex);
            }
            UpdateTreeLists();
        }

        /// <summary>
        /// Asks for rows as text, one row per line with the values tab- or comma-separated in the
        /// order of the shown columns, and adds them to the bound list.
        /// </summary>
        public void ShowCommandWindow()
        {
            IBindingList list = DataSource as IBindingList;
            if (list == null || !list.AllowNew || ReadOnly)
            {
                return;
            }

            using (Form f = new Form())
            {
                TextBox text = new TextBox();
                text.Multiline = true;
                text.AcceptsTab = true;
                text.ScrollBars = ScrollBars.Both;
                text.Dock = DockStyle.Fill;
                Button ok = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.Dock = DockStyle.Bottom;
                f.Text = "Insert rows (one per line, values in column order)";
                f.ClientSize = new System.Drawing.Size(480, 240);
                f.StartPosition = FormStartPosition.CenterParent;
                f.Controls.Add(text);
                f.Controls.Add(ok);
                if (f.ShowDialog(FindForm()) != DialogResult.OK)
                {
                    return;
                }

                List<DataGridViewColumn> columns = Columns.Cast<DataGridViewColumn>()
                    .Where(c => c.Visible && !c.ReadOnly).OrderBy(c => c.DisplayIndex).ToList();
                foreach (string line in text.Lines)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    string[] values = line.Split(line.Contains("\t") ? '\t' : ',');
                    object item = list.AddNew();
                    PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                    for (int i = 0; i < values.Length && i < columns.Count; i++)
                    {
                        string value = values[i].Trim();
                        PropertyDescriptor pd = string.IsNullOrEmpty(columns[i].DataPropertyName) ? null : properties[columns[i].DataPropertyName];
                        if (pd != null && !pd.IsReadOnly && pd.Converter.CanConvertFrom(typeof(string)))
                        {
                            pd.SetValue(item, pd.Converter.ConvertFromString(value));
                        }
                        else if (FindDynamicColumnName(columns[i].Name) != null)
                        {
                            SetValue(KeyOf(item), columns[i].Name, value);
                        }
                    }
                    ICancelAddNew pending = list as ICancelAddNew;
                    if (pending != null)
                    {
                        pending.EndNew(list.IndexOf(item));
                    }
                }
            }
            UpdateTreeLists();
        }

        public void ClearLastDeletedRow()
        {
            _lastRowDeleted = null;
        }

        #endregion

        #region Event overrides

        protected override void OnUserDeletingRow(DataGridViewRowCancelEventArgs e)
        {
            _lastRowDeleted = e.Row.DataBoundItem;
            base.OnUserDeletingRow(e);
        }

        protected override void OnUserDeletedRow(DataGridViewRowEventArgs e)
        {
            base.OnUserDeletedRow(e);
            UpdateTreeLists();
        }

        protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e)
        {
            base.OnRowsRemoved(e);
            // The handlers have read it; a later removal (for example a rebinding) must not see it.
            _lastRowDeleted = null;
        }

        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);
            if (e.RowIndex < 0 || e.RowIndex >= Rows.Count || Rows[e.RowIndex].IsNewRow)
            {
                return;
            }
            frmTallySystem.SetModifiedSession(true, false);
            if (_cellChangeLogic != null)
            {
                _cellChangeLogic(this, e.RowIndex);
            }
            if (PassiveValidate && _rowValidation != null)
            {
                _rowValidation(this, e.RowIndex);
            }
            UpdateTreeLists();
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValueNeeded(e);
            if (e.ColumnIndex >= 0 && FindDynamicColumnName(Columns[e.ColumnIndex].Name) != null)
            {
                e.Value = GetValue(GetRowKey(e.RowIndex), Columns[e.ColumnIndex].Name);
            }
        }

        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValuePushed(e);
            if (e.ColumnIndex >= 0 && FindDynamicColumnName(Columns[e.ColumnIndex].Name) != null)
            {
                SetValue(GetRowKey(e.RowIndex), Columns[e.ColumnIndex].Name, e.Value);
            }
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            if (e.ColumnIndex < 0 || e.Button != MouseButtons.Left)
            {
                return;
            }
            string name = Columns[e.ColumnIndex].Name;
            if (FindDynamicColumnName(name) != null)
            {
                SortOrder order = (name == _sortedDynamicColumnName && Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection == SortOrder.Ascending)
                    ? SortOrder.Descending : SortOrder.Ascending;
                SortByDynamicColumn(name, order);
            }
            else
            {
                // a bound column sorts through the list itself
                _sortedDynamicColumnName = null;
            }
        }

        #endregion
    }
}
