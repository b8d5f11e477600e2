using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Base of every row held in a table: its name, primary key, unique ID and read-only flag.
    /// </summary>
    public abstract class TableEntry
    {
        #region Fields
        protected string _name;
        private string _primaryKey;
        private bool _readOnly;
        private readonly Guid _entryID;
        #endregion

        public TableEntry()
        {
            _entryID = Guid.NewGuid();
        }

        /// <summary>
        /// Copies this entry's own values into another entry of the same kind.
        /// </summary>
        public virtual void CopyTo(TableEntry e)
        {
            e._name = _name;
            e._primaryKey = _primaryKey;
            e._readOnly = _readOnly;
        }

        /// <summary>
        /// The key the row is looked up by; the name unless a derived row keys on something else.
        /// </summary>
        public virtual string PrimaryKey
        {
            get { return _primaryKey ?? Name; }
            set { _primaryKey = value; }
        }

        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The name shown for the row in lists and session files.
        /// </summary>
        public virtual string DisplayedName
        {
            get { return Name; }
        }

        public virtual string UniqueID
        {
            get { return _entryID.ToString(); }
        }

        /// <summary>
        /// Rows merged in read-only are kept but not edited or sent.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        /// <summary>
        /// A description of the row, one "Field: value" per line.
        /// </summary>
        public virtual string EntryInfo
        {
            get { return string.Format("Name: {0}\r\nRead Only: {1}", Name, ReadOnly); }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
