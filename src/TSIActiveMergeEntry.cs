using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The active state a TSI is given once all sessions are loaded, from the command line
    /// (set_tsi_active) or from a session's active_after_merge metadata.
    /// </summary>
    public class TSIActiveMergeEntry
    {
        public enum TSIActiveStates
        {
            SET_ACTIVE,
            SET_INACTIVE
        }

        private string _tsiName;
        private string _activeSetting;

        public TSIActiveMergeEntry(string tsiName, TSIActiveStates state)
        {
            _tsiName = tsiName;
            _activeSetting = state.ToString();
        }

        public string TSIName
        {
            get { return _tsiName; }
        }

        /// <summary>
        /// The state as it is stored in a session file ("SET_ACTIVE" or "SET_INACTIVE").
        /// </summary>
        public string ActiveSetting
        {
            get { return _activeSetting; }
        }

        /// <summary>
        /// Turns a stored setting back into a state; anything but SET_ACTIVE counts as inactive.
        /// </summary>
        public static TSIActiveStates GetActiveSetting(string setting)
        {
            if (string.Equals(setting, TSIActiveStates.SET_ACTIVE.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return TSIActiveStates.SET_ACTIVE;
            }
            return TSIActiveStates.SET_INACTIVE;
        }
    }
}
