using System.Windows.Forms;
using System.Collections.Concurrent;

namespace TallyConsoleApplication.Communication
{
    // Custom message format
    public class Message
    {
        /// <summary>
        /// A queued outgoing message: the command, its raw bytes and progress bookkeeping for the
        /// scheduler.
        /// </summary>
        public MessageScheduler.MessageCommand cmd;
        public byte[] buffer = null;
        public MessageScheduler.MessageProgress progress = new MessageScheduler.MessageProgress();

        public bool waitForResponse;    // true if this message is waiting for response from server

        // Legacy support
        public Network connectionSource = null;

        /// <summary>
        /// Progress reporting is off by default so a plain message never drives a progress bar.
        /// </summary>
        public Message()
        {
            // Make sure none of the progress bars interfere
            progress.invokeProgressBar = false;
            progress.msgIndex = 0;
            progress.msgTotal = 0;
        }
    }
}
