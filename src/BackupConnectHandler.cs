/*
 * Declares the handler signature for events that carry BackupConnectEventArgs.
 */
namespace TallyConsoleApplication
{
    public delegate void BackupConnectHandler(object sender, BackupConnectEventArgs e);
}
