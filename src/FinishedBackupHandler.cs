/*
 * Signature for handlers of a finished backup, taking the sender and FinishedBackupEventArgs.
 */
namespace TallyConsoleApplication
{
    public delegate void FinishedBackupHandler(object sender, FinishedBackupEventArgs e);
}
