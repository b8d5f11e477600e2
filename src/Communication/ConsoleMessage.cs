using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// Parses the live-status frames a TSI sends on its TSCNet (console) link. Both frames use the
    /// addressing of the outgoing display messages: the interface character (InterfaceIDList)
    /// and the port index as one hex digit, followed by NUL-terminated fields, then ETX.
    ///   SR &lt;IF&gt;&lt;P&gt; serial NUL section NUL displayName NUL controlText NUL ETX   (status report)
    ///   GR &lt;IF&gt;&lt;P&gt; address(4 hex) status NUL ETX                                 (GPI input)
    /// The interface character is turned into the 1-based interface number of the TSI.
    /// </summary>
    public static class ConsoleMessage
    {
        private const byte NUL = 0x00;
        private const byte ETX = 0x03;

        public enum ConsoleMessageType
        {
            NONE,
            SR,
            GR
        }

        public struct ConsoleMessageStruct
        {
            public ConsoleMessageType messageType;
            public object messageData;
        }

        /// <summary>
        /// Status report for a display, GPI output or panel LED.
        /// </summary>
        public struct UMDDeviceMsgStruct
        {
            public bool _validDevice;
            public int _tsiID;
            public int _portIdx;
            public string _serialNumber;
            public string _section;
            public string _displayName;
            public string _controlText;
        }

        /// <summary>
        /// State of one GPI input.
        /// </summary>
        public struct GPIInputMsgStruct
        {
            public int _tsiID;
            public int _portIdx;
            public int _inputAddress;
            public string _status;
        }

        /// <summary>
        /// Returns a struct of type NONE for a frame that is neither SR nor GR or is too short to
        /// carry the addressing.
        /// </summary>
        public static ConsoleMessageStruct ParseMessage(byte[] data)
        {
            ConsoleMessageStruct msg = new ConsoleMessageStruct();
            msg.messageType = ConsoleMessageType.NONE;
            if (data == null || data.Length < 4)
            {
                return msg;
            }

            string command = Encoding.Default.GetString(data, 0, 2);
            int tsiID = TSCTables.InterfaceIDList.IndexOf((char)data[2]) + 1;
            int portIdx = -1;
            bool validAddress = tsiID > 0 && int.TryParse(((char)data[3]).ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out portIdx);
            List<string> fields = SplitFields(data, 4);

            if (command == "SR")
            {
                UMDDeviceMsgStruct umd = new UMDDeviceMsgStruct();
                umd._tsiID = tsiID;
                umd._portIdx = portIdx;
                umd._serialNumber = fields.Count > 0 ? fields[0] : "";
                umd._section = fields.Count > 1 ? fields[1] : "";
                umd._displayName = fields.Count > 2 ? fields[2] : "";
                umd._controlText = fields.Count > 3 ? fields[3] : "";
                umd._validDevice = validAddress && fields.Count >= 3;
                msg.messageType = ConsoleMessageType.SR;
                msg.messageData = umd;
            }
            else if (command == "GR")
            {
                GPIInputMsgStruct gpi = new GPIInputMsgStruct();
                gpi._tsiID = tsiID;
                gpi._portIdx = portIdx;
                gpi._inputAddress = -1;
                gpi._status = "";
                if (fields.Count > 0 && fields[0].Length >= 4)
                {
                    int.TryParse(fields[0].Substring(0, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out gpi._inputAddress);
                    gpi._status = fields[0].Substring(4);
                }
                msg.messageType = ConsoleMessageType.GR;
                msg.messageData = gpi;
            }
            return msg;
        }

        /// <summary>
        /// Splits the bytes from start up to ETX (or the end) at each NUL. A trailing field without
        /// a terminator is kept.
        /// </summary>
        private static List<string> SplitFields(byte[] data, int start)
        {
            List<string> fields = new List<string>();
            int end = Array.IndexOf(data, ETX, start);
            if (end < 0)
            {
                end = data.Length;
            }
            int fieldStart = start;
            for (int i = start; i < end; i++)
            {
                if (data[i] == NUL)
                {
                    fields.Add(Encoding.Default.GetString(data, fieldStart, i - fieldStart));
                    fieldStart = i + 1;
                }
            }
            if (fieldStart < end)
            {
                fields.Add(Encoding.Default.GetString(data, fieldStart, end - fieldStart));
            }
            return fields;
        }
    }
}
