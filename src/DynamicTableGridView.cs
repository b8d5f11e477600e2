// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class DynamicTableGridView : System.Windows.Forms.DataGridView
    {
    }
}
