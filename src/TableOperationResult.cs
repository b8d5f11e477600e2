// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum TableOperationResult
    {
        NONE
    }
}
