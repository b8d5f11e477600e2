using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// Sends the backup query (UDPProtocol) to one TSI over a TCP connection on Config.UDPPort
    /// and raises TCPReceived with the reply, or with null event data when the unit cannot be
    /// reached or does not answer within Config.ConnectTimeout ms.
    /// </summary>
    public class TSIDiscoveryTCP
    {
        private readonly string _ipAddress;
        private readonly object _lock = new object();
        private EventHandler<DiscoveredTSIEventArgs> _tcpReceived;
        private bool _resultPending;
        private DiscoveredTSIEventArgs _result;

        public TSIDiscoveryTCP(string ipAddress)
        {
            _ipAddress = ipAddress;
        }

        /// <summary>
        /// TSISystem subscribes after StartQuery, so a result that arrives before anyone listens
        /// is kept and handed to the first subscriber.
        /// </summary>
        public event EventHandler<DiscoveredTSIEventArgs> TCPReceived
        {
            add
            {
                bool deliver;
                lock (_lock)
                {
                    _tcpReceived += value;
                    deliver = _resultPending;
                    _resultPending = false;
                }
                if (deliver && value != null)
                {
                    value(this, _result);
                }
            }
            remove
            {
                lock (_lock)
                {
                    _tcpReceived -= value;
                }
            }
        }

        /// <summary>
        /// With wait set, the query runs on the calling thread; otherwise on a task.
        /// </summary>
        public void StartQuery(bool wait)
        {
            if (wait)
            {
                RunQuery();
            }
            else
            {
                Task.Run(() => RunQuery());
            }
        }

        private void RunQuery()
        {
            UDPProtocol.TSIDiscoveryInfo info = null;
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    if (client.ConnectAsync(_ipAddress, Config.UDPPort).Wait(Config.ConnectTimeout))
                    {
                        NetworkStream stream = client.GetStream();
                        stream.ReadTimeout = Config.ConnectTimeout;
                        byte[] query = UDPProtocol.BuildBackupQuery();
                        stream.Write(query, 0, query.Length);

                        byte[] reply = new byte[8192];
                        int length = 0;
                        int read;
                        // The reply ends with ETX or when the unit closes the connection.
                        while (length < reply.Length && (read = stream.Read(reply, length, reply.Length - length)) > 0)
                        {
                            length += read;
                            if (reply[length - 1] == 0x03)
                            {
                                break;
                            }
                        }
                        if (length > 0)
                        {
                            info = UDPProtocol.ParseReply(reply, length, _ipAddress + ":" + Config.UDPPort);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.LogError("TCP backup query to " + _ipAddress + " failed: " + ex.Message);
            }

            DiscoveredTSIEventArgs result = info == null ? null : new DiscoveredTSIEventArgs(info);
            EventHandler<DiscoveredTSIEventArgs> handler;
            lock (_lock)
            {
                handler = _tcpReceived;
                if (handler == null)
                {
                    _result = result;
                    _resultPending = true;
                }
            }
            if (handler != null)
            {
                handler(this, result);
            }
        }
    }
}
