using System.IO;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Copies a folder with all its files and sub folders.
    /// </summary>
    public static class CopyDirectory
    {
        /// <summary>
        /// Copies srcDir into dstDir (created if missing), overwriting files of the same name.
        /// </summary>
        public static void Copy(string srcDir, string dstDir)
        {
            Directory.CreateDirectory(dstDir);
            foreach (string file in Directory.GetFiles(srcDir))
            {
                File.Copy(file, Path.Combine(dstDir, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(srcDir))
            {
                Copy(dir, Path.Combine(dstDir, Path.GetFileName(dir)));
            }
        }
    }
}
