/*
 * Credits dialog that shows the SSH_NET_License and REDIS_License resource texts in two
 * RichEditReadOnly boxes. Selection handlers collapse any selection to zero length, copy shortcuts
 * are off, and a clicked link's text is passed to Process.Start.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using TallyConsoleApplication.SSH_handler;

namespace TallyConsoleApplication
{
    public class ShowLicensesDialog : System.Windows.Forms.Form
    {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            this.frmSSH_OK_Button = new System.Windows.Forms.Button();
            this.frmREDIS_LicenseText_TextBox = new TallyConsoleApplication.RichEditReadOnly();
            this.frmSSH_LicenseText_TextBox = new TallyConsoleApplication.RichEditReadOnly();
            this.SuspendLayout();
            // 
            // frmSSH_OK_Button
            // 
            this.frmSSH_OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.frmSSH_OK_Button.Location = new System.Drawing.Point(232, 290);
            this.frmSSH_OK_Button.Name = "frmSSH_OK_Button";
            this.frmSSH_OK_Button.Size = new System.Drawing.Size(67, 23);
            this.frmSSH_OK_Button.TabIndex = 0;
            this.frmSSH_OK_Button.Text = "OK";
            this.frmSSH_OK_Button.UseVisualStyleBackColor = true;
            this.frmSSH_OK_Button.Click += new System.EventHandler(this.frmSSH_OK_Button_Click);
            // 
            // frmREDIS_LicenseText_TextBox
            // 
            this.frmREDIS_LicenseText_TextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.frmREDIS_LicenseText_TextBox.Font = new System.Drawing.Font("Calibri Light", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.frmREDIS_LicenseText_TextBox.Location = new System.Drawing.Point(12, 151);
            this.frmREDIS_LicenseText_TextBox.Name = "frmREDIS_LicenseText_TextBox";
            this.frmREDIS_LicenseText_TextBox.ReadOnly = true;
            this.frmREDIS_LicenseText_TextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.frmREDIS_LicenseText_TextBox.ShortcutsEnabled = false;
            this.frmREDIS_LicenseText_TextBox.Size = new System.Drawing.Size(510, 120);
            this.frmREDIS_LicenseText_TextBox.TabIndex = 1;
            this.frmREDIS_LicenseText_TextBox.Text = "";
            this.frmREDIS_LicenseText_TextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.frmLicense_LinkClicked);
            this.frmREDIS_LicenseText_TextBox.SelectionChanged += new System.EventHandler(this.frmREDIS_LicenseText_Selection_Changed);
            this.frmREDIS_LicenseText_TextBox.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            // 
            // frmSSH_LicenseText_TextBox
            // 
            this.frmSSH_LicenseText_TextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.frmSSH_LicenseText_TextBox.Font = new System.Drawing.Font("Calibri Light", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.frmSSH_LicenseText_TextBox.Location = new System.Drawing.Point(13, 13);
            this.frmSSH_LicenseText_TextBox.Name = "frmSSH_LicenseText_TextBox";
            this.frmSSH_LicenseText_TextBox.ReadOnly = true;
            this.frmSSH_LicenseText_TextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.frmSSH_LicenseText_TextBox.ShortcutsEnabled = false;
            this.frmSSH_LicenseText_TextBox.Size = new System.Drawing.Size(510, 122);
            this.frmSSH_LicenseText_TextBox.TabIndex = 1;
            this.frmSSH_LicenseText_TextBox.Text = "";
            this.frmSSH_LicenseText_TextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.frmLicense_LinkClicked);
            this.frmSSH_LicenseText_TextBox.SelectionChanged += new System.EventHandler(this.frmSSH_LicenseText_Selection_Changed);
            this.frmSSH_LicenseText_TextBox.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            // 
            // ShowLicensesDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.frmSSH_OK_Button;
            this.ClientSize = new System.Drawing.Size(534, 325);
            this.ControlBox = false;
            this.Controls.Add(this.frmREDIS_LicenseText_TextBox);
            this.Controls.Add(this.frmSSH_LicenseText_TextBox);
            this.Controls.Add(this.frmSSH_OK_Button);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximumSize = new System.Drawing.Size(540, 350);
            this.MinimumSize = new System.Drawing.Size(540, 350);
            this.Name = "ShowLicensesDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Credits";
            this.Load += new System.EventHandler(this.ShowLicensesDialog_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private Button frmSSH_OK_Button;
        private RichEditReadOnly frmSSH_LicenseText_TextBox;
        private RichEditReadOnly frmREDIS_LicenseText_TextBox;

        /// <summary>
        /// InitializeComponent creates the text boxes, so it must run before their Text is set.
        /// </summary>
        public ShowLicensesDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            frmSSH_LicenseText_TextBox.Text = Properties.Resources.SSH_NET_License;
            frmREDIS_LicenseText_TextBox.Text = Properties.Resources.REDIS_License;
        }

        /// <summary>
        /// Empty because the button's DialogResult is OK, so a click closes the dialog when it is
        /// shown with ShowDialog. As CancelButton, the button also answers Esc.
        /// </summary>
        private void frmSSH_OK_Button_Click(object sender, EventArgs e)
        {
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void ShowLicensesDialog_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Resetting SelectionLength on every selection change leaves only a caret position, so no
        /// text shows as selected.
        /// </summary>
        private void frmREDIS_LicenseText_Selection_Changed(object sender, EventArgs e)
        {
            frmREDIS_LicenseText_TextBox.SelectionLength = 0;
        }

        private void frmSSH_LicenseText_Selection_Changed(object sender, EventArgs e)
        {
            frmSSH_LicenseText_TextBox.SelectionLength = 0;
        }

        private void frmLicense_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(e.LinkText);
        }
    }

    /// <summary>
    /// RichTextBox that hides the caret again after every message it handles, so no caret ever
    /// shows (on Windows; other platforms lack the user32 call).
    /// </summary>
    class RichEditReadOnly : RichTextBox
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int HideCaret(IntPtr hwnd);

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) RichEditReadOnly.HideCaret(this.Handle);
        }
    }
}
