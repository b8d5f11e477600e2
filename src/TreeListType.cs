namespace TallyConsoleApplication
{
    /// <summary>
    /// The six trees of the main window. The value is also the index of the tree's tab in
    /// areaSelectionTab, so the order is the tab order.
    /// </summary>
    public enum TreeListType
    {
        HARDWARE,
        DISPLAYS,
        GPIS,
        SOURCE_SIGNALS,
        LAYOUT,
        EXPRESSIONS
    }
}
