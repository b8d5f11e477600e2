namespace TallyConsoleApplication
{
    /// <summary>
    /// What a resource item update sends to the TSI: the item, its router or switcher, the
    /// level and whether it is an input or an output.
    /// </summary>
    public class UpdateResourceItemWrapper
    {
        public ResourceItemIO item;
        public TopologyObject resourceDevice;
        public string level;
        public ResourceItemType ioType;
    }
}
