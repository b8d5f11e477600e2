// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class frmTsiRemoteFiles : System.Windows.Forms.Form
    {
    }
}
