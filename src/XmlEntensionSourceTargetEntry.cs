/*
 * Holds one target string paired with one value string, both public and unset by default.
 */
using Newtonsoft.Json;

namespace TallyConsoleApplication
{
    public class XmlEntensionSourceTargetEntry
    {
        public string target;
        public string value;
    }
}
