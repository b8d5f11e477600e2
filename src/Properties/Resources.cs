/*
 * Reads files embedded in the assembly under the TallyConsoleApplication.Properties. name prefix,
 * turning PNG images into Bitmaps and license texts into strings.
 */
using System.Drawing;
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
            // GetManifestResourceStream returns null when no resource has that full name.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("TallyConsoleApplication.Properties." + name);
        }

        private static string Text(string name)
        {
            // Disposing the reader also closes the resource stream it wraps.
            using (StreamReader reader = new StreamReader(Open(name)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// A new Bitmap from an embedded PNG (the stream stays open for the Bitmap's lifetime, as
        /// GDI+ requires).
        /// </summary>
        private static Bitmap Image(string name)
        {
            // Example: Image("arrow_up") opens the resource
            // TallyConsoleApplication.Properties.arrow_up.png.
            return new Bitmap(Open(name + ".png"));
        }

        internal static Bitmap arrow_up
        {
            // Each read builds a new Bitmap on a new stream, so callers get a separate object
            // every time.
            get { return Image("arrow_up"); }
        }

        internal static Bitmap arrow_down
        {
            get { return Image("arrow_down"); }
        }

        internal static Bitmap select_all
        {
            get { return Image("select_all"); }
        }

        internal static Bitmap unselect_all
        {
            get { return Image("unselect_all"); }
        }

        internal static Bitmap warning_icon
        {
            get { return Image("warning_icon"); }
        }

        internal static Bitmap wiz_left_arrow
        {
            get { return Image("wiz_left_arrow"); }
        }

        internal static string SSH_NET_License
        {
            // Each read opens the resource again and returns its whole text.
            get { return Text("SSH_NET_License.txt"); }
        }

        internal static string REDIS_License
        {
            get { return Text("REDIS_License.txt"); }
        }
    }
}
