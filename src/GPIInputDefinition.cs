namespace TallyConsoleApplication
{
    /// <summary>
    /// An alias for one GPI input of a parallel interface device: the name, the input number
    /// (from 1), the colour shown for it and the absolute GPI address worked out from the
    /// device's address range.
    /// </summary>
    public class GPIInputDefinition : TableEntry, ITableEntry
    {
        public GPIInputDefinition()
        {
        }

        /// <summary>
        /// The input number as typed, from 1.
        /// </summary>
        public string Value { get; set; }

        public string SelectedColor { get; set; }

        public string Address { get; set; }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            GPIInputDefinition d = (GPIInputDefinition)e;
            d.Value = Value;
            d.SelectedColor = SelectedColor;
            d.Address = Address;
        }
    }
}
