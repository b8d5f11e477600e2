/*
 * Ties an LED output entry to a button on a remote control panel layout, through the named
 * parameters of its expression. ApplyPanelAndButtonObjectParameters finds or creates the panel
 * widget for the owning CPanel's device and stores it as %PN. It then picks the button overlay
 * whose index equals the numeric Address and stores its button as %BT. ControlStyleName and
 * RestoreStyleParameters keep the style in step with that %BT button and with the style saved in
 * originalStyleControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Text.RegularExpressions;

namespace TallyConsoleApplication
{
	public class CPanelLED : StatusIndicatorOutputs
	{
		private CPanel _controlPanel;

    public CPanelLED() : base()
		{
      // The control resolves style names through the filtered LED expression table, and
      // originalStyleControl starts out as this same control.
      monitorControl = new MonitorControl(Tables.GetLEDControlExpressionFromFilteredTable);
      originalStyleControl = monitorControl;
		}

		public CPanelLED(CPanel rcp) : base() 
		{
      monitorControl = new MonitorControl(Tables.GetLEDControlExpressionFromFilteredTable);
      originalStyleControl = monitorControl;
      _controlPanel = rcp;
		}

    public CPanel ControlPanel
    {
      get { return _controlPanel; }
      set { _controlPanel = value; }
    }

    public override void ApplyPredefinedObjectParameters(MonitorControl mc)
    {
      base.ApplyPredefinedObjectParameters(mc);
    }

    public override void ApplyPanelAndButtonObjectParameters()
    {
      DescriptiveExpression exp = monitorControl.GetExpressionLevelParameters();
      RCPLayout foundLayout = null;
      RCPPanelObject panel = null;
      // %PN is resolved only once; after that the stored panel reference is reused as is.
      if (exp.GetParameterHashTable().ContainsKey("%PN") == false) {
        RCPDevice panelDevice = this._controlPanel.ControlPanel;
        // The first layout that holds a panel object for this device wins; if none does, panel
        // ends the loop as null.
        foreach (RCPLayout layout in Tables.RCPLayoutList) {
          panel = layout.GetRCPPanelObject(panelDevice);
          if (panel != null) {
            foundLayout = layout;
            break;
          }
        }
        // With no layout holding the device, a layout named after the control panel is reused or,
        // if absent, created and registered.
        if (foundLayout == null) {
          foundLayout = Tables.GetRCPLayout(this._controlPanel.Name);
          if (foundLayout == null) {
            foundLayout = new RCPLayout();
            foundLayout.Name = this._controlPanel.Name;
            Tables.Add(Tables.RCPLayoutList, foundLayout);
          }
        }
        // The new widget is 3×3 grid cells; the free grid spot is turned into pixels at 15 per
        // cell, so spot (2, 4) lands at Left 30, Top 60.
        if (panel == null) {
          // New RCP Panel widget will be created at top-left open spot
          CameraDelegationPanel newPanel = new CameraDelegationPanel(frmTallySystem.mainFormControl.rcpLayoutControl, foundLayout, this._controlPanel.ControlPanel, RCPLayout.GetLargestPanelID() + 1, 3, 3);
          Point p = foundLayout.Layout.FindFreeVerticalSpot(newPanel);
          newPanel.Left = p.X * 15;
          newPanel.Top = p.Y * 15;
          foundLayout.Layout.AddLayoutObject(newPanel, null);
          panel = newPanel;
          frmTallySystem.mainFormControl.UpdateTreeListRCPLayouts();
        }

        exp.ReassignParameter("%PN", new InputParameter(panel, "RCPPanel"), true);
      }
      else {
        panel = (RCPPanelObject)((InputParameter)exp.GetParameterHashTable()["%PN"]).objectReference;
      }

      // Address "2" selects overlay index 2, the third button; an out-of-range index or an empty
      // overlay leaves button null and %BT is removed.
      if (Utils.IsNumeric(this.Address)) {
        int index = Convert.ToInt32(this.Address);
        
        RCPButton button = null;
        if (index >= 0 && index < panel.GetButtonOverlays().Length) {
          RCPButtonOverlay overlay = panel.GetButtonOverlays()[index];
          if (overlay.RCPButton == null) {
            button = null;
          }
          else {
            button = overlay.RCPButton;
          }
        }
        if (button != null) {
          // make sure that the led is the backreference
          button.LEDOutputEntry = this;
          if (exp.GetParameterHashTable().ContainsKey("%BT") == false) {
            exp.ReassignParameter("%BT", new InputParameter(button, "RCPButton"), true);
          }
          else {
            ((InputParameter)exp.GetParameterHashTable()["%BT"]).objectReference = button;
          }
        }
        else {
          exp.RemoveParameter("%BT");
        }
      }
      else {
        exp.RemoveParameter("%BT");
      }
    }

    public override string ControlStyleName
    {
      // Style
      // Returns the name of the style or null if style
      // wasn't chosen from the available styles.
      get { return base.ControlStyleName; }
      set
      {
        // When the chosen style equals the button's group style, the local style is cleared so the
        // group style applies; otherwise it is stored as the button's local style.
        base.ControlStyleName = value;
        DescriptiveExpression exp = monitorControl.GetExpressionLevelParameters();
        if (exp.GetParameterHashTable().ContainsKey("%BT")) {
          RCPButton button = (RCPButton)((InputParameter)exp.GetParameterHashTable()["%BT"]).objectReference;
          if (button != null) {
            if (button.Group != null) {
              if (button.Group.StyleName == value) {
                button.RCPButtonStyleName = null;
              }
              else {
                button.RCPButtonStyleName = value;
              }
            }
            else {
              button.RCPButtonStyleName = value;
            }
          }
        }
      }
    }
    

    // Overridden
    public override void RestoreStyleParameters()
    {
      // The saved style is looked up again by name; if it no longer exists in the table, the style
      // is cleared instead of restored.
      ControlExpression exp = Tables.GetLEDControlExpressionFromFilteredTable(originalStyleControl.ControlStyleName);
      if (exp != null) {
        monitorControl.AssignStyleNameAndParameters(exp.Name, originalStyleControl.GetExpressionLevelParameters().GetParameterList(), originalStyleControl.GetExpressionLevelParameters().GetParameterHashTable());
      }
      else {
        monitorControl.ControlStyleName = null;
      }
      // The raw expression is rebuilt after the style change, before the configuration view is
      // refreshed.
      UpdateRawExpression();
      frmTallySystem.mainFormControl.UpdateTSIConfiguration(this);
    }
  }
}
