namespace TallyConsoleApplication
{
    /// <summary>
    /// A kind of tally (program, preset, ...) that tally areas list destinations for.
    /// </summary>
    public class TallyType : TableEntry, ITableEntry
    {
        public TallyType()
        {
        }

        public TallyType(string name)
        {
            Name = name;
        }
    }
}
