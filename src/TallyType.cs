// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class TallyType : TableEntry
    {
    }
}
