// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class RCPLayoutControl : System.Windows.Forms.UserControl
    {
    }
}
