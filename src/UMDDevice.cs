// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class UMDDevice : TableEntry
    {
    }
}
