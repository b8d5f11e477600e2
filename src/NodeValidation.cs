namespace TallyConsoleApplication
{
    /// <summary>
    /// This class generates a proper table entry name string from it's respective type and list
    /// </summary>
    public class NodeValidation
    {
        public const string RESOURCE_ITEM_INPUT = "IP";
        public const string RESOURCE_ITEM_OUTPUT = "OP";
        public const string PORT = "P";
        public const string SOURCE = "S";
        public const string DESTINATION = "D";
        public const string EXPRESSION = "E";
        public const string TALLY_AREA = "TA";
        public const string TALLY_TYPE = "TT";
        public const string GPI = "GPI";
        public const string TALLY_MAP_INPUT = "TMI";
    }

  
}
