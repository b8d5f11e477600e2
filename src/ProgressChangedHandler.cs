/*
 * Declares the callback type for reporting progress with the program's own event arguments.
 */
namespace TallyConsoleApplication
{
    public delegate void ProgressChangedHandler(object sender, TallyConsoleApplication.ProgressChangedEventArgs e);
}
