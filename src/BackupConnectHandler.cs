// SHELL: to be filled
namespace TallyConsoleApplication
{
    public delegate void BackupConnectHandler(object sender, System.EventArgs e);
}
