/*
 * Static logging front end over System.Diagnostics.Trace. LogError, TraceEvent2 and Write pass
 * their text to one private writer that prefixes a time stamp. The other TraceEvent, Write and
 * WriteLine variants and the single-argument WriteBytes have empty bodies and discard their input.
 * WriteException traces an exception and also appends a fuller report to a dump file next to the
 * executing assembly. It holds a lock so reports from concurrent WriteException calls do not
 * interleave.
 */
using System;
using System.Diagnostics;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Declared abstract and used only through its static members.
    /// </summary>
    public abstract class Trace
    {
        private static object lockObject = new object();

        public static void WriteException(Exception exception, bool doBreakpoint = false)
        {
            if (doBreakpoint) doBreakpoint = false;

            // The lock covers both the trace output and the file append, so one report is complete
            // before the next begins.
            lock (lockObject)
            {
                if (exception != null)
                {
                    System.Diagnostics.Trace.WriteLine("Exception caught in " + exception.Source);
                    System.Diagnostics.Trace.WriteLine("Reason: " + exception.Message);
                    System.Diagnostics.Trace.WriteLine(exception.StackTrace);
                }
                System.IO.StreamWriter writer;
                // The report file is dump.dbg in the directory of the executing assembly. It is
                // opened in append mode, so each call adds a block after earlier ones.
                string filename = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\dump.dbg";
                System.IO.FileInfo fi = new System.IO.FileInfo(filename);
                try
                {
                    writer = new System.IO.StreamWriter(filename, true);
                    writer.WriteLine(@"======================================================>");
                    writer.WriteLine(@"[" + System.DateTime.Now.ToString() + @"]");
                    writer.WriteLine(@"Build: 06-05-2019 (" + 4000 + ")");
                    writer.WriteLine();
                    // For a non-null exception the report lists the inner exception message, the
                    // message, source, target method with its parameters, and the stack trace. A
                    // null exception gets a single marker line instead.
                    if (exception != null)
                    {
                        if (exception.InnerException != null)
                        {
                            writer.WriteLine(@"Inner exception:" + exception.InnerException.Message);
                        }
                        writer.WriteLine(@"Exception reason: " + exception.Message);
                        writer.WriteLine(@"Source: " + exception.Source);
                        if (exception.TargetSite != null)
                        {
                            writer.WriteLine(@"Target: " + exception.TargetSite.Name);
                            writer.WriteLine(@"Target parameters (" + exception.TargetSite.GetParameters().Length + @" parameters found):");
                            foreach (System.Reflection.ParameterInfo pi in exception.TargetSite.GetParameters())
                            {
                                writer.WriteLine(@"     " + pi.ToString());
                            }
                        }
                        if (exception.StackTrace != null)
                        {
                            writer.WriteLine(@"Stack trace:");
                            writer.WriteLine();
                            writer.WriteLine(exception.StackTrace);
                            writer.WriteLine(@"======================================================>");
                            writer.WriteLine();
                        }
                        else
                        {
                            writer.WriteLine(@"Null Stack trace:");
                        }
                        writer.Close();
                    }
                    else
                    {
                        writer.WriteLine(@"Null exception handler");
                        writer.Close();
                    }
                }
                catch (Exception e)
                {
                    // Failures to open or write the file go through LogError to the trace output
                    // instead of propagating to the caller.
                    LogError("Unable to write to the exception dump file.  Reason: " + e.Message + @" caused at " + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// LogError, TraceEvent2 and Write all route to _WriteLine and differ only in name.
        /// </summary>
        public static void LogError(string s)
        {
            _WriteLine(s);
        }

        public static void TraceEvent(string s)
        {
        }
        public static void TraceEvent2(string s)
        {
            _WriteLine(s);
        }
        public static void TraceExecution(string s)
        {
        }
        public static void Write(string s)
        {
            _WriteLine(s);
        }
        public static void Write1(string s)
        {
        }
        public static void WriteLine2(string s)
        {
        }
        public static void Write2(string s)
        {
        }
        public static void WriteLine1(string s)
        {
        }
        private static void _WriteLine(string s)
        {
            try
            {
                // Prefixes the local time to ten-thousandths of a second, giving lines such as
                // "[14:03:07.1234] text". An exception from the trace listeners is caught here and
                // control passes to Utils.Breakpoint rather than back up to the caller.
                System.Diagnostics.Trace.WriteLine(System.DateTime.Now.ToString("[HH:mm:ss.ffff]") + " " + s);
            }
            catch (Exception exception)
            {
                exception.ToString();
                Utils.Breakpoint();
            }
        }
        public static void WriteBytes(byte[] array)
        {
        }

        /// <summary>
        /// Decodes the bytes as ASCII and writes codes below 32 as two-digit hex in angle brackets,
        /// so a carriage return and line feed appear as &lt;0D&gt;&lt;0A&gt;. Unlike _WriteLine,
        /// this method has no exception guard.
        /// </summary>
        public static void WriteBytes(string prefixString, byte[] array)
        {
            string s = prefixString;
            char[] chars = System.Text.Encoding.ASCII.GetChars(array);
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] < 32)
                {
                    s += @"<" + string.Format("{0:X2}", (int)chars[i]) + @">";
                }
                else
                {
                    s += chars[i].ToString();
                }
            }
            System.Diagnostics.Trace.WriteLine(System.DateTime.Now.ToString("[HH:mm:ss.ffff]") + " " + s);
        }
    }
}
