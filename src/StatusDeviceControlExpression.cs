namespace TallyConsoleApplication
{
    /// <summary>
    /// A control style for status devices (UMD displays, GPI outputs and RCP button LEDs).
    /// </summary>
    public class StatusDeviceControlExpression : ControlExpression
    {
    }
}
