namespace TallyConsoleApplication
{
    /// <summary>
    /// One input of a tally map: a name on the map's input axis and, for one output device type,
    /// the expression that gives its tally.
    /// </summary>
    public class TallyMapInput : TableEntry
    {
        private readonly DescriptiveExpression _expression = new DescriptiveExpression();

        public TallyMapInput()
        {
        }

        public TallyMapInput(TallyMap tallyMap)
        {
            TallyMap = tallyMap;
        }

        public TallyMap TallyMap { get; set; }

        /// <summary>
        /// The kind of output (e.g. UMD, GPIOUT) this row's expression is for; a name may appear
        /// once per type.
        /// </summary>
        public string OutputDeviceType { get; set; }

        /// <summary>
        /// The expression text; parameters dropped on it are kept in the expression object.
        /// </summary>
        public string Expression
        {
            get { return _expression.OriginalExpression; }
            set { _expression.SetExpression(value); }
        }

        public string Comment { get; set; }

        public DescriptiveExpression GetExpressionLevelParameters()
        {
            return _expression;
        }
    }
}
