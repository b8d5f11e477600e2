namespace TallyConsoleApplication
{
    /// <summary>
    /// The object assigned to a descriptive expression parameter: the object itself, the name it
    /// was dropped as and its node type (for example "Destination").
    /// </summary>
    public class InputParameter
    {
        public object objectReference;
        public string objectDestination;
        public string objectType;

        public InputParameter()
        {
        }

        public InputParameter(object reference, string objectType)
        {
            objectReference = reference;
            this.objectType = objectType;
        }
    }
}
