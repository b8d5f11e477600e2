namespace TallyConsoleApplication
{
    /// <summary>
    /// A router level or switcher that destinations and trees can name, as "Device Level L" or
    /// "Device".
    /// </summary>
    public class AvailableResourceDeviceInfo
    {
        public AvailableResourceDeviceInfo(string deviceName, string level)
        {
            DeviceName = deviceName;
            Level = level;
        }

        public string DeviceName { get; private set; }

        /// <summary>
        /// The level; empty for a switcher.
        /// </summary>
        public string Level { get; private set; }

        public string AvailableDeviceName
        {
            get { return string.IsNullOrEmpty(Level) ? DeviceName : DeviceName + " Level " + Level; }
        }
    }
}
