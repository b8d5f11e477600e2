// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum ResourceItemType
    {
        NONE
    }
}
