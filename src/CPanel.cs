using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Schema;

namespace TallyConsoleApplication
{
	/// <summary>
	/// Table entry wrapping a control panel device together with its LED list and lookup tables.
	/// </summary>
	public class CPanel : TableEntry, ITableEntry
	{
		private RCPDevice _panel;
		private SortableBindingList<CPanelLED> _panelLEDs;
		public Hashtable pkCPanelLEDHash;
		public Hashtable nameCPanelLEDHash;
		private PrimaryKeyType _pkType = PrimaryKeyType.NAME;

    public CPanel(RCPDevice controlPanel) : base() 
		{
			pkCPanelLEDHash = new Hashtable();
			nameCPanelLEDHash = new Hashtable();
			_panelLEDs = new SortableBindingList<CPanelLED>();
      _panelLEDs.AllowEdit = true;
      _panelLEDs.AllowNew = true;
      _panelLEDs.AllowRemove = true;
			_panel = controlPanel;
		}

		/// <summary>
		/// The LED list and both hashtables are shared with the copy by reference, not duplicated,
		/// so changes through either one show in both.
		/// </summary>
		public override void CopyTo(TableEntry e)
		{
			base.CopyTo(e);
			// Copy everything down to the new instance
      ((CPanel)e)._panel = _panel;
      ((CPanel)e)._panelLEDs = _panelLEDs;
			((CPanel)e).pkCPanelLEDHash = pkCPanelLEDHash;
			((CPanel)e).nameCPanelLEDHash = nameCPanelLEDHash;
			((CPanel)e)._pkType = _pkType;
		}

		// Overridden from TableEntry
		// Used to get or set the primary key of the record	
		public override string PrimaryKey
		{
			// The primary key is always the panel device name, so both setters are ignored.
			get { return Name; }
			set {/*no-op*/}
		}

		// Property to get the primary key type
		public PrimaryKeyType PrimaryKeyType
		{
			get { return _pkType; }
		}

		// Overridden from TableEntry
		public override string Name
		{
			// This requires a non-null device; a panel created with null throws here.
			get { return _panel.Name; }
			set {/*no-op*/}
		}

		public SortableBindingList<CPanelLED> PanelLEDs 
		{
			get { return _panelLEDs; }
		}

		public RCPDevice ControlPanel 
		{
			get { return _panel; }
		}
	}
}
