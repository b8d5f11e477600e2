using System.Collections;

namespace TallyConsoleApplication.Programmer_Tools
{
    /// <summary>
    /// Hashtables keyed by more than one key.
    /// </summary>
    public static class MultiLevelHashTable
    {
        /// <summary>
        /// A hashtable keyed by two keys: the first key maps to a hashtable keyed by the second.
        /// </summary>
        public class L2Hashtable
        {
            private readonly Hashtable _level1 = new Hashtable();

            /// <summary>
            /// The second-level hashtable of the first key; null when the key is not present.
            /// </summary>
            public object this[object key1]
            {
                get { return _level1[key1]; }
            }

            /// <summary>
            /// Sets the value of the key pair, replacing any earlier one.
            /// </summary>
            public void Add(object key1, object key2, object value)
            {
                Hashtable level2 = (Hashtable)_level1[key1];
                if (level2 == null)
                {
                    level2 = new Hashtable();
                    _level1[key1] = level2;
                }
                level2[key2] = value;
            }

            public object GetLevel1Value(object key1)
            {
                return _level1[key1];
            }

            /// <summary>
            /// The value of the key pair; null when either key is not present.
            /// </summary>
            public object GetLevel2Value(object key1, object key2)
            {
                Hashtable level2 = (Hashtable)_level1[key1];
                return level2 == null ? null : level2[key2];
            }
        }
    }
}
