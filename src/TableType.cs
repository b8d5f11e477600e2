// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum TableType
    {
        NONE
    }
}
