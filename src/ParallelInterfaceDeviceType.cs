// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum ParallelInterfaceDeviceType
    {
        NONE
    }
}
