// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum TallyTypeIndex
    {
        NONE
    }
}
