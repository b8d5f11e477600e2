using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The objects carried by one drag-and-drop operation, in the order they were added.
    /// </summary>
    public class DragDropObject
    {
        public List<TargetReferenceObject> Reference = new List<TargetReferenceObject>();

        public DragDropObject()
        {
        }

        public void AddObjectReference(object reference, string target, DragDropObjectType type)
        {
            Reference.Add(new TargetReferenceObject(reference, target, type));
        }

        public int ObjectCount
        {
            get { return Reference.Count; }
        }

        /// <summary>
        /// The objects of the tree nodes being dragged (MultiselectTreeView.GetSelectedNodes): each
        /// node's object (its Tag, or looked up by its name) with its drag type. Null when nothing
        /// usable is dragged.
        /// </summary>
        public static DragDropObject FromTreeNodes(IDataObject data)
        {
            if (data == null)
            {
                return null;
            }
            object payload = data.GetData(typeof(List<TreeNode>));
            string[] formats = data.GetFormats();
            if (payload == null && formats.Length > 0)
            {
                payload = data.GetData(formats[0]);
            }
            IEnumerable nodes = (payload is TreeNode) ? new object[] { payload } : payload as IEnumerable;
            if (nodes == null || payload is string)
            {
                return null;
            }
            DragDropObject dd = new DragDropObject();
            foreach (object o in nodes)
            {
                TreeNode node = o as TreeNode;
                if (node == null)
                {
                    continue;
                }
                NodeName.NodeNameStruct nns = NodeName.Read(node.Name);
                if (string.IsNullOrEmpty(nns.destNodeName))
                {
                    continue;
                }
                DragDropObjectType type = NodeName.ConvertToDragDropType(nns.source);
                object reference = node.Tag;
                // A signal is dropped as the spec of its name, not as its table row.
                if (reference == null || reference is string || type == DragDropObjectType.SIGNAL)
                {
                    reference = frmTallySystem.GenerateTargetObject(nns.destNodeName, type);
                }
                if (type == DragDropObjectType.RCP_DEVICE && !(reference is RCPDevice))
                {
                    reference = Tables.GetFirstInterfaceDevice(nns.destNodeName) as RCPDevice;
                }
                if (reference != null)
                {
                    dd.AddObjectReference(reference, nns.destNodeName, type);
                }
            }
            return dd.ObjectCount > 0 ? dd : null;
        }
    }
}
