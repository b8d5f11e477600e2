// SHELL: to be filled
namespace TallyConsoleApplication
{
    public delegate void FailedBackupHandler(object sender, System.EventArgs e);
}
