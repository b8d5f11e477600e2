namespace TallyConsoleApplication
{
    /// <summary>
    /// Evaluator view of an RCP panel on a layout (bound to %PN): the RCP device's name, the
    /// panel ID and the device's port.
    /// </summary>
    public class DErcppanel : DEobject
    {
        RCPPanelObject _panel;

        public DErcppanel(RCPPanelObject panel)
        {
            _panel = panel;
        }

        private RCPDevice Device
        {
            get { return _panel != null ? _panel.GetRCPPanel() : null; }
        }

        public override string Name
        {
            get { return Device != null ? Device.Name : null; }
        }

        public override string ID
        {
            get { return _panel != null ? _panel.PanelID.ToString() : null; }
        }

        public override DEobject Port
        {
            get { return (Device != null && Device.Port != null) ? new DEport(Device.Port) : null; }
        }

        public override string TSIName
        {
            get { return (Device != null && Device.Port != null) ? Device.Port.TSIName : null; }
        }

        public override string DefaultEvaluation
        {
            get { return Name; }
        }
    }
}
