namespace TallyConsoleApplication
{
    /// <summary>
    /// The TSI units of the session.
    /// </summary>
    public static class TSISystemList
    {
        public static SortableBindingList<TSISystem> tsiSystemList = NewList();

        private static SortableBindingList<TSISystem> NewList()
        {
            SortableBindingList<TSISystem> l = new SortableBindingList<TSISystem>();
            l.AllowEdit = true;
            l.AllowNew = true;
            l.AllowRemove = true;
            return l;
        }

        /// <summary>
        /// The unit of that name; null for a null or unknown name.
        /// </summary>
        public static TSISystem GetTSISystem(string name)
        {
            if (name == null)
            {
                return null;
            }
            foreach (TSISystem tsi in tsiSystemList)
            {
                if (tsi.Name == name)
                {
                    return tsi;
                }
            }
            return null;
        }
    }
}
