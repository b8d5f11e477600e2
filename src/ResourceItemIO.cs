namespace TallyConsoleApplication
{
    /// <summary>
    /// An input or output of one level of a router or switcher.
    /// </summary>
    public class ResourceItemIO : ResourceItem
    {
        public ResourceItemIO()
        {
        }

        public ResourceItemIO(ResourceDevice resourceDevice)
        {
            ResourceDevice = resourceDevice;
        }

        public ResourceItemIO(ResourceDevice resourceDevice, ResourceItemType ioType) : this(resourceDevice)
        {
            IOType = ioType;
        }

        /// <summary>
        /// The router/switcher level the item belongs to; null for a source.
        /// </summary>
        public ResourceDevice ResourceDevice { get; set; }

        public ResourceItemType IOType { get; set; }

        /// <summary>
        /// On a device that numbers its inputs and outputs, leading zeros are not part of the
        /// name, so "007" is known as "7".
        /// </summary>
        public override string GetFallbackName()
        {
            if (ResourceDevice != null && ResourceDevice.Owner != null && Utils.IsNumeric(Name) &&
                ResourceDevice.Owner.GetResourceDeviceInfo().IOType == ResourceDeviceTemplate.IOFormatType.NUMERIC)
            {
                return Utils.RemoveLeadingZeros(Name.Trim());
            }
            return Name;
        }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((ResourceItemIO)e).ResourceDevice = ResourceDevice;
            ((ResourceItemIO)e).IOType = IOType;
        }
    }
}
