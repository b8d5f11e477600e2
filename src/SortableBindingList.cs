/*
 * Keeps a grid-bound list sortable while remembering the order in which rows were added. The
 * insert, remove, set and clear overrides copy each change into _unsortedList unless _reordering
 * is set. ApplySortCore sets that flag while it rewrites the rows in sorted order, so sorting
 * never changes the recorded order. A sort can be requested by property name with
 * SetPendingSortProperties and run later by ApplyPendingSort.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A binding list that a grid can sort by clicking a column header. The order in which the
    /// rows were added is kept, so the session file is written in that order whatever the sort.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>, ISortableBindingList
    {
        #region Fields

        /// <summary>
        /// Every row in the order it was added, whatever the sort (or filter) shows.
        /// </summary>
        protected readonly List<T> _unsortedList = new List<T>();
        private bool _isSorted;
        private ListSortDirection _sortDirection = ListSortDirection.Ascending;
        private PropertyDescriptor _sortProperty;
        /// <summary>
        /// A sort requested by property name, held until ApplyPendingSort looks the name up among
        /// T's properties.
        /// </summary>
        private string _pendingSortProperty;
        private SortOrder _pendingSortOrder = SortOrder.None;

        /// <summary>
        /// Set while rows are moved inside the list, so the unsorted order is left alone.
        /// </summary>
        protected bool _reordering;

        #endregion

        #region Constructors

        public SortableBindingList()
        {
        }

        #endregion

        #region Unsorted order

        /// <summary>
        /// The rows in the order they were added.
        /// </summary>
        public virtual IEnumerable<T> GetUnsortedList()
        {
            // A copy, so callers cannot change the recorded order and can walk it while rows
            // change.
            return new List<T>(_unsortedList);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (!_reordering)
            {
                // Appended at the end whatever the index, so a row inserted at position 0 still
                // comes last in the recorded order.
                _unsortedList.Add(item);
            }
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            if (!_reordering)
            {
                // List.Remove drops only the first equal entry, so with duplicate rows the
                // earliest-added one goes.
                _unsortedList.Remove(item);
            }
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            if (!_reordering)
            {
                // The new item takes the old item's place in the recorded order; if the old item
                // is not found there, the new item is appended.
                int i = _unsortedList.IndexOf(old);
                if (i >= 0)
                {
                    _unsortedList[i] = item;
                }
                else
                {
                    _unsortedList.Add(item);
                }
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            if (!_reordering)
            {
                _unsortedList.Clear();
            }
        }

        #endregion

        #region Sorting

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        /// <summary>
        /// Sorts the rows by the property's value, names with numbers in them in number order.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // A snapshot of the current rows, taken before base.SetItem overwrites them below.
            List<T> items = new List<T>(Items);
            int sign = direction == ListSortDirection.Ascending ? 1 : -1;
            // A stable sort keeps rows with equal values in their current order.
            List<KeyValuePair<int, T>> indexed = new List<KeyValuePair<int, T>>();
            for (int i = 0; i < items.Count; i++)
            {
                indexed.Add(new KeyValuePair<int, T>(i, items[i]));
            }
            // Example: rows A(2), B(1), C(2) sorted ascending give B, A, C. Descending sets sign
            // to -1, which reverses only the value order; the index tie-break still keeps A before
            // C.
            indexed.Sort(delegate(KeyValuePair<int, T> a, KeyValuePair<int, T> b)
            {
                int c = CompareValues(prop.GetValue(a.Value), prop.GetValue(b.Value)) * sign;
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });

            // Events are turned off while rows are rewritten, so the grid gets one Reset at the
            // end instead of one event per row. The finally block restores the setting even if a
            // SetItem throws.
            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            _reordering = true;
            try
            {
                for (int i = 0; i < indexed.Count; i++)
                {
                    // Calling base.SetItem bypasses this class's override, so _unsortedList keeps
                    // the order in which rows were added.
                    base.SetItem(i, indexed[i].Value);
                }
            }
            finally
            {
                _reordering = false;
                RaiseListChangedEvents = raise;
            }

            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // Only the sort state is cleared: the rows stay in their sorted positions and no
            // ListChanged event is raised.
            _isSorted = false;
            _sortProperty = null;
            _sortDirection = ListSortDirection.Ascending;
        }

        private static int CompareValues(object a, object b)
        {
            if (a == null || b == null)
            {
                // Nulls sort first. Null against a value gives -1, a value against null gives 1,
                // and two nulls give 0.
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            }
            // Strings, a string paired with any other value, and values without IComparable all go
            // to TokenSort.Compare.
            if (a is string || b is string || !(a is System.IComparable))
            {
                return TokenSort.Compare(a, b);
            }
            return ((System.IComparable)a).CompareTo(b);
        }

        #endregion

        #region ISortableBindingList

        public bool HasPendingDynamicSortProperties { get; set; }

        public SortOrder DynamicColSortOrder { get; set; }

        public int DynamicColSortPropIndex { get; set; }

        public void SetPendingSortProperties(string propertyName, SortOrder order)
        {
            _pendingSortProperty = propertyName;
            _pendingSortOrder = order;
        }

        public void ApplyPendingSort()
        {
            // With no pending order or no property name, the list is left as it is.
            if (_pendingSortOrder == SortOrder.None || string.IsNullOrEmpty(_pendingSortProperty))
            {
                return;
            }
            PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(T))[_pendingSortProperty];
            ListSortDirection direction = _pendingSortOrder == SortOrder.Descending
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            // The request is cleared before the property is checked, so an unknown property name
            // is dropped and not tried again.
            _pendingSortProperty = null;
            _pendingSortOrder = SortOrder.None;
            if (prop != null)
            {
                ApplySortCore(prop, direction);
            }
        }

        public SortOrder CurrentSortOrder
        {
            get
            {
                // Gives None before any sort and after RemoveSortCore, whatever direction is
                // stored.
                if (!_isSorted)
                {
                    return SortOrder.None;
                }
                return _sortDirection == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
            }
        }

        public string SortPropertyName
        {
            get { return _sortProperty != null ? _sortProperty.Name : null; }
        }

        #endregion
    }
}
