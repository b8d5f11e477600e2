namespace TallyConsoleApplication
{
    /// <summary>
    /// A session file waiting to be merged, with the read-only flag and merge type to use.
    /// </summary>
    public class MergeSessionInfo
    {
        private string _fileName;
        private bool _readOnly;
        private MergeType _mergeType;

        public MergeSessionInfo(string fileName, bool readOnly, MergeType mergeType)
        {
            _fileName = fileName;
            _readOnly = readOnly;
            _mergeType = mergeType;
        }

        public string FileName
        {
            get { return _fileName; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        public MergeType MergeType
        {
            get { return _mergeType; }
        }
    }
}
