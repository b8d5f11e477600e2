namespace TallyConsoleApplication
{
    /// <summary>
    /// A subroutine (global expression): a named expression held in an extended global table and
    /// sent to the TSI as a variable control.
    /// </summary>
    public class GlobalExpression : ControlExpression
    {
    }
}
