namespace TallyConsoleApplication
{
    /// <summary>
    /// A tally map input used as a parameter of another expression (validation code TMI); it
    /// evaluates to the input's own expression.
    /// </summary>
    public class TallyMapInputParameterObject
    {
        public TallyMapInputParameterObject(TallyMapInput tallyMapInput)
        {
            TallyMapInput = tallyMapInput;
        }

        public TallyMapInput TallyMapInput { get; private set; }

        /// <summary>
        /// Returns the description of the input's expression and sets complete to whether every
        /// required parameter of it is filled.
        /// </summary>
        public string EvaluateExpression(DescriptiveExpression mainDE, ref bool complete)
        {
            DescriptiveExpression de = TallyMapInput.GetExpressionLevelParameters();
            string description = de.GetDescription();
            complete = de.IsComplete();
            return description;
        }
    }
}
