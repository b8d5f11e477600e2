// SHELL: to be filled
namespace TallyConsoleApplication.Programmer_Tools
{
    public class ProgrammerToolsMarker
    {
    }
}
