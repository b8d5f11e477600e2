namespace TallyConsoleApplication
{
    /// <summary>
    /// The table a function key (F5-F10) opens: its type, its parameter (for example a tally area
    /// name) and the title shown on the key.
    /// </summary>
    public class FuncKeyLookupValue
    {
        public TableType TypeTable;
        public string Parameters;
        public string TableTitle;

        public FuncKeyLookupValue(TableType type, string parameters, string title)
        {
            TypeTable = type;
            Parameters = parameters;
            TableTitle = title;
        }
    }
}
