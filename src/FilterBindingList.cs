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
            return new List<T>(_unsortedList);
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
                foreach (T item in _unsortedList)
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
    }
}
