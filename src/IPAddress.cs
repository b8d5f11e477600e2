using TallyConsoleApplication.GenericIPMethods;

namespace TallyConsoleApplication
{
    /// <summary>
    /// An IPv4 address with an optional TCP port, as typed: "a.b.c.d" or "a.b.c.d:port". The
    /// TSI protocol sends the address as 8 hex digits and the port in hex.
    /// </summary>
    public class IPAddress
    {
        #region Fields

        private string _address = "";
        private string _port = "";

        #endregion

        #region Constructors

        public IPAddress()
        {
        }

        public IPAddress(string address)
        {
            SetAddress(address);
        }

        #endregion

        #region Setting

        /// <summary>
        /// Takes "a.b.c.d" or "a.b.c.d:port".
        /// </summary>
        public void SetAddress(string address)
        {
            address = (address ?? "").Trim();
            int colon = address.IndexOf(':');
            if (colon >= 0)
            {
                SetAddress(address.Substring(0, colon), address.Substring(colon + 1));
            }
            else
            {
                SetAddress(address, "");
            }
        }

        /// <summary>
        /// Takes the address and the port separately; an empty port means none.
        /// </summary>
        public void SetAddress(string address, string port)
        {
            _address = (address ?? "").Trim();
            _port = (port ?? "").Trim();
        }

        #endregion

        #region Checks

        /// <summary>
        /// True when the address is a dotted IPv4 address and the port, if any, is 1-65535.
        /// </summary>
        public bool IsValidAddress()
        {
            return IsValidOctetAddress() && (!HasPort() || IPConversion.ParsePort(_port) > 0);
        }

        /// <summary>
        /// True when the address part is a dotted IPv4 address, whatever the port.
        /// </summary>
        public bool IsValidOctetAddress()
        {
            return IPConversion.ParseOctets(_address) != null;
        }

        public bool HasPort()
        {
            return _port.Length > 0;
        }

        #endregion

        #region Values

        /// <summary>
        /// The four octets; all zero when the address is not valid.
        /// </summary>
        public byte[] GetOctetAddress()
        {
            return IPConversion.ParseOctets(_address) ?? new byte[4];
        }

        /// <summary>
        /// The address part as typed, without the port.
        /// </summary>
        public string Octets
        {
            get { return _address; }
        }

        /// <summary>
        /// The address as 8 hex digits; "00000000" when it is not valid.
        /// </summary>
        public string Hex
        {
            get { return IPConversion.ToHex(GetOctetAddress()); }
        }

        /// <summary>
        /// The port as typed; empty when there is none.
        /// </summary>
        public string PortValue
        {
            get { return _port; }
        }

        /// <summary>
        /// The port as 4 hex digits; "0000" when it is not a valid port.
        /// </summary>
        public string PortValueHex
        {
            get { return string.Format("{0:X4}", System.Math.Max(IPConversion.ParsePort(_port), 0)); }
        }

        public override string ToString()
        {
            return HasPort() ? _address + ":" + _port : _address;
        }

        #endregion
    }
}
