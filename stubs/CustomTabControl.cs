// SHELL: to be filled
namespace CSharpCustomTabControl
{
    public class CustomTabControl : System.Windows.Forms.TabControl
    {
    }
}
