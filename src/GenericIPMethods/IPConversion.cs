using System;
using System.Globalization;

namespace TallyConsoleApplication.GenericIPMethods
{
    /// <summary>
    /// Text to number conversions for IPv4 addresses and TCP ports.
    /// </summary>
    public static class IPConversion
    {
        /// <summary>
        /// Parses a dotted address "a.b.c.d" with each part 0-255; null when it is not one.
        /// </summary>
        public static byte[] ParseOctets(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return null;
            }
            string[] parts = address.Trim().Split('.');
            if (parts.Length != 4)
            {
                return null;
            }
            byte[] octets = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                int value;
                if (parts[i].Length == 0 || parts[i].Length > 3 ||
                    !int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out value) || value > 255)
                {
                    return null;
                }
                octets[i] = (byte)value;
            }
            return octets;
        }

        /// <summary>
        /// Parses a TCP port 1-65535; -1 when it is not one.
        /// </summary>
        public static int ParsePort(string port)
        {
            int value;
            if (!string.IsNullOrEmpty(port) &&
                int.TryParse(port.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out value) &&
                value >= 1 && value <= 65535)
            {
                return value;
            }
            return -1;
        }

        /// <summary>
        /// The octets as 8 upper-case hex digits, e.g. 192.168.0.10 gives "C0A8000A".
        /// </summary>
        public static string ToHex(byte[] octets)
        {
            return String.Format("{0:X2}{1:X2}{2:X2}{3:X2}", octets[0], octets[1], octets[2], octets[3]);
        }
    }
}
