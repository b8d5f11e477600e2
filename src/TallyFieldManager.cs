namespace TallyConsoleApplication
{
    /// <summary>
    /// Field kinds of table entries. The main window only aliases the two enums (FIELD_TYPE,
    /// FIELD_DATATYPE) and uses no value of them at present.
    /// </summary>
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
