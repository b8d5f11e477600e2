namespace TallyConsoleApplication
{
    /// <summary>
    /// A monitor wall: display tiles (UMD strips, 4:3 and 16:9 monitors) placed on a grid, each
    /// showing the live text of the UMD it references.
    /// </summary>
    public class MonitorWall : LayoutTable
    {
    }
}
