using System;

namespace TallyConsoleApplication
{
    partial class Config
    {
        private const string REDIS_SERVER_PORT = "RedisServerPort";
        private const int DEFAULT_REDIS_SERVER_PORT = 6379;

        /// <summary>
        /// TCP port of a unit's Redis server: registry value RedisServerPort, 6379 when absent.
        /// The unit's address itself comes from the TSI list (TsiListFilePath).
        /// </summary>
        public static int RedisServerPort
        {
            get
            {
                object value = LoadConfigRegSetting_Bool(REDIS_SERVER_PORT);
                return value == null ? DEFAULT_REDIS_SERVER_PORT : Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// The folder holding the per-instance temp slots TempN.
        /// </summary>
        internal static string TempSlotsFolder
        {
            get { return Utils.ExtendPath(BaseLocalTempFolder, REMOTE_TEMP_SUBFOLDER); }
        }

        /// <summary>
        /// Name of the file in a temp slot that holds the owning process ID.
        /// </summary>
        internal static string ProcessIDFileName
        {
            get { return PocessIDFile; }
        }
    }
}
