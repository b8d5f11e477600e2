using System.Diagnostics;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Shared helpers: logging, debug output, string and path utilities.
    /// </summary>
    public static class Utils
    {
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
