/*
 * Shows one RCP button's panel, slot and LED output, and lets the user pick its own LED style and
 * its group. The constructor fills both drop-down lists from the LED control expression keys and
 * the button group list, and preselects the button's current values. Index 0 of each list is a
 * placeholder: it means the button follows its group's style, or has no group. On OK the group
 * change runs before the style change, so a return to the group style uses the group just chosen.
 */
using System;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Properties of one RCP button: shows its panel, slot and LED output, and sets its own LED
    /// style and its group. Returns DialogResult.Yes when something was changed, No when OK
    /// changed nothing, Cancel when cancelled.
    /// </summary>
    public class frmRCPButtonProperties : Form
    {
        /// <summary>
        /// Selecting this placeholder at index 0 clears the button's own style name.
        /// </summary>
        private const string FOLLOW_GROUP = "(group style)";
        private const string NO_GROUP = "(none)";

        private readonly RCPButton _button;

        private Label infoLabel;
        private Label styleLabel;
        private ComboBox styleComboBox;
        private Label groupLabel;
        private ComboBox groupComboBox;
        private Button okButton;
        private Button cancelButton;

        public frmRCPButtonProperties(RCPButton button)
        {
            _button = button;
            InitializeComponent();
            LoadValues();
        }

        private void LoadValues()
        {
            infoLabel.Text = "Panel: P" + _button.Panel.PanelID + " " + _button.Panel.GetRCPPanel().Name
                + "\r\nButton #" + (_button.Index + 1)
                + "\r\nLED output: " + ((_button.LEDOutputEntry == null) ? "none" : _button.LEDOutputEntry.Name);

            styleComboBox.Items.Add(FOLLOW_GROUP);
            foreach (object styleName in frmTallySystem.mainFormControl.uniqueIDPKTables.LEDControlExp.Keys)
            {
                styleComboBox.Items.Add(styleName.ToString());
            }
            // A null or empty stored style name selects the placeholder.
            styleComboBox.SelectedItem = string.IsNullOrEmpty(_button.RCPButtonStyleName) ? FOLLOW_GROUP : _button.RCPButtonStyleName;

            groupComboBox.Items.Add(NO_GROUP);
            foreach (RCPButtonGroup group in Tables.RCPButtonGroupList)
            {
                groupComboBox.Items.Add(group.Name);
            }
            groupComboBox.SelectedItem = (_button.Group == null) ? NO_GROUP : _button.Group.Name;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            bool changed = false;

            // Index 0 is the placeholder, so only a later index is looked up by name, and index 0
            // gives null.
            RCPButtonGroup group = (groupComboBox.SelectedIndex > 0) ? Tables.GetRCPButtonGroup((string)groupComboBox.SelectedItem) : null;
            if (group != _button.Group)
            {
                if (group == null)
                {
                    _button.RemoveFromGroup();
                }
                else
                {
                    _button.AddToGroup(group);
                }
                changed = true;
            }

            string style = (styleComboBox.SelectedIndex > 0) ? (string)styleComboBox.SelectedItem : null;
            // An empty stored name counts as null. For example, a stored "" with the placeholder
            // selected compares null with null, so no change is reported.
            if (style != (string.IsNullOrEmpty(_button.RCPButtonStyleName) ? null : _button.RCPButtonStyleName))
            {
                if (style == null)
                {
                    // Back to the group's style: the LED output takes it, if the group has one.
                    _button.RCPButtonStyleName = null;
                    if (_button.Group != null)
                    {
                        _button.Group.ApplyStyleToButton(_button);
                    }
                }
                else
                {
                    // The chosen style's LED control expression is looked up by name and assigned
                    // to the button's overlay through its panel.
                    _button.Panel.AssignControlExpressionToButton(_button.RCPButtonOverlay, Tables.GetLEDControlExpressionFromFilteredTable(style), true);
                }
                changed = true;
            }

            DialogResult = changed ? DialogResult.Yes : DialogResult.No;
            Close();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.infoLabel = new System.Windows.Forms.Label();
            this.styleLabel = new System.Windows.Forms.Label();
            this.styleComboBox = new System.Windows.Forms.ComboBox();
            this.groupLabel = new System.Windows.Forms.Label();
            this.groupComboBox = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // infoLabel
            //
            this.infoLabel.Location = new System.Drawing.Point(12, 9);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(300, 48);
            //
            // styleLabel
            //
            this.styleLabel.Location = new System.Drawing.Point(12, 66);
            this.styleLabel.Name = "styleLabel";
            this.styleLabel.Size = new System.Drawing.Size(70, 20);
            this.styleLabel.Text = "LED style:";
            //
            // styleComboBox
            //
            this.styleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.styleComboBox.Location = new System.Drawing.Point(88, 63);
            this.styleComboBox.Name = "styleComboBox";
            this.styleComboBox.Size = new System.Drawing.Size(224, 21);
            this.styleComboBox.TabIndex = 0;
            //
            // groupLabel
            //
            this.groupLabel.Location = new System.Drawing.Point(12, 96);
            this.groupLabel.Name = "groupLabel";
            this.groupLabel.Size = new System.Drawing.Size(70, 20);
            this.groupLabel.Text = "Group:";
            //
            // groupComboBox
            //
            this.groupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupComboBox.Location = new System.Drawing.Point(88, 93);
            this.groupComboBox.Name = "groupComboBox";
            this.groupComboBox.Size = new System.Drawing.Size(224, 21);
            this.groupComboBox.TabIndex = 1;
            //
            // okButton
            //
            this.okButton.Location = new System.Drawing.Point(156, 128);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            //
            // cancelButton
            //
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(237, 128);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            //
            // frmRCPButtonProperties
            //
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(324, 163);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.styleLabel);
            this.Controls.Add(this.styleComboBox);
            this.Controls.Add(this.groupLabel);
            this.Controls.Add(this.groupComboBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRCPButtonProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RCP Button Properties";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
