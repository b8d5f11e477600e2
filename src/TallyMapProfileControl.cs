/*
 * Shows a tally map's inputs and outputs in a list under a header line of counts, and lets the
 * user edit the map from that list. ShowProfileForTallyMap binds to the map's editor control and
 * rebuilds the list each time that control raises LayoutContentChanged. A double-click either
 * flips an input between name and expression labelling in the control's labelling table or toggles
 * an output's lock, then notifies the control. Row tags carry the input name or the output object,
 * and the handler uses them to tell the two kinds apart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Profile of the tally map being edited: its size and crosspoint count, its inputs with how
    /// they are labelled, and its outputs with their lock state. Double-clicking an input switches
    /// its label; double-clicking an output locks or unlocks it.
    /// </summary>
    public class TallyMapProfileControl : UserControl
    {
        private readonly Label _titleLabel;
        private readonly ListView _itemList;
        private TallyMapControl _mapControl;

        public TallyMapProfileControl()
        {
            _titleLabel = new Label();
            _titleLabel.Dock = DockStyle.Top;
            _titleLabel.Height = 36;
            _titleLabel.Padding = new Padding(4);
            _titleLabel.Font = new Font("Arial", 8.25F, FontStyle.Bold);

            _itemList = new ListView();
            _itemList.Dock = DockStyle.Fill;
            _itemList.View = View.Details;
            _itemList.FullRowSelect = true;
            _itemList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _itemList.Columns.Add("Axis", 55);
            _itemList.Columns.Add("Item", 120);
            _itemList.Columns.Add("Setting", 70);
            _itemList.DoubleClick += ItemList_DoubleClick;

            // The Fill-docked list is added before the Top-docked label so that docking gives the
            // label its strip first and the list takes the remaining area.
            Controls.Add(_itemList);
            Controls.Add(_titleLabel);
            Width = 260;
        }

        /// <summary>
        /// Shows the map and follows its editor's changes from then on.
        /// </summary>
        public void ShowProfileForTallyMap(TallyMap tallyMap)
        {
            // Unhooks the previous control first so a map no longer shown cannot refresh this
            // list, and calling again with the same map does not leave a double subscription.
            if (_mapControl != null)
            {
                _mapControl.LayoutContentChanged -= MapControl_LayoutContentChanged;
            }
            // A null map leaves no control bound, and RefreshProfile then takes its empty branch.
            _mapControl = (tallyMap == null) ? null : tallyMap.GetTallyMapControl();
            if (_mapControl != null)
            {
                _mapControl.LayoutContentChanged += MapControl_LayoutContentChanged;
            }
            RefreshProfile();
        }

        private void MapControl_LayoutContentChanged(object sender, EventArgs e)
        {
            RefreshProfile();
        }

        private void RefreshProfile()
        {
            // BeginUpdate is matched by EndUpdate on both the early return and the normal path,
            // otherwise the list would stop repainting.
            _itemList.BeginUpdate();
            _itemList.Items.Clear();
            if (_mapControl == null || _mapControl.TallyMap == null)
            {
                _titleLabel.Text = "";
                _itemList.EndUpdate();
                return;
            }
            TallyMapAxisOverlay inputs = _mapControl.GetInputAxisOverlay();
            TallyMapAxisOverlay outputs = _mapControl.GetOutputAxisOverlay();
            _titleLabel.Text = _mapControl.TallyMap.Name + "\r\n" + inputs.Items.Count + " inputs x " + outputs.Items.Count
                + " outputs, " + _mapControl.GetGridOverlay().CrosspointCount + " crosspoints";
            // Input items are treated as name strings and matched against the labelling table by
            // name.
            foreach (string input in inputs.Items)
            {
                TallyMapControl.InputAxisLabeling labeling = _mapControl.GetInputLabelingTable().Find(l => l._inputName == input);
                // An input with no labelling entry shows as NAME, the same default the
                // double-click handler assumes.
                TallyMapControl.InputLabelingType type = (labeling == null) ? TallyMapControl.InputLabelingType.NAME : labeling._labelType;
                ListViewItem item = new ListViewItem(new string[] { "Input", input, type.ToString() });
                item.Tag = input;
                _itemList.Items.Add(item);
            }
            foreach (object output in outputs.Items)
            {
                // Lock state is read on each rebuild rather than stored in the row.
                bool locked = outputs.GetOutputItemProperty(output).IsLocked();
                ListViewItem item = new ListViewItem(new string[] { "Output", TallyMapControl.GetOutputLabel(output), locked ? "Locked" : "" });
                item.Tag = output;
                _itemList.Items.Add(item);
            }
            _itemList.EndUpdate();
        }

        private void ItemList_DoubleClick(object sender, EventArgs e)
        {
            if (_mapControl == null || _itemList.SelectedItems.Count == 0)
            {
                return;
            }
            // The tag is the input name or the output object set in RefreshProfile.
            object tag = _itemList.SelectedItems[0].Tag;
            string input = tag as string;
            // The axis check keeps an output whose item happens to be a string from being handled
            // as an input.
            if (input != null && _mapControl.GetInputAxisOverlay().Items.Contains(input))
            {
                TallyMapControl.InputAxisLabeling labeling = _mapControl.GetInputLabelingTable().Find(l => l._inputName == input);
                if (labeling == null)
                {
                    // No entry means the input showed as NAME, so the first double-click adds one
                    // set to EXPRESSION; later clicks flip the existing entry.
                    _mapControl.GetInputLabelingTable().Add(new TallyMapControl.InputAxisLabeling(input, TallyMapControl.InputLabelingType.EXPRESSION));
                }
                else
                {
                    labeling._labelType = (labeling._labelType == TallyMapControl.InputLabelingType.NAME)
                        ? TallyMapControl.InputLabelingType.EXPRESSION : TallyMapControl.InputLabelingType.NAME;
                }
            }
            else
            {
                TallyMapAxisOverlay.OutputItemProperties properties = _mapControl.GetOutputAxisOverlay().GetOutputItemProperty(tag);
                // A tag with no output properties ends the handler without notifying the control.
                if (properties == null)
                {
                    return;
                }
                properties.Locked = !properties.Locked;
            }
            // Reached after either kind of change so the editor learns of the edit; the list
            // itself is rebuilt only through RefreshProfile.
            _mapControl.LayoutContentModified();
        }
    }
}
