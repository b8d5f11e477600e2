using System.Collections;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A tally area: a named set of tally types (at most 8 are sent), each with the destinations
    /// that show it. Legacy (single control room) and multi control room areas share this type
    /// and live in separate tables.
    /// </summary>
    public class TallyArea : TableEntry, ITableEntry
    {
        /// <summary>
        /// The area's tally types in order; the TSI numbers them from 1.
        /// </summary>
        public SortableBindingList<TallyAreaEntry> _entryTable;

        public TallyArea()
        {
            _entryTable = new SortableBindingList<TallyAreaEntry>();
            _entryTable.AllowEdit = true;
            _entryTable.AllowNew = true;
            _entryTable.AllowRemove = true;
        }

        public TallyArea(string name) : this()
        {
            Name = name;
        }

        /// <summary>
        /// The area's entries by tally type name, built from the entry table on each read; the
        /// first entry of a name wins.
        /// </summary>
        public Hashtable pkTallyTypesHash
        {
            get
            {
                Hashtable hash = new Hashtable();
                foreach (TallyAreaEntry entry in _entryTable)
                {
                    if (!string.IsNullOrEmpty(entry.TallyTypeName) && !hash.ContainsKey(entry.TallyTypeName))
                    {
                        hash[entry.TallyTypeName] = entry;
                    }
                }
                return hash;
            }
        }

        /// <summary>
        /// The tally types of the entries, in entry order. A name missing from the tally type
        /// table gives a tally type of that name that is not in the table.
        /// </summary>
        public List<TallyType> GetAssociatedTallyTypes()
        {
            List<TallyType> types = new List<TallyType>();
            foreach (TallyAreaEntry entry in _entryTable)
            {
                TallyType type = Tables.GetTallyType(entry.TallyTypeName);
                types.Add(type ?? new TallyType(entry.TallyTypeName));
            }
            return types;
        }

        /// <summary>
        /// The entry table is shared with the copy, as the other tables that own lists do.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((TallyArea)e)._entryTable = _entryTable;
        }
    }
}
