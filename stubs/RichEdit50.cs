// Stands in for Uts.Controls.RichEdit50, a rich text box built on the RichEdit 5.0 control (an
// outside control no package registry serves). Its callers use only the members every rich text
// box has (Text, Rtf, Font, Multiline), so the framework RichTextBox does the job here.
namespace Uts.Controls
{
    public class RichEdit50 : System.Windows.Forms.RichTextBox
    {
    }
}
