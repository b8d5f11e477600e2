/*
 * A modal dialog for editing one unit's settings. The constructor copies a source unit's name, two
 * addresses and online flag into the controls. OK trims the entries and checks that the name is
 * not empty and that each address is empty or passes PhysicalSessionFile.ValidIPv4String. Only
 * then does it copy the entries into the target and close with DialogResult.OK. Cancel, or Escape
 * through CancelButton, closes without writing anything.
 */
using System;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Edits one unit of the Remote Configuration Manager list: name, two addresses and whether it
    /// is taken to be online. OK writes the values into the unit and closes with DialogResult.OK.
    /// </summary>
    public class frmTsiOpenSettings : Form
    {
        /// <summary>
        /// The one-argument constructor passes the same unit as both source and target, so OK
        /// writes back to the unit whose values the dialog shows.
        /// </summary>
        private readonly TSIOpenSettings target;
        private TextBox nameTextBox;
        private TextBox ip1TextBox;
        private TextBox ip2TextBox;
        private CheckBox onlineCheckBox;
        private Button okButton;
        private Button cancelButton;

        /// <summary>
        /// Settings for a new unit.
        /// </summary>
        public frmTsiOpenSettings(ref TSIOpenSettings tsi) : this(tsi, ref tsi)
        {
        }

        /// <summary>
        /// Shows the values of source; OK stores the edited values in target.
        /// </summary>
        public frmTsiOpenSettings(TSIOpenSettings source, ref TSIOpenSettings target)
        {
            this.target = target;
            InitializeComponent();
            nameTextBox.Text = source.TSIName;
            ip1TextBox.Text = source.IPAddress1;
            ip2TextBox.Text = source.IPAddress2;
            onlineCheckBox.Checked = source.AssumeOnline;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Trimming comes first, so a name of only spaces counts as empty and no stored value
            // keeps surrounding blanks.
            string name = nameTextBox.Text.Trim();
            string ip1 = ip1TextBox.Text.Trim();
            string ip2 = ip2TextBox.Text.Trim();
            if (name.Length == 0)
            {
                MessageBox.Show("Enter a TSI name.", "TSI Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning without setting DialogResult keeps the dialog open so the entry can be
                // corrected.
                return;
            }
            if ((ip1.Length > 0 && !PhysicalSessionFile.ValidIPv4String(ip1)) || (ip2.Length > 0 && !PhysicalSessionFile.ValidIPv4String(ip2)))
            {
                MessageBox.Show("Enter IP addresses as four numbers 0-255 separated by dots, or leave them empty.", "TSI Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The target is written only after every check passes, so a rejected entry leaves it
            // unchanged.
            target.TSIName = name;
            target.IPAddress1 = ip1;
            target.IPAddress2 = ip2;
            target.AssumeOnline = onlineCheckBox.Checked;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Row i of labels and text boxes sits at y = 12 + 28·i: 12, 40 and 68, with the checkbox
        /// below at 96.
        /// </summary>
        private void InitializeComponent()
        {
            nameTextBox = new TextBox();
            ip1TextBox = new TextBox();
            ip2TextBox = new TextBox();
            onlineCheckBox = new CheckBox();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();
            string[] labels = { "TSI Name", "IP Address 1", "IP Address 2" };
            TextBox[] boxes = { nameTextBox, ip1TextBox, ip2TextBox };
            for (int i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new System.Drawing.Point(12, 15 + 28 * i), Size = new System.Drawing.Size(90, 20) });
                boxes[i].Location = new System.Drawing.Point(105, 12 + 28 * i);
                boxes[i].Size = new System.Drawing.Size(160, 20);
                boxes[i].TabIndex = i;
                Controls.Add(boxes[i]);
            }
            onlineCheckBox.Text = "Assume online";
            onlineCheckBox.Location = new System.Drawing.Point(105, 96);
            onlineCheckBox.Size = new System.Drawing.Size(160, 20);
            onlineCheckBox.TabIndex = 3;
            okButton.Text = "OK";
            okButton.Location = new System.Drawing.Point(109, 128);
            okButton.TabIndex = 4;
            okButton.Click += okButton_Click;
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(190, 128);
            cancelButton.TabIndex = 5;
            Controls.Add(onlineCheckBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(280, 164);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "TSI Settings";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
