using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The router levels and switchers of the session (the type of
    /// frmTallySystem.availableResourceDevices), read from the switcher/router table.
    /// </summary>
    public class AvailableResourceDevices
    {
        /// <summary>
        /// One entry per level of each router, in level order, and one per switcher, in table
        /// order.
        /// </summary>
        public List<AvailableResourceDeviceInfo> AvailabilityList
        {
            get
            {
                List<AvailableResourceDeviceInfo> list = new List<AvailableResourceDeviceInfo>();
                foreach (TopologyObject t in Tables.switcherRouterDeviceList)
                {
                    if (string.IsNullOrEmpty(t.Name))
                    {
                        continue;
                    }
                    List<string> levels = t.Levels.GetLevels();
                    if (levels.Count == 0)
                    {
                        list.Add(new AvailableResourceDeviceInfo(t.Name, ""));
                    }
                    foreach (string level in levels)
                    {
                        list.Add(new AvailableResourceDeviceInfo(t.Name, level));
                    }
                }
                return list;
            }
        }
    }
}
