// SHELL: to be filled
namespace TallyConsoleApplication.Communication
{
    public delegate void MessageSendHandler(object sender, System.EventArgs e);
}
