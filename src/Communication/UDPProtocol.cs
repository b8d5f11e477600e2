using System;
using System.Collections.Generic;
using System.Text;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// The backup-state and free-space query a TSI answers on its query port (Config.UDPPort),
    /// over UDP (TSIDiscovery) or TCP (TSIDiscoveryTCP). Both carry the same text:
    ///   query: "ZBKQ" ETX
    ///   reply: lines "KEY=VALUE" separated by LF, ending with ETX. Keys: FREE and TOTAL (disk
    ///          space in bytes), CLASS (a FileControlClass name), ACTION (a FileControlAction
    ///          name), STATUS and CONFIG (comma-separated FileControlActionValidateStatus and
    ///          ConfigStatus names, one per backup file) and FILE (one line per backup file name).
    /// Unknown keys and names are ignored.
    /// </summary>
    public class UDPProtocol
    {
        public const string BACKUP_QUERY = "ZBKQ";
        private const char ETX = (char)0x03;

        public enum FileControlClass
        {
            NONE,
            CONSOLE_BACKUP,
            CONSOLE_MULTI_FILE_BACKUP
        }

        public enum FileControlAction
        {
            NONE,
            VALIDATE
        }

        /// <summary>
        /// Result of validating one backup file on the unit.
        /// </summary>
        public enum FileControlActionValidateStatus
        {
            NONE,
            VALID,
            INVALID,
            NOT_FOUND
        }

        /// <summary>
        /// Whether a backup file holds the configuration the unit is running.
        /// </summary>
        public enum ConfigStatus
        {
            UNKNOWN,
            CURRENT,
            OUT_OF_DATE
        }

        /// <summary>
        /// What one reply reports. Disk space is -1 when the unit did not report it.
        /// </summary>
        public class TSIDiscoveryInfo
        {
            public int RemainingDiskSpace = -1;
            public int TotalDiskSpace = -1;
            public string UDPComStatus = "";
            public bool isUDPComError;
            public FileControlClass FileControlClass = FileControlClass.NONE;
            public FileControlAction FileControlAction = FileControlAction.NONE;
            public List<FileControlActionValidateStatus> FileControlValidatedStatus = new List<FileControlActionValidateStatus>();
            public List<ConfigStatus> ConfigStatus = new List<ConfigStatus>();
            public List<string> BackupFileNames = new List<string>();
        }

        public static byte[] BuildBackupQuery()
        {
            return Encoding.ASCII.GetBytes(BACKUP_QUERY + ETX);
        }

        /// <summary>
        /// Turns a reply into its info. A reply with no recognised key gives an info flagged as a
        /// communication error.
        /// </summary>
        public static TSIDiscoveryInfo ParseReply(byte[] data, int length, string source)
        {
            TSIDiscoveryInfo info = new TSIDiscoveryInfo();
            bool recognised = false;
            string text = Encoding.Default.GetString(data, 0, length).TrimEnd(ETX, '\r', '\n');
            foreach (string line in text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq < 0)
                {
                    continue;
                }
                string key = line.Substring(0, eq).Trim().ToUpperInvariant();
                string value = line.Substring(eq + 1).Trim();
                recognised |= ReadField(info, key, value);
            }
            info.isUDPComError = !recognised;
            info.UDPComStatus = recognised ? "Reply from " + source : "Invalid reply from " + source;
            return info;
        }

        private static bool ReadField(TSIDiscoveryInfo info, string key, string value)
        {
            switch (key)
            {
                case "FREE":
                    return int.TryParse(value, out info.RemainingDiskSpace);
                case "TOTAL":
                    return int.TryParse(value, out info.TotalDiskSpace);
                case "CLASS":
                    return Enum.TryParse(value, true, out info.FileControlClass);
                case "ACTION":
                    return Enum.TryParse(value, true, out info.FileControlAction);
                case "STATUS":
                    info.FileControlValidatedStatus = ParseList<FileControlActionValidateStatus>(value);
                    return true;
                case "CONFIG":
                    info.ConfigStatus = ParseList<ConfigStatus>(value);
                    return true;
                case "FILE":
                    info.BackupFileNames.Add(value);
                    return true;
                default:
                    return false;
            }
        }

        private static List<T> ParseList<T>(string value) where T : struct
        {
            List<T> list = new List<T>();
            foreach (string item in value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                T parsed;
                if (Enum.TryParse(item.Trim(), true, out parsed))
                {
                    list.Add(parsed);
                }
            }
            return list;
        }
    }
}
