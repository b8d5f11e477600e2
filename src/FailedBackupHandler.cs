/*
 * Signature for handlers of a failed backup, taking the sender and FailedBackupEventArgs.
 */
namespace TallyConsoleApplication
{
    public delegate void FailedBackupHandler(object sender, FailedBackupEventArgs e);
}
