using System.Xml;

namespace TallyConsoleApplication.XMLMethods
{
    /// <summary>
    /// Reads and writes the simple text elements that make up most of a session file.
    /// </summary>
    public static class XmlElementIO
    {
        /// <summary>
        /// Writes &lt;name&gt;value&lt;/name&gt;; a null or empty value gives the empty element
        /// &lt;name /&gt;, which every section reader accepts.
        /// </summary>
        public static void WriteElement(XmlWriter writer, string name, string value)
        {
            writer.WriteStartElement(name);
            if (!string.IsNullOrEmpty(value))
            {
                writer.WriteString(value);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the text of the element the reader is on, empty or not, and leaves the reader on
        /// the node after it.
        /// </summary>
        public static string ReadElementText(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return "";
            }
            reader.ReadStartElement();
            string text = reader.ReadString();
            reader.ReadEndElement();
            return text;
        }
    }
}
