/*
 * Queues outbound requests for a TSI unit and turns them into protocol packets on a worker loop.
 * Each producer method builds a MessageRequest and applies the upload filter (allMsgSend plus
 * selectedMsgLookup) at the moment it is called. It then adds the request to messageQ under
 * queueLock; a few handshake requests jump to the front. MessageSchedulerRun pops one request per
 * pass and builds its bytes with TSIProtocol, passing them to the MessageSend instance that runs
 * on t_MessageSend; local commands such as disconnect, progress form and quit it handles itself.
 * Upload completion, failure and per-message notifications come back through MessageSend events
 * that update Session and MsgSendCounter.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using TallyConsoleApplication;
using System.Collections;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// Owns the request queue, the filter state and the MessageSend worker for one TSISystem. The
    /// fields below are shared between the threads that call the Schedule methods and the thread
    /// that runs MessageSchedulerRun.
    /// </summary>
    public class MessageScheduler
    {
        /// <summary>
        /// The TSISystem passed to the constructor. The WAIT_TO_DISCONNECT case calls its
        /// WaitForDisconnect and reads its IPAddress for the debug log.
        /// </summary>
        TSISystem _tsi = null;
        /// <summary>
        /// Pending requests in dispatch order, with index 0 taken first. Every read and write of
        /// this list in this class happens under queueLock. Outside code that touches this public
        /// list needs the same lock, because the scheduler loop removes from it concurrently.
        /// </summary>
        public List<MessageRequest> messageQ;
        /// <summary>
        /// Connection used for protocol traffic other than console register and unregister. It is
        /// captured from tsi.TSISocket in the constructor, so a socket object assigned to the
        /// TSISystem later is not seen here.
        /// </summary>
        public Network TSINetConnection;
        /// <summary>
        /// Connection for REGISTER_CONSOLE and UNREGISTER_CONSOLE. It may be null; those requests
        /// are then dequeued without sending, and DISCONNECT skips it.
        /// </summary>
        public Network TSCNetConnection;
        /// <summary>
        /// Lock object guarding messageQ. It is held only for a single insert, add, clear or pop,
        /// and never while a message is built or sent, so producers are not blocked by slow sends.
        /// </summary>
        public Object queueLock;
        /// <summary>
        /// Thread running MessageSend.Start. The constructor starts it, and the SCHEDULER_QUIT case
        /// joins it after telling the sender to stop.
        /// </summary>
        public Thread t_MessageSend;
        /// <summary>
        /// Bundle of this scheduler, its MessageSend and an optional form. Because it is a struct,
        /// GetInitObject hands out copies rather than a shared reference.
        /// </summary>
        MessageSchedulerInitObject initObject;
        /// <summary>
        /// Loop condition for MessageSchedulerRun. It is reset to false when the loop starts.
        /// Within this class only the SCHEDULER_QUIT case sets it to true, which makes that pass
        /// the last one.
        /// </summary>
        public bool quitFlag;
        /// <summary>
        /// Cleared when MessageSchedulerRun starts and set by the SCHEDULER_PENDING_QUIT case.
        /// Setting it does not end the loop, which keeps draining requests.
        /// </summary>
        private bool pendingQuitFlag;
        private int _msgSendCounter;
        public bool allMsgSend;    // If this is true, send all messages, if this is false, send only messages that are true from the selectedMsgLookup 
        /// <summary>
        /// Per-group switches, consulted only when allMsgSend is false. The dictionary starts
        /// empty, and the Schedule methods read groups through the indexer. Every group a method
        /// checks must therefore have an entry before a filtered upload, or KeyNotFoundException is
        /// thrown on the caller's thread.
        /// </summary>
        public Dictionary<frmTallySystem.MsgGroups, bool> selectedMsgLookup;
        /// <summary>
        /// Incremented once for each NotifyMsgSend event from the sender. Nothing in this class
        /// resets it, so the setter is the only way to bring it back to 0 between uploads.
        /// </summary>
        public int MsgSendCounter { get { return _msgSendCounter; } set {_msgSendCounter = value;} }

        public delegate void DisconnectHandler(object sender, DisconnectEventArgs e);    // Define my event handler
        /// <summary>
        /// Raised by OnDisconnect from the scheduler loop thread once a DISCONNECT request has been
        /// processed. By then both connections have been stopped and the sender queue has been
        /// flushed.
        /// </summary>
        public event DisconnectHandler Disconnect;

        /// <summary>
        /// Argument object for the scheduler loop. MessageSchedulerRun casts its object parameter
        /// to this type and takes both the scheduler and the sender from it.
        /// </summary>
        public struct MessageSchedulerInitObject
        {
            public MessageScheduler messageScheduler;
            public MessageSend messageSender;
            public frmTallySystem ts;
        }

        public TSISystem GetTSISystem()
        {
            return _tsi;
        }

        /// <summary>
        /// Stores ts into the retained initObject and returns a copy of the whole struct. Because
        /// ts defaults to null, a call without an argument also clears the stored form. The copy
        /// carries this scheduler and its MessageSend, which is what MessageSchedulerRun reads from
        /// its parameter.
        /// </summary>
        public MessageSchedulerInitObject GetInitObject(frmTallySystem ts = null)
        {
            initObject.ts = ts;
            return initObject;
        }

        /// <summary>
        /// Request kinds understood by MessageSchedulerRun. Most become a protocol packet sent over
        /// a connection. DISCONNECT, WAIT_TO_DISCONNECT, SCHEDULER_QUIT, SCHEDULER_PENDING_QUIT,
        /// SHOW_PROGRESS_BAR and CLOSE_PROGRESS_BAR are instead handled locally on the scheduler
        /// thread without building a packet.
        /// </summary>
        public enum MessageCommand {
            ZPING,
            REGISTER_ID,
            UNREGISTER_ID,
            DISCONNECT,
            WAIT_TO_DISCONNECT,
            SCHEDULER_QUIT,
            SCHEDULER_PENDING_QUIT,
            START_TSI_CONFIG,               // Start Upload Command
            END_TSI_CONFIG,                 // End Upload Command
            SHOW_PROGRESS_BAR,
            CLOSE_PROGRESS_BAR,
            UPDATE_RESOURCE_DEVICE,
            UPDATE_INTERCONNECT,
            UPDATE_RESOURCE_ITEM_NAME,
            UPDATE_RESOURCE_OUTPUT_CONTROL,
            UPDATE_PARALLEL_PORT_ADDRESSES,
            UPDATE_DISPLAY_UNIT,
            UPDATE_DISPLAY_UNIT_IP,
            UPDATE_DISPLAY_UNIT_CONTROL,
            UPDATE_DISPLAY_UNIT_ATTRIBUTE,
            UPDATE_GPIOUT,
            UPDATE_GPIOUT_CONTROL,
            UPDATE_RCP_LED,
            UPDATE_RCP_LED_CONTROL,
            UPDATE_PARALLEL_4212_DEVICE,
            UPDATE_VIRTUAL_GPI_DEVICE,
            UPDATE_GPIO_DEVICE_TYPE,
            CLEAR_TALLY_DESTINATION,
            UPDATE_TALLY_DESTINATION,
            UPDATE_TALLY_AREA,
            UPDATE_GLOBAL_VARS,
            UPDATE_STATUS_DEVICE_STATIC_VARS,
            UPDATE_STATUS_DEVICE_TEXT_OVERRIDE,
            REGISTER_CONSOLE,
            UNREGISTER_CONSOLE,
            LICENSE_CHECK,
            UPDATE_TCPIP,
            GET_STATUS_REQUEST,
            DIRECT_DISPLAY_MESSAGE,
            CONSOLE_CAPABILITY,
            PROPERTIES_ROUTER,
            PROPERTIES_IO,
            BACKUP_CONFIGURATION,

            // Time Management
            QUERY_TSI_DATE,
            QUERY_TSI_TIME,
            SET_TSI_DATE,
            SET_TSI_TIME,
            DETECT_CARD
        }

        /// <summary>
        /// Progress data carried with each request and passed unchanged to MessageSend.SendMessage.
        /// Callers give msgIndex as a 1-based position within msgTotal: the third of eight resource
        /// devices is 3 of 8, and single messages use 1 of 1.
        /// </summary>
        public struct MessageProgress
        {
            public ProgressState state;
            public bool invokeProgressBar;
            public int msgIndex;
            public int msgTotal;
        }

        /// <summary>
        /// Builds the empty queue with allMsgSend true and creates the MessageSend bound to this
        /// scheduler. It then subscribes to the sender's three events and starts the sender thread
        /// at once. Handlers are attached before Start, so they are in place from the sender's
        /// first message. This constructor does not start the scheduler loop itself;
        /// MessageSchedulerRun has to be run with an init object.
        /// </summary>
        public MessageScheduler(TSISystem tsi)
        {
            _tsi = tsi;
            TSINetConnection = tsi.TSISocket;
            TSCNetConnection = tsi.TSCSocket;

            queueLock = new Object();
            messageQ = new List<MessageRequest>();
            // With allMsgSend true every Schedule method enqueues without checking groups, so the
            // empty selectedMsgLookup is never indexed until a caller turns filtering off.
            allMsgSend = true;
            selectedMsgLookup = new Dictionary<frmTallySystem.MsgGroups, bool>();
            initObject.messageScheduler = this;
            // MessageSend receives this scheduler, so the two objects reference each other for
            // their whole lifetime.
            initObject.messageSender = new MessageSend(this);
            initObject.messageSender.FinishedSendingConfig += new MessageSendHandler(messageSender_FinishedSendingConfig);
            initObject.messageSender.FailedSendingConfig += new MessageSendHandler(messageSender_FailedSendingConfig);
            initObject.messageSender.NotifyMsgSend += new MessageSendHandler(messageSender_NotifyMsgSend);
            // The sender thread is started with the sender's own init object, not with this
            // class's initObject.
            t_MessageSend = new Thread(new ParameterizedThreadStart(initObject.messageSender.Start));
            t_MessageSend.Start(initObject.messageSender.GetInitObject());
        }

        /// <summary>
        /// Records that an upload to the TSI was attempted today and that it did not succeed. It
        /// runs on whichever thread MessageSend raises the event on.
        /// </summary>
        private void messageSender_FailedSendingConfig(object sender, MessageSendEventArgs e)
        {
            Session.UploadedToTSIToday = true;
            Session.LastUploadSuccessful = false;
        }

        /// <summary>
        /// Records a completed upload: both Session flags are set, and LastUploadSuccessful becomes
        /// true.
        /// </summary>
        private void messageSender_FinishedSendingConfig(object sender, MessageSendEventArgs e)
        {
            Session.UploadedToTSIToday = true;
            Session.LastUploadSuccessful = true;
        }

        /// <summary>
        /// Counts each message the sender reports as sent.
        /// </summary>
        private void messageSender_NotifyMsgSend(object sender, MessageSendEventArgs e)
        {
            MsgSendCounter++;
        }

        /// <summary>
        /// Drops every request still waiting in messageQ. A request the loop has already popped is
        /// not affected. Nothing already handed to MessageSend is affected either; the sender's
        /// queue is emptied separately through FlushMessageSendQueue.
        /// </summary>
        public void FlushMessageScheduler()
        {
            lock (queueLock)
            {
                messageQ.Clear();
            }
        }

        /// <summary>
        /// Queues a ping that waits for a response, placed at the front so it runs before pending
        /// upload traffic. Front insertion means the most recent front-inserted request runs first.
        /// For example, SchedulePing followed by ScheduleRegisterID leaves the register request
        /// ahead of the ping.
        /// </summary>
        public void SchedulePing()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.ZPING;
            request.waitForResponse = true;
            request.msgProgress.invokeProgressBar = false;
            lock (queueLock)
            {
                messageQ.Insert(0, request);
            }
        }

        /// <summary>
        /// Queues the console capability query at the front with waitForResponse true, so it goes
        /// out ahead of anything already waiting.
        /// </summary>
        public void ScheduleConsoleCapability()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.CONSOLE_CAPABILITY;
            request.waitForResponse = true;
            request.msgProgress.invokeProgressBar = false;
            lock (queueLock)
            {
                messageQ.Insert(0, request);
            }
        }

        /// <summary>
        /// Inserted at the front like the ping. The session ID is not captured here; the loop reads
        /// it from TSINetConnection when it dispatches the request.
        /// </summary>
        public void ScheduleRegisterID()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.REGISTER_ID;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = false;
            lock (queueLock)
            {
                messageQ.Insert(0, request);
            }
        }

        /// <summary>
        /// Appended rather than inserted at the front, so unregistering follows every request
        /// already queued, including an upload in progress.
        /// </summary>
        public void ScheduleUnRegisterID()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UNREGISTER_ID;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Inserted at the front. It is dispatched on TSCNetConnection and skipped if that
        /// connection is null when the loop reaches it.
        /// </summary>
        public void ScheduleRegisterConsole()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.REGISTER_CONSOLE;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = false;
            lock (queueLock)
            {
                messageQ.Insert(0, request);
            }
        }

        /// <summary>
        /// Appended behind pending work. Like registration it goes to TSCNetConnection and is
        /// skipped when that connection is null.
        /// </summary>
        public void ScheduleUnRegisterConsole()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UNREGISTER_CONSOLE;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Appends a quit request, so every request already in the queue is dispatched first. When
        /// the loop reaches it, the loop stops MessageSend, joins its thread and then ends.
        /// Requests added after it stay in messageQ.
        /// </summary>
        public void Stop()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.SCHEDULER_QUIT;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Appends a pending-quit marker. Processing it only sets pendingQuitFlag and logs, and the
        /// loop keeps taking requests afterwards.
        /// </summary>
        public void PendingStop()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.SCHEDULER_PENDING_QUIT;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Appended, so the disconnect happens only after everything queued before it has been
        /// handed to the sender. The sender's own queue is flushed at that point, so messages it
        /// had not yet sent are discarded.
        /// </summary>
        public void ScheduleDisconnectNetwork()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.DISCONNECT;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Unlike ScheduleDisconnectNetwork, the loop first waits until the sender queue is empty.
        /// It then waits on the TSISystem for the disconnect instead of closing the sockets itself,
        /// and raises no Disconnect event.
        /// </summary>
        public void ScheduleWaitToDisconnectNetwork()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.WAIT_TO_DISCONNECT;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Queued in line with the other requests, so the progress form is hidden only after every
        /// earlier request has been passed to the sender.
        /// </summary>
        public void ScheduleCloseProgressBar()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.CLOSE_PROGRESS_BAR;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Queued in line like the close request, so the form appears only when the loop reaches
        /// this point in the queue.
        /// </summary>
        public void ScheduleShowProgressBar()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.SHOW_PROGRESS_BAR;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Reads allMsgSend when called: a full upload carries the marker text "ZCFG:START", and a
        /// filtered one carries an empty string. The loop passes either one to StartUpload. Set
        /// allMsgSend and selectedMsgLookup before calling this, and leave them unchanged until
        /// ScheduleEndTSIConfiguration, because every Schedule method in between reads them as it
        /// runs.
        /// </summary>
        public void ScheduleStartTSIConfiguration()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.START_TSI_CONFIG;
            if (allMsgSend)
            {
                request.msgData = "ZCFG:START";
            }
            else
            {
                request.msgData = "";
            }
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Queues a backup request holding the given TSISystem. When it is dispatched, the loop
        /// passes a null payload to SendMessage with waitForResponse forced to false.
        /// </summary>
        public void ScheduleBackupConfiguration(TSISystem tsi)
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.BACKUP_CONFIGURATION;
            request.msgData = tsi;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// End-marker counterpart of ScheduleStartTSIConfiguration. The marker is chosen from
        /// allMsgSend in the same way and passed to StopUpload.
        /// </summary>
        public void ScheduleEndTSIConfiguration()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.END_TSI_CONFIG;
            if (allMsgSend)
            {
                request.msgData = "ZCFG:END";
            }
            else
            {
                request.msgData = "";
            }
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Enqueues one resource device definition as item i of n. During a filtered upload it is
        /// sent only when DEVICE_DEFINITIONS is selected.
        /// </summary>
        public void ScheduleUpdateResourceDevice(PortDevice portDevice, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.DEVICE_DEFINITIONS] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_RESOURCE_DEVICE;
            request.msgData = portDevice;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.RESOURCE_DEVICE;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        public void ScheduleUpdateInterconnect(Interconnect signal, bool removeDevice, int i, int n)
        {
            // A filtered upload skips this only when both SOURCE_DEFINITIONS and
            // SIGNAL_INTERCONNECT are off; either group alone lets the interconnect through.
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] == false) && (selectedMsgLookup[frmTallySystem.MsgGroups.SIGNAL_INTERCONNECT] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_INTERCONNECT;
            Interconnect toBeSent;
            // A removal carries only the name: a fresh Interconnect with Name copied and every
            // other member left at its default. The caller's object is not modified.
            if (removeDevice)
            {
                toBeSent = new Interconnect();
                toBeSent.Name = signal.Name;
            }
            else
            {
                toBeSent = signal;
            }
            request.msgData = toBeSent;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.INTERCONNECT;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        public void ScheduleUpdateResourceItem(ResourceItemType ioType, ResourceItemIO resource, string deviceName, string level, int i, int n, string function, string line)
        {
            // Logs every call, with the caller's function and line, to the file log, including
            // calls the filter then drops.
            Utils.WriteErrorLog1(string.Format("col=Type={0} Device={1} Name={2},{3},{4} ", ioType, deviceName, resource.DisplayedName, resource.ShortName, resource.LongName), Utils.__FUNCTION__("ScheduleUpdateResourceItem") + " called from " + function, line, Utils.ErrorLogMode.FILE);
            // With INPUT_OUTPUT_NAMES off, the item is still sent when SOURCE_DEFINITIONS is on
            // and the resource's own IOType is INPUT. An OUTPUT item with only SOURCE_DEFINITIONS
            // selected is therefore logged and skipped. The test reads resource.IOType, not the
            // ioType argument.
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.INPUT_OUTPUT_NAMES] == false))
            {
                if ((selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] == false) || (resource.IOType != ResourceItemType.INPUT))
                {
                    Utils.WriteErrorLog1(string.Format("allMsg={0} IoName={1} SD={2} Type={3} ", allMsgSend,
                        selectedMsgLookup[frmTallySystem.MsgGroups.INPUT_OUTPUT_NAMES], selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS], resource.IOType), function, line, Utils.ErrorLogMode.FILE);
                    return;
                }
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_RESOURCE_ITEM_NAME;
            request.msgData = resource;
            // The order ioType, deviceName, level has to match the casts in the
            // UPDATE_RESOURCE_ITEM_NAME case of the loop.
            request.msgParameters = new object[]{ioType, deviceName, level};
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.RESOURCE_ITEM_NAME;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        public void ScheduleUpdateResourceOutputControl(Destination dest, int i, int n)
        {
            // When filtering is on and OUTPUT_CONTROLS is off, the output's device name decides
            // which group lets it through. A device named "*_DA" needs SOURCE_DEFINITIONS; any
            // other name needs DESTINATION_DEFINTIONS. ReadSwitcherRouterName fills the three
            // strings from dest.DeviceOutput, and only deviceName is tested.
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.OUTPUT_CONTROLS] == false))
            {
                string deviceName = "";
                string level = "";
                string tempLevelName = "";
                Utils.ReadSwitcherRouterName(dest.DeviceOutput, ref deviceName, ref tempLevelName, ref level);
                if (deviceName == "*_DA")
                {
                    // Special Case, treat as a Source
                    if (selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] == false)
                    {
                        return;
                    }
                }
                else if (selectedMsgLookup[frmTallySystem.MsgGroups.DESTINATION_DEFINTIONS] == false)
                {
                    return;
                }
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_RESOURCE_OUTPUT_CONTROL;
            request.msgData = dest;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.RESOURCE_OUTPUT_CONTROL;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Queues a display unit IP update, gated on the UMDS group. msgParameters holds
        /// removeDevice, ip and sendAsScreenDevice in the order the UPDATE_DISPLAY_UNIT_IP case
        /// casts them.
        /// </summary>
        public void ScheduleUpdateDisplayUnitIP(UMDDevice displayUnit, bool removeDevice, IPAddress ip,bool sendAsScreenDevice, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.UMDS] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.msgParameters = new object[]{removeDevice, ip, sendAsScreenDevice};
            request.cmd = MessageCommand.UPDATE_DISPLAY_UNIT_IP;
            request.msgData = displayUnit;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.DISPLAY_UNIT;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Same UMDS gating as the IP variant. msgParameters holds removeDevice and then
        /// sendAsScreenDevice, which the loop reads back as two bools.
        /// </summary>
        public void ScheduleUpdateDisplayUnit(UMDDevice displayUnit, bool removeDevice, bool sendAsScreenDevice, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.UMDS] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_DISPLAY_UNIT;
            request.msgData = displayUnit;
            request.waitForResponse = false;
            request.msgParameters = new object[] { removeDevice, sendAsScreenDevice};
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.DISPLAY_UNIT;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Entry is logged before the UMDS filter is applied. The request is queued only when the
        /// display unit's SectionWidth is positive. A zero or negative width writes an error line
        /// to the debug output, and nothing is sent.
        /// </summary>
        public void ScheduleUpdateDisplayUnitControl(UMDDevice displayUnit, StatusDeviceControlSelection statusSelection, int i, int n)
        {
            Utils.WriteDebugOutput05((int)(Utils.ProtocLogLevel.LOW), true, string.Format("{0} ", Utils.__FUNCTION__("ScheduleUpdateDisplayUnitControl")));
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.UMDS] == false))
            {
                return;
            }
            Utils.WriteDebugOutput05((int)(Utils.ProtocLogLevel.LOW), false, string.Format("{0} ", Utils.__LINE__(639))); 
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_DISPLAY_UNIT_CONTROL;
            request.msgData = displayUnit;
            request.waitForResponse = false;
            request.msgParameters = new object[] { statusSelection };
            if (displayUnit.SectionWidth > 0)
            {
                Utils.WriteDebugOutput05((int)(Utils.ProtocLogLevel.LOW), false, string.Format("{0} ", Utils.__LINE__(649)));
                request.msgProgress.invokeProgressBar = true;
                request.msgProgress.msgIndex = i;
                request.msgProgress.msgTotal = n;
                request.msgProgress.state = ProgressState.DISPLAY_UNIT;
                lock (queueLock)
                {
                    messageQ.Add(request);
                }
            }
            else
            {
                Utils.WriteDebugOutput05((int)(Utils.ProtocLogLevel.LOW), false, string.Format("err:{0} ", Utils.__LINE__(671)));
            }
        }

        /// <summary>
        /// Gated on UMDS, and queued only when displayUnit.Section is positive. A Section of 0 or
        /// less drops the request without any log entry.
        /// </summary>
        public void ScheduleUpdateDisplayUnitAttribute(UMDDevice displayUnit, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.UMDS] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_DISPLAY_UNIT_ATTRIBUTE;
            request.msgData = displayUnit;
            request.waitForResponse = false;
            if (displayUnit.Section > 0)
            {
                request.msgProgress.invokeProgressBar = true;
                request.msgProgress.msgIndex = i;
                request.msgProgress.msgTotal = n;
                request.msgProgress.state = ProgressState.DISPLAY_UNIT;
                lock (queueLock)
                {
                    messageQ.Add(request);
                }
            }
        }

        /// <summary>
        /// Sends a control expression update for one status output. It chooses GPIOUT or RCP LED
        /// control from the exact runtime type, so subclasses of GPIOutput or CPanelLED match
        /// neither test. No upload filter is applied here. For a GPI output it then looks for a
        /// virtual GPI port on the same TSISystem and, if the output sends a virtual copy, queues a
        /// second control request for that mirror.
        /// </summary>
        public void ScheduleUpdateStatusOutputControl(StatusIndicatorOutputs statusOutput, ParallelInterfaceDevice device, PortAddressMapper startPortAddress)
        {
            PortDevice virtualDevice = null;
            GPIOutputUnit output = null;

            MessageRequest request = new MessageRequest();
            if (statusOutput.GetType() == typeof(GPIOutput))
            {
                request.cmd = MessageCommand.UPDATE_GPIOUT_CONTROL;
            }
            else if (statusOutput.GetType() == typeof(CPanelLED))
            {
                request.cmd = MessageCommand.UPDATE_RCP_LED_CONTROL;
            }
            request.msgData = statusOutput;
            // The loop's control case reads these parameters back as ParallelInterfaceDevice and
            // PortAddressMapper, in this order.
            request.msgParameters = new object[] { device, startPortAddress };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = 1;
            request.msgProgress.msgTotal = 1;
            request.msgProgress.state = ProgressState.GPIOUT;
            // The physical output's request is queued before any mirror request, so the TSI
            // receives it first.
            lock (queueLock)
            {
                messageQ.Add(request);
            }

            if (request.cmd == MessageCommand.UPDATE_GPIOUT_CONTROL)
            {
                // The cast holds because the command was set to UPDATE_GPIOUT_CONTROL only when
                // the runtime type is exactly GPIOutput.
                GPIOutput outgpi = (GPIOutput)statusOutput;
                if (virtualDevice == null)
                {
                    // Finds the first virtual GPI port, TCP/IP or serial, whose TSISystem is the
                    // same object as that of the output's interface port. An output whose port or
                    // port TSISystem is null never matches. The match is wrapped in a new
                    // GPIOutputUnit over a VirtualGPIDevice at the port's GPIBaseAddress.
                    foreach (PortDevice p in PortDeviceList.gpiPortDeviceList)
                    {
                        if (p.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || p.Type == PortDeviceType.VIRTUAL_GPI_SERIAL)
                        {
                            if (outgpi.GPIOutputUnit.InterfaceUnit.Port != null && outgpi.GPIOutputUnit.InterfaceUnit.Port.TSISystem != null && p.TSISystem == outgpi.GPIOutputUnit.InterfaceUnit.Port.TSISystem)
                            {
                                virtualDevice = p;
                                output = new GPIOutputUnit(new VirtualGPIDevice() { Port = virtualDevice, Address = virtualDevice.GPIBaseAddress });
                                break;
                            }
                        }
                    }
                }
                // Without a matching virtual port, or with SendVirtualOutput off, only the
                // physical request goes out and any cached mirror is left unchanged.
                if (output != null && outgpi.SendVirtualOutput)
                {
                    // The mirror is built once and cached on the source output. Its name is
                    // Config.VGPIOutputDefaultPrefix followed by the source name, and Address,
                    // Size, ControlStyleName and TallyArea are copied. Later calls reuse the
                    // cached mirror without copying these again, so a source renamed after the
                    // first call keeps a mirror named from its earlier name.
                    if (outgpi.ReferencedVirtualGPIOutput == null)
                    {
                        GPIOutput gpif = new GPIOutput(output);
                        gpif.Name = Config.VGPIOutputDefaultPrefix + outgpi.Name;
                        gpif.Address = outgpi.Address;
                        gpif.Size = outgpi.Size;
                        gpif.ControlStyleName = outgpi.ControlStyleName;
                        gpif.TallyArea = outgpi.TallyArea;
                        outgpi.ReferencedVirtualGPIOutput = gpif;
                    }

                    // The mirror's drag-drop parameters are cleared, and then each parameter of
                    // the source's expression is reassigned onto the mirror's monitor control with
                    // its associated input. The raw control text is copied and the raw expression
                    // rebuilt before queueing, so the packet built at dispatch reflects them.
                    List<ParameterStructure> tempList;
                    tempList = outgpi.GetExpressionLevelParameters().GetParameterList();
                    outgpi.ReferencedVirtualGPIOutput.GetMonitorControl().GetExpressionLevelParameters().ClearDragDropParameters();
                    foreach (ParameterStructure p in tempList)
                    {
                        outgpi.ReferencedVirtualGPIOutput.GetMonitorControl().GetExpressionLevelParameters().ReassignParameter(p.ParameterName, p.GetAssociatedInputParameter(), true);
                    }

                    outgpi.ReferencedVirtualGPIOutput.UserDefinedRawControl = outgpi.UserDefinedRawControl;
                    outgpi.ReferencedVirtualGPIOutput.UpdateRawExpression();
                    // The mirror's request targets the virtual interface unit instead of the
                    // physical one, with the same start address.
                    request = new MessageRequest();
                    request.cmd = MessageCommand.UPDATE_GPIOUT_CONTROL;
                    request.msgData = outgpi.ReferencedVirtualGPIOutput;
                    request.msgParameters = new object[] { output.InterfaceUnit, startPortAddress };
                    request.waitForResponse = false;
                    request.msgProgress.invokeProgressBar = true;
                    request.msgProgress.msgIndex = 1;
                    request.msgProgress.msgTotal = 1;
                    request.msgProgress.state = ProgressState.GPIOUT;
                    lock (queueLock)
                    {
                        messageQ.Add(request);
                    }
                }
            }
        }

        /// <summary>
        /// Queues one RCP LED, gated on GPI_OUTPUTS. Nothing is queued for a null LED or for one
        /// without a ControlPanel. The second parameter is rcp.ControlPanel.ControlPanel, which the
        /// loop casts to ParallelInterfaceDevice.
        /// </summary>
        public void ScheduleUpdateRCPLED(CPanelLED rcp, bool removeDevice, PortAddressMapper startPortAddress)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS] == false))
            {
                return;
            }
            if (rcp != null && rcp.ControlPanel != null)
            {
                MessageRequest request = new MessageRequest();
                request.cmd = MessageCommand.UPDATE_RCP_LED;
                request.msgData = rcp;
                request.msgParameters = new object[] { removeDevice, rcp.ControlPanel.ControlPanel, startPortAddress };
                request.waitForResponse = false;
                request.msgProgress.invokeProgressBar = true;
                request.msgProgress.msgIndex = 1;
                request.msgProgress.msgTotal = 1;
                request.msgProgress.state = ProgressState.RCP;
                lock (queueLock)
                {
                    messageQ.Add(request);
                }
            }
        }

        /// <summary>
        /// Queues every LED of a panel as item i+1 of the LED count; a panel with 4 LEDs yields 1
        /// of 4 through 4 of 4. A null PanelLEDs list queues nothing, but rcp itself is
        /// dereferenced and cannot be null. Here the second parameter is rcp.ControlPanel.
        /// </summary>
        public void ScheduleUpdateRCPLED(CPanel rcp, bool removeDevice, PortAddressMapper startPortAddress)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS] == false))
            {
                return;
            }
            if (rcp.PanelLEDs != null)
            {
                for (int i = 0; i < rcp.PanelLEDs.Count; i++)
                {
                    MessageRequest request = new MessageRequest();
                    request.cmd = MessageCommand.UPDATE_RCP_LED;
                    request.msgData = rcp.PanelLEDs[i];
                    request.msgParameters = new object[] { removeDevice, rcp.ControlPanel, startPortAddress };
                    request.waitForResponse = false;
                    request.msgProgress.invokeProgressBar = true;
                    request.msgProgress.msgIndex = i + 1;
                    request.msgProgress.msgTotal = rcp.PanelLEDs.Count;
                    request.msgProgress.state = ProgressState.RCP;
                    lock (queueLock)
                    {
                        messageQ.Add(request);
                    }
                }
            }
        }

        /// <summary>
        /// Control-expression counterpart of the CPanel overload: one UPDATE_RCP_LED_CONTROL
        /// request per LED. Its msgParameters hold only panel and start address, with no remove
        /// flag, which matches the loop's control case.
        /// </summary>
        public void ScheduleUpdateRCPLEDControl(CPanel rcp, PortAddressMapper startPortAddress)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS] == false))
            {
                return;
            }
            if (rcp.PanelLEDs != null)
            {
                for (int i = 0; i < rcp.PanelLEDs.Count; i++)
                {
                    MessageRequest request = new MessageRequest();
                    request.cmd = MessageCommand.UPDATE_RCP_LED_CONTROL;
                    request.msgData = rcp.PanelLEDs[i];
                    request.msgParameters = new object[] { rcp.ControlPanel, startPortAddress };
                    request.waitForResponse = false;
                    request.msgProgress.invokeProgressBar = true;
                    request.msgProgress.msgIndex = i + 1;
                    request.msgProgress.msgTotal = rcp.PanelLEDs.Count;
                    request.msgProgress.state = ProgressState.RCP;
                    lock (queueLock)
                    {
                        messageQ.Add(request);
                    }
                }
            }
        }

        /// <summary>
        /// Queues a single GPI output and then keeps its virtual mirror in step with it. A null
        /// output, or one without a GPIOutputUnit, queues nothing. The mirror port search is the
        /// same as in ScheduleUpdateStatusOutputControl.
        /// </summary>
        public void ScheduleUpdateGPIOut(GPIOutput gpiOutput, bool removeDevice, PortAddressMapper startPortAddress)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS] == false))
            {
                return;
            }
            PortDevice virtualDevice = null;
            GPIOutputUnit output = null;
            if (gpiOutput != null && gpiOutput.GPIOutputUnit != null)
            {
                MessageRequest request = new MessageRequest();
                request.cmd = MessageCommand.UPDATE_GPIOUT;
                request.msgData = gpiOutput;
                // The order removeDevice, interface unit, start address matches the casts in the
                // UPDATE_GPIOUT case of the loop.
                request.msgParameters = new object[] { removeDevice, gpiOutput.GPIOutputUnit.InterfaceUnit, startPortAddress };
                request.waitForResponse = false;
                request.msgProgress.invokeProgressBar = true;
                request.msgProgress.msgIndex = 1;
                request.msgProgress.msgTotal = 1;
                request.msgProgress.state = ProgressState.GPIOUT;
                lock (queueLock)
                {
                    messageQ.Add(request);
                }
                foreach (PortDevice p in PortDeviceList.gpiPortDeviceList)
                {
                    if (p.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || p.Type == PortDeviceType.VIRTUAL_GPI_SERIAL)
                    {
                        if (gpiOutput.GPIOutputUnit.InterfaceUnit.Port != null && gpiOutput.GPIOutputUnit.InterfaceUnit.Port.TSISystem != null && p.TSISystem == gpiOutput.GPIOutputUnit.InterfaceUnit.Port.TSISystem)
                        {
                            virtualDevice = p;
                            output = new GPIOutputUnit(new VirtualGPIDevice() { Port = virtualDevice, Address = virtualDevice.GPIBaseAddress });
                            break;
                        }
                    }
                }
                if (output != null)
                {
                    // With SendVirtualOutput on, the mirror is created on first use and sent with
                    // the caller's removeDevice flag, so removing the physical output removes its
                    // mirror as well.
                    if (gpiOutput.SendVirtualOutput)
                    {
                        if (gpiOutput.ReferencedVirtualGPIOutput == null)
                        {
                            GPIOutput gpif = new GPIOutput(output);
                            gpif.Name = Config.VGPIOutputDefaultPrefix + gpiOutput.Name;
                            gpif.Address = gpiOutput.Address;
                            gpif.Size = gpiOutput.Size;
                            gpif.ControlStyleName = gpiOutput.ControlStyleName;
                            gpif.TallyArea = gpiOutput.TallyArea;
                            gpiOutput.ReferencedVirtualGPIOutput = gpif;
                        }
                        request = new MessageRequest();
                        request.cmd = MessageCommand.UPDATE_GPIOUT;
                        request.msgData = gpiOutput.ReferencedVirtualGPIOutput;
                        request.msgParameters = new object[] { removeDevice, output.InterfaceUnit, startPortAddress };
                        request.waitForResponse = false;
                        request.msgProgress.invokeProgressBar = true;
                        request.msgProgress.msgIndex = 1;
                        request.msgProgress.msgTotal = 1;
                        request.msgProgress.state = ProgressState.GPIOUT;
                        lock (queueLock)
                        {
                            messageQ.Add(request);
                        }
                    }
                    else
                    {
                        // With SendVirtualOutput off but a mirror still cached, a removal for the
                        // mirror is queued with removeDevice forced to true, and the cache is
                        // cleared. A later call then finds no mirror and sends nothing extra for
                        // it.
                        if (gpiOutput.ReferencedVirtualGPIOutput != null)
                        {
                            request = new MessageRequest();
                            request.cmd = MessageCommand.UPDATE_GPIOUT;
                            request.msgData = gpiOutput.ReferencedVirtualGPIOutput;
                            request.msgParameters = new object[] { true, output.InterfaceUnit, startPortAddress };
                            request.waitForResponse = false;
                            request.msgProgress.invokeProgressBar = true;
                            request.msgProgress.msgIndex = 1;
                            request.msgProgress.msgTotal = 1;
                            request.msgProgress.state = ProgressState.GPIOUT;
                            lock (queueLock)
                            {
                                messageQ.Add(request);
                            }
                            gpiOutput.ReferencedVirtualGPIOutput = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Batch form over every output of a unit. First all physical outputs are queued as 1..n;
        /// then, if a virtual port is found, a second pass queues mirror updates or removals
        /// numbered against the same total. A unit with 3 outputs where only the second sends a
        /// virtual copy yields physical 1, 2 and 3 of 3, followed by mirror 2 of 3. A null
        /// GPIOutput list queues nothing.
        /// </summary>
        public void ScheduleUpdateGPIOut(GPIOutputUnit gpiOutput, bool removeDevice, PortAddressMapper startPortAddress)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS] == false))
            {
                return;
            }
            PortDevice virtualDevice = null;
            GPIOutputUnit output = null;
            if (gpiOutput.GPIOutput != null)
            {
                for (int i = 0; i < gpiOutput.GPIOutput.Count; i++)
                {
                    MessageRequest request = new MessageRequest();
                    request.cmd = MessageCommand.UPDATE_GPIOUT;
                    request.msgData = gpiOutput.GPIOutput[i];
                    request.msgParameters = new object[] { removeDevice, gpiOutput.InterfaceUnit, startPortAddress };
                    request.waitForResponse = false;
                    request.msgProgress.invokeProgressBar = true;
                    request.msgProgress.msgIndex = i + 1;
                    request.msgProgress.msgTotal = gpiOutput.GPIOutput.Count;
                    request.msgProgress.state = ProgressState.GPIOUT;
                    lock (queueLock)
                    {
                        messageQ.Add(request);
                    }
                }

                if (virtualDevice == null)
                {
                    // Same port search as the single-output overload, based on the unit's own
                    // interface port.
                    foreach (PortDevice p in PortDeviceList.gpiPortDeviceList)
                    {
                        if (p.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || p.Type == PortDeviceType.VIRTUAL_GPI_SERIAL)
                        {
                            if (gpiOutput.InterfaceUnit.Port != null && gpiOutput.InterfaceUnit.Port.TSISystem != null && p.TSISystem == gpiOutput.InterfaceUnit.Port.TSISystem)
                            {
                                virtualDevice = p;
                                output = new GPIOutputUnit(new VirtualGPIDevice() { Port = virtualDevice, Address = virtualDevice.GPIBaseAddress });
                                break;
                            }
                        }
                    }
                }
                if (output != null)
                {
                    for (int i = 0; i < gpiOutput.GPIOutput.Count; i++)
                    {
                        if (gpiOutput.GPIOutput[i].SendVirtualOutput)
                        {
                            if (gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput == null)
                            {
                                GPIOutput gpif = new GPIOutput(output);
                                gpif.Name = Config.VGPIOutputDefaultPrefix + gpiOutput.GPIOutput[i].Name;
                                gpif.Address = gpiOutput.GPIOutput[i].Address;
                                gpif.Size = gpiOutput.GPIOutput[i].Size;
                                gpif.ControlStyleName = gpiOutput.GPIOutput[i].ControlStyleName;
                                gpif.TallyArea = gpiOutput.GPIOutput[i].TallyArea;
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput = gpif;
                            }
                            MessageRequest request = new MessageRequest();
                            request.cmd = MessageCommand.UPDATE_GPIOUT;
                            request.msgData = gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput;
                            request.msgParameters = new object[] { removeDevice, output.InterfaceUnit, startPortAddress };
                            request.waitForResponse = false;
                            request.msgProgress.invokeProgressBar = true;
                            request.msgProgress.msgIndex = i + 1;
                            request.msgProgress.msgTotal = gpiOutput.GPIOutput.Count;
                            request.msgProgress.state = ProgressState.GPIOUT;
                            lock (queueLock)
                            {
                                messageQ.Add(request);
                            }
                        }
                        else
                        {
                            // A removal for an existing mirror is sent once here, and the
                            // reference is then dropped.
                            if (gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput != null)
                            {
                                MessageRequest request = new MessageRequest();
                                request.cmd = MessageCommand.UPDATE_GPIOUT;
                                request.msgData = gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput;
                                request.msgParameters = new object[] { true, output.InterfaceUnit, startPortAddress };
                                request.waitForResponse = false;
                                request.msgProgress.invokeProgressBar = true;
                                request.msgProgress.msgIndex = i + 1;
                                request.msgProgress.msgTotal = gpiOutput.GPIOutput.Count;
                                request.msgProgress.state = ProgressState.GPIOUT;
                                lock (queueLock)
                                {
                                    messageQ.Add(request);
                                }
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Control-expression batch: queues UPDATE_GPIOUT_CONTROL for each output, then refreshes
        /// and queues mirrors for the outputs that send a virtual copy. This method has no removal
        /// branch. An output with SendVirtualOutput off keeps any cached mirror, and nothing is
        /// sent for that mirror.
        /// </summary>
        public void ScheduleUpdateGPIOutControl(GPIOutputUnit gpiOutput, PortAddressMapper startPortAddress)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS] == false))
            {
                return;
            }
            PortDevice virtualDevice = null;
            GPIOutputUnit output = null;

            if (gpiOutput != null && gpiOutput.GPIOutput != null)
            {
                for (int i = 0; i < gpiOutput.GPIOutput.Count; i++)
                {
                    MessageRequest request = new MessageRequest();
                    request.cmd = MessageCommand.UPDATE_GPIOUT_CONTROL;
                    request.msgData = gpiOutput.GPIOutput[i];
                    request.msgParameters = new object[] { gpiOutput.InterfaceUnit, startPortAddress };
                    request.waitForResponse = false;
                    request.msgProgress.invokeProgressBar = true;
                    request.msgProgress.msgIndex = i + 1;
                    request.msgProgress.msgTotal = gpiOutput.GPIOutput.Count;
                    request.msgProgress.state = ProgressState.GPIOUT;
                    lock (queueLock)
                    {
                        messageQ.Add(request);
                    }
                }

                if (virtualDevice == null)
                {
                    foreach (PortDevice p in PortDeviceList.gpiPortDeviceList)
                    {
                        if (p.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || p.Type == PortDeviceType.VIRTUAL_GPI_SERIAL)
                        {
                            if (gpiOutput.InterfaceUnit.Port != null && gpiOutput.InterfaceUnit.Port.TSISystem != null && p.TSISystem == gpiOutput.InterfaceUnit.Port.TSISystem)
                            {
                                virtualDevice = p;
                                output = new GPIOutputUnit(new VirtualGPIDevice() { Port = virtualDevice, Address = virtualDevice.GPIBaseAddress });
                                break;
                            }
                        }
                    }
                }
                if (output != null)
                {
                    for (int i = 0; i < gpiOutput.GPIOutput.Count; i++)
                    {
                        if (gpiOutput.GPIOutput[i].SendVirtualOutput)
                        {
                            if (gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput == null)
                            {
                                GPIOutput gpif = new GPIOutput(output);
                                gpif.Name = Config.VGPIOutputDefaultPrefix + gpiOutput.GPIOutput[i].Name;
                                gpif.Address = gpiOutput.GPIOutput[i].Address;
                                gpif.Size = gpiOutput.GPIOutput[i].Size;
                                gpif.ControlStyleName = gpiOutput.GPIOutput[i].ControlStyleName;
                                gpif.TallyArea = gpiOutput.GPIOutput[i].TallyArea;
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput = gpif;
                            }

                            // Parameters are reassigned onto the mirror's monitor control as in
                            // ScheduleUpdateStatusOutputControl.
                            List<ParameterStructure> tempList;
                            tempList = gpiOutput.GPIOutput[i].GetExpressionLevelParameters().GetParameterList();
                            gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.GetMonitorControl().GetExpressionLevelParameters().ClearDragDropParameters();
                            foreach (ParameterStructure p in tempList)
                            {
                                gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.GetMonitorControl().GetExpressionLevelParameters().ReassignParameter(p.ParameterName, p.GetAssociatedInputParameter(), true);
                            }

                            // The source's parameter Hashtable is cloned and installed on the
                            // mirror's own expression parameters. Hashtable.Clone is shallow, so
                            // the table is separate but its entries still refer to the same
                            // objects.
                            Hashtable h = (Hashtable)gpiOutput.GPIOutput[i].GetExpressionLevelParameters().GetParameterHashTable().Clone();
                            gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.GetExpressionLevelParameters().SetParameterHashTable(h);
                            gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.UserDefinedRawControl = gpiOutput.GPIOutput[i].UserDefinedRawControl;
                            gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput.UpdateRawExpression();
                            MessageRequest request = new MessageRequest();
                            request.cmd = MessageCommand.UPDATE_GPIOUT_CONTROL;
                            request.msgData = gpiOutput.GPIOutput[i].ReferencedVirtualGPIOutput;
                            request.msgParameters = new object[] { output.InterfaceUnit, startPortAddress };
                            request.waitForResponse = false;
                            request.msgProgress.invokeProgressBar = true;
                            request.msgProgress.msgIndex = i + 1;
                            request.msgProgress.msgTotal = gpiOutput.GPIOutput.Count;
                            request.msgProgress.state = ProgressState.GPIOUT;
                            lock (queueLock)
                            {
                                messageQ.Add(request);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues the port address map, gated on DEVICE_DEFINITIONS, and reports it as 1 of 1 under
        /// the GPI input progress state.
        /// </summary>
        public void ScheduleUpdateParallelPortAddresses(PortAddressMapper virtualMap)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.DEVICE_DEFINITIONS] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_PARALLEL_PORT_ADDRESSES;
            request.msgData = virtualMap;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = 1;
            request.msgProgress.msgTotal = 1;
            request.msgProgress.state = ProgressState.GPIINPUT;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// i is the caller's 1-based position: the progress shows i of n, while the loop receives i
        /// - 1 as the zero-based device index. The first of three virtual devices is sent with
        /// index 0 and shown as 1 of 3. Gated on GPI_OUTPUTS.
        /// </summary>
        public void ScheduleUpdateVirtualGPIDevice(VirtualGPIDevice device, PortAddressMapper startPortAddress, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_VIRTUAL_GPI_DEVICE;
            request.msgData = device;
            request.msgParameters = new object[] { i - 1, startPortAddress };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.GPIINPUT;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Sends the whole list of port devices in one request, gated on DEVICE_DEFINITIONS. The
        /// list object itself is queued, so changes made to it before the loop dispatches the
        /// request appear in the packet.
        /// </summary>
        public void ScheduleUpdateGPIODeviceTypes(List<PortDevice> pdList)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.DEVICE_DEFINITIONS] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_GPIO_DEVICE_TYPE;
            request.msgData = pdList;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = 1;
            request.msgProgress.msgTotal = 1;
            request.msgProgress.state = ProgressState.GPIO_DEVICE_TYPES;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Gated on GPI_OUTPUTS like the virtual device update; the start address is the only
        /// parameter.
        /// </summary>
        public void ScheduleUpdateParallel4212Device(Parallel4212Device device, PortAddressMapper startPortAddress, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.GPI_OUTPUTS] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_PARALLEL_4212_DEVICE;
            request.msgData = device;
            request.msgParameters = new object[] { startPortAddress };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.GPIINPUT;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Not filtered, so a clear is queued even during a selective upload.
        /// </summary>
        public void ScheduleClearTallyDestination(Destination dest, TallyTypeIndex tallyTypeIndex)
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.CLEAR_TALLY_DESTINATION;
            request.msgData = dest;
            request.msgParameters = new object[] { tallyTypeIndex };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = 1;
            request.msgProgress.msgTotal = 1;
            request.msgProgress.state = ProgressState.INTERCONNECT;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Gated like ScheduleUpdateInterconnect: it is skipped only when both SOURCE_DEFINITIONS
        /// and SIGNAL_INTERCONNECT are off. The parameters are signal name and then tally type
        /// index.
        /// </summary>
        public void ScheduleUpdateTallyDestination(Destination dest, string signalName, TallyTypeIndex tallyTypeIndex)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] == false) && (selectedMsgLookup[frmTallySystem.MsgGroups.SIGNAL_INTERCONNECT] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();   
            request.cmd = MessageCommand.UPDATE_TALLY_DESTINATION;
            request.msgData = dest;
            request.msgParameters = new object[] { signalName, tallyTypeIndex };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = 1;
            request.msgProgress.msgTotal = 1;
            request.msgProgress.state = ProgressState.INTERCONNECT;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Gated on TEXT_OVERRIDES and reported under the static-variables progress state.
        /// </summary>
        public void ScheduleUpdateStatusDeviceTextOverride(UMDDevice umd, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.TEXT_OVERRIDES] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_STATUS_DEVICE_TEXT_OVERRIDE;
            request.msgData = umd;
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.STATIC_VARS;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Shares the TEXT_OVERRIDES gate with text overrides. Name and value travel as
        /// msgParameters in that order.
        /// </summary>
        public void ScheduleUpdateStatusDeviceStaticVariables(UMDDevice umd, String variableName, String value, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.TEXT_OVERRIDES] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_STATUS_DEVICE_STATIC_VARS;
            request.msgData = umd;
            request.msgParameters = new object[] { variableName, value };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.STATIC_VARS;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Only named expressions are sent. A null Name, or one starting with
        /// Constants.COMMENT_SYMBOL, is dropped after the filter check without a log entry.
        /// </summary>
        public void ScheduleUpdateGlobalExpression(GlobalExpression expression, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.VARIABLES_SUBROUTINES] == false))
            {
                return;
            }
            if (expression.Name != null)
            {
                if (!expression.Name.StartsWith(Constants.COMMENT_SYMBOL))
                {
                    MessageRequest request = new MessageRequest();
                    request.cmd = MessageCommand.UPDATE_GLOBAL_VARS;
                    request.msgData = expression;
                    request.waitForResponse = false;
                    request.msgProgress.invokeProgressBar = true;
                    request.msgProgress.msgIndex = i;
                    request.msgProgress.msgTotal = n;
                    request.msgProgress.state = ProgressState.GLOBAL_VARS;
                    lock (queueLock)
                    {
                        messageQ.Add(request);
                    }
                }
            }
        }

        /// <summary>
        /// A filtered upload skips this only when both TALLY_AREA and DEVICE_DEFINITIONS are off.
        /// msgData stays null, and all five values travel in msgParameters in the order the
        /// UPDATE_TALLY_AREA case casts them: system, area index, type index, area, clear flag.
        /// </summary>
        public void ScheduleUpdateTallyArea(TSISystem tsiSystem, int tallyAreaIdx, int tallyTypeIdx, TallyArea tallyArea, bool clearFlag, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.TALLY_AREA] == false) && (selectedMsgLookup[frmTallySystem.MsgGroups.DEVICE_DEFINITIONS] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_TALLY_AREA;
            request.msgData = null;
            request.msgParameters = new object[] { tsiSystem, tallyAreaIdx, tallyTypeIdx, tallyArea, clearFlag };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.TALLY_AREAS;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Not filtered. msgParameters is stored as interface number, new address, old address. The
        /// loop passes element 2 before element 1 to UpdateTCPIP, so the old address is its second
        /// argument and the new address its third.
        /// </summary>
        public void ScheduleUpdateTCPIPDefinition(int interfaceNumber, IPAddress newIPAddress, IPAddress oldIPAddress)
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.UPDATE_TCPIP;
            request.msgData = null;
            request.msgParameters = new object[] { interfaceNumber, newIPAddress, oldIPAddress };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = 1;
            request.msgProgress.msgTotal = 1;
            request.msgProgress.state = ProgressState.NONE;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Unfiltered status poll for one display unit. No progress fields are set, and no response
        /// is awaited.
        /// </summary>
        public void ScheduleGetStatusRequest(UMDDevice umdDevice)
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.GET_STATUS_REQUEST;
            request.msgData = umdDevice;
            request.msgParameters = null;
            request.waitForResponse = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }

        }

        /// <summary>
        /// Not filtered. The text is stored as a plain object and passed through uncast to
        /// UpdateDirectDisplay.
        /// </summary>
        public void ScheduleUpdateDirectDisplayMessage(UMDDevice umd, Object text)
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.DIRECT_DISPLAY_MESSAGE;
            request.msgData = umd;
            request.msgParameters = new object[] { text };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = 1;
            request.msgProgress.msgTotal = 1;
            request.msgProgress.state = ProgressState.NONE;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// In a filtered upload this is sent if any one of SOURCE_DEFINITIONS,
        /// DESTINATION_DEFINTIONS, INPUT_OUTPUT_NAMES or DEVICE_DEFINITIONS is selected. The six
        /// flags are stored in parameter order, and the loop casts each back to bool at the same
        /// index.
        /// </summary>
        public void ScheduleUpdatePropertiesRouter(PortDevice routerPort, bool delete, bool enableS, bool enableL, bool createsAllInputs, bool createsAllOutputs, bool NonVolatileXpt, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] == false) && (selectedMsgLookup[frmTallySystem.MsgGroups.DESTINATION_DEFINTIONS] == false) && (selectedMsgLookup[frmTallySystem.MsgGroups.INPUT_OUTPUT_NAMES] == false) && (selectedMsgLookup[frmTallySystem.MsgGroups.DEVICE_DEFINITIONS] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.PROPERTIES_ROUTER;
            request.msgData = routerPort;
            request.msgParameters = new object[] { delete, enableS, enableL, createsAllInputs, createsAllOutputs, NonVolatileXpt };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.RESOURCE_DEVICE;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Same any-of gating as the router properties, without DEVICE_DEFINITIONS. The parameters
        /// are ioType, deviceName, level and delete, in the order the PROPERTIES_IO case reads
        /// them.
        /// </summary>
        public void ScheduleUpdatePropertiesIO(ResourceItemType ioType, ResourceItemIO resource, string deviceName, string level, bool delete, int i, int n)
        {
            if ((!allMsgSend) && (selectedMsgLookup[frmTallySystem.MsgGroups.SOURCE_DEFINITIONS] == false) && (selectedMsgLookup[frmTallySystem.MsgGroups.DESTINATION_DEFINTIONS] == false) && (selectedMsgLookup[frmTallySystem.MsgGroups.INPUT_OUTPUT_NAMES] == false))
            {
                return;
            }
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.PROPERTIES_IO;
            request.msgData = resource;
            request.msgParameters = new object[] { ioType, deviceName, level, delete };
            request.waitForResponse = false;
            request.msgProgress.invokeProgressBar = true;
            request.msgProgress.msgIndex = i;
            request.msgProgress.msgTotal = n;
            request.msgProgress.state = ProgressState.RESOURCE_ITEM_NAME;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// The date and time requests from here on are never filtered. They are appended to the
        /// back of the queue, and no response is awaited.
        /// </summary>
        public void ScheduleQueryTSIDate()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.QUERY_TSI_DATE;
            request.msgData = null;
            request.msgParameters = null;
            request.waitForResponse = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        public void ScheduleQueryTSITime()
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.QUERY_TSI_TIME;
            request.msgData = null;
            request.msgParameters = null;
            request.waitForResponse = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Full date form with four parameters. The loop recognises it by that count and validates
        /// it by building a DateTime from year, month and day.
        /// </summary>
        public void ScheduleSetTSIDate(Int32 mode, Int32 year, Int32 month, Int32 day)
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.SET_TSI_DATE;
            request.msgData = null;
            request.msgParameters = new object[] { mode, year, month, day };
            request.waitForResponse = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Mode-only form with a single parameter, sent without any date.
        /// </summary>
        public void ScheduleSetTSIDate(Int32 mode)
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.SET_TSI_DATE;
            request.msgData = null;
            request.msgParameters = new object[] { mode };
            request.waitForResponse = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Full time form, recognised by its six parameters. The values are passed to the protocol
        /// without any range check here.
        /// </summary>
        public void ScheduleSetTSITime(Int32 mode, Int32 hours, Int32 mins, Int32 secs, Int32 frames, Int32 fps)
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.SET_TSI_TIME;
            request.msgData = null;
            request.msgParameters = new object[] { mode, hours, mins, secs, frames, fps };
            request.waitForResponse = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Mode and frame rate only, recognised by its two parameters.
        /// </summary>
        public void ScheduleSetTSITime(Int32 mode, Int32 fps)
        {
            MessageRequest request = new MessageRequest();
            request.cmd = MessageCommand.SET_TSI_TIME;
            request.msgData = null;
            request.msgParameters = new object[] { mode, fps };
            request.waitForResponse = false;
            lock (queueLock)
            {
                messageQ.Add(request);
            }
        }

        /// <summary>
        /// Scheduler loop, run on a thread of its own with a MessageSchedulerInitObject. Each pass
        /// pops at most one request under queueLock and releases the lock. It then builds the
        /// packet with this run's TSIProtocol and hands it to MessageSend.SendMessage. The loop
        /// runs until SCHEDULER_QUIT sets quitFlag. An exception escaping a case, such as an
        /// InvalidCastException from mismatched msgParameters, is caught outside the loop and
        /// logged, and it ends this thread.
        /// </summary>
        public static void MessageSchedulerRun(object param)
        {
            MessageSchedulerInitObject initObj = (MessageSchedulerInitObject)param;
            MessageRequest request;
            TSIProtocol p = new TSIProtocol();

            // Counts passes for the pacing sleep at the bottom of the loop, including passes that
            // found the queue empty.
            int burstCount = 0;

            // Both flags are reset on entry, so a quit flag left true by an earlier run does not
            // end this run at once.
            initObj.messageScheduler.quitFlag = false;
            initObj.messageScheduler.pendingQuitFlag = false;

            try
            {
                while (initObj.messageScheduler.quitFlag == false)
                {
                    request = null;
                    lock (initObj.messageScheduler.queueLock)
                    {
                        // Popping index 0 under the lock pairs with the producers' Add and
                        // Insert(0), so each request is taken at most once.
                        if (initObj.messageScheduler.messageQ.Count > 0)
                        {
                            request = initObj.messageScheduler.messageQ[0];
                            initObj.messageScheduler.messageQ.RemoveAt(0);
                        }
                    }
                    if (request != null)
                    {
                        MessageCommand cmd = request.cmd;
                        switch (cmd)
                        {
                            case MessageCommand.ZPING:
                                // Each case builds its payload when the request is dispatched, not
                                // when it was queued, so the packet reflects the object's state at
                                // this moment.
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.Ping(), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.CONSOLE_CAPABILITY:
                                Trace.TraceEvent("MessageScheduler: Scheduled ZCONV");
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.ConsoleCapability(), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.REGISTER_ID:
                                Trace.TraceEvent("MessageScheduler: Scheduled ZZREG1 (Register)");
                                // The session ID is read from the connection at send time.
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.RegisterID(initObj.messageScheduler.TSINetConnection.sessionID), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UNREGISTER_ID:
                                Trace.TraceEvent("MessageScheduler: Scheduled ZZREG0 (UnRegister)");
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UnRegisterID(initObj.messageScheduler.TSINetConnection.sessionID), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.REGISTER_CONSOLE:
                                Trace.TraceEvent("MessageScheduler: Scheduled Register Console");
                                // Console registration goes to the TSC connection; without one,
                                // the request is dropped after the trace line.
                                if (initObj.messageScheduler.TSCNetConnection != null)
                                {
                                    initObj.messageSender.SendMessage(initObj.messageScheduler.TSCNetConnection, request.cmd, p.RegisterConsole(), request.msgProgress, request.waitForResponse);
                                }
                                break;
                            case MessageCommand.UNREGISTER_CONSOLE:
                                if (initObj.messageScheduler.TSCNetConnection != null)
                                {
                                    Trace.TraceEvent("Send UNREGISTER_CONSOLE");
                                    initObj.messageSender.SendMessage(initObj.messageScheduler.TSCNetConnection, request.cmd, p.UnRegisterConsole(), request.msgProgress, request.waitForResponse);
                                }
                                break;
                            case MessageCommand.DISCONNECT:
                                Trace.TraceEvent("Scheduler sent command to disconnect network.");
                                // Each connection that exists is stopped, disconnected and marked
                                // logged out; a null connection is skipped.
                                if (initObj.messageScheduler.TSINetConnection != null)
                                {
                                    initObj.messageScheduler.TSINetConnection.Stop();
                                    initObj.messageScheduler.TSINetConnection.Disconnect();
                                    initObj.messageScheduler.TSINetConnection.loggedIn = false;
                                }
                                if (initObj.messageScheduler.TSCNetConnection != null)
                                {
                                    initObj.messageScheduler.TSCNetConnection.Stop();
                                    initObj.messageScheduler.TSCNetConnection.Disconnect();
                                    initObj.messageScheduler.TSCNetConnection.loggedIn = false;
                                }
                                // After the sockets go down, the sender's queue is flushed, the
                                // Disconnect event is raised on this thread, and the sender's
                                // progress is reset to 0 and NONE, in that order. Event handlers
                                // therefore see a flushed sender whose progress has not yet been
                                // reset.
                                initObj.messageSender.FlushMessageSendQueue();
                                initObj.messageScheduler.OnDisconnect(new DisconnectEventArgs());
                                initObj.messageSender.progressPercent = 0;
                                initObj.messageSender.progressState = ProgressState.NONE;
                                break;
                            case MessageCommand.WAIT_TO_DISCONNECT:
                                Trace.TraceEvent("Scheduler sent command to wait for network disconnect.");
                                // Polls the sender's queue every 100 ms until it is empty, holding
                                // back every request behind this one. The polling loop has no
                                // timeout.
                                while (initObj.messageSender.sendQueue.Count > 0)
                                {
                                    System.Threading.Thread.Sleep(100);
                                }

                                Utils.WriteDebugOutput06(string.Format("{0} {1} waiting to disconnect {2} ", Utils.__FUNCTION__("MessageSchedulerRun"), Utils.__LINE__(1937), initObj.messageScheduler._tsi.IPAddress));
                                // Blocks until the TSISystem reports the disconnect. The sockets
                                // are not stopped here; they are only marked logged out
                                // afterwards.
                                initObj.messageScheduler._tsi.WaitForDisconnect();

                                if (initObj.messageScheduler.TSINetConnection != null)
                                {
                                    initObj.messageScheduler.TSINetConnection.loggedIn = false;
                                }
                                if (initObj.messageScheduler.TSCNetConnection != null)
                                {
                                    initObj.messageScheduler.TSCNetConnection.loggedIn = false;
                                }
                                initObj.messageSender.FlushMessageSendQueue();
                                initObj.messageSender.progressPercent = 0;
                                initObj.messageSender.progressState = ProgressState.NONE;
                                break;
                            case MessageCommand.UPDATE_RESOURCE_DEVICE:
                                // Each plain update case casts msgData and msgParameters back to
                                // the types its Schedule method stored. A mismatch throws
                                // InvalidCastException, which through the outer catch stops the
                                // loop.
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateResourceDevice((PortDevice)request.msgData), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_RESOURCE_ITEM_NAME:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateResourceItemName((ResourceItemIO)request.msgData, (ResourceItemType)request.msgParameters[0], (string)request.msgParameters[1], (string)request.msgParameters[2]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_INTERCONNECT:
                                // UpdateInterconnect may split one interconnect into several
                                // packets. A single packet is sent directly. Several packets are
                                // sent one after another with a 10 ms sleep after each, all with
                                // the same progress data, so a three-packet update reports its
                                // index three times. A null or empty result still produces one
                                // send with an empty payload.
                                List<byte[]> arrayOfPackets = p.UpdateInterconnect((Interconnect)request.msgData);
                                if (arrayOfPackets != null && arrayOfPackets.Count >= 1)
                                {
                                    if (arrayOfPackets.Count == 1)
                                    {
                                        initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, arrayOfPackets[0], request.msgProgress, request.waitForResponse);
                                    }
                                    else
                                    {
                                        foreach (byte[] packet in arrayOfPackets)
                                        {
                                            initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, packet, request.msgProgress, request.waitForResponse);
                                            System.Threading.Thread.Sleep(10);
                                        }
                                    }
                                }
                                else
                                {
                                    initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, new byte[] { }, request.msgProgress, request.waitForResponse);
                                }
                                break;
                            case MessageCommand.UPDATE_RESOURCE_OUTPUT_CONTROL:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateResourceOutputControl((Destination)request.msgData), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_DISPLAY_UNIT:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateDisplayUnit((UMDDevice)request.msgData, (bool)request.msgParameters[0],(bool)request.msgParameters[1]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_DISPLAY_UNIT_IP:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateDisplayUnitIP((UMDDevice)request.msgData, (bool)request.msgParameters[0], (IPAddress)request.msgParameters[1], (bool)request.msgParameters[2]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_DISPLAY_UNIT_CONTROL:
                                Utils.WriteDebugOutput05((int)(Utils.ProtocLogLevel.LOW), true, string.Format("{0} {1} ", "Display Control (SC) message being scheduled for TSI", Utils.__FUNCTION__("MessageSchedulerRun")));
                                // The only case that passes the extra trailing true argument to
                                // SendMessage.
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateDisplayUnitDeviceControl((UMDDevice)request.msgData, (StatusDeviceControlSelection)request.msgParameters[0]), request.msgProgress, request.waitForResponse, true );
                                break;
                            case MessageCommand.UPDATE_DISPLAY_UNIT_ATTRIBUTE:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateDisplayUnitDeviceAttribute((UMDDevice)request.msgData), request.msgProgress, request.waitForResponse);
                                break;
                            // GPI outputs and RCP LEDs share one encoder. msgData is read as
                            // StatusIndicatorOutputs, and the parameters as remove flag, interface
                            // device and start address, which is why both Schedule families store
                            // them in that order.
                            case MessageCommand.UPDATE_GPIOUT:
                            case MessageCommand.UPDATE_RCP_LED:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateGPIOutput((StatusIndicatorOutputs)request.msgData, (bool)request.msgParameters[0], (ParallelInterfaceDevice)request.msgParameters[1], (PortAddressMapper)request.msgParameters[2]), request.msgProgress, request.waitForResponse);
                                break;
                            // Control variants share one encoder, with parameters interface device
                            // then start address and no remove flag.
                            case MessageCommand.UPDATE_GPIOUT_CONTROL:
                            case MessageCommand.UPDATE_RCP_LED_CONTROL:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateGPIOutputControl((StatusIndicatorOutputs)request.msgData, (ParallelInterfaceDevice)request.msgParameters[0], (PortAddressMapper)request.msgParameters[1]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_PARALLEL_PORT_ADDRESSES:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateParallelPortAddresses((PortAddressMapper)request.msgData), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_PARALLEL_4212_DEVICE:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateParallel4212Device((ParallelInterfaceDevice)request.msgData, (PortAddressMapper)request.msgParameters[0]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_VIRTUAL_GPI_DEVICE:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateVirtualGPIDevice((ParallelInterfaceDevice)request.msgData, (int)request.msgParameters[0], (PortAddressMapper)request.msgParameters[1]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_GPIO_DEVICE_TYPE:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateDeviceType((List<PortDevice>)request.msgData), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.CLEAR_TALLY_DESTINATION:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.ClearTallyDestination((Destination)request.msgData, (TallyTypeIndex)request.msgParameters[0]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_TALLY_DESTINATION:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateTallyDestination((Destination)request.msgData, (string)request.msgParameters[0], (TallyTypeIndex)request.msgParameters[1]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_TALLY_AREA:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateTallyArea((TSISystem)request.msgParameters[0], (int)request.msgParameters[1], (int)request.msgParameters[2], (TallyArea)request.msgParameters[3], (bool)request.msgParameters[4]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_STATUS_DEVICE_TEXT_OVERRIDE:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateStatusDeviceOverride((UMDDevice)request.msgData), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_STATUS_DEVICE_STATIC_VARS:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateStatusDeviceStaticVariable((UMDDevice)request.msgData, (String)request.msgParameters[0], (String)request.msgParameters[1]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_GLOBAL_VARS:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateGlobalExpressions((GlobalExpression)request.msgData), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.PROPERTIES_ROUTER:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdatePropertiesRouter((PortDevice)request.msgData, (bool)request.msgParameters[0], (bool)request.msgParameters[1], (bool)request.msgParameters[2], (bool)request.msgParameters[3], (bool)request.msgParameters[4], (bool)request.msgParameters[5]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.PROPERTIES_IO:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdatePropertiesIO((ResourceItemIO)request.msgData, (ResourceItemType)request.msgParameters[0], (string)request.msgParameters[1], (string)request.msgParameters[2], (bool)request.msgParameters[3]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.DIRECT_DISPLAY_MESSAGE:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateDirectDisplay((UMDDevice)request.msgData, request.msgParameters[0]), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.UPDATE_TCPIP:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.UpdateTCPIP((int)request.msgParameters[0], (IPAddress)request.msgParameters[2], (IPAddress)request.msgParameters[1]), request.msgProgress, request.waitForResponse);
                                break;
                            // Order matters here. The sender is told to stop, and quitFlag is set
                            // so this pass is the last. This thread then blocks in Join until the
                            // sender thread has ended, and the outer loop exits after the burst
                            // check below.
                            case MessageCommand.SCHEDULER_QUIT:
                                initObj.messageSender.Stop();
                                Trace.TraceEvent("MessageSend asked to STOP.  Waiting for thread to quit...");

                                initObj.messageScheduler.quitFlag = true;
                                initObj.messageScheduler.t_MessageSend.Join();
                                Trace.LogError("MessageSend thread terminated.");

                                break;
                            // Only sets the flag and logs; the loop keeps running and serving
                            // requests.
                            case MessageCommand.SCHEDULER_PENDING_QUIT:
                                initObj.messageScheduler.pendingQuitFlag = true;
                                Trace.LogError("Pending quit state.  Waiting for MessageScheduler queue to finish...");
                                break;
                            case MessageCommand.START_TSI_CONFIG:
                                // The marker string chosen at scheduling time goes to StartUpload
                                // unchanged, and likewise to StopUpload for the end marker.
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.StartUpload((string)request.msgData), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.END_TSI_CONFIG:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.StopUpload((string)request.msgData), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.BACKUP_CONFIGURATION:
                                // The backup request goes through the sender with a null payload
                                // and waitForResponse false, whatever the request holds.
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, (byte[])null, request.msgProgress, false);
                                break;
                            case MessageCommand.CLOSE_PROGRESS_BAR:
                                // Progress form commands run directly on this thread against the
                                // static form, and do nothing when no form exists.
                                if (frmTallySystem.progressForm != null)
                                {
                                    frmTallySystem.progressForm.HideProgressForm();
                                }
                                break;
                            case MessageCommand.SHOW_PROGRESS_BAR:
                                if (frmTallySystem.progressForm != null)
                                {
                                    frmTallySystem.progressForm.ShowProgressForm();
                                }
                                break;
                            case MessageCommand.GET_STATUS_REQUEST:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.GetStatusRequest((UMDDevice)request.msgData), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.QUERY_TSI_DATE:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.QueryTSIDate(), request.msgProgress, request.waitForResponse);
                                break;
                            case MessageCommand.QUERY_TSI_TIME:
                                initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.QueryTSITime(), request.msgProgress, request.waitForResponse);
                                break;
                            // The number of parameters tells the two ScheduleSetTSIDate overloads
                            // apart: 4 means mode, year, month and day; 1 means mode only. An
                            // impossible date such as month 13 makes the DateTime constructor
                            // throw. That exception is logged, the request is dropped and the
                            // scheduler thread carries on.
                            case MessageCommand.SET_TSI_DATE:
                                if (request.msgParameters.Length == 4)
                                {
                                    DateTime Date;
                                    try
                                    {
                                        Date = new DateTime((Int32)request.msgParameters[1], (Int32)request.msgParameters[2], (Int32)request.msgParameters[3]);
                                    }
                                    catch (ArgumentOutOfRangeException ex)
                                    {
                                        Trace.WriteException(ex, false);
                                        break;
                                    }
                                    initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.SetTSIDate((Int32)request.msgParameters[0], Date), request.msgProgress, request.waitForResponse);
                                }
                                else if (request.msgParameters.Length == 1)
                                {
                                    initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.SetTSIDate((Int32)request.msgParameters[0]), request.msgProgress, request.waitForResponse);
                                }
                                break;
                            case MessageCommand.SET_TSI_TIME:
                                // Six parameters select the full time overload, and two select the
                                // mode and frame rate overload. Any other count sends nothing, as
                                // with the date.
                                if (request.msgParameters.Length == 6)
                                {
                                    initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.SetTSITime((Int32)request.msgParameters[0], (Int32)request.msgParameters[1], (Int32)request.msgParameters[2], (Int32)request.msgParameters[3], (Int32)request.msgParameters[4], (Int32)request.msgParameters[5]), request.msgProgress, request.waitForResponse);
                                }
                                else if (request.msgParameters.Length == 2)
                                {
                                    initObj.messageSender.SendMessage(initObj.messageScheduler.TSINetConnection, request.cmd, p.SetTSITime((Int32)request.msgParameters[0], (Int32)request.msgParameters[1]), request.msgProgress, request.waitForResponse);
                                }
                                break;
                            // Commands without a case of their own, LICENSE_CHECK and DETECT_CARD
                            // among them, are taken off the queue and discarded.
                            default:
                                break;
                        }
                    }
                    // Pacing: after every Config.SchedulerBurst passes the thread sleeps for
                    // Config.SchedulerDelay. With a burst of 10, ten requests go out back to back
                    // before the pause. The count also advances on empty passes, so an idle queue
                    // is checked continuously, broken only by these periodic sleeps.
                    if (++burstCount >= Config.SchedulerBurst)
                    {
                        System.Threading.Thread.Sleep(Config.SchedulerDelay);
                        burstCount = 0;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
            }
            // Reached both after a normal quit and after an exception has ended the loop.
            Trace.LogError("MessageScheduler thread: Quitting...");
        }

        /// <summary>
        /// Raises Disconnect with this scheduler as sender when any handler is attached. It is
        /// called from the DISCONNECT case on the scheduler thread. Because it is virtual, a
        /// derived class can change how the event is raised.
        /// </summary>
        public virtual void OnDisconnect(DisconnectEventArgs e)
        {
            if (Disconnect != null)
            {
                Disconnect(this, e);
            }
        }

    }
}
