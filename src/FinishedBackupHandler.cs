// SHELL: to be filled
namespace TallyConsoleApplication
{
    public delegate void FinishedBackupHandler(object sender, System.EventArgs e);
}
