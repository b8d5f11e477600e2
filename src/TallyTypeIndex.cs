namespace TallyConsoleApplication
{
    /// <summary>
    /// The position of a tally type in a tally area: the predefined program and preset types come
    /// first. Converts to and from its int value, so it can be stored as a plain index.
    /// </summary>
    public struct TallyTypeIndex
    {
        #region Predefined indexes

        public static readonly TallyTypeIndex PROGRAM_IDX = new TallyTypeIndex(0);
        public static readonly TallyTypeIndex PRESET_IDX = new TallyTypeIndex(1);

        #endregion

        private readonly int _index;

        public TallyTypeIndex(int index)
        {
            _index = index;
        }

        public static implicit operator int(TallyTypeIndex index)
        {
            return index._index;
        }

        public static implicit operator TallyTypeIndex(int index)
        {
            return new TallyTypeIndex(index);
        }

        public override string ToString()
        {
            return _index.ToString();
        }
    }
}
