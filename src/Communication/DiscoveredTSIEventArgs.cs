// SHELL: to be filled
namespace TallyConsoleApplication.Communication
{
    public class DiscoveredTSIEventArgs : System.EventArgs
    {
    }
}
