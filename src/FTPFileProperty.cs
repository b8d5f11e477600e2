namespace TallyConsoleApplication
{
    /// <summary>
    /// A file in an FTP folder listing or a backup chunk: name, size in bytes and CRC16 (0 when
    /// unknown).
    /// </summary>
    public class FTPFileProperty
    {
        public string name;
        public int size;
        public int crc;

        public FTPFileProperty(string name, int size, int crc)
        {
            this.name = name;
            this.size = size;
            this.crc = crc;
        }
    }
}
