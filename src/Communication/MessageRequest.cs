namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// One request in the MessageScheduler queue: the command, the object it is about, any extra
    /// parameters in the order the dispatch loop reads them, and the progress data handed on to
    /// MessageSend with the encoded bytes.
    /// </summary>
    public class MessageRequest
    {
        public MessageScheduler.MessageCommand cmd;
        public bool waitForResponse;
        public MessageScheduler.MessageProgress msgProgress;
        public object msgData;
        public object[] msgParameters;
    }
}
