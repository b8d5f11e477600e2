using System;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// Carries one backup query reply to TSISystem. A query that got no reply is reported with
    /// null event data instead.
    /// </summary>
    public class DiscoveredTSIEventArgs : EventArgs
    {
        private UDPProtocol.TSIDiscoveryInfo _info;

        public DiscoveredTSIEventArgs(UDPProtocol.TSIDiscoveryInfo info)
        {
            _info = info;
        }

        public UDPProtocol.TSIDiscoveryInfo TSIDiscoveryInfo
        {
            get { return _info; }
        }
    }
}
