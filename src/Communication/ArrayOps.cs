using System;
using System.Text;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// Appends to the growing byte buffers the TSI messages are built in. Text is converted with
    /// Encoding.Default, the code page the receive side decodes with.
    /// </summary>
    public static class ArrayOps
    {
        public static void ByteAppend(ref byte[] a, byte b)
        {
            ByteAppend(ref a, new byte[] { b });
        }

        public static void ByteAppend(ref byte[] a, string s)
        {
            if (s == null)
            {
                return;
            }
            ByteAppend(ref a, Encoding.Default.GetBytes(s));
        }

        public static void ByteAppend(ref byte[] a, byte[] b)
        {
            if (b == null || b.Length == 0)
            {
                return;
            }
            if (a == null)
            {
                a = new byte[0];
            }
            int oldLength = a.Length;
            Array.Resize(ref a, oldLength + b.Length);
            Buffer.BlockCopy(b, 0, a, oldLength, b.Length);
        }

        /// <summary>
        /// Appends s followed by a NUL terminator, the field separator of the TSI protocol. A null
        /// string appends the terminator only.
        /// </summary>
        public static void ByteAppendSZ(ref byte[] a, string s)
        {
            ByteAppend(ref a, s);
            ByteAppend(ref a, (byte)0x00);
        }
    }
}
