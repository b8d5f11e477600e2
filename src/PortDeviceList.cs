using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The session's port devices, kept in one list per kind of port: switcher ports, router
    /// ports (also generic and multiviewer devices), UMD ports and GPI ports (parallel 4211/4212,
    /// remote control panels and virtual GPI receivers).
    /// </summary>
    public static class PortDeviceList
    {
        #region Lists

        public static SortableBindingList<PortDevice> swrPortDeviceList = NewList();
        public static SortableBindingList<PortDevice> rtrPortDeviceList = NewList();
        public static SortableBindingList<PortDevice> umdPortDeviceList = NewList();
        public static SortableBindingList<PortDevice> gpiPortDeviceList = NewList();

        private static SortableBindingList<PortDevice> NewList()
        {
            SortableBindingList<PortDevice> l = new SortableBindingList<PortDevice>();
            l.AllowEdit = true;
            l.AllowNew = true;
            l.AllowRemove = true;
            return l;
        }

        #endregion

        #region Access

        /// <summary>
        /// The list that holds ports of the type; null for NONE.
        /// </summary>
        public static SortableBindingList<PortDevice> GetList(PortDeviceType type)
        {
            switch (type)
            {
                case PortDeviceType.SWITCHER:
                    return swrPortDeviceList;
                case PortDeviceType.ROUTER:
                case PortDeviceType.GENERIC:
                case PortDeviceType.VIDDER:
                    return rtrPortDeviceList;
                case PortDeviceType.UMD:
                    return umdPortDeviceList;
                case PortDeviceType.RCP:
                case PortDeviceType.PARALLEL_4211:
                case PortDeviceType.PARALLEL_4212:
                case PortDeviceType.VIRTUAL_GPI_TCPIP:
                case PortDeviceType.VIRTUAL_GPI_SERIAL:
                    return gpiPortDeviceList;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The switcher, router, UMD and GPI port lists, in that order.
        /// </summary>
        public static IEnumerable<SortableBindingList<PortDevice>> GetAllLists()
        {
            return new SortableBindingList<PortDevice>[] { swrPortDeviceList, rtrPortDeviceList, umdPortDeviceList, gpiPortDeviceList };
        }

        /// <summary>
        /// The port of that name and type; null when there is none.
        /// </summary>
        public static PortDevice GetPortDevice(string name, PortDeviceType type)
        {
            SortableBindingList<PortDevice> list = GetList(type);
            if (name == null || list == null)
            {
                return null;
            }
            foreach (PortDevice pd in list)
            {
                if (pd.Name == name && pd.Type == type)
                {
                    return pd;
                }
            }
            return null;
        }

        /// <summary>
        /// The first port of that name, of any type.
        /// </summary>
        public static PortDevice GetPortDevice(string name)
        {
            if (name == null)
            {
                return null;
            }
            foreach (SortableBindingList<PortDevice> list in GetAllLists())
            {
                foreach (PortDevice pd in list)
                {
                    if (pd.Name == name)
                    {
                        return pd;
                    }
                }
            }
            return null;
        }

        public static void Clear()
        {
            foreach (SortableBindingList<PortDevice> list in GetAllLists())
            {
                list.Clear();
            }
        }

        #endregion
    }
}
