namespace TallyConsoleApplication
{
    partial class frmTSIOpen
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTSIOpen));
            this.frmTSIListView = new System.Windows.Forms.TreeView();
            this.frmTSIFileView = new System.Windows.Forms.TreeView();
            this.frmTSIOpenAddButton = new System.Windows.Forms.Button();
            this.frmTSIOpenDeleteButton = new System.Windows.Forms.Button();
            this.frmOpenSettings = new System.Windows.Forms.Button();
            this.frmTSIFileRename_TextBox = new System.Windows.Forms.TextBox();
            this.frmTSIDoneButton = new System.Windows.Forms.Button();
            this.frmTSIOpenButton = new System.Windows.Forms.Button();
            this.frmTSICopyAs_Button = new System.Windows.Forms.Button();
            this.frmTSIRename_Button = new System.Windows.Forms.Button();
            this.frmTSISelect_Button = new System.Windows.Forms.Button();
            this.frmTSIDelete_Button = new System.Windows.Forms.Button();
            this.frmTsiLoadUpload_Button = new System.Windows.Forms.Button();
            this.AddTSIToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.frmTsiLoadDownload_Button = new System.Windows.Forms.Button();
            this.TSIConfigAutoSelect_Checkbox = new System.Windows.Forms.CheckBox();
            this.frmTSIOpenExpand_button = new System.Windows.Forms.Button();
            this.TSIConfigSelectOnDownload_Checkbox = new System.Windows.Forms.CheckBox();
            this.frmTSIDuplicateAs_Button = new System.Windows.Forms.Button();
            this.TSIConfigDownloadOnSelect_Checkbox = new System.Windows.Forms.CheckBox();
            this.frmTSIOpenAs_Button = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // frmTSIListView
            // 
            this.frmTSIListView.HideSelection = false;
            this.frmTSIListView.Location = new System.Drawing.Point(8, 12);
            this.frmTSIListView.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIListView.Name = "frmTSIListView";
            this.frmTSIListView.Size = new System.Drawing.Size(173, 238);
            this.frmTSIListView.Sorted = true;
            this.frmTSIListView.TabIndex = 0;
            this.AddTSIToolTip.SetToolTip(this.frmTSIListView, "List of TSI-4000s known to the system");
            this.frmTSIListView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.frmTSIOpenTSINode_Selected);
            // 
            // frmTSIFileView
            // 
            this.frmTSIFileView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.frmTSIFileView.HideSelection = false;
            this.frmTSIFileView.Location = new System.Drawing.Point(194, 12);
            this.frmTSIFileView.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIFileView.Name = "frmTSIFileView";
            this.frmTSIFileView.Size = new System.Drawing.Size(287, 177);
            this.frmTSIFileView.Sorted = true;
            this.frmTSIFileView.TabIndex = 1;
            this.AddTSIToolTip.SetToolTip(this.frmTSIFileView, "Configuration files stored on TSI-4000 can be viewed and clicked on for later action. The Currently Running configuration is highlighted in yellow.");
            this.frmTSIFileView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.frmTSIFileView_AfterSelect);
            // 
            // frmTSIOpenAddButton
            // 
            this.frmTSIOpenAddButton.Location = new System.Drawing.Point(8, 263);
            this.frmTSIOpenAddButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIOpenAddButton.Name = "frmTSIOpenAddButton";
            this.frmTSIOpenAddButton.Size = new System.Drawing.Size(36, 27);
            this.frmTSIOpenAddButton.TabIndex = 5;
            this.frmTSIOpenAddButton.Text = "+";
            this.AddTSIToolTip.SetToolTip(this.frmTSIOpenAddButton, "Add TSI to TSI list");
            this.frmTSIOpenAddButton.UseVisualStyleBackColor = true;
            this.frmTSIOpenAddButton.Click += new System.EventHandler(this.frmTSIOpenAddButton_Click);
            // 
            // frmTSIOpenDeleteButton
            // 
            this.frmTSIOpenDeleteButton.Location = new System.Drawing.Point(50, 263);
            this.frmTSIOpenDeleteButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIOpenDeleteButton.Name = "frmTSIOpenDeleteButton";
            this.frmTSIOpenDeleteButton.Size = new System.Drawing.Size(36, 27);
            this.frmTSIOpenDeleteButton.TabIndex = 6;
            this.frmTSIOpenDeleteButton.Text = "-";
            this.AddTSIToolTip.SetToolTip(this.frmTSIOpenDeleteButton, "Remove TSI from TSI list");
            this.frmTSIOpenDeleteButton.UseVisualStyleBackColor = true;
            this.frmTSIOpenDeleteButton.Click += new System.EventHandler(this.frmTSIOpenDeleteButton_Click);
            // 
            // frmOpenSettings
            // 
            this.frmOpenSettings.Image = ((System.Drawing.Image)(resources.GetObject("frmOpenSettings.Image")));
            this.frmOpenSettings.Location = new System.Drawing.Point(8, 336);
            this.frmOpenSettings.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmOpenSettings.Name = "frmOpenSettings";
            this.frmOpenSettings.Size = new System.Drawing.Size(36, 27);
            this.frmOpenSettings.TabIndex = 8;
            this.AddTSIToolTip.SetToolTip(this.frmOpenSettings, "Edit selected TSI properties");
            this.frmOpenSettings.UseVisualStyleBackColor = true;
            this.frmOpenSettings.Click += new System.EventHandler(this.frmTSIOpenSettingsButton_Click);
            // 
            // frmTSIFileRename_TextBox
            // 
            this.frmTSIFileRename_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.frmTSIFileRename_TextBox.Location = new System.Drawing.Point(194, 236);
            this.frmTSIFileRename_TextBox.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIFileRename_TextBox.Name = "frmTSIFileRename_TextBox";
            this.frmTSIFileRename_TextBox.Size = new System.Drawing.Size(288, 20);
            this.frmTSIFileRename_TextBox.TabIndex = 4;
            this.AddTSIToolTip.SetToolTip(this.frmTSIFileRename_TextBox, "The name entered here is used by the 'Open As', 'Duplicate As' and 'Rename' buttons.");
            this.frmTSIFileRename_TextBox.TextChanged += new System.EventHandler(this.frmTSIFileRename_TextBox_Changed);
            // 
            // frmTSIDoneButton
            // 
            this.frmTSIDoneButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.frmTSIDoneButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.frmTSIDoneButton.Location = new System.Drawing.Point(103, 336);
            this.frmTSIDoneButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIDoneButton.Name = "frmTSIDoneButton";
            this.frmTSIDoneButton.Size = new System.Drawing.Size(78, 27);
            this.frmTSIDoneButton.TabIndex = 12;
            this.frmTSIDoneButton.Text = "Done";
            this.AddTSIToolTip.SetToolTip(this.frmTSIDoneButton, "Close dialog box");
            this.frmTSIDoneButton.UseVisualStyleBackColor = true;
            this.frmTSIDoneButton.Click += new System.EventHandler(this.frmTSIOpenCancelButton_Click);
            // 
            // frmTSIOpenButton
            // 
            this.frmTSIOpenButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.frmTSIOpenButton.Enabled = false;
            this.frmTSIOpenButton.Location = new System.Drawing.Point(194, 195);
            this.frmTSIOpenButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIOpenButton.Name = "frmTSIOpenButton";
            this.frmTSIOpenButton.Size = new System.Drawing.Size(90, 25);
            this.frmTSIOpenButton.TabIndex = 2;
            this.frmTSIOpenButton.Text = "Open";
            this.AddTSIToolTip.SetToolTip(this.frmTSIOpenButton, "Open the selected configuration file in Tally System Console for editing");
            this.frmTSIOpenButton.UseVisualStyleBackColor = true;
            this.frmTSIOpenButton.Click += new System.EventHandler(this.frmTSIOpenButton_Click);
            // 
            // frmTSICopyAs_Button
            // 
            this.frmTSICopyAs_Button.Enabled = false;
            this.frmTSICopyAs_Button.Location = new System.Drawing.Point(426, 334);
            this.frmTSICopyAs_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSICopyAs_Button.Name = "frmTSICopyAs_Button";
            this.frmTSICopyAs_Button.Size = new System.Drawing.Size(55, 27);
            this.frmTSICopyAs_Button.TabIndex = 9;
            this.frmTSICopyAs_Button.Text = "Copy as";
            this.AddTSIToolTip.SetToolTip(this.frmTSICopyAs_Button, "Copy the last-clicked file to a new file with a different name");
            this.frmTSICopyAs_Button.UseVisualStyleBackColor = true;
            this.frmTSICopyAs_Button.Visible = false;
            this.frmTSICopyAs_Button.Click += new System.EventHandler(this.frmTSICopyAsButton_Click);
            // 
            // frmTSIRename_Button
            // 
            this.frmTSIRename_Button.Enabled = false;
            this.frmTSIRename_Button.Location = new System.Drawing.Point(391, 263);
            this.frmTSIRename_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIRename_Button.Name = "frmTSIRename_Button";
            this.frmTSIRename_Button.Size = new System.Drawing.Size(90, 25);
            this.frmTSIRename_Button.TabIndex = 10;
            this.frmTSIRename_Button.Text = "Rename";
            this.AddTSIToolTip.SetToolTip(this.frmTSIRename_Button, "Rename the selected configuration file");
            this.frmTSIRename_Button.UseVisualStyleBackColor = true;
            this.frmTSIRename_Button.Click += new System.EventHandler(this.frmTSIRenameButton_Click);
            // 
            // frmTSISelect_Button
            // 
            this.frmTSISelect_Button.Enabled = false;
            this.frmTSISelect_Button.Location = new System.Drawing.Point(293, 195);
            this.frmTSISelect_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSISelect_Button.Name = "frmTSISelect_Button";
            this.frmTSISelect_Button.Size = new System.Drawing.Size(90, 25);
            this.frmTSISelect_Button.TabIndex = 3;
            this.frmTSISelect_Button.Text = "Make Current";
            this.AddTSIToolTip.SetToolTip(this.frmTSISelect_Button, "Selected configuration becomes the \"Currently Running\" TSI-4000 configuration");
            this.frmTSISelect_Button.UseVisualStyleBackColor = true;
            this.frmTSISelect_Button.Click += new System.EventHandler(this.frmTSISelect_Button_Click);
            // 
            // frmTSIDelete_Button
            // 
            this.frmTSIDelete_Button.Enabled = false;
            this.frmTSIDelete_Button.Location = new System.Drawing.Point(391, 195);
            this.frmTSIDelete_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIDelete_Button.Name = "frmTSIDelete_Button";
            this.frmTSIDelete_Button.Size = new System.Drawing.Size(90, 25);
            this.frmTSIDelete_Button.TabIndex = 11;
            this.frmTSIDelete_Button.Text = "Delete";
            this.AddTSIToolTip.SetToolTip(this.frmTSIDelete_Button, "Delete the selected configuration file");
            this.frmTSIDelete_Button.UseVisualStyleBackColor = true;
            this.frmTSIDelete_Button.Click += new System.EventHandler(this.frmTSIFileDelete_Button_Click);
            // 
            // frmTsiLoadUpload_Button
            // 
            this.frmTsiLoadUpload_Button.Image = global::TallyConsoleApplication.Properties.Resources.arrow_up;
            this.frmTsiLoadUpload_Button.Location = new System.Drawing.Point(145, 263);
            this.frmTsiLoadUpload_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTsiLoadUpload_Button.Name = "frmTsiLoadUpload_Button";
            this.frmTsiLoadUpload_Button.Size = new System.Drawing.Size(36, 27);
            this.frmTsiLoadUpload_Button.TabIndex = 7;
            this.AddTSIToolTip.SetToolTip(this.frmTsiLoadUpload_Button, "Upload currently open configuration to selected TSI");
            this.frmTsiLoadUpload_Button.UseVisualStyleBackColor = true;
            this.frmTsiLoadUpload_Button.Click += new System.EventHandler(this.frmTSIUploadButton_Click);
            // 
            // AddTSIToolTip
            // 
            this.AddTSIToolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // frmTsiLoadDownload_Button
            // 
            this.frmTsiLoadDownload_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.frmTsiLoadDownload_Button.Image = global::TallyConsoleApplication.Properties.Resources.arrow_down;
            this.frmTsiLoadDownload_Button.Location = new System.Drawing.Point(103, 263);
            this.frmTsiLoadDownload_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTsiLoadDownload_Button.Name = "frmTsiLoadDownload_Button";
            this.frmTsiLoadDownload_Button.Size = new System.Drawing.Size(36, 27);
            this.frmTsiLoadDownload_Button.TabIndex = 13;
            this.AddTSIToolTip.SetToolTip(this.frmTsiLoadDownload_Button, "Download currently running configuration from selected TSI");
            this.frmTsiLoadDownload_Button.UseVisualStyleBackColor = true;
            this.frmTsiLoadDownload_Button.Click += new System.EventHandler(this.frmTSIDownloadButton_Click);
            // 
            // TSIConfigAutoSelect_Checkbox
            // 
            this.TSIConfigAutoSelect_Checkbox.AutoSize = true;
            this.TSIConfigAutoSelect_Checkbox.Location = new System.Drawing.Point(194, 325);
            this.TSIConfigAutoSelect_Checkbox.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.TSIConfigAutoSelect_Checkbox.Name = "TSIConfigAutoSelect_Checkbox";
            this.TSIConfigAutoSelect_Checkbox.Size = new System.Drawing.Size(182, 17);
            this.TSIConfigAutoSelect_Checkbox.TabIndex = 14;
            this.TSIConfigAutoSelect_Checkbox.Text = "Uploaded file will become current";
            this.AddTSIToolTip.SetToolTip(this.TSIConfigAutoSelect_Checkbox, "When currently open file is uploaded with the green-arrow \"Upload\" button button it will also begin running as the \"current\" cofiguration on the TSI-4000");
            this.TSIConfigAutoSelect_Checkbox.UseVisualStyleBackColor = true;
            this.TSIConfigAutoSelect_Checkbox.CheckedChanged += new System.EventHandler(this.TSIConfigAutoSelect_Checkbox_Changed);
            // 
            // frmTSIOpenExpand_button
            // 
            this.frmTSIOpenExpand_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.frmTSIOpenExpand_button.Location = new System.Drawing.Point(50, 336);
            this.frmTSIOpenExpand_button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIOpenExpand_button.Name = "frmTSIOpenExpand_button";
            this.frmTSIOpenExpand_button.Size = new System.Drawing.Size(36, 27);
            this.frmTSIOpenExpand_button.TabIndex = 15;
            this.AddTSIToolTip.SetToolTip(this.frmTSIOpenExpand_button, "Hide or show the configuration file directory");
            this.frmTSIOpenExpand_button.UseVisualStyleBackColor = true;
            this.frmTSIOpenExpand_button.Click += new System.EventHandler(this.frmTSIOpenExpand_Click);
            // 
            // TSIConfigSelectOnDownload_Checkbox
            // 
            this.TSIConfigSelectOnDownload_Checkbox.AutoSize = true;
            this.TSIConfigSelectOnDownload_Checkbox.Location = new System.Drawing.Point(194, 304);
            this.TSIConfigSelectOnDownload_Checkbox.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.TSIConfigSelectOnDownload_Checkbox.Name = "TSIConfigSelectOnDownload_Checkbox";
            this.TSIConfigSelectOnDownload_Checkbox.Size = new System.Drawing.Size(174, 17);
            this.TSIConfigSelectOnDownload_Checkbox.TabIndex = 14;
            this.TSIConfigSelectOnDownload_Checkbox.Text = "Opened file will become current";
            this.AddTSIToolTip.SetToolTip(this.TSIConfigSelectOnDownload_Checkbox, "Clicking \"Open\" button loads and also causes selected config to run as the TSI-4000 \"current\" cofiguration");
            this.TSIConfigSelectOnDownload_Checkbox.UseVisualStyleBackColor = true;
            this.TSIConfigSelectOnDownload_Checkbox.CheckedChanged += new System.EventHandler(this.TSIConfigSelectOnDownload_Checkbox_Changed);
            // 
            // frmTSIDuplicateAs_Button
            // 
            this.frmTSIDuplicateAs_Button.Enabled = false;
            this.frmTSIDuplicateAs_Button.Location = new System.Drawing.Point(293, 263);
            this.frmTSIDuplicateAs_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIDuplicateAs_Button.Name = "frmTSIDuplicateAs_Button";
            this.frmTSIDuplicateAs_Button.Size = new System.Drawing.Size(90, 25);
            this.frmTSIDuplicateAs_Button.TabIndex = 9;
            this.frmTSIDuplicateAs_Button.Text = "Duplicate as";
            this.AddTSIToolTip.SetToolTip(this.frmTSIDuplicateAs_Button, "Duplicate the selected configuration as a new configuration with a different name");
            this.frmTSIDuplicateAs_Button.UseVisualStyleBackColor = true;
            this.frmTSIDuplicateAs_Button.Click += new System.EventHandler(this.frmTSIDuplicateAsButton_Click);
            // 
            // TSIConfigDownloadOnSelect_Checkbox
            // 
            this.TSIConfigDownloadOnSelect_Checkbox.AutoSize = true;
            this.TSIConfigDownloadOnSelect_Checkbox.Location = new System.Drawing.Point(194, 346);
            this.TSIConfigDownloadOnSelect_Checkbox.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.TSIConfigDownloadOnSelect_Checkbox.Name = "TSIConfigDownloadOnSelect_Checkbox";
            this.TSIConfigDownloadOnSelect_Checkbox.Size = new System.Drawing.Size(168, 17);
            this.TSIConfigDownloadOnSelect_Checkbox.TabIndex = 14;
            this.TSIConfigDownloadOnSelect_Checkbox.Text = "Open newly current file on exit";
            this.AddTSIToolTip.SetToolTip(this.TSIConfigDownloadOnSelect_Checkbox, "When 'Make Current' has been used to change the current configuration the current file will automatically be download on exit of the dialog box.");
            this.TSIConfigDownloadOnSelect_Checkbox.UseVisualStyleBackColor = true;
            this.TSIConfigDownloadOnSelect_Checkbox.CheckedChanged += new System.EventHandler(this.TSIConfigDownloadOnSelect_Checkbox_Changed);
            // 
            // frmTSIOpenAs_Button
            // 
            this.frmTSIOpenAs_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.frmTSIOpenAs_Button.Enabled = false;
            this.frmTSIOpenAs_Button.Location = new System.Drawing.Point(194, 263);
            this.frmTSIOpenAs_Button.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.frmTSIOpenAs_Button.Name = "frmTSIOpenAs_Button";
            this.frmTSIOpenAs_Button.Size = new System.Drawing.Size(90, 25);
            this.frmTSIOpenAs_Button.TabIndex = 9;
            this.frmTSIOpenAs_Button.Text = "Open as";
            this.AddTSIToolTip.SetToolTip(this.frmTSIOpenAs_Button, "The selected file is duplicated using the name entered in the Rename Bar, made the current configuration in the TSI-4000(s) and then opened in Tally System Console. The dialog box is then closed.");
            this.frmTSIOpenAs_Button.UseVisualStyleBackColor = true;
            this.frmTSIOpenAs_Button.Click += new System.EventHandler(this.frmTSIOpenAsButton_Click);
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(192, 227);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(289, 2);
            this.label1.TabIndex = 16;
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(193, 295);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(289, 2);
            this.label2.TabIndex = 16;
            // 
            // frmTSIOpen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.frmTSIDoneButton;
            this.ClientSize = new System.Drawing.Size(492, 373);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.frmTSIOpenExpand_button);
            this.Controls.Add(this.TSIConfigSelectOnDownload_Checkbox);
            this.Controls.Add(this.TSIConfigDownloadOnSelect_Checkbox);
            this.Controls.Add(this.TSIConfigAutoSelect_Checkbox);
            this.Controls.Add(this.frmTsiLoadDownload_Button);
            this.Controls.Add(this.frmTsiLoadUpload_Button);
            this.Controls.Add(this.frmTSIDelete_Button);
            this.Controls.Add(this.frmTSISelect_Button);
            this.Controls.Add(this.frmTSIRename_Button);
            this.Controls.Add(this.frmTSIOpenAs_Button);
            this.Controls.Add(this.frmTSIDuplicateAs_Button);
            this.Controls.Add(this.frmTSICopyAs_Button);
            this.Controls.Add(this.frmTSIOpenButton);
            this.Controls.Add(this.frmTSIDoneButton);
            this.Controls.Add(this.frmTSIFileRename_TextBox);
            this.Controls.Add(this.frmOpenSettings);
            this.Controls.Add(this.frmTSIOpenDeleteButton);
            this.Controls.Add(this.frmTSIOpenAddButton);
            this.Controls.Add(this.frmTSIFileView);
            this.Controls.Add(this.frmTSIListView);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MaximumSize = new System.Drawing.Size(500, 400);
            this.MinimumSize = new System.Drawing.Size(16, 400);
            this.Name = "frmTSIOpen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Remote Configuration Manager";
            this.AddTSIToolTip.SetToolTip(this, "Remote Configuration Manager");
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmTSIOpen_FormClosing);
            this.Load += new System.EventHandler(this.frmTSIOpen_Load);
            this.ResizeEnd += new System.EventHandler(this.frmTSIOpen_resized);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView frmTSIListView;
        private System.Windows.Forms.TreeView frmTSIFileView;
        private System.Windows.Forms.Button frmTSIOpenAddButton;
        private System.Windows.Forms.Button frmTSIOpenDeleteButton;
        private System.Windows.Forms.Button frmOpenSettings;
        private System.Windows.Forms.TextBox frmTSIFileRename_TextBox;
        private System.Windows.Forms.Button frmTSIDoneButton;
        private System.Windows.Forms.Button frmTSIOpenButton;
        private System.Windows.Forms.Button frmTSICopyAs_Button;
        private System.Windows.Forms.Button frmTSIRename_Button;
        private System.Windows.Forms.Button frmTSISelect_Button;
        private System.Windows.Forms.Button frmTSIDelete_Button;
        private System.Windows.Forms.Button frmTsiLoadUpload_Button;
        private System.Windows.Forms.ToolTip AddTSIToolTip;
        private System.Windows.Forms.Button frmTsiLoadDownload_Button;
        private System.Windows.Forms.CheckBox TSIConfigAutoSelect_Checkbox;
        private System.Windows.Forms.Button frmTSIOpenExpand_button;
        private System.Windows.Forms.CheckBox TSIConfigSelectOnDownload_Checkbox;
        private System.Windows.Forms.Button frmTSIDuplicateAs_Button;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox TSIConfigDownloadOnSelect_Checkbox;
        private System.Windows.Forms.Button frmTSIOpenAs_Button;
    }
}
