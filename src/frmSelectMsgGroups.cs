using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Picker of "Update Selected TSI Configuration": one check box per message group
    /// (frmTallySystem.MsgGroups). After OK, Selection holds every group with its checked state,
    /// as MessageScheduler.selectedMsgLookup expects.
    /// </summary>
    public partial class frmSelectMsgGroups : Form
    {
        /// <summary>
        /// Shown text of each group, in the order of the MsgGroups values.
        /// </summary>
        private static readonly string[] GroupText =
        {
            "Device definitions",
            "Source definitions",
            "Signals / interconnects",
            "Input / output names",
            "Output controls",
            "Destination definitions",
            "UMDs",
            "GPI outputs and RCP LEDs",
            "Text overrides",
            "Variables / subroutines",
            "Tally areas"
        };

        public frmSelectMsgGroups()
        {
            InitializeComponent();
            foreach (frmTallySystem.MsgGroups group in Enum.GetValues(typeof(frmTallySystem.MsgGroups)))
            {
                // The item index equals (int)group only while the enum values run 0, 1, 2 and so
                // on without gaps, in the order of GroupText; a value with no text throws
                // IndexOutOfRangeException.
                groupList.Items.Add(GroupText[(int)group], false);
            }
        }

        /// <summary>
        /// Every group and whether it is checked.
        /// </summary>
        public Dictionary<frmTallySystem.MsgGroups, bool> Selection
        {
            get
            {
                Dictionary<frmTallySystem.MsgGroups, bool> selection = new Dictionary<frmTallySystem.MsgGroups, bool>();
                foreach (frmTallySystem.MsgGroups group in Enum.GetValues(typeof(frmTallySystem.MsgGroups)))
                {
                    // Relies on the same index-equals-value rule as the constructor.
                    selection[group] = groupList.GetItemChecked((int)group);
                }
                return selection;
            }
        }

        /// <summary>
        /// OK is enabled while at least one group is checked. ItemCheck fires before the state
        /// changes, so the new state of the clicked item is taken from the event.
        /// </summary>
        private void groupList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // With 2 checked, checking another gives 2 + 1 - 0 = 3; unchecking the only checked
            // item gives 1 + 0 - 1 = 0, which disables OK.
            int checkedCount = groupList.CheckedIndices.Count + (e.NewValue == CheckState.Checked ? 1 : 0) - (e.CurrentValue == CheckState.Checked ? 1 : 0);
            okButton.Enabled = checkedCount > 0;
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private CheckedListBox groupList;
        private Button okButton;
        private Button cancelButton;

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
            this.groupList = new CheckedListBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // groupList
            // 
            this.groupList.CheckOnClick = true;
            this.groupList.Location = new System.Drawing.Point(12, 12);
            this.groupList.Name = "groupList";
            this.groupList.Size = new System.Drawing.Size(260, 184);
            this.groupList.ItemCheck += new ItemCheckEventHandler(this.groupList_ItemCheck);
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(116, 206);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(197, 206);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            // 
            // frmSelectMsgGroups
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(284, 241);
            this.Controls.Add(this.groupList);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSelectMsgGroups";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Update Selected TSI Configuration";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
