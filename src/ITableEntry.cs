namespace TallyConsoleApplication
{
    /// <summary>
    /// A row that tables can hold and list by its displayed name.
    /// </summary>
    public interface ITableEntry
    {
        string Name { get; set; }
        string DisplayedName { get; }
    }
}
