using System;
using StackExchange.Redis;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Opens a connection to a unit's Redis server on Config.RedisServerPort.
    /// </summary>
    public class RedisConnect
    {
        public RedisConnect()
        {
        }

        /// <summary>
        /// Returns the connection, or null when the server cannot be reached within timeout ms.
        /// </summary>
        public ConnectionMultiplexer Connect(string ip, string password, int timeout)
        {
            ConfigurationOptions options = new ConfigurationOptions
            {
                ConnectTimeout = timeout,
                SyncTimeout = timeout,
                AbortOnConnectFail = true,
                ConnectRetry = 1
            };
            options.EndPoints.Add(ip, Config.RedisServerPort);
            if (!string.IsNullOrEmpty(password))
                options.Password = password;
            try
            {
                ConnectionMultiplexer m = ConnectionMultiplexer.Connect(options);
                if (m.IsConnected)
                    return m;
                m.Dispose();
            }
            catch (Exception ex)
            {
                Utils.WriteErrorLog("Redis " + ip + " connect error " + ex.Message, Utils.__FUNCTION__(), Utils.__LINE__());
            }
            return null;
        }
    }
}
