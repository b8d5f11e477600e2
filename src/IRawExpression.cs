namespace TallyConsoleApplication
{
    /// <summary>
    /// A table row with a raw control expression: typed in by the user, or else built from the
    /// row's style.
    /// </summary>
    public interface IRawExpression
    {
        string UserDefinedRawControl { get; set; }
        string RawExpression { get; }
        void UpdateRawExpression();
    }
}
