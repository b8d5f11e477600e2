namespace TallyConsoleApplication
{
    /// <summary>
    /// One session option: a key and its value, read from the session's library metadata and
    /// looked up by Session.GetOptionValue / Session.ExistsOptionName.
    /// </summary>
    public class OptionParameterEntry
    {
        public string _key;
        public string _value;

        public OptionParameterEntry(string key, string value)
        {
            _key = key;
            _value = value;
        }
    }
}
