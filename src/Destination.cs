/*
 * A destination table entry. It ties a device output spec (device, level and IO) to a monitor
 * control, which holds the control style, its expression and parameters. It also keeps a raw
 * control expression for the output. When the user has typed no raw control, the raw expression is
 * rebuilt from the control style's expression and parameters. Otherwise the typed text wins. The
 * style settings can be snapshotted and later restored. Restoring rebuilds the raw expression and
 * pushes the destination to the main form's configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using Uts.Controls;
using System.Windows.Forms;
using System.Diagnostics;

namespace TallyConsoleApplication
{
    using GenericIPMethods;
    using XMLMethods;

    /// <summary>
    /// Destination
    /// </summary>
    public class Destination : TableEntry, ITableEntry, IPortDevice, IMonitorControl, IRawExpression
    {
        #region Fields (13) 

        /// <summary>
        /// This is the plain text of the user-typed raw control. While it is non-empty,
        /// UpdateRawExpression leaves _rawExpression alone.
        /// </summary>
        private string _rawControl;
        /// <summary>
        /// Holds the style snapshot used by RestoreStyleParameters. Until BackupStyleParameters
        /// runs, it is the live monitorControl itself.
        /// </summary>
        private MonitorControl originalStyleControl;

        private IOSpec _deviceOutput = new IOSpec();
        /// <summary>
        /// The monitor control is given the same output-table lookup that RestoreStyleParameters
        /// later uses to find a style by name.
        /// </summary>
        private MonitorControl monitorControl = new MonitorControl(Tables.GetOutputControlExpressionFromFilteredTable);
        /// <summary>
        /// This holds the formatted form of the raw control. Its Text property supplies the plain
        /// text.
        /// </summary>
        private RichEdit50 userRawControlRTF = new RichEdit50();
        private DescriptiveExpression _rawExpression;

        private System.Guid _uniqueID;
        private PrimaryKeyType _pkType;
        
        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Destination constructor
        /// </summary>
        public Destination()
        {
            originalStyleControl = monitorControl;
            _rawExpression = new DescriptiveExpression();
            userRawControlRTF.Font = new Font("Tahoma", 9);  // doesn't affect default, is saved to config file 
                                                             // can also only be one line - this was needed to make it more flexible
            userRawControlRTF.Multiline = false;
            // Each new destination gets a fresh GUID, which UniqueID returns as its key.
            _uniqueID = System.Guid.NewGuid();
            _pkType = PrimaryKeyType.UNIQUE_ID;
        }
        
        #endregion Constructors 

        #region Methods (14) 

        /// <summary>
        /// Only references are copied, so the target then shares the source's IOSpec,
        /// MonitorControl, RichEdit50 and DescriptiveExpression objects and also its UniqueID.
        /// Mutating one, for example through DeviceOutput, changes the other.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ((Destination)e)._deviceOutput = _deviceOutput;
            ((Destination)e)._rawControl = _rawControl;
            ((Destination)e)._rawExpression = _rawExpression;
            ((Destination)e).monitorControl = monitorControl;
            ((Destination)e).originalStyleControl = originalStyleControl;
            ((Destination)e).userRawControlRTF = userRawControlRTF;
            ((Destination)e)._uniqueID = _uniqueID;
            ((Destination)e)._pkType = _pkType;
        }


        // ===================================================================
        // General Methods
        // ===================================================================

        public string GetFallbackName()
        {
            // The fallback is just Name, so it can be null.
            return this.Name;
        }
        public override string UniqueID
        {
            get
            {
                return (_uniqueID.ToString());
            }
        }

        public PrimaryKeyType PrimaryKeyType
        {
            get
            {
                return _pkType;
            }
        }

        /// <summary>
        /// This sets the expression on the live monitor control only. The raw expression is not
        /// rebuilt here.
        /// </summary>
        public void SetControlExpression(ControlExpression ce)
        {
            monitorControl.SetControlExpression(ce);
        }

        // defines raw control from memory
        // gets raw control from textbox and evaluates it
        public string UserDefinedRawControl
        {
            get
            {
                return _rawControl;
            }
            // The expression and text are set first, so the final UpdateRawExpression does nothing
            // when value is non-empty. When value is empty, it rebuilds the expression from the
            // control.
            set
            {
                _rawExpression.SetExpression(value); // same as what is put in text box
                _rawControl = value;
                userRawControlRTF.Text = value; // assume no formatting since this is memory assignment
                UpdateRawExpression();
            }
        }

        public string RTFUserDefinedRawControl
        {
            get
            {
                return userRawControlRTF.Rtf;
            }
            // The RTF is loaded first, and its plain Text then drives both the expression and
            // _rawControl.
            set
            {
                userRawControlRTF.Rtf = value; // assume  formatting in source and not plaintext
                _rawExpression.SetExpression(userRawControlRTF.Text); // same as what is put in text box
                _rawControl = userRawControlRTF.Text;
                UpdateRawExpression();
            }
        }

        public string DeviceOutput
        {
            get
            {
                return _deviceOutput.ToString();
            }
            set
            {
                // The string is parsed into device, level and IO by the existing IOSpec object,
                // which is changed in place.
                _deviceOutput.SetIOSpec(value);
            }
        }

       // used to set the _deviceOutput in a filtered way if there are levels
        public string AvailableDeviceName
        {
            get
            {
                // For example, device "RTR1" with level "2" gives "RTR1 Level 2", and with no
                // level just "RTR1". No device gives "".
                string device = _deviceOutput.ResourceDevice;
                string level = _deviceOutput.Level;
                if (!string.IsNullOrEmpty(device))
                {
                    if (!String.IsNullOrEmpty(level))
                        return device+" Level "+level;
                    else
                        return device;
                }
                return "";
            }
            set
            {
                if (value != null)
                {
                    // The text is split at " Level ", which is 7 characters long. "RTR1 Level 2"
                    // gives device "RTR1" and level "2". Because the test is levelIdx > 0, text
                    // that starts with " Level " is taken whole as the device name.
                    int levelIdx = value.IndexOf(" Level ");
                    string device = value;
                    string level = "";
                    if (levelIdx > 0)
                    {
                        device = value.Substring(0, levelIdx);
                        level = value.Substring(levelIdx + 7);
                    }
                    else
                    {
                        device = value;
                    }
                    // The current IO is kept, so changing the device does not lose the selected
                    // output.
                    _deviceOutput.SetIOSpec(device, _deviceOutput.IO, level);
                }
                else
                {
                    // A null device clears the whole spec, including the IO.
                    _deviceOutput.SetIOSpec("");
                }
                
                Trace.TraceEvent("Destination device output set to " + _deviceOutput);
             }
        }

        public string AvailableDeviceIO
        {
            get
            {
                return _deviceOutput.IO;
            }
            set
            {
                // This changes only the IO part of the spec, in place.
                _deviceOutput.IO = value;
                Trace.TraceEvent("Destination device output set to " + _deviceOutput);
            }
        }

        public PortDevice Port { 
            get 
            {
                // The port comes from the switcher/router table entry for the device. It is null
                // when no device is set or the device isn't in the table, and the setter ignores
                // any value.
                if (_deviceOutput != null && !String.IsNullOrEmpty(_deviceOutput.ResourceDevice))
                {
                    TopologyObject deviceEntry = Tables.GetSwitcherRouterEntry(_deviceOutput.ResourceDevice);
                    if (deviceEntry != null)
                    {
                        return deviceEntry.Port;
                    }
                }
                return null;
            }
            set
            {
                // user cannot set this.
            }
        }


        public string ControlStyleName
        {
            get
            {
                return monitorControl.ControlStyleName;
            }
            set
            {
                // The name is assigned only when it changes. The %THIS binding and parameter
                // propagation run on every set, even with the same name.
                if (monitorControl.ControlStyleName != value)
                {
                    monitorControl.ControlStyleName = value;
                }
                ApplyPredefinedObjectParameters(monitorControl);
                monitorControl.PropagateExpressionParameters();
            }
        }

        public string ControlDescription
        {
            get
            {
                return monitorControl.ControlDescription;
            }
            set
            {
                monitorControl.ControlDescription = value;
            }
        }

        public string ControlExpression
        {
            set
            {
                // This property is write-only. It replaces the expression text on the control's
                // expression object and then has the control refresh from it.
                monitorControl.GetControlExpressionObject().Expression = value;
                monitorControl.UpdateExpressionObject();
            }
        }

        public MonitorControl GetMonitorControl() // used for copy and replace
        {
            return monitorControl;
        }

        public ControlExpression GetControlExpression()
        {
            return monitorControl.GetControlExpressionObject();
        }

        public DescriptiveExpression GetSecondaryDescriptionLevelParameters()
        {
            return monitorControl.GetSecondaryDescriptionLevelParameters();
        }

        public DescriptiveExpression GetDescriptionLevelParameters()
        {
            return monitorControl.GetDescriptionLevelParameters();
        }

        public DescriptiveExpression GetExpressionLevelParameters()
        {
            return monitorControl.GetExpressionLevelParameters();
        }
        public DescriptiveExpression GetTallyMapInputLabelParameters()
        {
            return monitorControl.GetTallyMapInputLabelParameters();
        }

        
        public void UpdateRawExpression() // rebuild the rawExpression if control element is changed
                                          // BUT leave alone if userRawExpression has been written 
        {
            // A non-empty user raw control takes priority, so nothing is rebuilt while one exists.
            if (string.IsNullOrEmpty(UserDefinedRawControl))
            {
                if (monitorControl.GetControlExpressionObject() != null)
                {
                    _rawExpression.SetExpression(monitorControl.GetControlExpressionObject().Expression);
                    // Each expression-level parameter is rebound to its associated input parameter
                    // before the table is set.
                    foreach (ParameterStructure ps in monitorControl.GetExpressionLevelParameters().GetParameterList())
                    {
                        _rawExpression.ReassignParameter(ps.ParameterName, ps.GetAssociatedInputParameter(), false);
                    }
                    // A shallow copy of the table is used, so adding or removing entries in the
                    // control's table later doesn't change the raw expression's entries.
                    Hashtable ht = (Hashtable)monitorControl.GetExpressionLevelParameters().GetParameterHashTable().Clone();
                    _rawExpression.SetParameterHashTable(ht);
                }
                else // control expression is null (user might have deleted control or just recently deleted raw expression)
                {
                    // A null expression clears the raw expression, for example after the control
                    // style is removed.
                    _rawExpression.SetExpression(null);    
                }
            }
        }

        public string RawExpression
        {
            get
            {
                return _rawExpression.GetDescription();
            }
        }
        
        // This is for DataGridView
        public Destination This
        {
            get
            {
                return this;
            }
        }


        // for subscribe thread main
        public string LongNameForTallyArea
        {
            get
            { 
                string retString;

                retString = Name;

                // For example, "Cam 1 (OUT3 on RTR1 Level 2)". A null Name joins as empty text,
                // giving " (OUT3 on RTR1)".
                retString = retString + " ("+ _deviceOutput.IO + " on "+ _deviceOutput.ResourceDevice;
                if (!String.IsNullOrEmpty(_deviceOutput.Level))
                {
                    retString = retString + " Level " + _deviceOutput.Level;
                }
                retString = retString + ")";
                    
                return retString;
            }
        }

        public override string ToString()
        {
            if (Name != null)
                return Name;
            else
                return "";
        }

        public void ApplyPredefinedObjectParameters(MonitorControl mc)
        {
            // This makes sure the %THIS parameter refers to this destination. An existing entry is
            // changed in place, and otherwise a new one is added.
            DescriptiveExpression de = mc.GetExpressionLevelParameters();
            if (de.GetParameterHashTable().ContainsKey("%THIS"))
            {
                InputParameter ip = (InputParameter)de.GetParameterHashTable()["%THIS"];
                ip.objectReference = this;
                ip.objectType = "Destination";
            }
            else
            {
                de.ReassignParameter("%THIS", new InputParameter(this, "Destination"), true);
            }
        }
        #region backup/restore styles

        public void BackupStyleParameters()
        {
            // Takes a copy, so later edits to monitorControl don't change the snapshot.
            originalStyleControl = monitorControl.Clone();
        }
        public void RestoreStyleParameters()
        {
            // The saved style is looked up by name again. If it no longer exists, the style name
            // is cleared rather than restored.
            ControlExpression ce = Tables.GetOutputControlExpressionFromFilteredTable(originalStyleControl.ControlStyleName);
            if (ce != null)
            {
                monitorControl.AssignStyleNameAndParameters(ce.Name, originalStyleControl.GetExpressionLevelParameters().GetParameterList(),
                    originalStyleControl.GetExpressionLevelParameters().GetParameterHashTable());
            }
            else
            {
                monitorControl.ControlStyleName = null;
            }
            // The raw expression is rebuilt after the style changes, and only then is the
            // destination pushed to the main form's configuration.
            UpdateRawExpression();
            frmTallySystem.mainFormControl.UpdateTSIConfiguration(this);
        }
        public MonitorControl GetOriginalStyleControl()
        {
            return originalStyleControl;
        }
        public void ResetOriginalStyleControl()
        {
            // This points the snapshot back at the live control, so a later restore reapplies the
            // current settings.
            originalStyleControl = monitorControl;
        }


        #endregion

        #endregion Methods 

        #region Properties (1)

        public override string EntryInfo
        {
            get
            {
                // The base entry info is followed by one labelled line per field, each ending in
                // "\r\n".
                return base.EntryInfo + "\r\n" + string.Format("Device: {0}\r\nDevice Output: {1}\r\nStyle: {2}\r\nDescription: {3}\r\nRaw Control: {4}\r\nRaw Expression: {5}\r\n",
                    AvailableDeviceName, AvailableDeviceIO, ControlStyleName, ControlDescription, UserDefinedRawControl, RawExpression);
            }
        }
        #endregion Properties 

       
    }
}
