namespace TallyConsoleApplication
{
    /// <summary>
    /// Legacy status device kinds that need special handling of the names and serial numbers
    /// reported by a TSI unit. Values are cast from StatusDeviceInfo.LegacyDeviceIndex.
    /// </summary>
    public enum StatusDeviceTypes
    {
        UT_NONE = 0,
        UT_SVXV = 1,
        UT_SVXVN = 2,
        UT_DVXV4 = 3
    }
}
