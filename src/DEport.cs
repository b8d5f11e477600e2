namespace TallyConsoleApplication
{
    /// <summary>
    /// Evaluator view of a port device: its name, the TSI it is on and its connector.
    /// </summary>
    public class DEport : DEobject
    {
        PortDevice _port;

        public DEport(PortDevice port)
        {
            _port = port;
        }

        public override string Name
        {
            get { return _port != null ? _port.Name : null; }
        }

        public override string TSIName
        {
            get { return _port != null ? _port.TSIName : null; }
        }

        public override string TSIID
        {
            get { return (_port != null && _port.TSISystem != null) ? _port.TSISystem.InterfaceID : null; }
        }

        /// <summary>
        /// The primary COM port the device is wired to.
        /// </summary>
        public override string Connector
        {
            get { return _port != null ? _port.PrimaryCOMPort : null; }
        }

        public override string DefaultEvaluation
        {
            get { return Name; }
        }
    }
}
