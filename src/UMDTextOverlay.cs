// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class UMDTextOverlay : ObjectOverlay
    {
        public override void Paint(System.Drawing.Graphics g) { }
    }
}
