namespace TallyConsoleApplication
{
    /// <summary>
    /// One dragged object: the object, the name it was dragged as and its drag type.
    /// </summary>
    public class TargetReferenceObject
    {
        public object reference;
        public string target;
        public DragDropObjectType type;

        public TargetReferenceObject(object reference, string target, DragDropObjectType type)
        {
            this.reference = reference;
            this.target = target;
            this.type = type;
        }
    }
}
