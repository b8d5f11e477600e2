using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A tree whose item nodes can be selected several at a time (Ctrl+click adds or removes a
    /// node, a plain click selects one) and dragged together. Header nodes stand for a table:
    /// those marked with AddHeaderNode, and every node with no Tag whose name is not made by
    /// NodeName.Generate (the fixed group nodes); all other nodes are items. Nodes can be marked
    /// hidden by the custom interface.
    /// </summary>
    public class MultiselectTreeView : TreeView
    {
        #region Fields

        private List<TreeNode> _selectedNodes = new List<TreeNode>();
        private List<TreeNode> _hiddenNodes = new List<TreeNode>();
        private HashSet<TreeNode> _headerNodes = new HashSet<TreeNode>();

        #endregion

        #region Selection

        /// <summary>
        /// The nodes to drag: the selected nodes, or the current node when none is selected.
        /// </summary>
        public object GetSelectedNodes()
        {
            List<TreeNode> nodes = new List<TreeNode>(_selectedNodes);
            if (nodes.Count == 0 && SelectedNode != null)
            {
                nodes.Add(SelectedNode);
            }
            return nodes;
        }

        public bool IsNodeSelected(TreeNode node)
        {
            return _selectedNodes.Contains(node);
        }

        public void ClearSelectedNodes()
        {
            _selectedNodes.Clear();
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeNode node = GetNodeAt(e.Location);
            if (node != null && e.Button == MouseButtons.Left && GetHeaderNode(node) == null)
            {
                if ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    if (_selectedNodes.Contains(node))
                    {
                        _selectedNodes.Remove(node);
                    }
                    else
                    {
                        _selectedNodes.Add(node);
                    }
                }
                else if (!_selectedNodes.Contains(node))
                {
                    // a plain click on a selected node keeps the selection so it can be dragged
                    _selectedNodes.Clear();
                    _selectedNodes.Add(node);
                }
                Invalidate();
            }
            else if (node != null && e.Button == MouseButtons.Left)
            {
                _selectedNodes.Clear();
                // Mono selects a node only when the button is released; a header dragged at once
                // (a tally area) is the node pressed, not the one selected before
                SelectedNode = node;
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        #endregion

        #region Header nodes

        /// <summary>
        /// Marks a filled-in node (one with a Tag or a NodeName name) as standing for a table.
        /// </summary>
        public void AddHeaderNode(TreeNode node)
        {
            // nodes removed by an earlier refill of the tree are dropped
            _headerNodes.RemoveWhere(n => n.TreeView != this);
            _headerNodes.Add(node);
        }

        /// <summary>
        /// The header for a node that stands for a table; null for an item node.
        /// </summary>
        public HeaderNode GetHeaderNode(TreeNode node)
        {
            if (node == null)
            {
                return null;
            }
            if (!_headerNodes.Contains(node))
            {
                NodeName.NodeNameStruct nns = NodeName.Read(node.Name ?? "");
                if (node.Tag != null || !string.IsNullOrEmpty(nns.destNodeName))
                {
                    return null;
                }
            }
            return new HeaderNode(node);
        }

        /// <summary>
        /// True when the point is on the header's expand/collapse glyph.
        /// </summary>
        public bool ClickedOnPlusMinus(HeaderNode hn, Point p)
        {
            if (hn == null || hn.Node == null || hn.Node.Nodes.Count == 0)
            {
                return false;
            }
            Rectangle bounds = hn.Node.Bounds;
            // the glyph sits in the indent just left of the node (left of its image, if any)
            int right = bounds.Left - (ImageList != null ? ImageList.ImageSize.Width : 0);
            return p.Y >= bounds.Top && p.Y < bounds.Bottom && p.X < right && p.X >= right - Indent;
        }

        #endregion

        #region Hidden nodes

        public bool NodeIsHidden(TreeNode node)
        {
            return _hiddenNodes.Contains(node);
        }

        /// <summary>
        /// Marks a node hidden or shown (for the owner-drawn trees and the custom interface).
        /// </summary>
        public void SetNodeHidden(TreeNode node, bool hidden)
        {
            if (hidden && !_hiddenNodes.Contains(node))
            {
                _hiddenNodes.Add(node);
            }
            else if (!hidden)
            {
                _hiddenNodes.Remove(node);
            }
            Invalidate();
        }

        #endregion
    }
}
