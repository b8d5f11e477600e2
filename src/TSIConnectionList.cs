using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The TSI units the console has asked to connect to (frmTallySystem.currentTSIConnections).
    /// Adding a unit twice keeps one entry. Reached from network and pool threads as well as the
    /// UI thread, so every access takes the list's lock.
    /// </summary>
    public class TSIConnectionList
    {
        private readonly List<TSISystem> _connections = new List<TSISystem>();
        private readonly object _lock = new object();

        public void AddConnection(TSISystem tsi)
        {
            if (tsi == null)
            {
                return;
            }
            lock (_lock)
            {
                if (!_connections.Contains(tsi))
                {
                    _connections.Add(tsi);
                }
            }
        }

        public void RemoveConnection(TSISystem tsi)
        {
            lock (_lock)
            {
                _connections.Remove(tsi);
            }
        }

        public bool Contains(TSISystem tsi)
        {
            lock (_lock)
            {
                return _connections.Contains(tsi);
            }
        }

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _connections.Count;
                }
            }
        }

        /// <summary>
        /// A copy, so callers may connect or disconnect units while walking it.
        /// </summary>
        public List<TSISystem> ToList()
        {
            lock (_lock)
            {
                return new List<TSISystem>(_connections);
            }
        }
    }
}
