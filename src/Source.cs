using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A source: an input of the console's own distribution device (Session.DADeviceName), sent
    /// to the TSI like a router input. Sources are keyed by a unique ID so that signals and
    /// expressions keep them across renames.
    /// </summary>
    public class Source : ResourceItemIO
    {
        private Guid _uniqueID = Guid.NewGuid();

        public Source()
        {
            IOType = ResourceItemType.INPUT;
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

        public override string GetFallbackName()
        {
            return Name;
        }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((Source)e)._uniqueID = _uniqueID;
        }
    }
}
