/*
 * Listens on the Redis publish/subscribe channels of each TSI address and turns messages into
 * session loads and delayed reconnects, but only when Config.SendCFGToRedis is set.
 * SubscribeToRedis builds five threadParameter entries for each valid IPv4 address of each TSI
 * marked AssumeOnline, then starts a background thread for each entry. Each thread runs
 * SubscribeTask, which connects, subscribes to one fixed channel and stays alive while its entry
 * is still in TaskList. Clearing TaskList, through UnsubscribeFromRedis or a new SubscribeToRedis,
 * ends those loops and disposes the connections. ExtFileContent messages are loaded into the
 * session on the form's thread, while config messages call RunDelayThread, which lets only one
 * delayed reconnect run at a time.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using StackExchange.Redis;

namespace TallyConsoleApplication
{
    /// <summary>
    /// As a Form it has InvokeRequired and Invoke, which ExtFileEventMessage uses to run the
    /// session load on the thread that owns this form.
    /// </summary>
    public class ExtFileEvent : Form 
    {
        
        private frmTallySystem ts;
        private Session session;


        /// <summary>
        /// Start data for one listener thread. Index identifies the entry that keeps the thread
        /// alive, IpAddress is the Redis host, and Event is the Subscribe* wrapper run as the
        /// thread body, which gets this object back as its parameter.
        /// </summary>
        public class threadParameter
        {
            public int Index;
            public string IpAddress;

            public System.Threading.ParameterizedThreadStart Event;

            public threadParameter(int n, string ipAddress, System.Threading.ParameterizedThreadStart e)
            {
                this.Index = n;
                this.IpAddress = ipAddress;

                this.Event = e;
            }
        }


        /// <summary>
        /// Registry of live listeners. Each SubscribeTask loop looks for its own Index every 100
        /// ms, so removing an entry or clearing the list stops that thread within about one poll.
        /// </summary>
        List<threadParameter> TaskList;
        /// <summary>
        /// Last Index handed out. Only the constructors reset it, so Indexes stay unique across
        /// resubscriptions and an old thread never finds its Index in a rebuilt list.
        /// </summary>
        private int TaskIndex;

        /// <summary>
        /// True from the moment RunDelayThread claims the delayed reconnect until DelayThread
        /// finishes. It is read and written only under delayThreadLock.
        /// </summary>
        private bool DelayThreadRunning;
        public Object delayThreadLock = null;


        private TSIOpenSettingsList TSISettingsList;

        #region Constructor/Param Methods

        public ExtFileEvent()
        {
            ts = null;
            session = null;
            TaskList = null;
            TaskIndex = 0;

            TSISettingsList = null;

            DelayThreadRunning = false;
            delayThreadLock = null;

            instance_count++;
        }

        /// <summary>
        /// Loads the TSI settings list, then updates that loaded list with the current
        /// configurations held by _ts, so the two calls must keep this order.
        /// </summary>
        public ExtFileEvent(frmTallySystem _ts,Session _session)
        {
            ts = _ts;
            session = _session;

            TaskList = new List<threadParameter>();
            TaskIndex = 0;

            DelayThreadRunning = false;

            TSISettingsList = new TSIOpenSettingsList();
            TSIOpenSettings.LoadTSISettings(ref TSISettingsList, null);
            TSIOpenSettings.updateTSISettingsListWithCurrentConfigs(ref TSISettingsList, _ts);

            if (delayThreadLock == null)
            {
                delayThreadLock = new Object();
            }

            instance_count++;
        }

        public void SetSession(Session _session)
        {
            session = _session;
        }
        #endregion

        #region Event Driven Code

        /// <summary>
        /// Removes newlines and tabs first, then the blanks between tags. Example:
        /// "&lt;a&gt;\n\t&lt;b/&gt;  &lt;c/&gt;\n&lt;/a&gt;" becomes "&lt;a&gt;&lt;b/&gt;
        /// &lt;c/&gt;&lt;/a&gt;" after the first pass and "&lt;a&gt;&lt;b/&gt;&lt;c/&gt;&lt;/a&gt;"
        /// after the second.
        /// </summary>
        private void ExtFileEventMessage(RedisChannel channel, RedisValue message)
        {
            message = System.Text.RegularExpressions.Regex.Replace(message, @"[\n\t]", "");
            message = System.Text.RegularExpressions.Regex.Replace(message, @">[ \t]+<", @"><");
            Utils.WriteDebugOutput12(Utils.__FUNCTION__("ExtFileEventMessage"),(int)frmTallySystem.RedisListenerThreadDebugLevel.State);

            // When called on a listener thread, this method re-enters itself through Invoke, which
            // waits until the load has run on the form's thread. Cleaning the message a second
            // time there changes nothing.
            if (!this.InvokeRequired)
            {
                Session.RemoteSessionDiffers = true; // assume xml from redis is different

                Session.LoadExtensionString(ts,session,message, frmTallySystem.tscTables);
            }
            else
            { 
                this.Invoke(new Action<RedisChannel, RedisValue>(ExtFileEventMessage),
                     new object[] { channel, message });
            }
        }
        /// <summary>
        /// Runs on the listener thread. The pending TsiToLoad is taken and set to null before the
        /// download starts, so a later message does not start the same download again.
        /// </summary>
        private void ChangedConfigEventMessage(RedisChannel channel, RedisValue message)
        {
            ts.UpdateTSISettingsList();

            if (frmTallySystem.TsiToLoad != null)
            {
                TSIOpenSettings tsiMatch = frmTallySystem.TsiToLoad;

                frmTallySystem.TsiToLoad = null;

                frmTsiRemoteFiles frdf = new frmTsiRemoteFiles(ts,
                                            new dlgInitializeSessionLoad(ts.InitializeSessionLoad));

                frdf.frmTSIDownloadGivenTsiCurrentConfig(tsiMatch);
            }
            RunDelayThread();
        }

        private void SavedConfigEventMessage(RedisChannel channel, RedisValue message)
        {
        }

        private void ReadConfigEventMessage(RedisChannel channel, RedisValue message)
        {
            RunDelayThread();
        }

        private void TsiRestartEventMessage(RedisChannel channel, RedisValue message)
        {
            RunDelayThread();

            return;

        }
        #endregion


        /// <summary>
        /// Body of every listener thread. It subscribes Event to the literal channel
        /// RedisChannelName, so the name is matched exactly rather than as a pattern. It then
        /// sleeps in 100 ms steps while TaskList still holds p.Index, and disposes the connection
        /// once the entry is gone. A null connection is logged and the thread ends; an exception is
        /// traced and the thread ends without the exit log line.
        /// </summary>
        public void SubscribeTask(Object parameterObject, string RedisChannelName, Action<RedisChannel, RedisValue> Event)
        {
            threadParameter p = (threadParameter)parameterObject;

            System.Threading.Thread.CurrentThread.Name = "RedisPubSubListener_" + RedisChannelName + "_" + p.IpAddress;

            RedisEvent e = new RedisEvent();


            Utils.WriteDebugOutput12("Redis Event Thread is running " + System.Threading.Thread.CurrentThread.Name,
                (int)frmTallySystem.RedisListenerThreadDebugLevel.State);

            try
            {
                ConnectionMultiplexer m = new RedisConnect().Connect(p.IpAddress, "", 3000);

                if (m != null)
                {
                    ISubscriber s = m.GetSubscriber();


                    e.Subscription = s;

                    s.Subscribe(new RedisChannel(RedisChannelName, RedisChannel.PatternMode.Literal), Event);

                    while (TaskList.Find(item => item.Index == p.Index) != null)
                    {
                        Thread.Sleep(100);
                    }

                    m.Dispose();
                }
                else
                {
                    Utils.WriteErrorLog("Error Conecting Redis",
                                        Utils.__FUNCTION__("SubscribeTask"),
                                        Utils.__LINE__(),
                                        Utils.ErrorLogMode.FILE,
                                        true);
                }

            }
            catch (Exception er)
            {
                TallyConsoleApplication.Trace.WriteException(er, false);
                return;
            }

            Utils.WriteDebugOutput12("Redis Event Thread is exiting " ,
                (int)frmTallySystem.RedisListenerThreadDebugLevel.State);

            return;

        }
        /// <summary>
        /// Each wrapper has the ParameterizedThreadStart shape, so it can be stored in
        /// threadParameter.Event and used as a thread body. It only fixes the channel name and the
        /// handler.
        /// </summary>
        public void SubscribeToExtFileContent(Object parameterObject)
        {
            SubscribeTask(parameterObject, "ExtFileContent", ExtFileEventMessage );
        }
        public void SubscribeToChangedConfig(Object parameterObject)
        {
            SubscribeTask(parameterObject, "newconfig", ChangedConfigEventMessage);
        }
        public void SubscribeToReadConfig(Object parameterObject)
        {
            SubscribeTask(parameterObject, "readconfig", ReadConfigEventMessage);
        }
        public void SubscribeToSavedConfig(Object parameterObject)
        {
            SubscribeTask(parameterObject, "configsaved", SavedConfigEventMessage);
        }
        public void SubscribeToTsiRestart(Object parameterObject)
        {
            SubscribeTask(parameterObject, "recycle", TsiRestartEventMessage);
        }


        #region Thread Startup/Resume


        /// <summary>
        /// Clears TaskList and waits 250 ms first, so running listeners, which poll every 100 ms,
        /// see their entries gone before the list is rebuilt. Example: two online TSIs with both
        /// addresses valid give 4 addresses times 5 channels, which is 20 entries and 20 threads.
        /// </summary>
        public void SubscribeToRedis(frmTallySystem ts)
        {
            Utils.WriteDebugOutput15(Utils.__FUNCTION__("SubscribeToRedis"), (int)frmTallySystem.RedisListenerThreadDebugLevel.State);

            if (!Config.SendCFGToRedis)
            {
                return;
            }

            if (TaskList != null)
            {
                TaskList.Clear();
                Thread.Sleep(250);
            }

            if (TSISettingsList == null)
            {
                TSISettingsList = new TSIOpenSettingsList();
                TSIOpenSettings.LoadTSISettings(ref TSISettingsList, null);
                TSIOpenSettings.updateTSISettingsListWithCurrentConfigs(ref TSISettingsList, ts);
            }

            Utils.WriteDebugOutput15("TSI List length "+TSISettingsList.List.Count.ToString(), (int)frmTallySystem.RedisListenerThreadDebugLevel.State);

            if (TaskList == null)
            {
                TaskList = new List<threadParameter>();
            }

            Utils.WriteDebugOutput15("Redis task list length " + TaskList.Count.ToString(), (int)frmTallySystem.RedisListenerThreadDebugLevel.State);

            foreach (TSIOpenSettings tsiSettings in TSISettingsList.List)
            {
                if (!tsiSettings.AssumeOnline)
                {
                    continue;
                }

                // i = 0 reads IPAddress1 and i = 1 reads IPAddress2. An address that fails the
                // IPv4 check gets no listeners.
                for (int i = 0; i < 2; i++)
                {
                    String ipAddress = (i == 0) ? tsiSettings.IPAddress1 : tsiSettings.IPAddress2;

                    if (PhysicalSessionFile.ValidIPv4String(ipAddress))
                    {
                        Utils.WriteDebugOutput15("Creating Redis threads for " + ipAddress,
                                                     (int)frmTallySystem.RedisListenerThreadDebugLevel.State);

                        threadParameter t1 = new threadParameter(++TaskIndex, ipAddress,
                                                                SubscribeToExtFileContent);

                        threadParameter t2 = new threadParameter(++TaskIndex, ipAddress,
                                                                SubscribeToChangedConfig);

                        threadParameter t3 = new threadParameter(++TaskIndex, ipAddress,
                                                                SubscribeToReadConfig);

                        threadParameter t4 = new threadParameter(++TaskIndex, ipAddress,
                                                                SubscribeToSavedConfig);

                        threadParameter t5 = new threadParameter(++TaskIndex, ipAddress,
                                                                SubscribeToTsiRestart);

                        TaskList.Add(t1);
                        TaskList.Add(t2);
                        TaskList.Add(t3);
                        TaskList.Add(t4);
                        TaskList.Add(t5);

                    }

                }

            }

            // The list holds only the entries added in this call, so each entry gets exactly one
            // thread.
            foreach(threadParameter p in TaskList)
            {
                Thread th = new Thread(p.Event);
                // A listener runs until unsubscribed; as a background thread it does not keep the
                // program alive once the main window has closed.
                th.IsBackground = true;

                Utils.WriteDebugOutput15("Starting Redis thread for "+p.IpAddress,
                                            (int)frmTallySystem.RedisListenerThreadDebugLevel.State);

                th.Start(p);
            }

        }


        /// <summary>
        /// Clearing the list stops every listener at its next poll. The 250 ms pause gives them
        /// time to leave, but the threads are not joined.
        /// </summary>
        public void UnsubscribeFromRedis()
        {
            Utils.WriteDebugOutput15("Unsubscribing Redis thread "  ,
                (int)frmTallySystem.RedisListenerThreadDebugLevel.State);

            if (!Config.SendCFGToRedis)
            {
                return;
            }

            if (TaskList != null)
            {
                TaskList.Clear();
                Thread.Sleep(250);
            }

        }




        /// <summary>
        /// Requests that arrive during the 5 s wait or the reconnect are dropped rather than
        /// queued, because the flag is cleared only at the end. Example: a newconfig at 0 s and a
        /// readconfig at 2 s give one reconnect at about 5 s.
        /// </summary>
        private void DelayThread()
        {

            Thread.Sleep(5000);
            ts.connectTSIs(true,false,false);
            ts.UpdateFileMenuItemState(false);

            lock (delayThreadLock)
            {
                DelayThreadRunning = false;
            }
            
        }

        /// <summary>
        /// The flag is tested and set inside one lock, so two listener threads reporting at the
        /// same moment cannot both start a DelayThread.
        /// </summary>
        public void RunDelayThread()
        {
            bool runDelay = false;

            if (!Config.SendCFGToRedis)
            {
                return;
            }

            if (!Session.RemoteSessionIsTsiCurrentConfig(ts))
            {
                return;
            }

            lock (delayThreadLock)
            {
                if(!DelayThreadRunning)
                {
                    DelayThreadRunning = true;
                    runDelay = true;
                }
            }

            if (runDelay)
            {
                Thread t = new Thread(DelayThread);

                t.Start();
            }

        }
        #endregion

        #region Instance counting

        private static int instance_count;
        #endregion


    }
}
