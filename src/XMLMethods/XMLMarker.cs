// SHELL: to be filled
namespace TallyConsoleApplication.XMLMethods
{
    public class XMLMarker
    {
    }
}
