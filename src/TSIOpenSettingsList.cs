using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The known units of the Remote Configuration Manager, kept in the TSI list file.
    /// </summary>
    public class TSIOpenSettingsList
    {
        public TSIOpenSettingsList()
        {
            List = new List<TSIOpenSettings>();
        }

        public List<TSIOpenSettings> List { get; private set; }

        /// <summary>
        /// Adds a unit unless the list already holds it or a unit of the same name.
        /// </summary>
        public void Add(TSIOpenSettings tsi)
        {
            if (tsi != null && !List.Contains(tsi) && List.Find(t => t.TSIName == tsi.TSIName) == null)
                List.Add(tsi);
        }
    }
}
