using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using TallyConsoleApplication.Communication;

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
        /// Shows, per connected TSI, the heartbeats and console messages received so far and the
        /// unit's clock as its last YR/TR frames gave it, or that it is not in sync.
        /// </summary>
        private void tmr_UpdateDataComStatusLbl_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            StringBuilder text = new StringBuilder();
            foreach (TSISystem tsi in currentTSIConnections.ToList())
            {
                text.AppendFormat("{0}: HB {1} RX {2} {3}  ", tsi.Name, tsi.HbDataCount, tsi.RxDataCount,
                    tsi.ClockInSync ? tsi.ClockDate.ToString("yyyy-MM-dd") + " " + tsi.ClockTime.GetShortTime() : "clock not in sync");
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

        #region Configuration upload
        /// <summary>
        /// "Update TSI Configuration" (selectedOnly false) and "Update Selected TSI Configuration"
        /// (true, only the message groups picked in frmSelectMsgGroups): queues the configuration
        /// on the scheduler of every active, connected TSI. Each scheduler reports the result on
        /// the session (UploadedToTSIToday, LastUploadSuccessful) once the end marker has gone out.
        /// </summary>
        public void SendTSIConfiguration(bool selectedOnly)
        {
            List<TSISystem> targets = new List<TSISystem>();
            foreach (TSISystem tsi in currentTSIConnections.ToList())
            {
                if (tsi.Active && tsi.scheduler != null && tsi.TSISocket != null && tsi.TSISocket.IsConnected())
                {
                    targets.Add(tsi);
                }
            }
            if (targets.Count == 0)
            {
                MessageBox.Show(this, "No active TSI is connected.", "Update TSI Configuration", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            Dictionary<MsgGroups, bool> selection = null;
            if (selectedOnly)
            {
                using (frmSelectMsgGroups picker = new frmSelectMsgGroups())
                {
                    if (picker.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                    selection = picker.Selection;
                }
            }

            ClearFailedStatusFromBackupStatusToolbar();
            foreach (TSISystem tsi in targets)
            {
                // The Schedule* methods test the groups while queuing, so the filter is lifted
                // again as soon as this unit's requests are queued; incremental updates that
                // follow are not filtered.
                tsi.scheduler.allMsgSend = !selectedOnly;
                if (selectedOnly)
                {
                    tsi.scheduler.selectedMsgLookup = new Dictionary<MsgGroups, bool>(selection);
                }
                try
                {
                    ScheduleTSIConfiguration(tsi);
                }
                finally
                {
                    tsi.scheduler.allMsgSend = true;
                }
            }
        }

        /// <summary>
        /// Queues the whole configuration for one unit in the order the unit builds it: devices,
        /// GPI hardware, sources and signals, names, output controls, displays, GPI outputs, RCP
        /// LEDs, variables and tally areas. Each step carries its i of n for the progress window,
        /// which is shown first and closed after the end marker and the backup request.
        /// </summary>
        private void ScheduleTSIConfiguration(TSISystem tsi)
        {
            MessageScheduler s = tsi.scheduler;
            PortAddressMapper mapper = new PortAddressMapper();
            string function = Utils.__FUNCTION__();
            int i;
            int n;

            s.ScheduleShowProgressBar();
            s.ScheduleStartTSIConfiguration();

            // Router and switcher ports, each with its router properties.
            List<PortDevice> resourcePorts = new List<PortDevice>(PortDeviceList.swrPortDeviceList);
            resourcePorts.AddRange(PortDeviceList.rtrPortDeviceList);
            for (i = 0; i < resourcePorts.Count; i++)
            {
                PortDevice port = resourcePorts[i];
                s.ScheduleUpdateResourceDevice(port, i + 1, resourcePorts.Count);
                s.ScheduleUpdatePropertiesRouter(port, false, port.UsedAsShortNameSource, port.UsedAsLongNameSource,
                    port.CreatesAllInputs, port.CreatesAllOutputs, port.NonVolatile, i + 1, resourcePorts.Count);
            }

            // GPIO device types: one DT message per unit, from that unit's GPI ports. The legacy
            // form sends every GPI port in a single message.
            if (Config.LegacyGPIDTSpec)
            {
                s.ScheduleUpdateGPIODeviceTypes(new List<PortDevice>(PortDeviceList.gpiPortDeviceList));
            }
            else
            {
                foreach (TSISystem unit in TSISystemList.tsiSystemList)
                {
                    List<PortDevice> unitPorts = new List<PortDevice>();
                    foreach (PortDevice port in PortDeviceList.gpiPortDeviceList)
                    {
                        if (port.TSISystem == unit)
                        {
                            unitPorts.Add(port);
                        }
                    }
                    if (unitPorts.Count > 0)
                    {
                        s.ScheduleUpdateGPIODeviceTypes(unitPorts);
                    }
                }
            }

            s.ScheduleUpdateParallelPortAddresses(mapper);

            // Virtual GPI devices are numbered per unit: the index picks the device's letter.
            Dictionary<string, int> vgpiTotal = new Dictionary<string, int>();
            Dictionary<string, int> vgpiIndex = new Dictionary<string, int>();
            foreach (VirtualGPIDevice device in Tables.interfaceDeviceVGPIList)
            {
                string key = VirtualGPIDeviceUnitKey(device);
                vgpiTotal[key] = (vgpiTotal.ContainsKey(key) ? vgpiTotal[key] : 0) + 1;
            }
            foreach (VirtualGPIDevice device in Tables.interfaceDeviceVGPIList)
            {
                string key = VirtualGPIDeviceUnitKey(device);
                vgpiIndex[key] = (vgpiIndex.ContainsKey(key) ? vgpiIndex[key] : 0) + 1;
                s.ScheduleUpdateVirtualGPIDevice(device, mapper, vgpiIndex[key], vgpiTotal[key]);
            }

            n = Tables.interfaceDevice4212List.Count;
            for (i = 0; i < n; i++)
            {
                s.ScheduleUpdateParallel4212Device(Tables.interfaceDevice4212List[i], mapper, i + 1, n);
            }

            // Sources are the inputs of the distribution device; signals may start at them.
            n = Tables.sourceList.Count;
            for (i = 0; i < n; i++)
            {
                s.ScheduleUpdateResourceItem(ResourceItemType.INPUT, Tables.sourceList[i], Session.DADeviceName, "", i + 1, n, function, Utils.__LINE__());
            }
            n = Tables.signalList.Count;
            for (i = 0; i < n; i++)
            {
                s.ScheduleUpdateInterconnect(Tables.signalList[i], false, i + 1, n);
            }

            // Router and switcher input and output names, level by level, with the properties
            // of the items whose redirect or re-entry was changed.
            List<KeyValuePair<ResourceItemIO, ResourceDevice>> items = new List<KeyValuePair<ResourceItemIO, ResourceDevice>>();
            foreach (TopologyObject device in Tables.switcherRouterDeviceList)
            {
                List<ResourceDevice> levels = new List<ResourceDevice>(device._swrResourceDevices);
                levels.AddRange(device._rtrResourceDevices);
                foreach (ResourceDevice level in levels)
                {
                    foreach (ResourceItemIO item in level.InputItems)
                    {
                        items.Add(new KeyValuePair<ResourceItemIO, ResourceDevice>(item, level));
                    }
                    foreach (ResourceItemIO item in level.OutputItems)
                    {
                        items.Add(new KeyValuePair<ResourceItemIO, ResourceDevice>(item, level));
                    }
                }
            }
            n = items.Count;
            for (i = 0; i < n; i++)
            {
                ResourceItemIO item = items[i].Key;
                string deviceName = items[i].Value.Owner.Name;
                s.ScheduleUpdateResourceItem(item.IOType, item, deviceName, items[i].Value.Level, i + 1, n, function, Utils.__LINE__());
                if (item.RedirectModified || item.ReentryModified)
                {
                    s.ScheduleUpdatePropertiesIO(item.IOType, item, deviceName, items[i].Value.Level, false, i + 1, n);
                }
            }

            n = Tables.destList.Count;
            for (i = 0; i < n; i++)
            {
                s.ScheduleUpdateResourceOutputControl(Tables.destList[i], i + 1, n);
            }

            // Display units first, then their controls, attributes and text overrides.
            n = Tables.umdDeviceList.Count;
            for (i = 0; i < n; i++)
            {
                UMDDevice umd = Tables.umdDeviceList[i];
                if (umd.IsSerialID_IPAdrs)
                {
                    s.ScheduleUpdateDisplayUnitIP(umd, false, new IPAddress(umd.SerialNumberOnTSI), false, i + 1, n);
                }
                else
                {
                    s.ScheduleUpdateDisplayUnit(umd, false, false, i + 1, n);
                }
            }
            for (i = 0; i < n; i++)
            {
                s.ScheduleUpdateDisplayUnitControl(Tables.umdDeviceList[i], new StatusDeviceControlSelection(), i + 1, n);
            }
            for (i = 0; i < n; i++)
            {
                s.ScheduleUpdateDisplayUnitAttribute(Tables.umdDeviceList[i], i + 1, n);
            }
            List<UMDDevice> overridden = new List<UMDDevice>();
            foreach (UMDDevice umd in Tables.umdDeviceList)
            {
                if (!String.IsNullOrEmpty(umd.ControlOverride))
                {
                    overridden.Add(umd);
                }
            }
            for (i = 0; i < overridden.Count; i++)
            {
                s.ScheduleUpdateStatusDeviceTextOverride(overridden[i], i + 1, overridden.Count);
            }

            // GPI outputs (the scheduler adds their virtual mirrors), then their controls.
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
            {
                s.ScheduleUpdateGPIOut(unit, false, mapper);
            }
            foreach (GPIOutputUnit unit in Tables.gpiOutList)
            {
                s.ScheduleUpdateGPIOutControl(unit, mapper);
            }

            foreach (CPanel panel in Tables.controlPanelList)
            {
                s.ScheduleUpdateRCPLED(panel, false, mapper);
            }
            foreach (CPanel panel in Tables.controlPanelList)
            {
                s.ScheduleUpdateRCPLEDControl(panel, mapper);
            }

            // Global expressions and the subroutines of every extended table.
            List<GlobalExpression> expressions = Tables.globalExpList.GetUnfilteredList();
            foreach (ExtendedGlobalTable table in Tables.extendedGlobalExpList)
            {
                expressions.AddRange(table.globalExpressionTableEntries.GetUnfilteredList());
            }
            for (i = 0; i < expressions.Count; i++)
            {
                s.ScheduleUpdateGlobalExpression(expressions[i], i + 1, expressions.Count);
            }

            // Tally areas are numbered by their place in their table (as DEtallyarea numbers
            // them), their tally types from 1; at most 8 types of an area are sent.
            List<IList<TallyArea>> areaTables = new List<IList<TallyArea>> { Tables.legacyTallyAreaList, Tables.multiCRTallyAreaList };
            n = 0;
            foreach (IList<TallyArea> areas in areaTables)
            {
                foreach (TallyArea area in areas)
                {
                    n += Math.Min(area._entryTable.Count, MaxTallyTypesPerArea);
                }
            }
            i = 0;
            foreach (IList<TallyArea> areas in areaTables)
            {
                for (int a = 0; a < areas.Count; a++)
                {
                    for (int t = 0; t < areas[a]._entryTable.Count && t < MaxTallyTypesPerArea; t++)
                    {
                        s.ScheduleUpdateTallyArea(tsi, a + 1, t + 1, areas[a], false, ++i, n);
                    }
                }
            }

            s.ScheduleEndTSIConfiguration();
            s.ScheduleBackupConfiguration(tsi);
            s.ScheduleCloseProgressBar();
        }

        private const int MaxTallyTypesPerArea = 8;

        private static string VirtualGPIDeviceUnitKey(VirtualGPIDevice device)
        {
            return (device.Port == null ? null : device.Port.TSIName) ?? "";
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
