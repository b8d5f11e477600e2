namespace TallyConsoleApplication
{
    /// <summary>
    /// A tally type within one tally area, as dragged from the tree into an expression.
    /// </summary>
    public class TallyTypeSpec
    {
        public TallyTypeSpec(TallyArea tallyArea, TallyType tallyType)
        {
            TallyArea = tallyArea;
            TallyType = tallyType;
        }

        public TallyArea TallyArea { get; set; }

        public TallyType TallyType { get; set; }
    }
}
