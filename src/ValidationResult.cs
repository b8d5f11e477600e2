using System.Collections;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The per-cell errors found by one validation pass over a table, with the grid and list they
    /// belong to.
    /// </summary>
    public class ValidationResult
    {
        /// <summary>
        /// One error: the exclusion page and displayed position of its column, the internal column
        /// and row index, and the message.
        /// </summary>
        public class ErrorEntry
        {
            public int _exclusionPage;
            public int _errColIdx;
            public int _errRowIdx;
            public int _displayedColIdx;
            public string _reason;
        }

        private List<ErrorEntry> _errors = new List<ErrorEntry>();

        /// <summary>
        /// The list that was validated; null when the grid has passive validation off.
        /// </summary>
        public IList DataSource { get; set; }

        public DynamicTableGridView GridView { get; set; }

        public void AddError(int exclusionPage, int columnIndex, int rowIndex, int displayedColumnIndex, string reason)
        {
            ErrorEntry e = new ErrorEntry();
            e._exclusionPage = exclusionPage;
            e._errColIdx = columnIndex;
            e._errRowIdx = rowIndex;
            e._displayedColIdx = displayedColumnIndex;
            e._reason = reason;
            _errors.Add(e);
        }

        public List<ErrorEntry> GetErrorList()
        {
            return _errors;
        }
    }
}
