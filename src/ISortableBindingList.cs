using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A table list that a grid can sort and whose sort state is saved with the session. A sort
    /// read from a session file is kept pending until the grid shows the list.
    /// </summary>
    public interface ISortableBindingList
    {
        /// <summary>
        /// Set when the pending sort is on a dynamic (per-target) column, which only the grid can
        /// sort; DynamicColSortOrder and DynamicColSortPropIndex then hold it.
        /// </summary>
        bool HasPendingDynamicSortProperties { get; set; }
        SortOrder DynamicColSortOrder { get; set; }
        int DynamicColSortPropIndex { get; set; }

        /// <summary>
        /// Remembers a sort by the named property, applied by ApplyPendingSort.
        /// </summary>
        void SetPendingSortProperties(string propertyName, SortOrder order);

        /// <summary>
        /// Sorts the list by the pending property sort, if one is set, and clears it.
        /// </summary>
        void ApplyPendingSort();

        SortOrder CurrentSortOrder { get; }
        string SortPropertyName { get; }
    }
}
