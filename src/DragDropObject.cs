using System.Collections.Generic;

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
    }
}
