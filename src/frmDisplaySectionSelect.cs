/*
 * A small dialog for choosing a display unit section number, from 1 to 4 by default. The caller
 * can lower or raise the upper bound with SetMaxSection and show the dialog. It then reads
 * GetSelectedSection when DialogResult is OK. Both buttons set DialogResult before closing, so the
 * caller can tell OK from Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
	public class frmDisplaySectionSelect : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

        private Label label1;
        private NumericUpDown sectionNumeric;
        private Button applySectionButton;
        private Button applySectionCancel;

		public frmDisplaySectionSelect()
		{
            InitializeComponent();
        }

        private void applySectionButton_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so that the caller of ShowDialog receives OK.
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void applySectionCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// This changes only the upper bound. The lower bound stays at 1 as set in the designer.
        /// </summary>
        public void SetMaxSection(int max)
        {
            sectionNumeric.Maximum = max;
        }

        /// <summary>
        /// The control's decimal value is cast to int, for example 3 becomes 3.
        /// </summary>
        public int GetSelectedSection()
        {
            return ((int)sectionNumeric.Value);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.sectionNumeric = new System.Windows.Forms.NumericUpDown();
            this.applySectionButton = new System.Windows.Forms.Button();
            this.applySectionCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.sectionNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(203, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Apply expression to display unit section #:";
            // 
            // sectionNumeric
            // 
            this.sectionNumeric.Location = new System.Drawing.Point(224, 18);
            this.sectionNumeric.Maximum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.sectionNumeric.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.sectionNumeric.Name = "sectionNumeric";
            this.sectionNumeric.Size = new System.Drawing.Size(49, 20);
            this.sectionNumeric.TabIndex = 1;
            this.sectionNumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // applySectionButton
            // 
            this.applySectionButton.Location = new System.Drawing.Point(127, 55);
            this.applySectionButton.Name = "applySectionButton";
            this.applySectionButton.Size = new System.Drawing.Size(70, 22);
            this.applySectionButton.TabIndex = 2;
            this.applySectionButton.Text = "OK";
            this.applySectionButton.UseVisualStyleBackColor = true;
            this.applySectionButton.Click += new System.EventHandler(this.applySectionButton_Click);
            // 
            // applySectionCancel
            // 
            this.applySectionCancel.Location = new System.Drawing.Point(203, 55);
            this.applySectionCancel.Name = "applySectionCancel";
            this.applySectionCancel.Size = new System.Drawing.Size(70, 22);
            this.applySectionCancel.TabIndex = 3;
            this.applySectionCancel.Text = "Cancel";
            this.applySectionCancel.UseVisualStyleBackColor = true;
            this.applySectionCancel.Click += new System.EventHandler(this.applySectionCancel_Click);
            // 
            // frmDisplaySectionSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(289, 92);
            this.Controls.Add(this.applySectionCancel);
            this.Controls.Add(this.applySectionButton);
            this.Controls.Add(this.sectionNumeric);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDisplaySectionSelect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Display Section";
            ((System.ComponentModel.ISupportInitialize)(this.sectionNumeric)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
