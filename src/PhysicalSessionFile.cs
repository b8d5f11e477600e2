using System;
using System.IO;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Helpers about where a session file physically lives and how a unit is addressed.
    /// </summary>
    public static class PhysicalSessionFile
    {
        /// <summary>
        /// True for a dotted IPv4 address of four decimal octets, e.g. "127.0.0.1".
        /// </summary>
        public static bool ValidIPv4String(string ip)
        {
            if (string.IsNullOrEmpty(ip))
                return false;
            string[] parts = ip.Trim().Split('.');
            if (parts.Length != 4)
                return false;
            foreach (string part in parts)
            {
                int value;
                if (part.Length == 0 || part.Length > 3 || !int.TryParse(part, out value) || value < 0 || value > 255)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The form of a session file name kept in the MRU list: its full path, wherever it lives
        /// (a unit's session sits in the local temp folder).
        /// </summary>
        public static string GetLocalOrRemoteFileInfo(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return filename;
            try
            {
                return Path.GetFullPath(filename);
            }
            catch (Exception)
            {
                return filename;
            }
        }
    }
}
