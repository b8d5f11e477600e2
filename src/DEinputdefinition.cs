namespace TallyConsoleApplication
{
    /// <summary>
    /// Evaluator view of an input definition (an alias for a device input).
    /// </summary>
    public class DEinputdefinition : DEobject
    {
        InputDefinition _inputDefinition;

        public DEinputdefinition(InputDefinition inputDefinition)
        {
            _inputDefinition = inputDefinition;
        }

        public override string Name
        {
            get { return _inputDefinition != null ? _inputDefinition.Name : null; }
        }

        public override string DefaultEvaluation
        {
            get { return Name; }
        }
    }
}
