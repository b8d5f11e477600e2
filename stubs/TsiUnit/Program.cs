// Stands in for a TSI unit, the network device the console program configures and reads
// (no such device can be had here). It listens on 127.0.0.1 only: TSINet on 10014 and TSCNet on 10015
// (and on 10024 and 10025 with --redis), logs every ETX-framed message it receives, keeps a clock
// (YR/TR frames about once a second on TSINet, answers to QY/QT, adopts YS/TS), closes a link
// on ZZREG0.../ZCONSOL0 and, with --status, sends SR/GR live-status frames once a console
// registers on TSCNet; each line typed on its standard input is sent as a frame on every open
// TSCNet link. With --backup it answers the backup query (TCP and UDP, on 10021 or --query)
// about the session backups in that folder (BackupQuery.cs).
//
//   mono TsiUnit.exe [--redis] [--log FILE] [--status FILE] [--tsinet PORT] [--tscnet PORT] [--backup DIR] [--query PORT]
//
// Log lines: "HH:mm:ss.fff LINK FRAME", control bytes and bytes above 0x7E shown as <HH>.
// Status file and standard input: one frame per line in the same notation (e.g. SR01SN1<00>1<00>CAM1<00>ON AIR<00>);
// ETX is added when the line does not end in <03>; empty lines and lines starting with # are skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TsiUnit
{
    internal static class Program
    {
        private const byte ETX = 0x03;
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private static readonly object logLock = new object();
        private static readonly object clockLock = new object();
        private static TextWriter logFile;
        private static List<byte[]> statusFrames = new List<byte[]>();
        /// <summary>
        /// The open TSCNet links, each with its write lock, for the frames typed on standard input.
        /// </summary>
        private static readonly Dictionary<NetworkStream, object> consoles = new Dictionary<NetworkStream, object>();

        // The unit's clock: local time plus an offset set by YS/TS, the date mode, the time
        // control bit field (TS mode) and the frame rate.
        private static TimeSpan clockOffset = TimeSpan.Zero;
        private static int dateMode = 0;
        private static int timeControl = 1;
        private static int frameRate = 30;

        private static int Main(string[] args)
        {
            bool redis = false;
            int tsiPort = 10014, tscPort = 10015;
            string backupFolder = null;
            int queryPort = 10021;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--redis": redis = true; break;
                        case "--log": logFile = TextWriter.Synchronized(new StreamWriter(args[++i], true) { AutoFlush = true }); break;
                        case "--status": statusFrames = ReadStatusFile(args[++i]); break;
                        case "--tsinet": tsiPort = int.Parse(args[++i]); break;
                        case "--tscnet": tscPort = int.Parse(args[++i]); break;
                        case "--backup": backupFolder = args[++i]; break;
                        case "--query": queryPort = int.Parse(args[++i]); break;
                        default: throw new ArgumentException("unknown option " + args[i]);
                    }
                }
                List<Thread> listeners = new List<Thread>();
                listeners.Add(Listen(tsiPort, "TSINet"));
                if (redis)
                {
                    listeners.Add(Listen(10024, "TSINet"));
                    listeners.Add(Listen(10025, "TSCNet"));
                }
                listeners.Add(Listen(tscPort, "TSCNet"));
                if (backupFolder != null)
                {
                    BackupQuery.Start(queryPort, backupFolder);
                }
                Thread typed = new Thread(SendTypedFrames);
                typed.IsBackground = true;
                typed.Start();
                Console.Error.WriteLine("TSI unit stand-in listening on 127.0.0.1 (TSINet {0}{1}, TSCNet {2})", tsiPort, redis ? " and 10024" : "", tscPort);
                foreach (Thread t in listeners)
                {
                    t.Join();
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("TsiUnit: " + ex.Message);
                return 1;
            }
        }

        #region Links
        private static Thread Listen(int port, string link)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread t = new Thread(delegate ()
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    Thread serve = new Thread(delegate () { Serve(client, link, port); });
                    serve.IsBackground = true;
                    serve.Start();
                }
            });
            // Background, so that a failed start (a port in use) ends the process.
            t.IsBackground = true;
            t.Start();
            return t;
        }

        /// <summary>
        /// One connection: reads until the peer closes (a bare port probe ends at once), or until
        /// the link's unregister message, which closes it from this side.
        /// </summary>
        private static void Serve(TcpClient client, string link, int port)
        {
            Console.Error.WriteLine("{0} {1}:{2} connected", Now(), link, port);
            NetworkStream stream = client.GetStream();
            object writeLock = new object();
            bool open = true;
            bool statusSent = false;
            if (link == "TSINet")
            {
                Thread clock = new Thread(delegate ()
                {
                    while (open && Send(stream, writeLock, DateFrame()) && Send(stream, writeLock, TimeFrame()))
                    {
                        Thread.Sleep(1000);
                    }
                });
                clock.IsBackground = true;
                clock.Start();
            }
            else
            {
                lock (consoles)
                {
                    consoles[stream] = writeLock;
                }
            }

            List<byte> frame = new List<byte>();
            List<byte> escape = new List<byte>();
            byte[] buffer = new byte[4096];
            try
            {
                int count;
                while (open && (count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < count && open; i++)
                    {
                        // "\hh" stands for one byte; an escape split across reads is completed by
                        // the next read.
                        byte b = buffer[i];
                        if (escape.Count > 0 || b == (byte)'\\')
                        {
                            escape.Add(b);
                            if (escape.Count < 3)
                            {
                                continue;
                            }
                            int value;
                            if (int.TryParse(Latin1.GetString(escape.ToArray(), 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                            {
                                frame.Add((byte)value);
                            }
                            else
                            {
                                frame.AddRange(escape);
                            }
                            escape.Clear();
                            continue;
                        }
                        frame.Add(b);
                        if (b == ETX)
                        {
                            open = Handle(frame.ToArray(), link, stream, writeLock, ref statusSent);
                            frame.Clear();
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            open = false;
            lock (consoles)
            {
                consoles.Remove(stream);
            }
            client.Close();
            Console.Error.WriteLine("{0} {1}:{2} closed", Now(), link, port);
        }

        /// <summary>
        /// Sends each line typed on standard input as one frame on every open TSCNet link, until
        /// standard input ends.
        /// </summary>
        private static void SendTypedFrames()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                byte[] frame = ParseFrame(line);
                if (frame == null)
                {
                    continue;
                }
                List<KeyValuePair<NetworkStream, object>> links;
                lock (consoles)
                {
                    links = new List<KeyValuePair<NetworkStream, object>>(consoles);
                }
                foreach (KeyValuePair<NetworkStream, object> link in links)
                {
                    Send(link.Key, link.Value, frame);
                }
                Console.Error.WriteLine("{0} typed frame sent on {1} TSCNet link(s)", Now(), links.Count);
            }
        }

        /// <summary>
        /// Logs a received frame and acts on it. False closes the link.
        /// </summary>
        private static bool Handle(byte[] frame, string link, NetworkStream stream, object writeLock, ref bool statusSent)
        {
            string text = Latin1.GetString(frame, 0, frame.Length - 1);
            Log(link, frame);
            if (link == "TSINet")
            {
                if (text.StartsWith("ZZREG0"))
                {
                    return false;
                }
                if (text == "QY")
                {
                    Send(stream, writeLock, DateFrame());
                }
                else if (text == "QT")
                {
                    Send(stream, writeLock, TimeFrame());
                }
                else if (text.StartsWith("YS") && text.Length >= 3)
                {
                    SetDate(text);
                }
                else if (text.StartsWith("TS") && text.Length >= 3)
                {
                    SetTime(text);
                }
            }
            else
            {
                if (text.StartsWith("ZCONSOL0"))
                {
                    return false;
                }
                if (text.StartsWith("ZCONSOL1") && !statusSent)
                {
                    statusSent = true;
                    foreach (byte[] status in statusFrames)
                    {
                        Send(stream, writeLock, status);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one frame in one write (the console drops a read holding a split escape),
        /// escaping '\' and bytes above 0x7F as "\hh". False once the link is gone.
        /// </summary>
        private static bool Send(NetworkStream stream, object writeLock, byte[] frame)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (byte b in frame)
            {
                escaped.Append(b == (byte)'\\' || b > 0x7F ? "\\" + b.ToString("x2") : ((char)b).ToString());
            }
            byte[] bytes = Latin1.GetBytes(escaped.ToString());
            try
            {
                lock (writeLock)
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Clock
        private static DateTime ClockNow()
        {
            return DateTime.Now + clockOffset;
        }

        /// <summary>
        /// YR, date mode, yyyyMMdd, weekday 1 (Sunday) to 7, ETX: 13 bytes.
        /// </summary>
        private static byte[] DateFrame()
        {
            lock (clockLock)
            {
                DateTime now = ClockNow();
                return Latin1.GetBytes(string.Format("YR{0:X}{1:yyyyMMdd}{2}\x03", dateMode, now, (int)now.DayOfWeek + 1));
            }
        }

        /// <summary>
        /// TR, time control, reference status (1 = good), HHmmss, frames, rate minus one, ETX:
        /// 15 bytes.
        /// </summary>
        private static byte[] TimeFrame()
        {
            lock (clockLock)
            {
                DateTime now = ClockNow();
                int frames = Math.Min(frameRate - 1, now.Millisecond * frameRate / 1000);
                return Latin1.GetBytes(string.Format("TR{0:X}1{1:HHmmss}{2:d2}{3:d2}\x03", timeControl, now, frames, frameRate - 1));
            }
        }

        /// <summary>
        /// YS, mode, then yyyyMMdd and weekday, or nine spaces to set the mode only.
        /// </summary>
        private static void SetDate(string text)
        {
            lock (clockLock)
            {
                int.TryParse(text.Substring(2, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dateMode);
                DateTime date;
                if (text.Length >= 11 && DateTime.TryParseExact(text.Substring(3, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    clockOffset = date + ClockNow().TimeOfDay - DateTime.Now;
                }
            }
        }

        /// <summary>
        /// TS, mode, then HHmmss and frames, or eight spaces to keep the time, then rate minus one.
        /// </summary>
        private static void SetTime(string text)
        {
            lock (clockLock)
            {
                int.TryParse(text.Substring(2, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out timeControl);
                int rate;
                if (text.Length >= 13 && int.TryParse(text.Substring(11, 2), out rate))
                {
                    frameRate = rate + 1;
                }
                int h, m, s, f;
                if (text.Length >= 11 && int.TryParse(text.Substring(3, 2), out h) && int.TryParse(text.Substring(5, 2), out m) &&
                    int.TryParse(text.Substring(7, 2), out s) && int.TryParse(text.Substring(9, 2), out f))
                {
                    DateTime set = ClockNow().Date + new TimeSpan(0, h, m, s, f * 1000 / frameRate);
                    clockOffset = set - DateTime.Now;
                }
            }
        }
        #endregion

        #region Log and status file
        private static string Now()
        {
            return DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        private static void Log(string link, byte[] frame)
        {
            StringBuilder line = new StringBuilder();
            foreach (byte b in frame)
            {
                line.Append(b < 0x20 || b > 0x7E ? "<" + b.ToString("X2") + ">" : ((char)b).ToString());
            }
            string entry = Now() + " " + link + " " + line;
            lock (logLock)
            {
                Console.WriteLine(entry);
                if (logFile != null)
                {
                    logFile.WriteLine(entry);
                }
            }
        }

        private static List<byte[]> ReadStatusFile(string path)
        {
            List<byte[]> frames = new List<byte[]>();
            foreach (string line in File.ReadAllLines(path, Latin1))
            {
                byte[] frame = ParseFrame(line);
                if (frame != null)
                {
                    frames.Add(frame);
                }
            }
            return frames;
        }

        /// <summary>
        /// One line of the status file or standard input as a frame: "<HH>" stands for a byte and
        /// ETX is added when missing. Null for an empty line or a comment (#).
        /// </summary>
        private static byte[] ParseFrame(string line)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#"))
            {
                return null;
            }
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < line.Length; i++)
            {
                int value;
                if (line[i] == '<' && i + 3 < line.Length && line[i + 3] == '>' &&
                    int.TryParse(line.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    bytes.Add((byte)value);
                    i += 3;
                }
                else
                {
                    bytes.Add((byte)line[i]);
                }
            }
            if (bytes[bytes.Count - 1] != ETX)
            {
                bytes.Add(ETX);
            }
            return bytes.ToArray();
        }
        #endregion
    }
}
