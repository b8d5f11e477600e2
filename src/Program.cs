using System;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The program's entry point: opens the main window.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmTallySystem());
        }
    }
}
