// SHELL: to be filled
namespace TallyConsoleApplication
{
    public delegate void dlgInitializeSessionLoad(object sender, System.EventArgs e);
}
