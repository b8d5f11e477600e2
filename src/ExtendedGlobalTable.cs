namespace TallyConsoleApplication
{
    /// <summary>
    /// A named table of subroutines (global expressions).
    /// </summary>
    public class ExtendedGlobalTable : TableEntry
    {
        public FilterBindingList<GlobalExpression> globalExpressionTableEntries = new FilterBindingList<GlobalExpression>();
    }
}
