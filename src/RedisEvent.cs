using StackExchange.Redis;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The subscription a Redis listener thread holds.
    /// </summary>
    public class RedisEvent
    {
        public RedisEvent()
        {
        }

        public ISubscriber Subscription { get; set; }
    }
}
