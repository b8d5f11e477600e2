/*
 * Queues outgoing messages for network connections and delivers them from a polling loop.
 * SendMessage escapes each payload, then adds the message to a list guarded by lockQueue;
 * card-detection and console-registration requests go to the front. Start expects the value
 * returned by GetInitObject and repeatedly takes the head of that list until Stop sets
 * sendQuitFlag. If the message's connection is up, Start sends it, runs the TSI configuration and
 * backup commands, and updates login state, progress fields and events. Cancel and
 * FlushMessageSendQueue empty the queue from other callers under the same lock.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Linq;

namespace TallyConsoleApplication.Communication
{
    public class MessageSend
    {
        /// <summary>
        /// Bundles the scheduler and this sender so Start can reach both through its single object
        /// parameter; as a struct it is copied when returned, but both fields are references, so
        /// the copy still points at the same objects.
        /// </summary>
        public struct MessageSendInitObject
        {
            public MessageScheduler messageScheduler;
            public MessageSend messageSender;
        };

        /// <summary>
        /// Raised by Start after an END_TSI_CONFIG message has been handled on a connected source;
        /// handlers run on the thread executing Start.
        /// </summary>
        public event MessageSendHandler FinishedSendingConfig;
        /// <summary>
        /// Raised at most once per configuration run: when sendTSIConfiguration is set and a
        /// message meets a missing or inactive connection, the flag is cleared before raising.
        /// </summary>
        public event MessageSendHandler FailedSendingConfig;
        /// <summary>
        /// Raised from SendMessage for ordinary messages only, while lockQueue is still held, so
        /// handlers run on the caller's thread inside the lock.
        /// </summary>
        public event MessageSendHandler NotifyMsgSend;

        private MessageSendInitObject initObject;

        /// <summary>
        /// Index 0 is the next message Start will look at; every read and write in this class
        /// happens under lockQueue.
        /// </summary>
        public List<Message> sendQueue;
        public object lockQueue = new object();

        /// <summary>
        /// Start checks this once per loop pass, so the loop ends only after the message in hand
        /// has been processed.
        /// </summary>
        public bool sendQuitFlag = false;

        /// <summary>
        /// True from the handling of START_TSI_CONFIG until END_TSI_CONFIG, Cancel, or a failed
        /// connection clears it; only while it is true does a lost connection raise
        /// FailedSendingConfig.
        /// </summary>
        public bool sendTSIConfiguration = false;
        public ProgressState progressState;
        /// <summary>
        /// Percent in 0..100 derived from a message's progress index and total; reset to 0 on
        /// connecting, disconnection and configuration start.
        /// </summary>
        public int progressPercent;

        public MessageSend(MessageScheduler scheduler)
        {
            // create Message send queue
            this.sendQueue = new List<Message>();

            // save the bound-objects
            this.initObject.messageScheduler = scheduler;
            this.initObject.messageSender = this;

        }

        /// <summary>
        /// Only sets the flag; the loop in Start notices it on its next pass and returns.
        /// </summary>
        public void Stop()
        {
            this.sendQuitFlag = true;
        }

        public MessageSendInitObject GetInitObject()
        {
            return this.initObject;
        }

        /// <summary>
        /// Same as the full overload with per-call debug output turned off.
        /// </summary>
        public void SendMessage(Network connectionSource, MessageScheduler.MessageCommand cmd, byte[] s, MessageScheduler.MessageProgress progress, bool waitForResponse)
        {
            SendMessage(connectionSource, cmd, s, progress, waitForResponse, false);
        }

        /// <summary>
        /// Builds a Message, escapes its payload and queues it; nothing is sent here, Start does
        /// the actual send later.
        /// </summary>
        public void SendMessage(Network connectionSource, MessageScheduler.MessageCommand cmd, byte[] s, MessageScheduler.MessageProgress progress, bool waitForResponse, Boolean DebugThis)
        {

            var message = new Message();
            message.connectionSource = connectionSource;
            message.cmd = cmd;
            message.buffer = s;
            message.progress = progress;
            message.waitForResponse = waitForResponse;

            Utils.WriteDebugOutput05(1, true, string.Format("{0} ", Utils.__FUNCTION__("SendMessage")), DebugThis);

            // connectionSource must be non-null here, since its name, address and port are read
            // for logging; the raw, unescaped bytes are what get logged.
            Utils.WriteBytes1(1, string.Format("{0} {1} {2} ", connectionSource.Name, connectionSource.ConnectionIPAddress, connectionSource.ConnectionPort.ToString()), s, Utils.__FUNCTION__("SendMessage"), Utils.__LINE__(), true);

            // A null payload is only logged; the message is still queued with a null buffer, and
            // Start skips sending null buffers.
            if (s != null)
            {
                // Escaping builds a new array, so the caller's array is left unchanged. A
                // backslash or any byte above 0x7f becomes a backslash plus two lowercase hex
                // digits: 0xE9 turns into the three bytes \, e, 9, and 0x5C turns into \5c. Other
                // bytes are copied as they are.
                var buffer = new byte[0];
                for (var i = 0; i < s.Length; ++i)
                {
                    if (s[i] == '\\' || s[i] > 0x7f)
                        ArrayOps.ByteAppend(ref buffer, string.Format("\\{0:x2}", s[i]));
                    else
                        ArrayOps.ByteAppend(ref buffer, s[i]);
                }
                message.buffer = buffer;
            }
            else
            {
                Utils.WriteDebugOutput05(1, false, string.Format("err:{0} ", Utils.__LINE__()), DebugThis);
            }
            // put the message on the queue to send immediately
            lock (lockQueue)
            {
                // Inserting at index 0 puts these requests ahead of everything already queued; two
                // such requests queued in a row run newest first. No NotifyMsgSend event is raised
                // for them.
                if (cmd == MessageScheduler.MessageCommand.DETECT_CARD || cmd == MessageScheduler.MessageCommand.REGISTER_CONSOLE)
                {
                    // push detection requests first
                    this.sendQueue.Insert(0, message);
                }
                else
                {
                    Utils.WriteDebugOutput05(1, false, string.Format("Q'ing Msg: {0} {1} ", Utils.__FUNCTION__("SendMessage"), Utils.__LINE__()), DebugThis);

                    this.sendQueue.Add(message);
                    OnNotifyMsgSend(new MessageSendEventArgs());
                } 
            }
        }

        /// <summary>
        /// Only removes messages still in the list; a message Start has already taken out is still
        /// processed.
        /// </summary>
        public void FlushMessageSendQueue()
        {
            lock (lockQueue)
            {
                Trace.TraceEvent("Call to flush message send queue");
                this.sendQueue.Clear();
            }
        }

        /// <summary>
        /// Clears both queues, then drops the configuration flag so a later disconnect does not
        /// report a failed configuration. Setting CANCELLED stops ordinary sends in Start from
        /// overwriting progress.
        /// </summary>
        public void Cancel()
        {
            // kill the msg scheduler queue
            this.initObject.messageScheduler.FlushMessageScheduler();

            // kill the msg dispatch queue
            this.FlushMessageSendQueue();

            this.sendTSIConfiguration = false;

            // update progress to show status
            this.initObject.messageSender.progressState = ProgressState.CANCELLED;
        }

        /// <summary>
        /// Polling loop: takes the head message, acts on it by command and connection state, then
        /// throttles. Reads shared state through the passed object rather than this, which is the
        /// same sender when built by the constructor.
        /// </summary>
        public void Start(object param)
        {
            MessageSendInitObject initObject = (MessageSendInitObject)param;

            // Counts loop passes, including passes that find the queue empty. For example, with a
            // burst of 4 the loop runs four passes and then sleeps for the configured delay.
            int sendBurst = 0;

            // Last connection state this loop saw; only its CONNECTED value matters, as it decides
            // whether a null-source message flushes the whole queue.
            ConnectState curConnectionState = ConnectState.NONE;

            Trace.TraceEvent("MessageSend thread running...");

            Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} ", "MessageSend thread running ", Utils.__FUNCTION__("Start")), true);

            while (!initObject.messageSender.sendQuitFlag)
            {
                Message message = null;
                // create the variable to store the data
                lock (initObject.messageSender.lockQueue)
                {
                    // pull the next message to send
                    if (initObject.messageSender.sendQueue.Count > 0)
                    {
                        // The head is only read at first; removal depends on the check below.
                        message = initObject.messageSender.sendQueue[0];
                        Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "Q'd message found ", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);

                        // A message whose connection is still connecting stays at the head and is
                        // retried on later passes. A message with a null connectionSource is also
                        // left in place, so only a flush or a later pass can clear it.
                        if ((message != null) && (message.connectionSource != null) && (!message.connectionSource.IsConnecting())) // Only remove from queue if no chance connection is coming
                            initObject.messageSender.sendQueue.RemoveAt(0);
                    }
                }

                if (message != null)
                {
                    // if there is a connection source
                    if (message.connectionSource != null)
                    {
                        // if there is an active connection
                        if (message.connectionSource.IsConnecting())
                        {
                            curConnectionState = ConnectState.CONNECTING;
                            initObject.messageSender.progressState = ProgressState.CONNECT_TSI;
                            initObject.messageSender.progressPercent = 0;
                        }
                        else if (message.connectionSource.IsConnected())
                        {
                            curConnectionState = ConnectState.CONNECTED;
                            // The flag is set even when the buffer is empty, and the result of
                            // Send is not checked for this command.
                            if (message.cmd == MessageScheduler.MessageCommand.START_TSI_CONFIG)
                            {
                                if (message.buffer != null && message.buffer.Length > 0)
                                {
                                    // send message out immediately
                                    Trace.TraceEvent("Message Sending: START_TSI_CONFIG command for TSI (" + message.connectionSource.ConnectionIPAddress.ToString() + ":" + message.connectionSource.ConnectionPort.ToString() + ")...");
                                    message.connectionSource.Send(message.buffer);

                                    Trace.WriteBytes(message.buffer);
                                }

                                // mark the T-Base as get ready to receive configuration
                                initObject.messageSender.sendTSIConfiguration = true;
                                initObject.messageSender.progressPercent = 0;
                            }
                            else if (message.cmd == MessageScheduler.MessageCommand.END_TSI_CONFIG)
                            {
                                if (message.buffer != null && message.buffer.Length > 0)
                                {
                                    // send message out immediately
                                    Trace.TraceEvent("Message Sending: Received END_TSI_CONFIG command for TSI (" + message.connectionSource.ConnectionIPAddress.ToString() + ":" + message.connectionSource.ConnectionPort.ToString() + ")...");
                                    message.connectionSource.Send(message.buffer);

                                    Trace.WriteBytes(message.buffer);
                                }

                                // mark the T-Base as not receiving configuration
                                initObject.messageSender.sendTSIConfiguration = false;
                                initObject.messageSender.progressState = ProgressState.COMPLETED;

                                // here we should send up the event to notify the controller to call success upload
                                OnFinishedSendingConfig(new MessageSendEventArgs());
                            }
                            else if (message.cmd == MessageScheduler.MessageCommand.BACKUP_CONFIGURATION)
                            {
                                Trace.TraceEvent("MessageSend: Received Backup Configuration command for TSI (" + message.connectionSource.ConnectionIPAddress.ToString() + ":" + message.connectionSource.ConnectionPort.ToString() + ")...");
                                // send to backup the configuration
                                initObject.messageScheduler.GetTSISystem().BackupConfiguration();
                            }
                            else
                            {
                                Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "check for buffer to send ", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);
                                // Login state and progress change only when Send returns true; a
                                // failed send leaves both as they were.
                                if (message.buffer != null && message.buffer.Length > 0)
                                {
                                    Trace.TraceEvent("Sending buffer:");
                                    Trace.WriteBytes(message.buffer);
                                    // send message out immediately
                                    if (message.connectionSource.Send(message.buffer))
                                    {
                                        Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "buffer sent ", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);

                                        // check if the messages contains identification field
                                        if ((message.cmd == MessageScheduler.MessageCommand.REGISTER_ID) ||
                                            (message.cmd == MessageScheduler.MessageCommand.REGISTER_CONSOLE))
                                        {
                                            // for TALLY, this is the logging request
                                            Trace.TraceEvent("Sent buffer: cmd type " + message.cmd.ToString() + ". Status set to LOGGED IN.");
                                            Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "logged in", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);

                                            // update the state of connection for logged in
                                            message.connectionSource.loggedIn = true;
                                        }
                                        else if ((message.cmd == MessageScheduler.MessageCommand.UNREGISTER_ID) ||
                                            (message.cmd == MessageScheduler.MessageCommand.UNREGISTER_CONSOLE))
                                        {
                                            // update the state of connection for logged in
                                            message.connectionSource.loggedIn = false;
                                            Trace.TraceEvent("Sent buffer: cmd type " + message.cmd.ToString() + ". Status set to LOGGED OFF.");
                                            Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "logged logged out", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);
                                        }

                                        // if the progress bar was even invoked...
                                        if (message.progress.invokeProgressBar && (initObject.messageSender.progressState != ProgressState.CANCELLED))
                                        {
                                            // ... update it with new progress
                                            initObject.messageSender.progressState = message.progress.state;
                                            // Integer math: msgIndex 3 of msgTotal 8 gives 300 / 8
                                            // = 37. msgTotal must be non-zero, otherwise the
                                            // division throws.
                                            initObject.messageSender.progressPercent = (message.progress.msgIndex * 100 / message.progress.msgTotal);
                                        }
                                    }
                                }
                                else
                                {
                                    Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "empty buffer ", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);
                                }
                            }

                        }
                        // if the connection is inactive...
                        else
                        {
                            Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "connection sourcce is not connected ", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);
                            // update progress screen to show 0-percent complete and disconnected
                            if (message.progress.invokeProgressBar)
                            {
                                initObject.messageSender.progressState = ProgressState.DISCONNECTED;
                                initObject.messageSender.progressPercent = 0;
                            }
                            // check for tsi configuration message
                            if (initObject.messageSender.sendTSIConfiguration)
                            {
                                initObject.messageSender.sendTSIConfiguration = false;
                                OnFailedSendingConfig(new MessageSendEventArgs());
                            }
                            // throw away packet
                            Trace.LogError("Throwing away " + message.cmd.ToString() + " because there is no connection");
                        }
                    }
                    else
                    {
                        Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "null connection", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);
                        // Only messages with a null connectionSource reach this branch.
                        if ((message.connectionSource == null) || (message.connectionSource.GetConnectState() == ConnectState.DISCONNECTED))
                        {
                            Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "null or disconnected connection source ", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);
                            // check for tsi configuration message
                            if (initObject.messageSender.sendTSIConfiguration)
                            {
                                initObject.messageSender.sendTSIConfiguration = false;
                                OnFailedSendingConfig(new MessageSendEventArgs());
                            }
                            if (message.connectionSource != null)
                            {
                                Trace.TraceEvent("TSI system: " + message.connectionSource.ConnectionIPAddress.ToString() + ":" + message.connectionSource.ConnectionPort.ToString() + " for below...");
                            }

                            // If the last message saw a live connection, the whole queue is
                            // flushed, including this head message that was never removed.
                            // Otherwise the message stays at the head.
                            if (curConnectionState == ConnectState.CONNECTED)
                            {
                                curConnectionState = ConnectState.DISCONNECTED;
                                Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "lost connection ", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);
                                Trace.LogError("Unable to send message.  Possible no connection to host?");
                                // if this is active message getting bounced, set the progress bar too
                                if (message.progress.invokeProgressBar)
                                    initObject.messageSender.progressState = ProgressState.DISCONNECTED;
                                Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "Flushing unQ'd msgs", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);
                                // flush out the rest of messages since there is nowhere to send them to
                                initObject.messageSender.FlushMessageSendQueue();
                            }
                            else
                            {
                                Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "err:", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);
                            }
                        }
                        else
                        {
                            Utils.WriteDebugOutput05(1, true, string.Format("{0} {1} {2} ", "err:", Utils.__FUNCTION__("Start"), Utils.__LINE__()), true);
                        }
                    }
                }

                // pause between sends
                if (++sendBurst >= Config.MessageSendBurst)
                {
                    Thread.Sleep(Config.MessageSendDelay);
                    sendBurst = 0;
                }
            }

            // Reached only after Stop; any messages left in the queue are not sent.
            Trace.LogError("MessageSend thread quitting...");
        }

        /// <summary>
        /// The null check skips raising when nobody has subscribed; the same pattern is used by the
        /// two raisers below.
        /// </summary>
        protected virtual void OnFinishedSendingConfig(MessageSendEventArgs e)
        {
            if (FinishedSendingConfig != null)
            {
                FinishedSendingConfig(this, e);
            }
        }

        protected virtual void OnFailedSendingConfig(MessageSendEventArgs e)
        {
            if (FailedSendingConfig != null)
            {
                FailedSendingConfig(this, e);
            }
        }

        /// <summary>
        /// Called from SendMessage while lockQueue is held.
        /// </summary>
        protected virtual void OnNotifyMsgSend(MessageSendEventArgs e)
        {
            if (NotifyMsgSend != null)
            {
                NotifyMsgSend(this, e);
            }
        }
    }

    /// <summary>
    /// Carries no data, so a receiver can tell what happened only from which event fired.
    /// </summary>
    public class MessageSendEventArgs : EventArgs
    {
        public MessageSendEventArgs()
            : base()
        {

        }
    }
}
