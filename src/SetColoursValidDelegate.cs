namespace TallyConsoleApplication
{
    /// <summary>
    /// Colours a port configuration panel field as valid or invalid; used to marshal the call
    /// onto the UI thread.
    /// </summary>
    public delegate void SetColoursValidDelegate(bool valid);
}
