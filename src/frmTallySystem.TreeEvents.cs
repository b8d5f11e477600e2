/*
 * Handles the main form's tree-view and grid events. Clicks on the displays, expression, GPI,
 * hardware, source/signal and layout trees turn the clicked node's Name, Text or parent into a
 * TableType for NavigateToTable, or open a monitor wall, RCP layout or tally map editor on its own
 * tab. In each tree, MouseDown first clears the selection in all tree views, and MouseClick stores
 * the clicked node in _currentSelectedTreeNode. A single click acts only on header nodes whose
 * plus/minus box was not hit, while a double click on a non-header node climbs to its parent
 * first. The row-removal handlers for the destination and resource IO grids strip the deleted
 * object from its other lists and send the change to the TSI configuration through
 * UpdateTSIConfiguration.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;

using Renci.SshNet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using StackExchange.Redis;

namespace TallyConsoleApplication
{
	public partial class frmTallySystem : Form
	{
		/// <summary>
		/// The deleted Destination comes from destGridView.LastRowDeleted, not from the event args.
		/// Every reference to it is then removed from router hosts, tally area entries and tally
		/// map overlays, and the tree is rebuilt. When LastRowDeleted is null, nothing happens.
		/// </summary>
		private void destGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e) {
			Destination		dest = (Destination)destGridView.LastRowDeleted;

			if(dest != null) {
				// Also clear the output for the router host
				for(int i=0; i < Tables.switcherRouterDeviceList.Count; i++) {
					// Only ROUTER_HOST devices are checked, and destinations are compared by
					// reference. The program and preset buses are checked separately, so a host
					// whose program and preset both point at dest has both cleared. Each bus name
					// is cleared together with its default destination.
					if(Tables.switcherRouterDeviceList[i].GetDeviceType() == Device.DeviceType.ROUTER_HOST) {
						if(Tables.switcherRouterDeviceList[i].DefaultProgramBusDestination == dest) {
							Tables.switcherRouterDeviceList[i].DefaultProgramBusDestination = null;
							Tables.switcherRouterDeviceList[i].ProgramBusName = null;
						}
						if(Tables.switcherRouterDeviceList[i].DefaultPresetBusDestination == dest) {
							Tables.switcherRouterDeviceList[i].DefaultPresetBusDestination = null;
							Tables.switcherRouterDeviceList[i].PresetBusName = null;
						}
					}
				}

				// The tally area grid is updated through RemoveAllWithValue. The loops below edit
				// the legacy and multi control room lists themselves.
				tallyAreaGridView.RemoveAllWithValue(dest);

				// Also remove from all of the tally area entries destinations
				foreach(TallyArea tArea in Tables.legacyTallyAreaList) {
					foreach(TallyAreaEntry tEntry in tArea._entryTable) {
						// The loop indexes instead of using foreach because it removes items while
						// walking the list. The i-- after RemoveAt makes the element that slid
						// into slot i get checked too. For example, [dest, dest, x] removes index
						// 0, goes back to i=0, removes again, and then keeps x.
						for(int i=0; i < tEntry._destinationList.Count; i++) {
							if(tEntry._destinationList[i] == dest) {
								tEntry._destinationList.RemoveAt(i);
								i--;
							}
						}
					}
				}
				// The same removal is done for the multi control room areas. A destination found
				// in both lists is removed from both.
				foreach(TallyArea mcArea in Tables.multiCRTallyAreaList) {
					foreach(TallyAreaEntry tEntry in mcArea._entryTable) {
						for(int i=0; i < tEntry._destinationList.Count; i++) {
							if(tEntry._destinationList[i] == dest) {
								tEntry._destinationList.RemoveAt(i);
								i--;
							}
						}
					}
				}

				// Also clear output from any tally map layois
				foreach(TallyMap tallyMap in Tables.tallyMapList) {
					// Each tally map's output axis overlay is asked to drop the destination,
					// whether or not it holds it.
					tallyMap.GetTallyMapControl().GetOutputAxisOverlay().RemoveItem(dest);
				}

				// Only a destination with a non-empty RawExpression triggers a TSI update.
				// ControlStyleName is nulled before UpdateRawExpression, so the rebuilt expression
				// is made without a display.
				if(!String.IsNullOrEmpty(dest.RawExpression)) {
					// Need to remove remove any display and the delete dest from the resource tsi
					dest.ControlStyleName = null;
					dest.UpdateRawExpression();
					// Since this row was deleted and this update needs to happen later, use the dest object
					UpdateTSIConfiguration(dest);
				}

				// The tree is rebuilt only after every list has been cleaned, so it no longer
				// shows the removed destination.
				UpdateTallyAreaTree();
			}
		}

		/// <summary>
		/// Adding destination rows also rebuilds the tally area tree, so new destinations show up
		/// in it.
		/// </summary>
		private void destGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e) {
			UpdateTallyAreaTree();
		}

        /// <summary>
        /// Nodes are drawn by DrawNodesForTrees only while paintTree is true. Otherwise this
        /// handler draws nothing.
        /// </summary>
        private void displaysTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (paintTree)
            {
                DrawNodesForTrees(displaysTree, e);
            }
        }
        /// <summary>
        /// MouseDown fires before MouseClick. The selection is therefore cleared across all
        /// multiselect trees, with this tree passed in, before the click handler stores the new
        /// node.
        /// </summary>
        private void displaysTree_MouseDown(object sender, MouseEventArgs e)
        {
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }
        /// <summary>
        /// The node under the cursor is stored in _currentSelectedTreeNode, which is null when the
        /// click lands on empty space. The displays table opens only for a header node whose
        /// plus/minus box was not hit, so expanding or collapsing does not navigate.
        /// </summary>
        private void displaysTree_MouseClick(object sender, MouseEventArgs e)
        {
            TreeNode t = displaysTree.GetNodeAt(e.Location);
            _currentSelectedTreeNode = t;

            if (t != null)
            {
                HeaderNode hn = displaysTree.GetHeaderNode(t);
                if (hn != null)
                {
                    if (!displaysTree.ClickedOnPlusMinus(hn, e.Location))
                    {
                        NavigateToTable(TableType.DISPLAYS);
                    }
                }
            }
        }
        /// <summary>
        /// A double click on a non-header node moves t to its parent. Here every allowed case opens
        /// the same DISPLAYS table, so the parent only matters for the null check.
        /// </summary>
        private void displaysTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TreeNode t = displaysTree.GetNodeAt(e.Location);

            if (t != null)
            {
                HeaderNode hn = displaysTree.GetHeaderNode(t);
                if (hn == null)
                {
                    t = t.Parent;
                }

                // A non-header node passes straight through. A header node is blocked when the
                // plus/minus box was hit or when its node is hidden.
                if ((hn == null)
                    || ((hn != null)
                        && !displaysTree.ClickedOnPlusMinus(hn, e.Location)
                        && !displaysTree.NodeIsHidden(hn.Node)))
                {
                    NavigateToTable(TableType.DISPLAYS);
                }
            }
        }
        private void displaysTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The dragged node's Name is parsed by NodeName.Read. A drag starts only when
            // destNodeName is neither null nor empty.
            NodeName.NodeNameStruct nns = NodeName.Read(((TreeNode)e.Item).Name);

            // only if the node is a device or a port
            if (nns.destNodeName != null && nns.destNodeName != "")
            {
                // The whole multiselection from GetSelectedNodes is dragged as a copy, not just
                // e.Item.
                DoDragDrop(displaysTree.GetSelectedNodes(), DragDropEffects.Copy);
            }
        }


        private void expressionTree_MouseDown(object sender, MouseEventArgs e)
        {
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }
        /// <summary>
        /// A click on a header node picks an expression table from the node's Name. Plus/minus
        /// clicks and non-header nodes only update _currentSelectedTreeNode.
        /// </summary>
        private void expressionTree_MouseClick(object sender, MouseEventArgs e)
        {
            TreeNode t = expressionTree.GetNodeAt(e.Location);
            _currentSelectedTreeNode = t;

            if (t != null)
            {
                HeaderNode hn = expressionTree.GetHeaderNode(t);

                if (hn != null)
                {
                    if (!expressionTree.ClickedOnPlusMinus(hn, e.Location))
                    {
                        // Four fixed names map to the UMD, GPI, LED and crosspoint expression
                        // tables. Any other name goes to the default branch.
                        switch (t.Name)
                        {
                            case "umdControlNode":
                                NavigateToTable(TableType.UMD_EXPRESSIONS);
                                break;
                            case "gpiControlNode":
                                NavigateToTable(TableType.GPI_EXPRESSIONS);
                                break;
                            case "LEDControlNode":
                                NavigateToTable(TableType.LED_EXPRESSIONS);
                                break;
                            case "outputControlNode":
                                NavigateToTable(TableType.CROSSPOINT_EXPRESSIONS);
                                break;
                            default:
                                // Global expression nodes may carry a suffix after
                                // "globalControlNode:"; that suffix is passed as the table
                                // filter, and a bare node passes an empty filter.
                                if (t.Name.StartsWith("globalControlNode"))
                                {
                                    string sn;
                                    if (t.Name.StartsWith("globalControlNode:"))
                                    {
                                        // The prefix "globalControlNode:" is 18 characters, so
                                        // "globalControlNode:A" gives the filter "A". A name like
                                        // "globalControlNodeX" matches the first check but not the
                                        // colon check, so it gets "".
                                        sn = t.Name.Substring("globalControlNode:".Length);
                                    }
                                    else
                                    {
                                        sn = "";
                                    }

                                    NavigateToTable(TableType.GLOBAL_EXPRESSIONS, sn);
                                }
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A non-header node is replaced by its parent before the switch. For example,
        /// double-clicking a child of "umdControlNode" opens the UMD expressions table.
        /// </summary>
        private void expressionTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TreeNode t = expressionTree.GetNodeAt(e.Location);

            if (t != null)
            {
                HeaderNode hn = expressionTree.GetHeaderNode(t);
                if (hn == null)
                {
                    t = t.Parent;
                }

                if ((hn == null)
                    || ((hn != null)
                        && !expressionTree.ClickedOnPlusMinus(hn, e.Location)
                        && !expressionTree.NodeIsHidden(hn.Node)))
                {
                    // The switch uses the same name-to-table mapping as a single click, but
                    // applied to the node after any climb to the parent.
                    switch (t.Name)
                    {
                        case "umdControlNode":
                            NavigateToTable(TableType.UMD_EXPRESSIONS);
                            break;
                        case "gpiControlNode":
                            NavigateToTable(TableType.GPI_EXPRESSIONS);
                            break;
                        case "LEDControlNode":
                            NavigateToTable(TableType.LED_EXPRESSIONS);
                            break;
                        case "outputControlNode":
                            NavigateToTable(TableType.CROSSPOINT_EXPRESSIONS);
                            break;
                        default:
                            if (t.Name.StartsWith("globalControlNode"))
                            {
                                string sn;
                                if (t.Name.StartsWith("globalControlNode:"))
                                {
                                    sn = t.Name.Substring("globalControlNode:".Length);
                                }
                                else
                                {
                                    sn = "";
                                }

                                NavigateToTable(TableType.GLOBAL_EXPRESSIONS, sn);
                            }
                            break;
                    }
                }
            }
        }

        private void GPIInputTree_MouseDown(object sender, MouseEventArgs e)
        {
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }
        /// <summary>
        /// Header nodes in the GPI tree fall into three groups. Device-type nodes open their device
        /// table, grouping nodes toggle open or closed, and children of GPIOutNode or GPIInNode
        /// open a table filtered by the node's Text.
        /// </summary>
        private void GPIInputTree_MouseClick(object sender, MouseEventArgs e)
        {
            TreeNode t = GPIInputTree.GetNodeAt(e.Location);
            _currentSelectedTreeNode = t;

            if (t != null)
            {
                HeaderNode hn = GPIInputTree.GetHeaderNode(t);

                if (hn != null)
                {
                    if (!GPIInputTree.ClickedOnPlusMinus(hn, e.Location))
                    {

                        switch (t.Name)
                        {
                            case "device4211":
                                NavigateToTable(TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES);
                                break;
                            case "device4212":
                                NavigateToTable(TableType.TXI_PARALLEL_INTERFACE_DEVICES);
                                break;
                            case "deviceRCP":
                                NavigateToTable(TableType.RCP_DEVICES);
                                break;
                            case "deviceVGPI":
                                NavigateToTable(TableType.VIRTUAL_GPI_RECEIVERS);
                                break;
                            case "parallelDevices":
                            // These grouping nodes toggle on a click on their label, since clicks
                            // on the plus/minus box never reach this switch.
                            case "GPIInNode":
                            case "GPIOutNode":
                                {
                                    if (t.IsExpanded)
                                    {
                                        t.Collapse();
                                    }
                                    else
                                    {
                                        t.Expand();
                                    }
                                }
                                break;
                            default:
                                // A header node with no parent and an unknown name does nothing.
                                if (t.Parent != null)
                                {
                                    if (t.Parent.Name == "GPIOutNode")
                                    {
                                        // An output's Text is looked up in gpiOutputs first, then
                                        // in controlPanels. Text found in both opens GPI_OUTPUTS.
                                        // Text found in neither does nothing.
                                        if (uniqueIDPKTables.gpiOutputs.ContainsKey(t.Text))
                                        {
                                            NavigateToTable(TableType.GPI_OUTPUTS, t.Text);
                                        }
                                        else if (uniqueIDPKTables.controlPanels.ContainsKey(t.Text))
                                        {
                                            NavigateToTable(TableType.LED_OUTPUTS, t.Text);
                                        }
                                    }
                                    else if (t.Parent.Name == "GPIInNode")
                                    {
                                        // An input opens only if its Text is a key of the 4211,
                                        // 4212 or RCP device tables, or names a virtual GPI port
                                        // device over TCPIP or serial. The || stops at the first
                                        // match, so GetPortDevice runs only when the dictionaries
                                        // miss.
                                        if (uniqueIDPKTables.interfaceDevice4211.ContainsKey(t.Text)
                                            || uniqueIDPKTables.interfaceDevice4212.ContainsKey(t.Text)
                                            || uniqueIDPKTables.interfaceDeviceRCP.ContainsKey(t.Text)
                                            || PortDeviceList.GetPortDevice(t.Text, PortDeviceType.VIRTUAL_GPI_TCPIP) != null
                                            || PortDeviceList.GetPortDevice(t.Text, PortDeviceType.VIRTUAL_GPI_SERIAL) != null
                                            )
                                        {
                                            NavigateToTable(TableType.GPI_INPUT_DEFINITIONS, t.Text);
                                        }
                                    }
                                    else
                                    {
                                        // Any other header node that has a parent toggles open or
                                        // closed instead of navigating.
                                        if (t.IsExpanded)
                                        {
                                            t.Collapse();
                                        }
                                        else
                                        {
                                            t.Expand();
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A double click on a non-header node moves t to its parent. "parallelDevices" does
        /// nothing here, and nodes are never toggled. "deviceVGPI" has no case of its own, so it
        /// goes through the default branch and opens a table only when its parent is GPIOutNode or
        /// GPIInNode and its Text matches.
        /// </summary>
        private void GPIInputTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TreeNode t = GPIInputTree.GetNodeAt(e.Location);

            if (t != null)
            {
                HeaderNode hn = GPIInputTree.GetHeaderNode(t);
                if (hn == null)
                {
                    t = t.Parent;
                }

                if ((hn == null)
                    || ((hn != null)
                        && !GPIInputTree.ClickedOnPlusMinus(hn, e.Location) 
                        && !GPIInputTree.NodeIsHidden(hn.Node)))
                {
                    switch (t.Name)
                    {
                        case "parallelDevices":
                            break;
                        case "device4211":
                            NavigateToTable(TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES);
                            break;
                        case "device4212":
                            NavigateToTable(TableType.TXI_PARALLEL_INTERFACE_DEVICES);
                            break;
                        case "deviceRCP":
                            NavigateToTable(TableType.RCP_DEVICES);
                            break;
                        default:
                            if (t.Parent != null)
                            {
                                if (t.Parent.Name == "GPIOutNode")
                                {
                                    if (uniqueIDPKTables.gpiOutputs.ContainsKey(t.Text))
                                    {
                                        NavigateToTable(TableType.GPI_OUTPUTS, t.Text);
                                    }
                                    else if (uniqueIDPKTables.controlPanels.ContainsKey(t.Text))
                                    {
                                        NavigateToTable(TableType.LED_OUTPUTS, t.Text);
                                    }
                                }
                                else if (t.Parent.Name == "GPIInNode")
                                {
                                    if (uniqueIDPKTables.interfaceDevice4211.ContainsKey(t.Text)
                                        || uniqueIDPKTables.interfaceDevice4212.ContainsKey(t.Text)
                                        || uniqueIDPKTables.interfaceDeviceRCP.ContainsKey(t.Text)
                                        || PortDeviceList.GetPortDevice(t.Text, PortDeviceType.VIRTUAL_GPI_TCPIP) != null
                                        || PortDeviceList.GetPortDevice(t.Text, PortDeviceType.VIRTUAL_GPI_SERIAL) != null
                                        )
                                    {
                                        NavigateToTable(TableType.GPI_INPUT_DEFINITIONS, t.Text);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// The hardware tree is drawn the same way as the other trees and is likewise gated by
        /// paintTree.
        /// </summary>
        private void hardwareTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (paintTree)
            {
                DrawNodesForTrees(hardwareTree, e);
            }
        }


        private void hardwareTree_MouseDown(object sender, MouseEventArgs e)
        {
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }
        /// <summary>
        /// Passes zeros and false to ShowGridViewPageStatus, the same call made after switching to
        /// a layout editor tab.
        /// </summary>
        private void DisableMoreColumnBtn()
        {
            ShowGridViewPageStatus(0, 0, false);
        }
        /// <summary>
        /// Shared by the hardware tree's click, which passes the node's name, and its double click,
        /// which passes the parent's name. The four port tables also call DisableMoreColumnBtn,
        /// while TSI_SYSTEMS and ALL_PORTS do not. Unknown names do nothing.
        /// </summary>
        private void FindNavigateToTable(string name)
        {
            switch (name)
            {
                case "swrPorts":
			        NavigateToTable(TableType.SWR_PORTS);
                    DisableMoreColumnBtn();
                    break;
                case "rtrPorts":
                    NavigateToTable(TableType.RTR_PORTS);
                    DisableMoreColumnBtn();
                    break;
                case "umdPorts":
                    NavigateToTable(TableType.UMD_PORTS);
                    DisableMoreColumnBtn();
                    break;
                case "gpiPorts":
                    NavigateToTable(TableType.PARALLEL_INTERFACE_PORTS);
                    DisableMoreColumnBtn();
                    break;
                case "TSISystemsNode":
                    NavigateToTable(TableType.TSI_SYSTEMS);
                    break;
                case "PortsNode":
                    NavigateToTable(TableType.ALL_PORTS);
                    break;
            }
        }
        private void hardwareTree_MouseClick(object sender, MouseEventArgs e)
        {
            TreeNode t = hardwareTree.GetNodeAt(e.Location);
            _currentSelectedTreeNode = t;

            if (t != null)
            {
                HeaderNode hn = hardwareTree.GetHeaderNode(t);

                if (hn != null)
                {
                    if (!hardwareTree.ClickedOnPlusMinus(hn, e.Location))
                    {
                        FindNavigateToTable(t.Name);
                        // The check compares by reference against the node keyed "TSISystemsNode"
                        // in the tree's top-level collection. The cluster, uncluster and Redis
                        // mode menu items are shown and enabled only while that node is the
                        // current selection. Any other header click hides and disables them again.
                        if (_currentSelectedTreeNode == hardwareTree.Nodes["TSISystemsNode"])
                        {
                            clusterActiveTSIsToolStripMenuItem.Enabled = true;
                            clusterActiveTSIsToolStripMenuItem.Visible = true;
                            unClusterActiveTSIsToolStripMenuItem.Enabled = true;
                            unClusterActiveTSIsToolStripMenuItem.Visible = true;
                            UpdateTsiRedisMode_MenuItem.Enabled = true;
                            UpdateTsiRedisMode_MenuItem.Visible = true;
                        }
                        else
                        {
                            clusterActiveTSIsToolStripMenuItem.Visible = false;
                            clusterActiveTSIsToolStripMenuItem.Enabled = false;
                            unClusterActiveTSIsToolStripMenuItem.Visible = false;
                            unClusterActiveTSIsToolStripMenuItem.Enabled = false;
                            UpdateTsiRedisMode_MenuItem.Enabled = false;
                            UpdateTsiRedisMode_MenuItem.Visible = false;
                        }
                    }
                }
            }
        }
        private void hardwareTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TreeNode t = hardwareTree.GetNodeAt(e.Location);

            // Only non-header nodes that have a parent react, and the table is chosen from the
            // parent's name. For example, double-clicking a port under "rtrPorts" opens RTR_PORTS.
            // Header nodes do nothing on a double click.
            if ((t != null) && (hardwareTree.GetHeaderNode(t) == null) && (t.Parent != null))
            {
                FindNavigateToTable(t.Parent.Name);
            }
        }

        private void sourceSignalTree_MouseDown(object sender, MouseEventArgs e)
        {
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);
        }
        /// <summary>
        /// Four fixed header names open the signal, source, input definition and destination
        /// tables. Grouping headers toggle, and any other header name becomes the RESOURCE_IO_ITEMS
        /// filter.
        /// </summary>
        private void sourceSignalTree_MouseClick(object sender, MouseEventArgs e)
        {
            TreeNode t = sourceSignalTree.GetNodeAt(e.Location);
            _currentSelectedTreeNode = t;

            if (t != null)
            {
                HeaderNode hn = sourceSignalTree.GetHeaderNode(t);

                if (hn != null)
                {
                    if (!sourceSignalTree.ClickedOnPlusMinus(hn, e.Location))
                    {
                        switch (t.Name)
                        {
                            case "SignalNode":
					            NavigateToTable(TableType.SIGNALS);
                                break;
                            case "SourcesNode":
				                NavigateToTable(TableType.SOURCES);
                                break;
                            case "InputDefsNode":
					            NavigateToTable(TableType.INPUT_DEFINITIONS);
                                break;
                            case "DestinationsNode":
					            NavigateToTable(TableType.DESTINATIONS);
                                break;
                            case "Named Inputs Node":
                            case "Named Outputs Node":
                                {
                                    if (t.IsExpanded)
                                    {
                                        t.Collapse();
                                    }
                                    else
                                    {
                                        t.Expand();
                                    }
                                }
                                break;
                            default:
                                {
                                    // Headers whose name starts with "Inputs from " or "Outputs
                                    // from " toggle. Any other name is sent as the filter, so a
                                    // header named "X" opens RESOURCE_IO_ITEMS with "X".
                                    if (t.Name.StartsWith("Inputs from ") || t.Name.StartsWith("Outputs from "))
                                    {
                                        if (t.IsExpanded)
                                        {
                                            t.Collapse();
                                        }
                                        else
                                        {
                                            t.Expand();
                                        }
                                    }
                                    else
                                    {
                                        NavigateToTable(TableType.RESOURCE_IO_ITEMS, t.Name);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A non-header node climbs up to two levels: to its parent, then to the grandparent when
        /// one exists. The node reached is then matched by name, and unknown names, including
        /// grouping names, go to RESOURCE_IO_ITEMS as the filter.
        /// </summary>
        private void sourceSignalTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TreeNode t = sourceSignalTree.GetNodeAt(e.Location);

            if (t != null)
            {
                HeaderNode hn = sourceSignalTree.GetHeaderNode(t);
                if (hn == null)
                {
                    t = t.Parent;
                    if (t.Parent != null)
                    {
                        t = t.Parent;
                    }
                }

                if ((hn == null)
                    || ((hn != null)
                        && !sourceSignalTree.ClickedOnPlusMinus(hn, e.Location)
                        && !sourceSignalTree.NodeIsHidden(hn.Node)))
                {
                    switch (t.Name)
                    {
                        case "SignalNode":
                            NavigateToTable(TableType.SIGNALS);
                            break;
                        case "SourcesNode":
                            NavigateToTable(TableType.SOURCES);
                            break;
                        case "InputDefsNode":
                            NavigateToTable(TableType.INPUT_DEFINITIONS);
                            break;
                        case "DestinationsNode":
                            NavigateToTable(TableType.DESTINATIONS);
                            break;
                        default:
                            NavigateToTable(TableType.RESOURCE_IO_ITEMS, t.Name);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The source/signal tree is drawn the same way as the other trees and is gated by
        /// paintTree.
        /// </summary>
        private void sourceSignalTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (paintTree)
            {
                DrawNodesForTrees(sourceSignalTree, e);
            }
        }

		/// <summary>
		/// The monitor wall is looked up by name, and an unknown name does nothing. It is stored in
		/// currentMonitorWall, and pan and full-screen are reset on both the control and the
		/// toolstrip buttons. The size is recomputed for the new layout before Invalidate requests
		/// a repaint.
		/// </summary>
		private void ShowMonitorWall(string monitorWall) {
			MonitorWall currMonitorWall = Tables.GetMonitorWall(monitorWall);

			if(currMonitorWall != null) {
				TitleText = "Monitor Wall - " + currMonitorWall.Name;
				ShowTitlePanels();

				resourceTableTab.SelectedIndex = 16;

				currentMonitorWall = currMonitorWall;
				monitorWallControl.LayoutSource = currMonitorWall.Layout;
				monitorWallControl.PanLayout = false;
				monitorWallControl.FullScreenLayout = false;
				monitorWallToolStripControl.SetFullScreenButtonCheckState(false);
				monitorWallToolStripControl.SetPanLayoutButtonCheckState(false);

				monitorWallControl.UpdateTotalControlSize();

				monitorWallControl.Invalidate();
	
				ShowGridViewPageStatus(0,0,false);
			}
		}

		/// <summary>
		/// The RCP layout is looked up by name, and an unknown name does nothing. Apart from the
		/// same pan and full-screen reset as the monitor wall, the reorder-group state is cleared,
		/// so nothing from the previously shown layout carries over.
		/// </summary>
		private void ShowRCPLayout(string layoutName) {
			RCPLayout rcpLayout = Tables.GetRCPLayout(layoutName);

			if(rcpLayout != null) 
            {
				TitleText = "Remote Control Panel Layout - " + rcpLayout.Name;
				ShowTitlePanels();

				resourceTableTab.SelectedIndex = RCP_LAYOUT_TAB;

				rcpLayoutControl.SetCurrentRCPLayout(rcpLayout);
				rcpLayoutControl.LayoutSource = rcpLayout.Layout;
				rcpLayoutControl.PanLayout = false;
				rcpLayoutControl.FullScreenLayout = false;
				rcpLayoutControl.ReOrderGroupFlag = false;
				rcpLayoutControl.ReOrderGroup = null;
				RCPLayoutEditorToolStripControl.SetFullScreenButtonCheckState(false);
				RCPLayoutEditorToolStripControl.SetPanLayoutButtonCheckState(false);

				rcpLayoutControl.UpdateTotalControlSize();

				rcpLayoutControl.Invalidate();

				ShowGridViewPageStatus(0,0,false);
			}
		}

		/// <summary>
		/// Each TallyMap supplies its own control from GetTallyMapControl. That control becomes the
		/// shared tallyMapControl field and replaces whatever TallyMapControl is hosted on
		/// tallyMapGridTab. An unknown name does nothing.
		/// </summary>
		private void ShowTallyMapLayout(string tallyMapName) 
		{
			TallyMap tallyMap = Tables.GetTallyMap(tallyMapName);

			if(tallyMap != null) {
				TitleText = "Tally Map Layout - " + tallyMap.Name;
				ShowTitlePanels();

				tallyMapControl = tallyMap.GetTallyMapControl();
				tallyMapControl.PanLayout = false;
				tallyMapControl.FullScreenLayout = false;
				// The toolstrip buttons are set from the control's current values, so the pan,
				// full-screen, swap axis and freeze axis states match the newly chosen map.
				GetTallyMapLayoutEditorControlStrip().SetPanLayoutButtonCheckState(tallyMapControl.PanLayout);
				GetTallyMapLayoutEditorControlStrip().SetFullScreenButtonCheckState(tallyMapControl.FullScreenLayout);
				GetTallyMapLayoutEditorControlStrip().UpdateSwapAxisButtonImage(tallyMapControl.FlipAxisLayout);
				GetTallyMapLayoutEditorControlStrip().UpdateFreezeAxisButtonImage(tallyMapControl.FreezeAxisFlag);

				tallyMapControl.UpdateTotalControlSize();

				// remove the existing TallyMapControl objects on this tab
				for(int i=0; i < tallyMapGridTab.Controls.Count; i++) 
				{
					if(tallyMapGridTab.Controls[i] is TallyMapControl) 
					{
						// The i-- keeps the control that slid into slot i from being skipped.
						// Every hosted TallyMapControl is removed, while controls of other types
						// stay.
						tallyMapGridTab.Controls.RemoveAt(i);
						i--;
					}
				}

				tallyMapGridTab.Controls.Add(tallyMapControl);
	
				GetTallyMapLayoutEditorControlStrip().SetParentMonitorWallControl(tallyMapControl);

				// need to wait for the tally map layout editor toolstrip before getting the buttons/checkbox etc for the profile
				tallyMapProfileControl.ShowProfileForTallyMap(tallyMap);

				// The tab is switched only after the control has been added and the profile shown.
				resourceTableTab.SelectedIndex = TALLY_MAP_LAYOUT_TAB;
				ShowGridViewPageStatus(0,0,false);
			}
		}

		/// <summary>
		/// Public accessor for the tally map layout editor toolstrip that ShowTallyMapLayout
		/// configures.
		/// </summary>
		public TallyMapLayoutEditorControlStrip GetTallyMapLayoutEditorControlStrip() 
		{
			return tallyMapLayoutEditorControlStrip;
		}

		private void layoutTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (paintTree)
            {
                DrawNodesForTrees(layoutTree, e);
            }
        }


		/// <summary>
		/// Clears the selection across all tree views before a click in the layout tree is handled.
		/// </summary>
		private void layoutTree_MouseDown(object sender, MouseEventArgs e){
            UnselectAllNodesForAllTreeViews((MultiselectTreeView)sender);

		}
		/// <summary>
		/// Maps a layout tree header node to a table and a filter, with the defaults NONE and "". A
		/// null or non-header node returns NONE. The filter is the node's Text for tally area
		/// lists, the parsed destNodeName for RCP macros and tally map inputs, and null for the
		/// top-level categories. Nodes that match no rule are toggled open or closed as a side
		/// effect and also return NONE.
		/// </summary>
		private void PlantLayoutGridviewID(TreeNode tn, out TableType tt, out string param)
		{
			tt = TableType.NONE;
			param = "";

			// only header nodes map to a table
			if (tn == null || layoutTree.GetHeaderNode(tn)==null) return;

			// Is this node a leaf node (under a "tally node")?
			if (tn.Parent!=null)
			{
				// Is it an entry for "Tally"?
				if (tn.Parent.Name == "TallyNode")
				{
					// Is it a single control room list?
					if (tn.Name == "singleCRNode")
					{
						// For example, a "singleCRNode" directly under "TallyNode" gives
						// SINGLE_CR_TALLY_AREA_LIST with the node's Text as the filter.
						tt = TableType.SINGLE_CR_TALLY_AREA_LIST;
						param = tn.Text;
						return;
					}
					// Is it a multi control room list?
					else if(tn.Name == "multiCRNode")
					{
						tt = TableType.MULTI_CR_TALLY_AREA_LIST;
						param = tn.Text;
						return;
					}
				}
				// It must be a child of a child
				// could be a template in the list, a 
				// Monitor Wall, RCP, or a template in a group
				else
				{
					// Is it a a template in singleCRNode
					if (tn.Parent.Name == "singleCRNode")
					{
						// Here the parent is the singleCRNode itself, so the node is one entry of
						// that list and opens the legacy tally areas filtered by its Text.
						tt = TableType.LEGACY_TALLY_AREAS;
						param = tn.Text;
						return;
					}
					// or a template in a master?
					else if (tn.Parent.Name == "multiCRNode")
					{
						tt = TableType.MULTI_TALLY_AREAS;
						param = tn.Text;
						return;
					}
					else if (tn.Parent.Name == "RCPGroupPropNode")
					{
						// Only a parsed source of "RCPButtonGroupProperties" maps to RCP_MACROS. A
						// node under RCPGroupPropNode with any other source returns NONE without
						// toggling.
						NodeName.NodeNameStruct nns = NodeName.Read(tn.Name);
						if (nns.source == "RCPButtonGroupProperties")
						{
							tt = TableType.RCP_MACROS;
							param = nns.destNodeName;
							return;
						}
					}
					else if (tn.Parent.Name == "tallyMapsInputNode")
					{
						NodeName.NodeNameStruct nns = NodeName.Read(tn.Name);
						if (nns.source == "TallyMapInputs")
						{
							tt = TableType.TALLY_MAP_INPUTS;
							param = nns.destNodeName;
							return;
						}
					}
					else
					{
						// A child whose parent matches none of the names above toggles open or
						// closed instead of mapping to a table.
						if (tn.IsExpanded)
		                    tn.Collapse();
		                else
		                    tn.Expand();
					}
				}
			}
			// could be "Monitor Wall", "RCP", or one of the groups
			else
			{
				if (tn.Name == "singleCRNode")
				{
					// The top-level categories return a null filter rather than the default "",
					// and that null is what NavigateToTable receives.
					tt = TableType.LEGACY_TALLY_AREAS;
					param = null;
						return;
				}
				else if (tn.Name == "multiCRNode")
				{
					tt = TableType.MULTI_TALLY_AREAS;
					param = null;
						return;
				}
				else if (tn.Name == "MonitorWallNode")
				{
					tt = TableType.MONITOR_WALLS;
					param = null;
						return;
				}
				else if (tn.Name == "RCPNode")
				{
					tt = TableType.RCP_LAYOUTS;
					param = null;
						return;
				}
				else if (tn.Name == "RCPGroupsNode")
				{
					tt = TableType.RCP_BUTTON_GROUPS;
					param = null;
						return;
				}
				else if (tn.Name == "tallyMapsNode")
				{
					tt = TableType.TALLY_MAPS;
					param = null;
						return;
				}
				else
				{
					if (tn.IsExpanded)
	                    tn.Collapse();
	                else
	                    tn.Expand();
				}
			}
		}
		/// <summary>
		/// A left click on a header node navigates through PlantLayoutGridviewID, and is skipped
		/// when it returns NONE. A left click on a non-header child of MonitorWallNode, RCPNode or
		/// tallyMapsNode opens that item's editor instead. A monitor wall is opened by the raw node
		/// Name, while RCP layouts and tally maps are opened by the parsed destNodeName only when
		/// the source is "Layout".
		/// </summary>
		private void layoutTree_MouseClick(object sender, MouseEventArgs e){
			if (e.Button == MouseButtons.Left) {

				TreeNode tn = layoutTree.GetNodeAt(e.Location);

                _currentSelectedTreeNode = tn;

                if (tn != null)
                {
                    HeaderNode hn = layoutTree.GetHeaderNode(tn);
                    if (hn != null)
                    {
                        if (!layoutTree.ClickedOnPlusMinus(hn, e.Location))
                        {

							TableType tt;
							string param;
							PlantLayoutGridviewID(tn, out tt, out param);
							if (tt!=TableType.NONE)
								NavigateToTable(tt, param);
                        }
                    }
                    else if (tn.Parent != null)
                    {
                        if (tn.Parent.Name == "MonitorWallNode")
                        {
                            ShowMonitorWall(tn.Name);
                        }
                        else if (tn.Parent.Name == "RCPNode")
                        {
                            NodeName.NodeNameStruct nns = NodeName.Read(tn.Name);
                            if (nns.source == "Layout")
                            {
                                ShowRCPLayout(nns.destNodeName);
                            }
                        }
                        else if (tn.Parent.Name == "tallyMapsNode")
                        {
                            NodeName.NodeNameStruct nns = NodeName.Read(tn.Name);
                            if (nns.source == "Layout")
                            {
                                ShowTallyMapLayout(nns.destNodeName);
                            }
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Right) {
                // A right click only opens editors for non-header children. It neither navigates
                // nor updates _currentSelectedTreeNode.
                TreeNode tn = layoutTree.GetNodeAt(e.Location);
                if (tn != null){
                    HeaderNode hn = layoutTree.GetHeaderNode(tn);
                    if (hn == null && tn.Parent != null){
                        if (tn.Parent.Name == "MonitorWallNode"){
							ShowMonitorWall(tn.Name);
                        }
                        else if (tn.Parent.Name == "RCPNode"){
                            NodeName.NodeNameStruct nns = NodeName.Read(tn.Name);
                            if (nns.source == "Layout"){
								ShowRCPLayout(nns.destNodeName);
                            }
                        }
                        else if (tn.Parent.Name == "tallyMapsNode"){
                            NodeName.NodeNameStruct nns = NodeName.Read(tn.Name);
                            if (nns.source == "Layout"){
								ShowTallyMapLayout(nns.destNodeName);
                            }
                        }
                    }
                }
            }
		}
		/// <summary>
		/// A double click does not climb to the parent. The clicked node's own Name is parsed, and
		/// only the RCPMacro, RCPButtonGroups and TallyMapInputs sources act, while any other
		/// source is ignored.
		/// </summary>
		private void layoutTree_MouseDoubleClick(object sender, MouseEventArgs e){
			TreeNode tn = layoutTree.GetNodeAt(e.Location);

			if(tn != null) {
				HeaderNode hn = layoutTree.GetHeaderNode(tn);

				if((hn == null)
					|| ((hn != null)
						&& !layoutTree.ClickedOnPlusMinus(hn, e.Location)
						&& !layoutTree.NodeIsHidden(hn.Node))) {
					NodeName.NodeNameStruct nns = NodeName.Read(tn.Name);
					switch(nns.source) {
						case "RCPMacro":
							string rcpName = nns.destNodeName;
							// Anything from "::" onward is cut off. For example, "Panel1::Macro3"
							// has "::" at index 6 and becomes "Panel1". A name without "::", or
							// starting with it at index 0, is kept whole.
							if (rcpName.IndexOf("::") > 0) rcpName = rcpName.Substring (0, rcpName.IndexOf("::"));
							NavigateToTable(TableType.RCP_MACROS, rcpName);
							break;

						case "RCPButtonGroups":
							NavigateToTable(TableType.RCP_BUTTON_GROUPS, nns.destNodeName);
							break;

						case "TallyMapInputs":
							// normally navigate to the tally map the the input belongs to
							TallyMapInput tallyMapInput = Tables.GetTallyMapInput(nns.destNodeName);

							// An input name that Tables.GetTallyMapInput cannot resolve does
							// nothing.
							if(tallyMapInput != null) {
								NavigateToTable(TableType.TALLY_MAP_INPUTS, tallyMapInput.TallyMap.Name);
							}
							break;
					}
				}
			}
        }

		/// <summary>
		/// First, named IO tree items that no remaining row refers to are pruned.
		/// GetSwitcherRouterEntry then looks up the device for the grid's list and fills name and
		/// ioType by ref. Only when a device is found and LastRowDeleted holds an item is a TSI
		/// update queued with UpdateTSIResourceItem.
		/// </summary>
		private void resIOGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e) {
			TopologyObject resourceDevice = null;
			string name = null;
			IOTreeNodeType ioType = IOTreeNodeType.INPUT;

			// Need to remove any named IOTree items that are no longer referenced
			RemoveNamedIOTreeItemsNotInResourceIOTable((BindingList<ResourceItemIO>)resIOGridView.DataSource);

			// Need to figure out if there is a corresponding resource device that we could find first
			resourceDevice = Tables.GetSwitcherRouterEntry((BindingList<ResourceItemIO>)resIOGridView.DataSource, ref name, ref ioType);

			if(resourceDevice != null) {
				UpdateResourceItemWrapper wrapper = new UpdateResourceItemWrapper();

				wrapper.item = (ResourceItemIO)resIOGridView.LastRowDeleted;

				if(wrapper.item != null) {
					wrapper.resourceDevice = resourceDevice;
					// The level comes from currentResourceDevice rather than the device just
					// found. The IO type comes from the deleted item and replaces the ioType
					// filled in by the lookup.
					wrapper.level = currentResourceDevice.Level;
					wrapper.ioType = wrapper.item.IOType;

					// Also clear the link to the underlying Source or Destination object
					wrapper.item.ShortName = "";
					// Both names are blanked on the deleted item before it is handed to the
					// update.
					wrapper.item.LongName = "";

					// We don't need to save anything else here since we know the row's been deleted
					UpdateTSIConfiguration(false, new TSIUpdate(UpdateTSIResourceItem, wrapper));
					Utils.WriteErrorLog1("Returned from UpdateTSIResourceItem: ", Utils.__FUNCTION__("resIOGridView_RowsRemoved"),Utils.__LINE__(22922), Utils.ErrorLogMode.FILE);

					// The remembered deleted row is cleared after the update is queued, so a later
					// RowsRemoved does not pick up this item again.
					resIOGridView.ClearLastDeletedRow();
				}
			}
		}

        private void sourceSignalTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Dragging from the source/signal tree follows the same rule as the displays tree. The
            // whole selection is copied, and only when the dragged node's name parses to a
            // non-empty destNodeName.
            NodeName.NodeNameStruct nns = NodeName.Read(((TreeNode)e.Item).Name);

            // only if the node is a device or a port
            if (nns.destNodeName != null && nns.destNodeName != "")
            {
                DoDragDrop(sourceSignalTree.GetSelectedNodes(), DragDropEffects.Copy);
            }
        }
    }
}
