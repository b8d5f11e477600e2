namespace TallyConsoleApplication
{
    /// <summary>
    /// A named alias for a device input ("Device[Level]::IO"), usable in expressions wherever a
    /// source is.
    /// </summary>
    public class InputDefinition : TableEntry, ITableEntry
    {
        public InputDefinition()
        {
        }

        /// <summary>
        /// The aliased input as a "Device[Level]::IO" spec.
        /// </summary>
        public string Input { get; set; }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((InputDefinition)e).Input = Input;
        }
    }
}
