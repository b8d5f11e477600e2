namespace TallyConsoleApplication
{
    /// <summary>
    /// Evaluator view of a status device control style (UMD, GPI or LED). It reads the same
    /// fields as any other style, whichever tree (node type) it was dragged from.
    /// </summary>
    public class DEstatusexpression : DEoutputexpression
    {
        public DEstatusexpression(StatusDeviceControlExpression ce, string nodeType) : base(ce)
        {
        }
    }
}
