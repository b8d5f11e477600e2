using System.Collections;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The function helper below the main window's editors: lists the functions and arguments an
    /// expression may use, as loaded from Functions.def.
    /// </summary>
    public class FunctionAssist : ListBox
    {
        /// <summary>
        /// Replaces the listed functions; each entry is shown by its text.
        /// </summary>
        public void SetFuncList(IEnumerable functions)
        {
            BeginUpdate();
            Items.Clear();
            if (functions != null)
            {
                foreach (object function in functions)
                {
                    if (function != null)
                    {
                        Items.Add(function);
                    }
                }
            }
            EndUpdate();
        }
    }
}
