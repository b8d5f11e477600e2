// SHELL: to be filled
namespace TallyConsoleApplication
{
    public static class FuncInstantiator
    {
    }
}
