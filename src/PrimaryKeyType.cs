// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum PrimaryKeyType
    {
        NONE
    }
}
