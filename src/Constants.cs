// SHELL: to be filled
namespace TallyConsoleApplication
{
    public static class Constants
    {
        public enum ErrorState
        {
            Neutral
        }
    }
}
