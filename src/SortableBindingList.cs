// SHELL: to be filled
namespace TallyConsoleApplication
{
    public class SortableBindingList<T> : System.ComponentModel.BindingList<T>
    {
    }
}
