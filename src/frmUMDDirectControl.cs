/*
 * Lists UMD devices that have a port and a serial ID, connects to the TSI systems behind the
 * selected ones, and then forwards typed keystrokes and preset command strings to those devices
 * through each system's scheduler. The directControlEnabled flag is the shared state: it gates
 * keystroke forwarding and the preset buttons, and the UI is switched between its two modes
 * together with it. While direct entry is active the list view is disabled, so the selection that
 * picks target devices stays fixed until the operation ends. Direct entry ends from the toggle
 * button, Ctrl+F3 or closing the form, and every path goes through EndDirectOperation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using Renci.SshNet;

namespace TallyConsoleApplication
{
    public partial class frmUMDDirectControl : Form
    {
        /// <summary>
        /// True only between a successful start in sendDirectButton_Click and EndDirectOperation.
        /// </summary>
        private bool directControlEnabled;
        /// <summary>
        /// Ten bytes that each preset button converts with Encoding.Default and puts in front of
        /// its command string.
        /// </summary>
        private byte[] escapeSequence = new byte[] { 0x1b, 0x1b, 0x1b, 0x1b, 0x1b, 0x1b, 0x1b, 0x1b, 0x1b, 0x1b };
        private const string CMD_SHOW_SERIAL = "%10n%-10n%204w%-204w";
        private const string CMD_SHOW_MENU = "%D%2X";
        private const string CMD_ENABLE_MENU = "%15n%-15n%254w%-254w";
        private const string CMD_DISABLE_MENU = "%14n%-14n%254w%-254w";
        private const string CMD_STORE_PARAMETERS = "%111n%-111n%251w%-251w";

        public frmUMDDirectControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Devices with a null Port or an empty SerialID are skipped, which matters because every
        /// handler later dereferences Port.TSISystem without a null check on Port.
        /// </summary>
        private void PopulateUMDDevices()
        {
            foreach (UMDDevice umdDevice in Tables.umdDeviceList)
            {
                if (umdDevice.Port != null && !String.IsNullOrEmpty(umdDevice.SerialID))
                {
                    // The item just added is reached through Items.Count - 1, and its sub-items
                    // follow the designer's column order: name, port, serial, section.
                    displaysListView.Items.Add(umdDevice.Name);    // first column will be the display name
                    displaysListView.Items[displaysListView.Items.Count - 1].SubItems.Add(umdDevice.PortName);    // port column
                    displaysListView.Items[displaysListView.Items.Count - 1].SubItems.Add(umdDevice.SerialID); // 2nd column will be serial number
                    displaysListView.Items[displaysListView.Items.Count - 1].SubItems.Add(umdDevice.Section.ToString());    // section #
                    // The Tag keeps the UMDDevice so later handlers can recover the device from a
                    // selected row.
                    displaysListView.Items[displaysListView.Items.Count - 1].Tag = umdDevice;
                }
            }
        }

        private void frmUMDDirectControl_Load(object sender, EventArgs e)
        {
            PopulateUMDDevices();

        }

        /// <summary>
        /// Acts as a toggle: when direct entry is off it tries to start it, otherwise it ends it.
        /// </summary>
        private void sendDirectButton_Click(object sender, EventArgs e)
        {
            if (!directControlEnabled)
            {
                if (displaysListView.SelectedItems.Count > 0)    // disallow zero selected items
                {
                    // connectionMade becomes true if at least one system ends up connected and
                    // logged in, tsiNames collects systems that failed, and tsiSystems makes sure
                    // several UMDs on one system lead to only one connect attempt.
                    bool connectionMade = false;
                    List<String> tsiNames = new List<string>();
                    List<TSISystem> tsiSystems = new List<TSISystem>();

                    for (int iDisplaySelected = 0; iDisplaySelected < displaysListView.Items.Count; iDisplaySelected++)
                    {
                        if (displaysListView.Items[iDisplaySelected].Selected)
                        {
                            UMDDevice selectedUMD = (UMDDevice)displaysListView.Items[iDisplaySelected].Tag;
                            TSISystem selectedUMDTSISystem = selectedUMD.Port.TSISystem;

                            if (selectedUMDTSISystem != null)
                            {
                                Utils.WriteDebugOutput06(String.Format("{0} {1} (AddConnection) {2} ",
                                                    Utils.__FUNCTION__("sendDirectButton_Click"), Utils.__LINE__(83), selectedUMDTSISystem.IPAddress));

                                frmTallySystem.mainFormControl.currentTSIConnections.AddConnection(selectedUMDTSISystem);

                                if (!tsiSystems.Contains(selectedUMDTSISystem))
                                {
                                    tsiSystems.Add(selectedUMDTSISystem);

                                    // A connect is tried only when there is no socket or it is
                                    // neither connecting nor connected; a socket that is still
                                    // connecting counts as neither success nor failure.
                                    if (selectedUMDTSISystem.TSISocket == null || (!selectedUMDTSISystem.TSISocket.IsConnecting() && !selectedUMDTSISystem.TSISocket.IsConnected()))
                                    {
                                        selectedUMDTSISystem.Connect(null, null, false);

                                        // This polls on the UI thread every 150 ms for up to 3
                                        // seconds per system, so with two distinct unconnected
                                        // systems the form can be unresponsive for about 6
                                        // seconds.
                                        DateTime timeout = DateTime.Now.AddSeconds(3);

                                        // The loop continues until the socket is both connected
                                        // and logged in, or until the deadline passes.
                                        while ((!selectedUMDTSISystem.TSISocket.IsConnected() || (selectedUMDTSISystem.TSISocket.IsConnected() && !selectedUMDTSISystem.TSISocket.loggedIn)) && DateTime.Now < timeout)
                                        {
                                            System.Threading.Thread.Sleep(150);
                                        }

                                        if (selectedUMDTSISystem.TSISocket.IsConnected() && selectedUMDTSISystem.TSISocket.loggedIn)
                                        {
                                            connectionMade = true;
                                        }
                                        else
                                        {
                                            tsiNames.Add(selectedUMDTSISystem.Name);
                                        }
                                    }
                                    else if (selectedUMDTSISystem.TSISocket.IsConnected() && selectedUMDTSISystem.TSISocket.loggedIn)
                                    {
                                        connectionMade = true;
                                    }
                                }
                            }
                        }
                    }

                    // Direct mode starts if any system connected, and the systems that failed are
                    // reported afterwards as a warning.
                    if (connectionMade)
                    {
                        directControlEnabled = true;
                        commentLabel.Visible = true;
                        sendDirectButton.Text = "Stop Direct Entry Operation With Selected UMDs";
                        presetGroupBox.Enabled = true;
                        // Disabling the list and the select buttons keeps the selection, and so
                        // the target devices, fixed for the whole operation.
                        displaysListView.Enabled = false;
                        selectAllButton.Enabled = false;
                        unselectAllButton.Enabled = false;
						// On start the single byte 0x2e is scheduled for every selected device
						// whose system is connected.
						SendDirectCommandToSelectedUMDs(0x2e);
                        if (tsiNames.Count > 0)
                        {
                            // Joins the failed names with commas, e.g. ["A", "B"] gives "A,B".
                            String names = "";

                            foreach (string name in tsiNames)
                            {
                                if (names != "")
                                {
                                    names = names + "," + name;
                                }
                                else
                                {
                                    names = names + name;
                                }
                            }

                            MessageBox.Show("There was a connection failure to these TSI systems: \r\n" + names, "Partial Connectivity",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Unable to connect to the TSI systems with the selected UMDs", "Connection Failure",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    MessageBox.Show("One or more UMDs must be selected for the direct entry operation", "Tally System Console 3",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                EndDirectOperation();
            }
        }

        /// <summary>
        /// Calling this twice is harmless, because the flag guard makes the second call do nothing.
        /// </summary>
        private void EndDirectOperation()
        {
            if (directControlEnabled)
            {
                directControlEnabled = false;
    			commentLabel.Visible = false;
                sendDirectButton.Text = "Begin Direct Entry Operation With Selected UMDs";
                presetGroupBox.Enabled = false;
                displaysListView.Enabled = true;
                selectAllButton.Enabled = true;
                unselectAllButton.Enabled = true;
				// The selection has not changed since the start, so the 0x00 byte goes to the same
				// devices that received 0x2e.
				SendDirectCommandToSelectedUMDs(0x00);
            }
        }

        /// <summary>
        /// Control must be the only modifier held; KeyPreview is set on the form, so this runs
        /// before the focused control sees the key.
        /// </summary>
        private void frmUMDDirectControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.F3)
			{
	            EndDirectOperation();
			}
        }

        /// <summary>
        /// Each typed character goes to every selected device whose system is connected; the cast
        /// to byte keeps only the low 8 bits, so 'A' (65) stays 65 but U+20AC becomes 0xAC.
        /// </summary>
        private void frmUMDDirectControl_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (directControlEnabled)
			{
	            for (int iDisplaySelected = 0; iDisplaySelected < displaysListView.Items.Count; iDisplaySelected++)
	            {
	                if (displaysListView.Items[iDisplaySelected].Selected)
	                {
	                    UMDDevice selectedUMD = (UMDDevice)displaysListView.Items[iDisplaySelected].Tag;
	                    TSISystem selectedUMDTSISystem = selectedUMD.Port.TSISystem;

	                    // Only IsConnected is checked here, not the loggedIn flag that the start
	                    // path waits for.
	                    if (selectedUMDTSISystem != null && selectedUMDTSISystem.TSISocket.IsConnected())
	                    {
	                        selectedUMDTSISystem.scheduler.ScheduleUpdateDirectDisplayMessage (selectedUMD, (byte) e.KeyChar);
	                    }
	                }
	            }
                // Marking the key handled stops it from reaching the focused control.
                e.Handled = true;
			}
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void selectAllButton_Click(object sender, EventArgs e)
        {
            for (int iDisplaySelected = 0; iDisplaySelected < displaysListView.Items.Count; iDisplaySelected++)
            {
                displaysListView.Items[iDisplaySelected].Selected = true;
            }
			// Puts keyboard focus back on the list after the button click.
			displaysListView.Focus();
        }

        private void unselectAllButton_Click(object sender, EventArgs e)
        {
            for (int iDisplaySelected = 0; iDisplaySelected < displaysListView.Items.Count; iDisplaySelected++)
            {
                displaysListView.Items[iDisplaySelected].Selected = false;
            }
        }

        /// <summary>
        /// Closing while direct entry is active runs EndDirectOperation first, so the 0x00 byte is
        /// scheduled before the form goes away.
        /// </summary>
        private void frmUMDDirectControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (directControlEnabled)
            {
                EndDirectOperation();
            }
        }

		/// <summary>
		/// The string overload is used by the preset buttons, and it skips devices whose system is
		/// null or not connected.
		/// </summary>
		private void SendDirectCommandToSelectedUMDs (string text)
		{
            for (int iDisplaySelected = 0; iDisplaySelected < displaysListView.Items.Count; iDisplaySelected++)
            {
                if (displaysListView.Items[iDisplaySelected].Selected)
                {
                    UMDDevice selectedUMD = (UMDDevice)displaysListView.Items[iDisplaySelected].Tag;
                    TSISystem selectedUMDTSISystem = selectedUMD.Port.TSISystem;

                    if (selectedUMDTSISystem != null && selectedUMDTSISystem.TSISocket.IsConnected())
                    {
                        selectedUMDTSISystem.scheduler.ScheduleUpdateDirectDisplayMessage (selectedUMD, text);
                    }
                }
            }
		}

		/// <summary>
		/// The byte overload is used for the start and end bytes; the keypress handler repeats the
		/// same loop inline.
		/// </summary>
		private void SendDirectCommandToSelectedUMDs (byte singleChar)
		{
            for (int iDisplaySelected = 0; iDisplaySelected < displaysListView.Items.Count; iDisplaySelected++)
            {
                if (displaysListView.Items[iDisplaySelected].Selected)
                {
                    UMDDevice selectedUMD = (UMDDevice)displaysListView.Items[iDisplaySelected].Tag;
                    TSISystem selectedUMDTSISystem = selectedUMD.Port.TSISystem;

                    if (selectedUMDTSISystem != null && selectedUMDTSISystem.TSISocket.IsConnected())
                    {
                       selectedUMDTSISystem.scheduler.ScheduleUpdateDirectDisplayMessage (selectedUMD, singleChar);
                    }
                }
            }
		}

        /// <summary>
        /// The preset group box is disabled outside direct mode, and the flag check guards again;
        /// each preset is the escape bytes followed by its command constant.
        /// </summary>
        private void showMenuButton_Click(object sender, EventArgs e)
        {
            if (directControlEnabled)
            {
                SendDirectCommandToSelectedUMDs(Encoding.Default.GetString(escapeSequence) + CMD_SHOW_MENU);
            }
        }

        private void showSerialButton_Click(object sender, EventArgs e)
        {
            if (directControlEnabled)
            {
                SendDirectCommandToSelectedUMDs(Encoding.Default.GetString(escapeSequence) + CMD_SHOW_SERIAL);
            }
		}

        private void enableMenuButton_Click(object sender, EventArgs e)
        {
            if (directControlEnabled)
            {
                SendDirectCommandToSelectedUMDs(Encoding.Default.GetString(escapeSequence) + CMD_ENABLE_MENU);
            }
		}

        private void disableMenuButton_Click(object sender, EventArgs e)
        {
            if (directControlEnabled)
            {
                SendDirectCommandToSelectedUMDs(Encoding.Default.GetString(escapeSequence) + CMD_DISABLE_MENU);
            }
		}
    }
}
