namespace TallyConsoleApplication
{
    /// <summary>
    /// Looks up units and their current configurations in frmTallySystem.TsiSettingsList.
    /// </summary>
    public static class TSIRemoteSession
    {
        /// <summary>
        /// The first valid IPv4 address of the unit, or null.
        /// </summary>
        public static string GetValidIPAddressForTSI(TSIOpenSettings tsi)
        {
            if (tsi == null)
                return null;
            string ip;
            int index = 0;
            while ((ip = tsi.GetIPAddress(ref index)) != null)
            {
                if (PhysicalSessionFile.ValidIPv4String(ip))
                    return ip;
            }
            return null;
        }

        /// <summary>
        /// The current configurations of the listed unit with this address, or null.
        /// </summary>
        public static string[] GetCurrentConfigsFromSettingListByIp(string ip)
        {
            if (frmTallySystem.TsiSettingsList == null || string.IsNullOrEmpty(ip))
                return null;
            TSIOpenSettings tsi = frmTallySystem.TsiSettingsList.List.Find(t => t.IPAddress1 == ip || t.IPAddress2 == ip);
            return tsi == null ? null : tsi.SelectedConfig;
        }

        /// <summary>
        /// The current configurations of the listed unit of the same name, else of tsi itself.
        /// </summary>
        public static string[] GetCurrentConfigsFromSettingList(TSIOpenSettings tsi)
        {
            if (tsi == null)
                return null;
            TSIOpenSettings listed = frmTallySystem.TsiSettingsList == null ? null : frmTallySystem.TsiSettingsList.List.Find(t => t.TSIName == tsi.TSIName);
            return (listed ?? tsi).SelectedConfig;
        }
    }
}
