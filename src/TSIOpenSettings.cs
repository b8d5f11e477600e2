using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using StackExchange.Redis;
using TallyConsoleApplication.SSH_handler;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One unit of the Remote Configuration Manager: its name, up to two addresses, whether it is
    /// taken to be online, its current configuration(s) and the state of the template files last
    /// sent to it. The list is stored as JSON in Config.TsiListFilePath.
    /// The unit's Redis server holds the string keys "currentconfig" (file name of the running
    /// configuration) and "configsaved" ("1" when the running configuration is saved); the
    /// program asks it to save or to change the running configuration by publishing on the
    /// channels "saveconfig" and "changeconfig" (payload: the file name).
    /// </summary>
    public class TSIOpenSettings
    {
        #region Delegates
        public delegate bool UpdateAction1(string ip, string remotePath, string remoteFile, string localPath, string localFile, frmTallySystem ts);

        public delegate bool UpdateAction2(string ip, string remotePath, string remoteFile, frmTallySystem ts);
        #endregion

        #region Constants
        private const string REDIS_CURRENT_CONFIG = "currentconfig";
        private const string REDIS_CONFIG_SAVED = "configsaved";
        private const string REDIS_SAVE_CONFIG = "saveconfig";
        private const string REDIS_CHANGE_CONFIG = "changeconfig";
        private const int REDIS_TIMEOUT = 3000;
        #endregion

        #region Construction
        private string _tsiName = "";
        private string _ip1 = "";
        private string _ip2 = "";

        [JsonConstructor]
        private TSIOpenSettings()
        {
            AssumeOnline = true;
            SelectedConfig = new string[] { "" };
        }

        public TSIOpenSettings(string name) : this()
        {
            _tsiName = name ?? "";
        }

        public TSIOpenSettings(string name, string ip1, string ip2, bool assumeOnline) : this(name)
        {
            IPAddress1 = ip1;
            IPAddress2 = ip2;
            AssumeOnline = assumeOnline;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Changing a stored name marks the unit as renamed until the list is next stored.
        /// </summary>
        public string TSIName
        {
            get { return _tsiName; }
            set
            {
                string name = value ?? "";
                if (_tsiName.Length > 0 && name != _tsiName)
                    Renamed = true;
                _tsiName = name;
            }
        }

        [JsonIgnore]
        public bool Renamed { get; private set; }

        /// <summary>
        /// Set while the unit is shown in the dialog's unit list.
        /// </summary>
        [JsonIgnore]
        public bool Listed { get; set; }

        public bool AssumeOnline { get; set; }

        public string IPAddress1
        {
            get { return _ip1; }
            set { _ip1 = (value ?? "").Trim(); }
        }

        public string IPAddress2
        {
            get { return _ip2; }
            set { _ip2 = (value ?? "").Trim(); }
        }

        /// <summary>
        /// The unit's configuration list; entry 0 is the current (running) configuration.
        /// </summary>
        public string[] SelectedConfig { get; set; }

        public long DevFileResourceDeviceSize { get; set; }
        public DateTime DevFileResourceDeviceDate { get; set; }
        public long DevFileStatusDeviceSize { get; set; }
        public DateTime DevFileStatusDeviceDate { get; set; }
        public long DevFileDeviceIoListSize { get; set; }
        public DateTime DevFileDeviceIoListDate { get; set; }

        /// <summary>
        /// Returns the next non-empty address from index on (IPAddress1, then IPAddress2) and moves
        /// index past it; null when none is left.
        /// </summary>
        public string GetIPAddress(ref int index)
        {
            string[] addresses = { IPAddress1, IPAddress2 };
            while (index < addresses.Length)
            {
                string ip = addresses[index++];
                if (ip.Length > 0)
                    return ip;
            }
            return null;
        }
        #endregion

        #region TSI list file
        /// <summary>
        /// Writes the list to the TSI list file. Shows a warning and returns false on failure.
        /// </summary>
        public static bool StoreTSISettings(TSIOpenSettingsList list)
        {
            try
            {
                File.WriteAllText(Config.TsiListFilePath, JsonConvert.SerializeObject(list.List, Formatting.Indented));
                list.List.ForEach(t => t.Renamed = false);
                return true;
            }
            catch (Exception ex)
            {
                Utils.WriteErrorLog("TSI list not stored: " + ex.Message, Utils.__FUNCTION__(), Utils.__LINE__());
                MessageBox.Show("The TSI list could not be saved to " + Config.TsiListFilePath, "TSI List", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Replaces list with the units read from fileName (the TSI list file when null). With
        /// Config.ReadTsiListFromTc2File set, the session's TSI systems not yet listed are added.
        /// False when the file cannot be read.
        /// </summary>
        public static bool LoadTSISettings(ref TSIOpenSettingsList list, string fileName)
        {
            TSIOpenSettingsList loaded = new TSIOpenSettingsList();
            string path = fileName ?? Config.TsiListFilePath;
            try
            {
                if (File.Exists(path))
                {
                    List<TSIOpenSettings> entries = JsonConvert.DeserializeObject<List<TSIOpenSettings>>(File.ReadAllText(path));
                    if (entries != null)
                        entries.ForEach(loaded.Add);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteErrorLog("TSI list " + path + " not read: " + ex.Message, Utils.__FUNCTION__(), Utils.__LINE__());
                return false;
            }
            if (Config.ReadTsiListFromTc2File)
            {
                foreach (TSISystem sys in TSISystemList.tsiSystemList)
                {
                    loaded.Add(new TSIOpenSettings(sys.Name, sys.IPAddress, "", true));
                }
            }
            foreach (TSIOpenSettings tsi in loaded.List)
            {
                ValidateTSISelectedConfig(tsi, false);
            }
            list = loaded;
            return true;
        }

        /// <summary>
        /// In Redis mode, reads the current configuration of every online unit.
        /// </summary>
        public static void updateTSISettingsListWithCurrentConfigs(ref TSIOpenSettingsList list, frmTallySystem ts)
        {
            foreach (TSIOpenSettings tsi in list.List)
            {
                if (Config.SendCFGToRedis && tsi.AssumeOnline)
                    GetTsiCurrentConfigFromRedis(tsi);
                ValidateTSISelectedConfig(tsi, false);
            }
        }

        /// <summary>
        /// With Config.CopyTemplateFilesToTSI4000 set, sends changed template (.dev) files to every
        /// online unit on a worker thread, then stores the new file states.
        /// </summary>
        public static Task updateTSITemplateFiles(ref TSIOpenSettingsList list, frmTallySystem ts)
        {
            if (!Config.CopyTemplateFilesToTSI4000)
                return Task.FromResult(0);
            TSIOpenSettingsList units = list;
            return Task.Run(() =>
            {
                bool sent = false;
                foreach (TSIOpenSettings tsi in units.List.ToArray())
                {
                    if (tsi.AssumeOnline)
                        sent |= new TemplateFileStatus().UpdateTsiTemplates(tsi, ts);
                }
                if (sent)
                    StoreTSISettings(units);
            });
        }

        /// <summary>
        /// Makes sure the configuration list has an entry 0. With checkOnUnit set, a current
        /// configuration missing from the unit is logged and cleared.
        /// </summary>
        public static void ValidateTSISelectedConfig(TSIOpenSettings tsi, bool checkOnUnit)
        {
            if (tsi.SelectedConfig == null || tsi.SelectedConfig.Length == 0)
                tsi.SelectedConfig = new string[] { "" };
            for (int i = 0; i < tsi.SelectedConfig.Length; i++)
            {
                if (tsi.SelectedConfig[i] == null)
                    tsi.SelectedConfig[i] = "";
            }
            string current = tsi.SelectedConfig[0].Trim('"');
            string ip = TSIRemoteSession.GetValidIPAddressForTSI(tsi);
            if (checkOnUnit && current.Length > 0 && tsi.AssumeOnline && ip != null &&
                !new TsiSSH().TsiSSHFileExists(ip, TsiSSH.default_tc2_directory, current, null))
            {
                Utils.WriteErrorLog("Current config " + current + " not found on " + tsi.TSIName, Utils.__FUNCTION__(), Utils.__LINE__());
                tsi.SelectedConfig[0] = "";
            }
        }
        #endregion

        #region Redis
        /// <summary>
        /// Runs action on the unit's Redis server; fallback when the address is not valid, the unit
        /// is unknown to the session while Config.NoRedisForUnknownTSIs is set, or Redis fails.
        /// </summary>
        private static T WithRedis<T>(string ip, Func<ConnectionMultiplexer, T> action, T fallback)
        {
            if (!PhysicalSessionFile.ValidIPv4String(ip))
                return fallback;
            if (Config.NoRedisForUnknownTSIs && !Config.FindTsiSystemByIP(ip))
                return fallback;
            ConnectionMultiplexer m = new RedisConnect().Connect(ip, "", REDIS_TIMEOUT);
            if (m == null)
                return fallback;
            try
            {
                return action(m);
            }
            catch (Exception ex)
            {
                Utils.WriteErrorLog("Redis " + ip + ": " + ex.Message, Utils.__FUNCTION__(), Utils.__LINE__());
                return fallback;
            }
            finally
            {
                m.Dispose();
            }
        }

        /// <summary>
        /// False only when the unit reports its running configuration as not saved.
        /// </summary>
        public static bool GetTsiCurrentConfigSaveStateFromRedis(string ip)
        {
            return WithRedis(ip, m =>
            {
                RedisValue saved = m.GetDatabase().StringGet(REDIS_CONFIG_SAVED);
                return saved.IsNullOrEmpty || (string)saved == "1" || string.Equals((string)saved, "true", StringComparison.OrdinalIgnoreCase);
            }, true);
        }

        /// <summary>
        /// Reads the running configuration from the first address that answers into entry 0.
        /// </summary>
        public static void GetTsiCurrentConfigFromRedis(TSIOpenSettings tsi)
        {
            ValidateTSISelectedConfig(tsi, false);
            string ip;
            int index = 0;
            while ((ip = tsi.GetIPAddress(ref index)) != null)
            {
                string current = WithRedis(ip, m => (string)m.GetDatabase().StringGet(REDIS_CURRENT_CONFIG), null);
                if (current != null)
                {
                    tsi.SelectedConfig[0] = current;
                    return;
                }
            }
        }

        public static void CommandRedisSaveCurrentConfig(string ip)
        {
            WithRedis(ip, m => m.GetSubscriber().Publish(RedisChannel.Literal(REDIS_SAVE_CONFIG), ""), 0L);
        }

        public static void CommandRedisChangeCurrentConfig(string ip, string configName)
        {
            WithRedis(ip, m => m.GetSubscriber().Publish(RedisChannel.Literal(REDIS_CHANGE_CONFIG), configName ?? ""), 0L);
        }
        #endregion

        #region SSH on every address
        /// <summary>
        /// Runs the first count command lines on each valid address of the unit; the lines run go
        /// to commands and their output to results. Returns the number of results of the last
        /// address run.
        /// </summary>
        public static int TSICommandExecute(TSIOpenSettings tsi, int count, string[] commandLines, string[] commands, string[] results, frmTallySystem ts)
        {
            int stored = 0;
            string ip;
            int index = 0;
            Array.Copy(commandLines, commands, Math.Min(count, Math.Min(commandLines.Length, commands.Length)));
            while ((ip = tsi.GetIPAddress(ref index)) != null)
            {
                if (!PhysicalSessionFile.ValidIPv4String(ip))
                    continue;
                try
                {
                    stored = new TsiSSH().RunCommand(ip, commands, results, count);
                }
                catch (Exception ex)
                {
                    Utils.WriteErrorLog("TSI at " + ip + " command error " + ex.Message, Utils.__FUNCTION__(), Utils.__LINE__());
                    MessageBox.Show("Command not run on " + tsi.TSIName + " (" + ip + ")", "TSI Command Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return stored;
        }

        /// <summary>
        /// Applies action to each valid address of the unit; true when at least one address was
        /// valid and every call succeeded.
        /// </summary>
        public static bool TSIFilesWrite(TSIOpenSettings tsi, string remoteDir, string remoteFile, string localDir, string localFile, UpdateAction1 action, frmTallySystem ts)
        {
            bool any = false, ok = true;
            string ip;
            int index = 0;
            while ((ip = tsi.GetIPAddress(ref index)) != null)
            {
                if (PhysicalSessionFile.ValidIPv4String(ip))
                {
                    any = true;
                    ok &= action(ip, remoteDir, remoteFile, localDir, localFile, ts);
                }
            }
            return any && ok;
        }

        public static bool TSIFilesWrite(string ip, string remoteDir, string remoteFile, string localDir, string localFile, UpdateAction1 action, frmTallySystem ts)
        {
            return PhysicalSessionFile.ValidIPv4String(ip) && action(ip, remoteDir, remoteFile, localDir, localFile, ts);
        }

        public static bool TSIFilesWrite(TSIOpenSettings tsi, string remoteDir, string remoteFile, ref UpdateAction2 action, frmTallySystem ts)
        {
            bool any = false, ok = true;
            string ip;
            int index = 0;
            while ((ip = tsi.GetIPAddress(ref index)) != null)
            {
                if (PhysicalSessionFile.ValidIPv4String(ip))
                {
                    any = true;
                    ok &= action(ip, remoteDir, remoteFile, ts);
                }
            }
            return any && ok;
        }
        #endregion
    }
}
