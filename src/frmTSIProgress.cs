using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TallyConsoleApplication.Communication;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Progress window of a TSI configuration upload (frmTallySystem.progressForm). The
    /// scheduler opens and closes it in queue order from its own thread, so both calls are
    /// passed to the UI thread. While shown it polls the sender of every connected TSI for its
    /// stage and percentage; a close waits until every sender has sent what it was given, and
    /// Cancel drops what is still queued.
    /// </summary>
    public partial class frmTSIProgress : Form
    {
        private bool closeWhenSent;

        public frmTSIProgress()
        {
            InitializeComponent();
        }

        #region Show / hide (any thread)
        public void ShowProgressForm()
        {
            Control owner = frmTallySystem.mainFormControl;
            // BeginInvoke queues the call without blocking the scheduler's thread and keeps the
            // show and hide calls in order; with no owner the call runs on the calling thread.
            if (owner != null && owner.InvokeRequired)
            {
                owner.BeginInvoke(new MethodInvoker(ShowProgressForm));
                return;
            }
            // Clearing the flag keeps the window open when a show follows a queued hide.
            closeWhenSent = false;
            UpdateProgress();
            updateTimer.Start();
            if (!Visible)
            {
                Show(owner);
            }
        }

        public void HideProgressForm()
        {
            Control owner = frmTallySystem.mainFormControl;
            if (owner != null && owner.InvokeRequired)
            {
                owner.BeginInvoke(new MethodInvoker(HideProgressForm));
                return;
            }
            // This only marks the window to close; the timer hides it once every send queue is
            // empty.
            closeWhenSent = true;
        }
        #endregion

        #region Polling
        private static List<MessageSend> ConnectedSenders()
        {
            List<MessageSend> senders = new List<MessageSend>();
            if (frmTallySystem.mainFormControl == null)
            {
                return senders;
            }
            // ToList takes a copy, so a connection added or removed meanwhile does not break the
            // loop.
            foreach (TSISystem tsi in frmTallySystem.mainFormControl.currentTSIConnections.ToList())
            {
                if (tsi.scheduler != null)
                {
                    senders.Add(tsi.scheduler.GetInitObject(frmTallySystem.mainFormControl).messageSender);
                }
            }
            return senders;
        }

        /// <summary>
        /// One line per connected TSI; the bar shows the lowest percentage, so it is full only
        /// when every unit is.
        /// </summary>
        private void UpdateProgress()
        {
            StringBuilder text = new StringBuilder();
            // Starting at 100 leaves the bar full when no TSI has a scheduler.
            int lowest = 100;
            foreach (TSISystem tsi in frmTallySystem.mainFormControl.currentTSIConnections.ToList())
            {
                if (tsi.scheduler == null)
                {
                    continue;
                }
                MessageSend sender = tsi.scheduler.GetInitObject(frmTallySystem.mainFormControl).messageSender;
                // A completed sender counts as 100% whatever percentage it reports.
                int percent = sender.progressState == ProgressState.COMPLETED ? 100 : sender.progressPercent;
                // Clamped to 0 to 100, the range a ProgressBar takes by default; Value throws
                // outside Minimum to Maximum.
                lowest = Math.Min(lowest, Math.Max(0, Math.Min(100, percent)));
                text.AppendLine(string.Format("{0}: {1} {2}%", tsi.Name, sender.progressState, percent));
            }
            statusLabel.Text = text.ToString();
            progressBar.Value = lowest;
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            UpdateProgress();
            // All is true for an empty list, so with no connected TSI the window hides on the next
            // tick.
            if (closeWhenSent && ConnectedSenders().All(s => s.sendQueue.Count == 0))
            {
                updateTimer.Stop();
                Hide();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            foreach (MessageSend s in ConnectedSenders())
            {
                // Cancelled senders are then closed through the same empty-queue check as a normal
                // close.
                s.Cancel();
            }
            closeWhenSent = true;
            UpdateProgress();
        }

        /// <summary>
        /// Closing the window only hides it, as the scheduler's close does, so the scheduler can
        /// show it again.
        /// </summary>
        private void frmTSIProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close is turned into a hide; other close reasons, such as the
            // application exiting, go ahead.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                HideProgressForm();
            }
        }
        #endregion

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private ProgressBar progressBar;
        private Label statusLabel;
        private Button cancelButton;
        private Timer updateTimer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.progressBar = new ProgressBar();
            this.statusLabel = new Label();
            this.cancelButton = new Button();
            this.updateTimer = new Timer(this.components);
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 12);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(360, 23);
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new System.Drawing.Point(12, 44);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(360, 60);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(297, 112);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // updateTimer
            // 
            this.updateTimer.Interval = 250;
            this.updateTimer.Tick += new EventHandler(this.updateTimer_Tick);
            // 
            // frmTSIProgress
            // 
            this.ClientSize = new System.Drawing.Size(384, 147);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTSIProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Updating TSI Configuration";
            this.FormClosing += new FormClosingEventHandler(this.frmTSIProgress_FormClosing);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
