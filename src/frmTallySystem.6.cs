using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The main window's side of the TSI link: the connection list and Connection menu, the
    /// upload progress window, the data-comm status label, and the incremental updates that push
    /// one edited entry to every connected TSI.
    /// </summary>
    public partial class frmTallySystem
    {
        #region TSI link fields
        /// <summary>
        /// Message groups of a selective upload (MessageScheduler.selectedMsgLookup).
        /// </summary>
        public enum MsgGroups
        {
            DEVICE_DEFINITIONS,
            SOURCE_DEFINITIONS,
            SIGNAL_INTERCONNECT,
            INPUT_OUTPUT_NAMES,
            OUTPUT_CONTROLS,
            DESTINATION_DEFINTIONS,
            UMDS,
            GPI_OUTPUTS,
            TEXT_OVERRIDES,
            VARIABLES_SUBROUTINES,
            TALLY_AREA
        }

        /// <summary>
        /// Carries a status output and the interface device it sits on to
        /// UpdateTSIConfiguration, for outputs whose own device reference is not set yet.
        /// </summary>
        public struct UpdateStatusOutputControlWrapper
        {
            public ParallelInterfaceDevice device;
            public StatusIndicatorOutputs statusOutput;
        }

        /// <summary>
        /// The main window, set in Form1_Load. Other classes reach the window through it.
        /// </summary>
        public static frmTallySystem mainFormControl;

        /// <summary>
        /// Opened and closed by the scheduler (SHOW/CLOSE_PROGRESS_BAR). Created on the UI thread
        /// by the first UpdateConnectionMenu.
        /// </summary>
        public static frmTSIProgress progressForm;

        /// <summary>
        /// Hidden control whose handle Form1_Load creates; also holds the TSC protocol tables.
        /// </summary>
        public static TSCTables tscTables = new TSCTables();

        public TSIConnectionList currentTSIConnections = new TSIConnectionList();

        /// <summary>
        /// Refreshes the data-comm status label once a second while a TSI is connected.
        /// </summary>
        private System.Timers.Timer tmr_UpdateDataComStatusLbl = new System.Timers.Timer();
        private ToolStripStatusLabel dataComStatusLabel = new ToolStripStatusLabel();
        #endregion

        #region Libraries
        public StatusDeviceTemplate GetStatusDeviceLibrary()
        {
            return sd;
        }
        #endregion

        #region Connection menu
        /// <summary>
        /// Shows the connection state in the Connection menu. Called from network and pool threads
        /// as well, so it only posts the work to the UI thread and never waits for it.
        /// </summary>
        public void UpdateConnectionMenu()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(UpdateConnectionMenu));
                return;
            }
            if (progressForm == null)
            {
                progressForm = new frmTSIProgress();
            }

            StringBuilder tip = new StringBuilder();
            int connected = 0;
            foreach (TSISystem tsi in currentTSIConnections.ToList())
            {
                string state = tsi.TSISocket == null ? "DISCONNECTED" : tsi.TSISocket.GetConnectState().ToString();
                if (tsi.TSISocket != null && tsi.TSISocket.IsConnected())
                {
                    connected++;
                }
                tip.AppendLine(tsi.Name + " (" + tsi.IPAddress + "): " + state);
            }
            connectTSIMenuItem.Checked = connected > 0;
            connectTSIMenuItem.ToolTipText = tip.ToString().TrimEnd();
            sendTSIMenuItem.Enabled = connected > 0;
            selectiveSendTSIMenuItem.Enabled = connected > 0;

            if (currentTSIConnections.Count > 0)
            {
                tmr_UpdateDataComStatusLbl.Start();
            }
            else
            {
                tmr_UpdateDataComStatusLbl.Stop();
                dataComStatusLabel.Text = "";
            }
        }

        /// <summary>
        /// Connects to every active TSI, or, when any link is open or opening, disconnects those.
        /// Entries whose link is already down are dropped from the list either way.
        /// </summary>
        private void connectTSIMenuItem_Click(object sender, EventArgs e)
        {
            bool anyOpen = false;
            foreach (TSISystem tsi in currentTSIConnections.ToList())
            {
                if (tsi.TSISocket != null && (tsi.TSISocket.IsConnected() || tsi.TSISocket.IsConnecting()))
                {
                    anyOpen = true;
                    tsi.Disconnect();
                }
                else
                {
                    currentTSIConnections.RemoveConnection(tsi);
                }
            }
            if (!anyOpen)
            {
                foreach (TSISystem tsi in TSISystemList.tsiSystemList)
                {
                    if (tsi.Active)
                    {
                        currentTSIConnections.AddConnection(tsi);
                        tsi.OnConnectFailed -= TSISystem_OnConnectFailed;
                        tsi.OnConnectFailed += TSISystem_OnConnectFailed;
                        tsi.Connect(this);
                    }
                }
            }
            UpdateConnectionMenu();
        }

        private void TSISystem_OnConnectFailed(object sender, EventArgs e)
        {
            TSISystem tsi = (TSISystem)sender;
            Trace.LogError("Connection to TSI " + tsi.Name + " (" + tsi.IPAddress + ") failed.");
            currentTSIConnections.RemoveConnection(tsi);
            UpdateConnectionMenu();
        }

        /// <summary>
        /// Shows, per connected TSI, the heartbeats and console messages received so far.
        /// </summary>
        private void tmr_UpdateDataComStatusLbl_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            StringBuilder text = new StringBuilder();
            foreach (TSISystem tsi in currentTSIConnections.ToList())
            {
                text.AppendFormat("{0}: HB {1} RX {2}  ", tsi.Name, tsi.HbDataCount, tsi.RxDataCount);
            }
            string status = text.ToString().TrimEnd();
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(delegate
                {
                    if (!statusStrip.Items.Contains(dataComStatusLabel))
                    {
                        statusStrip.Items.Add(dataComStatusLabel);
                    }
                    dataComStatusLabel.Text = status;
                }));
            }
        }
        #endregion

        #region Incremental TSI updates
        /// <summary>
        /// The units an edit is pushed to: active, in the connection list and connected. Empty
        /// when incremental updates are turned off in the configuration.
        /// </summary>
        private List<TSISystem> GetTSIsForUpdate()
        {
            List<TSISystem> list = new List<TSISystem>();
            if (!Config.IncrementalTSIUpdate)
            {
                return list;
            }
            foreach (TSISystem tsi in currentTSIConnections.ToList())
            {
                if (tsi.Active && tsi.scheduler != null && tsi.TSISocket != null && tsi.TSISocket.IsConnected())
                {
                    list.Add(tsi);
                }
            }
            return list;
        }

        /// <summary>
        /// Sends the output control (OC) of an edited or removed destination.
        /// </summary>
        public void UpdateTSIConfiguration(Destination dest)
        {
            foreach (TSISystem tsi in GetTSIsForUpdate())
            {
                tsi.scheduler.ScheduleUpdateResourceOutputControl(dest, 1, 1);
            }
        }

        /// <summary>
        /// Sends the definition and then the control of a panel LED.
        /// </summary>
        public void UpdateTSIConfiguration(CPanelLED led)
        {
            foreach (TSISystem tsi in GetTSIsForUpdate())
            {
                PortAddressMapper mapper = new PortAddressMapper();
                tsi.scheduler.ScheduleUpdateRCPLED(led, false, mapper);
                if (led.ControlPanel != null)
                {
                    tsi.scheduler.ScheduleUpdateStatusOutputControl(led, led.ControlPanel.ControlPanel, mapper);
                }
            }
        }

        /// <summary>
        /// Sends the definition and then the control of a GPI output (and of its virtual mirror).
        /// </summary>
        public void UpdateTSIConfiguration(GPIOutput gpiOutput)
        {
            foreach (TSISystem tsi in GetTSIsForUpdate())
            {
                PortAddressMapper mapper = new PortAddressMapper();
                tsi.scheduler.ScheduleUpdateGPIOut(gpiOutput, false, mapper);
                if (gpiOutput.GPIOutputUnit != null)
                {
                    tsi.scheduler.ScheduleUpdateStatusOutputControl(gpiOutput, gpiOutput.GPIOutputUnit.InterfaceUnit, mapper);
                }
            }
        }

        /// <summary>
        /// Sends the definition and then the control of a display.
        /// </summary>
        public void UpdateTSIConfiguration(UMDDevice umd)
        {
            foreach (TSISystem tsi in GetTSIsForUpdate())
            {
                tsi.scheduler.ScheduleUpdateDisplayUnit(umd, false, false, 1, 1);
                tsi.scheduler.ScheduleUpdateDisplayUnitControl(umd, new StatusDeviceControlSelection(), 1, 1);
            }
        }

        /// <summary>
        /// Sends the control of a status output on the given interface device.
        /// </summary>
        public void UpdateTSIConfiguration(UpdateStatusOutputControlWrapper update)
        {
            foreach (TSISystem tsi in GetTSIsForUpdate())
            {
                tsi.scheduler.ScheduleUpdateStatusOutputControl(update.statusOutput, update.device, new PortAddressMapper());
            }
        }

        /// <summary>
        /// Runs update once per unit, between the progress window's show and close requests
        /// when showProgress is set.
        /// </summary>
        public void UpdateTSIConfiguration(bool showProgress, TSIUpdate update)
        {
            foreach (TSISystem tsi in GetTSIsForUpdate())
            {
                if (showProgress)
                {
                    tsi.scheduler.ScheduleShowProgressBar();
                }
                update.Run(tsi);
                if (showProgress)
                {
                    tsi.scheduler.ScheduleCloseProgressBar();
                }
            }
        }

        /// <summary>
        /// Removes a panel LED's definition from the units.
        /// </summary>
        public void RemoveTSIConfiguration(CPanelLED led)
        {
            foreach (TSISystem tsi in GetTSIsForUpdate())
            {
                tsi.scheduler.ScheduleUpdateRCPLED(led, true, new PortAddressMapper());
            }
        }

        /// <summary>
        /// TSIUpdate work for a router/switcher input or output (UpdateResourceItemWrapper): sends
        /// its name message with the names the item now has.
        /// </summary>
        private void UpdateTSIResourceItem(TSISystem tsi, object data)
        {
            UpdateResourceItemWrapper wrapper = (UpdateResourceItemWrapper)data;
            tsi.scheduler.ScheduleUpdateResourceItem(wrapper.ioType, wrapper.item, wrapper.resourceDevice.Name, wrapper.level, 1, 1,
                Utils.__FUNCTION__("UpdateTSIResourceItem"), Utils.__LINE__());
        }
        #endregion
    }
}
