namespace TallyConsoleApplication
{
    /// <summary>
    /// A named control style: the expression sent to the TSI, the expression used by tally maps,
    /// the description templates shown in the tables, the tally map input label and a comment.
    /// The Name (from TableEntry) is the style name.
    /// </summary>
    public class ControlExpression : TableEntry
    {
        public string Expression { get; set; } = "";

        /// <summary>
        /// The expression evaluated for tally maps.
        /// </summary>
        public string SecondaryExpression { get; set; } = "";

        public string Description { get; set; } = "";

        /// <summary>
        /// The second description template, used as the button label on RCP panels.
        /// </summary>
        public string SecondaryDescription { get; set; } = "";

        public string TallyMapperInputLabel { get; set; } = "";

        public string Comment { get; set; } = "";

        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            ControlExpression ce = (ControlExpression)e;
            ce.Expression = Expression;
            ce.SecondaryExpression = SecondaryExpression;
            ce.Description = Description;
            ce.SecondaryDescription = SecondaryDescription;
            ce.TallyMapperInputLabel = TallyMapperInputLabel;
            ce.Comment = Comment;
        }
    }
}
