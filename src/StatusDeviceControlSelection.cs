namespace TallyConsoleApplication
{
    /// <summary>
    /// Text selection sent with a display unit control: the anchor and the edit (caret)
    /// positions.
    /// </summary>
    public class StatusDeviceControlSelection
    {
        public int AnchorPosition { get; set; }
        public int EditPosition { get; set; }
    }
}
