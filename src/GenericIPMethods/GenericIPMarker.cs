// SHELL: to be filled
namespace TallyConsoleApplication.GenericIPMethods
{
    public class GenericIPMarker
    {
    }
}
