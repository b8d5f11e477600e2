using System.Collections;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Name lookups over the main tables (the type of frmTallySystem.uniqueIDPKTables). Each
    /// hashtable is built from its table when read, so it always matches the rows the grids hold;
    /// the first row of a name wins.
    /// </summary>
    public class UniqueIDPKTables
    {
        private static Hashtable ByName<T>(IEnumerable<T> list) where T : TableEntry
        {
            Hashtable hash = new Hashtable();
            foreach (T e in list)
            {
                if (e != null && e.Name != null && !hash.ContainsKey(e.Name))
                {
                    hash[e.Name] = e;
                }
            }
            return hash;
        }

        public Hashtable gpiOutputs
        {
            get { return ByName(Tables.gpiOutList); }
        }

        public Hashtable controlPanels
        {
            get { return ByName(Tables.controlPanelList); }
        }

        public Hashtable interfaceDevice4211
        {
            get { return ByName(Tables.interfaceDevice4211List); }
        }

        public Hashtable interfaceDevice4212
        {
            get { return ByName(Tables.interfaceDevice4212List); }
        }

        public Hashtable interfaceDeviceRCP
        {
            get { return ByName(Tables.interfaceDeviceRCPList); }
        }

        public Hashtable LEDControlExp
        {
            get { return ByName(Tables.LEDControlExp.GetUnfilteredList()); }
        }

        public Hashtable extendedGlobalTables
        {
            get { return ByName(Tables.extendedGlobalExpList); }
        }

        /// <summary>
        /// Every tally area, single control room and multi control room.
        /// </summary>
        public Hashtable newTallyAreas
        {
            get
            {
                Hashtable hash = ByName(Tables.multiCRTallyAreaList);
                foreach (DictionaryEntry entry in ByName(Tables.legacyTallyAreaList))
                {
                    if (!hash.ContainsKey(entry.Key))
                    {
                        hash[entry.Key] = entry.Value;
                    }
                }
                return hash;
            }
        }
    }
}
