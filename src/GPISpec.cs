namespace TallyConsoleApplication
{
    /// <summary>
    /// One GPI input, identified by its physical address in the TSI unit's GPI address space.
    /// </summary>
    public class GPISpec
    {
        private readonly int _physicalAddress;

        public GPISpec(int physicalAddress)
        {
            _physicalAddress = physicalAddress;
        }

        public int PhysicalAddress
        {
            get { return _physicalAddress; }
        }

        public override string ToString()
        {
            return _physicalAddress.ToString();
        }
    }
}
