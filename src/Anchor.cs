// SHELL: to be filled
namespace TallyConsoleApplication
{
    public enum Anchor
    {
        NONE
    }
}
