using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The crosspoint level names of a router, kept as a comma-separated list such as
    /// "Video,Audio1". Each name appears once.
    /// </summary>
    public class CrossPointLevels
    {
        private List<string> _levels = new List<string>();
        private List<LevelNode> _uniqueLevelList = new List<LevelNode>();

        public CrossPointLevels()
        {
        }

        /// <summary>
        /// Sets the levels from a comma-separated list; blanks and repeats are dropped.
        /// </summary>
        public string Levels
        {
            set
            {
                _levels = new List<string>();
                if (!string.IsNullOrEmpty(value))
                {
                    foreach (string part in value.Split(','))
                    {
                        string level = part.Trim();
                        if (level.Length > 0 && !_levels.Contains(level))
                        {
                            _levels.Add(level);
                        }
                    }
                }
            }
        }

        public List<string> GetLevels()
        {
            return new List<string>(_levels);
        }

        /// <summary>
        /// Builds one plain (not renamed) level node per level.
        /// </summary>
        public void InitUniqueLevelList()
        {
            _uniqueLevelList = new List<LevelNode>();
            foreach (string level in _levels)
            {
                _uniqueLevelList.Add(new LevelNode(level));
            }
        }

        /// <summary>
        /// The level nodes; setting them makes their names the levels.
        /// </summary>
        public List<LevelNode> UniqueLevelList
        {
            get { return _uniqueLevelList; }
            set
            {
                _uniqueLevelList = value ?? new List<LevelNode>();
                List<string> names = new List<string>();
                foreach (LevelNode n in _uniqueLevelList)
                {
                    names.Add(n.Name);
                }
                Levels = String.Join(",", names.ToArray());
            }
        }

        public override string ToString()
        {
            return String.Join(",", _levels.ToArray());
        }
    }
}
