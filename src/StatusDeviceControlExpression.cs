// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class StatusDeviceControlExpression : ControlExpression
    {
    }
}
