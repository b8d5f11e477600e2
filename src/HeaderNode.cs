using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A tree node that stands for a table (clicking it opens the table), as opposed to an item
    /// node inside one.
    /// </summary>
    public class HeaderNode
    {
        public TreeNode Node;

        public HeaderNode(TreeNode node)
        {
            Node = node;
        }
    }
}
