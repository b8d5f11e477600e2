/*
 * Keeps the application's settings in static fields and moves them to and from one application
 * subkey in the Windows registry. Reads try HKEY_LOCAL_MACHINE first and fall back to
 * HKEY_CURRENT_USER, and every value goes through the generic Load helper, which uses a default
 * when the key or value is missing. Writes open or create the HKEY_LOCAL_MACHINE subkey and call
 * SetValue for each field. LoadAppRegistrySettings runs LoadDefaultDirectorySettings first,
 * because many defaults are built from InstallFolder. A second group of methods claims a numbered
 * per-process temp folder guarded by a PID file, and resolves the startup session path against it.
 * The effective SendCFGToRedis flag decides which ports and paths are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.ComponentModel;
using System.Security.Permissions;
using System.Diagnostics;
using Microsoft.Win32;
using System.Net;



namespace TallyConsoleApplication
{
    partial class Config
    {
        /// <summary>
        /// Backing variable used only by test() to exercise Load and Store; instances of Config
        /// carry nothing else, since every setting is static.
        /// </summary>
        private bool testVariable;
        // delegate for local methods                   
        private delegate T ConvertDlg<T>(object src);
        /// <summary>
        /// Delegate shaped like RegistryKey.SetValue, taking a value name, a value and a registry
        /// value kind.
        /// </summary>
        private delegate void SetValue(string name, object value, RegistryValueKind valueKind);

        /// <summary>
        /// Style indices stored as plain integers in StyleADefaultIdx and StyleBDefaultIdx. LONG
        /// and OTHER_STYLE are the load defaults for those two fields. Renumbering members would
        /// change what already-stored numbers mean.
        /// </summary>
        public enum StyleTypes : int
        {
            PRIMARY = 0,
            SECONDARY = 1,
            SHORT = 2,
            LONG = 3,
            OTHER_STYLE = 4,
        }


        /// <summary>
        /// Registry path opened under HKEY_LOCAL_MACHINE for every save and under both hives for
        /// loads. It is public so other code can open the same key. The warning texts in the save
        /// methods spell out the same path as literal text, so a change here must also be made
        /// there.
        /// </summary>
        public const string SUBKEY = @"Software\Image Video\Tally Console 3";                
        /// <summary>
        /// Child of SUBKEY that holds the active library list, with one string value per library
        /// named by its list index.
        /// </summary>
        private const string LIBRARY_SUBKEY = @"Software\Image Video\Tally Console 3\Library Files";

        /// <summary>
        /// Port defaults, used only when the registry lacks the matching value. TSIConnectionPort
        /// and TSCConnectionPort choose the Redis variants over the direct ones when SendCFGToRedis
        /// is true.
        /// </summary>
        private const int DEFAULT_TSI_PORT = 10014;
        private const int DEFAULT_REDIS_PORT = 10024;
        private const int DEFAULT_TSCNET_PORT = 10015;
        private const int DEFAULT_REDIS_TSCNET_PORT = 10025;   

        /// <summary>
        /// Assigned to LicensePort by DefaultConfig. No registry value in this class overrides it.
        /// </summary>
        private const int DEFAULT_LICENSE_PORT = 10002;
        /// <summary>
        /// Initializer for UDPPort; this class neither loads nor saves that field.
        /// </summary>
        private const int DEFAULT_UDP_PORT = 10021;
        public const int DEFAULT_TCPIP_PORT = 10023;
        public const int DEFAULT_WHOISONLINE_QUERY_INTERVAL = 1000;
        /// <summary>
        /// Registry value names under SUBKEY. Each constant is the exact name passed to GetValue or
        /// SetValue, so renaming one makes the value already stored on existing machines invisible
        /// to the loader, which then falls back to the default.
        /// </summary>
        private const string REDIS_TSCNET_PORT = "RedisTscnetConnectPort";
        private const string REDIS_CONNECT_PORT = "RedisConnectPort";
        private const string TSI_CONNECT_PORT = "TSIConnectPort";
        private const string TSCNET_CONNECT_PORT = "TSCNETConnectPort";
        private const string ERROR_LOG_VERBOSITY = "ErrorLogVerbosity";
        private const string AUTOCONNECT = "AutoConnect";
        private const string DEFINITION_FOLDER = "DefinitionsFolder";
        private const string LIBRARY_FOLDER = "LibraryFolder";
        private const string SAVE_CONFIG_FOLDER = "SavedConfigFolder";
        private const string INSTALL_FOLDER = "InstallFolder";
        private const string WIZARD_FOLDER = "WizardsFolder";
        /// <summary>
        /// This value name stores BaseLocalTempFolder, the configured base folder, not the
        /// per-process LocalTempFolder whose field name it shares.
        /// </summary>
        private const string REMOTE_TEMP_FOLDER = "LocalTempFolder";
        /// <summary>
        /// Not a registry value name but a folder name: the subfolder of BaseLocalTempFolder that
        /// holds the numbered per-process folders created by OpenTempFolder and matched by prefix
        /// in FilePathIsRemoteTempFolder.
        /// </summary>
        private const string REMOTE_TEMP_SUBFOLDER = "TC2Temp";
        private const string BACKUP_FOLDER = "BackupFolder";
        private const string CONNECT_TIMEOUT = "ConnectionTimeout";
        private const string LICENSE_TIMEOUT = "LicenseTimeout";
        private const string LOGIN_TIMEOUT = "LoginTimeout";
        /// <summary>
        /// The underscore-prefixed throttling names are written by both SaveAppRegistrySettings and
        /// SaveConfigRegistrySettings but read only by LoadAppRegistrySettings.
        /// </summary>
        private const string MESSAGE_SEND_DELAY = "_MessageSendDelay";
        private const string MESSAGE_SEND_BURST = "_MessageSendBurst";
        private const string NETWORK_DELAY = "_NetworkDelay";
        private const string NETWORK_BURST = "_NetworkBurst";
        private const string SCHEDULER_DELAY = "_SchedulerDelay";
        private const string SCHEDULER_BURST = "_SchedulerBurst";
        private const string TCP_NO_DELAY = "_TcpNoDelay";
        private const string GPI_INPUT_START_ZERO = "GPIInputBeginZero";
        /// <summary>
        /// The three tally-type names and the tally-area name double as their own defaults: when
        /// the registry has no such value, the field takes the constant's text.
        /// </summary>
        private const string PREDEFINED_TALLY_TYPE_PROGRAM = "PGM";
        private const string PREDEFINED_TALLY_TYPE_PRESET = "PST";
        private const string PREDEFINED_TALLY_TYPE_NORMAL = "NORMAL";
        private const string DEFAULT_TALLY_AREA = "TALLY_AREA_1";
        private const string FILTER_DA_DEVICE = "FilterDADevice";
        private const string CREATE_ALL_SOURCE_OVERRIDE = "CreateAllSourceOverride";
        private const string DA_INTERFACE_ACTIVE = "UseActiveTSIForDAInterface";
        private const string DA_INTERFACE_ID = "TSIInterfaceForDA";
        private const string INCREMENTAL_TSI_UPDATE = "IncrementalTSIUpdate";
        private const string VALIDATE_TABLES = "ValidateTables";
        private const string SHOW_FULL_SESSION_PATH = "ShowFullSessionPath";
        private const string STYLEA_DEFAULT = "StyleADefault";
        private const string STYLEB_DEFAULT = "StyleBDefault";
        private const string CUSTOM_INTERFACE = "CustomInterface";
        private const string STARTUP_SESSION = "StartupSessionFilename";
        private const string STARTUP_SESSION_TSINAME = "StartupSessionTsiName";
        private const string ADD_STATUS_DEVICE_PREFIX = "AddStatusDevicePrefixInTSI";
        private const string SELECT_DEFAULT_STYLE_ON_DRAGDROP = "SelectDefaultStyleOnDragDrop";
        private const string DEFAULT_DA_IMPORT_NAME = "DefaultDAImportName";
        private const string OPEN_FOLDER = "DefaultOpenFolder";
        private const string DISPLAY_OBJ_OVERRIDE_METHOD = "DisplayObjectOverrideMethod";
        private const string ADD_DEFAULT_IO_NAME = "AddIONameToTableWhenUsed";
        private const string NAME_COLUMN_READONLY = "NameColumnReadOnly";
        /// <summary>
        /// Read only as a fallback source for ShowSetDefaultConfigOnExitPrompt when
        /// PROMPT_SET_DEFAULT_CFG_ON_EXIT is absent. The PromptOpenSessionNextTime field is never
        /// loaded from it, only set by DefaultConfig.
        /// </summary>
        private const string PROMPT_OPEN_SESSION_NEXT_TIME = "PromptOpenSessionNextTime";
        private const string IGNORE_OLDER_BUILD_DATE = "IgnoreOlderSavedBuildDate";
        private const string TSI_DIRECT_COMM_MODE = "TSIDirectCommunicationMode";
        private const string DEFAULT_TALLY_TEXT_SIZE = "TallyTextSize";
        private const string DIRECTED_NIC_BROADCAST_ON_DISCOVERY = "DirectedNICBroadcastOnDiscovery";
        private const string DEFAULT_CUSTOM_TALLY_FONT_SIZE = "CustomTallyTextFontSize";
        private const string AUTOMATIC_CREATE_SWITCHER_BUS = "AutomaticCreateSwitcherBus";
        private const string USE_MIN_BACKUP_FREESPACE = "UseMinimumBackupFreeSpace";
        private const string USE_MAX_BACKUP_SIZE = "UseMaximumBackupSize";
        private const string MINIMUM_BACKUP_FREESPACE = "MinimumBackupFreeSpace";
        private const string MAXIMUM_BACKUP_SIZE = "MaximumBackupSize";        
        private const string LIVE_EDIT_DIAGNOSTIC_VERBOSITY = "LiveEditDiagnosticVerbosity";
        private const string LIVE_EDIT_DIAGNOSTIC_ENABLE = "LiveEditDiagnosticEnable";
        private const string ENABLE_ERROR_LOG_MSG_BOX = "ErrorLogMessageBoxEnabled";
        private const string SHOW_TEMP_FOLDER = "ShowTempFolder";
        private const string TEMP_FILE_DELETE_ON_EXIT = "NoTempFileDeleteOnExit";
        private const string USE_UDP_QUERY_INTERVAL = "UseUdpQueryInterval";
        private const string UDP_QUERY_INTERVAL = "UdpQueryInterval";     
        private const string LOCAL_BACKUP_FOLDER = "LocalBackupFolder";
        private const string TABLE_SORT_METHOD = "TableSortMethod";
        private const string XMIT_READONLY_ENTRIES = "TransmitReadOnlyEntries";
        private const string VGPI_DEFAULT_PREFIX = "VirtualGPIOutputPrefix";
        public const string PROMPT_SAVE_ON_EXIT = "PromptSaveConfigOnExit";
        private const string AUTO_SAVE_ON_EXIT = "AutoSaveConfigOnExit";
        public const string PROMPT_SET_DEFAULT_CFG_ON_EXIT = "PromptSetDefaultConfigOnExit";
        private const string AUTO_SET_DEFAULT_CFG_ON_EXIT = "AutoSetDefaultConfigOnExit";
        private const string DISABLE_IO_SELECTION = "DisableIOSelection";
        private const string MERGE_BACKUP = "MergeBackup";
        private const string NORMAL_BACKUP = "NormalBackup";
        /// <summary>
        /// Touched only by GetDevRegKeys, which reads it and writes false when it is missing.
        /// </summary>
        private const string DEV_FORCE_BACKUP = "DevForceBackup";
        private const string SEND_ONLY_SRC_SHORTLONGNAME = "SendSrcWithShortLongName";
        private const string TSI_CONFIG_AUTO_SELECT = "TSIConfigAutoSelect";
        private const string TSI_CONFIG_SELECT_ON_DOWNLOAD = "TSIConfigSelectOnDownload";
        private const string TSI_CONFIG_DOWNLOAD_ON_SELECT = "TSIConfigDownloadOnSelect";
        private const string TSI_REBOOT_ON_CURRENT_UPLOAD = "TSIRebootOnCurrentUpload";
        public const string TSIOPEN_WIDTH = "TSIOpenWidth";
        public const string TSIOPEN_ADVANCED = "TSIOpenAdvanced";
        public const string TSIOPEN_SELECTED_TSI = "TSIOpenSelectedTSI";
        private const string NO_REDIS_FOR_UNKNOWN_TSIS = "NoRedisForUnknownTSIs";
        private const string KEEP_DIALOG_BOXES_ON_TOP = "KeepDialogBoxesOnTop";
        private const string SEND_CFG_TO_REDIS = "SendCFGToRedis";
        private const string READ_TSILIST_FROM_TC2 = "ReadTsiListFromTc2File";
        private const string UPLOAD_ONLY_ON_CHANGE = "UploadOnlyOnChange";
        private const string UPLOAD_ON_EXIT = "UploadOnExit";
        private const string UPLOAD_ON_FILE_SAVE = "UploadOnFileSave";
        private const string UPLOAD_ON_CONFIG_SEND = "UploadOnConfigSend";
        private const string UPLOAD_DESTINATION_DEF = "UploadDestinationDef";
        private const string UPLOAD_INPUT_NAMES = "UploadInputNames";
        private const string UPLOAD_OUTPUT_NAMES = "UploadOutputNames";
        private const string ALLOW_REDIS_CONTINUE_COMMAND = "AllowRedisContinueCommand";
        private const string PUBLISH_LOADONSAVE_ON_CONFIG_SEND = "PublishLoadOnSaveOnConfigSend";
        private const string PROMPT_ON_TSI_REBOOT = "PromptOnTsiReboot";
        private const string PROMPT_ON_RUNNING_CONFIG_CHANGE = "PromptOnRunningConfigChange";
        private const string COPY_TEMPLATE_FILES = "CopyTemplateFilesToTSI4000";
        private const string EXTRACT_USED_TEMPLATES = "ExtractUsedTemplates";
        private const string PRECHECK_CONNECTIONS = "PrecheckConnections";
        private const string PRECHECK_TIMEOUT = "PrecheckTimeout";
        private const string LEGACY_GPI_DT_SPEC = "LegacyGPIDTSpec";
        private const string CONFIG_OPEN_CLOSE_MESSAGES = "ConfigOpenCloseMessages";
        /// <summary>
        /// Same text as the literals in MRUConfigStrings, which is the array the MRU loops actually
        /// index.
        /// </summary>
        private const string MRU1 = "MRU1";
        private const string MRU2 = "MRU2";
        private const string MRU3 = "MRU3";
        private const string MRU4 = "MRU4";

        /// <summary>
        /// All settings are static and process-wide. They hold whatever the last Load call or
        /// direct assignment put there, and the save methods write the current values as they are.
        /// </summary>
        public static bool AutoConnect;
        public static int ConnectTimeout;
        public static int LicenseTimeout;
        public static int LoginTimeout;
        public static int NetworkDelay;
        public static int NetworkBurst;
        public static int SchedulerDelay;
        public static int SchedulerBurst;
        public static int MessageSendBurst;
        public static int MessageSendDelay;
        public static bool TcpNoDelay;
        public static int TSIConnectPort;
        public static int RedisTscnetConnectPort;
        public static int RedisTsiConnectPort;
        public static int TSCNetConnectPort;
        public static int LicensePort;
        /// <summary>
        /// Starts at DEFAULT_UDP_PORT; no load or save in this class changes it.
        /// </summary>
        public static int UDPPort = DEFAULT_UDP_PORT;
        /// <summary>
        /// Set by LoadDefaultDirectorySettings from the executable's file name without extension.
        /// OpenTempFolder counts processes by this name, so it must be set before that call.
        /// </summary>
        public static String ProcessName;
        public static String HelpfileName;
        /// <summary>
        /// Defaults to the executable's folder with a trailing separator. DebugLogFilePath,
        /// ErrorLogFilePath and several folder defaults are built by plain string concatenation
        /// onto it, so a stored value is expected to end with a separator as the default does.
        /// </summary>
        public static String InstallFolder;
        public static String DefinitionsFolder;
        public static String LibraryFolder;
        public static String WizardsFolder;
        /// <summary>
        /// Stays null until OpenTempFolder claims a numbered folder. When set, it ends with a
        /// directory separator.
        /// </summary>
        public static String LocalTempFolder; //full temp folder path - if redis this will be uniqueness and same as BaseLocalTempFolder
        /// <summary>
        /// Loaded from the REMOTE_TEMP_FOLDER value, with the user's Documents-based folder as the
        /// default. An empty stored string does not blank it.
        /// </summary>
        public static String BaseLocalTempFolder; // temp folder set in config
        public static String BackupFilesFolder;
        public static String SavedCfgFolder;
        /// <summary>
        /// Fixed file names appended to InstallFolder in LoadDefaultDirectorySettings.
        /// </summary>
        public static String ErrorLogFilePath;
        public static String DebugLogFilePath;
        /// <summary>
        /// Lives in the Documents-based folder. A copy found only in InstallFolder is moved here on
        /// load.
        /// </summary>
        public static String TsiListFilePath;
        /// <summary>
        /// Replaced by LoadConfigurationXML and written out by SaveConfigurationXML. As a
        /// BindingList, it lets bound controls see items added during a reload and the Clear before
        /// it.
        /// </summary>
        public static BindingList<TSINetwork> networkList = new BindingList<TSINetwork>();
        public static bool GPIInputBeginAtZero;
          // This prefix indicates the DADAT register to use          
        public static String DefinedTallyTypePGM;         
        public static String DefinedTallyTypePST;          
        public static String DefinedTallyTypeNORMAL;
        public static String DefaultTallyArea;
        public static bool FilterDADevice;
        public static bool CreateAllSourceOverride;
        public static bool UseActiveTSIForDAInterface;
        public static int DAInterfaceNumber;
        public static bool IncrementalTSIUpdate;
        public static bool ValidateTables;
        public static bool ShowFullSessionPath;
        /// <summary>
        /// Stored as integers. The defaults are StyleTypes.LONG (3) and StyleTypes.OTHER_STYLE (4).
        /// </summary>
        public static int StyleADefaultIdx;
        public static int StyleBDefaultIdx;
        public static String CustomInterfaceFile;
        public static string StartupSessionFile;
        public static string StartupSessionTsiName;
        public static bool AddStatusDevicePrefix;
        public static bool SelectDefaultStyleOnDragDrop;
        public static String DefaultDAImportName;
        public static String OpenFolder;
        /// <summary>
        /// Saved as its integer value and cast back on load, so the enum's member values must not
        /// be renumbered or existing stored settings change meaning.
        /// </summary>
        public static DisplayObjectOverrideTypes DisplayObjectOverrideMethod;
        public static Boolean AddDefaultIONameWhenUsed;
        public static Boolean NameColumnReadOnly;
        public static bool PromptOpenSessionNextTime;
        public static bool IgnoreOlderSavedBuildDate;
        public static int DefaultTallyTextSize;
        public static int CustomTallyFontSize;
        public static bool TSIDirectCommunicationMode;
        public static bool DirectedNICBroadcastDiscovery;
        public static bool CreateSwitcherBus;
        public static bool UseMinBackupFreeSpace;
        public static bool UseMaxBackupSize;  
        
        public static bool UseUdpQueryIntval;        
        public static int MinBackupFreeSpace;               
        public static int LiveEditLogVerbosityBitMap;
        public static bool LiveEditLogEnable;
        public static bool ErrorLogMessageBoxEnabled;
        public static bool ShowTempFolder;
        public static bool NoTempFileDeleteOnExit;
        public static int MaxBackupSize;
        public static int UdpQueryInterval;
        public static String LocalBackupFolder;
        /// <summary>
        /// Stored and restored as an integer in the same way as DisplayObjectOverrideMethod, with
        /// BY_ORDERED_SEQUENCE as the default.
        /// </summary>
        public static TableSortMethods TableSortMethod;
        public static bool TransmitReadOnlyEntries;
        public static String VGPIOutputDefaultPrefix;      
        public static bool ShowSaveConfigOnExitPrompt;
        public static bool AutoSaveConfigOnExit;
        public static bool ShowSetDefaultConfigOnExitPrompt;
        public static bool AutoSetDefaultConfigOnExit;
        public static bool uploadDestinationDef;
        public static bool uploadInputNames;
        public static bool uploadOutputNames;
        public static bool autoBackupQuery;
        public static bool UDPBackupQuery;
        public static bool TCPBackupQuery;
        public static bool DisableIOSelection;
        public static bool MergeBkup;
        public static bool NormalBkup;
        public static bool DeveloperForceBkup;
        public static bool SendOnlySrcWithShortLongName;
        public static bool TSIConfigAutoSelect;
        public static bool TSIConfigSelectOnDownload;
        public static bool TSIConfigDownloadOnSelect;
        public static bool TSIRebootOnCurrentUpload;
        public static bool KeepDialogBoxesOnTop;
        public static bool NoRedisForUnknownTSIs;
        /// <summary>
        /// Raw stored preference. The registry load and save read and write this field directly,
        /// while runtime decisions such as port choice use the SendCFGToRedis property.
        /// </summary>
        public static bool _SendCFGToRedis;
        /// <summary>
        /// True only when the raw flag is set and either the open session file has Redis TSIs or
        /// NoRedisForUnknownTSIs is off. Example: flag true, NoRedisForUnknownTSIs true, no Redis
        /// TSIs in the session gives false; with NoRedisForUnknownTSIs false, the same flag gives
        /// true. The setter writes only the raw flag, so a value read back can differ from the one
        /// just set.
        /// </summary>
        public static bool SendCFGToRedis { 
                get { 
                    return _SendCFGToRedis && (Session.SessionFileHasRedisTSIs || !NoRedisForUnknownTSIs); 
                }
                set { _SendCFGToRedis = value; } }
        public static bool ReadTsiListFromTc2File;
        public static bool AllowRedisContinueCommand;
        public static bool UploadTc2FileOnlyOnChange;
        public static bool UploadTc2FileOnExit;
        public static bool UploadTc2FileOnFileSave;
        public static bool UploadTc2FileOnConfigSend;
        public static bool PublishLoadOnSaveOnConfigSend;
        public static bool PromptOnTsiReboot;
        public static bool PromptOnRunningConfigChange;
        public static bool CopyTemplateFilesToTSI4000;
        public static bool ExtractUsedTemplates;
        /// <summary>
        /// Reset to false by DefaultConfig and never stored in the registry.
        /// </summary>
        public static bool DisplayLowLevelSSHConnectingStatus;

        public static bool PrecheckTsiConnections;
        public static int PrecheckTimeout;

        public static bool LegacyGPIDTSpec;
        public static bool ConfigOpenCloseMsgs;

        public static bool DisableSaveInMenu;

        public static bool ReplaceTSIIP;

        /// <summary>
        /// Registry names for the MRU slots. The MRU save loops index this array by MRUList
        /// position, so MRUList must never hold more than four entries.
        /// </summary>
        private static readonly string[] MRUConfigStrings = new string[] { "MRU1", "MRU2", "MRU3", "MRU4" };
        /// <summary>
        /// Most recent first. AddMRUItem caps it at four, and the loader skips empty or missing
        /// slots, so the list can be shorter than four.
        /// </summary>
        public static List<string> MRUList = new List<string>();    // Most Recently Used 

        /// <summary>
        /// Name of the lock file inside a claimed temp folder. It holds the owning process ID as
        /// decimal text.
        /// </summary>
        private static string PocessIDFile = "Tc2PID.txt";
        /// <summary>
        /// Snapshot taken on each OpenTempFolder call of every process sharing ProcessName, this
        /// one included. The count picks the first folder index to try, and the array is searched
        /// for live owner IDs.
        /// </summary>
        private static int TC2ProcessCount = 0;
        private static Process[] TC2ProcessArray;

        
        //Debug
        private void test()
        {
            // A null key takes Load's default branch, so this sets testVariable to false without
            // reading the registry.
            Load<bool>(null, "RegVariableName", ref testVariable, false, Convert.ToBoolean);
            Store<bool>(null, "RegVariableName", testVariable, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Generic read-with-default. A null key, a missing value, or a converter result of null
        /// all leave variable equal to defaultVariable; otherwise the converter's result is stored.
        /// For value types the final null test can never match, so it only matters for strings and
        /// other reference types. A converter exception, such as Convert.ToInt32 on non-numeric
        /// text, is not caught here. It propagates to the caller's catch block and skips every Load
        /// after it in that method.
        /// </summary>
        static void Load<T>(RegistryKey key, String Name, ref T variable, T defaultVariable, ConvertDlg<T> convert)
        {
            // GetValue returns null for a value name that does not exist, which sends the call
            // down the default branch below.
            object val = key == null ? null : key.GetValue(Name);
            if (key == null)
            {
                variable = defaultVariable;
            }
            else
            {
                if (val == null)
                {
                    variable = defaultVariable;
                }
                else
                {
                    variable = convert(val);
                }
            }
            // Lets a converter signal that it has no value by returning null, which the folder
            // lambdas in LoadDefaultDirectorySettings rely on for empty strings.
            if (variable == null)
            {
                variable = defaultVariable;
            }

        }

        /// <summary>
        /// Thin wrapper over SetValue. The key must be non-null and opened for writing. With the
        /// DWord kind, SetValue converts the value to a 32-bit integer, so a bool is stored as 1 or
        /// 0.
        /// </summary>
        public static void Store<T>(RegistryKey key, String Name, T variable, RegistryValueKind k)
        {
            key.SetValue(Name, variable, k);            
        }

        /// <summary>
        /// Instances hold only testVariable; every setting lives in static fields.
        /// </summary>
        public Config()
        {
        }

        /// <summary>
        /// Resolves the folder and file locations that LoadAppRegistrySettings needs before its own
        /// Load calls use InstallFolder as a default.
        /// </summary>
        public static void DefaultAppConfig()
        {
            LoadDefaultDirectorySettings();
        }

        /// <summary>
        /// Seeds settings that the configuration load leaves alone (PromptOpenSessionNextTime,
        /// LicensePort, the SSH status flag). It also sets ShowSetDefaultConfigOnExitPrompt, which
        /// LoadConfigRegistrySettings may then overwrite from the registry.
        /// </summary>
        public static void DefaultConfig()
        {
            ShowSetDefaultConfigOnExitPrompt = true;
            PromptOpenSessionNextTime = true;
            LicensePort = DEFAULT_LICENSE_PORT;
            DisplayLowLevelSSHConnectingStatus = false;
        }

        /// <summary>
        /// Writes the app-level subset: startup session, folders, timeouts, ports, throttling
        /// values and the MRU list. It returns true on success. On any exception it closes the key,
        /// shows a warning box, traces the exception and returns false.
        /// </summary>
        public static bool SaveAppRegistrySettings()
        {       
            RegistryKey key = null;
            try
            {
                // Opens the subkey for writing. When the subkey does not exist, it is created and
                // then reopened so the SetValue calls below get a writable key.
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                if (key == null)
                {
                    Registry.LocalMachine.CreateSubKey(SUBKEY);
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                }
                Utils.WriteDebugOutput01(String.Format("StartupSessionTSI {0} {1} {2} {3} ", StartupSessionTsiName, Session.RemoteSessionTSIName, Utils.__LINE__(), Utils.__FUNCTION__("SaveAppRegistrySettings")));
                Trace.Write("Saving Session Name " + Utils.__FUNCTION__("SaveAppRegistrySettings") + " " + Utils.__LINE__()); 
                // Passing true strips the temp-folder path in Redis mode, and in non-Redis mode
                // yields empty for a temp-folder path. This keeps this run's per-process folder
                // out of the stored startup session.
                key.SetValue(STARTUP_SESSION, GetStartupSessionFile(true), RegistryValueKind.String);  // these session names are file names not full paths
                // Stores an empty name unless the TSI name is set and Redis mode is effectively
                // on, so a later non-Redis start finds no TSI name.
                key.SetValue(STARTUP_SESSION_TSINAME, GetStartupSessionTSIName(), RegistryValueKind.String);
                key.SetValue(SAVE_CONFIG_FOLDER, SavedCfgFolder, RegistryValueKind.String);
                key.SetValue(INSTALL_FOLDER, InstallFolder, RegistryValueKind.String);  
                key.SetValue(LOCAL_BACKUP_FOLDER, LocalBackupFolder, RegistryValueKind.String);                                
                key.SetValue(CONNECT_TIMEOUT, ConnectTimeout, RegistryValueKind.DWord);
                key.SetValue(LICENSE_TIMEOUT, LicenseTimeout, RegistryValueKind.DWord);
                key.SetValue(LOGIN_TIMEOUT, LoginTimeout, RegistryValueKind.DWord);               
                key.SetValue(PREDEFINED_TALLY_TYPE_NORMAL, DefinedTallyTypeNORMAL, RegistryValueKind.String);                
                key.SetValue(REDIS_CONNECT_PORT, RedisTsiConnectPort, RegistryValueKind.DWord);
                key.SetValue(TSI_CONNECT_PORT, TSIConnectPort, RegistryValueKind.DWord);                
                key.SetValue(TSCNET_CONNECT_PORT, TSCNetConnectPort, RegistryValueKind.DWord);                    
                // Only writes an error log entry when the raw Redis flag is set and OpenFolder
                // equals the temp folder. OpenFolder is saved unchanged either way.
                ValidateOpenFolder(Utils.__FUNCTION__("SaveAppRegistrySettings"), Utils.__LINE__());
                key.SetValue(OPEN_FOLDER, OpenFolder, RegistryValueKind.String);
                key.SetValue(MESSAGE_SEND_DELAY, MessageSendDelay, RegistryValueKind.DWord);
                key.SetValue(MESSAGE_SEND_BURST, MessageSendBurst, RegistryValueKind.DWord);
                key.SetValue(NETWORK_DELAY, NetworkDelay, RegistryValueKind.DWord);
                key.SetValue(NETWORK_BURST, NetworkBurst, RegistryValueKind.DWord);
                key.SetValue(SCHEDULER_DELAY, SchedulerDelay, RegistryValueKind.DWord);
                key.SetValue(SCHEDULER_BURST, SchedulerBurst, RegistryValueKind.DWord);
                // Booleans written with the DWord kind are stored as 1 or 0. On load,
                // Convert.ToBoolean turns any nonzero number back into true.
                key.SetValue(TCP_NO_DELAY, TcpNoDelay, RegistryValueKind.DWord);   
                
                // Writes only as many slots as MRUList holds. Slots past the list's length keep
                // whatever was stored earlier.
                for (int i = 0; i < MRUList.Count; i++)
                {
                    key.SetValue(MRUConfigStrings[i], MRUList[i], RegistryValueKind.String);
                }
                
                // Closed explicitly on success; the catch block closes it on failure, because the
                // method has no finally.
                key.Close();
                Trace.TraceEvent("saved to registry(startup session info) before closing application");
                return true;
            }
            catch (Exception exc)
            {
                
                if (key != null)
                {
                    key.Close();
                }

                MessageBox.Show("Error while saving registry settings to HKEY_LOCAL_MACHINE\\Software\\Image Video\\Tally Console 3",
                                "Save Configuration",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

                Trace.WriteException(exc);
            }            
            return false;
        }

        /// <summary>
        /// Writes the full configuration set. It overlaps SaveAppRegistrySettings for the
        /// throttling values and the startup session, but leaves out the MRU list, the timeouts and
        /// the connect ports. It follows the same open-or-create pattern, returns true or false,
        /// and shows a warning box on failure.
        /// </summary>
        public static bool SaveConfigRegistrySettings()
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                if (key == null)
                {
                    Registry.LocalMachine.CreateSubKey(SUBKEY);
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                }
                key.SetValue(AUTOCONNECT, AutoConnect, RegistryValueKind.DWord);                
                key.SetValue(DEFINITION_FOLDER, DefinitionsFolder, RegistryValueKind.String);
                key.SetValue(LIBRARY_FOLDER, LibraryFolder, RegistryValueKind.String);
                key.SetValue(WIZARD_FOLDER, WizardsFolder, RegistryValueKind.String);
                // current base local temp folder
                key.SetValue(REMOTE_TEMP_FOLDER, BaseLocalTempFolder, RegistryValueKind.String);
                key.SetValue(BACKUP_FOLDER, BackupFilesFolder, RegistryValueKind.String);
                key.SetValue(MESSAGE_SEND_DELAY, MessageSendDelay, RegistryValueKind.DWord);
                key.SetValue(MESSAGE_SEND_BURST, MessageSendBurst, RegistryValueKind.DWord);
                key.SetValue(NETWORK_DELAY, NetworkDelay, RegistryValueKind.DWord);
                key.SetValue(NETWORK_BURST, NetworkBurst, RegistryValueKind.DWord);
                key.SetValue(SCHEDULER_DELAY, SchedulerDelay, RegistryValueKind.DWord);
                key.SetValue(SCHEDULER_BURST, SchedulerBurst, RegistryValueKind.DWord);
                key.SetValue(TCP_NO_DELAY, TcpNoDelay, RegistryValueKind.DWord);
                key.SetValue(GPI_INPUT_START_ZERO, GPIInputBeginAtZero, RegistryValueKind.DWord);
                key.SetValue(PREDEFINED_TALLY_TYPE_PROGRAM, DefinedTallyTypePGM, RegistryValueKind.String);
                key.SetValue(PREDEFINED_TALLY_TYPE_PRESET, DefinedTallyTypePST, RegistryValueKind.String);
                key.SetValue(DEFAULT_TALLY_AREA, DefaultTallyArea, RegistryValueKind.String);
                key.SetValue(FILTER_DA_DEVICE, FilterDADevice, RegistryValueKind.DWord);
                key.SetValue(CREATE_ALL_SOURCE_OVERRIDE, CreateAllSourceOverride, RegistryValueKind.DWord);
                key.SetValue(DA_INTERFACE_ACTIVE, UseActiveTSIForDAInterface, RegistryValueKind.DWord);
                key.SetValue(DA_INTERFACE_ID, DAInterfaceNumber, RegistryValueKind.DWord);
                key.SetValue(INCREMENTAL_TSI_UPDATE, IncrementalTSIUpdate, RegistryValueKind.DWord);
                key.SetValue(VALIDATE_TABLES, ValidateTables, RegistryValueKind.DWord);
                key.SetValue(SHOW_FULL_SESSION_PATH, ShowFullSessionPath, RegistryValueKind.DWord);
                key.SetValue(STYLEA_DEFAULT, StyleADefaultIdx, RegistryValueKind.DWord);
                key.SetValue(STYLEB_DEFAULT, StyleBDefaultIdx, RegistryValueKind.DWord);
                // A null CustomInterfaceFile is written as an empty string, because SetValue
                // rejects a null value.
                key.SetValue(CUSTOM_INTERFACE, (CustomInterfaceFile == null ? "" : CustomInterfaceFile), RegistryValueKind.String);
                Trace.Write("Saving Session Name " + Utils.__FUNCTION__("SaveConfigRegistrySettings") + " " + Utils.__LINE__());                
                key.SetValue(STARTUP_SESSION, GetStartupSessionFile(true), RegistryValueKind.String); // these session names are file names not full paths 
                key.SetValue(STARTUP_SESSION_TSINAME, GetStartupSessionTSIName(), RegistryValueKind.String); 
                key.SetValue(ADD_STATUS_DEVICE_PREFIX, AddStatusDevicePrefix, RegistryValueKind.DWord);
                key.SetValue(SELECT_DEFAULT_STYLE_ON_DRAGDROP, SelectDefaultStyleOnDragDrop, RegistryValueKind.DWord);
                key.SetValue(DEFAULT_DA_IMPORT_NAME, DefaultDAImportName, RegistryValueKind.String);             
                // Enums are cast to int so they go in as DWord; LoadConfigRegistrySettings casts
                // the stored number back.
                key.SetValue(DISPLAY_OBJ_OVERRIDE_METHOD, (int)DisplayObjectOverrideMethod, RegistryValueKind.DWord);
                key.SetValue(ADD_DEFAULT_IO_NAME, AddDefaultIONameWhenUsed, RegistryValueKind.DWord);
                key.SetValue(NAME_COLUMN_READONLY, NameColumnReadOnly, RegistryValueKind.DWord);
                key.SetValue(IGNORE_OLDER_BUILD_DATE, IgnoreOlderSavedBuildDate, RegistryValueKind.DWord);
                key.SetValue(DEFAULT_TALLY_TEXT_SIZE, DefaultTallyTextSize, RegistryValueKind.DWord);
                key.SetValue(DEFAULT_CUSTOM_TALLY_FONT_SIZE, CustomTallyFontSize, RegistryValueKind.DWord);
                key.SetValue(TSI_DIRECT_COMM_MODE, TSIDirectCommunicationMode, RegistryValueKind.DWord);
                key.SetValue(DIRECTED_NIC_BROADCAST_ON_DISCOVERY, DirectedNICBroadcastDiscovery, RegistryValueKind.DWord);
                key.SetValue(AUTOMATIC_CREATE_SWITCHER_BUS, CreateSwitcherBus, RegistryValueKind.DWord);                             
                key.SetValue(LIVE_EDIT_DIAGNOSTIC_VERBOSITY, LiveEditLogVerbosityBitMap, RegistryValueKind.DWord);
                key.SetValue(LIVE_EDIT_DIAGNOSTIC_ENABLE, LiveEditLogEnable, RegistryValueKind.DWord);
                key.SetValue(ENABLE_ERROR_LOG_MSG_BOX, ErrorLogMessageBoxEnabled, RegistryValueKind.DWord);
                key.SetValue(SHOW_TEMP_FOLDER, ShowTempFolder, RegistryValueKind.DWord);
                key.SetValue(TEMP_FILE_DELETE_ON_EXIT, NoTempFileDeleteOnExit, RegistryValueKind.DWord);
                key.SetValue(USE_MIN_BACKUP_FREESPACE, UseMinBackupFreeSpace, RegistryValueKind.DWord);
                key.SetValue(USE_MAX_BACKUP_SIZE, UseMaxBackupSize, RegistryValueKind.DWord);
                key.SetValue(MINIMUM_BACKUP_FREESPACE, MinBackupFreeSpace, RegistryValueKind.DWord);
                key.SetValue(MAXIMUM_BACKUP_SIZE, MaxBackupSize, RegistryValueKind.DWord);
                key.SetValue(USE_UDP_QUERY_INTERVAL, UseUdpQueryIntval, RegistryValueKind.DWord);
                key.SetValue(UDP_QUERY_INTERVAL, UdpQueryInterval, RegistryValueKind.DWord);                              
                key.SetValue(TABLE_SORT_METHOD, (int)TableSortMethod, RegistryValueKind.DWord);
                key.SetValue(XMIT_READONLY_ENTRIES, TransmitReadOnlyEntries, RegistryValueKind.DWord);
                key.SetValue(VGPI_DEFAULT_PREFIX, VGPIOutputDefaultPrefix, RegistryValueKind.String);                
                key.SetValue(PROMPT_SAVE_ON_EXIT, ShowSaveConfigOnExitPrompt, RegistryValueKind.DWord);
                key.SetValue(AUTO_SAVE_ON_EXIT, AutoSaveConfigOnExit, RegistryValueKind.DWord);
                key.SetValue(PROMPT_SET_DEFAULT_CFG_ON_EXIT, ShowSetDefaultConfigOnExitPrompt, RegistryValueKind.DWord);
                key.SetValue(AUTO_SET_DEFAULT_CFG_ON_EXIT, AutoSetDefaultConfigOnExit, RegistryValueKind.DWord);
                key.SetValue(DISABLE_IO_SELECTION, DisableIOSelection, RegistryValueKind.DWord);               
                key.SetValue(MERGE_BACKUP, MergeBkup, RegistryValueKind.DWord);
                key.SetValue(NORMAL_BACKUP, NormalBkup, RegistryValueKind.DWord);
                key.SetValue(SEND_ONLY_SRC_SHORTLONGNAME, SendOnlySrcWithShortLongName, RegistryValueKind.DWord);
                key.SetValue(TSI_CONFIG_AUTO_SELECT, TSIConfigAutoSelect, RegistryValueKind.DWord);
                key.SetValue(TSI_CONFIG_SELECT_ON_DOWNLOAD, TSIConfigSelectOnDownload, RegistryValueKind.DWord);
                key.SetValue(KEEP_DIALOG_BOXES_ON_TOP, KeepDialogBoxesOnTop, RegistryValueKind.DWord);
                key.SetValue(TSI_CONFIG_DOWNLOAD_ON_SELECT, TSIConfigDownloadOnSelect, RegistryValueKind.DWord);
                key.SetValue(TSI_REBOOT_ON_CURRENT_UPLOAD, TSIRebootOnCurrentUpload, RegistryValueKind.DWord);
                key.SetValue(NO_REDIS_FOR_UNKNOWN_TSIS, NoRedisForUnknownTSIs, RegistryValueKind.DWord);
                Utils.WriteDebugOutput01(String.Format("StartupSessionTSI {0} {1} {2} {3} ", StartupSessionTsiName, Session.RemoteSessionTSIName, Utils.__LINE__(), Utils.__FUNCTION__("SaveConfigRegistrySettings")));                
                // Persists the raw _SendCFGToRedis flag rather than the property. The
                // session-dependent part of SendCFGToRedis is therefore recomputed at each read
                // and never frozen into the registry.
                key.SetValue(SEND_CFG_TO_REDIS, _SendCFGToRedis, RegistryValueKind.DWord);
                key.SetValue(READ_TSILIST_FROM_TC2, ReadTsiListFromTc2File, RegistryValueKind.DWord);
                key.SetValue(ALLOW_REDIS_CONTINUE_COMMAND, AllowRedisContinueCommand, RegistryValueKind.DWord);
                key.SetValue(UPLOAD_ONLY_ON_CHANGE, UploadTc2FileOnlyOnChange, RegistryValueKind.DWord);
                key.SetValue(UPLOAD_ON_EXIT, UploadTc2FileOnExit, RegistryValueKind.DWord);
                key.SetValue(UPLOAD_ON_FILE_SAVE, UploadTc2FileOnFileSave, RegistryValueKind.DWord);
                key.SetValue(UPLOAD_ON_CONFIG_SEND, UploadTc2FileOnConfigSend, RegistryValueKind.DWord);
                key.SetValue(PUBLISH_LOADONSAVE_ON_CONFIG_SEND, PublishLoadOnSaveOnConfigSend, RegistryValueKind.DWord);
                key.SetValue(PRECHECK_CONNECTIONS, PrecheckTsiConnections, RegistryValueKind.DWord);
                key.SetValue(PRECHECK_TIMEOUT, PrecheckTimeout, RegistryValueKind.DWord);
                key.SetValue(PROMPT_ON_RUNNING_CONFIG_CHANGE, PromptOnRunningConfigChange, RegistryValueKind.DWord);
                key.SetValue(PROMPT_ON_TSI_REBOOT, PromptOnTsiReboot, RegistryValueKind.DWord);
                key.SetValue(COPY_TEMPLATE_FILES, CopyTemplateFilesToTSI4000, RegistryValueKind.DWord);
                key.SetValue(EXTRACT_USED_TEMPLATES, ExtractUsedTemplates, RegistryValueKind.DWord);
                key.SetValue(LEGACY_GPI_DT_SPEC, LegacyGPIDTSpec, RegistryValueKind.DWord);
                key.SetValue(CONFIG_OPEN_CLOSE_MESSAGES, ConfigOpenCloseMsgs, RegistryValueKind.DWord);                
                key.Close();


                Trace.TraceEvent("Saved configuration to registry.");
               

                return true;
            }
            catch (Exception exc)
            {
                if (key != null)
                {
                    key.Close();
                }
                MessageBox.Show("Error while saving registry settings to HKEY_LOCAL_MACHINE\\Software\\Image Video\\Tally Console 3",
                                "Save Configuration",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

                Trace.WriteException(exc);
            }
            return false;
        }

        /// <summary>
        /// Writes only the MRU slots. AddMRUItem calls it after each insertion, so a new MRU entry
        /// reaches the registry without a full settings save. It returns false after a warning box
        /// on failure.
        /// </summary>
        public static bool SaveMRUListRegSetting()
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                if (key == null)
                {
                    Registry.LocalMachine.CreateSubKey(SUBKEY);
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                }                

                // MRUList[i] goes to MRUConfigStrings[i], so a fifth list entry would index past
                // the four names.
                for (int i = 0; i < MRUList.Count; i++)
                {
                    key.SetValue(MRUConfigStrings[i], MRUList[i], RegistryValueKind.String);
                }
                
                key.Close();

                Trace.TraceEvent("MRU List is saved to registry");


                return true;
            }
            catch (Exception exc)
            {
                if (key != null)
                {
                    key.Close();
                }

                MessageBox.Show("Error while saving MRU List to registry",
                                "Save Configuration",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

                Trace.WriteException(exc);
            }
            return false;
        }

        /// <summary>
        /// Resolves folder and file locations. The executable's folder is the default install
        /// folder, and a per-user folder under Documents, created if missing, is the default for
        /// the open folder, temp base, TSI list and backups. It also moves the TSI list file and
        /// the backup folder out of the install folder when only the old copy exists. Exceptions
        /// are traced and swallowed, so fields set before a failure keep their new values and later
        /// fields keep their old ones.
        /// </summary>
        public static void LoadDefaultDirectorySettings()
        {
            // MainModule is the running executable, so ProcessName matches the name that
            // Process.GetProcessesByName expects in OpenTempFolder.
            ProcessName = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);
            HelpfileName = ProcessName + ".chm";
            RegistryKey key = null;
            try
            {
                // HKEY_LOCAL_MACHINE is preferred. HKEY_CURRENT_USER is read only when the machine
                // subkey is missing entirely, not value by value, and a null key sends every Load
                // to its default.
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, false);
                if (key == null)
                {
                    key = Registry.CurrentUser.OpenSubKey(SUBKEY, false);
                }
                // install folder
                String currentLocation = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + Path.DirectorySeparatorChar;
                // Environment.SpecialFolder.Personal is the user's Documents folder. The trailing
                // separator lets later code append file and folder names by concatenation.
                String appData = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Tally System Console 3") + Path.DirectorySeparatorChar;
                if (!System.IO.Directory.Exists(appData))
                {
                    System.IO.Directory.CreateDirectory(appData);
                }

                // With no stored InstallFolder, the executable's own folder is used. Every path
                // built below from InstallFolder depends on this value.
                Load<String>(key, INSTALL_FOLDER, ref InstallFolder, currentLocation, Convert.ToString);
                DebugLogFilePath = InstallFolder + "TC2Debug.txt";
                ErrorLogFilePath = InstallFolder + "ErrorLog.txt";
                TsiListFilePath = appData + Constants.default_tsiview_list;

                string bakFilePath = InstallFolder + Constants.default_tsiview_list;
                // One-way migration: the list file moves from InstallFolder only when the
                // Documents-based copy does not exist yet, so an existing new copy is never
                // overwritten.
                if (File.Exists(bakFilePath) && !File.Exists(TsiListFilePath)) File.Move(bakFilePath, TsiListFilePath);

                Load<String>(key, OPEN_FOLDER, ref OpenFolder, appData,
                    (object value) =>
                    {
                        String str = Convert.ToString(value);                        
                        // An empty stored string makes the converter return OpenFolder's current
                        // value. On a first load that is null, so Load's null check then
                        // substitutes appData. Example: registry "" and OpenFolder null gives
                        // converter null, then OpenFolder = appData.
                        return str.Length > 0 ? str : OpenFolder;
                    });
                ValidateOpenFolder(Utils.__FUNCTION__("LoadDefaultDirectorySettings"), Utils.__LINE__());
                 
                Load<String>(key, REMOTE_TEMP_FOLDER, ref BaseLocalTempFolder, appData,
                    (object value) =>
                    {
                        String str = Convert.ToString(value);
                        // Same empty-string rule as OpenFolder: an empty stored value keeps the
                        // current base temp folder, or the Documents-based default if none is set
                        // yet.
                        return str.Length > 0 ? str : BaseLocalTempFolder;
                    });
                // These defaults derive from InstallFolder, so its Load above must run first.
                // WizardsFolder appends a Wizards subfolder, while BackupFilesFolder defaults to a
                // folder under the Documents location instead.
                Load<String>(key, DEFINITION_FOLDER, ref DefinitionsFolder, InstallFolder, Convert.ToString);
                Load<String>(key, LIBRARY_FOLDER, ref LibraryFolder, InstallFolder, Convert.ToString);
                Load<String>(key, WIZARD_FOLDER, ref WizardsFolder, InstallFolder + "Wizards" + Path.DirectorySeparatorChar, Convert.ToString);
                Load<String>(key, BACKUP_FOLDER, ref BackupFilesFolder, appData + Constants.TC2Backups + Path.DirectorySeparatorChar, Convert.ToString);                

                // Backup migration runs only when the old folder under InstallFolder exists and
                // the new BackupFilesFolder does not. Once the new folder exists, later starts
                // skip this whole block.
                String oldBackupFiles = InstallFolder + Constants.TC2Backups;
                if (Directory.Exists(oldBackupFiles) && !Directory.Exists(BackupFilesFolder))
                {
                    Directory.CreateDirectory(BackupFilesFolder);
                    try
                    {
                        Directory.Move(oldBackupFiles, BackupFilesFolder);
                    }
                    catch (Exception)
                    {
                        //ignore and try copy
                        try
                        {
                            // When the move throws, the contents are copied with
                            // CopyDirectory.Copy instead. A copy failure is traced, and the method
                            // goes on to the rename step.
                            CopyDirectory.Copy(oldBackupFiles, BackupFilesFolder);
                        }
                        catch(Exception exc1)
                        {
                            Trace.WriteException(exc1);
                        }
                    }
                    // After the move or copy, the old folder is renamed with an Old suffix rather
                    // than deleted, so its contents stay on disk.
                    if (Directory.Exists(BackupFilesFolder))
                    {
                        try
                        {
                            DirectoryInfo folderToRename = new DirectoryInfo(oldBackupFiles);
                            folderToRename.MoveTo(oldBackupFiles + "Old");

                        }
                        catch (Exception exc)
                        {
                            Trace.WriteException(exc);
                        }

                        // The old folder still existing under its original name means the rename
                        // failed. This is logged, and no retry follows on later starts because
                        // BackupFilesFolder now exists.
                        if (Directory.Exists(oldBackupFiles))
                        {
                            Utils.WriteErrorLog8("Could not delete Old backup files", Utils.__FUNCTION__("LoadDefaultDirectorySettings"), Utils.__LINE__());
                        }
                    }
                }

               
            }
            catch (Exception exc)
            {
                // Swallowed after tracing; callers get no signal that folder resolution stopped
                // partway.
                Trace.WriteException(exc);
            }           
        }

        /// <summary>
        /// Loads the configuration set, each field falling back to its inline default when the key
        /// or value is missing. DefaultConfig runs first for the few fields not loaded here. A
        /// conversion exception jumps to the catch, leaving every field after the failing one at
        /// its previous value, and shows a warning box.
        /// </summary>
        public static void LoadConfigRegistrySettings()
        {
            RegistryKey key = null;
            DefaultConfig();
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, false);
                if (key == null)
                {
                    key = Registry.CurrentUser.OpenSubKey(SUBKEY, false);
                }

                // The Load calls are independent of each other. Their order matters only in that
                // an exception from one stops all that follow.
                Load<int>(key, DEFAULT_CUSTOM_TALLY_FONT_SIZE, ref CustomTallyFontSize, 8, Convert.ToInt32);
                Load<int>(key, DEFAULT_TALLY_TEXT_SIZE, ref DefaultTallyTextSize, 0, Convert.ToInt32);
                Load<int>(key, LIVE_EDIT_DIAGNOSTIC_VERBOSITY, ref LiveEditLogVerbosityBitMap, 0xFF, Convert.ToInt32);
                Load<int>(key, MAXIMUM_BACKUP_SIZE, ref MaxBackupSize, 2048, Convert.ToInt32);
                Load<int>(key, MINIMUM_BACKUP_FREESPACE, ref MinBackupFreeSpace, 2048, Convert.ToInt32);
                Load<int>(key, PRECHECK_TIMEOUT, ref PrecheckTimeout, 3000, Convert.ToInt32);
                Load<int>(key, STYLEA_DEFAULT, ref StyleADefaultIdx, (int)StyleTypes.LONG, Convert.ToInt32);
                Load<int>(key, STYLEB_DEFAULT, ref StyleBDefaultIdx, (int)StyleTypes.OTHER_STYLE, Convert.ToInt32);
                Load<int>(key, UDP_QUERY_INTERVAL, ref UdpQueryInterval, 1, Convert.ToInt32);
                Load<bool>(key, ADD_DEFAULT_IO_NAME, ref AddDefaultIONameWhenUsed, false, Convert.ToBoolean);
                Load<bool>(key, ADD_STATUS_DEVICE_PREFIX, ref AddStatusDevicePrefix, false, Convert.ToBoolean);
                Load<bool>(key, AUTOCONNECT, ref AutoConnect, false, Convert.ToBoolean);
                Load<bool>(key, AUTOMATIC_CREATE_SWITCHER_BUS, ref CreateSwitcherBus, true, Convert.ToBoolean);
                Load<bool>(key, AUTO_SAVE_ON_EXIT, ref AutoSaveConfigOnExit, false, Convert.ToBoolean);
                Load<bool>(key, AUTO_SET_DEFAULT_CFG_ON_EXIT, ref AutoSetDefaultConfigOnExit, false, Convert.ToBoolean);
                Load<bool>(key, CONFIG_OPEN_CLOSE_MESSAGES, ref ConfigOpenCloseMsgs, true, Convert.ToBoolean);
                Load<bool>(key, COPY_TEMPLATE_FILES, ref CopyTemplateFilesToTSI4000, true, Convert.ToBoolean);
                Load<bool>(key, CREATE_ALL_SOURCE_OVERRIDE, ref CreateAllSourceOverride, false, Convert.ToBoolean);
                Load<bool>(key, DA_INTERFACE_ACTIVE, ref UseActiveTSIForDAInterface, true, Convert.ToBoolean);
                Load<int>(key, DA_INTERFACE_ID, ref DAInterfaceNumber, 2, Convert.ToInt32);
                Load<bool>(key, DIRECTED_NIC_BROADCAST_ON_DISCOVERY, ref DirectedNICBroadcastDiscovery, false, Convert.ToBoolean);
                Load<bool>(key, DISABLE_IO_SELECTION, ref DisableIOSelection, false, Convert.ToBoolean);
                Load<bool>(key, ENABLE_ERROR_LOG_MSG_BOX, ref ErrorLogMessageBoxEnabled, false, Convert.ToBoolean);
                Load<bool>(key, EXTRACT_USED_TEMPLATES, ref ExtractUsedTemplates, true, Convert.ToBoolean);
                Load<bool>(key, FILTER_DA_DEVICE, ref FilterDADevice, true, Convert.ToBoolean);
                Load<bool>(key, GPI_INPUT_START_ZERO, ref GPIInputBeginAtZero, false, Convert.ToBoolean);
                Load<bool>(key, IGNORE_OLDER_BUILD_DATE, ref IgnoreOlderSavedBuildDate, false, Convert.ToBoolean);
                Load<bool>(key, INCREMENTAL_TSI_UPDATE, ref IncrementalTSIUpdate, true, Convert.ToBoolean);
                Load<bool>(key, LEGACY_GPI_DT_SPEC, ref LegacyGPIDTSpec, false, Convert.ToBoolean);
                Load<bool>(key, LIVE_EDIT_DIAGNOSTIC_ENABLE, ref LiveEditLogEnable, false, Convert.ToBoolean);  
                Load<bool>(key, MERGE_BACKUP, ref MergeBkup, false, Convert.ToBoolean);
                Load<bool>(key, NAME_COLUMN_READONLY, ref NameColumnReadOnly, false, Convert.ToBoolean);
                Load<bool>(key, NORMAL_BACKUP, ref NormalBkup, true, Convert.ToBoolean);
                Load<bool>(key, PRECHECK_CONNECTIONS, ref PrecheckTsiConnections, true, Convert.ToBoolean);
                Load<bool>(key, PROMPT_ON_RUNNING_CONFIG_CHANGE, ref PromptOnRunningConfigChange, true, Convert.ToBoolean);
                Load<bool>(key, PROMPT_ON_TSI_REBOOT, ref PromptOnTsiReboot, true, Convert.ToBoolean);
                Load<bool>(key, PROMPT_SAVE_ON_EXIT, ref ShowSaveConfigOnExitPrompt, true, Convert.ToBoolean);
                Load<bool>(key, READ_TSILIST_FROM_TC2, ref ReadTsiListFromTc2File, true, Convert.ToBoolean);
                Load<bool>(key, SELECT_DEFAULT_STYLE_ON_DRAGDROP, ref SelectDefaultStyleOnDragDrop, true, Convert.ToBoolean);
                // Loaded into a local because SendCFGToRedis is a property and cannot be passed by
                // ref. The value is then stored in the raw field, as the setter would do.
                bool sendCFGToRedis = false;
                Load<bool>(key, SEND_CFG_TO_REDIS, ref sendCFGToRedis, true, Convert.ToBoolean);
                _SendCFGToRedis = sendCFGToRedis;
                Load<bool>(key, SEND_ONLY_SRC_SHORTLONGNAME, ref SendOnlySrcWithShortLongName, false, Convert.ToBoolean);
                Load<bool>(key, SHOW_FULL_SESSION_PATH, ref ShowFullSessionPath, false, Convert.ToBoolean);
                Load<bool>(key, TEMP_FILE_DELETE_ON_EXIT, ref NoTempFileDeleteOnExit, false, Convert.ToBoolean);
                Load<bool>(key, TSI_CONFIG_AUTO_SELECT, ref TSIConfigAutoSelect, true, Convert.ToBoolean);
                Load<bool>(key, TSI_CONFIG_DOWNLOAD_ON_SELECT, ref TSIConfigDownloadOnSelect, true, Convert.ToBoolean);
                Load<bool>(key, TSI_CONFIG_SELECT_ON_DOWNLOAD, ref TSIConfigSelectOnDownload, false, Convert.ToBoolean);
                Load<bool>(key, KEEP_DIALOG_BOXES_ON_TOP, ref KeepDialogBoxesOnTop, false, Convert.ToBoolean);
                Load<bool>(key, TSI_DIRECT_COMM_MODE, ref TSIDirectCommunicationMode, false, Convert.ToBoolean);
                Load<bool>(key, TSI_REBOOT_ON_CURRENT_UPLOAD, ref TSIRebootOnCurrentUpload, true, Convert.ToBoolean);
                Load<bool>(key, UPLOAD_ONLY_ON_CHANGE, ref UploadTc2FileOnlyOnChange, true, Convert.ToBoolean);
                Load<bool>(key, UPLOAD_ON_CONFIG_SEND, ref UploadTc2FileOnConfigSend, true, Convert.ToBoolean);
                Load<bool>(key, UPLOAD_DESTINATION_DEF, ref uploadDestinationDef, false, Convert.ToBoolean);
                Load<bool>(key, UPLOAD_INPUT_NAMES, ref uploadInputNames, false, Convert.ToBoolean);
                Load<bool>(key, UPLOAD_OUTPUT_NAMES, ref uploadOutputNames, false, Convert.ToBoolean);
                Load<bool>(key, ALLOW_REDIS_CONTINUE_COMMAND, ref AllowRedisContinueCommand, false, Convert.ToBoolean);  
                Load<bool>(key, PUBLISH_LOADONSAVE_ON_CONFIG_SEND, ref PublishLoadOnSaveOnConfigSend, true, Convert.ToBoolean);
                
                Load<bool>(key, UPLOAD_ON_EXIT, ref UploadTc2FileOnExit, true, Convert.ToBoolean);
                Load<bool>(key, UPLOAD_ON_FILE_SAVE, ref UploadTc2FileOnFileSave, true, Convert.ToBoolean);
                Load<bool>(key, USE_MAX_BACKUP_SIZE, ref UseMaxBackupSize, true, Convert.ToBoolean);
                Load<bool>(key, USE_MIN_BACKUP_FREESPACE, ref UseMinBackupFreeSpace, true, Convert.ToBoolean);
                Load<bool>(key, USE_UDP_QUERY_INTERVAL, ref UseUdpQueryIntval, true, Convert.ToBoolean);
                Load<bool>(key, VALIDATE_TABLES, ref ValidateTables, true, Convert.ToBoolean);
                Load<bool>(key, XMIT_READONLY_ENTRIES, ref TransmitReadOnlyEntries, true, Convert.ToBoolean);
                Load<bool>(key, NO_REDIS_FOR_UNKNOWN_TSIS, ref NoRedisForUnknownTSIs, true, Convert.ToBoolean);
                Load<bool>(key, SHOW_TEMP_FOLDER, ref ShowTempFolder, false, Convert.ToBoolean);


                
                // Empty-string defaults mean these string fields are non-null after a load that
                // reaches this point.
                Load<String>(key, CUSTOM_INTERFACE, ref CustomInterfaceFile, "", Convert.ToString);
                Load<String>(key, DEFAULT_DA_IMPORT_NAME, ref DefaultDAImportName, "*DA", Convert.ToString);
                Load<String>(key, DEFAULT_TALLY_AREA, ref DefaultTallyArea, DEFAULT_TALLY_AREA, Convert.ToString);
                Load<String>(key, PREDEFINED_TALLY_TYPE_PRESET, ref DefinedTallyTypePST, PREDEFINED_TALLY_TYPE_PRESET, Convert.ToString);
                Load<String>(key, PREDEFINED_TALLY_TYPE_PROGRAM, ref DefinedTallyTypePGM, PREDEFINED_TALLY_TYPE_PROGRAM, Convert.ToString);               
                // StartupSessionFile and StartupSessionTsiName are also loaded by
                // LoadAppRegistrySettings, which uses InstallFolder as the default. When the value
                // is missing, whichever load runs last decides the result.
                Load<String>(key, STARTUP_SESSION, ref StartupSessionFile, "", Convert.ToString);
                Load<String>(key, STARTUP_SESSION_TSINAME, ref StartupSessionTsiName, "", Convert.ToString);
                Load<String>(key, VGPI_DEFAULT_PREFIX, ref VGPIOutputDefaultPrefix, "V_", Convert.ToString);



                // The stored integer is cast to the enum; a missing value gives
                // BY_ORDERED_SEQUENCE.
                Load<TableSortMethods>(key, TABLE_SORT_METHOD, ref TableSortMethod, TableSortMethods.BY_ORDERED_SEQUENCE,
                    value =>
                    {
                        return (TableSortMethods)Convert.ToInt32(value);
                    });

                Load<DisplayObjectOverrideTypes>(key, DISPLAY_OBJ_OVERRIDE_METHOD, ref DisplayObjectOverrideMethod, DisplayObjectOverrideTypes.TEXT_OVERRIDE,
                    value =>
                    {
                        return (DisplayObjectOverrideTypes)Convert.ToInt32(value);
                    });

                // Reached only when neither hive had the subkey. The Load calls above already
                // applied their defaults; these lines repeat two of them and set the exit prompt
                // back to true.
                if (key == null)
                {
                    TableSortMethod = TableSortMethods.BY_ORDERED_SEQUENCE;
                    DisplayObjectOverrideMethod = DisplayObjectOverrideTypes.TEXT_OVERRIDE;
                    ShowSetDefaultConfigOnExitPrompt = true;
                    Trace.LogError("No configuration found in registry.  Using default settings.");
                }
                else
                {
                    object val;
                    // Precedence: a stored PROMPT_SET_DEFAULT_CFG_ON_EXIT wins. If it is absent,
                    // the value under PROMPT_OPEN_SESSION_NEXT_TIME is used, and if both are
                    // absent the true from DefaultConfig stays.
                    if ((val = key.GetValue(PROMPT_SET_DEFAULT_CFG_ON_EXIT)) != null)
                    {
                        ShowSetDefaultConfigOnExitPrompt = Convert.ToBoolean(val);
                    }
                    else if ((val = key.GetValue(PROMPT_OPEN_SESSION_NEXT_TIME)) != null)
                    {
                        ShowSetDefaultConfigOnExitPrompt = Convert.ToBoolean(val);
                    }
                    key.Close();
                    Trace.TraceEvent("Loaded configuration from registry.");
                    // Because of this return, the base temp folder check after the try block runs
                    // only after the no-key branch or an exception.
                    return;
                }
            }
            catch (Exception exc)
            {
                if (key != null)
                {
                    key.Close();
                }
                MessageBox.Show("Error while loading configuration from registry",
                                "Load Configuration",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

                Trace.WriteException(exc);
            }

            // Logs, without throwing, when the base temp folder name is empty or the folder is
            // missing on disk. The bool result is not used here.
            ValidateLocalBaseTempFolder();
        }
        


        /// <summary>
        /// Returns the raw registry object for one value name, or null when the subkey or value is
        /// missing or the read throws. No conversion to bool happens, so callers must convert the
        /// object themselves.
        /// </summary>
        public static Object LoadConfigRegSetting_Bool(String regSetName)
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, false);
                if (key == null)
                {
                    key = Registry.CurrentUser.OpenSubKey(SUBKEY, false);
                }
                if (key != null)
                {
                    object val = key.GetValue(regSetName);
                    key.Close();

                    return val;
                }
            }
            catch (Exception exc)
            {
                if (key != null)
                {
                    key.Close();
                }
                Trace.WriteException(exc);
            }
            return null;
        }

        /// <summary>
        /// Loads app-level settings after DefaultAppConfig has resolved InstallFolder, which
        /// several defaults below use. Unlike LoadConfigRegistrySettings, it also rebuilds MRUList,
        /// but only when a key was found.
        /// </summary>
        public static void LoadAppRegistrySettings()
        {
            RegistryKey key = null;
            DefaultAppConfig();
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, false);
                if (key == null)
                {
                    key = Registry.CurrentUser.OpenSubKey(SUBKEY, false);
                }
                
                Load<int>(key, CONNECT_TIMEOUT, ref ConnectTimeout, 4000, Convert.ToInt32);
                Load<String>(key, PREDEFINED_TALLY_TYPE_NORMAL, ref DefinedTallyTypeNORMAL, PREDEFINED_TALLY_TYPE_NORMAL, Convert.ToString);
                Load<String>(key, SAVE_CONFIG_FOLDER, ref SavedCfgFolder, InstallFolder, Convert.ToString);
                // Loads by ref straight into Utils.ErrorLogVerbosity, a static field outside this
                // class.
                Load<int>(key, ERROR_LOG_VERBOSITY, ref Utils.ErrorLogVerbosity, 160, Convert.ToInt32 );             
                Load<int>(key, LICENSE_TIMEOUT, ref LicenseTimeout, 5000, Convert.ToInt32 );
                Load<String>(key, LOCAL_BACKUP_FOLDER, ref LocalBackupFolder, InstallFolder, Convert.ToString);
                Load<int>(key, LOGIN_TIMEOUT, ref LoginTimeout, 3000, Convert.ToInt32 );
                Load<int>(key, MESSAGE_SEND_BURST, ref MessageSendBurst,1, Convert.ToInt32 );
                Load<int>(key, MESSAGE_SEND_DELAY, ref MessageSendDelay,10, Convert.ToInt32 );
                Load<int>(key, NETWORK_BURST, ref NetworkBurst,100, Convert.ToInt32 );
                Load<int>(key, NETWORK_DELAY, ref NetworkDelay,10, Convert.ToInt32 );
                Load<int>(key, SCHEDULER_BURST, ref SchedulerBurst,1, Convert.ToInt32 );
                Load<int>(key, SCHEDULER_DELAY, ref SchedulerDelay,10, Convert.ToInt32 );                
                Load<bool>(key, TCP_NO_DELAY, ref TcpNoDelay, false, Convert.ToBoolean);
                Load<int>(key, REDIS_TSCNET_PORT, ref RedisTscnetConnectPort, DEFAULT_REDIS_TSCNET_PORT , Convert.ToInt32 );
                Load<int>(key, REDIS_CONNECT_PORT, ref RedisTsiConnectPort, DEFAULT_REDIS_PORT, Convert.ToInt32 );
                Load<int>(key, TSCNET_CONNECT_PORT, ref TSCNetConnectPort, DEFAULT_TSCNET_PORT , Convert.ToInt32 );
                Load<int>(key, TSI_CONNECT_PORT, ref TSIConnectPort, DEFAULT_TSI_PORT , Convert.ToInt32 );               
                // Here the startup session defaults are InstallFolder rather than the empty
                // strings used in LoadConfigRegistrySettings.
                Load<String>(key, STARTUP_SESSION, ref StartupSessionFile, InstallFolder, Convert.ToString);
                Load<String>(key, STARTUP_SESSION_TSINAME, ref StartupSessionTsiName, InstallFolder, Convert.ToString);
                Load<String>(key, SAVE_CONFIG_FOLDER, ref SavedCfgFolder, InstallFolder, Convert.ToString);

                if (key == null)
                {
                    Trace.LogError("No configuration found in registry.  Using default settings.");
                }
                else
                {
                    // Cleared first so repeated loads do not duplicate entries. Empty or missing
                    // slots are skipped, which compacts the list. Example: MRU1 = a, MRU2 missing,
                    // MRU3 = c gives [a, c].
                    MRUList.Clear();
                    foreach (string mruItemStr in MRUConfigStrings)
                    {
                        object mruItem = key.GetValue(mruItemStr);

                        if (mruItem != null && !String.IsNullOrEmpty(mruItem.ToString()))
                        {
                            MRUList.Add(mruItem.ToString());
                        }
                    }
                    key.Close();
                    Trace.TraceEvent("Loaded configuration from registry.");
                }
            }
            catch (Exception exc)
            {
                if (key != null)
                {
                    key.Close();
                }
                MessageBox.Show("Error while loading configuration from registry",
                                "Load Configuration",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

                Trace.WriteException(exc);
            }        
        }

        

        /// <summary>
        /// Writes networkList to Configuration.xml in SavedCfgFolder. The layout is a Configuration
        /// root with one network element per entry, each holding name and type children, which is
        /// the exact order LoadConfigurationXML reads. SavedCfgFolder must end with a separator,
        /// because the file name is appended by concatenation. Errors are traced only.
        /// </summary>
        public static void SaveConfigurationXML()
        {
            XmlTextWriter writer = null;
            try
            {
                // StreamWriter replaces any existing file at this path.
                writer = new XmlTextWriter(new StreamWriter(SavedCfgFolder+"Configuration.xml"));               
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("Configuration");                                
                for (int i = 0; i < networkList.Count; i++)
                {
                    writer.WriteStartElement("network");                    
                    writer.WriteStartElement("name");
                    writer.WriteString(networkList[i].Name);
                    writer.WriteEndElement();
                    writer.WriteStartElement("type");
                    writer.WriteString(networkList[i].NetworkType);
                    writer.WriteEndElement();                    
                    writer.WriteEndElement();
                }                              
                writer.WriteEndElement();           
                Trace.TraceEvent("Saved configuration file.");
            }
            catch (Exception exc)
            {
                Trace.WriteException(exc);
            }

            // Closing here, after the try block, flushes the buffered output on both the success
            // and the failure paths.
            if (writer != null)
            {
                writer.Close();
            }
        }

        /// <summary>
        /// Reads Configuration.xml back into networkList, replacing its contents. When the file
        /// does not exist, the list is left unchanged.
        /// </summary>
        public static void LoadConfigurationXML()
        {
            FileInfo file = new FileInfo(SavedCfgFolder+"Configuration.xml");
            XmlTextReader reader = null;
            if (file.Exists)
            {
                try
                {
                    reader = new XmlTextReader(SavedCfgFolder+"Configuration.xml");
                    // DTDs are rejected. Whitespace nodes are dropped so the ReadStartElement
                    // calls can step straight from element to element in the indented file.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    reader.MoveToContent();
                    reader.ReadStartElement("Configuration");
                    // Cleared only after the root element has been read, so a file without a
                    // Configuration root throws before the list is touched.
                    networkList.Clear();
                    // Loops while the current node is a network element. After the last one, the
                    // reader sits on the closing Configuration tag, whose name ends the loop.
                    while (!reader.EOF && reader.Name == "network")
                    {
                        reader.ReadStartElement("network");
                        TSINetwork network = new TSINetwork();
                        reader.ReadStartElement("name");
                        network.Name = reader.ReadString();
                        reader.ReadEndElement();
                        reader.ReadStartElement("type");
                        network.NetworkType = reader.ReadString();
                        reader.ReadEndElement();                        
                        networkList.Add(network);
                        // Consumes the network end tag so the next pass starts on the following
                        // sibling.
                        reader.ReadEndElement();
                    }
                    Trace.TraceEvent("Loaded configuration XML.");
                }
                catch (Exception exc)
                {
                    // A malformed entry ends the read; networks added before it stay in the list.
                    Trace.WriteException(exc);
                }

                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Returns the library entries from the library subkey, trying HKEY_LOCAL_MACHINE and then
        /// HKEY_CURRENT_USER, in the order GetValueNames reports them. Any failure is swallowed and
        /// the entries gathered so far are returned, so the result is never null but may be empty.
        /// </summary>
        public static String[] GetActiveLibraries()
        {
            RegistryKey key;
            List<String> libList = new List<String>();
            try
            {
                key = Registry.LocalMachine.OpenSubKey(LIBRARY_SUBKEY, false);
                if (key == null)
                {
                    key = Registry.CurrentUser.OpenSubKey(LIBRARY_SUBKEY, false);
                }
                if (key != null)
                {
                    foreach (string valueName in key.GetValueNames())
                    {
                        libList.Add((String)key.GetValue(valueName));
                    }
                    key.Close();
                }
            }
            catch
            {
            }
            // Copies the list into a plain array, element for element.
            String[] array = new String[libList.Count];
            for (int i = 0; i < libList.Count; i++)
            {
                array[i] = (String)libList[i];
            }
            return array;

        }

        /// <summary>
        /// Replaces the stored library list. Every existing value under the library subkey is
        /// deleted, then each entry is written with its index as the value name, so three libraries
        /// become values 0, 1 and 2. Exceptions are traced and swallowed.
        /// </summary>
        public static void SaveActiveLibraries(String[] libraryList)
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(LIBRARY_SUBKEY, true);
                if (key == null)
                {
                    Registry.LocalMachine.CreateSubKey(LIBRARY_SUBKEY);
                    key = Registry.LocalMachine.OpenSubKey(LIBRARY_SUBKEY, true);
                }
                if (key != null)
                {
                    // clean out the old list
                    foreach (string valueName in key.GetValueNames())
                    {
                        key.DeleteValue(valueName);
                    }                    
                    for (int i = 0; i < libraryList.Length; i++)
                    {
                        // SetValue without a kind stores a string argument as a string value.
                        key.SetValue(i.ToString(), (String)libraryList[i]);
                    }
                    key.Close();
                    
                }
                else
                {
                    Trace.LogError ("Cannot open library subkey - no permission?");
                }
            }
            catch (Exception exc)
            {
                Trace.WriteException(exc);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Puts the file at the top of MRUList, normalised by
        /// PhysicalSessionFile.GetLocalOrRemoteFileInfo, and persists the list. A name equal to the
        /// current top entry changes nothing, but a name already lower in the list is inserted
        /// again, so it can appear twice. Example: [A, B, C, D] plus E becomes [E, A, B, C, D],
        /// then index 4 is removed, leaving [E, A, B, C].
        /// </summary>
        public static void AddMRUItem(String filename)
        {
            if (MRUList.Count > 0)
            {
                if (MRUList[0] != PhysicalSessionFile.GetLocalOrRemoteFileInfo(filename))
                {
                    Utils.WriteDebugOutput02(String.Format("MRU add {0} {1} {2} {3} ", filename, PhysicalSessionFile.GetLocalOrRemoteFileInfo(filename), Utils.__FUNCTION__("AddMRUItem"), Utils.__LINE__()));
                    MRUList.Insert(0, PhysicalSessionFile.GetLocalOrRemoteFileInfo(filename));
                    // The cap of four matches the four MRU value names the save loops index.
                    if (MRUList.Count > 4)
                    {
                        MRUList.RemoveAt(4);
                    }
                }
            }
            else
            {
                Utils.WriteDebugOutput02(String.Format("MRU add {0} {1} {2} ", PhysicalSessionFile.GetLocalOrRemoteFileInfo(filename), Utils.__FUNCTION__("AddMRUItem"), Utils.__LINE__()));
                MRUList.Insert(0, PhysicalSessionFile.GetLocalOrRemoteFileInfo(filename));
            }
            // If the new top entry lies in this process's temp folder, the user is told. The entry
            // is still kept and saved.
            if (Utils.GetDirectoryWithTrailingBackslash(MRUList[0]) == LocalTempFolder)
            {
                MessageBox.Show("Remote temp folder assigned to MRU list", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            SaveMRUListRegSetting();
        }

        /// <summary>
        /// Moves the first exact, case-sensitive match to index 0; a name not in the list is
        /// ignored. It does not save, so the new order reaches the registry only through a later
        /// MRU or app settings save.
        /// </summary>
        public static void MoveMRUItemToTop(String filename)
        {
            for (int i = 0; i < MRUList.Count; i++)
            {
                if (MRUList[i] == filename)
                {
                    MRUList.RemoveAt(i);
                    Utils.WriteDebugOutput02(String.Format("MRU move {0} {1} {2} ", filename, Utils.__FUNCTION__("MoveMRUItemToTop"), Utils.__LINE__()));
                    MRUList.Insert(0, filename);
                    return;
                }
            }
        }

        /// <summary>
        /// Binds one value name under SUBKEY, so callers can store and read a single string setting
        /// without a static field.
        /// </summary>
        public class SaveToReg
        {

            private string KeyName;

            public SaveToReg(String keyName)
            {
                KeyName = keyName;
            }


            /// <summary>
            /// Writes KeyValue as a string under the bound name, creating the subkey if needed. On
            /// failure it closes the key, shows a warning box and traces the exception.
            /// </summary>
            public void Store(string KeyValue)
            {
                RegistryKey key = null;
                try
                {
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                    if (key == null)
                    {
                        Registry.LocalMachine.CreateSubKey(SUBKEY);
                        key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                    }
                    key.SetValue(KeyName, KeyValue, RegistryValueKind.String);
                    key.Close();

                }
                catch (Exception exc)
                {

                    if (key != null)
                    {
                        key.Close();
                    }

                    MessageBox.Show("Error while saving TSI Auto Select to registry",
                                    "Save Configuration",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);

                    Trace.WriteException(exc);
                }
            }

            /// <summary>
            /// Returns the stored value as text, the string "0" when the value does not exist, or
            /// null after an exception. It opens the subkey for writing and creates it when absent,
            /// even though it only reads.
            /// </summary>
            public string Retreive()
            {
                string retVal = null;
                RegistryKey key = null;
                try
                {
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                    if (key == null)
                    {
                        Registry.LocalMachine.CreateSubKey(SUBKEY);
                        key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                    }

                    // The "0" fallback is text, so callers see "0" both for an unset value and for
                    // a stored zero.
                    retVal = key.GetValue(KeyName, "0").ToString();
                    key.Close();

                }
                catch (Exception exc)
                {

                    if (key != null)
                    {
                        key.Close();
                    }

                    MessageBox.Show("Error while saving TSI Auto Select to registry",
                                    "Save Configuration",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);

                    Trace.WriteException(exc);
                }
                return retVal;
            }
        }



        /// <summary>
        /// Reads the DEV_FORCE_BACKUP flag, which defaults to false, and writes false back when the
        /// value is missing so it exists afterward. It tries HKEY_LOCAL_MACHINE, then
        /// HKEY_CURRENT_USER, and creates the machine subkey only when neither hive has it.
        /// </summary>
        public static void GetDevRegKeys()
        {

            RegistryKey key = null;
            DeveloperForceBkup = false;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                if (key == null)
                {
                    key = Registry.CurrentUser.OpenSubKey(SUBKEY, true);
                    if (key == null)
                    {
                        Registry.LocalMachine.CreateSubKey(SUBKEY);
                        key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                    }
                }


                if (key != null)
                {
                    object val;
                    if ((val = key.GetValue(DEV_FORCE_BACKUP)) != null)
                    {
                        DeveloperForceBkup = Convert.ToBoolean(val);
                    }
                    else
                    {
                        key.SetValue(DEV_FORCE_BACKUP, DeveloperForceBkup, RegistryValueKind.DWord);
                    }

                }
                key.Close();
            }
            catch (Exception exc)
            {
                if (key != null)
                {
                    key.Close();
                }
                MessageBox.Show("Error while loading configuration from registry",
                                "Load Configuration",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

                Trace.WriteException(exc);
            }


        }

        

        /// <summary>
        /// Persists TSIConfigAutoSelect on its own, without a full configuration save, using the
        /// same open-or-create pattern and warning box as the other writers.
        /// </summary>
        public static void SetTSIConfigAutoSelect()
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                if (key == null)
                {
                    Registry.LocalMachine.CreateSubKey(SUBKEY);
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                }
                key.SetValue(TSI_CONFIG_AUTO_SELECT, TSIConfigAutoSelect, RegistryValueKind.DWord);
                key.Close();

            }
            catch (Exception exc)
            {
                if (key != null)
                {
                    key.Close();
                }
                MessageBox.Show("Error while saving TSI Auto Select to registry",
                                "Save Configuration",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                Trace.WriteException(exc);
            }

        }

        /// <summary>
        /// Persists only TSIConfigSelectOnDownload, in the same way as SetTSIConfigAutoSelect.
        /// </summary>
        public static void SetTSIConfigSelectOnDownload()
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                if (key == null)
                {
                    Registry.LocalMachine.CreateSubKey(SUBKEY);
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                }
                key.SetValue(TSI_CONFIG_SELECT_ON_DOWNLOAD, TSIConfigSelectOnDownload, RegistryValueKind.DWord);
                key.Close();

            }
            catch (Exception exc)
            {
                if (key != null)
                {
                    key.Close();
                }
                MessageBox.Show("Error while saving TSI Auto Select to registry",
                                "Save Configuration",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                Trace.WriteException(exc);
            }

        }

        /// <summary>
        /// Persists only TSIConfigDownloadOnSelect, in the same way as SetTSIConfigAutoSelect.
        /// </summary>
        public static void SetTSIConfigDownloadOnSelect()
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                if (key == null)
                {
                    Registry.LocalMachine.CreateSubKey(SUBKEY);
                    key = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
                }
                key.SetValue(TSI_CONFIG_DOWNLOAD_ON_SELECT, TSIConfigDownloadOnSelect, RegistryValueKind.DWord);
                key.Close();

            }
            catch (Exception exc)
            {
                if (key != null)
                {
                    key.Close();
                }
                MessageBox.Show("Error while saving TSI Auto Select to registry",
                                "Save Configuration",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                Trace.WriteException(exc);
            }

        }

        /// <summary>
        /// Chooses the port through the effective SendCFGToRedis property, so the result can change
        /// when a session with different TSIs loads. Example: with default ports, Redis mode gives
        /// 10024 and direct mode 10014.
        /// </summary>
        public static int TSIConnectionPort()
        {
            if (SendCFGToRedis)
            {
                return RedisTsiConnectPort;
            }
            else
            {
                return TSIConnectPort;
            }
        }

        /// <summary>
        /// Same choice for the TSCNET connection: with defaults, 10025 in Redis mode and 10015
        /// otherwise.
        /// </summary>
        public static int TSCConnectionPort()
        {
            if (SendCFGToRedis)
            {
                return RedisTscnetConnectPort;
            }
            else
            {
                return TSCNetConnectPort;
            }
        }

        /// <summary>
        /// Claims a numbered folder under BaseLocalTempFolder's TC2Temp subfolder and records it in
        /// LocalTempFolder, so instances of the same executable work in separate folders. A folder
        /// is claimed by writing this process's ID into its PID file. A folder whose PID file names
        /// no running process of the same name is taken over. With Conditional true and
        /// LocalTempFolder already populated, nothing is scanned.
        /// </summary>
        public static void OpenTempFolder(bool Conditional = false)
        {

            bool fidFound = false; // found empty folder
            if (Conditional && Utils.StringIsPopulated(LocalTempFolder))
            {
                return;
            }
            // The snapshot includes this process, so with no other instance running the count is 1
            // and scanning starts at Temp1.
            TC2ProcessArray = Process.GetProcessesByName(ProcessName);
            TC2ProcessCount = TC2ProcessArray.Length;
            Utils.WriteDebugOutput12(Utils.__FUNCTION__("OpenTempFolder") + " " + Utils.__LINE__()+ " ProcCount= "+ TC2ProcessCount, 2, true, true);
            // Without the base folder, no claim is attempted and LocalTempFolder keeps its
            // previous value.
            if (!Directory.Exists(Path.GetFullPath(BaseLocalTempFolder)))
            {
               Utils.WriteErrorLogMessage("Base temp folder does not esist: " + Path.GetFullPath(BaseLocalTempFolder), Utils.__FUNCTION__("OpenTempFolder"), Utils.__LINE__());
                return; 
            }
            // Scanning starts at the process count, not zero. Example: two running processes make
            // Temp2 the first candidate. Indices up to 99 are tried, and if none is free
            // LocalTempFolder keeps its previous value.
            for (int fid = TC2ProcessCount; fid < 100 && !fidFound; fid++)
            {
                String fidFolder = Path.Combine(Path.GetFullPath(BaseLocalTempFolder), REMOTE_TEMP_SUBFOLDER, "Temp" + fid.ToString()) + Path.DirectorySeparatorChar;
                String PidFile = Utils.ConcatenatePathAndFile(fidFolder , PocessIDFile);
                // A folder that does not exist yet is created and claimed at once. The loop breaks
                // here whether or not the creation succeeded.
                if (!Directory.Exists(fidFolder))
                {                    
                    Directory.CreateDirectory(fidFolder);
                    if (Directory.Exists(fidFolder))
                    {
                        // write pid to folder lock                         
                        File.WriteAllText(PidFile, Process.GetCurrentProcess().Id.ToString());
                        LocalTempFolder = fidFolder;
                        Utils.WriteDebugOutput12(Utils.__FUNCTION__("OpenTempFolder") + " " + Utils.__LINE__(), 2, true, true);

                    }
                    Utils.WriteDebugOutput12(Utils.__FUNCTION__("OpenTempFolder") + " " + Utils.__LINE__(), 2, true, true);
                    break;                    
                }
                else
                {
                    
                    // An existing folder without a PID file counts as free and is claimed.
                    if (!File.Exists(PidFile))
                    {
                        File.WriteAllText(PidFile, Process.GetCurrentProcess().Id.ToString());
                        LocalTempFolder = fidFolder;
                        Utils.WriteDebugOutput12(Utils.__FUNCTION__("OpenTempFolder") + " " + Utils.__LINE__(), 2, true, true);
                        fidFound = true;
                        break;
                    }
                    else
                    {
                        // Each ID in the PID file is compared with the process IDs in the
                        // snapshot. WriteAllText leaves a single ID in the file, so a live owner
                        // means the folder is skipped, and a dead one means it is taken over.
                        String[] lines = File.ReadAllLines(PidFile);
                        // if an existing PID, verify in use
                        bool pidExists = false;
                        foreach (String line in lines)
                        {
                            foreach (Process proc in TC2ProcessArray)
                            {
                                if (line == proc.Id.ToString())
                                {
                                    Utils.WriteDebugOutput12(Utils.__FUNCTION__("OpenTempFolder") + " " + Utils.__LINE__() + "Pid in use", 2, true, true);
                                    pidExists = true;
                                    break;
                                }
                            }
                            // overwrite stale pid file
                            if (!pidExists)
                            {
                                // Stale owner: this process overwrites the PID file and adopts the
                                // folder along with any files already in it.
                                File.WriteAllText(PidFile, Process.GetCurrentProcess().Id.ToString());
                                LocalTempFolder = fidFolder;
                                Utils.WriteDebugOutput12(Utils.__FUNCTION__("OpenTempFolder") + " " + Utils.__LINE__() + "taking over existing temp folder ", 2, true, true);
                                fidFound = true;
                                break;
                            }
                            
                        }
                                                
                    }
                }               
            }
            Utils.WriteDebugOutput12(Utils.__FUNCTION__("OpenTempFolder") + " " + Utils.__LINE__(), 2, true,true);
            // The checks below only write to the error log; the method returns without an error
            // signal either way.
            if (LocalTempFolder == null)
            {
                Utils.WriteErrorLogMessage("LocalTempFolder null name ", Utils.__FUNCTION__("OpenTempFolder"), Utils.__LINE__()); 
                return;
            }
            if (LocalTempFolder.Length == 0)
            { 
                Utils.WriteErrorLogMessage("LocalTempFolder null name ", Utils.__FUNCTION__("OpenTempFolder"), Utils.__LINE__());              
                return;
            }
            if (!Directory.Exists(LocalTempFolder))
            {
               Utils.WriteErrorLogMessage("LocalTempFolder does not exist: "+LocalTempFolder, Utils.__FUNCTION__("OpenTempFolder"), Utils.__LINE__());
               return;               
            }
        }

        /// <summary>
        /// Returns false and logs when the base temp folder name is empty or the folder does not
        /// exist. It never creates the folder.
        /// </summary>
        public static bool ValidateLocalBaseTempFolder()
        {
            if (BaseLocalTempFolder.Length == 0)
            {
                Utils.WriteErrorLogMessage("LocalTempFolder null name ", Utils.__FUNCTION__("ValidateLocalBaseTempFolder"), Utils.__LINE__());
                return false;
            }
            if (!Directory.Exists(Path.GetFullPath(BaseLocalTempFolder)))
            {
                Utils.WriteErrorLogMessage("LocalTempFolder does not exist: " + LocalTempFolder, Utils.__FUNCTION__("ValidateLocalBaseTempFolder"), Utils.__LINE__());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the per-process folder chosen by OpenTempFolder and returns false when it is
        /// null, empty or missing on disk. Callers pass their own function and location strings so
        /// the log shows where the check failed.
        /// </summary>
        public static bool ValidateLocalTempFolder(String file, String line)
        {
            if (LocalTempFolder == null)
            {
                Utils.WriteErrorLogMessage("LocalTempFolder null name ", file, line);
                return false;
            }
            if (LocalTempFolder.Length == 0)
            {
                Utils.WriteErrorLogMessage("LocalTempFolder null name ", file, line);
                return false;
            }
            if (!Directory.Exists(Path.GetFullPath(LocalTempFolder)))
            {
                Utils.WriteErrorLogMessage("LocalTempFolder does not exist: " + LocalTempFolder, file, line);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Releases the claimed folder on exit by deleting its PID file, but only when Redis mode
        /// is effectively on. Temp files are then cleared through frmTSIOpen.ClearTempFiles, unless
        /// there is no startup TSI name or NoTempFileDeleteOnExit is set.
        /// </summary>
        public static void CloseTempFolder()
        {
            if (!SendCFGToRedis)
            {
                return;
            }
            if (LocalTempFolder == null)
            {
                return;
            }
            if (LocalTempFolder.Length == 0)
            {
                return;
            }
           
            // Delete PIDFile
            File.Delete(Utils.ConcatenatePathAndFile(LocalTempFolder, PocessIDFile));
            if (StartupSessionTsiName == null) return;
            if (StartupSessionTsiName.Length == 0) return;
            if (NoTempFileDeleteOnExit) return;
            // delete xfer files
            frmTSIOpen.ClearTempFiles(LocalTempFolder);
        }

        /// <summary>
        /// Determines if the supplied path is a temp folder.
        /// </summary>
        public static bool FilePathIsRemoteTempFolder(String filepath, String file = "", String line = "")
        {            
            // Answers true when the file's directory equals LocalTempFolder, or when it starts
            // with the TC2Temp folder under BaseLocalTempFolder. Any instance's numbered folder
            // therefore counts: a file in Temp3 matches by prefix even while this process owns
            // Temp1.
            Utils.WriteDebugOutput07(Utils.__FUNCTION__("FilePathIsRemoteTempFolder") + " " + Path.GetFileName(file) + " " + line + " " + filepath, true);
            // A bare file name has an empty directory part, so it is never treated as a temp path.
            if (Path.GetDirectoryName(filepath).Length == 0)
            {
                Utils.WriteDebugOutput07(Utils.__FUNCTION__("FilePathIsRemoteTempFolder") + " " + Path.GetFileName(file) + " " + line + " " + filepath +" filepath has no path", true);
                return false;
            }
            if (Utils.PathsAreEqual(LocalTempFolder, Path.GetDirectoryName(filepath)))
            {
                return true;
            }
            String remoteTempPath = Utils.ExtendPath(BaseLocalTempFolder, REMOTE_TEMP_SUBFOLDER);
            String filePath = Path.GetDirectoryName(filepath);
            if (filePath.Length == 0)
            {
                return false;
            }
            try
            {
                // The length test keeps Substring in range. The prefix itself is compared through
                // Utils.PathsAreEqual rather than with ==.
                if (filePath.Length >= remoteTempPath.Length && 
                    Utils.PathsAreEqual(remoteTempPath, filePath.Substring(0, remoteTempPath.Length)))                    
                {
                    return true;
                }
            }
            catch (Exception exc)
            {
                Trace.WriteException(exc);
                Utils.Breakpoint();
            }
            // The remaining output is diagnostic only, recording the values that failed to match.
            Utils.WriteDebugOutput07("BaseFolder      " + BaseLocalTempFolder, true);
            Utils.WriteDebugOutput07("base+Temp       " + remoteTempPath, true);
            Utils.WriteDebugOutput07("RemoteFolder " + LocalTempFolder, true);
            Utils.WriteDebugOutput07("Directory         " + Path.GetDirectoryName(filepath), true);
            if (filePath.Length >= remoteTempPath.Length)
            {
                Utils.WriteDebugOutput07("PartialPath      " + filePath.Substring(0, remoteTempPath.Length), true);
            }
            else
            {
                Utils.WriteDebugOutput07("directory length < base+Temp.Length ", true);
            }
            Utils.WriteDebugOutput07("dirLength        " + filePath.Length.ToString(), true);            
            Utils.WriteDebugOutput07("BaseLength    " + remoteTempPath.Length.ToString(), true);            
            return false;
            
        }

        /// <summary>
        /// Returns the TSI name only when it is non-empty and Redis mode is effectively on;
        /// otherwise it returns an empty string, which is what the save methods then store.
        /// </summary>
        private static String GetStartupSessionTSIName()
        {
            if (String.IsNullOrEmpty(StartupSessionTsiName))
            {
                return "";
            }
            if (!SendCFGToRedis)
            {
                return "";
            }

            return StartupSessionTsiName;
        }

        
        /// <summary>
        /// In Redis mode with a TSI name, stores only the file name when filterTempPath is true, or
        /// the file name placed in LocalTempFolder when it is false. Otherwise it stores filepath
        /// unchanged. It tests the raw _SendCFGToRedis flag, not the session-dependent property.
        /// </summary>
        public static void SetStartupSessionFile(String TsiName, String filepath, bool filterTempPath)
        {
            if (_SendCFGToRedis && Utils.StringIsPopulated(TsiName))
            {
                if (filterTempPath)
                {
                    StartupSessionFile = Path.GetFileName(filepath);
                }
                else
                {
                    StartupSessionFile = Utils.ConcatenatePathAndFile(LocalTempFolder,  Path.GetFileName(filepath));
                }
            }
            else
            {
                StartupSessionFile = filepath;
            }
        }


        /// <summary>
        /// Logging pass-through that returns str unchanged, so each branch of GetStartupSessionFile
        /// leaves a trace of the value it chose.
        /// </summary>
        private static String ReturnSessionFile(String str, String filter, String fnc, String line)
        {
            Utils.WriteDebugOutput07(String.Format("{0} {1} filter={2} returning [{3}] ", fnc, line, filter, str), true);
            return str;
        }
        
        /// <summary>
        /// Resolves StartupSessionFile for the current mode. Redis mode with a TSI name gives the
        /// bare file name when filterTempPath is true, else that name placed in LocalTempFolder.
        /// Redis mode without a name gives the stored value. Non-Redis mode gives empty when
        /// filterTempPath is true and the value lies in a temp folder, the name combined with
        /// OpenFolder when it has no directory, and otherwise the stored value.
        /// </summary>
        public static String GetStartupSessionFile(bool filterTempPath = false)
        {
            
            
            if (String.IsNullOrEmpty(StartupSessionFile))
            {
                return ReturnSessionFile("", Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__(), "" + filterTempPath);
            }
            // Tests the raw flag, unlike GetStartupSessionTSIName, so the stored path can be
            // reduced to a file name even while the session-dependent property is false.
            if (_SendCFGToRedis)
            {
                if (Utils.StringIsPopulated(StartupSessionTsiName))
                {
                    if (filterTempPath)
                    {
                        return ReturnSessionFile(Path.GetFileName(StartupSessionFile), Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__(), "" + filterTempPath);
                        
                    }
                    else
                    {
                        
                        return ReturnSessionFile(Utils.ConcatenatePathAndFile(LocalTempFolder, Path.GetFileName(StartupSessionFile)), Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__(), "" + filterTempPath);
                    }
                }
                else
                {
                    if (FilePathIsRemoteTempFolder(StartupSessionFile,Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__()))
                    {
                        Utils.WriteErrorLog("Temp Folder being returned because there is no remote TSI name " ,Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__(), Utils.ErrorLogMode.FILE, true);
                    }
                    return ReturnSessionFile(StartupSessionFile, Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__(), "" + filterTempPath);
                }
            }
            else
            {
                if (filterTempPath && FilePathIsRemoteTempFolder(StartupSessionFile, Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__()))
                {
                    return ReturnSessionFile("", Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__(), "" + filterTempPath);
                }
                if (FilePathIsRemoteTempFolder(StartupSessionFile, Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__()))
                {
                    Utils.WriteErrorLog("Temp Folder being returned in non-Redis mode", Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__(), Utils.ErrorLogMode.FILE, true);
                }
                if (String.IsNullOrEmpty(Path.GetDirectoryName(StartupSessionFile)))
                {
                    return ReturnSessionFile(Utils.ConcatenatePathAndFile(OpenFolder, StartupSessionFile), Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__(), "" + filterTempPath);
                }              
            }
            return ReturnSessionFile(StartupSessionFile, Utils.__FUNCTION__("GetStartupSessionFile"), Utils.__LINE__(), "" + filterTempPath);
        }

        /// <summary>
        /// Writes an error log entry, without changing anything, when the raw Redis flag is set and
        /// OpenFolder is the same path as LocalTempFolder. The function and line arguments identify
        /// the caller in that entry.
        /// </summary>
        public static void ValidateOpenFolder(String function, String line)
        {
            if (!(_SendCFGToRedis))
            {
                return;
            }
            if (!Utils.PathsAreEqual(LocalTempFolder, OpenFolder))
            {
                return;
            }
            Utils.WriteErrorLogMessage("OpenFolder equals TempFolder " + LocalTempFolder, function, line);
        }

        /// <summary>
        /// Linear search of TSISystemList.tsiSystemList for an exact, case-sensitive string match
        /// on IPAddress. It returns false when the list is empty.
        /// </summary>
        public static bool FindTsiSystemByIP(String IPAddress)
        {
            foreach (TSISystem sys in  TSISystemList.tsiSystemList)
            {
                if (sys.IPAddress == IPAddress)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the branches of GetStartupSessionFile with a trace at each step. In non-Redis
        /// mode it returns a bare stored name as it is, without combining it with OpenFolder.
        /// </summary>
        public static String Debug_GetStartupSessionFile(bool filterTempPath)
        {
            Trace.Write(Utils.__FUNCTION__("Debug_GetStartupSessionFile") + " " + Utils.__LINE__());
            if (String.IsNullOrEmpty(StartupSessionFile))
            {
                Trace.Write(Utils.__FUNCTION__("Debug_GetStartupSessionFile") + " " + Utils.__LINE__());
                return "";
            }
            if (_SendCFGToRedis)
            {                
                Trace.Write(Utils.__FUNCTION__("Debug_GetStartupSessionFile") + " " + Utils.__LINE__());
                if (Utils.StringIsPopulated(StartupSessionTsiName))
                {
                    if (filterTempPath)
                    {
                        Trace.Write(Utils.__FUNCTION__("Debug_GetStartupSessionFile") + " " + Utils.__LINE__());
                        return Path.GetFileName(StartupSessionFile);
                    }
                    else
                    {
                        Trace.Write(Utils.__FUNCTION__("Debug_GetStartupSessionFile") + " " + Utils.__LINE__());
                        return Utils.ConcatenatePathAndFile(LocalTempFolder, Path.GetFileName(StartupSessionFile));
                    }
                }
                else
                {
                    Trace.Write(Utils.__FUNCTION__("Debug_GetStartupSessionFile") + " " + Utils.__LINE__());
                    return StartupSessionFile ;
                }
            }
            else
            {
                Trace.Write(Utils.__FUNCTION__("Debug_GetStartupSessionFile") + " " + Utils.__LINE__());
                if (filterTempPath && FilePathIsRemoteTempFolder(StartupSessionFile, Utils.__FUNCTION__("Debug_GetStartupSessionFile"), Utils.__LINE__()))
                {
                    Trace.Write(Utils.__FUNCTION__("Debug_GetStartupSessionFile") + " " + Utils.__LINE__());
                    return "";
                }
                if (FilePathIsRemoteTempFolder(StartupSessionFile, Utils.__FUNCTION__("Debug_GetStartupSessionFile"), Utils.__LINE__()))
                {
                    Utils.WriteErrorLog("Temp Folder being returned in non-Redis mode", Utils.__FUNCTION__("Debug_GetStartupSessionFile"), Utils.__LINE__(), Utils.ErrorLogMode.FILE, true);
                }
                Trace.Write(Utils.__FUNCTION__("Debug_GetStartupSessionFile") + " " + Utils.__LINE__());
                return StartupSessionFile ;                
            }
            
        }


    }

    
    
}
