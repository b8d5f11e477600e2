using System.Collections;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Table entry that holds the GPI outputs of one interface device (a 4211/4212 unit or a
    /// virtual GPI receiver) with their lookup tables; it is named after the device.
    /// </summary>
    public class GPIOutputUnit : TableEntry, ITableEntry
    {
        private ParallelInterfaceDevice _interfaceUnit;
        private SortableBindingList<GPIOutput> _gpiOutput;
        public Hashtable pkGPIOutputHash;
        public Hashtable nameGPIOutputHash;

        public GPIOutputUnit(ParallelInterfaceDevice interfaceUnit) : base()
        {
            pkGPIOutputHash = new Hashtable();
            nameGPIOutputHash = new Hashtable();
            _gpiOutput = new SortableBindingList<GPIOutput>();
            _gpiOutput.AllowEdit = true;
            _gpiOutput.AllowNew = true;
            _gpiOutput.AllowRemove = true;
            // Rows added in a grid belong to this unit.
            _gpiOutput.AddingNew += delegate(object sender, System.ComponentModel.AddingNewEventArgs e)
            {
                e.NewObject = new GPIOutput(this);
            };
            _interfaceUnit = interfaceUnit;
        }

        /// <summary>
        /// The output list and hashtables are shared with the copy, as in CPanel.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            GPIOutputUnit u = (GPIOutputUnit)e;
            u._interfaceUnit = _interfaceUnit;
            u._gpiOutput = _gpiOutput;
            u.pkGPIOutputHash = pkGPIOutputHash;
            u.nameGPIOutputHash = nameGPIOutputHash;
        }

        /// <summary>
        /// Always the device name; the setter is ignored.
        /// </summary>
        public override string PrimaryKey
        {
            get { return Name; }
            set { }
        }

        /// <summary>
        /// The device name; the setter is ignored.
        /// </summary>
        public override string Name
        {
            get { return _interfaceUnit != null ? _interfaceUnit.Name : null; }
            set { }
        }

        public ParallelInterfaceDevice InterfaceUnit
        {
            get { return _interfaceUnit; }
        }

        public SortableBindingList<GPIOutput> GPIOutput
        {
            get { return _gpiOutput; }
        }
    }
}
