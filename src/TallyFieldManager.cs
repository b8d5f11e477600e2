// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class TallyFieldManager
    {
        public enum FIELD_TYPE
        {
            NONE
        }

        public enum FIELD_DATATYPE
        {
            NONE
        }
    }
}
