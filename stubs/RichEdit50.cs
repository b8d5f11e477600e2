// SHELL: to be filled
namespace Uts.Controls
{
    public class RichEdit50 : System.Windows.Forms.RichTextBox
    {
    }
}
