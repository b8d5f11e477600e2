using System.Threading;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// What TSISystem.WaitForDisconnect hands to its pool thread: the two links to watch and the
    /// handle that thread sets once both are closed. WaitHandle.WaitAll waits on every handle in
    /// waitHandles, so it holds exactly the one handle the watcher sets.
    /// </summary>
    public class TSIDisconnectTask
    {
        public Network TSISocket;
        public Network TSCSocket;
        public WaitHandle[] waitHandles;

        public TSIDisconnectTask(Network tsi, Network tsc)
        {
            TSISocket = tsi;
            TSCSocket = tsc;
            waitHandles = new WaitHandle[] { new AutoResetEvent(false) };
        }
    }
}
