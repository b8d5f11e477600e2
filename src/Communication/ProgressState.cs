// SHELL: to be filled
namespace TallyConsoleApplication.Communication
{
    public enum ProgressState
    {
        NONE
    }
}
