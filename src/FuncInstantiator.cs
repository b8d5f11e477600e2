namespace TallyConsoleApplication
{
    /// <summary>
    /// Imported by the main window with "using static"; the main window calls none of its members
    /// at present.
    /// </summary>
    public static class FuncInstantiator
    {
    }
}
