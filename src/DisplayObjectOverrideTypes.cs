// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum DisplayObjectOverrideTypes
    {
        NONE
    }
}
