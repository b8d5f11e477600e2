namespace TallyConsoleApplication
{
    /// <summary>
    /// Evaluator view of a control style: its name, description and expressions.
    /// </summary>
    public class DEoutputexpression : DEobject
    {
        ControlExpression _ce;

        public DEoutputexpression(ControlExpression ce)
        {
            _ce = ce;
        }

        public override string Name
        {
            get { return _ce != null ? _ce.Name : null; }
        }

        public override string Description
        {
            get { return _ce != null ? _ce.Description : null; }
        }

        public override string Content1
        {
            get { return _ce != null ? _ce.Expression : null; }
        }

        /// <summary>
        /// The tally map expression.
        /// </summary>
        public override string Content2
        {
            get { return _ce != null ? _ce.SecondaryExpression : null; }
        }

        public override string DefaultEvaluation
        {
            get { return Name; }
        }
    }
}
