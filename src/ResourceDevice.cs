using System.ComponentModel;

namespace TallyConsoleApplication
{
    /// <summary>
    /// One crosspoint level of a router, or the single level of a switcher: the named inputs and
    /// outputs of that level. A router level is named by its level; a switcher's has none.
    /// </summary>
    public class ResourceDevice
    {
        #region Fields

        private readonly TopologyObject _owner;
        private readonly SortableBindingList<ResourceItemIO> _inputItems = new SortableBindingList<ResourceItemIO>();
        private readonly SortableBindingList<ResourceItemIO> _outputItems = new SortableBindingList<ResourceItemIO>();

        #endregion

        public ResourceDevice(TopologyObject owner) : this(owner, "")
        {
        }

        public ResourceDevice(TopologyObject owner, string level)
        {
            _owner = owner;
            Level = level;
            InitList(_inputItems, ResourceItemType.INPUT);
            InitList(_outputItems, ResourceItemType.OUTPUT);
        }

        /// <summary>
        /// Rows added in a grid become items of this level of the right kind.
        /// </summary>
        private void InitList(SortableBindingList<ResourceItemIO> list, ResourceItemType ioType)
        {
            list.AllowEdit = true;
            list.AllowNew = true;
            list.AllowRemove = true;
            list.AddingNew += delegate(object sender, AddingNewEventArgs e)
            {
                e.NewObject = new ResourceItemIO(this, ioType);
            };
        }

        /// <summary>
        /// The router or switcher the level belongs to.
        /// </summary>
        public TopologyObject Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// The level name; empty for a switcher.
        /// </summary>
        public string Level { get; set; }

        public SortableBindingList<ResourceItemIO> InputItems
        {
            get { return _inputItems; }
        }

        public SortableBindingList<ResourceItemIO> OutputItems
        {
            get { return _outputItems; }
        }
    }
}
