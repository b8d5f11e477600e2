// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum TallySize
    {
        NONE
    }
}
