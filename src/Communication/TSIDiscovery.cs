using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// Sends the backup query (UDPProtocol) to one TSI as a UDP datagram on Config.UDPPort and
    /// raises DiscoveredTSI with the reply. The query runs on a task; Stop closes the socket and
    /// hands back that task.
    /// </summary>
    public class TSIDiscovery
    {
        private UdpClient _client;
        private Task _task;
        private readonly object _lock = new object();

        public event EventHandler<DiscoveredTSIEventArgs> DiscoveredTSI;

        public bool IsRunning()
        {
            lock (_lock)
            {
                return _task != null && !_task.IsCompleted;
            }
        }

        /// <summary>
        /// One query to the unit at address (its four octets). The reply, or null event data
        /// after Config.ConnectTimeout ms without one when reportTimeout is set, goes to
        /// DiscoveredTSI. A query cut short by Stop reports nothing.
        /// </summary>
        public void StartSingleQuery(byte[] address, bool reportTimeout)
        {
            Stop();
            lock (_lock)
            {
                UdpClient client = new UdpClient(0);
                client.Client.ReceiveTimeout = Config.ConnectTimeout;
                _client = client;
                System.Net.IPAddress ip = new System.Net.IPAddress(address);
                _task = Task.Run(() => RunQuery(client, ip, reportTimeout));
            }
        }

        public Task Stop()
        {
            lock (_lock)
            {
                if (_client != null)
                {
                    _client.Close();
                    _client = null;
                }
                return _task;
            }
        }

        private void RunQuery(UdpClient client, System.Net.IPAddress ip, bool reportTimeout)
        {
            UDPProtocol.TSIDiscoveryInfo info = null;
            try
            {
                byte[] query = UDPProtocol.BuildBackupQuery();
                client.Send(query, query.Length, new IPEndPoint(ip, Config.UDPPort));
                IPEndPoint from = new IPEndPoint(System.Net.IPAddress.Any, 0);
                byte[] reply = client.Receive(ref from);
                info = UDPProtocol.ParseReply(reply, reply.Length, from.ToString());
            }
            catch (Exception ex)
            {
                Trace.LogError("UDP backup query to " + ip + " ended: " + ex.Message);
            }
            lock (_lock)
            {
                // A query closed by Stop, or replaced by a newer one, reports nothing.
                if (_client != client)
                {
                    return;
                }
                _client = null;
            }
            client.Close();
            if (info != null || reportTimeout)
            {
                EventHandler<DiscoveredTSIEventArgs> handler = DiscoveredTSI;
                if (handler != null)
                {
                    handler(this, info == null ? null : new DiscoveredTSIEventArgs(info));
                }
            }
        }
    }
}
