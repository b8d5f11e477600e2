using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Lookup tables of the TSC protocol, and the hidden control (frmTallySystem.tscTables) whose
    /// window handle is created at start-up so that work arriving on network threads can be
    /// marshalled to the UI thread through it.
    /// </summary>
    public class TSCTables : Control
    {
        /// <summary>
        /// Interface number n (1..16) is sent as InterfaceIDList[n - 1], the characters 0x30 to
        /// 0x3F.
        /// </summary>
        public static readonly string InterfaceIDList = "0123456789:;<=>?";

        /// <summary>
        /// Port index sent for a zero-based COM port number (COM1 is index 0), one hex digit each.
        /// Index 12 (0x0C) is the TCP/IP port.
        /// </summary>
        public static readonly int[] PortIndexList = { 0x0, 0x1, 0x2, 0x3, 0x4, 0x5, 0x6, 0x7, 0x8, 0x9, 0xA, 0xB, 0xC, 0xD, 0xE, 0xF };

        private frmTallySystem _mainForm;

        public frmTallySystem MainForm
        {
            get { return _mainForm; }
        }

        public void SetMainForm(frmTallySystem mainForm)
        {
            _mainForm = mainForm;
        }
    }
}
