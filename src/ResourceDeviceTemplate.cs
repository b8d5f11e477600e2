// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class ResourceDeviceTemplate
    {
        public class ResourceDeviceInfo : DeviceTemplateInfo
        {
        }
    }
}
