// SHELL: to be filled
namespace TallyConsoleApplication
{
    public delegate void ProgressChangedHandler(object sender, System.EventArgs e);
}
