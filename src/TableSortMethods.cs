// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum TableSortMethods
    {
        NONE
    }
}
