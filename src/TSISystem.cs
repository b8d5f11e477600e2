/*
 * Represents one configured TSI unit and manages its two TCP links to a single IP address:
 * TSISocket for TSINet and TSCSocket for TSCNet. Connect creates both sockets together with a
 * MessageScheduler that runs on its own thread and queues outbound commands such as registration,
 * pings, unregistration and network teardown. Socket events feed back into that scheduler, so
 * Connect must run before Disconnect or any socket handler. Inbound TSINet frames update the
 * heartbeat count and the tracked clock date and time, which a 5-second one-shot timer marks
 * stale; inbound TSCNet frames update live UMD, GPI output, control-panel LED and GPI input status
 * in the main form. Backup state comes from a TCP or UDP query whose result passes through
 * BackupQueryInfoUpdate, and two helpers derive virtual GPI address-block sizes from the
 * port-device list.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Timers;
using System.Text;
using System.Threading;
using TallyConsoleApplication.Communication;
using System.Windows.Forms;
using StackExchange.Redis;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A table entry keyed by its Name. It holds both network links, the scheduler thread, the
    /// backup query results and the clock state tracked from TSINet frames.
    /// </summary>
    public class TSISystem : TableEntry, ICloneable, IDisposable, ITableEntry
    {
        public const int TSIC_CONSOLE2_CAPABILITY_VERSION = 2;
        public const int TSIC_MIGROUTER = 1;
        public const int TSIC_MIGINPUT = 2;

        /// <summary>
        /// Set by the first Dispose(bool) call, so later calls take the no-op path. CopyTo also
        /// copies it to the target.
        /// </summary>
        bool isDisposed;
        bool _active;
        bool _backup;
        /// <summary>
        /// Kept as text and converted with Convert.ToInt32 where a number is needed, in
        /// InterfaceNumberAndIPAddress and InterfaceID.
        /// </summary>
        string _interfaceNumber;
        string _ipaddress;
        string _networkName;

        /// <summary>
        /// Each Connect call replaces this with a fresh Network, and the TSINet event handlers are
        /// attached there. It is public and is also shared by clones and CopyTo targets.
        /// </summary>
        public Network TSISocket;
        public Network TSCSocket;

        /// <summary>
        /// Each Connect call creates one scheduler and runs it on t_SchedulerRun. Socket handlers,
        /// Disconnect and the keep-alive delegates all queue their work through it.
        /// </summary>
        public MessageScheduler scheduler;
        private Thread t_SchedulerRun;

        /// <summary>
        /// Created on the first UDP backup query and reused by later ones.
        /// </summary>
        TSIDiscovery _tsiDiscovery;
        private object _taskUDPDiscoveryLock = new object();
        /// <summary>
        /// These three backup result lists are replaced wholesale, never edited in place.
        /// BackupQueryStatusInit resets them to a single NONE, a single UNKNOWN and an empty list,
        /// so after construction they are not null.
        /// </summary>
        private List<UDPProtocol.FileControlActionValidateStatus> _backupValidateStatus;
        private List<UDPProtocol.ConfigStatus> _backupConfigStatus;
        private List<string> _validatedBackupFile;
        /// <summary>
        /// Disk figures copied from the most recent non-null discovery result, whether it arrived
        /// over TCP or UDP.
        /// </summary>
        private int _curTSIFreeSpace;
        private int _curTSITotalSpace;
        private string _udpComMsg;
        private bool _udpComErrorFlag;
        private TSIBackup _backupProcess;
        private TSIDiscoveryTCP _tcpBackupQuery;

        /// <summary>
        /// True while YR or TR clock frames keep arriving. The sync-check timer clears it when no
        /// frame arrives for 5 seconds.
        /// </summary>
        private bool _clockInSync;
        private bool _timeCodeSyncToInternalClock;
        private bool _timeCodeHoldOnFault;
        private bool _timeCodeCompensateDecodeDelay;
        private bool _timeCodeReferenceGood;
        private bool _recvClockTimeFromTSI;
        private bool _recvClockDateFromTSI;
        private string _backupProtocol;
        /// <summary>
        /// Stays NAME unless CopyTo overwrites it from another entry.
        /// </summary>
        private PrimaryKeyType _pkType = PrimaryKeyType.NAME;
        private bool _connectEventFlag;

        /// <summary>
        /// One-shot watchdog for the clock frames: the constructor sets it to 5000 ms with
        /// AutoReset off. Each YR or TR frame re-arms it.
        /// </summary>
        private System.Timers.Timer _clockSyncCheck = new System.Timers.Timer();
        private DateTime _clockDate = DateTime.Now;
        private TCTime _clockTime = new TCTime(30);
        /// <summary>
        /// Stays -1 until the first YR frame supplies the hex date-mode digit.
        /// </summary>
        private int _timeCodeDateMode = -1;
        /// <summary>
        /// _rxDataCount counts every TSCNet frame and _hbDataCount counts ZPING heartbeats on
        /// TSINet. A TSINet connect resets both to zero.
        /// </summary>
        private int _rxDataCount;
        private int _hbDataCount;

        /// <summary>
        /// Raised, with this entry as sender, after either socket fails to connect and both sockets
        /// have been stopped.
        /// </summary>
        public event ConnectEventHandler OnConnectFailed;

        /// <summary>
        /// The timer is wired here but does not start until a clock frame enables it.
        /// BackupQueryStatusInit gives the backup lists their defaults before any query runs.
        /// </summary>
        public TSISystem()
        {
            _clockSyncCheck.Interval = 5000;
            // Because AutoReset is false the timer fires once per arming, and the frame handlers
            // in TSISocket_OnReceive re-arm it.
            _clockSyncCheck.AutoReset = false;
            _clockSyncCheck.Elapsed += new ElapsedEventHandler(_clockSyncCheck_Elapsed);
            _clockInSync = false;
            _udpComErrorFlag = false;

            BackupQueryStatusInit();
        }

        /// <summary>
        /// Runs on a timer thread 5 seconds after the last clock frame. It clears the sync flag and
        /// both received flags together, so readers see the clock as stale.
        /// </summary>
        void _clockSyncCheck_Elapsed(object sender, ElapsedEventArgs e)
        {
            _clockInSync = false;
            ReceivedClockDateFromTSI = false;
            ReceivedClockTimeFromTSI = false;
        }

        ~TSISystem()
        {
          Dispose(false);
        }
        /// <summary>
        /// Only records that disposal happened. Sockets, the scheduler thread and the timer are not
        /// touched here; shutting those down goes through Disconnect and WaitForDisconnect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
                                isDisposed = true;
			}
		}
		public void Dispose()
		{
			Dispose(true);
			// Keeps the finalizer from calling Dispose(false) again after an explicit Dispose.
			GC.SuppressFinalize(this);
		}

        object System.ICloneable.Clone()
        {
            // Routes the interface call to the typed Clone below.
            return this.Clone() as TSISystem as object;
        }

        public virtual TSISystem Clone()
        {
            // Makes a shallow copy. The clone shares the sockets, scheduler, thread, lists and
            // timer with this instance, and the timer's Elapsed handler still points at the
            // original object.
            return this.MemberwiseClone() as TSISystem;
        }

		/// <summary>
		/// Copies the listed fields by reference, so the target shares the same sockets, scheduler
		/// and backup lists. Fields not listed here, such as clock state, counters, comm message
		/// and the TCP query, keep the target's values. The cast throws InvalidCastException if e
		/// is not a TSISystem.
		/// </summary>
		public override void CopyTo(TableEntry e)
        {
            // The base TableEntry members are copied first, then the fields of this class.
            base.CopyTo(e);
            ((TSISystem)e).isDisposed = this.isDisposed;
            ((TSISystem)e)._active = this._active;
            ((TSISystem)e)._backup = this._backup;
            ((TSISystem)e)._interfaceNumber = this._interfaceNumber;
            ((TSISystem)e)._ipaddress = this._ipaddress;
            ((TSISystem)e)._networkName = this._networkName;
            ((TSISystem)e).TSISocket = this.TSISocket;
            ((TSISystem)e).TSCSocket = this.TSCSocket;
            ((TSISystem)e).scheduler = this.scheduler;
            ((TSISystem)e).t_SchedulerRun = this.t_SchedulerRun;
            ((TSISystem)e)._tsiDiscovery = this._tsiDiscovery;
            ((TSISystem)e)._taskUDPDiscoveryLock = this._taskUDPDiscoveryLock;
            ((TSISystem)e)._backupValidateStatus = this._backupValidateStatus;
            ((TSISystem)e)._backupConfigStatus = this._backupConfigStatus;
            ((TSISystem)e)._validatedBackupFile = this._validatedBackupFile;
            ((TSISystem)e)._curTSIFreeSpace = this._curTSIFreeSpace;
            ((TSISystem)e)._curTSITotalSpace = this._curTSITotalSpace;
            ((TSISystem)e)._backupProcess = this._backupProcess;
            ((TSISystem)e)._pkType = this._pkType;
            ((TSISystem)e).OnConnectFailed = this.OnConnectFailed;
        }

        /// <summary>
        /// The key and Name are the same value, so setting the key renames the entry.
        /// </summary>
        public override string PrimaryKey
        {
            get { return this.Name; }
            set { this.Name = value; }
        }
        public PrimaryKeyType PrimaryKeyType
        {
            get { return this._pkType; }
        }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }
        /// <summary>
        /// Changing this immediately refreshes the toolbar and runs RunBackupQuery. Turning it on
        /// starts a TCP or UDP query; turning it off stops UDP discovery and resets the validation
        /// status to NONE.
        /// </summary>
        public bool Backup
        {
            get { return _backup; }
            set
            {
                _backup = value;
                frmTallySystem.mainFormControl.UpdateConnectedTSIBackupStateToolbar();
                RunBackupQuery();
            }
        }
        public String IPAddress
        {
            get { return _ipaddress; }
            set { _ipaddress = value; }
        }
        public String InterfaceNumber
        {
            get { return _interfaceNumber; }
            set { _interfaceNumber = value; }
        }
        public int HbDataCount
        {
            get { return _hbDataCount; }
            set { _hbDataCount = value; }
        }
        public int RxDataCount
        {
            get { return _rxDataCount; }
            set { _rxDataCount = value; }
        }
        public string DropDownDisplay
        {
            get
            {
                // Returns null unless Name, interface number and IP are all non-empty. For
                // example, Name "Cam" with interface "3" yields "Cam (#3 - ", followed by the IP
                // and a closing ")".
                if (String.IsNullOrEmpty(this.Name) || String.IsNullOrEmpty(this.InterfaceNumber) || String.IsNullOrEmpty(this.IPAddress))
                {
                    return null;
                }
                return this.Name + " (#" + this.InterfaceNumber + " - " + this.IPAddress + ")";
            }
        }
        public string InterfaceNumberAndIPAddress
        {
            get
            {
                if (String.IsNullOrEmpty(this.InterfaceNumber) || String.IsNullOrEmpty(this.IPAddress))
                {
                    return null;
                }
                // {0:d2} pads the parsed number to two digits, so interface "3" gives "03: "
                // followed by the IP, and "12" stays "12". A non-numeric interface number makes
                // Convert.ToInt32 throw out of this getter.
                return String.Format("{0:d2}: {1}", Convert.ToInt32 (_interfaceNumber), this.IPAddress);
            }
        }
        /// <summary>
        /// Maps the interface number to a single character from TSCTables.InterfaceIDList used as
        /// an index. An empty number, a non-numeric number, an index past the end or a negative
        /// index all end up returning "0".
        /// </summary>
        public string InterfaceID
        {
            get
            {
                try
                {
                    if (!String.IsNullOrEmpty(this._interfaceNumber))
                    {
                        // For example, interface "2" returns the character at InterfaceIDList[2].
                        // A negative value fails the array index and is caught below.
                        int index = Convert.ToInt32(this._interfaceNumber);
                        // Throwing here, rather than letting the index fail, puts the TSI name
                        // into the logged exception before the getter falls back to "0".
                        if (index >= TSCTables.InterfaceIDList.Length) { throw new Exception("Interface # of TSI " + this.Name + " exceeds the TSI ID List"); }
                        char idc = TSCTables.InterfaceIDList[index];
                        return idc.ToString();
                    }
                    else
                    {
                        return "0";
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteException(ex);
                    return "0";
                }
            }
        }

        public String NetworkName
        {
            get { return _networkName; }
            set { _networkName = value; }
        }

        public List<UDPProtocol.FileControlActionValidateStatus> BackupValidationStatus
        {
            get { return _backupValidateStatus; }
            set { _backupValidateStatus = value; }
        }
        public List<UDPProtocol.ConfigStatus> BackupConfigStatus
        {
            get { return _backupConfigStatus; }
            set { _backupConfigStatus = value; }
        }
        public List<string> ValidatedBackupName
        {
            get { return _validatedBackupFile; }
            set { _validatedBackupFile = value; }
        }
        public int CurrentFreeSpace
        {
            get { return _curTSIFreeSpace; }
            set { _curTSIFreeSpace = value; }
        }
        public int CurrentTotalSpace
        {
            get { return _curTSITotalSpace; }
            set { _curTSITotalSpace = value; }
        }
        public TSIBackup BackupProcess
        {
            get { return _backupProcess; }
            set { _backupProcess = value; }
        }
        public string CommMsg
        {
            get { return _udpComMsg; }
            set { _udpComMsg = value; }
        }
        public bool CommError
        {
            get { return _udpComErrorFlag; }
            set { _udpComErrorFlag = value; }
        }
        /// <summary>
        /// Set by the two query handlers to "TCP/IP", "UDP", "Fail TCP/IP" or "Fail UDP", depending
        /// on which protocol produced the last result.
        /// </summary>
        public string BackupProtocolUsed
        {
            get { return _backupProtocol; }
            set { _backupProtocol = value; }
        }
        /// <summary>
        /// TSISocket_OnConnect sets this to true; nothing in this class clears it.
        /// </summary>
        public bool ConnectEvent
        {
            get { return _connectEventFlag; }
            set { _connectEventFlag = value; }
        }

        /// <summary>
        /// Make connection to configured TSI
        /// </summary>
        public void Connect(frmTallySystem ts = null, System.Action ExtPortConnectCallback = null, bool tryPorts=false)
        {
            Utils.WriteDebugOutput06(String.Format("{0} {1} ", Utils.__FUNCTION__(), Utils.__LINE__()));
            Trace.TraceEvent("In TSISystem Connect():  TSISocket null? " + (TSISocket == null).ToString());
            Trace.TraceEvent("In TSISystem Connect():  TSCSocket null? " + (TSCSocket == null).ToString());

            // If a previous pair of sockets exists and either is still connected, Disconnect
            // queues an orderly unregistration on the old scheduler before the references below
            // are replaced.
            if (TSISocket != null && TSCSocket != null)
            {
                Utils.WriteDebugOutput06(String.Format("{0} {1} ", Utils.__FUNCTION__(), Utils.__LINE__()));
                if (TSISocket.IsConnected() || TSCSocket.IsConnected())
                {
                    Trace.TraceEvent("connected status TSI:" + TSISocket.IsConnected().ToString() + "  TSC:" + TSCSocket.IsConnected().ToString());
                    Utils.WriteDebugOutput06(String.Format("{0} {1} ", Utils.__FUNCTION__(), Utils.__LINE__()));

                    Disconnect();
                }
            }
            // Fresh socket objects on every call, so the handlers below always attach to the new
            // instances.
            TSISocket = new Network();
            TSCSocket = new Network();

            // Each handler is detached before it is attached, so each socket holds one
            // registration per handler.
            TSISocket.OnConnect -= new NetworkConnectEventHandler(TSISocket_OnConnect);
            TSISocket.OnConnectFailed -= new ConnectEventHandler(TSISocket_OnConnectFailed);
            TSISocket.OnDisconnect -= new NetworkConnectEventHandler(TSISocket_OnDisconnect);
            TSISocket.OnSignedIn -= new NetworkConnectEventHandler(TSISocket_OnSignedIn);
            TSISocket.OnReceive -= new ReceiveDataEventHandler(TSISocket_OnReceive);

            // TSINet events: a connect schedules RegisterID, a disconnect schedules the network
            // teardown, and received data is parsed for heartbeats and clock frames.
            TSISocket.OnConnect += new NetworkConnectEventHandler(TSISocket_OnConnect);
            TSISocket.OnConnectFailed += new ConnectEventHandler(TSISocket_OnConnectFailed);
            TSISocket.OnDisconnect += new NetworkConnectEventHandler(TSISocket_OnDisconnect);
            TSISocket.OnSignedIn += new NetworkConnectEventHandler(TSISocket_OnSignedIn);
            TSISocket.OnReceive += new ReceiveDataEventHandler(TSISocket_OnReceive);

            TSISocket.Name = "TSINet Socket";

            TSCSocket.OnConnect -= new NetworkConnectEventHandler(TSCSocket_OnConnect);
            TSCSocket.OnConnectFailed -= new ConnectEventHandler(TSCSocket_OnConnectFailed);
            TSCSocket.OnDisconnect -= new NetworkConnectEventHandler(TSCSocket_OnDisconnect);
            TSCSocket.OnReceive -= new ReceiveDataEventHandler(TSCSocket_OnReceive);

            // TSCNet gets the same events except OnSignedIn. Its connect schedules console
            // registration and its received data carries UMD and GPI status.
            TSCSocket.OnConnect += new NetworkConnectEventHandler(TSCSocket_OnConnect);
            TSCSocket.OnConnectFailed += new ConnectEventHandler(TSCSocket_OnConnectFailed);
            TSCSocket.OnDisconnect += new NetworkConnectEventHandler(TSCSocket_OnDisconnect);
            TSCSocket.OnReceive += new ReceiveDataEventHandler(TSCSocket_OnReceive);

            TSCSocket.Name = "TSCNet Socket";


            // The old scheduler's Disconnect handler is removed first so that stopping it does not
            // run scheduler_Disconnect. Stop and Join then wait for its thread to exit, so this
            // entry never runs two scheduler threads at once. The Join blocks the caller until
            // that happens.
            if (scheduler != null)
            {
                Utils.WriteDebugOutput06(String.Format("{0} {1} ", Utils.__FUNCTION__(), Utils.__LINE__()));
                scheduler.Disconnect -= new MessageScheduler.DisconnectHandler(scheduler_Disconnect);
                if (t_SchedulerRun != null && t_SchedulerRun.IsAlive)
                {
                    Utils.WriteDebugOutput06(String.Format("{0} {1} ", Utils.__FUNCTION__(), Utils.__LINE__()));
                    scheduler.Stop();
                    t_SchedulerRun.Join();
                }
                scheduler = null;
            }
            Utils.WriteDebugOutput06(String.Format("{0} {1} ", Utils.__FUNCTION__(), Utils.__LINE__()));
            // The new scheduler is bound to this entry, and its Disconnect event leads to
            // scheduler_Disconnect, which clears the UI and drops the connection.
            scheduler = new MessageScheduler(this);
            scheduler.Disconnect += new MessageScheduler.DisconnectHandler(scheduler_Disconnect);

            t_SchedulerRun = new Thread(new ParameterizedThreadStart(MessageScheduler.MessageSchedulerRun));
            // The thread runs the static MessageSchedulerRun with the init object built from ts.
            // ts may be null, which is its default.
            t_SchedulerRun.Start(scheduler.GetInitObject(ts));

            // Keep-alives differ per link: TSINet sends a ping through SchedulePing, while TSCNet
            // re-sends console registration through ScheduleRegisterConsole.
            TSISocket.SetKeepAliveCommand(new Network.KeepAliveMessageDelegate(scheduler.SchedulePing));
            TSCSocket.SetKeepAliveCommand(new Network.KeepAliveMessageDelegate(scheduler.ScheduleRegisterConsole));

            // Parses the string property into an address object. If the address is invalid, no
            // socket connect is attempted, but the scheduler thread is already running and the
            // backup query below still runs.
            IPAddress ipaddr = new IPAddress(IPAddress);
            if (ipaddr.IsValidAddress())
            {
                Utils.WriteDebugOutput06(String.Format("{0} {1} ", Utils.__FUNCTION__(), Utils.__LINE__()));
                
                // With tryPorts false the configured ports are used; with true the ports come from
                // Network.TSIPortTest and TSCPortTest for this address. Only the TSINet connect
                // receives ExtPortConnectCallback.
                if (!tryPorts)
                {
                    TSISocket.Connect(this.IPAddress, Config.TSIConnectionPort(), ExtPortConnectCallback);
                    TSCSocket.Connect(this.IPAddress, Config.TSCConnectionPort(), null);
                }
                else
                {
                    TSISocket.Connect(this.IPAddress, Network.TSIPortTest(this.IPAddress), ExtPortConnectCallback);
                    TSCSocket.Connect(this.IPAddress, Network.TSCPortTest(this.IPAddress), null);
                }
            }
            // Runs whether or not the address was valid. With Backup off it only stops UDP
            // discovery and resets the validation status.
            RunBackupQuery();
            Utils.WriteDebugOutput06(String.Format("{0} {1} ", Utils.__FUNCTION__(), Utils.__LINE__()));            
        }

        /// <summary>
        /// Called when the scheduler decides the link is gone. It stops that scheduler, clears
        /// every live GPI and UMD indicator, removes this entry from the current connections and
        /// refreshes the connection menu. WaitForDisconnect ends with the same steps.
        /// </summary>
        void scheduler_Disconnect(object sender, DisconnectEventArgs e)
        {
            if (sender != null)
            {
                ((MessageScheduler)sender).Stop();
            }

            Trace.TraceEvent("Clearing output status in UI");
            frmTallySystem.mainFormControl.ResetGPIInputStatusInTreeList();
            frmTallySystem.mainFormControl.ResetGPIOutputStatusInTreeList();
            frmTallySystem.mainFormControl.ResetGPIOutputStatus();
            frmTallySystem.mainFormControl.ResetUMDLiveDisplayStatus();
            frmTallySystem.mainFormControl.ResetGPILiveDisplayColumn();

            Utils.WriteDebugOutput06(String.Format("{0} {1} (RemoveConnection) {2} ", Utils.__FUNCTION__(), Utils.__LINE__(), this.IPAddress));
            frmTallySystem.mainFormControl.currentTSIConnections.RemoveConnection(this);
            frmTallySystem.mainFormControl.UpdateConnectionMenu();
        }

        /// <summary>
        /// Receives the TCP backup query reply. BackupQueryInfoUpdate fails only for a null reply;
        /// in that case the lists are reset and the UDP query is tried if either UDPBackupQuery or
        /// autoBackupQuery is set, otherwise the protocol is recorded as "Fail TCP/IP".
        /// </summary>
        public void TCPBackupQuery_Handler(object sender, DiscoveredTSIEventArgs e)
        {
            if (!BackupQueryInfoUpdate(e))
            {
                // clean up information in case TCP query or failed
                BackupQueryStatusInit();
                // fall back to use the UDP query
                if (Config.UDPBackupQuery || Config.autoBackupQuery)
                    RunUdpBackupQuery();
                else
                    BackupProtocolUsed = "Fail TCP/IP";
            }
            else
            {
                BackupProtocolUsed = "TCP/IP";
            }
            // The toolbar is refreshed on every reply, so it shows the new lists and protocol.
            frmTallySystem.mainFormControl.UpdateConnectedTSIBackupStateToolbar();
        }
        
        /// <summary>
        /// Receives the UDP single-query result. Unlike the TCP path there is no further fallback:
        /// a null result resets the lists and records "Fail UDP".
        /// </summary>
        public void _tsiDiscovery_DiscoveredTSI(object sender, DiscoveredTSIEventArgs e)
        {
            if (!BackupQueryInfoUpdate(e))
            {
                // clean up information in case Single Shot Query or timeout
                BackupQueryStatusInit();
                BackupProtocolUsed = "Fail UDP";
            }
            else
            {
                BackupProtocolUsed = "UDP";
            }
            frmTallySystem.mainFormControl.UpdateConnectedTSIBackupStateToolbar();
        }



        /// <summary>
        /// Detaches the result handler first, so a late UDP reply cannot overwrite the lists. It
        /// then stops a running discovery and blocks on the returned task until it finishes.
        /// Failures are logged and not rethrown, and the toolbar is refreshed even when nothing was
        /// running.
        /// </summary>
        public void StopTSIDiscoveryProcess()
        {
            try
            {
                if (_tsiDiscovery != null)
                {
                    _tsiDiscovery.DiscoveredTSI -= this._tsiDiscovery_DiscoveredTSI;
                    if (_tsiDiscovery.IsRunning())
                    {
                        var task = _tsiDiscovery.Stop();
                        if (task != null)
                        {
                            task.Wait();
                        }
                    }
                }
                frmTallySystem.mainFormControl.UpdateConnectedTSIBackupStateToolbar();
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
                Trace.LogError("Stopping TSI Discovery Fail :" + e.Message);
            }
        }
        /// <summary>
        /// The query object itself is not stopped here. Detaching its handler and dropping the
        /// reference is what makes a late TCP reply have no effect. Does nothing if no query
        /// exists.
        /// </summary>
        public void StopTcpBackupQueryProcess()
        {
            try
            {
                if (_tcpBackupQuery != null)
                {
                    _tcpBackupQuery.TCPReceived -= this.TCPBackupQuery_Handler;
                    _tcpBackupQuery = null;
                    frmTallySystem.mainFormControl.UpdateConnectedTSIBackupStateToolbar();
                    Trace.TraceEvent("Stop any TCP Query");
                }
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
                Trace.LogError("Stopping TCP Query Fail :" + e.Message);
            }
        }



        /// <summary>
        /// Close connection to this TSI
        /// </summary>
        public void Disconnect()
        {
            // Requires Connect to have run, since it reads t_SchedulerRun and the scheduler
            // without null checks. This call only queues work and does not wait; WaitForDisconnect
            // does the waiting and the cleanup.
            Trace.TraceEvent("Call TSISystem Disconnect()");

            if (t_SchedulerRun.IsAlive)
            {
                // OnDisconnect handlers come off first, so closing the sockets during this orderly
                // shutdown does not queue a second ScheduleDisconnectNetwork.
                TSISocket.OnDisconnect -= new NetworkConnectEventHandler(TSISocket_OnDisconnect);
                TSCSocket.OnDisconnect -= new NetworkConnectEventHandler(TSCSocket_OnDisconnect);

                // The queue is flushed first so pending commands are dropped. Unregister ID,
                // unregister console and then the wait-to-disconnect step are queued in that
                // order, so the unit is told before the links close.
                scheduler.FlushMessageScheduler();
                scheduler.ScheduleUnRegisterID();
                scheduler.ScheduleUnRegisterConsole();

                scheduler.ScheduleWaitToDisconnectNetwork();
            }
            StopTcpBackupQueryProcess();
        }
        /// <summary>
        /// Waits up to 5 seconds for both links to close. A pool thread spins until neither socket
        /// reports connected and then signals the first wait handle; on timeout the underlying
        /// sockets are closed by force. After that the sockets and scheduler are stopped, the UI
        /// indicators cleared and the entry removed from the connection list.
        /// </summary>
        public void WaitForDisconnect()
        {
            if (TSISocket != null)
            {
                TSIDisconnectTask task = new TSIDisconnectTask(TSISocket, TSCSocket);

                Trace.TraceEvent("WaitForDisconnect()::Waiting for TSI to disconnect or time-out in 5 seconds...");

                ThreadPool.QueueUserWorkItem(WaitEXTPandTSCNetDisconnect, task);

                // WaitAll returns false when the 5000 ms limit passes before the handles are
                // signalled, which leads to the forced close.
                if (!WaitHandle.WaitAll(task.waitHandles, 5000 /* 5 seconds */))
                {
                    //time-out.. close socket if still open
                    Trace.LogError("WaitForDisconnect()::Timed-out while waiting for EXTP and/or TSCNet sockets to close.  Forcing close now.");

                    // TcpClient.Client is the underlying Socket. Closing it ends the connection;
                    // when it is already null the TcpClient itself is closed instead.
                    if (task.TSISocket.TCPClient.Client != null)
                    {
                        task.TSISocket.TCPClient.Client.Close();
                    }
                    else
                    {
                        task.TSISocket.TCPClient.Close();
                    }

                    if (TSCSocket != null)
                    {
                        if (task.TSCSocket.TCPClient.Client != null)
                        {
                            task.TSCSocket.TCPClient.Client.Close();
                        }
                        else
                        {
                            task.TSCSocket.TCPClient.Close();
                        }
                    }
                }
                else
                {
                    Trace.TraceEvent("WaitForDisconnect()::EXTP and TSCNet sockets disconnected.  No longer waiting.");
                }
            }

            // These stops run on both the timed-out and the clean path, and each is guarded
            // against a missing object.
            if (TSISocket != null) TSISocket.Stop();
            if (TSCSocket != null) TSCSocket.Stop();
            if (scheduler != null) scheduler.Stop();

            Trace.TraceEvent("Clearing output status in UI");
            frmTallySystem.mainFormControl.ResetGPIInputStatusInTreeList();
            frmTallySystem.mainFormControl.ResetGPIOutputStatusInTreeList();
            frmTallySystem.mainFormControl.ResetGPIOutputStatus();
            frmTallySystem.mainFormControl.ResetUMDLiveDisplayStatus();
            frmTallySystem.mainFormControl.ResetGPILiveDisplayColumn();

            Utils.WriteDebugOutput06(String.Format("{0} {1} (RemoveConnection) {2} ", Utils.__FUNCTION__(), Utils.__LINE__(), this.IPAddress));
            frmTallySystem.mainFormControl.currentTSIConnections.RemoveConnection(this);
            frmTallySystem.mainFormControl.UpdateConnectionMenu();
        }


        /// <summary>
        /// method: RunBackupQuery
        /// description: This method will check if backup mode is enabled for this TSI and run a backup query process
        /// </summary>
        public void RunBackupQuery()
        {
            // Backup on: results are reset, then the TCP query is chosen when TCPBackupQuery or
            // autoBackupQuery is set, so with auto set the TCP branch always wins. UDP is then
            // reached only through the fallback in TCPBackupQuery_Handler.
            if (_backup)
            {
                Trace.TraceEvent("Backup mode is enabled");
                BackupQueryStatusInit();
                if (Config.TCPBackupQuery || Config.autoBackupQuery)
                    RunTcpBackupQuery();
                else if (Config.UDPBackupQuery || Config.autoBackupQuery)
                    RunUdpBackupQuery();
            }
            else
            {
                Trace.TraceEvent("Backup mode is disabled");
                StopTSIDiscoveryProcess();
                // Backup off resets only the validation status to NONE. The config status, file
                // list and disk figures keep their last values.
                _backupValidateStatus = new List<UDPProtocol.FileControlActionValidateStatus>() {UDPProtocol.FileControlActionValidateStatus.NONE};
            }
        }

        /// <summary>
        /// Drops any earlier TCP query before starting a new one at this IP, so only the newest
        /// reply is handled.
        /// </summary>
        private void RunTcpBackupQuery()
        {
            StopTcpBackupQueryProcess();
            Trace.TraceEvent("TCP/IP Backup Query Process Started");
            _tcpBackupQuery = new TSIDiscoveryTCP(this.IPAddress);
            _tcpBackupQuery.StartQuery(false);
            _tcpBackupQuery.TCPReceived += this.TCPBackupQuery_Handler;
        }
        private void RunUdpBackupQuery()
        {
            // not the ideal way to create object every time.
            if (_tsiDiscovery == null)
            {
                // The discovery object is created once and reused for later UDP queries.
                _tsiDiscovery = new TSIDiscovery();
            }
            // Stopping first detaches the handler and ends a running query, so the += below leaves
            // exactly one subscription.
            StopTSIDiscoveryProcess();
            Trace.TraceEvent("UDP Backup Query Process Started");
            _backupValidateStatus = new List<UDPProtocol.FileControlActionValidateStatus>() { UDPProtocol.FileControlActionValidateStatus.NONE };

            var ip = new IPAddress(IPAddress);
            // Only an address that passes the octet check gets a query. Otherwise nothing is
            // started and the validation status stays NONE.
            if (ip.IsValidOctetAddress())
            {
                _tsiDiscovery.DiscoveredTSI += this._tsiDiscovery_DiscoveredTSI;
                    Trace.TraceEvent("UDP Backup Query Process Started");
                    _tsiDiscovery.StartSingleQuery(ip.GetOctetAddress(), true);
            }
        }

        /// <summary>
        /// Default "nothing known" state: a single NONE validation entry, a single UNKNOWN config
        /// entry and no validated file names.
        /// </summary>
        private void BackupQueryStatusInit()
        {
            _backupValidateStatus = new List<UDPProtocol.FileControlActionValidateStatus>() { UDPProtocol.FileControlActionValidateStatus.NONE };
            _backupConfigStatus = new List<UDPProtocol.ConfigStatus>() { UDPProtocol.ConfigStatus.UNKNOWN };
            _validatedBackupFile = new List<string>();
        }

        /// <summary>
        /// Returns false only when e is null. Disk space and comm status are always copied. The
        /// validation lists are copied only for a console backup or multi-file backup class with
        /// the VALIDATE action; any other class or action resets them and still returns true.
        /// </summary>
        private bool BackupQueryInfoUpdate(DiscoveredTSIEventArgs e)
        {
            if (e == null) return false;
            _curTSIFreeSpace = e.TSIDiscoveryInfo.RemainingDiskSpace;
            _curTSITotalSpace = e.TSIDiscoveryInfo.TotalDiskSpace;
            _udpComMsg = e.TSIDiscoveryInfo.UDPComStatus;
            _udpComErrorFlag = e.TSIDiscoveryInfo.isUDPComError;
            // For example, a reply with class CONSOLE_BACKUP and action VALIDATE replaces all
            // three lists, while the same class with another action leaves them at their defaults.
            if ((e.TSIDiscoveryInfo.FileControlClass == UDPProtocol.FileControlClass.CONSOLE_BACKUP
                || e.TSIDiscoveryInfo.FileControlClass == UDPProtocol.FileControlClass.CONSOLE_MULTI_FILE_BACKUP)
                && (e.TSIDiscoveryInfo.FileControlAction == UDPProtocol.FileControlAction.VALIDATE))
            {
                _backupValidateStatus = e.TSIDiscoveryInfo.FileControlValidatedStatus;
                _backupConfigStatus = e.TSIDiscoveryInfo.ConfigStatus;
                _validatedBackupFile = e.TSIDiscoveryInfo.BackupFileNames;
                
            }
            else
            {
                BackupQueryStatusInit();
            }
            return true;
        }

        /// <summary>
        /// Spins without sleeping until TSCNet reports disconnected, then signals the first wait
        /// handle of the task.
        /// </summary>
        private static void WaitTSCNetDisconnect(object state)
        {
            TSIDisconnectTask task = (TSIDisconnectTask)state;

            do
            {
            } while (task.TSCSocket.IsConnected());

            ((AutoResetEvent)task.waitHandles[0]).Set();
        }
        /// <summary>
        /// Same pattern as above, but waits on the TSINet socket.
        /// </summary>
        private static void WaitTSINetDisconnect(object state)
        {
            TSIDisconnectTask task = (TSIDisconnectTask)state;

            do
            {
            } while (task.TSISocket.IsConnected());

            ((AutoResetEvent)task.waitHandles[0]).Set();
        }

        /// <summary>
        /// Spins until neither link reports connected, treating a null socket as already
        /// disconnected, then signals the first handle so WaitAll in WaitForDisconnect can return
        /// early.
        /// </summary>
        private static void WaitEXTPandTSCNetDisconnect(object state)
        {
            TSIDisconnectTask task = (TSIDisconnectTask)state;

            while ( (task.TSISocket != null && task.TSISocket.IsConnected())
               || (task.TSCSocket != null && task.TSCSocket.IsConnected()) )
            {
            }
            ((AutoResetEvent)task.waitHandles[0]).Set();
        }

        private void TSISocket_OnReceive(object sender, ReceiveEventArgs e)
        {
            Trace.TraceEvent("TSI (" + this.Name + "): Received TSI data of length " + e.ReceivedData.Length + ":");
            Trace.WriteBytes(e.ReceivedData);

            // Frames are recognised by prefix and exact length, so a frame with the right prefix
            // but a different length is ignored. For example, "ZPING" plus one character counts as
            // a heartbeat.
            string str = Encoding.Default.GetString(e.ReceivedData);
            if (str.StartsWith("ZPING") && str.Length == 6)
            {
                _hbDataCount++;
            }
            else if(str.StartsWith("YR") && str.Length == 13)
            {
                // YR layout: a hex date-mode digit at index 2, the year at 3–6, the month at 7–8
                // and the day at 9–10; the last two characters are not read. A non-hex or
                // non-digit character, or an impossible date, throws out of this handler.
                int dateMode = int.Parse(str.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
                _timeCodeDateMode = dateMode;
                
                int year = Int32.Parse(str.Substring(3, 4));
                int month = Int32.Parse(str.Substring(7, 2));
                int day = Int32.Parse(str.Substring(9, 2));

                _clockDate = new DateTime(year, month, day);
                // Setting Interval restarts the countdown of an enabled System.Timers.Timer, and
                // Enabled starts a stopped one. Either way the 5-second stale window begins again
                // from this frame.
                _clockSyncCheck.Interval = 5000;
                if (!_clockSyncCheck.Enabled) _clockSyncCheck.Enabled = true;
                _clockInSync = true;
                ReceivedClockDateFromTSI = true;
            }
            else if (str.StartsWith("TR") && str.Length == 15)
            {
                // The TR time frame is exactly 15 characters: "TR", a hex decode-control digit at
                // index 2, a reference-status digit at 3 (1 = reference good), then hh at 4–5, mm at 6–7, ss at 8–9, frames
                // at 10–11 and a rate code at 12–13. The final character is not read.
                var syncRef = str.Substring(2, 1);
                // The decode-control digit is a bit mask: bit 0 is sync to internal clock, bit 1
                // is hold on fault and bit 2 is compensate decode delay. For example, "5" (binary
                // 0101) turns sync and compensate on and hold off.
                int decodeCtrl = int.Parse(syncRef, System.Globalization.NumberStyles.HexNumber);
                _timeCodeSyncToInternalClock = ((decodeCtrl & 0x01) == 0x01);
                _timeCodeHoldOnFault = ((decodeCtrl & 0x02) == 0x02);
                _timeCodeCompensateDecodeDelay = ((decodeCtrl & 0x04) == 0x04);
                var rateRsv = str.Substring(3, 1);

                int refGood = int.Parse(rateRsv, System.Globalization.NumberStyles.HexNumber);
                // Only a digit of exactly 1 counts as a good reference; "0", "2" or any other
                // value reads as not good.
                _timeCodeReferenceGood = (refGood == 1);

                int hour = Int32.Parse(str.Substring(4, 2));
                int min = Int32.Parse(str.Substring(6, 2));
                int sec = Int32.Parse(str.Substring(8, 2));
                int frame = Int32.Parse(str.Substring(10, 2));
                // For example, a wire value of "29" becomes a rate of 30.
                int rate = Int32.Parse(str.Substring(12, 2)) + 1; // need to add one from original definition

                // The time is combined with the most recently received YR date, or with the
                // construction-time date if no YR frame has arrived yet.
                _clockTime = new TCTime(_clockDate.Year, _clockDate.Month, _clockDate.Day, hour, min, sec, frame, rate);
                _clockSyncCheck.Interval = 5000;
                if (!_clockSyncCheck.Enabled) _clockSyncCheck.Enabled = true;
                _clockInSync = true;
                ReceivedClockTimeFromTSI = true;
            }
        }

        private void TSISocket_OnSignedIn(object sender, NetworkEventArgs e)
        {
        }

        /// <summary>
        /// Either link failing aborts the whole connection: the scheduler and both sockets are
        /// stopped, then OnConnectFailed is raised. TSISocket_OnConnectFailed below does the same.
        /// </summary>
        private void TSCSocket_OnConnectFailed(object sender, EventArgs e)
        {
            if (scheduler != null)
            {
                Trace.LogError("TSI (" + this.Name + "): Unable to connect over TSCNet.  Shutting down TSINet connections.");
                scheduler.Stop();
            }

            if (TSCSocket != null) TSCSocket.Stop();
            if (TSISocket != null) TSISocket.Stop();

            if (OnConnectFailed != null)
                OnConnectFailed(this, new EventArgs());
        }

        private void TSISocket_OnConnectFailed(object sender, EventArgs e)
        {
            if (scheduler != null)
            {
                Trace.LogError("TSI (" + this.Name + "): Unable to connect over TSINet.  Shutting down TSCNet connections.");
                scheduler.Stop();
            }

            if (TSCSocket != null) TSCSocket.Stop();
            if (TSISocket != null) TSISocket.Stop();

            if (OnConnectFailed != null)
                OnConnectFailed(this, new EventArgs());
        }

        /// <summary>
        /// Requires a live scheduler reference. During an orderly Disconnect this handler has
        /// already been detached, so only an unexpected drop reaches it.
        /// </summary>
        private void TSISocket_OnDisconnect(object sender, NetworkEventArgs e)
        {
            frmTallySystem.mainFormControl.UpdateConnectionMenu();

            Trace.LogError("TSI (" + this.Name + "): TSINet connection disconnected.  Also disconnecting TSCNet.");

            /// If TSINet disconnects, the scheduler will disconnect TSCNet
            scheduler.ScheduleDisconnectNetwork();
        }

        /// <summary>
        /// A new TSINet session starts both counters from zero. RegisterID is queued only if the
        /// scheduler thread is still running.
        /// </summary>
        private void TSISocket_OnConnect(object sender, NetworkEventArgs e)
        {
            Trace.TraceEvent("event: tsisocket_onconnect");
            frmTallySystem.mainFormControl.UpdateConnectionMenu();
            _hbDataCount = 0;
            _rxDataCount = 0;

            Trace.TraceEvent("TSI (" + this.Name + "): Connection established on TSINet");
            if (t_SchedulerRun.IsAlive)
            {
                Trace.TraceEvent("TSI (" + this.Name + "): Scheduling register ID");
                scheduler.ScheduleRegisterID();
            }
            this.ConnectEvent = true;
        }

        private void TSCSocket_OnReceive(object sender, ReceiveEventArgs e)
        {
            Trace.TraceEvent("TSI (" + this.Name + "): Received console data of length " + e.ReceivedData.Length + ":");
            Trace.WriteBytes(e.ReceivedData);
            // Counted before parsing, so frames that fail to parse are counted too.
            _rxDataCount++;

            // ParseMessage runs outside the try, so only the handling below is protected by the
            // catch.
            ConsoleMessage.ConsoleMessageStruct msg = ConsoleMessage.ParseMessage(e.ReceivedData);
            try
            {
                if (msg.messageType == ConsoleMessage.ConsoleMessageType.SR)
                {
                    ConsoleMessage.UMDDeviceMsgStruct umdMsg = (ConsoleMessage.UMDDeviceMsgStruct)msg.messageData;

                    if (umdMsg._validDevice)
                    {
                        // The section becomes the serial ID when Utils.IsNumeric accepts it, and 1
                        // otherwise. For example, "2" gives 2 and an empty section gives 1.
                        int serialID = Utils.IsNumeric(umdMsg._section) ? Convert.ToInt32(umdMsg._section) : 1;
                        string serialNumber = umdMsg._serialNumber;

                        string prefix = null;
                        string grpName = null;
                        string realName = null;
                        StatusDeviceTypes legType = StatusDeviceTypes.UT_NONE;
                        UMDDevice umdDevice = null;
                        StatusDeviceTemplate.StatusDeviceInfo statusDeviceInfo = null;

                        // Splits at the first "::". For example, "G1::CamA" gives group "G1" and
                        // real name "CamA", and the group lookup below uses the real name.
                        if (umdMsg._displayName.Contains("::"))
                        {
                            int tIndex = umdMsg._displayName.IndexOf("::");
                            grpName = umdMsg._displayName.Substring(0, tIndex);
                            realName = umdMsg._displayName.Substring(tIndex + "::".Length);

                            umdDevice = Tables.GetUMDDevice(realName);
                            if (umdDevice != null && umdDevice.Port != null)
                            {
                                statusDeviceInfo = umdDevice.Port.GetStatusDeviceInfo();
                                legType = (StatusDeviceTypes)umdDevice.Port.GetStatusDeviceInfo().LegacyDeviceIndex;

                                // For these two types the real name is itself the serial ID:
                                // "G1::4" becomes display name "4" and serial ID 4. A non-numeric
                                // name throws and is caught by the outer catch.
                                if (legType == StatusDeviceTypes.UT_SVXV || legType == StatusDeviceTypes.UT_SVXVN)
                                {
                                    umdMsg._displayName = realName;
                                    serialID = Convert.ToInt32(umdMsg._displayName);
                                }
                                else if (statusDeviceInfo.IsScreenDevice || statusDeviceInfo.UseGroupName || statusDeviceInfo.UsePortPrefixInName)
                                {
                                    umdMsg._displayName = realName;
                                }
                            }
                        }

                        // Looks up again by the possibly shortened name. This lookup decides
                        // whether the frame is for a UMD device or for a GPI output or LED.
                        umdDevice = Tables.GetUMDDevice(umdMsg._displayName);

                        if (umdDevice != null && umdDevice.Port != null)
                        {
                            statusDeviceInfo = umdDevice.Port.GetStatusDeviceInfo();
                            if (statusDeviceInfo != null)
                            {
                                legType = (StatusDeviceTypes)statusDeviceInfo.LegacyDeviceIndex;
                            }
                            serialNumber = umdMsg._serialNumber;
                            // For this type a serial ending in A–D selects a sub-display. For
                            // example, "123C" gives 'C' - 'A' + 1 = 3 as the serial ID.
                            if (legType == StatusDeviceTypes.UT_DVXV4 && umdMsg._serialNumber.Length > 0 &&
                                (umdMsg._serialNumber.EndsWith("A", StringComparison.OrdinalIgnoreCase) ||
                                 umdMsg._serialNumber.EndsWith("B", StringComparison.OrdinalIgnoreCase) ||
                                 umdMsg._serialNumber.EndsWith("C", StringComparison.OrdinalIgnoreCase) ||
                                 umdMsg._serialNumber.EndsWith("D", StringComparison.OrdinalIgnoreCase)))
                            {
                                serialID = umdMsg._serialNumber[umdMsg._serialNumber.Length - 1].ToString().ToUpper()[0] - 'A' + 1;
                            }
                        }
                        else
                        {
                            // No UMD device matched, so "unit::name" is tried against each GPI
                            // output unit and then against each control panel's LEDs. The first
                            // match is updated and the method returns, skipping the UMD handling.
                            foreach (GPIOutputUnit ou in Tables.gpiOutList)
                            {
                                GPIOutput gpio = Tables.GetGPIOutput(ou.Name + "::" + umdMsg._displayName);
                                if (gpio != null)
                                {
                                    // An empty control text changes nothing, but the match still
                                    // ends processing. Otherwise a numeric value above 0 turns it
                                    // on and 0 or below turns it off; whitespace turns it off and
                                    // any other text turns it on. For example, "1" is on, "0" is
                                    // off and "ON" is on.
                                    if (!String.IsNullOrEmpty(umdMsg._controlText))
                                    {
                                        if (Utils.IsNumeric(umdMsg._controlText))
                                        {
                                            if (Convert.ToInt32(umdMsg._controlText) > 0)
                                            {
                                                gpio.LiveDisplay = new LiveStatus(true, gpio.DisplayColor);
                                            }
                                            else
                                            {
                                                gpio.LiveDisplay = new LiveStatus(false);
                                            }
                                        }
                                        else if (String.IsNullOrWhiteSpace(umdMsg._controlText))
                                        {
                                            gpio.LiveDisplay = new LiveStatus(false);
                                        }
                                        else
                                        {
                                            gpio.LiveDisplay = new LiveStatus(true, gpio.DisplayColor);
                                        }

                                        // The output grid is redrawn and the tree view node, found
                                        // by TSI ID, unit name and port index, gets the new on/off
                                        // state.
                                        frmTallySystem.GetGridView(GridType.GPI_OUTPUT).Invalidate();
                                        frmTallySystem.mainFormControl.SetGPIOutputStatusInTreeView(umdMsg._tsiID, ou.Name,
                                            umdMsg._portIdx, gpio.Name, gpio.DisplayColor, gpio.LiveDisplay.IsOn);
                                    }
                                    return;
                                }
                            }
                            foreach(CPanel cp in Tables.controlPanelList)
                            {
                                CPanelLED panel = Tables.GetLEDOutput(cp.Name + "::" + umdMsg._displayName);
                                if (panel != null)
                                {
                                    if (!String.IsNullOrEmpty(umdMsg._controlText))
                                    {
                                        if (Utils.IsNumeric(umdMsg._controlText))
                                        {
                                            if (Convert.ToInt32(umdMsg._controlText) > 0)
                                            {
                                                panel.LiveDisplay = new LiveStatus(true, panel.DisplayColor);
                                            }
                                            else
                                            {
                                                panel.LiveDisplay = new LiveStatus(false);
                                            }
                                        }
                                        else if (String.IsNullOrWhiteSpace(umdMsg._controlText))
                                        {
                                            panel.LiveDisplay = new LiveStatus(false);
                                        }
                                        else
                                        {
                                            panel.LiveDisplay = new LiveStatus(true, panel.DisplayColor);
                                        }

                                        // LEDs redraw the same GPI output grid and report under
                                        // their control panel's name.
                                        frmTallySystem.GetGridView(GridType.GPI_OUTPUT).Invalidate();
                                        frmTallySystem.mainFormControl.SetGPIOutputStatusInTreeView(umdMsg._tsiID, panel.ControlPanel.Name,
                                            umdMsg._portIdx, panel.Name, panel.DisplayColor, panel.LiveDisplay.IsOn);
                                    }
                                    return;
                                }
                            }
                        }

                        // Final device choice by port and serial. Screen devices use the port
                        // device of the group; group-name devices take the first UMD port device
                        // whose VIPGroupName equals the group and yields a device, falling back to
                        // the display name when there is no group; all others use the display
                        // name.
                        if(statusDeviceInfo != null)
                        {
                            if(statusDeviceInfo.IsScreenDevice)
                            {
                                umdDevice = Tables.GetUMDDevice(PortDeviceList.GetPortDevice(grpName, PortDeviceType.UMD), serialNumber, serialID);
                            }
                            else if(statusDeviceInfo.UseGroupName)
                            {
                                prefix = grpName;
                                if (!string.IsNullOrEmpty(prefix))
                                {
                                    foreach (PortDevice pd in PortDeviceList.umdPortDeviceList)
                                    {
                                        if (pd.VIPGroupName == prefix)
                                        {
                                            umdDevice = Tables.GetUMDDevice(pd, serialNumber, serialID);
                                            if (umdDevice != null)
                                                break;
                                        }
                                    }
                                }
                                else
                                    umdDevice = Tables.GetUMDDevice(umdMsg._displayName, serialNumber, serialID);
                            }
                            else // the rest uses GroupName + "::" + DeviceName to match the device
                                umdDevice = Tables.GetUMDDevice(umdMsg._displayName, serialNumber, serialID);
                        }
                        else // Unknown type.. use GroupName
                           umdDevice = Tables.GetUMDDevice(umdMsg._displayName, serialNumber, serialID);
                        
                        // Reuses an existing live-display object by updating its device and text,
                        // and creates one only when none exists.
                        if (umdDevice != null)
                        {
                            if (umdDevice.LiveDisplayContent != null)
                            {
                                umdDevice.LiveDisplayContent.UMDDevice = umdDevice;
                                umdDevice.LiveDisplayContent.DisplayText = umdMsg._controlText;
                            }
                            else
                            {
                                umdDevice.LiveDisplayContent = new UMDDevice.UMDDeviceLiveDisplayObject(umdDevice, umdMsg._controlText);
                            }

                            frmTallySystem.GetGridView(GridType.UMD_DEVICE).Invalidate();

                            // Pushes the text to every monitor wall. A single display tile is
                            // updated when it references the same port and serial ID and the
                            // section is "1", "2" or "3"; a quad tile is updated through the A–D
                            // suffix of the serial.
                            foreach (MonitorWall m in Tables.monitorWallList)
                            {
                                foreach (LayoutObject o in m.Layout.GridObjects)
                                {
                                    if (o is DisplayObject)
                                    {
                                        if (o.ReferencedObject != null && ((UMDDevice)o.ReferencedObject).Port == umdDevice.Port &&
                                             ((UMDDevice)o.ReferencedObject).SerialID == umdDevice.SerialID)
                                        {
                                            DisplayObject d = (DisplayObject)o;

                                            statusDeviceInfo = umdDevice.Port.GetStatusDeviceInfo();
                                            if (statusDeviceInfo != null && (umdMsg._section == "1" || umdMsg._section == "2" || umdMsg._section == "3"))
                                            {
                                                d.SetSectionText(Convert.ToInt32(umdMsg._section), umdMsg._controlText);
                                            }
                                        }
                                    }
                                    else if (o is Quad16x9Object)
                                    {
                                        Quad16x9Object d = (Quad16x9Object)o;

                                        for (int i = 0; i < d.TotalObjects; i++)
                                        {
                                            if (d.GetContainerItem(i).displayObject.ReferencedObject == umdDevice)
                                            {
                                                if (!string.IsNullOrEmpty(umdMsg._serialNumber) && umdMsg._serialNumber.Length >= 2)
                                                    if (umdMsg._serialNumber.EndsWith("A", StringComparison.OrdinalIgnoreCase) ||
                                                        umdMsg._serialNumber.EndsWith("B", StringComparison.OrdinalIgnoreCase) ||
                                                        umdMsg._serialNumber.EndsWith("C", StringComparison.OrdinalIgnoreCase) ||
                                                        umdMsg._serialNumber.EndsWith("D", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        // Suffix A–D maps to section 1–4. Only the first
                                                        // matching sub-item of each quad is updated.
                                                        d.SetSectionText(umdMsg._serialNumber[umdMsg._serialNumber.Length - 1].ToString().ToUpper()[0] - 'A' + 1, umdMsg._controlText);
                                                        break;
                                                    }
                                            }
                                        }
                                    }
                                }
                            }
                            // The layout grid is redrawn once, after all walls have been updated.
                            frmTallySystem.mainFormControl.MonitorWallLayoutGridInvalidate();
                        }
                    }
                }
                else if (msg.messageType == ConsoleMessage.ConsoleMessageType.GR)
                {
                    // GPI input state: a numeric status above 0 is on, and any non-numeric
                    // non-empty status is on. An empty status or a numeric value of 0 or below is
                    // off. For example, "3" is on and "0" is off.
                    ConsoleMessage.GPIInputMsgStruct gpiInMsg = (ConsoleMessage.GPIInputMsgStruct)msg.messageData;

                    bool t_flag = false;
                    if (Utils.IsNumeric(gpiInMsg._status))
                    {
                        if (Convert.ToInt32(gpiInMsg._status) > 0)
                        {
                            t_flag = true;
                        }
                    }
                    else if (!String.IsNullOrEmpty(gpiInMsg._status))
                    {
                        t_flag = true;
                    }
                    frmTallySystem.mainFormControl.SetGPIInputStatusInTreeView(gpiInMsg._tsiID, gpiInMsg._portIdx, gpiInMsg._inputAddress, t_flag);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex);
            }
        }

        /// <summary>
        /// Mirrors the TSINet handler: a TSCNet drop makes the scheduler tear down both links.
        /// </summary>
        private void TSCSocket_OnDisconnect(object sender, NetworkEventArgs e)
        {
            frmTallySystem.mainFormControl.UpdateConnectionMenu();

            Trace.LogError("TSI (" + this.Name + "): TSCNet connection disconnected.  Also disconnecting TSINet.");

            scheduler.ScheduleDisconnectNetwork();
        }

        private void TSCSocket_OnConnect(object sender, NetworkEventArgs e)
        {
            Trace.TraceEvent("event: tscsocket_onconnect");
            frmTallySystem.mainFormControl.UpdateConnectionMenu();

            Trace.TraceEvent("TSI (" + this.Name + "): Connection established on TSCNet");
            // Console registration is queued only while the scheduler thread runs. The TSCNet
            // keep-alive re-sends the same registration later.
            if (t_SchedulerRun.IsAlive)
            {
                Trace.TraceEvent("TSI (" + this.Name + "): Scheduling register console");
                scheduler.ScheduleRegisterConsole();
            }
        }

        /// <summary>
        /// Polls TSISocket.IsLoggedIn, but only while a scheduler thread exists and is alive.
        /// </summary>
        private void tmr_LicenseCheck_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (t_SchedulerRun != null && t_SchedulerRun.IsAlive)
            {
                TSISocket.IsLoggedIn();
            }
        }

        protected virtual void ConnectFailedHandler(EventArgs e)
        {
            if (OnConnectFailed != null)
                OnConnectFailed(this, e);
        }

        /// <summary>
        /// method: BackupConfiguration
        /// description: A method to start a backup process after the TSI update process is completed
        /// check whether a backup process is still running
        /// </summary>
        public void BackupConfiguration()
        {
            // Prevents two backups from overlapping: while one is running the call returns without
            // starting another.
            if (_backupProcess != null && _backupProcess.IsBackupRunning())
            {
                Trace.TraceEvent("Call to BackupConfiguration(): A previous backup process is still running...");
                return;
            }
            if (Backup)
            {
                // Starts a backup only when Backup mode is on and keeps the returned process so
                // the check above and StopBackupProcess can reach it.
                _backupProcess = frmTallySystem.mainFormControl.StartBackupAfterUpload(this);
            }
        }

        public void StopBackupProcess()
        {
            // Stops a running backup, then clears the reference whether or not one was running.
            if (_backupProcess != null && _backupProcess.IsBackupRunning())
            {
                _backupProcess.Stop();
            }
            _backupProcess = null;
        }

        /// <summary>
        /// Starts with a 512-address window at the device's numeric GPI base, or at 0 if the base
        /// is not numeric. Any other GPI port device whose base falls inside the window trims the
        /// top to just below it, and the result is the remaining address count, or -1 for a null
        /// device or an empty window.
        /// </summary>
        public int CalculateV4211Size(PortDevice virt4211PD)
        {
            int minVGPIAddress = 0;
            int maxVGPIAddress = minVGPIAddress + 512 - 1;
            if (virt4211PD != null)
            {
                if (Utils.IsNumeric(virt4211PD.GPIBaseAddress))
                {
                    minVGPIAddress = Convert.ToInt32(virt4211PD.GPIBaseAddress);
                    maxVGPIAddress = minVGPIAddress + 512 - 1;
                }
                foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList)
                {
                    if (pd != virt4211PD)
                    {
                        if (Utils.IsNumeric(pd.GPIBaseAddress))
                        {
                            int BaseAddr = Convert.ToInt32(pd.GPIBaseAddress);

                            // For example, base 100 gives the window 100–611. Another device at
                            // 300 trims it to 100–299, giving 200, and a device at 400 is then
                            // outside the window. A device at 100 would leave nothing and give -1.
                            if (BaseAddr <= maxVGPIAddress && BaseAddr >= minVGPIAddress)
                            {
                                maxVGPIAddress = (BaseAddr - 1);
                            }
                        }
                    }
                }
                if (maxVGPIAddress < minVGPIAddress)
                    return -1;
                else
                    return maxVGPIAddress - minVGPIAddress + 1;
            }
            else
                return -1;
        }

        public int CalculateVGPISize()
        {
            int par_addr = -1; int tcp_addr = -1; int gpi_addr = 0;
            int gpi_addr_low = 4096;

            // Only this TSI's devices count. The last parallel 4212 block and the last virtual TCP
            // block found are kept, while gpi_addr_low tracks the lowest block of either type,
            // starting at 4096.
            foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList)
            {
                if (pd.TSISystem == this)
                {
                    // find parallel 4212 output #
                    if (pd.Type == PortDeviceType.PARALLEL_4212)
                    {
                        if (Utils.IsNumeric(pd.ParallelAddressBlock))
                        {
                            par_addr = Convert.ToInt32(pd.ParallelAddressBlock);
                            if (par_addr < gpi_addr_low)
                                gpi_addr_low = par_addr;
                        }
                    }
                    // find virtual 4212 output #
                    else if (pd.Type == PortDeviceType.VIRTUAL_GPI_TCPIP)
                    {
                        if (Utils.IsNumeric(pd.ParallelAddressBlock))
                        {
                            tcp_addr = Convert.ToInt32(pd.ParallelAddressBlock);
                            if (tcp_addr < gpi_addr_low)
                                gpi_addr_low = tcp_addr;
                        }
                    }
                }
            }

            // Both types present: if the virtual block lies below the parallel one, the size is
            // their difference, for example parallel 1024 and virtual 0 gives 1024. With only a
            // parallel block, or with neither, the result is -1.
            if (par_addr >= 0)
            {
                if (tcp_addr >= 0)
                    if (tcp_addr > par_addr)
                        gpi_addr = 4096 - gpi_addr_low - (tcp_addr - par_addr);   // Parallel is not the start physical port => Virtual is the high port!
                    else
                        gpi_addr = par_addr - tcp_addr;
                else
                    gpi_addr = -1;
            }
            else
            {
                // Only a virtual block: it extends from the lowest block up to 4096, so virtual
                // 512 gives 3584.
                if (tcp_addr >= 0)
                    gpi_addr = 4096 - gpi_addr_low;
                else
                    gpi_addr = -1;
            }
            return gpi_addr;
        }


        public override string EntryInfo
        {
            get
            {
                // Appends the active flag, backup flag, interface number and IP to the base text,
                // one per CRLF-terminated line.
                return string.Format("{0}\r\nActive?: {1}\r\nBackup?: {2}\r\nInterface #: {3}\r\nIP Address: {4}\r\n", base.EntryInfo, Active.ToString(), Backup.ToString(), this.InterfaceNumber, this.IPAddress);
            }
        }

        /// <summary>
        /// Update Date/time in the internal represenstation to track the TSI time
        /// </summary>
        /// <param name="milliseconds">adjust this value in millisecond unit</param>
        public void IncrementClockTime(int milliseconds)
        {
            // Advances the tracked time, then recomputes the date from its year, month and day, so
            // stepping past midnight also moves ClockDate. The sync flags and the timer are not
            // touched.
            _clockTime.AddMilliseconds(milliseconds);
            _clockDate = new DateTime(_clockTime.Year, _clockTime.Month, _clockTime.Day);
        }
        public DateTime ClockDate
        {
            get { return _clockDate; }
        }
        public TCTime ClockTime
        {
            get { return _clockTime; }
        }
        /// <summary>
        /// The setter lets callers force the flag. The next clock frame sets it back to true and
        /// the timer clears it after 5 seconds without frames.
        /// </summary>
        public bool ClockInSync
        {
            get { return _clockInSync; }
            set { _clockInSync = value; }
        }
        /// <summary>
        /// This flag and the next two come from the bits of the last TR frame's decode-control
        /// digit.
        /// </summary>
        public bool TCSyncToInternalClock
        {
            get
            {
                return _timeCodeSyncToInternalClock;
            }
        }
        public bool TCHoldOnPortFault
        {
            get
            {
                return _timeCodeHoldOnFault;
            }
        }
        public bool TCCompensateDecodeDelay
        {
            get
            {
                return _timeCodeCompensateDecodeDelay;
            }
        }
        public bool TCReferenceGood
        {
            get
            {
                return _timeCodeReferenceGood;
            }
        }
        /// <summary>
        /// Returns -1 until a YR frame has arrived; after that it holds that frame's hex date-mode
        /// digit.
        /// </summary>
        public int TCDateMode
        {
            get
            {
                return _timeCodeDateMode;
            }
        }

        /// <summary>
        /// Set by TR frames, and by YR frames for the date flag below. The sync-check timer clears
        /// both flags when frames stop arriving.
        /// </summary>
        public bool ReceivedClockTimeFromTSI
        {
            get { return _recvClockTimeFromTSI; }
            set { _recvClockTimeFromTSI = value; }
        }
        public bool ReceivedClockDateFromTSI
        {
            get { return _recvClockDateFromTSI; }
            set { _recvClockDateFromTSI = value; }
        }
    }
}
