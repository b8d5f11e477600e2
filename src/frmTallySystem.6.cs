// SHELL: to be filled
namespace TallyConsoleApplication
{
    public partial class frmTallySystem
    {
        public enum MsgGroups
        {
            NONE
        }
    }
}
