// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class FilterBindingList<T> : System.ComponentModel.BindingList<T>
    {
    }
}
