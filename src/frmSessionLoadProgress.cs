using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Modal box shown while sessions given on the command line are merged on a worker thread.
    /// The worker waits for it to be shown, reports each file, and closes it when done.
    /// </summary>
    public class frmSessionLoadProgress : Form
    {
        private Label fileLabel;
        private ProgressBar progressBar;
        private readonly ManualResetEvent shownEvent = new ManualResetEvent(false);

        public frmSessionLoadProgress()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.fileLabel = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // fileLabel
            // 
            this.fileLabel.AutoEllipsis = true;
            this.fileLabel.Location = new Point(12, 12);
            this.fileLabel.Name = "fileLabel";
            this.fileLabel.Size = new Size(360, 20);
            this.fileLabel.Text = "Loading session...";
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(12, 40);
            this.progressBar.MarqueeAnimationSpeed = 30;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(360, 20);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            // 
            // frmSessionLoadProgress
            // 
            this.ClientSize = new Size(384, 74);
            this.ControlBox = false;
            this.Controls.Add(this.fileLabel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "frmSessionLoadProgress";
            this.ShowInTaskbar = false;
            // The caller places the box itself through Top and Left.
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Loading Session";
            this.ResumeLayout(false);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            shownEvent.Set();
        }

        /// <summary>
        /// Blocks the calling worker until the box is on screen, so that closing it cannot come
        /// before ShowDialog.
        /// </summary>
        public void WaitUntilShown()
        {
            shownEvent.WaitOne();
        }

        /// <summary>
        /// Shows which file is being merged; safe to call from any thread.
        /// </summary>
        public void SetFileName(string fileName)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(SetFileName), fileName);
                return;
            }
            fileLabel.Text = "Loading " + System.IO.Path.GetFileName(fileName) + "...";
        }

        /// <summary>
        /// Closes the box, which ends the caller's ShowDialog; safe to call from any thread.
        /// </summary>
        public void CloseProgress()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(CloseProgress));
                return;
            }
            Close();
        }
    }
}
