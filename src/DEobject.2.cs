// SHELL: to be filled
namespace TallyConsoleApplication
{
    public partial class DEobject
    {
        public virtual object GetObject(string parameterName) { return null; }
    }
}
