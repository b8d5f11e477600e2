namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// State of one TCP link to a TSI, as reported by Network.GetConnectState(). NONE is the
    /// default before any state has been seen.
    /// </summary>
    public enum ConnectState
    {
        NONE,
        DISCONNECTED,
        CONNECTING,
        CONNECTED,
        LOGGED_IN
    }
}
