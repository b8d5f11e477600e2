using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A sortable binding list that can hide the rows a filter rejects. Hidden rows stay in the
    /// table: lookups and the session file go through the unfiltered list.
    /// </summary>
    public class FilterBindingList<T> : SortableBindingList<T>
    {
        #region Fields

        private readonly List<T> _allItems = new List<T>();
        private Predicate<T> _filter;

        #endregion

        #region Constructors

        public FilterBindingList()
        {
        }

        #endregion

        #region Filter

        /// <summary>
        /// Rows for which the filter is false are hidden; null shows every row.
        /// </summary>
        public Predicate<T> Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                RefreshFilter();
            }
        }

        /// <summary>
        /// Every row, shown or hidden, in the order the rows were added.
        /// </summary>
        public List<T> GetUnfilteredList()
        {
            return new List<T>(_allItems);
        }

        public override IEnumerable<T> GetUnsortedList()
        {
            return GetUnfilteredList();
        }

        /// <summary>
        /// Shows again exactly the rows the filter accepts, keeping the current sort.
        /// </summary>
        public void RefreshFilter()
        {
            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            _reordering = true;
            try
            {
                base.ClearItems();
                foreach (T item in _allItems)
                {
                    if (_filter == null || _filter(item))
                    {
                        base.InsertItem(Count, item);
                    }
                }
            }
            finally
            {
                _reordering = false;
                RaiseListChangedEvents = raise;
            }
            PropertyDescriptor sortProperty = ((IBindingList)this).SortProperty;
            if (((IBindingList)this).IsSorted && sortProperty != null)
            {
                ApplySortCore(sortProperty, ((IBindingList)this).SortDirection);
            }
            else
            {
                ResetBindings();
            }
        }

        #endregion

        #region List changes

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (!_reordering)
            {
                _allItems.Add(item);
            }
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            if (!_reordering)
            {
                _allItems.Remove(item);
            }
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            if (!_reordering)
            {
                int i = _allItems.IndexOf(old);
                if (i >= 0)
                {
                    _allItems[i] = item;
                }
            }
        }

        /// <summary>
        /// Clearing the table removes the hidden rows too.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            if (!_reordering)
            {
                _allItems.Clear();
            }
        }

        #endregion
    }
}
