// SHELL: to be filled
namespace Glass
{
    public class GlassButton : System.Windows.Forms.Button
    {
    }
}
