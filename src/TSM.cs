namespace TallyConsoleApplication
{
    /// <summary>
    /// TokenSort's names for the TableSortMethods values, so that Config.TableSortMethod can be
    /// compared with them directly.
    /// </summary>
    public static class TSM
    {
        public const TableSortMethods TSM_TOKEN_SEQUENCE = TableSortMethods.BY_ORDERED_SEQUENCE;
        public const TableSortMethods TSM_TOKEN_GROUP = TableSortMethods.BY_ORDERED_GROUP;
    }
}
