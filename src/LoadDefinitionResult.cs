namespace TallyConsoleApplication
{
    /// <summary>
    /// Outcome of loading a definition file (device libraries, functions, wizards).
    /// </summary>
    public enum LoadDefinitionResult
    {
        SUCCESS,
        FILE_MISSING,
        PARSE_ERROR
    }
}
