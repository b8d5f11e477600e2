namespace TallyConsoleApplication
{
    /// <summary>
    /// Loads a session file fetched from a unit (frmTallySystem.InitializeSessionLoad): the local
    /// copy of the file and the name of the unit it came from. True when the session was loaded.
    /// </summary>
    public delegate bool dlgInitializeSessionLoad(string sessionFile, string tsiName);
}
