// SHELL: to be filled
namespace TSIBackupManagerLib
{
    public class TSIBackupManagerLibMarker
    {
    }
}
