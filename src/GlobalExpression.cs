// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class GlobalExpression : ControlExpression
    {
    }
}
