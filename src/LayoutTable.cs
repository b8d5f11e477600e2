namespace TallyConsoleApplication
{
    /// <summary>
    /// A named layout row (a monitor wall or an RCP layout) with the grid of objects placed on it.
    /// </summary>
    public class LayoutTable : TableEntry
    {
        private readonly LayoutGrid _layout = new LayoutGrid();

        public LayoutGrid Layout
        {
            get { return _layout; }
        }
    }
}
