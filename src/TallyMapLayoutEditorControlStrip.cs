// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class TallyMapLayoutEditorControlStrip : System.Windows.Forms.ToolStrip
    {
    }
}
