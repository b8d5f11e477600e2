using System;
using TallyConsoleApplication.SSH_handler;

namespace TallyConsoleApplication
{
    partial class Config
    {
        private const string SSH_USER = "SSHUser";
        private const string SSH_PASSWORD = "SSHPassword";

        /// <summary>
        /// Points the SSH/SFTP client at the units' account: the registry values SSHUser and
        /// SSHPassword, where present, replace TsiSSH.default_user (and default_superuser) and
        /// default_pw. Absent values leave the defaults.
        /// </summary>
        public static void LoadSSHRegistrySettings()
        {
            object user = LoadConfigRegSetting_Bool(SSH_USER);
            object password = LoadConfigRegSetting_Bool(SSH_PASSWORD);
            if (user != null)
            {
                TsiSSH.default_user = Convert.ToString(user);
                TsiSSH.default_superuser = TsiSSH.default_user;
            }
            if (password != null)
                TsiSSH.default_pw = Convert.ToString(password);
        }
    }
}
