using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A signal: a named origin ("Device[Level]::Input") with the inputs it feeds on other
    /// devices, held in the signal grid's per-target columns. Signals are keyed by a unique ID.
    /// </summary>
    public class Interconnect : TableEntry, ITableEntry
    {
        private Guid _uniqueID = Guid.NewGuid();

        public Interconnect()
        {
        }

        /// <summary>
        /// Where the signal comes from, as a "Device[Level]::Input" spec.
        /// </summary>
        public string OriginName { get; set; }

        /// <summary>
        /// The source the origin names when it is on the distribution device; null otherwise.
        /// </summary>
        public Source referencedSource
        {
            get
            {
                string device = "", level = "", name = "";
                if (Utils.ReadSwitcherRouterName(OriginName, ref device, ref level, ref name) &&
                    device == Session.DADeviceName)
                {
                    return Tables.GetSourceEntry(name);
                }
                return null;
            }
        }

        public override string UniqueID
        {
            get { return _uniqueID.ToString(); }
        }

        public PrimaryKeyType PrimaryKeyType
        {
            get { return PrimaryKeyType.UNIQUE_ID; }
        }

        public override string PrimaryKey
        {
            get { return UniqueID; }
            set { }
        }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((Interconnect)e).OriginName = OriginName;
            ((Interconnect)e)._uniqueID = _uniqueID;
        }
    }
}
