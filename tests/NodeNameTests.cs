/*
 * Checks that names built by NodeName.Generate survive being packed into one multi-node string and
 * read back in order, and that node-name constants map to drag-and-drop types and back.
 */
using TallyConsoleApplication;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    public class NodeNameTests
    {
        [Fact]
        public void EncodesAndDecodesTreeNodeNames()
        {
            string one = NodeName.Generate(NodeName.SIGNALSRC_TYPE, NodeName.SOURCE_NODE, "CAM 1");
            // The third argument here is a node constant rather than free text, so the round trip
            // also has to carry a constant-valued name.
            string two = NodeName.Generate(NodeName.LAYOUT_TYPE, NodeName.UMD_NODE, NodeName.SIGNAL_NODE);

            var nodes = NodeName.ReadMultiNode(NodeName.GenerateMultiNode(new[] { one, two }));

            Assert.Equal(2, nodes.Count);
            Assert.Equal(NodeName.SIGNALSRC_TYPE, nodes[0].tab);
            Assert.Equal(NodeName.SOURCE_NODE, nodes[0].source);
            Assert.Equal("CAM 1", nodes[0].destNodeName);
            Assert.Equal(NodeName.UMD_NODE, nodes[1].source);
        }

        [Fact]
        public void MapsNodeNamesToDragTypesAndBack()
        {
            Assert.Equal(DragDropObjectType.SUBROUTINE, NodeName.ConvertToDragDropType(NodeName.GLOBAL_EXPRESSION_NODE));
            Assert.Equal(DragDropObjectType.DISPLAY_UNIT, NodeName.ConvertToDragDropType(NodeName.UMD_NODE));
            // GENERIC has no drag type and gives UNKNOWN, and RCP_DEVICE below has no node name
            // and gives GENERIC.
            Assert.Equal(DragDropObjectType.UNKNOWN, NodeName.ConvertToDragDropType(NodeName.GENERIC));
            Assert.Equal(NodeName.GLOBAL_EXPRESSION_NODE, NodeName.ConvertFromDragDropType(DragDropObjectType.SUBROUTINE));
            Assert.Equal(NodeName.GENERIC, NodeName.ConvertFromDragDropType(DragDropObjectType.RCP_DEVICE));
        }
    }
}
