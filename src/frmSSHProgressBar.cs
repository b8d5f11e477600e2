/*
 * Shows transfer progress in a modal dialog driven by the caller's byte counts. The caller
 * constructs it with the total length and reports counts through UpdateProgresBar, which moves to
 * the form's thread and updates the bar. The first report below the total starts Task1 on a new
 * thread; Task1 shows the dialog and polls every 250 ms until the reported count reaches the
 * length, then closes it. A report at or past the length also closes the form. While the static
 * enabled flag is false, the constructor and the public and event methods return at once.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using static TallyConsoleApplication.Utils;

namespace TallyConsoleApplication
{
    public class frmSSHProgressBar : System.Windows.Forms.Form
    {
        private long Length;
        private long Uploaded;
        private bool Running;
        /// <summary>
        /// Static and false as set here, so the constructor skips InitializeComponent and the
        /// controls stay null. Each guarded method returns before it touches them.
        /// </summary>
        private static bool enabled = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar SSHProgressBar;
        private System.Windows.Forms.Button SSHProgressBarCancel;

        public frmSSHProgressBar(long FileLength)
        {
            if (!enabled)
                return;

            InitializeComponent();

            Running = false;

            Length = FileLength;

            SSHProgressBar.Visible = true;
            SSHProgressBar.Maximum = 1000;
            SSHProgressBar.Minimum = 1;
            SSHProgressBar.Value = 1;
            SSHProgressBar.Step = 1;
        }

        ~frmSSHProgressBar()
        {
            if (!enabled)
                return;

            Close();
        }
        
        delegate void UpdateProgresBarDelegate(ulong uploaded);
        
        public void UpdateProgresBar(ulong uploaded)
        {
            if (!enabled)
                return;

            if (SSHProgressBar.InvokeRequired)
            {
                UpdateProgresBarDelegate d = new UpdateProgresBarDelegate(UpdateProgresBarInvoked);
                this.Invoke(d, new object[] { uploaded });
            }
            else
            {
                this.UpdateProgresBarInvoked(uploaded);
            }
        }
        
        public void UpdateProgresBarInvoked(ulong uploaded)
        {
            if (!enabled)
                return;

            uint u = (uint)uploaded;
            uint l = (uint)Length;

            // Gives a value in 0..999. Example: Length 4000 and uploaded 1000 give 1000 * 1000 /
            // 4000 = 250. The long casts keep the product from overflowing.
            UInt32 val = (uint)(((long)u * SSHProgressBar.Maximum / (long)l) % SSHProgressBar.Maximum);

            // ProgressBar rejects a Value below Minimum, which is 1, so 0 is raised to 1.
            val = (val == 0) ? 1 : val;

            SSHProgressBar.Value = (int)val;

            this.Uploaded = (long)uploaded;

            if (!Running)
            {
                if (Uploaded < Length)
                {
                    Running = true;

                    System.Threading.Thread ReceiveWithStatus = new System.Threading.Thread(this.Task1);

                    ReceiveWithStatus.Start();
                }
            }
            else
            {
                // Closing here and clearing Running lets a Task1 that is still polling skip its
                // own Close.
                if (uploaded >= (ulong)Length)
                {
                    this.Close();
                    Running = false;
                }
            }
        }

        /* Shows the progress bar in a separate thread
         */
        private void Task1()
        {
            Running = true;

            try
            {
                // another thread is calling => invoke

                if (this.SSHProgressBar.InvokeRequired)
                    this.Invoke(new MethodInvoker(this.ShowProgressBar));
                else
                    this.ShowProgressBar();

                while (this.Uploaded < this.Length)
                    System.Threading.Thread.Sleep(250);

                if (Running)
                {
                    this.Close();
                }

                Running = false;
            }
            catch (Exception e)
            {
                TallyConsoleApplication.Trace.WriteException(e, false);
                if (Running)
                {
                    this.Close();
                }

                Running = false;
            }

        }

        /* Note that ShowDialog blocks, so it should be called in a separate thread
         */
        private void ShowProgressBar()
        {
            if (!enabled)
                return;

            this.ShowDialog();
        }

        private void SSHProgressCancel(object sender, EventArgs e)
        {
            if (!enabled)
                return;

            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SSHProgressBar = new System.Windows.Forms.ProgressBar();
            this.SSHProgressBarCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // SSHProgressBar
            // 
            this.SSHProgressBar.Location = new System.Drawing.Point(35, 10);
            this.SSHProgressBar.Name = "SSHProgressBar";
            this.SSHProgressBar.Size = new System.Drawing.Size(426, 23);
            this.SSHProgressBar.TabIndex = 0;
            // 
            // SSHProgressBarCancel
            // 
            this.SSHProgressBarCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.SSHProgressBarCancel.Location = new System.Drawing.Point(207, 46);
            this.SSHProgressBarCancel.Name = "SSHProgressBarCancel";
            this.SSHProgressBarCancel.Size = new System.Drawing.Size(75, 23);
            this.SSHProgressBarCancel.TabIndex = 1;
            this.SSHProgressBarCancel.Text = "Cancel";
            this.SSHProgressBarCancel.UseVisualStyleBackColor = true;
            this.SSHProgressBarCancel.Click += new System.EventHandler(this.SSHProgressCancel);
            // 
            // frmSSHProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(501, 79);
            this.ControlBox = false;
            this.Controls.Add(this.SSHProgressBarCancel);
            this.Controls.Add(this.SSHProgressBar);
            this.Name = "frmSSHProgressBar";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configuration Transfer in Progress";
            this.ResumeLayout(false);

        }

        #endregion

    }
}
