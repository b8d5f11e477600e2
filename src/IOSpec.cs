namespace TallyConsoleApplication
{
    /// <summary>
    /// A router/switcher input or output written as "Device::IO", or "Device[Level]::IO" when the
    /// device has levels.
    /// </summary>
    public class IOSpec
    {
        #region Fields

        private string _spec = "";
        private string _resourceDevice = "";
        private string _level = "";
        private string _io = "";

        #endregion

        #region Constructors

        public IOSpec()
        {
        }

        public IOSpec(string spec)
        {
            SetIOSpec(spec);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the spec from its text form; text that is not of the form "Device::IO" is kept as
        /// it is, and IsValidFormat then returns false.
        /// </summary>
        public void SetIOSpec(string spec)
        {
            _spec = spec ?? "";
            _resourceDevice = "";
            _level = "";
            _io = "";

            string device = "", level = "", io = "";
            if (_spec.Contains("::") && Utils.ReadSwitcherRouterName(_spec, ref device, ref level, ref io))
            {
                _resourceDevice = device;
                _level = level;
                _io = io;
            }
        }

        public void SetIOSpec(string device, string io, string level)
        {
            SetIOSpec(MakeSpec(device, io, level));
        }

        private static string MakeSpec(string device, string io, string level)
        {
            if (string.IsNullOrEmpty(device) && string.IsNullOrEmpty(io))
            {
                return "";
            }
            return (device ?? "") + (string.IsNullOrEmpty(level) ? "" : "[" + level + "]") + "::" + (io ?? "");
        }

        /// <summary>
        /// True when the spec names both a device and an input/output.
        /// </summary>
        public bool IsValidFormat()
        {
            return _resourceDevice.Length > 0 && _io.Length > 0;
        }

        public string ResourceDevice
        {
            get { return _resourceDevice; }
        }

        public string Level
        {
            get { return _level; }
        }

        /// <summary>
        /// The input/output; setting it keeps the device and level.
        /// </summary>
        public string IO
        {
            get { return _io; }
            set { SetIOSpec(_resourceDevice, value, _level); }
        }

        public override string ToString()
        {
            return _spec;
        }

        #endregion
    }
}
