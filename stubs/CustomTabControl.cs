// Stands in for CSharpCustomTabControl.CustomTabControl, an owner-drawn tab control with close
// icons on its tabs (an outside control no package registry serves). The custom interface dialog
// draws and handles the close icons itself through the inherited members (TabPages, GetTabRect,
// ImageList, the mouse events), so a plain TabControl does the job here.
namespace CSharpCustomTabControl
{
    public class CustomTabControl : System.Windows.Forms.TabControl
    {
    }
}
