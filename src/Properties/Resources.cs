using System.IO;
using System.Reflection;

namespace TallyConsoleApplication.Properties
{
    /// <summary>
    /// The program's resources, embedded from the files beside this one.
    /// </summary>
    internal static class Resources
    {
        private static Stream Open(string name)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("TallyConsoleApplication.Properties." + name);
        }

        private static string Text(string name)
        {
            using (StreamReader reader = new StreamReader(Open(name)))
            {
                return reader.ReadToEnd();
            }
        }

        internal static string SSH_NET_License
        {
            get { return Text("SSH_NET_License.txt"); }
        }

        internal static string REDIS_License
        {
            get { return Text("REDIS_License.txt"); }
        }
    }
}
