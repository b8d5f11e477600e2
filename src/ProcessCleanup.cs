using System;
using System.Diagnostics;
using System.IO;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Clears the temp slots (TC2Temp\TempN) left behind by instances of the program that ended
    /// without closing their slot: transfer files and the PID file are deleted, so the slot is
    /// free again. Nothing is deleted when Config.NoTempFileDeleteOnExit is set.
    /// </summary>
    public static class ProcessCleanup
    {
        public static void Cleanup()
        {
            if (Config.NoTempFileDeleteOnExit || string.IsNullOrEmpty(Config.BaseLocalTempFolder))
                return;
            string root = Config.TempSlotsFolder;
            if (!Directory.Exists(root))
                return;
            foreach (string slot in Directory.GetDirectories(root, "Temp*"))
            {
                string pidFile = Path.Combine(slot, Config.ProcessIDFileName);
                if (!File.Exists(pidFile) || OwnerIsRunning(pidFile))
                    continue;
                try
                {
                    frmTSIOpen.ClearTempFiles(slot + Path.DirectorySeparatorChar);
                    File.Delete(pidFile);
                }
                catch (Exception ex)
                {
                    Utils.WriteErrorLog("Temp slot " + slot + " not cleared: " + ex.Message, Utils.__FUNCTION__(), Utils.__LINE__());
                }
            }
        }

        /// <summary>
        /// True when the PID in the file belongs to a running instance of this program.
        /// </summary>
        private static bool OwnerIsRunning(string pidFile)
        {
            int pid;
            if (!int.TryParse(File.ReadAllText(pidFile).Trim(), out pid))
                return false;
            try
            {
                return Process.GetProcessById(pid).ProcessName == Config.ProcessName;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
