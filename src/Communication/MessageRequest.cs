// SHELL: to be filled
namespace TallyConsoleApplication.Communication
{
    public class MessageRequest
    {
    }
}
