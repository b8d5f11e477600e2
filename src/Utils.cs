using System.Diagnostics;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Shared helpers: logging, debug output, string and path utilities.
    /// </summary>
    public static class Utils
    {
        public enum ErrorLogMode
        {
            NONE
        }

        public class StopWatchLockClass
        {
        }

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
    }
}
