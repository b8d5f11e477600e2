using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Base of the status outputs that a TSI unit drives through a GPI interface: GPI outputs
    /// and control panel LEDs. An output has an address and size on its device, a control style
    /// (a status device control expression with its parameters) and the raw control text built
    /// from it, unless the user wrote the raw control by hand.
    /// </summary>
    public abstract class StatusIndicatorOutputs : TableEntry, ITableEntry
    {
        #region Fields

        protected MonitorControl monitorControl;
        protected MonitorControl originalStyleControl;

        private string _address;
        private string _size;
        private string _rawControl;
        private DescriptiveExpression _rawExpression = new DescriptiveExpression();
        private Color _displayColor = Color.Red;
        private LiveStatus _liveDisplay = new LiveStatus(false);

        #endregion

        #region Table entry

        /// <summary>
        /// Shares the control objects with the copy, as Destination does.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            StatusIndicatorOutputs o = (StatusIndicatorOutputs)e;
            o.monitorControl = monitorControl;
            o.originalStyleControl = originalStyleControl;
            o._address = _address;
            o._size = _size;
            o._rawControl = _rawControl;
            o._rawExpression = _rawExpression;
            o._displayColor = _displayColor;
            o._liveDisplay = _liveDisplay;
        }

        /// <summary>
        /// Zero-based output number on the device.
        /// </summary>
        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        /// <summary>
        /// Number of consecutive outputs used.
        /// </summary>
        public string Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Colour shown in the live view while the output is on.
        /// </summary>
        public Color DisplayColor
        {
            get { return _displayColor; }
            set { _displayColor = value; }
        }

        public LiveStatus LiveDisplay
        {
            get { return _liveDisplay; }
            set { _liveDisplay = value; }
        }

        public override string EntryInfo
        {
            get
            {
                return base.EntryInfo + "\r\n" + string.Format("Address: {0}\r\nSize: {1}\r\nStyle: {2}\r\nRaw Control: {3}\r\nRaw Expression: {4}",
                    Address, Size, ControlStyleName, UserDefinedRawControl, RawExpression);
            }
        }

        #endregion

        #region Control style

        public virtual string ControlStyleName
        {
            get { return monitorControl.ControlStyleName; }
            set
            {
                if (monitorControl.ControlStyleName != value)
                {
                    monitorControl.ControlStyleName = value;
                }
                ApplyPredefinedObjectParameters(monitorControl);
                monitorControl.PropagateExpressionParameters();
            }
        }

        /// <summary>
        /// Binds %THIS to this output, updating the parameter in place if it exists.
        /// </summary>
        public virtual void ApplyPredefinedObjectParameters(MonitorControl mc)
        {
            DescriptiveExpression de = mc.GetExpressionLevelParameters();
            if (de.GetParameterHashTable().ContainsKey("%THIS"))
            {
                InputParameter ip = (InputParameter)de.GetParameterHashTable()["%THIS"];
                ip.objectReference = this;
                ip.objectType = GetType().Name;
            }
            else
            {
                de.ReassignParameter("%THIS", new InputParameter(this, GetType().Name), true);
            }
        }

        /// <summary>
        /// Links the output to the panel objects it belongs to; plain outputs have none.
        /// </summary>
        public virtual void ApplyPanelAndButtonObjectParameters()
        {
        }

        public void AssignStyleNameAndParameters(string styleName, List<ParameterStructure> parameters, Hashtable parameterObjects)
        {
            monitorControl.AssignStyleNameAndParameters(styleName, parameters, parameterObjects);
        }

        /// <summary>
        /// Keeps a copy of the current style and parameters for RestoreStyleParameters.
        /// </summary>
        public void BackupStyleParameters()
        {
            originalStyleControl = monitorControl.Clone();
        }

        /// <summary>
        /// Goes back to the backed-up style if it is still defined, else clears the style.
        /// </summary>
        public abstract void RestoreStyleParameters();

        /// <summary>
        /// Binds %TA to the tally area of that name (legacy areas first, then multi-CR areas), or
        /// removes it when the name is empty. An unknown name leaves the parameter as it is.
        /// </summary>
        internal static void ApplyTallyAreaParameter(DescriptiveExpression de, string tallyAreaName)
        {
            if (string.IsNullOrEmpty(tallyAreaName))
            {
                if (de.GetParameterHashTable().ContainsKey("%TA"))
                {
                    de.RemoveParameter("%TA");
                }
                return;
            }
            TallyArea area = Tables.GetLegacyTallyArea(tallyAreaName);
            if (area == null)
            {
                area = Tables.GetMultiCRTallyArea(tallyAreaName);
            }
            if (area != null)
            {
                de.ReassignParameter("%TA", new InputParameter(area, NodeName.TALLY_AREA_NODE), true);
            }
        }

        public MonitorControl GetMonitorControl()
        {
            return monitorControl;
        }

        public ControlExpression GetControlExpression()
        {
            return monitorControl.GetControlExpressionObject();
        }

        public DescriptiveExpression GetExpressionLevelParameters()
        {
            return monitorControl.GetExpressionLevelParameters();
        }

        public DescriptiveExpression GetSecondaryDescriptionLevelParameters()
        {
            return monitorControl.GetSecondaryDescriptionLevelParameters();
        }

        /// <summary>
        /// Short text describing the output, shown on the panel button it drives.
        /// </summary>
        public string SecondaryControlDescription
        {
            get { return monitorControl.GetSecondaryDescriptionLevelParameters().GetDescription(); }
        }

        #endregion

        #region Raw control

        /// <summary>
        /// Raw control text written by the user; when set, it is sent instead of the style.
        /// </summary>
        public string UserDefinedRawControl
        {
            get { return _rawControl; }
            set
            {
                _rawExpression.SetExpression(value);
                _rawControl = value;
                UpdateRawExpression();
            }
        }

        /// <summary>
        /// Rebuilds the raw expression from the style, unless a user raw control is set.
        /// </summary>
        public void UpdateRawExpression()
        {
            if (string.IsNullOrEmpty(UserDefinedRawControl))
            {
                monitorControl.BuildRawExpression(_rawExpression);
            }
        }

        /// <summary>
        /// The control text sent to the unit.
        /// </summary>
        public string RawExpression
        {
            get { return _rawExpression.GetDescription(); }
        }

        #endregion
    }
}
