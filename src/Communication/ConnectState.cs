// SHELL: to be filled
namespace TallyConsoleApplication.Communication
{
    public enum ConnectState
    {
        NONE
    }
}
