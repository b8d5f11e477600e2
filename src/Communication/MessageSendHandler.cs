namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// Handler of the MessageSend events (upload finished, upload failed, message queued).
    /// </summary>
    public delegate void MessageSendHandler(object sender, MessageSendEventArgs e);
}
