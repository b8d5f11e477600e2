namespace TallyConsoleApplication
{
    /// <summary>
    /// A GPI output of a GPI output unit. It can also be mirrored to the virtual GPI receiver of
    /// its TSI unit (ReferencedVirtualGPIOutput).
    /// </summary>
    public class GPIOutput : StatusIndicatorOutputs
    {
        private GPIOutputUnit _gpiOutputUnit;
        private string _tallyArea;
        private bool _sendVirtualOutput;
        private GPIOutput _referencedVirtualGPIOutput;

        public GPIOutput(GPIOutputUnit unit) : base()
        {
            monitorControl = new MonitorControl(Tables.GetGPIControlExpressionFromFilteredTable);
            originalStyleControl = monitorControl;
            _gpiOutputUnit = unit;
        }

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            GPIOutput o = (GPIOutput)e;
            o._gpiOutputUnit = _gpiOutputUnit;
            o._tallyArea = _tallyArea;
            o._sendVirtualOutput = _sendVirtualOutput;
            o._referencedVirtualGPIOutput = _referencedVirtualGPIOutput;
        }

        public GPIOutputUnit GPIOutputUnit
        {
            get { return _gpiOutputUnit; }
        }

        /// <summary>
        /// Name of the tally area bound to the style's %TA parameter.
        /// </summary>
        public string TallyArea
        {
            get { return _tallyArea; }
            set
            {
                _tallyArea = value;
                ApplyTallyAreaParameter(monitorControl.GetExpressionLevelParameters(), value);
            }
        }

        /// <summary>
        /// Also send this output to the virtual GPI receiver of the same TSI unit.
        /// </summary>
        public bool SendVirtualOutput
        {
            get { return _sendVirtualOutput; }
            set { _sendVirtualOutput = value; }
        }

        /// <summary>
        /// The mirror of this output on the virtual GPI receiver, once it has been sent.
        /// </summary>
        public GPIOutput ReferencedVirtualGPIOutput
        {
            get { return _referencedVirtualGPIOutput; }
            set { _referencedVirtualGPIOutput = value; }
        }

        /// <summary>
        /// Binds %THIS, and %TA to the output's tally area.
        /// </summary>
        public override void ApplyPredefinedObjectParameters(MonitorControl mc)
        {
            base.ApplyPredefinedObjectParameters(mc);
            if (!string.IsNullOrEmpty(_tallyArea))
            {
                ApplyTallyAreaParameter(mc.GetExpressionLevelParameters(), _tallyArea);
            }
        }

        public override void RestoreStyleParameters()
        {
            ControlExpression exp = Tables.GetGPIControlExpressionFromFilteredTable(originalStyleControl.ControlStyleName);
            if (exp != null)
            {
                monitorControl.AssignStyleNameAndParameters(exp.Name, originalStyleControl.GetExpressionLevelParameters().GetParameterList(), originalStyleControl.GetExpressionLevelParameters().GetParameterHashTable());
            }
            else
            {
                monitorControl.ControlStyleName = null;
            }
            UpdateRawExpression();
            frmTallySystem.mainFormControl.UpdateTSIConfiguration(this);
        }
    }
}
