namespace TallyConsoleApplication
{
    /// <summary>
    /// A named RCP macro: the text its name stands for in button expressions, and a comment.
    /// </summary>
    public class RCPMacroDefinition : TableEntry
    {
        public string Value { get; set; }

        public string Comment { get; set; }
    }
}
