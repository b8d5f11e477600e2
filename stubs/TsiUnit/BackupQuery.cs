// The TSI unit stand-in's side of the backup query (see the console's UDPProtocol): it answers
// "ZBKQ" ETX on 127.0.0.1, over TCP and UDP on the query port (10021 or --query), with the free
// and total space of the disk holding the unit's backup folder (at most 1 GiB, a unit's flash
// disk, so that the console's int sums of free space and backup sizes hold) and the validation of
// each session backup there (a manifest <name>.txt whose chunks have the sizes and CRC16s it
// lists and whose own CRC matches: VALID, else INVALID; no manifest: NOT_FOUND).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TsiUnit
{
    internal static class BackupQuery
    {
        private const byte ETX = 0x03;
        private const string QUERY = "ZBKQ";
        private const long MaxDisk = 1L << 30;

        /// <summary>
        /// Answers the query on port over TCP and UDP; folder is the unit's backup folder (the
        /// FTP server's TSIBCKUP), or null for none.
        /// </summary>
        public static void Start(int port, string folder)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            Background(delegate ()
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Background(delegate () { ServeTcp(client, folder); });
                }
            });
            Background(delegate ()
            {
                while (true)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] query = udp.Receive(ref from);
                    if (IsQuery(query, query.Length))
                    {
                        byte[] reply = Reply(folder);
                        udp.Send(reply, reply.Length, from);
                        Console.Error.WriteLine("backup query over UDP answered");
                    }
                }
            });
        }

        private static void Background(ThreadStart work)
        {
            Thread t = new Thread(work);
            t.IsBackground = true;
            t.Start();
        }

        private static void ServeTcp(TcpClient client, string folder)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                byte[] buffer = new byte[256];
                int length = 0, read;
                while (length < buffer.Length && (read = stream.Read(buffer, length, buffer.Length - length)) > 0)
                {
                    length += read;
                    if (buffer[length - 1] == ETX)
                    {
                        break;
                    }
                }
                if (IsQuery(buffer, length))
                {
                    byte[] reply = Reply(folder);
                    stream.Write(reply, 0, reply.Length);
                    Console.Error.WriteLine("backup query over TCP answered");
                }
            }
        }

        private static bool IsQuery(byte[] data, int length)
        {
            return Encoding.ASCII.GetString(data, 0, length).TrimEnd((char)ETX) == QUERY;
        }

        private static byte[] Reply(string folder)
        {
            DriveInfo drive = new DriveInfo(Path.GetFullPath(folder ?? "."));
            StringBuilder reply = new StringBuilder();
            reply.Append("FREE=").Append(Math.Min(drive.AvailableFreeSpace, MaxDisk)).Append('\n');
            reply.Append("TOTAL=").Append(Math.Min(drive.TotalSize, MaxDisk)).Append('\n');
            reply.Append("CLASS=CONSOLE_MULTI_FILE_BACKUP\nACTION=VALIDATE\n");
            List<string> status = new List<string>();
            List<string> names = new List<string>();
            if (folder != null && Directory.Exists(folder))
            {
                foreach (string manifest in Directory.GetFiles(folder, "*.txt").OrderBy(f => f))
                {
                    string name;
                    status.Add(Validate(manifest, out name) ? "VALID" : "INVALID");
                    names.Add(name ?? Path.GetFileNameWithoutExtension(manifest));
                }
            }
            if (status.Count == 0)
            {
                status.Add("NOT_FOUND");
            }
            reply.Append("STATUS=").Append(string.Join(",", status)).Append('\n');
            reply.Append("CONFIG=").Append(string.Join(",", status.Select(s => "UNKNOWN"))).Append('\n');
            foreach (string name in names)
            {
                reply.Append("FILE=").Append(name).Append('\n');
            }
            reply.Append((char)ETX);
            return Encoding.ASCII.GetBytes(reply.ToString());
        }

        /// <summary>
        /// A manifest is valid when its own CRC (over the lines before it, without line breaks,
        /// plus "ThisFileCRC=") matches and each BkpFileN=chunk,size,crc names a chunk beside it
        /// with that size and CRC16.
        /// </summary>
        private static bool Validate(string manifest, out string sessionName)
        {
            sessionName = null;
            string folder = Path.GetDirectoryName(manifest);
            StringBuilder checkedText = new StringBuilder();
            bool crcOk = false;
            foreach (string line in File.ReadAllLines(manifest, Encoding.ASCII))
            {
                int eq = line.IndexOf('=');
                string key = eq < 0 ? line : line.Substring(0, eq);
                string value = eq < 0 ? "" : line.Substring(eq + 1);
                if (key == "ThisFileCRC")
                {
                    byte[] text = Encoding.ASCII.GetBytes(checkedText + "ThisFileCRC=");
                    crcOk = value == Crc16(text, text.Length).ToString();
                    break;
                }
                checkedText.Append(line);
                if (key == "session_filename")
                {
                    sessionName = value;
                }
                else if (key.StartsWith("BkpFile"))
                {
                    string[] parts = value.Split(',');
                    string chunk = parts.Length == 3 ? Path.Combine(folder, parts[0]) : null;
                    if (chunk == null || !File.Exists(chunk))
                    {
                        return false;
                    }
                    byte[] data = File.ReadAllBytes(chunk);
                    if (data.Length.ToString() != parts[1] || Crc16(data, data.Length).ToString() != parts[2])
                    {
                        return false;
                    }
                }
            }
            return crcOk;
        }

        /// <summary>
        /// CRC-16/CCITT-FALSE, as the console computes it for the manifest.
        /// </summary>
        private static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
