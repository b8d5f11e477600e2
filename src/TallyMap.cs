namespace TallyConsoleApplication
{
    /// <summary>
    /// A named tally map: its inputs (rows of the inputs table) crossed in a grid against output
    /// devices. The map keeps the editor control that holds its axes and crosspoints.
    /// </summary>
    public class TallyMap : TableEntry
    {
        public const int DEFAULT_GRID_ORIGIN = 75;

        private TallyMapControl _tallyMapControl;
        private SortableBindingList<TallyMapInput> _tallyMapInputList = new SortableBindingList<TallyMapInput>();

        public TallyMap()
        {
            _tallyMapInputList.AddingNew += TallyMapInputList_AddingNew;
        }

        /// <summary>
        /// A row added in the map's inputs table belongs to the map.
        /// </summary>
        private void TallyMapInputList_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
        {
            e.NewObject = new TallyMapInput(this);
        }

        /// <summary>
        /// The map's inputs; their distinct names make the input axis.
        /// </summary>
        public SortableBindingList<TallyMapInput> TallyMapInputList
        {
            get { return _tallyMapInputList; }
            set { _tallyMapInputList = value; }
        }

        /// <summary>
        /// The map's editor; a map not loaded from a session gets an empty one on first use.
        /// </summary>
        public TallyMapControl GetTallyMapControl()
        {
            if (_tallyMapControl == null)
            {
                TallyMapControl control = new TallyMapControl();
                control.InitializeControl();
                AssociateTallyMapControl(control);
                control.Initialize(this, TallyMapAxisOverlay.Orientation.VERTICAL, DEFAULT_GRID_ORIGIN, DEFAULT_GRID_ORIGIN, control.Width, control.Height);
                control.AddTallyControlsToLayout();
            }
            return _tallyMapControl;
        }

        public void AssociateTallyMapControl(TallyMapControl control)
        {
            _tallyMapControl = control;
        }
    }
}
