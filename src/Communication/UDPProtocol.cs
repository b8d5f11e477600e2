// SHELL: to be filled
namespace TallyConsoleApplication.Communication
{
    public class UDPProtocol
    {
        public enum ConfigStatus
        {
            UNKNOWN
        }

        public enum FileControlActionValidateStatus
        {
            UNKNOWN
        }
    }
}
