namespace TallyConsoleApplication
{
    /// <summary>
    /// One crosspoint level of a router. A rename node carries the level's old name so the
    /// level's resource device keeps its items under the new name.
    /// </summary>
    public class LevelNode
    {
        public LevelNode()
        {
        }

        public LevelNode(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string OldName { get; set; }

        public bool IsRename { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
