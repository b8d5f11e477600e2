namespace TallyConsoleApplication
{
    /// <summary>
    /// One network entry of Configuration.xml: its name and type.
    /// </summary>
    public class TSINetwork
    {
        public TSINetwork()
        {
            Name = "";
            NetworkType = "";
        }

        public string Name { get; set; }

        public string NetworkType { get; set; }
    }
}
