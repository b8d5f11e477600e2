namespace TallyConsoleApplication
{
    /// <summary>
    /// A table row whose control comes from a named style (a control expression) with its own
    /// parameters, and whose style can be backed up and restored.
    /// </summary>
    public interface IMonitorControl
    {
        string ControlStyleName { get; set; }
        string ControlDescription { get; set; }
        DescriptiveExpression GetExpressionLevelParameters();
        void BackupStyleParameters();
        void RestoreStyleParameters();
    }
}
