// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum ReadStatus
    {
        NONE
    }
}
