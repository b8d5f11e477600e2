using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Shared helpers: logging, debug output, string and path utilities.
    /// Error entries go to Config.ErrorLogFilePath and to the trace output. Debug output channel N
    /// (WriteDebugOutputNN) goes to Config.DebugLogFilePath and the trace output when bit N of
    /// ErrorLogVerbosity is set (the default 160 enables channels 5 and 7).
    /// </summary>
    public static class Utils
    {
        #region Types
        /// <summary>
        /// Where an error entry goes: FILE writes the log file and trace, FSTACK adds the current
        /// stack trace, ALL also shows a message box when Config.ErrorLogMessageBoxEnabled is set.
        /// </summary>
        public enum ErrorLogMode
        {
            NONE,
            FILE,
            FSTACK,
            ALL
        }

        /// <summary>
        /// Detail levels of the protocol debug output (channel 5).
        /// </summary>
        public enum ProtocLogLevel
        {
            NONE = 0,
            LOW = 1,
            MEDIUM = 2,
            HIGH = 3
        }

        /// <summary>
        /// An object to lock on that remembers how long ago it was last taken.
        /// </summary>
        public class StopWatchLockClass
        {
            public readonly Stopwatch Watch = Stopwatch.StartNew();
        }
        #endregion

        #region Fields
        /// <summary>
        /// Bit map of the enabled debug output channels. A field, because Config loads it by ref.
        /// </summary>
        public static int ErrorLogVerbosity = 160;

        private static readonly object logLock = new object();
        #endregion

        #region Caller information
        public static string __FUNCTION__([CallerMemberName] string name = "")
        {
            return name;
        }

        public static string __LINE__([CallerLineNumber] int line = 0)
        {
            return line.ToString();
        }

        public static string __FILE__([CallerFilePath] string file = "")
        {
            return file;
        }
        #endregion

        #region Log files
        private static void Append(string path, string entry)
        {
            Trace.Write(entry);
            if (string.IsNullOrEmpty(path))
                return;
            lock (logLock)
            {
                try
                {
                    File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + entry + Environment.NewLine);
                }
                catch (Exception)
                {
                    // A log file that cannot be written leaves the trace output as the only record.
                }
            }
        }

        private static void WriteDebug(int channel, string message)
        {
            if ((ErrorLogVerbosity & (1 << channel)) == 0)
                return;
            Append(Config.DebugLogFilePath, string.Format("D{0:d2} {1}", channel, message));
        }

        public static void WriteDebugOutput01(string message) { WriteDebug(1, message); }
        public static void WriteDebugOutput02(string message) { WriteDebug(2, message); }
        public static void WriteDebugOutput03(string message) { WriteDebug(3, message); }
        public static void WriteDebugOutput06(string message) { WriteDebug(6, message); }

        /// <summary>
        /// Protocol output. A new entry starts a line; other parts are written indented under it.
        /// </summary>
        public static void WriteDebugOutput05(int level, bool newEntry, string message, bool enabled = true)
        {
            if (enabled)
                WriteDebug(5, string.Format("L{0} {1}{2}", level, newEntry ? "" : "    ", message));
        }

        public static void WriteDebugOutput07(string message, bool enabled = true)
        {
            if (enabled)
                WriteDebug(7, message);
        }

        public static void WriteDebugOutput08(string message, bool enabled = true)
        {
            if (enabled)
                WriteDebug(8, message);
        }

        /// <summary>
        /// Temp folder and Redis listener output; with toFile clear it goes to the trace only.
        /// </summary>
        public static void WriteDebugOutput12(string message, int level, bool toTrace = true, bool toFile = false)
        {
            if ((ErrorLogVerbosity & (1 << 12)) == 0)
                return;
            string entry = string.Format("D12 L{0} {1}", level, message);
            if (toFile)
                Append(Config.DebugLogFilePath, entry);
            else if (toTrace)
                Trace.Write(entry);
        }

        public static void WriteDebugOutput15(string message, int level)
        {
            WriteDebug(15, string.Format("L{0} {1}", level, message));
        }

        /// <summary>
        /// Logs a byte buffer, control characters shown as hex, on the protocol channel.
        /// </summary>
        public static void WriteBytes1(int level, string prefix, byte[] data, string function, string line, bool enabled = true)
        {
            if (!enabled || (ErrorLogVerbosity & (1 << 5)) == 0)
                return;
            string text = data == null ? "<null>" : string.Concat(data.Select(b => b < 32 || b > 126 ? string.Format("<{0:X2}>", b) : ((char)b).ToString()));
            WriteDebug(5, string.Format("L{0} {1} {2} {3}{4}", level, function, line, prefix, text));
        }

        /// <summary>
        /// Writes an error entry; with mode ALL or showMessage set it is also shown in a message
        /// box when Config.ErrorLogMessageBoxEnabled is set.
        /// </summary>
        public static void WriteErrorLog(string message, string function, string line, ErrorLogMode mode = ErrorLogMode.FILE, bool showMessage = false)
        {
            if (mode == ErrorLogMode.NONE)
                return;
            string entry = string.Format("{0} {1}: {2}", function, line, message);
            if (mode == ErrorLogMode.FSTACK)
                entry += Environment.NewLine + Environment.StackTrace;
            Append(Config.ErrorLogFilePath, entry);
            if ((mode == ErrorLogMode.ALL || showMessage) && Config.ErrorLogMessageBoxEnabled)
                MessageBox.Show(message, "Error log", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void WriteErrorLog1(string message, string function, string line, ErrorLogMode mode = ErrorLogMode.FILE)
        {
            WriteErrorLog(message, function, line, mode);
        }

        public static void WriteErrorLog3(string message)
        {
            WriteErrorLog(message, "", "");
        }

        public static void WriteErrorLog4(string message, string function, string line, ErrorLogMode mode = ErrorLogMode.FILE)
        {
            WriteErrorLog(message, function, line, mode);
        }

        public static void WriteErrorLog7(string message, string function, string line)
        {
            WriteErrorLog(message, function, line);
        }

        public static void WriteErrorLog8(string message, string function, string line)
        {
            WriteErrorLog(message, function, line);
        }

        /// <summary>
        /// Logs the error and, when Config.ErrorLogMessageBoxEnabled is set, shows it to the user.
        /// </summary>
        public static void WriteErrorLogMessage(string message, string function, string line)
        {
            WriteErrorLog(message, function, line, ErrorLogMode.ALL);
        }

        public static void WriteStackTrace()
        {
            Append(Config.ErrorLogFilePath, Environment.StackTrace);
        }

        /// <summary>
        /// Records an SSH access (the calling entry point) on the SSH debug channel.
        /// </summary>
        public static void LogSSHIntrusion(string where)
        {
            WriteDebugOutput03("SSH access " + where);
        }
        #endregion

        #region Debugging
        /// <summary>
        /// Breaks into an attached debugger; does nothing when none is attached.
        /// </summary>
        public static void Breakpoint()
        {
            if (Debugger.IsAttached)
                Debugger.Break();
        }
        #endregion

        #region Strings
        public static bool StringIsPopulated(string s)
        {
            return !string.IsNullOrEmpty(s);
        }

        public static bool StringNotEqual(string a, string b)
        {
            return !string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the entry of list equal to s (ignoring case), or null.
        /// </summary>
        public static string FindString(string[] list, string s)
        {
            if (list == null || s == null)
                return null;
            return list.FirstOrDefault(x => x != null && string.Equals(x, s, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Puts a name holding white space in double quotes; other names are returned unchanged.
        /// </summary>
        public static string GetQuotedName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.StartsWith("\"") || !name.Any(char.IsWhiteSpace))
                return name;
            return "\"" + name + "\"";
        }

        public static bool IsNumeric(string s)
        {
            long value;
            return s != null && long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public static string RemoveLeadingZeros(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            string trimmed = s.TrimStart('0');
            return trimmed.Length == 0 ? "0" : trimmed;
        }

        /// <summary>
        /// Splits s at the delimiter and trims each part; an empty string gives no parts.
        /// </summary>
        public static string[] SplitStringByDelimiter(string s, char delimiter)
        {
            if (string.IsNullOrEmpty(s))
                return new string[0];
            return s.Split(delimiter).Select(t => t.Trim()).ToArray();
        }
        #endregion

        #region Paths
        public static string ConcatenatePathAndFile(string path, string file)
        {
            return Path.GetFullPath(Path.Combine(path ?? "", file ?? ""));
        }

        /// <summary>
        /// Appends a sub folder to a folder, with no trailing separator.
        /// </summary>
        public static string ExtendPath(string basePath, string sub)
        {
            return Path.Combine(basePath ?? "", sub ?? "");
        }

        public static string GetDirectoryWithTrailingBackslash(string path)
        {
            if (string.IsNullOrEmpty(path))
                return "";
            return Path.GetDirectoryName(path) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// True when both name the same folder or file, whatever the trailing separator or case.
        /// </summary>
        public static bool PathsAreEqual(string a, string b)
        {
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
                return string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b);
            try
            {
                char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
                return string.Equals(Path.GetFullPath(a).TrimEnd(separators), Path.GetFullPath(b).TrimEnd(separators), StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks that a file exists (and has the given extension when one is given); logs and
        /// returns false otherwise.
        /// </summary>
        public static bool ValidateFile(FileInfo file, string extension, string function, string line)
        {
            if (file == null || !file.Exists)
            {
                WriteErrorLog("File not found: " + (file == null ? "<null>" : file.FullName), function, line);
                return false;
            }
            if (!string.IsNullOrEmpty(extension) && StringNotEqual(file.Extension, extension))
            {
                WriteErrorLog("Unexpected file type: " + file.FullName, function, line);
                return false;
            }
            return true;
        }
        #endregion

        #region Dynamic column names
        /// <summary>
        /// Builds a dynamic column name: prefix, column index, '_', instance ID, '_', display name.
        /// For example ("IOSpec", 2, 0, "SW1[V]") gives "IOSpec2_0_SW1[V]".
        /// </summary>
        public static string MakeDynamicColumnName(string prefix, int colIndex, int instanceID, string name)
        {
            return prefix + colIndex.ToString() + "_" + instanceID.ToString() + "_" + name;
        }

        /// <summary>
        /// Splits a name made by MakeDynamicColumnName; false when it does not have that form.
        /// </summary>
        public static bool ReadDynamicColumnName(string columnName, string prefix, ref int colIndex, ref int instanceID, ref string displayName)
        {
            if (columnName == null || prefix == null || !columnName.StartsWith(prefix))
                return false;
            string[] parts = columnName.Substring(prefix.Length).Split(new[] { '_' }, 3);
            int index, instance;
            if (parts.Length != 3 || !int.TryParse(parts[0], out index) || !int.TryParse(parts[1], out instance))
                return false;
            colIndex = index;
            instanceID = instance;
            displayName = parts[2];
            return true;
        }

        /// <summary>
        /// Splits a switcher/router spec "Device[Level]::Name" (level and name optional; a level
        /// may also follow the name) into its parts. False when there is no device name.
        /// </summary>
        public static bool ReadSwitcherRouterName(string spec, ref string device, ref string level, ref string name)
        {
            if (string.IsNullOrEmpty(spec))
                return false;
            int sep = spec.IndexOf("::", StringComparison.Ordinal);
            string devicePart = sep < 0 ? spec : spec.Substring(0, sep);
            string namePart = sep < 0 ? "" : spec.Substring(sep + 2);
            string lvl = "";
            int open = devicePart.IndexOf('[');
            if (open >= 0 && devicePart.EndsWith("]"))
            {
                lvl = devicePart.Substring(open + 1, devicePart.Length - open - 2);
                devicePart = devicePart.Substring(0, open);
            }
            open = namePart.LastIndexOf('[');
            if (lvl.Length == 0 && open > 0 && namePart.EndsWith("]"))
            {
                lvl = namePart.Substring(open + 1, namePart.Length - open - 2);
                namePart = namePart.Substring(0, open);
            }
            device = devicePart;
            level = lvl;
            name = namePart;
            return devicePart.Length > 0;
        }
        #endregion

        #region Drawing
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        private const int WM_SETREDRAW = 0x000B;

        /// <summary>
        /// Stops a control repainting while it is changed (WM_SETREDRAW on Windows, layout
        /// suspension elsewhere).
        /// </summary>
        public static void SuspendDrawing(Control control)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                SendMessage(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            else
                control.SuspendLayout();
        }

        public static void ResumeDrawing(Control control)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                SendMessage(control.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            else
                control.ResumeLayout(true);
            control.Refresh();
        }
        #endregion
    }
}
