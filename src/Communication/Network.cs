using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Timers;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace TallyConsoleApplication.Communication
{
    public delegate void ConnectEventHandler(object sender, EventArgs e);
    public delegate void NetworkConnectEventHandler(object sender, NetworkEventArgs e);
    public delegate void ReceiveDataEventHandler(object sender, ReceiveEventArgs e);

    /// <summary>
    /// Owns one TCP connection to the server and the background receive thread that reads from it.
    /// </summary>
    public class Network
    {
        public delegate void KeepAliveMessageDelegate();

        #region variables
        public event ConnectEventHandler OnConnectFailed;
        public event NetworkConnectEventHandler OnConnect;
        public event NetworkConnectEventHandler OnDisconnect;
        public event NetworkConnectEventHandler OnSignedIn;
        public event ReceiveDataEventHandler OnReceive;

        public string Name;
        private string _connectHostIP; // The IP address of the connection host.
        private int _connectHostPort; // The port of the connection host.
        private TcpClient _pNetwork; // The network connection class used to maintain the connection to the host.
        private NetworkStream _pStream; // The network connection for sending data.
        private KeepAliveMessageDelegate myKeepAliveDelegate;
        private IAsyncResult _asyncResult; public int sessionID;
        public bool loggedIn;
        public bool stopSend; private volatile bool _connecting;
        private volatile bool _connectingProcess;
        private Thread t_DataReceive;
        /// <summary>
        /// Guards only the comparison and update of _lastConnectState; events are raised after the
        /// lock is released.
        /// </summary>
        private object _triggerNetworkEventLockObject = new object();
        private object _recvLockObject = new object();
        public bool recvQuitFlag;
        private System.Timers.Timer ConnectivityTimer;
        private System.Timers.Timer KeepAliveTimer;
        private ConnectState _lastConnectState = ConnectState.DISCONNECTED;
        private ManualResetEvent _zzregResetEvent = new ManualResetEvent(false);
        private ManualResetEvent _licenseWaitEvent = new ManualResetEvent(false);
        #endregion
        #region event handlers
        protected virtual void ConnectHandler(NetworkEventArgs e)
        {
            if (OnConnect != null) OnConnect(this, e);
        }

        protected virtual void ConnectFailedHandler(EventArgs e)
        {
            if (OnConnectFailed != null) OnConnectFailed(this, e);
        }

        protected virtual void DisconnectHandler(NetworkEventArgs e)
        {
            if (OnDisconnect != null) OnDisconnect(this, e);
        }

        protected virtual void SignedInHandler(NetworkEventArgs e)
        {
            if (OnSignedIn != null) OnSignedIn(this, e);
        }

        protected virtual void DataReceiveHandler(ReceiveEventArgs e)
        {
            if (OnReceive != null) OnReceive(this, e);
        }

        private struct ReceiveDataThreadParams
        {
            public Network _connection;
            public object _recvLock;
        }
        /// <summary>
        /// Holds bytes received after the last ETX, so a message split across reads is completed by
        /// the next read.
        /// </summary>
        private byte[] finalBuffer = new byte[0];
        private byte[] recvBuffer = new byte[4096];

        #region Network Housekeeping
        /// <summary>
        /// The receive thread starts here, before any connection exists; until Connect runs it only
        /// logs "not connected" on each pass.
        /// </summary>
        public Network()
        {
            recvQuitFlag = false;
            loggedIn = false;
            _connecting = false;

            ConnectivityTimer = new System.Timers.Timer();
            ConnectivityTimer.Elapsed += new ElapsedEventHandler(ConnectivityTimer_Elapsed);
            // Poll every 250 ms for state changes, because a dropped socket raises no event of its
            // own.
            ConnectivityTimer.Interval = 250.0d;

            KeepAliveTimer = new System.Timers.Timer();
            KeepAliveTimer.Elapsed += new ElapsedEventHandler(KeepAliveTimer_Elapsed);
            // A keep-alive goes out every 3 s while logged in; Send resets this interval, so
            // keep-alives only flow on an idle link.
            KeepAliveTimer.Interval = 3 * 1000;

            ReceiveDataThreadParams recvThreadParams = new ReceiveDataThreadParams();
            recvThreadParams._connection = this;
            recvThreadParams._recvLock = _recvLockObject;
            // One receive thread per instance; Stop joins it, so after Stop this instance cannot
            // receive again.
            t_DataReceive = new Thread(new ParameterizedThreadStart(CheckForReceiveData));
            t_DataReceive.Start(recvThreadParams);
        }

        private void KeepAliveTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (GetConnectState() == ConnectState.LOGGED_IN)
            {
                SendKeepAliveCommand();
            }
        }

        public void SetKeepAliveCommand(KeepAliveMessageDelegate k)
        {
            myKeepAliveDelegate = new KeepAliveMessageDelegate(k);
        }
        private void SendKeepAliveCommand()
        {
            if (myKeepAliveDelegate != null)
            {
                myKeepAliveDelegate();
            }
        }

        /// <summary>
        /// Blocks until the receive thread sees recvQuitFlag and exits its loop, unless called on
        /// that thread.
        /// </summary>
        public void Stop()
        {
            recvQuitFlag = true;
            if (t_DataReceive.IsAlive && Thread.CurrentThread != t_DataReceive) t_DataReceive.Join();

            ConnectivityTimer.Stop();
            KeepAliveTimer.Stop();
        }

        /// <summary>
        /// Converts the hex bytes that are ASCII-encoded to actual hex bytes.
        /// ASCII-encoded bytes use a backslash and two hex characters to represent
        /// an extended ASCII character (1 byte).
        /// </summary>
        /// <param name="buffer">The extended ASCII encoded buffer (can be any length)</param>
        /// <param name="bytesRead">The length of the buffer, considered "valid" data.  The
        /// rest of the buffer may have garbage.</param>
        /// <returns></returns>
        private static byte[] DecodeExtendedASCII(byte[] buffer, int bytesRead)
        {
            byte[] decodedAsciiBytes = new byte[0];

            int bufferPos = 0;
            string hexPair;
            int convertedinteger = 0;
            for (; bufferPos < bytesRead && bufferPos < buffer.Length; bufferPos++)
            {
                // 0x5c is a backslash: it and the next two characters collapse into one decoded
                // byte, e.g. "\1B" becomes the single byte 0x1B.
                if (buffer[bufferPos] == 0x5c)
                {
                    // Both hex digits sit in this same read, since the caller completes any escape
                    // split across reads.
                    hexPair = ((char)buffer[bufferPos + 1]).ToString() + ((char)buffer[bufferPos + 2]).ToString();

                    try
                    {
                        convertedinteger = Convert.ToInt32(hexPair, 16);
                        ArrayOps.ByteAppend(ref decodedAsciiBytes, (byte)convertedinteger);
                    }
                    catch
                    {
                        Trace.LogError("Invalid 2-digit hex characters (\\" + hexPair + ") in receiving buffer.  Ignoring...");
                    }

                    // The loop increment adds one more, so the three bytes of the escape are
                    // consumed in total.
                    bufferPos += 2; // This will point past the end of this hex byte
                }
                else
                {
                    ArrayOps.ByteAppend(ref decodedAsciiBytes, buffer[bufferPos]);
                }
            }

            return decodedAsciiBytes;
        }

        /// <summary>
        /// Returns how many bytes the last escape in the valid data still lacks, 0 if none.
        /// </summary>
        private static int EscapeBytesMissing(byte[] buffer, int bytesRead)
        {
            int pos = 0;
            while (pos < bytesRead) pos += (buffer[pos] == 0x5c) ? 3 : 1;
            return pos - bytesRead;
        }

        /// <summary>
        /// Spawned from a different thread, this method is looping continuously, 
        /// detecting any data received from the network and triggering network
        /// received events.  
        /// 
        /// This method also takes care of processing incoming extended hex-coded
        /// characters (such as \x1B means pass an ESC character through), as well
        /// as message "splicing", which is making sure that messages are broken
        /// into chunks by a pre-defined terminating character (such as 0x03 meaning
        /// the terminating character of a message).
        /// </summary>
        public static void CheckForReceiveData(object parameters)
        {
            // Counts passes of the polling loop; after Config.NetworkBurst passes the thread
            // sleeps that many milliseconds so it does not spin a core.
            int yieldcounter = 0;

            ReceiveDataThreadParams cte = (ReceiveDataThreadParams)parameters;
            Trace.LogError("CheckForReceiveData:" + cte._connection.Name + " (" + cte._connection.ConnectionPort + ")");
            while (!cte._connection.recvQuitFlag)
            {
                try
                {
                    // Shares the lock with IsConnected so its Poll never runs while this thread
                    // reads the stream.
                    lock (cte._recvLock)
                    {
                        // Receive Data from Network if there is any
                        if (cte._connection.TCPClient != null && cte._connection.TCPClient.Client != null && cte._connection.TCPClient.Connected)
                        {
                            NetworkStream tsiStream = cte._connection.TCPClient.GetStream();
                            // Drains everything available now, appending each decoded chunk to
                            // finalBuffer before any splitting.
                            while (tsiStream.DataAvailable)
                            {
                                int bytesRead = tsiStream.Read(cte._connection.recvBuffer, 0, cte._connection.recvBuffer.Length - 2);
                                // Reads the rest of an escape split across reads, so it is decoded whole.
                                int missing = EscapeBytesMissing(cte._connection.recvBuffer, bytesRead);
                                while (missing > 0)
                                {
                                    int more = tsiStream.Read(cte._connection.recvBuffer, bytesRead, missing);
                                    if (more <= 0) break;
                                    bytesRead += more;
                                    missing -= more;
                                }

                                // This creates a full buffer with any partial data
                                byte[] locFB = new byte[cte._connection.finalBuffer.Length];
                                cte._connection.finalBuffer.CopyTo(locFB, 0);

                                // Let's decode the extended ASCII characters before doing anything with this incoming buffer
                                byte[] decodedAsciiBytes = DecodeExtendedASCII(cte._connection.recvBuffer, bytesRead);

                                // Grows finalBuffer to old length plus decoded length, e.g. 5
                                // leftover bytes plus 12 new ones give 17.
                                cte._connection.finalBuffer = new byte[cte._connection.finalBuffer.Length + decodedAsciiBytes.Length];
                                locFB.CopyTo(cte._connection.finalBuffer, 0);
                                Array.Copy(decodedAsciiBytes, 0, cte._connection.finalBuffer, locFB.Length, decodedAsciiBytes.Length);
                                decodedAsciiBytes = null;    // Clear decoded buffer
                                locFB = null;
                            }

                            // Now we perform the ACTUAL analysis on the newly received packet (more than 1 packet could be buffered)
                            // Break it into pieces as needed
                            if (cte._connection.finalBuffer.Length > 0) // If network handles receive
                            {
                                Trace.TraceEvent("Received msg length " + cte._connection.finalBuffer.Length + ": ");
                                Trace.WriteBytes(cte._connection.finalBuffer);
                                // Raises one OnReceive per complete message on this thread and
                                // leaves only the unterminated tail in finalBuffer.
                                MessageSplice(cte, ref cte._connection.finalBuffer);

                            }
                        }
                        else
                        {
                            Trace.LogError(cte._connection.Name + " (" + cte._connection.ConnectionPort + ") null / not connected - connection lost during receive check (1) ?");
                        }
                    }
                }
                catch
                {
                    Trace.LogError(cte._connection.Name + " (" + cte._connection.ConnectionPort + ") null / not connected - connection lost during receive check (2) ?");
                }
                // With NetworkBurst = 10 and NetworkDelay = 10, the loop makes 10 passes, sleeps
                // 10 ms, then starts counting again.
                if (++yieldcounter >= Config.NetworkBurst)
                {
                    Thread.Sleep(Config.NetworkDelay);
                    yieldcounter = 0;
                }
            }
        }

        /// <summary>
        /// Breaks a message up into a message receiving event for each message terminated by ETX
        /// </summary>
        /// <param name="e"></param>
        private static void MessageSplice(ReceiveDataThreadParams e,ref byte[] msg)
        {
            int i = 0;
            int spliceStartPosition = 0;
            int lastETXIndex = -1;
            if (msg.Length > 0)
            {
                byte[] bSplicedMessage;

                while (i < msg.Length)
                {
                    if (msg[i] == 0x03)
                    {
                        lastETXIndex = i;
                        // Length runs from the message start through the ETX inclusive, e.g. start
                        // 4 and ETX at 9 give 6 bytes.
                        bSplicedMessage = new byte[lastETXIndex - spliceStartPosition + 1];
                        Array.Copy(msg, spliceStartPosition, bSplicedMessage, 0, bSplicedMessage.Length);
                        ReceiveEventArgs e1 = new ReceiveEventArgs(bSplicedMessage);
                        e._connection.DataReceiveHandler(e1);
                        spliceStartPosition = i+1;
                    }
                    i++;
                }

                // Remove the spliced messages from the buffer
                byte[] newbuffer = new byte[msg.Length - (lastETXIndex+1)];
                Array.Copy(msg, lastETXIndex + 1, newbuffer, 0, newbuffer.Length);
                msg = newbuffer;
            }
        }
        #endregion

        /// <summary>
        /// Compares the current state with the last one reported and raises at most one event per
        /// change. A drop from LOGGED_IN to CONNECTED counts as a disconnect.
        /// </summary>
        private void TriggerNetworkStateEvents()
        {
            ConnectState connectState = GetConnectState();
            Monitor.Enter(_triggerNetworkEventLockObject);
            if (connectState != _lastConnectState)
            {
                Trace.TraceEvent(_connectHostIP.ToString() + ":" + _connectHostPort.ToString() + "  -  Connectivity state changed...  currentstate = " + connectState.ToString() + "   last state = " + _lastConnectState.ToString());
                ConnectState prevState = _lastConnectState;
                _lastConnectState = connectState;
                // Released before raising events, so handlers can call back into this class
                // without deadlocking on this lock.
                Monitor.Exit(_triggerNetworkEventLockObject);

                if (prevState == ConnectState.LOGGED_IN && connectState == ConnectState.CONNECTED)
                {
                    // Every state except LOGGED_IN resets the ZZREG event, so threads waiting on
                    // it block until the next sign-in.
                    _zzregResetEvent.Reset();
                    NetworkEventArgs e = new NetworkEventArgs(connectState);
                    DisconnectHandler(e);
                    return;
                }
                else if (connectState == ConnectState.CONNECTED)
                {
                    _zzregResetEvent.Reset();
                    NetworkEventArgs e = new NetworkEventArgs(connectState);
                    ConnectHandler(e);
                    return;
                }
                else if (connectState == ConnectState.DISCONNECTED)
                {
                    _zzregResetEvent.Reset();
                    NetworkEventArgs e = new NetworkEventArgs(connectState);
                    DisconnectHandler(e);
                    return;
                }
                else if (connectState == ConnectState.LOGGED_IN)
                {
                    _zzregResetEvent.Set();
                    NetworkEventArgs e = new NetworkEventArgs(connectState);
                    SignedInHandler(e);
                }
            }
            else
            {
                Monitor.Exit(_triggerNetworkEventLockObject);
            }
        }

        private void ConnectivityTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // This timer ticks every 250 ms to check to see if the network has stopped working
            TriggerNetworkStateEvents();
        }

        /// <summary>
        /// The IP address of the host currently connected to.
        /// </summary>
        public string ConnectionIPAddress { get { return _connectHostIP; } }

        /// <summary>
        /// The port of the host currently connected to.
        /// </summary>
        public int ConnectionPort { get { return _connectHostPort; } }

        public TcpClient TCPClient { get { return _pNetwork; } }

        /// <summary>
        /// A socket that polls readable while holding zero bytes has been closed by the peer.
        /// Returns false while a connect is still in progress.
        /// </summary>
        public bool IsConnected()
        {
            if (_pNetwork == null || _pNetwork.Client == null || IsConnecting()) return false;

            try
            {
                lock (_recvLockObject)
                {
                    // http://social.msdn.microsoft.com/Forums/en-US/netfxnetcom/thread/6bd20667-9e4a-4e5f-93aa-5919570ee1c7
                    // http://msdn.microsoft.com/en-us/library/system.net.sockets.socket.poll.aspx

                    bool part1 = _pNetwork.Client.Poll(1000, SelectMode.SelectRead);
                    bool part2 = (_pNetwork.Client.Available == 0);
                    // Readable with no data means the peer closed the connection, so the result is
                    // false; any other combination counts as connected.
                    return (!(part1 && part2));
                }
            }
            catch (SocketException)
            {
                Trace.LogError("IsConnected(): Socket exception detected");
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return false;
        }

        public bool IsLoggedIn()
        {
            if (!IsConnected()) return false;
            return loggedIn;
        }

        public ConnectState GetConnectState()
        {
            if (IsConnecting()) return ConnectState.CONNECTING;
            // loggedIn is set outside this class; it only counts while the socket is connected.
            if (IsConnected()) if (loggedIn) return ConnectState.LOGGED_IN; else return ConnectState.CONNECTED;
            return ConnectState.DISCONNECTED;
        }

        public bool IsConnecting()
        {
            // Both flags must be set: Connect sets both, and NonAsyncConnect clears _connecting
            // right away, so it never reports CONNECTING.
            return _connectingProcess && _connecting;
        }

        public void Disconnect()
        {
            if (_pNetwork != null && GetConnectState() != ConnectState.DISCONNECTED)
            {
                _connecting = false;

                // The socket is closed only if it still looks connected; loggedIn is cleared
                // either way.
                if (_pNetwork.Client != null && IsConnected())
                {
                    _pNetwork.Client.Close();
                }

                loggedIn = false;
                Trace.LogError(_connectHostIP + ":" + _connectHostPort + " disconnected");
            }

            // Stops the receive thread and both timers, so this instance is not reusable for
            // receiving after a disconnect.
            Stop();

            // Reports the disconnect at once instead of waiting for a timer tick, since the timers
            // are now stopped.
            TriggerNetworkStateEvents();
        }

        /// <summary>
        /// Fetches the current asynchronous event result from the connect method.
        /// </summary>
        /// <returns>The IAsyncResult (System namespace) from the Begin/End 
        /// Connect call.</returns>
        public IAsyncResult GetAsyncResult()
        {
            return _asyncResult;
        }

        /// <summary>
        /// Attempts to connect to the IP address and port given.
        /// Times out after the specified amount of milliseconds.
        /// </summary>
        /// <param name="IP">The IP address as a string to connect to.</param>
        /// <param name="port">The port number to connect to.</param>
        /// <param name="timeout">The timeout maximum, in milliseconds.</param>
        public void NonAsyncConnect(string IP, int port, int timeout)
        {
            _connectingProcess = true;
            _connectHostIP = IP;
            _connectHostPort = port;
            try
            {
                if (_pNetwork != null)
                {
                    // Any previous client is closed before a new one is made, so only one socket
                    // is live at a time.
                    if (_pNetwork.Client != null) _pNetwork.Client.Close();
                    _pNetwork.Close();
                }

                Trace.TraceEvent("Initiating synchronous connect request to " + IP + ":" + port + " ...");
                _pNetwork = new TcpClient();
                _pNetwork.NoDelay = Config.TcpNoDelay;
                // Asynchronous connection to TSI (could timeout)
                IAsyncResult ar = _pNetwork.BeginConnect(IP, port, null, null);
                _asyncResult = ar;
                _connecting = false;
                if (!ar.AsyncWaitHandle.WaitOne(timeout, true))
                {
                    _pNetwork.Client.Close();
                    ConnectFailedHandler(new EventArgs());
                    throw new Exception("Unable to connect to " + IP + ":" + port + " within the given timeout");
                }
                if (!_pNetwork.Connected)
                {
                    ConnectFailedHandler(new EventArgs());
                    throw new Exception("Unable to connect to " + IP + ":" + port);
                }
                // Reads and writes on the stream give up after 10 s instead of blocking forever.
                _pStream = _pNetwork.GetStream();     // Open Stream to send and receive data
                _pStream.ReadTimeout = 10000;
                _pStream.WriteTimeout = 10000;

                sessionID = 3; // NOT Random!!!  we have cfg'ed our system to expect  session ID of 3 from TSI.

                ConnectivityTimer.Start();
                KeepAliveTimer.Start();
                _connecting = false;
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }
            _connectingProcess = false;
        }

        /// <summary>
        /// Returns at once; ConnectedSession finishes the setup on a pool thread, and
        /// CheckConnectionTimeout closes the client if Config.ConnectTimeout passes first.
        /// </summary>
        public void Connect(string IP, int port, Action ConnectCallbackFunc = null)
        {
            _connectingProcess = true;
            _connectHostIP = IP;
            _connectHostPort = port;
            try
            {
                if (_pNetwork != null)
                {
                    if (_pNetwork.Client != null) _pNetwork.Client.Close();
                    _pNetwork.Close();
                }

                Trace.TraceEvent("Initiating connect request to " + IP + ":" + port + " ...");
                Utils.WriteDebugOutput06(string.Format("{0} {1} Initiating connect request to " + IP + ":" + port + "...", Utils.__FUNCTION__("Connect"), Utils.__LINE__()));

                _pNetwork = new TcpClient();
                _pNetwork.NoDelay = Config.TcpNoDelay;
                // Asynchronous connection to TSI (could timeout)
                _connecting = true;
                Utils.WriteDebugOutput06(string.Format("{0} {1} Initiating sync request to " + IP + ":" + port + "...", Utils.__FUNCTION__("Connect"), Utils.__LINE__()));
                // The caller's callback rides in AsyncState and is invoked by ConnectedSession
                // only after a successful connect.
                _asyncResult = _pNetwork.BeginConnect(IP, port, new AsyncCallback(ConnectedSession), ConnectCallbackFunc);
                Utils.WriteDebugOutput06(string.Format("{0} {1} connectResult: " + _asyncResult.IsCompleted.ToString() + " " + _asyncResult.CompletedSynchronously.ToString(), Utils.__FUNCTION__("Connect"), Utils.__LINE__()));

                Task.Factory.StartNew(() => CheckConnectionTimeout(_asyncResult, IP, port.ToString()));
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }
        }



        /// <summary>
        /// Runs on the completion thread when BeginConnect completes. EndConnect throws on a
        /// refused or closed connect, which lands in the catch and raises OnConnectFailed.
        /// </summary>
        private void ConnectedSession(IAsyncResult ar)
        {
            try
            {
                if (_pNetwork != null && _pNetwork.Client != null)
                {
                    _pNetwork.EndConnect(ar);
                    _pStream = _pNetwork.GetStream();     // Open Stream to send and receive data
                    _pStream.ReadTimeout = 10000;
                    _pStream.WriteTimeout = 10000;

                    sessionID = 3; // NOT Random!!!  we have cfg'ed our system to expect  session ID of 3 from TSI.

                    Trace.TraceEvent("Connected to TSI at " + _connectHostIP.ToString() + ":" + _connectHostPort.ToString() + " with session ID " + sessionID.ToString());

                    _connecting = false;
                    Trace.TraceEvent("TSI " + _connectHostIP + ":" + _connectHostPort + " connecting state is " + _connecting);

                    // Reports CONNECTED at once, before the caller's callback runs and before the
                    // 250 ms timer starts.
                    ConnectivityTimer_Elapsed(this, null);

                    // Trigger the callback func if there was one supplied
                    if (ar.AsyncState != null)
                        ((Action)ar.AsyncState)();

                    ConnectivityTimer.Start();
                    KeepAliveTimer.Start();
                }
                else
                {
                    ConnectFailedHandler(new EventArgs());
                    Trace.LogError("Could not establish connection to " + _connectHostIP.ToString() + ":" + _connectHostPort.ToString());
                }
            }
            catch (Exception ex)
            {
                ConnectFailedHandler(new EventArgs());
                Trace.WriteException(ex, false);
            }
            // Cleared on every path, so IsConnecting turns false whether the connect succeeded or
            // failed.
            _connectingProcess = false;
        }

        /// <summary>
        /// The parameters shadow the fields of the same names; they are used only for logging.
        /// </summary>
        private void CheckConnectionTimeout(IAsyncResult ar, string _connectHostIP, string _connectHostPort)
        {
            if (!ar.AsyncWaitHandle.WaitOne(Config.ConnectTimeout))
            {
                // Closing the client makes the pending BeginConnect complete, so ConnectedSession
                // still runs and raises OnConnectFailed.
                _pNetwork.Close();
                Trace.LogError("Connection timed-out while attempting to connect to " + _connectHostIP + ":" + _connectHostPort);
                Utils.WriteDebugOutput06(string.Format("{0} {1} connect timeout " + Config.ConnectTimeout + " on " + _connectHostIP + " " + _connectHostPort, Utils.__FUNCTION__("CheckConnectionTimeout"), Utils.__LINE__()));
                _connectingProcess = false;
                _connecting = false;
            }
            else
            {
                Utils.WriteDebugOutput06(string.Format("{0} {1} connected on " + _connectHostIP + " " + _connectHostPort, Utils.__FUNCTION__("CheckConnectionTimeout"), Utils.__LINE__()));
            }
            // Refreshes the main form's connection menu on both outcomes.
            frmTallySystem.mainFormControl.UpdateConnectionMenu();
        }


        /// <summary>
        /// Attempts to send the given bytes to the network.
        /// Will disconnect from the network if the send fails.
        /// </summary>
        /// <param name="buffer">Bytes to send to the network.</param>
        /// <returns>Returns true if Successful.</returns>
        public bool Send(byte[] buffer)
        {
            try
            {
                // Any write failure, including the 10 s write timeout, tears down the connection
                // through Disconnect.
                _pStream.Write(buffer, 0, buffer.Length);     // Send Data
                // Pushes the next keep-alive 3 s past this send.
                KeepAliveTimer.Interval = 3 * 1000;
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
                Trace.LogError(Name + " OnDisconnect null? " + (OnDisconnect == null).ToString());
                Disconnect();
            }
            return false;
        }

        /// <summary>
        /// Receives data from a connection and places the data in 'returnBuffer'
        /// </summary>
        /// <param name="returnBuffer">buffer used to store incoming data from stream</param>
        /// <returns>The number of bytes of data received from the host.
        /// Returns -1 if loss of connection has occured or a failure occured.</returns>
        public int Receive(ref byte[] returnBuffer)
        {
            byte[] locFB = new byte[0];
            byte[] finalBuffer = new byte[0];

            try
            {
                int bytesread = 0;

                // Keeps reading while more is available and concatenates the chunks into one
                // buffer.
                do
                {
                    // Read data bytes into buffer
                    bytesread = _pStream.Read(returnBuffer, 0, returnBuffer.Length);

                    if (bytesread > 0)
                    {
                        // Hold on to the old data
                        locFB = new byte[finalBuffer.Length];
                        finalBuffer.CopyTo(locFB, 0);

                        // Make new buffer large enough for old data and the new data chunk
                        finalBuffer = new byte[finalBuffer.Length + bytesread];

                        // Append old data to new buffer
                        locFB.CopyTo(finalBuffer, 0);

                        // Append new data to old data in new buffer
                        Array.Copy(returnBuffer, 0, finalBuffer, locFB.Length, bytesread);
                    }
                    else
                    {
                        // A zero-byte read means the peer closed the connection.
                        return -1;
                    }
                }
                while (_pStream.DataAvailable);


                returnBuffer = finalBuffer;
                // Returns only the size of the last chunk, not the total; the total is
                // returnBuffer.Length.
                return bytesread;
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
                Disconnect();
            }
            return -1;
        }

        /// <summary>
        /// Finds the port on which the given host accepts connections.
        /// </summary>
        /// <param name="TsiIPAddress">the ip address to connect to.</param>
        /// <returns>the port that accepted the connection, or 0 if none did.</returns>
        public static int TSIPortTest(string TsiIPAddress)
        {
            return PortTest(TsiIPAddress, Config.RedisTsiConnectPort, Config.TSIConnectPort);
        }



        public static int TSCPortTest(string TsiIPAddress)
        {
            return Config.TSCNetConnectPort;
        }

        private static int PortTest(string TsiIPAddress, int redisModePort, int legacyModePort)
        {
            TcpClient netTest;// The network connection class used to maintain the connection to the host.
            netTest = new TcpClient();
            // Tries redisModePort first and legacyModePort second; the first one that connects is
            // returned, and 0 means neither did.
            for (int a = 0; a < 2; a++)
            {
                int portToTest = (a == 0 ? redisModePort : legacyModePort);
                if (!netTest.Connected)
                {
                    try
                    {
                        netTest.Connect(TsiIPAddress, portToTest);
                    }
                    #region error_handling
                    catch (Exception)
                    {
                    }
                    #endregion
                }

                if (netTest.Connected)
                {
                    netTest.Close();
                    return portToTest;
                }
            }
            return 0;
        }
        /// <summary>
        /// This is a convenience method for getting ManualResetEvent for ZZREG auto send responses 
        /// Other threads can then wait for ZZREG send completion by calling WaitOne() on this event
        /// </summary>
        /// <returns></returns>
        public ManualResetEvent GetZZREGManualResetEvent()
        {
            return _zzregResetEvent;
        }

        public ManualResetEvent GetLicenseWaitEvent()
        {
            return _licenseWaitEvent;
        }
        #endregion
    }


    public class NetworkEventArgs : EventArgs
    {
        private ConnectState _connectionState = new ConnectState();

        public NetworkEventArgs(ConnectState state)
        {
            _connectionState = state;
        }

        public ConnectState ConnectionState
        {
            get { return _connectionState; }
        }
    }

    public class ReceiveEventArgs : EventArgs
    {
        private byte[] receivedData;

        public ReceiveEventArgs(byte[] data)
        {
            receivedData = data;
        }

        public byte[] ReceivedData
        {
            get { return receivedData; }
            set { receivedData = value; }
        }
    }
}
