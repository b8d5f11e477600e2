/*
 * Checks that Trace.WriteException writes an exception's message and the method it was thrown from
 * into dump.dbg, in the directory of the program's assembly.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    public class TraceTests
    {
        [Fact]
        public void WritesAnExceptionToTheDumpFileNextToTheProgram()
        {
            // The dump path is built from the assembly that defines Trace, not from the test's own
            // directory.
            string dump = Path.Combine(Path.GetDirectoryName(typeof(TallyConsoleApplication.Trace).Assembly.Location), "dump.dbg");
            // A fresh GUID makes the message unique, so a match cannot come from text an earlier
            // run left in the file.
            string reason = "dump test " + Guid.NewGuid();
            try
            {
                // Throwing inside this test method makes it the exception's target method, which
                // the second assertion looks for.
                throw new InvalidOperationException(reason);
            }
            catch (Exception e)
            {
                TallyConsoleApplication.Trace.WriteException(e);
            }

            string text = File.ReadAllText(dump);
            Assert.Contains("Exception reason: " + reason, text);
            Assert.Contains("Target: WritesAnExceptionToTheDumpFileNextToTheProgram", text);
        }
    }
}
