namespace TallyConsoleApplication
{
    /// <summary>
    /// How TokenSort compares table values (Config.TableSortMethod, stored in the registry as its
    /// number). TokenSort names the same values through TSM.
    /// </summary>
    public enum TableSortMethods
    {
        /// <summary>After equal groups, the string with fewer groups sorts first.</summary>
        BY_ORDERED_SEQUENCE = 0,
        /// <summary>Groups are compared one by one; equal groups sort the shorter one first.</summary>
        BY_ORDERED_GROUP = 1
    }
}
