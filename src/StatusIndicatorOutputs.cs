// SHELL: to be filled
namespace TallyConsoleApplication
{
    public abstract class StatusIndicatorOutputs : TableEntry
    {
        protected MonitorControl monitorControl;
        protected MonitorControl originalStyleControl;

        public virtual void ApplyPredefinedObjectParameters(MonitorControl mc) { }
        public virtual void ApplyPanelAndButtonObjectParameters() { }
        public virtual string ControlStyleName { get; set; }
        public virtual void RestoreStyleParameters() { }
    }
}
