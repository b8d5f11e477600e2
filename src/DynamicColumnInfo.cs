namespace TallyConsoleApplication
{
    /// <summary>
    /// A column added to a DynamicTableGridView at run time: its column name (made by
    /// Utils.MakeDynamicColumnName) and the switcher/router it holds inputs of, "Device[Level]".
    /// </summary>
    public class DynamicColumnInfo
    {
        public string Name;
        public string Target;

        public DynamicColumnInfo(string name, string target)
        {
            Name = name;
            Target = target;
        }
    }
}
