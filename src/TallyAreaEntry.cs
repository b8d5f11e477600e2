using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One tally type of a tally area with the destinations that show that tally. The row is
    /// keyed by the tally type name.
    /// </summary>
    public class TallyAreaEntry : TableEntry, ITableEntry
    {
        /// <summary>
        /// The destinations, in column order; a slot may be null.
        /// </summary>
        public List<Destination> _destinationList = new List<Destination>();

        public TallyAreaEntry()
        {
        }

        public TallyAreaEntry(string tallyTypeName)
        {
            Name = tallyTypeName;
        }

        public string TallyTypeName
        {
            get { return Name; }
            set { Name = value; }
        }

        /// <summary>
        /// The destination list is copied, so the copy can be edited on its own.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((TallyAreaEntry)e)._destinationList = new List<Destination>(_destinationList);
        }
    }
}
