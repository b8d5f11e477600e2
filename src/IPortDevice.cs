// SHELL: to be filled
namespace TallyConsoleApplication
{
    public interface IPortDevice
    {
    }
}
