using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// Frame builder for the TSI protocol. Every builder except the static AddETX is an instance
    /// method, so callers hold an instance even though no call changes its state.
    /// </summary>
    class TSIProtocol
    {
        #region enum x
        /// <summary>
        /// Flag values for IO property messages: CONTAINS_BOTH equals CONTAINS_REDIRECT |
        /// CONTAINS_REENTRY, that is 1 | 2 = 3. UpdatePropertiesIO builds the same bit pattern from
        /// the IO_PROP_* constants.
        /// </summary>
        enum IOPropertiesInfo
        {
            NONE = 0,
            CONTAINS_REDIRECT = 1,
            CONTAINS_REENTRY = 2,
            CONTAINS_BOTH = 3,
            RESERVED = 4
        }
        #endregion

        #region Private/Protected Attributes/Members

        #region Comm Protocol Message Constants
        /// <summary>
        /// ETX is written after every frame by AddETX. UpdateParallelPortAddresses relies on it to
        /// separate several frames held in one returned array.
        /// </summary>
        private const byte ETX = (byte)3;   // End of message separator.
        /// <summary>
        /// These four values index outputNamespacePrefix, so they must stay in step with that
        /// array's order: GPI~, UMD~, RCP~, TXI~. TXI_PREFIX also serves as the capability value
        /// encoded by ConsoleCapability.
        /// </summary>
        private const int GPI_PREFIX = 0;
        private const int UMD_PREFIX = 1;
        private const int RCP_PREFIX = 2;
        private const int TXI_PREFIX = 3;
        /// <summary>
        /// UpdatePropertiesRouter writes the literal 2 right after PRR, and that literal matches
        /// this value.
        /// </summary>
        private const int PROPERTIES_MESSAGE_VER = 2;
        /// <summary>
        /// Bit flags OR-ed into iFlags by UpdatePropertiesIO. A modified redirect sets 0x01. For
        /// inputs only, a modified reentry sets 0x02. When both are set the result is 3, which is
        /// written as the single decimal digit 3.
        /// </summary>
        private const int IO_PROP_NONE = 0x00;
        private const int IO_PROP_REDIRECT = 0x01;
        private const int IO_PROP_REENTRY = 0x02;
        private const int IO_PROP_RESERVED = 0x04;
        /// <summary>
        /// Size budget for one interconnect frame. UpdateInterconnect moves a column to the next DS
        /// frame once the fixed header estimate, plus the pairs already gathered, plus the new
        /// pair, plus 3 would reach this value.
        /// </summary>
        private const int MAX_MESSAGE_LENGTH = 320;
        private const int NULL_CHAR_LENGTH = 1;

        /// <summary>
        /// Prefixes put in front of status device names when Config.AddStatusDevicePrefix is set.
        /// They are chosen by the *_PREFIX constants, so a display unit named Cam1 goes out as
        /// UMD~Cam1, and a GPI output named Tally5 goes out as GPI~Tally5.
        /// </summary>
        private String[] outputNamespacePrefix = new String[] { "GPI~", "UMD~", "RCP~", "TXI~" };
        #endregion

        #endregion Private/Protected Attributes/Members

        #region Public Methods

        // Append the <ETX> byte to the string for sending.
        // This char is used as message separator for TSI.
        public static void AddETX(ref byte[] s)
        {
            // Allocates an array one byte longer, copies the message in and puts ETX last, then
            // replaces the caller's variable through ref. The 6 bytes of ZPING1 become 7 bytes
            // ending in 0x03. A null array throws on the Length access.
            byte[] temp = new byte[s.Length + 1];
            s.CopyTo(temp, 0);
            temp[s.Length] = TSIProtocol.ETX;
            s = temp;
        }
        
        // Add Session ID to the end of the message string.
        // A session ID is required on multi-console systems when the device registers itself.
        void AddSessionID(ref byte[] s, int sessionID)
        {
            // Copies s into a fresh array and appends the session ID as decimal text with no
            // padding, so session 12 adds the two characters 12. No ETX is added here, so this
            // step has to come before AddETX.
            byte[] session = new byte[0];

            ArrayOps.ByteAppend(ref session, s);
            ArrayOps.ByteAppend(ref session, sessionID.ToString());
           
            s = session;
        }

        public byte[] Ping()
        {
            // The bytes come from Encoding.Default. The command text is plain ASCII-range
            // characters, and the ETX terminator is appended afterwards.
            byte[] s = Encoding.Default.GetBytes("ZPING1".ToCharArray());
            AddETX(ref s);
            return s;
        }


        // Generate a message to start a parameter upload on the TSI router.
        public byte[] StartUpload(String cmdData)
        {
            byte[] s = new byte[0];
            
            // Returns an empty array when Config.ConfigOpenCloseMsgs is off or cmdData is null or
            // empty. Otherwise cmdData is sent verbatim followed by ETX. The trace text is fixed
            // and does not reflect the actual cmdData.
            if (Config.ConfigOpenCloseMsgs && !string.IsNullOrEmpty(cmdData))
            {
                s = Encoding.Default.GetBytes(cmdData.ToCharArray());
                AddETX(ref s);
                Trace.TraceEvent("Start Upload: Sending ZCFG:START");
            }

            return s;
        }

        // Generate a message to stop a parameter upload on the TSI router.
        public byte[] StopUpload(String cmdData)
        {
            byte[] s = new byte[0];
            
            // Uses the same gate as StartUpload: a frame is produced only when
            // Config.ConfigOpenCloseMsgs is on and cmdData is non-empty. The frame is cmdData plus
            // ETX.
            if (Config.ConfigOpenCloseMsgs && !string.IsNullOrEmpty(cmdData))
            {
                s = Encoding.Default.GetBytes(cmdData.ToCharArray());
                AddETX(ref s);
                Trace.TraceEvent("End Upload: Sending ZCFG:END");
            }

            return s;
        }

        // Used to register the host ID on standalone systems.
        public byte[] RegisterID(int sessionID)
        {
            // The session ID follows the 1 flag as unpadded decimal, so session 7 gives ZZREG17
            // plus ETX. UnRegisterID differs only in the 0 flag after ZZREG.
            byte[] s = Encoding.Default.GetBytes(("ZZREG1" + sessionID.ToString()).ToCharArray());
            AddETX(ref s);
            return s;
        }

        // Used to un-register the host ID that was previously registered.
        public byte[] UnRegisterID(int sessionID)
        {
            byte[] s = Encoding.Default.GetBytes(("ZZREG0" + sessionID.ToString()).ToCharArray());
            AddETX(ref s);
            return s;
        }

        // Used to register this program as a console on multi-console systems.
        // As a side effect, consoles are assigned a host.id per host upon registration.
        public byte[] RegisterConsole()
        {
            // Uses the string overload of Encoding.Default.GetBytes, which gives the same bytes as
            // the char-array form used by Ping. UnRegisterConsole differs only in the final 0.
            byte[] s = Encoding.Default.GetBytes("ZCONSOL1");
            AddETX(ref s);
            return s;
        }

        // Used to un-register the console.
        public byte[] UnRegisterConsole()
        {
            byte[] s = Encoding.Default.GetBytes("ZCONSOL0");
            AddETX(ref s);
            return s;
        }

        // Descibe interface capabilities.
        public byte[] ConsoleCapability()
        {
            byte[] s = new byte[0];
            int capabilities;

            // The capability word is TXI_PREFIX, value 3, split into hex nibbles taken at shifts
            // 0, 4, 8 and 16. With 3 these are 3, 0, 0 and 0, and the leading 2 is formatted as
            // 02, so the frame reads ZCONV:202;3000 followed by ETX.
            capabilities = TSIProtocol.TXI_PREFIX;
            ArrayOps.ByteAppend(ref s, String.Format("ZCONV:2{0:d2};{1:x}{2:x}{3:x}{4:x}",
                                2,
                                (capabilities >> 0) & 0x0F,
                                (capabilities >> 4) & 0x0F,
                                (capabilities >> 8) & 0x0F,
                                (capabilities >> 16) & 0x0F));
            AddETX(ref s);
            return s;
        }

        // Get Display Unit status
        public byte[] GetStatusRequest(UMDDevice umd)
        {
            byte[] s = new byte[0];

            // The request carries only the display unit preamble as one field: interface
            // character, port index digit, serial number and section. If the unit has no usable
            // port, the field is empty and the frame is ZSRQ, that field and ETX.
            ArrayOps.ByteAppendSZ(ref s, String.Format("ZSRQ{0}", GenerateDisplayUnitPreamble(umd, umd.Section)));

            AddETX(ref s);
            return s;
        }

        // Append these commands to the byte array that is passed in.
        // deviceName   - resource/device name.
        // port         - port that the device is connected to.
        // maxInputs    - maximum input count.
        // maxOutputs   - maximum output count.
        public void BuildResourceDeviceRequest(ref byte[] s, String deviceName, PortDevice port,
                                               int maxInputs, int maxOutputs)
        {
            // Both flags are set only in the plain IP branch further down. Every other address
            // branch leaves them false, which makes the comm info field fall back to
            // port.CommSettings.
            bool primaryBlank = false; //not used by protocol
            bool secondaryBlank = false; //not used by protocol
            string commInfo;

            try
            {
                // When the port is read-only and Config.TransmitReadOnlyEntries is off, nothing is
                // appended and the caller's array is left untouched. The same holds when the port
                // has no resource device template.
                if (!port.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    ResourceDeviceTemplate.ResourceDeviceInfo ts = port.GetResourceDeviceInfo();

                    if (null != ts)
                    {
                        int cDigit;
                        if (ts.Port.UseComm && port.PrimaryCOMPort != null)
                        {
                            // COM port names are parsed after their first three characters. COM3
                            // gives 3 - 1 = 2, so PortIndexList[2] is written as a hex digit after
                            // the interface character. Ports that do not use a COM port, or have
                            // none set, use index 0.
                            cDigit = Convert.ToInt32(port.PrimaryCOMPort.Substring(3)) - 1;
                        }
                        else
                        {
                            cDigit = 0;
                        }
                        // InterfaceNumber is 1-based text. Subtracting 1 turns it into an index
                        // into InterfaceIDList, so interface 1 maps to the list's first character.
                        int ndx = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;
                        char interfaceChar = TSCTables.InterfaceIDList[ndx];
                        ArrayOps.ByteAppend(ref s, String.Format("DR{0}{1:X}", interfaceChar, TSCTables.PortIndexList[cDigit]));

                        // Exactly one of three address layouts follows. The first is the secondary
                        // serial port index, then eight zeros. The second is the device address,
                        // after the IP hex when TCP/IP is used, or followed by eight zeros
                        // otherwise. The third is both IP addresses in hex.
                        if (ts.Port.UseSecondaryComm)
                        {
                            if (!string.IsNullOrEmpty(port.SecondaryCOMPort))
                            {
                                int cDigit2 = Convert.ToInt32(port.SecondaryCOMPort.Substring(3)) - 1;
                                ArrayOps.ByteAppend(ref s, String.Format("{0:X8}", TSCTables.PortIndexList[cDigit2]));
                            }
                            else
                            {
                                // With no secondary COM port this field is -1 in X8 form,
                                // FFFFFFFF, so the field keeps its eight-character width.
                                ArrayOps.ByteAppend(ref s, String.Format("{0:X8}", -1));
                            }
                            ArrayOps.ByteAppend(ref s, "00000000"); //no TCP address needed
                        }
                        else if (ts.Port.UseDeviceAddress)
                        {
                            if (ts.Port.UseTCPIP)
                            {
                                ArrayOps.ByteAppend(ref s, port.GetIPAddress1().Hex);
                                // DeviceAddress is converted to an int and written as eight hex
                                // digits, so address 10 becomes 0000000A.
                                ArrayOps.ByteAppend(ref s, String.Format("{0:X8}", Convert.ToInt32(port.DeviceAddress)));
                            }
                            else
                            {
                                ArrayOps.ByteAppend(ref s, String.Format("{0:X8}", Convert.ToInt32(port.DeviceAddress)));
                                ArrayOps.ByteAppend(ref s, "00000000");
                            }
                        }
                        else
                        {
                            // HasPort sets these flags: each is true when that address carries a
                            // port. Either one being true switches the comm info below from the
                            // comm settings to the colon form.
                            primaryBlank = port.GetIPAddress1().HasPort();
                            secondaryBlank = port.GetIPAddress2().HasPort();
                            
                            ArrayOps.ByteAppend(ref s, port.GetIPAddress1().Hex); //if not port entry, send default
                            ArrayOps.ByteAppend(ref s, port.GetIPAddress2().Hex); //if not port entry, send default
                        }
                       

                        // A fixed-width tail follows: two hex digits of legacy device index, then
                        // three hex digits each for the input and output counts.
                        // UpdateResourceDevice passes 2048 for both, which is written as 800.
                        ArrayOps.ByteAppend(ref s, String.Format("{0:X2}{1:X3}{2:X3}", ts.LegacyDeviceIndex, maxInputs, maxOutputs));
                        ArrayOps.ByteAppendSZ(ref s, deviceName);

                        // Comm Info
                        commInfo = "";
                        // When neither address carries a port, the field is the port's comm
                        // settings. Otherwise it holds two colon-led slots, and each slot is
                        // filled only when that address has a port and its override flag is set.
                        // Only the primary qualifying gives :5000:, and neither qualifying gives
                        // ::.
                        if (false == primaryBlank && false == secondaryBlank)
                        {
                            commInfo = port.CommSettings;
                        }
                        else
                        {
                            commInfo += ":";
                            if (port.OverridePrimaryIPPort && primaryBlank)
                            {
                                commInfo += port.GetIPAddress1().PortValue;
                            }
                            commInfo += ":";
                            if (port.OverrideSecondaryIPPort && secondaryBlank)
                            {
                                commInfo += port.GetIPAddress2().PortValue;
                            }
                        }
                        ArrayOps.ByteAppendSZ(ref s, commInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed. Because s is passed by ref, any fields appended
                // before the failure stay in the caller's array.
                Trace.WriteException(ex, false);
            }
        }

        /// <summary>
        /// Wraps BuildResourceDeviceRequest into a complete DR frame for one port device, using the
        /// port's own name as the device name.
        /// </summary>
        public byte[] UpdateResourceDevice(PortDevice portDevice)
        {
            byte[] s = new byte[0];
            
            try
            {
                String deviceName = portDevice.Name;
                
                // Both counts are fixed at 2048 here, so the frame always carries 800 twice in the
                // count fields.
                this.BuildResourceDeviceRequest(ref s, deviceName, portDevice, 
                                                2048, // max inputs
                                                2048 // max outputs
                                                );

                // ETX is added here rather than in the builder. When the builder skips a read-only
                // port or one without a template, the result is a frame holding only the ETX byte.
                AddETX(ref s);

                Trace.TraceEvent("Sending Resource Device ->");
                Trace.WriteBytes(s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }
        
            return s;
        }

        public byte[] UpdateResourceItemName(ResourceItemIO item, ResourceItemType ioType, String deviceName, String level)
        {
            byte[] s = new byte[0];

            // Delegates to _UpdateResourceItemName, then writes the type, device and level to the
            // file error log whether or not a frame was produced.
            s = this._UpdateResourceItemName(item, ioType, deviceName, level);

            Utils.WriteErrorLog1(String.Format("type={0} dev={1} lvl={2} ", ioType, deviceName, level), Utils.__FUNCTION__("UpdateResourceItemName"), Utils.__LINE__(373), Utils.ErrorLogMode.FILE);

            return s;
        }

        /// <summary>
        /// Builds an SN frame for an input name or a DN frame for an output name. The frame holds
        /// device, name with level, priority, two style values, short name and long name. Several
        /// configuration switches can make the result empty.
        /// </summary>
        public byte[] _UpdateResourceItemName(ResourceItemIO item, ResourceItemType ioType, String deviceName, String level)
        {
            byte[] s = new byte[0];

            try
            {
                if (!item.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    byte styleA;
                    byte styleB;

                    String prefix;
                    // Inputs use SN: always for the *_DA device, and otherwise only when
                    // Config.uploadInputNames is set. Outputs use DN only when
                    // Config.uploadOutputNames is set. A skipped item returns an empty array. Any
                    // other item type throws, and the catch turns that into an empty result.
                    if (ioType == ResourceItemType.INPUT)
                    {
                        if (deviceName == "*_DA")
                        {
                            prefix = "SN";  // Must always send input names for DA
                        }
                        else if (Config.uploadInputNames)
                        {
                            prefix = "SN";
                        }
                        else
                        {
                            return s;
                        }
                    }
                    else if (ioType == ResourceItemType.OUTPUT)
                    {
                        if (Config.uploadOutputNames)
                        {
                            prefix = "DN";
                        }
                        else
                        {
                            return s;
                        }
                    }
                    else
                    {
                        throw new Exception("Unrecognized resource item type");
                    }

                    // With Config.SendOnlySrcWithShortLongName set, an input whose short and long
                    // names are both empty is dropped. Output names are never filtered by this
                    // check.
                    if (prefix == "SN" && Config.SendOnlySrcWithShortLongName && string.IsNullOrEmpty(item.ShortName) && string.IsNullOrEmpty(item.LongName))
                    {
                        return s;
                    }

                    ArrayOps.ByteAppend(ref s, prefix);
                    ArrayOps.ByteAppendSZ(ref s, deviceName);
                    String name = item.Name;
                    // A non-empty level is added in brackets, so item Cam1 on level 2 is sent as
                    // Cam1[2]. UpdatePropertiesIO uses the same form.
                    if (!String.IsNullOrEmpty(level))
                    {
                        name = name + "[" + level + "]";
                    }
                    ArrayOps.ByteAppendSZ(ref s, name);

                    // Priority is written as two hex digits, so 12 becomes 0C.
                    ArrayOps.ByteAppend(ref s, String.Format("{0:X2}", Convert.ToInt32(item.Priority)));
                    styleA = (byte)ResourceItem.GetItemStyle(item.StyleA); // Convert the integer value to a single ascii byte/character
                    styleB = (byte)ResourceItem.GetItemStyle(item.StyleB);

                    // Each style byte is written as its hex value with no fixed width. A value of
                    // 5 gives one character and 65 gives 41, so the length of this part varies
                    // with the styles.
                    ArrayOps.ByteAppend(ref s, String.Format("{0:X}", styleA));
                    ArrayOps.ByteAppend(ref s, String.Format("{0:X}", styleB));

                    ArrayOps.ByteAppendSZ(ref s, item.ShortName);
                    ArrayOps.ByteAppendSZ(ref s, item.LongName);

                    AddETX(ref s);

                    Trace.TraceEvent("Sending Resource Name ->");
                    Trace.WriteBytes(s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }


        public List<byte[]> UpdateInterconnect(Interconnect signal)
        {
            // Returns one or more DS frames for a signal. A long source list is split by a running
            // size estimate checked against MAX_MESSAGE_LENGTH. A signal with no inputs still gets
            // one frame with a zero count.
            List<byte[]> l = new List<byte[]>(); //multiple messages - use a copy

            int totalCount = 0;
            int currentIndex = 0;

            try
            {
                if (!signal.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    String prefix = "";
                    String leveledSourceNameSZ = "";

                    DynamicTableGridView gridView = null;
                    int numInputs = 0;

                    string origDev = "";
                    string srcCol = "";
                    string srcName = "";

                    // Splits the origin name into device, level column and source name through
                    // ref. The same three locals are overwritten for every column target in the
                    // loop, so the frame prefix and leveled source name are taken from them first.
                    Utils.ReadSwitcherRouterName(signal.OriginName, ref origDev, ref srcCol, ref srcName);

                    DynamicTableGridView srcGrid = frmTallySystem.GetGridView(GridType.SIGNALS);
                    DynamicTableGridView inputGrid = frmTallySystem.GetGridView(GridType.SOURCE);

                    // For the DA device, the input count comes from the SOURCE grid keyed by the
                    // referenced source. Otherwise it comes from the SIGNALS grid keyed by the
                    // signal's UniqueID. A DA signal without a referenced source keeps a count of
                    // 0.
                    if (origDev == Session.DADeviceName)
                    {
                        if (signal.referencedSource != null)
                        {
                            numInputs = inputGrid.GetValueCount(signal.referencedSource.UniqueID);
                        }
                    }
                    else
                    {
                        numInputs = srcGrid.GetValueCount(signal.UniqueID);
                    }

                    SignalUsageType signalUsage = SignalUsageType.SIGNAL_NORMAL;

                    prefix = origDev;
                    leveledSourceNameSZ = srcName;
                    if (srcCol != null && srcCol != "")
                    {
                        leveledSourceNameSZ = leveledSourceNameSZ + "[" + srcCol + "]";
                    }

                    string primaryKey;

                    if (origDev == Session.DADeviceName)
                    {
                        // When the DA source name has no entry in Tables, the method returns null
                        // instead of a list. A caught exception instead returns the list of frames
                        // finished so far.
                        Source sourceEntry = Tables.GetSourceEntry(srcName);
                        if (null == sourceEntry)
                        {
                            return null;
                        }

                        gridView = inputGrid;
                        primaryKey = sourceEntry.PrimaryKey;
                    }
                    else
                    {
                        gridView = srcGrid;
                        primaryKey = (signal as Interconnect).PrimaryKey;
                    }

                    int signalCount = 0;
                    int signalOffset = 0;
                    currentIndex = 0;

                    // The fixed part of each frame: 2 for DS, the signal name, and 4 for a
                    // one-digit usage value plus the three-hex-digit count. Then come the prefix
                    // and the leveled source name, plus 3.
                    totalCount += ("DS").Length + signal.Name.Length + 4 + prefix.Length + leveledSourceNameSZ.Length + 3; //deliminators, order makes a big difference here

                    // Each pass builds one frame. The loop ends once the emitted pair count
                    // reaches the grid's value count or the columns are used up. With no inputs,
                    // the first pass emits the empty frame before stopping.
                    while (true)
                    {
                        byte[] s = new byte[0];
                        byte[] sig = new byte[0];

                        if (signalOffset >= numInputs || currentIndex >= gridView.DynamicColumnCount)
                        {
                            // handle no sources for signal
                            if (numInputs <= 0 && s.Length == 0)
                            {
                                // display empty signal
                                ArrayOps.ByteAppend(ref s, "DS");

                                ArrayOps.ByteAppendSZ(ref s, signal.Name);
                                ArrayOps.ByteAppend(ref s, String.Format("{0}{1:X3}", (int)signalUsage, 0));
                                ArrayOps.ByteAppendSZ(ref s, prefix);
                                ArrayOps.ByteAppendSZ(ref s, leveledSourceNameSZ);
                                ArrayOps.ByteAppend(ref s, new byte[0]);

                                AddETX(ref s);

                                Trace.TraceEvent("Sending Interconnect ->");
                                Trace.WriteBytes(s);
                                l.Add(s);

                                signalOffset += signalCount;
                            }

                            break;
                        }

                        // Scans dynamic columns from currentIndex and skips empty cells. Each
                        // value becomes a device and name pair, with the column target's level in
                        // brackets. When a pair would push the estimate to the limit, its column
                        // index is saved so the next frame starts there.
                        for (int iCol = currentIndex; iCol < gridView.DynamicColumnCount; iCol++)
                        {
                            DynamicColumnInfo curCol;
                            object value;

                            curCol = gridView.FindDynamicColumnName(gridView.Columns[gridView.DynamicColumnIndex + iCol].Name);
                            value = gridView.GetValue(primaryKey, curCol.Name);
                            if (null == value || value.ToString() == "")
                            {
                                continue;
                            }

                            byte[] name = new byte[0];
                            String col = value.ToString();

                            Utils.ReadSwitcherRouterName(curCol.Target, ref origDev, ref srcCol, ref srcName);

                            if (srcCol != null && srcCol != "")
                            {
                                col = col + "[" + srcCol + "]";
                            }

                            ArrayOps.ByteAppendSZ(ref name, origDev);
                            ArrayOps.ByteAppendSZ(ref name, col);

                            // With a 23-byte fixed part and 290 bytes already gathered, a 5-byte
                            // pair gives 23 + 290 + 5 + 3 = 321. That is at least 320, so the pair
                            // opens the next frame instead.
                            if (totalCount + sig.Length + name.Length + 3 >= MAX_MESSAGE_LENGTH)
                            {
                                currentIndex = iCol;
                                break;
                            }

                            ArrayOps.ByteAppend(ref sig, name);
                            signalCount++;
                        }

                        ArrayOps.ByteAppend(ref s, "DS");

                        String resSignalName;
                        // The first frame keeps the signal name. Later ones are numbered by how
                        // many frames already exist, so a signal Cam1 split three ways is sent as
                        // Cam1, Cam1_1 and Cam1_2.
                        if (l.Count == 0)
                        {
                            resSignalName = signal.Name;
                        }
                        else
                        {
                            resSignalName = signal.Name + "_" + l.Count.ToString();
                        }

                        ArrayOps.ByteAppendSZ(ref s, resSignalName);
                        // signalCount is written as three hex digits, so 18 pairs appear as 012.
                        // It is reset after each frame, while signalOffset keeps the running total
                        // that ends the loop.
                        ArrayOps.ByteAppend(ref s, String.Format("{0}{1:X3}", (int)signalUsage, signalCount));
                        ArrayOps.ByteAppendSZ(ref s, prefix);
                        ArrayOps.ByteAppendSZ(ref s, leveledSourceNameSZ);
                        ArrayOps.ByteAppend(ref s, sig);

                        AddETX(ref s);

                        Trace.TraceEvent("Sending Interconnect ->");
                        Trace.WriteBytes(s);
                        l.Add(s);
                        signalOffset += signalCount;
                        signalCount = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return l;
        }

        /// <summary>
        /// Builds an OC frame: device prefix, leveled output name and raw control expression for
        /// one destination.
        /// </summary>
        public byte[] UpdateResourceOutputControl(Destination dest)
        {
            byte[] s = new byte[0];

            try
            {
                if (!dest.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    bool emit = false;

                    // A frame is built for destinations whose text contains *_DA and for those
                    // with a control style name. Destinations without a style name get one only
                    // when Config.uploadDestinationDef is set. Otherwise the result stays empty.
                    if (dest.ToString().Contains("*_DA"))
                    {
                        // DA Output - always send
                        emit = true;
                    }
                    else if (dest.ControlStyleName != null)
                    {
                        // Output joined to a device with a named device control style - send
                        emit = true;
                    }
                    else if (dest.ControlStyleName == null && Config.uploadDestinationDef)
                    {
                        // Output not joined to a device, but config specifies sending them anyway
                        emit = true;
                    }

                    if (emit)
                    {
                        ArrayOps.ByteAppend(ref s, "OC");

                        String prefix = "";
                        String leveledDestNameSZ;

                        string srcCol = "";
                        string destName = "";

                        // DeviceOutput is split into device prefix, level and output name. The
                        // level is added in brackets, so output 4 on level B becomes 4[B], and the
                        // raw control expression follows as the last field.
                        Utils.ReadSwitcherRouterName(dest.DeviceOutput, ref prefix, ref srcCol, ref destName);

                        leveledDestNameSZ = destName;
                        if (srcCol != null && srcCol != "")
                        {
                            leveledDestNameSZ = leveledDestNameSZ + "[" + srcCol + "]";
                        }

                        ArrayOps.ByteAppendSZ(ref s, prefix);
                        ArrayOps.ByteAppendSZ(ref s, leveledDestNameSZ);
                        ArrayOps.ByteAppendSZ(ref s, dest.RawExpression);

                        AddETX(ref s);

                        Trace.TraceEvent("Sending Resource Output Control ->");
                        Trace.WriteBytes(s);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }
            return s;
        }

        /// <summary>
        /// Returns text, not bytes. The text is the interface character, port index digit, serial
        /// number and section. It is an empty string when the unit, its UMD port or that port's
        /// TSISystem is missing, or when the interface number is below 1.
        /// </summary>
        String GenerateDisplayUnitPreamble(UMDDevice displayUnit, int section)
        {
            String s = "";

            try
            {
                PortDevice port;

                if (displayUnit != null)
                {
                    port = PortDeviceList.GetPortDevice(displayUnit.PortName, PortDeviceType.UMD);

                    if (port != null && port.TSISystem != null)
                    {
                        StatusDeviceTemplate.StatusDeviceInfo ts = port.GetStatusDeviceInfo();
                        int ndx = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;

                        if (ndx >= 0)
                        {
                            char interfaceChar = TSCTables.InterfaceIDList[ndx];
                            int cDigit;
                            // Without a COM port this builder uses PortIndexList[1]. The resource
                            // device and direct display builders fall back to index 0 instead.
                            if (port.PortUsage.UseComm && port.PrimaryCOMPort != null)
                            {
                                cDigit = Convert.ToInt32(port.PrimaryCOMPort.Substring(3)) - 1;
                            }
                            else
                            {
                                cDigit = 1;
                            }

                            s += String.Format("{0}{1:X}", interfaceChar, TSCTables.PortIndexList[cDigit]);
                            s += displayUnit.SerialNumberOnTSI;
                            // For legacy device index 22 or 13 the section text is always 1.
                            // Otherwise it is the unit's SectionString.
                            if (ts.LegacyDeviceIndex == 22 || ts.LegacyDeviceIndex == 13)
                            {
                                s += "1";
                            }
                            else
                            {
                                s += displayUnit.SectionString;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        void DisplayUnitPreamble(ref byte[] s, String command, UMDDevice displayUnit, int section)
        {
            // Writes the two-letter command, then the preamble text as one field. Every SD, SC and
            // SA display unit frame therefore starts the same way.
            ArrayOps.ByteAppend(ref s, command);
           
            ArrayOps.ByteAppendSZ(ref s, this.GenerateDisplayUnitPreamble(displayUnit, section));
        }

        /// <summary>
        /// Builds an SD frame that defines or removes a display unit section: preamble, device
        /// character, section start and width, name, and optionally the device index.
        /// </summary>
        public byte[] UpdateDisplayUnit(UMDDevice displayUnit, bool removeDevice, bool sendAsScreenDevice)
        {
            string name;
            byte[] s = new byte[0];
            try
            {
                if (!displayUnit.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    // The port is looked up by name. A missing port or TSISystem throws on the
                    // next line, and the catch returns the still-empty array.
                    PortDevice port = PortDeviceList.GetPortDevice(displayUnit.PortName, PortDeviceType.UMD);
                    int ndx = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;

                    if (ndx >= 0)
                    {
                        // The template is port.deviceInfo cast to a status device template. A null
                        // template raises an exception, which is logged, and the empty array is
                        // returned.
                        StatusDeviceTemplate.StatusDeviceInfo ts = (StatusDeviceTemplate.StatusDeviceInfo)port.deviceInfo;

                        if (null == ts)
                        {
                            throw new Exception("Exception! Status Device ID is null ");
                        }

                        // If this port holds a screen device and it is not sent as one, use the
                        // status device template of its dynamic display instead
                        if (!sendAsScreenDevice && ts.IsScreenDevice == true)
                        {
                            ts = (StatusDeviceTemplate.StatusDeviceInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[ts.DynamicDisplayID];
                        }

                        // Legacy device index 13 passes section 1 to the preamble. All other
                        // templates pass the unit's own section.
                        if (ts.LegacyDeviceIndex != 13)
                        {
                            DisplayUnitPreamble(ref s, "SD", displayUnit, displayUnit.Section);
                        }
                        else
                        {
                            DisplayUnitPreamble(ref s, "SD", displayUnit, 1);
                        }

                        byte deviceByte;
                        // The device index becomes one character. Indexes 0-9 map to '0'-'9' and
                        // 10-35 map to 'A'-'Z', so index 12 gives 0x41 + 2 = 'C'. Anything from 36
                        // up gives '/', and the real index is then written as two hex digits after
                        // the name.
                        if (ts.TSIDeviceIndex < 0x0A)
                            deviceByte = (byte)(ts.TSIDeviceIndex + 0x30);
                        else if (ts.TSIDeviceIndex < 0x24)
                            deviceByte = (byte)(0x41 + ts.TSIDeviceIndex - 0x0A);
                        else
                            deviceByte = 0x2f; //device type will be in next bytes.

                        ArrayOps.ByteAppend(ref s, deviceByte);

                        // Section start and width take two hex digits each. Start 3 with width 16
                        // gives 0310, and a removal of the same section gives 0300.
                        ArrayOps.ByteAppend(ref s, String.Format("{0:X2}{1:X2}",
                            displayUnit.SectionStart, removeDevice ? 0 : displayUnit.SectionWidth));

                        if (sendAsScreenDevice)
                        {
                            name = displayUnit.Name;
                        }
                        else
                        {
                            // Unless the unit is sent as a screen device, the name is formatted
                            // from the template's DeviceID. That may be the dynamic display
                            // template swapped in above.
                            name = displayUnit.FormatStatusDeviceNameOnTSI(ts.DeviceID);    
                        }

                        ArrayOps.ByteAppendSZ(ref s, (Config.AddStatusDevicePrefix ? outputNamespacePrefix[UMD_PREFIX] : "") + name);
                        // After the '/' character the index follows the name, so index 40 is
                        // appended as 28.
                        if (deviceByte == 0x2f)
                        {
                            ArrayOps.ByteAppend(ref s, string.Format("{0:X2}", ts.TSIDeviceIndex));
                        }

                        AddETX(ref s);

                        Trace.TraceEvent("Sending Display Unit [section " + displayUnit.Section.ToString() + "] ->");
                        Trace.WriteBytes(s);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }
   
            return s;
        }

        /// <summary>
        /// Builds an SD frame for a network display unit: preamble, device character, section start
        /// and width, IP address in hex with an optional port, then name and optional index.
        /// </summary>
        public byte[] UpdateDisplayUnitIP(UMDDevice displayUnit, bool removeDevice, IPAddress ip, bool sendAsScreenDevice)
        {
            string name;
            byte[] s = new byte[0];
            try
            {
                if (!displayUnit.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    PortDevice port = PortDeviceList.GetPortDevice(displayUnit.PortName, PortDeviceType.UMD);
                    int ndx = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;

                    if (ndx >= 0)
                    {
                        // Unlike UpdateDisplayUnit, the preamble here always uses the unit's own
                        // section and is written before the template is checked. A missing
                        // template returns an empty array.
                        DisplayUnitPreamble(ref s, "SD", displayUnit, displayUnit.Section);

                        StatusDeviceTemplate.StatusDeviceInfo ts = (StatusDeviceTemplate.StatusDeviceInfo)port.deviceInfo;

                        if (null == ts)
                        {
                            return new byte[0];
                        }

                        // If this port holds a screen device and it is not sent as one, use the
                        // status device template of its dynamic display instead
                        if (!sendAsScreenDevice && ts.IsScreenDevice == true)
                        {
                            ts = (StatusDeviceTemplate.StatusDeviceInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[ts.DynamicDisplayID];
                        }

                        byte deviceByte;
                        // Uses the same index-to-character mapping as UpdateDisplayUnit, including
                        // the '/' case for indexes of 36 and above.
                        if (ts.TSIDeviceIndex < 0x0A)
                            deviceByte = (byte)(ts.TSIDeviceIndex + 0x30);
                        else if (ts.TSIDeviceIndex < 0x24)
                            deviceByte = (byte)(0x41 + ts.TSIDeviceIndex - 0x0A);
                        else
                            deviceByte = 0x2f;

                        ArrayOps.ByteAppend(ref s, deviceByte); 
                        ArrayOps.ByteAppend(ref s, String.Format("{0:X2}{1:X2}",
                            displayUnit.SectionStart, removeDevice ? 0 : displayUnit.SectionWidth));

                        // The IP address follows the section fields in hex. A colon and the port
                        // in hex may follow it, as decided below.
                        ArrayOps.ByteAppend(ref s, ip.Hex);
                        if (ip.HasPort())
                        {
                            // Without the override, the port is sent only when it differs from the
                            // port type's default primary network port: 5001 against a default of
                            // 5000 is sent, and 5000 is not. With the override, any non-empty port
                            // is sent.
                            if (!port.OverridePrimaryIPPort)
                            {
                                if (!String.IsNullOrEmpty(ip.PortValue))
                                {
                                    if (port.PortUsage.DefaultPrimaryNetworkPort.ToString() != ip.PortValue)
                                    {
                                        ArrayOps.ByteAppend(ref s, ":" + ip.PortValueHex);
                                    }
                                }
                            }
                            else // OverridePrimaryIPPort IS true
                            {
                                if (!String.IsNullOrEmpty(ip.PortValue))
                                {
                                    ArrayOps.ByteAppend(ref s, ":" + ip.PortValueHex);
                                }
                            }
                        }

                        if (sendAsScreenDevice)
                        {
                            name = displayUnit.Name;
                        }
                        else
                        {
                            name = displayUnit.FormatStatusDeviceNameOnTSI(ts.DeviceID);
                        }

                        ArrayOps.ByteAppendSZ(ref s, (Config.AddStatusDevicePrefix ? outputNamespacePrefix[UMD_PREFIX] : "") + name);
                        if (deviceByte == 0x2f)
                        {
                            ArrayOps.ByteAppend(ref s, string.Format("{0:X2}", ts.TSIDeviceIndex));
                        }

                        AddETX(ref s);

                        Trace.TraceEvent("Sending Display Unit (w/IP) [section " + displayUnit.Section.ToString() + "] ->");
                        Trace.WriteBytes(s);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds an SC frame carrying a display unit's raw control expression and the anchor and
        /// edit positions of a selection.
        /// </summary>
        public byte[] UpdateDisplayUnitDeviceControl(UMDDevice displayUnit, StatusDeviceControlSelection statusSelection)
        {
            byte[] s = new byte[0];

            try
            {
                if (!displayUnit.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    PortDevice port = PortDeviceList.GetPortDevice(displayUnit.PortName, PortDeviceType.UMD);
                    int ndx = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;

                    if (ndx >= 0)
                    {
                        StatusDeviceTemplate.StatusDeviceInfo ts = (StatusDeviceTemplate.StatusDeviceInfo)port.deviceInfo;

                        if (null == ts)
                        {
                            // With no template the method returns before writing anything, so the
                            // result is empty.
                            return s;
                        }

                        // If this port holds a screen device, use the status device template
                        // of its dynamic display instead
                        if (true == ts.IsScreenDevice)
                        {
                            ts = (StatusDeviceTemplate.StatusDeviceInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[ts.DynamicDisplayID];
                        }

                        // As in UpdateDisplayUnit, legacy index 13 uses section 1. The anchor and
                        // edit positions then take four hex digits each, so 5 and 12 give
                        // 0005000C.
                        if (ts.LegacyDeviceIndex != 13)
                        {
                            DisplayUnitPreamble(ref s, "SC", displayUnit, displayUnit.Section);
                        }
                        else
                        {
                            DisplayUnitPreamble(ref s, "SC", displayUnit, 1);
                        }

                        ArrayOps.ByteAppendSZ(ref s, displayUnit.RawExpression);
                        ArrayOps.ByteAppend(ref s, String.Format("{0:X4}{1:X4}",
                            statusSelection.AnchorPosition, statusSelection.EditPosition));

                        AddETX(ref s);

                        Trace.TraceEvent("Sending Display Unit Control [section " + displayUnit.Section.ToString() + "] ->");
                        Trace.WriteBytes(s);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds an SA frame for a display unit with a fixed attribute payload after the preamble.
        /// </summary>
        public byte[] UpdateDisplayUnitDeviceAttribute(UMDDevice displayUnit)
        {
            byte[] s = new byte[0];

            try
            {
                if (!displayUnit.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    PortDevice port = PortDeviceList.GetPortDevice(displayUnit.PortName, PortDeviceType.UMD);
                    int ndx = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;

                    if (ndx >= 0)
                    {
                        StatusDeviceTemplate.StatusDeviceInfo ts = (StatusDeviceTemplate.StatusDeviceInfo)port.deviceInfo;

                        if (null == ts)
                        {
                            return s;
                        }

                        // If this port holds a screen device, use the status device template
                        // of its dynamic display instead
                        if (true == ts.IsScreenDevice)
                        {
                            ts = (StatusDeviceTemplate.StatusDeviceInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[ts.DynamicDisplayID];
                        }

                        if (ts.LegacyDeviceIndex != 13)
                        {
                            DisplayUnitPreamble(ref s, "SA", displayUnit, displayUnit.Section);
                        }
                        else
                        {
                            DisplayUnitPreamble(ref s, "SA", displayUnit, 1);
                        }

                        // The payload is fixed. Formatting 0 with X2 and the other zeros gives the
                        // text "000 0 0 0 ", whose trailing space comes from the empty last
                        // argument.
                        ArrayOps.ByteAppendSZ(ref s, String.Format("{0:X2}{1} {2} {3} {4} {5}",
                            0, 0, 0, 0, 0, ""));

                        AddETX(ref s);

                        Trace.TraceEvent("Sending Display Unit Attribute [section " + displayUnit.Section.ToString() + "] ->");
                        Trace.WriteBytes(s);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Writes command, interface character and port index digit, then the output address as
        /// three hex digits. The address is the device address minus the port's GPI base plus the
        /// indicator address, so 272 - 256 + 3 = 19 gives 013.
        /// </summary>
        void GPIOutputPreamble(ref byte[] s, String command,
            StatusIndicatorOutputs statusOutput, ParallelInterfaceDevice device)
        {
            try
            {
                int ndx1 = Convert.ToInt32(device.Port.TSISystem.InterfaceNumber) - 1;

                if (ndx1 >= 0)
                {
                    char interfaceChar = TSCTables.InterfaceIDList[ndx1];

                    int cDigit;
                    // Any non-null PrimaryCOMPort is parsed here, so COM1 gives index 0. A null
                    // name also gives index 0.
                    if (device.Port.PrimaryCOMPort != null)
                    {
                        cDigit = Convert.ToInt32(device.Port.PrimaryCOMPort.Substring(3)) - 1;
                    }
                    else cDigit = 0;

                    int baseAddress = Convert.ToInt32(device.Port.GPIBaseAddress);
                    int deviceAddr = Convert.ToInt32(device.Address);
                    int indicatorAddr = Convert.ToInt32(statusOutput.Address);

                    ArrayOps.ByteAppend(ref s, String.Format("{0}{1}{2:X}", command, interfaceChar, TSCTables.PortIndexList[cDigit]));
                    ArrayOps.ByteAppendSZ(ref s, String.Format("{0:X3}", deviceAddr - baseAddress + indicatorAddr));
                }
            }
            catch (Exception ex)
            {
                // Failures are logged but not rethrown, so the caller keeps appending to whatever
                // part of the preamble was written.
                Trace.WriteException(ex, false);
            }
        }

        /// <summary>
        /// Builds an SD frame defining one GPI output or RCP LED. It uses one of two addressing
        /// schemes, chosen by device type, and a device character taken from a template.
        /// </summary>
        public byte[] UpdateGPIOutput(StatusIndicatorOutputs statusOutput, bool removeDevice, ParallelInterfaceDevice device, PortAddressMapper startPortAddress)
        {
            byte[] s = new byte[0];

            char interfaceChar;

            // Output definitions use protocol letter S. UpdateParallel4212Device uses R for the
            // device itself.
            char GPIOProtocol = 'S'; // 'L', 'S'

            int resDevNdx = 0;

            byte deviceByte;
            int deviceIndex = -1;

            try
            {
                // Each guard returns an empty array: no output, a read-only output that is not
                // transmitted, a device without port, TSISystem or address mapper, or an interface
                // number below 1.
                if (null == statusOutput)
                {
                    return s;
                }

                if (statusOutput.ReadOnly && false == Config.TransmitReadOnlyEntries)
                {
                    return s;
                }

                if (null == device || null == device.Port || null == device.Port.TSISystem || null == startPortAddress)
                {
                    return s;
                }

                int ndx1 = Convert.ToInt32(device.Port.TSISystem.InterfaceNumber) - 1;
                if (ndx1 < 0)
                {
                    return s;
                }

                //set device byte which should match on the console, pickup sources and destinations
                if (device.Port.Type == PortDeviceType.ROUTER || device.Port.Type == PortDeviceType.GENERIC 
                                                              || device.Port.Type == PortDeviceType.RCP) //RCPs are treated as routers
                {
                    // Router, generic and RCP ports read the index from the resource device
                    // template. Every other port type reads it from the status device template in
                    // the else branch.
                    deviceIndex = device.Port.GetResourceDeviceInfo().TSIDeviceIndex;                                                
                }
                else
                {
                    deviceIndex = device.Port.GetStatusDeviceInfo().TSIDeviceIndex;
                }

                if (deviceIndex < 0x0A)
                    deviceByte = (byte)(deviceIndex + 0x30);
                else if (deviceIndex < 0x24)
                    deviceByte = (byte)(0x41 + (deviceIndex - 0x0A));
                else
                    deviceByte = 0x2f; //device type will be in next bytes

                // 4211, RCP and virtual serial GPI devices use the shared preamble addressing and
                // the RCP~ or GPI~ prefix. All other devices are addressed relative to the mapped
                // base address and use the TXI~ prefix. They take their character from the
                // template linked by GPIOutputDeviceID.
                if (device.DeviceType == ParallelInterfaceDeviceType.PARALLEL_4211
                                    || device.DeviceType == ParallelInterfaceDeviceType.RCP 
                                    || device.Port.Type == PortDeviceType.VIRTUAL_GPI_SERIAL)
                {
                    GPIOutputPreamble(ref s, "SD", statusOutput, device);

                    ArrayOps.ByteAppend(ref s, deviceByte);
                    // resDevNdx stays 0, so the first field is 00. The size follows as two hex
                    // digits, or 00 when the output is being removed.
                    ArrayOps.ByteAppendSZ(ref s, String.Format("{0:X2}{1:X2}{2}",
                        resDevNdx, removeDevice ? 0 : Convert.ToInt32(statusOutput.Size),
                        (Config.AddStatusDevicePrefix ? device.DeviceType == ParallelInterfaceDeviceType.RCP ? outputNamespacePrefix[RCP_PREFIX] : outputNamespacePrefix[GPI_PREFIX] : "") + statusOutput.Name));
                }
                else
                {
                    interfaceChar = TSCTables.InterfaceIDList[ndx1];

                    // The address is the device address minus the base mapped for this TSI and
                    // port, plus the sink address, as four hex digits. For example, 0x210 - 0x200
                    // + 4 gives 0014.
                    int inPort = startPortAddress.GetBaseAddress(device.Port.TSIName, device.Port.PrimaryPortIdx);
                    int devAddr = Convert.ToInt32(device.Address);
                    int sinkAddr = Convert.ToInt32(statusOutput.Address);

                    ArrayOps.ByteAppendSZ(ref s, String.Format("SD{0}0{1}{2:X4}",
                        interfaceChar,
                        GPIOProtocol,
                        (devAddr - inPort + sinkAddr)
                        ));

                    StatusDeviceTemplate.StatusDeviceInfo ts = device.Port.GetStatusDeviceInfo();
                    if(!string.IsNullOrEmpty(ts.GPIOutputDeviceID))
                    {
                        ts = frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceInfoByGPIOutDevID(ts.GPIOutputDeviceID);
                        // The linked template replaces the port's own, and TCP devices use its
                        // TCPDeviceIndex instead of TSIDeviceIndex. When GPIOutputDeviceID is
                        // empty, an error is logged and the character computed from the port's
                        // template is kept.
                        deviceIndex = device.IsTCP ? ts.TCPDeviceIndex : ts.TSIDeviceIndex;
                        if (deviceIndex < 0x0A)
                            deviceByte = (byte)(deviceIndex + 0x30);
                        else if (deviceIndex < 0x24)
                            deviceByte = (byte)(0x41 + (deviceIndex - 0x0A));
                        else
                            deviceByte = 0x2f; //device type will be in next bytes
                    }
                    else
                    {
                        Trace.LogError("No corresponding GPI Output Device ID was found for status device "
                                          + device.PortName + ". Check StatusDevice.dev file.");
                    }

                    ArrayOps.ByteAppend(ref s, deviceByte);
                    ArrayOps.ByteAppendSZ(ref s, String.Format("{0:X2}{1:X2}{2}",
                        resDevNdx, removeDevice ? 0 : Convert.ToInt32(statusOutput.Size),
                        (Config.AddStatusDevicePrefix ? outputNamespacePrefix[TXI_PREFIX] : "") + statusOutput.Name));

                }

                // After '/', the index that chose the character is appended. In the second branch
                // that index may come from the linked template.
                if (deviceByte == 0x2f)
                {
                    ArrayOps.ByteAppend(ref s, String.Format("{0:X2}", deviceIndex));
                }

                AddETX(ref s);

                Trace.TraceEvent("Sending GPI Output/RCP LED define ->");
                Trace.WriteBytes(s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds an SC frame carrying a GPI output's raw control expression, addressed the same
        /// way as the matching definition frame.
        /// </summary>
        public byte[] UpdateGPIOutputControl(StatusIndicatorOutputs statusOutput, ParallelInterfaceDevice device, PortAddressMapper startPortAddress)
        {
            byte[] s = new byte[0];

            char interfaceChar;

            char GPIOProtocol = 'S'; // 'L', 'S'

            try
            {
                if (null == statusOutput)
                {
                    return s;
                }

                if (statusOutput.ReadOnly && false == Config.TransmitReadOnlyEntries)
                {
                    return s;
                }

                if (null == device || null == device.Port || null == device.Port.TSISystem || null == startPortAddress)
                {
                    return s;
                }

                int ndx1 = Convert.ToInt32(device.Port.TSISystem.InterfaceNumber) - 1;
                if (ndx1 < 0)
                {
                    return s;
                }

                // 4212 devices and virtual TCP/IP GPI ports use protocol S addressing and end with
                // 00000000. All others use the shared preamble and end with FFFFFFFF, because X2
                // applied to 0xFFFF still prints all four digits.
                if (device.DeviceType == ParallelInterfaceDeviceType.PARALLEL_4212
                                    || device.Port.Type == PortDeviceType.VIRTUAL_GPI_TCPIP)
                {
                    interfaceChar = TSCTables.InterfaceIDList[ndx1];

                    int inPort = startPortAddress.GetBaseAddress(device.Port.TSIName, device.Port.PrimaryPortIdx);
                    int devAddr = Convert.ToInt32(device.Address);
                    int sinkAddr = Convert.ToInt32(statusOutput.Address);

                    ArrayOps.ByteAppendSZ(ref s, String.Format("SC{0}0{1}{2:X4}",
                        interfaceChar,
                        GPIOProtocol,
                        (devAddr - inPort + sinkAddr)
                        ));
                    ArrayOps.ByteAppendSZ(ref s, statusOutput.RawExpression);
                    ArrayOps.ByteAppend(ref s, String.Format("{0:X4}{1:X4}",
                        0, 0));
                }
                else
                {
                    GPIOutputPreamble(ref s, "SC", statusOutput, device);
                    ArrayOps.ByteAppendSZ(ref s, statusOutput.RawExpression);
                    ArrayOps.ByteAppend(ref s, String.Format("{0:X2}{1:X2}",
                        (ushort)0xFFFF, (ushort)0xFFFF));
                }

                AddETX(ref s);

                Trace.TraceEvent("Sending GPI Out control ->");
                Trace.WriteBytes(s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds an SD frame defining a whole 4212 parallel device: protocol R address, device
        /// character, size, IP address and name.
        /// </summary>
        public byte[] UpdateParallel4212Device(ParallelInterfaceDevice device, PortAddressMapper startPortAddress)
        {
            byte[] s = new byte[0];

            char interfaceChar;

            char GPIOProtocol = 'R'; // 'L', 'S'

            try
            {
                if (!device.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    byte deviceByte;
                    PortDevice port = device.Port;

                    // The device position is its address minus the mapped base, written as four
                    // hex digits with no per-output offset.
                    int inPort = startPortAddress.GetBaseAddress(port.TSIName, port.PrimaryPortIdx);
                    int devAddr = Convert.ToInt32(device.Address);

                    int ndx = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;  // 0-15
                    if (ndx >= 0)
                    {
                        int deviceTemplateIndex;
                        StatusDeviceTemplate.StatusDeviceInfo sdt = port.GetStatusDeviceInfo();

                        // TCP devices use the template's TCPDeviceIndex and others use its
                        // TSIDeviceIndex. The same value is appended after the name when the
                        // character is '/'.
                        deviceTemplateIndex = device.IsTCP ? sdt.TCPDeviceIndex : sdt.TSIDeviceIndex;

                        if (deviceTemplateIndex < 0x0A)
                            deviceByte = (byte)(deviceTemplateIndex + 0x30);
                        else if (deviceTemplateIndex < 0x24)
                            deviceByte = (byte)(0x41 + (deviceTemplateIndex - 0x0A));
                        else
                            deviceByte = 0x2F; //next bytes determine device type
                        
                        
                        interfaceChar = TSCTables.InterfaceIDList[ndx];

                        ArrayOps.ByteAppendSZ(ref s, String.Format("SD{0}0{1}{2:X4}",
                            interfaceChar,
                            GPIOProtocol,
                            devAddr - inPort));

                        IPAddress ip = new IPAddress(device.ParallelIPAddress);

                        ArrayOps.ByteAppend(ref s, deviceByte);
                        // The payload is 00, the device size as two hex digits, the parallel IP
                        // address in hex, then the name with an optional TXI~ prefix. Tracing runs
                        // even when the interface check fails and nothing was built.
                        ArrayOps.ByteAppendSZ(ref s, String.Format("{0:X2}{1:X2}{2}{3}",
                            0x00, Convert.ToInt32(device.Size), ip.Hex,
                            (Config.AddStatusDevicePrefix ? outputNamespacePrefix[TXI_PREFIX] : "") + device.Name
                            ));
                        if(deviceByte == 0x2f)
                        {
                            ArrayOps.ByteAppend(ref s, string.Format("{0:X2}", deviceTemplateIndex));
                        }
                        AddETX(ref s);
                    }

                    Trace.TraceEvent("Sending 4212 device definition ->");
                    Trace.WriteBytes(s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds an SD frame defining one virtual GPI device. The caller's deviceIdx is encoded as
        /// a letter in the address field.
        /// </summary>
        public byte[] UpdateVirtualGPIDevice(ParallelInterfaceDevice device, int deviceIdx, PortAddressMapper startPortAddress)
        {
            byte[] s = new byte[0];

            try
            {
                if (!device.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    char interfaceChar;

                    byte deviceByte;
                    PortDevice port = device.Port;

                    int inPort = startPortAddress.GetBaseAddress(port.TSIName, port.PrimaryPortIdx);
                    int devAddr = Convert.ToInt32(device.Address);

                    int ndx = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;  // 0-15
                    if (ndx >= 0)
                    {
                        StatusDeviceTemplate.StatusDeviceInfo sdt = port.GetStatusDeviceInfo();

                        if(sdt.TSIDeviceIndex < 0x0A)
                            deviceByte = (byte)(sdt.TSIDeviceIndex + 0x30);
                        else if(sdt.TSIDeviceIndex < 0x24)
                            deviceByte = (byte)(0x41 + (sdt.TSIDeviceIndex - 0x0A));
                        else
                            deviceByte = 0x2F; //next bytes determine device type

                        interfaceChar = TSCTables.InterfaceIDList[ndx];
                        // The port index is fixed at PortIndexList[1]. The character after it is
                        // 'a' plus deviceIdx, so deviceIdx 2 gives 'c'. The size field below is
                        // fixed at 01.
                        int portIndex = 1;

                        ArrayOps.ByteAppendSZ(ref s, String.Format("SD{0}{1:X}{2}{3:X4}",
                            interfaceChar,
                            TSCTables.PortIndexList[portIndex],
                            // Add "a" as first char to identify custom virtual GPI output deviceIndex
                            (char)(0x61 + deviceIdx),
                            devAddr - inPort));

                        IPAddress ip = new IPAddress(device.ParallelIPAddress);

                        ArrayOps.ByteAppend(ref s, deviceByte);
                        ArrayOps.ByteAppendSZ(ref s, String.Format("{0:X2}{1:X2}{2}{3}",
                            0x00, 0x01, ip.Hex,
                            (Config.AddStatusDevicePrefix ? outputNamespacePrefix[TXI_PREFIX] : "") + device.Name
                            ));
                        if(deviceByte == 0x2F)
                        {
                            ArrayOps.ByteAppend(ref s, string.Format("{0:X2}", sdt.TSIDeviceIndex));
                        }
                        AddETX(ref s);
                    }

                    Trace.TraceEvent("Sending Virtual GPI device definition ->");
                    Trace.WriteBytes(s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        public byte[] UpdateParallelPortAddresses(PortAddressMapper virtualMap)
        {
            IDictionaryEnumerator enumer1, enumer2;
               
            int ndx = 0;
            char interfaceChar;
            byte[] s = new byte[0];

            try
            {
                // Nothing is built for a null or empty map. Otherwise one DG frame is appended per
                // TSI system found by name, each ending in ETX, so the returned array may hold
                // several frames back to back. Unknown system names are skipped.
                if (null != virtualMap && virtualMap.TSIMap.Count > 0)
                {
                    enumer1 = virtualMap.TSIMap.GetEnumerator();
                    while (enumer1.MoveNext())
                    {
                        TSISystem ts = TSISystemList.GetTSISystem((string)enumer1.Key);
                        if (ts == null)
                        {
                            continue;
                        }

                        ndx = Convert.ToInt32(ts.InterfaceNumber) - 1;  // 0-15
                        interfaceChar = TSCTables.InterfaceIDList[ndx];  // 0=0x30, 15=0x3F
                        ArrayOps.ByteAppend(ref s, String.Format("DG{0}", interfaceChar));

                        enumer2 = ((Hashtable)(enumer1.Value)).GetEnumerator();
                        while (enumer2.MoveNext())
                        {
                            // Each entry is the port key, parsed from a string and written in hex,
                            // followed by the base address as four hex digits. Key "3" with 256
                            // gives 30100. Entries follow Hashtable enumeration order, which is
                            // not defined.
                            ArrayOps.ByteAppend(ref s, String.Format("{0:X}{1:X4}",
                                Convert.ToInt32((string)enumer2.Key),
                                (int)enumer2.Value));
                        }

                        ArrayOps.ByteAppendSZ(ref s, null);
                        AddETX(ref s);
                    }

                    Trace.TraceEvent("Sending parallel interface address ->");
                    Trace.WriteBytes(s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }
        // Build variable request - common to text override and static variable commands
        byte[] BuildStaticVariableRequest(UMDDevice umd, string variableName, string value)
        {
            char deviceChar = 'S';

            int ndx1;
            char interfaceChar;
            byte[] s = new byte[0];

            try
            {
                // The frame is VS, the variable name and the value, then the interface character
                // plus 'S' plus the formatted device name, then the display preamble. A unit
                // without port or TSISystem yields an empty array.
                if (!umd.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    if (umd.Port != null && umd.Port.TSISystem != null)
                    {
                        ndx1 = Convert.ToInt32(umd.Port.TSISystem.InterfaceNumber) - 1;
                        interfaceChar = TSCTables.InterfaceIDList[ndx1];  // 0=0x30, 15=0x3F

                        ArrayOps.ByteAppend(ref s, "VS");
                        ArrayOps.ByteAppendSZ(ref s, variableName);
                        // value should always be truncated (if it needs to be) in the formtable
                        // so that the total string length isn't too long
                        ArrayOps.ByteAppendSZ(ref s, value);

                        // A missing template returns an empty array.
                        StatusDeviceTemplate.StatusDeviceInfo ts = (StatusDeviceTemplate.StatusDeviceInfo)umd.Port.deviceInfo;

                        if (null == ts)
                        {
                            return new byte[0];
                        }

                        // If this port holds a screen device, use the status device template
                        // of its dynamic display instead
                        if (true == ts.IsScreenDevice)
                        {
                            ts = (StatusDeviceTemplate.StatusDeviceInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[ts.DynamicDisplayID];
                        }

                        // The name is formatted from the template's DeviceID after any screen
                        // device swap. It gets the UMD~ prefix when Config.AddStatusDevicePrefix
                        // is set.
                        String name = umd.FormatStatusDeviceNameOnTSI(ts.DeviceID);

                        ArrayOps.ByteAppendSZ(ref s, String.Format("{0}{1}{2}",
                            interfaceChar, deviceChar, (Config.AddStatusDevicePrefix ? outputNamespacePrefix[UMD_PREFIX] : "") + name));
                        ArrayOps.ByteAppendSZ(ref s, GenerateDisplayUnitPreamble(umd, umd.Section));

                        AddETX(ref s);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Sends the unit's ControlOverride as the value of the static variable __TEXT, using the
        /// shared VS builder.
        /// </summary>
        public byte[] UpdateStatusDeviceOverride(UMDDevice umd)
        {
            byte[] s = BuildStaticVariableRequest(umd, "__TEXT", umd.ControlOverride);

            Trace.TraceEvent("Sending Status Device __TEXT override ->");
            Trace.WriteBytes(s);

            return s;
        }

        /// <summary>
        /// Sends any variable name and value through the same VS builder as the text override, and
        /// only the trace text differs.
        /// </summary>
        public byte[] UpdateStatusDeviceStaticVariable(UMDDevice umd, string variableName, string value)
        {
            byte[] s = BuildStaticVariableRequest(umd, variableName, value);

            Trace.TraceEvent("Sending Status Device Static Variable ->");
            Trace.WriteBytes(s);

            return s;
        }

        /// <summary>
        /// Builds a DS frame for a destination's name with a zero signal count and empty fields.
        /// </summary>
        public byte[] ClearTallyDestination(Destination dest, TallyTypeIndex tallyTypeIndex)
        {
            byte[] s = new byte[0];

            try
            {
                if (!dest.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    ArrayOps.ByteAppend(ref s, "DS");

                    ArrayOps.ByteAppendSZ(ref s, dest.Name);
                    SignalUsageType signalUsage = SignalUsageType.SIGNAL_NORMAL;
                    // Program tallies are sent with on-air usage and preset tallies with next-air
                    // usage. Any other type is sent as normal. The count is 000, and both
                    // following fields are empty.
                    if (TallyTypeIndex.PROGRAM_IDX == tallyTypeIndex)
                    {
                        signalUsage = SignalUsageType.SIGNAL_ONAIR;
                    }
                    else if (TallyTypeIndex.PRESET_IDX == tallyTypeIndex)
                    {
                        signalUsage = SignalUsageType.SIGNAL_NEXTAIR;
                    }
                    ArrayOps.ByteAppendSZ(ref s, String.Format("{0}{1:X3}{2}", (int)signalUsage, 0, ""));
                    ArrayOps.ByteAppendSZ(ref s, "");

                    AddETX(ref s);

                    Trace.TraceEvent("Sending Clear Tally Destination ->");
                    Trace.WriteBytes(s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds a DS frame naming signalName with a zero count. It is followed either by the
        /// destination's resource device and leveled output, or by empty fields when no destination
        /// is given.
        /// </summary>
        public byte[] UpdateTallyDestination(Destination dest, string signalName, TallyTypeIndex tallyTypeIndex)
        {
            byte[] s = new byte[0];

            try
            {
                if (null != dest && dest.ReadOnly && !Config.TransmitReadOnlyEntries) return s;
                ArrayOps.ByteAppend(ref s, "DS");
                ArrayOps.ByteAppendSZ(ref s, signalName);
                // The usage digit comes from the tally type by the same mapping as
                // ClearTallyDestination.
                SignalUsageType signalUsage = SignalUsageType.SIGNAL_NORMAL;
                if (TallyTypeIndex.PROGRAM_IDX == tallyTypeIndex)
                {
                    signalUsage = SignalUsageType.SIGNAL_ONAIR;
                }
                else if (TallyTypeIndex.PRESET_IDX == tallyTypeIndex)
                {
                    signalUsage = SignalUsageType.SIGNAL_NEXTAIR;
                }

                // A null destination sends the empty clearing form. A read-only destination that
                // is not transmitted returns an empty array (checked above).
                if (null != dest)
                {
                    if (!dest.ReadOnly || Config.TransmitReadOnlyEntries)
                    {
                        // IOSpec splits DeviceOutput. The output name gets its level in brackets,
                        // and the resource device shares one field with the usage digit and the
                        // 000 count.
                        IOSpec ios = new IOSpec(dest.DeviceOutput);
                        String level = ios.IO;
                        
                        if (!String.IsNullOrEmpty(ios.Level))
                        {
                            level = level + "[" + ios.Level + "]";
                        }

                        ArrayOps.ByteAppendSZ(ref s, String.Format("{0}{1:X3}{2}", (int)signalUsage, 0, ios.ResourceDevice)); //sigCount always 0
                        ArrayOps.ByteAppendSZ(ref s, level);

                        AddETX(ref s);
                    }
                }
                else
                {
                    ArrayOps.ByteAppendSZ(ref s, String.Format("{0}{1:X3}{2}", (int)signalUsage, 0, ""));
                    ArrayOps.ByteAppendSZ(ref s, "");

                    AddETX(ref s);
                }

                Trace.TraceEvent("Sending Tally Destination ->");
                Trace.WriteBytes(s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }
   
            return s;
        }

        /// <summary>
        /// Builds a TA frame listing the device outputs of every destination assigned to one tally
        /// type of one tally area.
        /// </summary>
        public byte[] UpdateTallyArea(TSISystem tsiSystem, int tallyAreaIdx, int tallyTypeIdx,
                                      TallyArea tallyArea, bool clearFlag)
        {
            byte[] s = new byte[0];
            List<Destination> dl = null;

            try
            {
                if (null != tallyArea)
                {
                    // tallyTypeIdx is 1-based here and indexes _entryTable at tallyTypeIdx - 1. A
                    // clear request sends an empty list with tally type 0. A null area without
                    // clearFlag sends nothing.
                    TallyAreaEntry taEntry = tallyArea._entryTable[tallyTypeIdx - 1];
                    if (taEntry.ReadOnly == false || Config.TransmitReadOnlyEntries == true)   // send Read Only tallyareas/tally types if config says to
                    {
                        if (clearFlag == true)
                        {
                            dl = new List<Destination>();
                            tallyTypeIdx = 0;
                        }
                        else
                        {
                            dl = taEntry._destinationList;
                        }
                    }
                }
                else if (clearFlag == true)
                {
                    dl = new List<Destination>();
                    tallyTypeIdx = 0;
                }

                if (null != dl)
                {
                    int ndx = Convert.ToInt32(tsiSystem.InterfaceNumber) - 1;
                    if (ndx >= 0)
                    {
                        char interfaceChar = TSCTables.InterfaceIDList[ndx];
                        // Only non-null destinations are counted and listed, so the count field
                        // matches the entries that follow.
                        int destCount = 0;
                        foreach (Destination dest in dl)
                        {
                            if (dest != null)
                            {
                                destCount++;
                            }
                        }

                        // Area, type and count are lowercase two-digit hex. Area 3, type 2 and 10
                        // destinations give 03020a after TA and the interface character.
                        ArrayOps.ByteAppend(ref s, String.Format("TA{0}{1:x2}{2:x2}{3:x2}",
                        interfaceChar, tallyAreaIdx, tallyTypeIdx, destCount));

                        foreach (Destination dest in dl)
                        {
                            if (dest != null)
                            {
                                ArrayOps.ByteAppendSZ(ref s, dest.DeviceOutput);
                            }
                        }
                        AddETX(ref s);

                        Trace.TraceEvent("Sending Tally Area ->");
                        Trace.WriteBytes(s);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds a VC frame holding a global variable's name and expression, skipped for read-only
        /// variables unless configured.
        /// </summary>
        public byte[] UpdateGlobalExpressions(GlobalExpression variable)
        {
            byte[] s = new byte[0];

            try
            {
                if (!variable.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    ArrayOps.ByteAppend(ref s, "VC");
                    ArrayOps.ByteAppendSZ(ref s, variable.Name);
                    ArrayOps.ByteAppendSZ(ref s, variable.Expression);

                    AddETX(ref s);

                    Trace.TraceEvent("Sending Variable Control ->");
                    Trace.WriteBytes(s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds a PRR frame holding a router's redirect styles and its create-all and
        /// non-volatile crosspoint flags.
        /// </summary>
        public byte[] UpdatePropertiesRouter(PortDevice routerPort, bool delete, bool enableS, bool enableL, bool createsAllInputs, bool createsAllOutputs, bool NonVolatileXpt)
        {
            byte[] s = new byte[0];

            try
            {
                if (!routerPort.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    ArrayOps.ByteAppend(ref s, String.Format("PRR{0}{1}", (int)2, delete ? "1" : "0")); //PROPERTIES_MESSAGE_VER
                    ArrayOps.ByteAppendSZ(ref s, routerPort.Name);

                    RedirectItemStyle redirectL = RedirectItemStyle.NONE;
                    RedirectItemStyle redirectS = RedirectItemStyle.NONE;

                    // For the DA device with Config.CreateAllSourceOverride set, both create-all
                    // flags are forced on before encoding, whatever the caller passed.
                    if (routerPort.Name == Session.DADeviceName && Config.CreateAllSourceOverride)
                    {
                        //if this is the DA device, and config.createallsourceoverride are both true, always upload all as true regardless of dev defintion file
                        createsAllInputs = createsAllOutputs = true;
                    }
                    // enableS and enableL select the short and long name redirect styles
                    // independently. The five trailing digits are the two style values followed by
                    // three 0 or 1 flags.
                    if (!enableS && !enableL)
                    {
                        redirectS = RedirectItemStyle.NONE;
                        redirectL = RedirectItemStyle.NONE;
                    }
                    else if (enableS && enableL)
                    {
                        redirectS = RedirectItemStyle.SHORT_NAME;
                        redirectL = RedirectItemStyle.LONG_NAME;
                    }
                    else if (enableS)
                    {
                        redirectS = RedirectItemStyle.SHORT_NAME;
                        redirectL = RedirectItemStyle.NONE;
                    }
                    else if (enableL)
                    {
                        redirectS = RedirectItemStyle.NONE;
                        redirectL = RedirectItemStyle.LONG_NAME;
                    }

                    ArrayOps.ByteAppend(ref s, String.Format("{0}{1}{2}{3}{4}",
                        (int)redirectS, (int)redirectL, createsAllInputs ? 1 : 0,
                        createsAllOutputs ? 1 : 0, NonVolatileXpt ? 1 : 0));

                    AddETX(ref s);

                    Trace.TraceEvent("Sending Properties (Router) >");
                    Trace.WriteBytes(s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds a PRI or PRO frame holding an item's modified flags, delete marker, leveled name,
        /// short and long names, redirect halves and input type.
        /// </summary>
        public byte[] UpdatePropertiesIO(ResourceItemIO item, ResourceItemType ioType,
                                         String deviceName, String level, bool delete)
        {
            byte[] s = new byte[0];

            try
            {
                if (!item.ReadOnly || Config.TransmitReadOnlyEntries)
                {
                    // NONE and UNKNOWN send no redirect, SHORT_NAME and LONG_NAME send only that
                    // half, and any other style sends both.
                    RedirectItemStyle style = ResourceItem.GetRedirectStyle(item.RedirectStyle);
                    RedirectItemStyle nS;
                    RedirectItemStyle nL;
                    int iFlags = 0;

                    if (RedirectItemStyle.NONE == style || RedirectItemStyle.UNKNOWN == style)
                    {
                        nS = RedirectItemStyle.NONE;
                        nL = RedirectItemStyle.NONE;
                    }
                    else if (RedirectItemStyle.SHORT_NAME == style)
                    {
                        nS = RedirectItemStyle.SHORT_NAME;
                        nL = RedirectItemStyle.NONE;
                    }
                    else if (RedirectItemStyle.LONG_NAME == style)
                    {
                        nS = RedirectItemStyle.NONE;
                        nL = RedirectItemStyle.LONG_NAME;
                    }
                    else
                    {
                        nS = RedirectItemStyle.SHORT_NAME;
                        nL = RedirectItemStyle.LONG_NAME;
                    }

                    if (item.RedirectModified)
                    {
                        iFlags |= IO_PROP_REDIRECT;
                    }

                    // Input or output is decided from item.IOType. The reentry flag is raised only
                    // for inputs, so an output's flag digit is 0 or 1.
                    if (ResourceItemType.INPUT == item.IOType)
                    {
                        if (item.ReentryModified)
                        {
                            iFlags |= IO_PROP_REENTRY;
                        }

                        ArrayOps.ByteAppend(ref s, "PRI");
                    }
                    else
                    {
                        ArrayOps.ByteAppend(ref s, "PRO");
                    }

                    // The flags and the delete marker are single digits, so a deleted input with
                    // both redirect and reentry modified starts PRI31.
                    ArrayOps.ByteAppend(ref s, String.Format("{0}{1}", iFlags, delete ? "1" : "0"));
                    ArrayOps.ByteAppendSZ(ref s, deviceName);
                    String name = item.Name;
                    if (!String.IsNullOrEmpty(level))
                    {
                        name = name + "[" + level + "]";
                    }
                    ArrayOps.ByteAppendSZ(ref s, name);

                    ArrayOps.ByteAppendSZ(ref s, item.ShortName);
                    ArrayOps.ByteAppendSZ(ref s, item.LongName);

                    int iType = 0;

                    // The trailing digits are the short and long style values, then 1 when the
                    // input type is REENTRY and 0 otherwise.
                    if (ResourceItem.GetInputType(item.InputType) == ItemInputType.REENTRY)
                    {
                        iType = 1;
                    }

                    ArrayOps.ByteAppend(ref s, String.Format("{0}{1}{2}", (int)nS, (int)nL, iType));

                    AddETX(ref s);

                    Trace.TraceEvent("Sending Properties (Inputs) ->");
                    Trace.WriteBytes(s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds a PD frame describing a port: its IP addresses, serial settings, TCP ports,
        /// protocol and a one-letter port type.
        /// </summary>
        public byte[] UpdatePortDefinition(PortDevice pd, int portIndex)
        {
            byte[] s = new byte[0];

            try
            {

                int ndx = Convert.ToInt32(pd.TSISystem.InterfaceNumber) - 1;  // 0-15
                if (ndx >= 0)
                {
                    char interfaceChar = TSCTables.InterfaceIDList[ndx];  // 0=0x30, 15=0x3F
                    // portIndex is looked up in the same InterfaceIDList as the interface number,
                    // so it has to fall within that list's range.
                    char devicePortChar = TSCTables.InterfaceIDList[portIndex];  // 0=0x30, 15=0x3F

                    ArrayOps.ByteAppend(ref s, "PD");
                    ArrayOps.ByteAppendSZ(ref s, string.Format("{0}{1}{2}", interfaceChar, devicePortChar, pd.Name));

                    int ipCount = 0;

                    // IP entries are numbered by a running counter, so a port using only the
                    // secondary TCP/IP address labels it IP1. The SP and PT entries below are
                    // numbered the same way.
                    if (pd.PortUsage.UseTCPIP)
                    {
                        ipCount++;

                        ArrayOps.ByteAppendSZ(ref s, ("IP") + ipCount.ToString());
                        ArrayOps.ByteAppendSZ(ref s, pd.GetIPAddress1().Hex);
                    }

                    if (pd.PortUsage.UseSecondaryTCPIP)
                    {
                        ipCount++;

                        ArrayOps.ByteAppendSZ(ref s, ("IP") + ipCount.ToString());

                        ArrayOps.ByteAppendSZ(ref s, pd.GetIPAddress2().Hex);
                    }

                    int spCount = 0;

                    if (pd.PortUsage.UseComm)
                    {
                        spCount++;

                        // Serial settings are packed without separators: COM number, baud, first
                        // parity character, data bits and stop bits. COM2 at 9600 with Parity
                        // None, 8 and 1 gives 29600N81. The secondary port reuses the primary's
                        // line settings.
                        String commPortNum = pd.PrimaryCOMPort.Substring(3);

                        ArrayOps.ByteAppendSZ(ref s, ("SP") + spCount.ToString());
                        ArrayOps.ByteAppendSZ(ref s, String.Format("{0}{1}{2}{3}{4}",
                            commPortNum, pd.BaudRate, pd.Parity[0], pd.DataBits, pd.StopBits));
                    }

                    if (pd.PortUsage.UseSecondaryComm)
                    {
                        spCount++;

                        String commPortNum = pd.SecondaryCOMPort.Substring(3);

                        ArrayOps.ByteAppendSZ(ref s, ("SP") + spCount.ToString());
                        ArrayOps.ByteAppendSZ(ref s, String.Format("{0}{1}{2}{3}{4}",
                            commPortNum, pd.BaudRate, pd.Parity[0], pd.DataBits, pd.StopBits));
                    }

                    int ptPortCount = 0;

                    if (pd.PortUsage.UseTCPIP)
                    {
                        ptPortCount++;
                        ArrayOps.ByteAppendSZ(ref s, ("PT") + ptPortCount.ToString());
                        ArrayOps.ByteAppendSZ(ref s, pd.PrimaryIPPort);
                    }

                    if (pd.PortUsage.UseSecondaryTCPIP)
                    {
                        ptPortCount++;
                        ArrayOps.ByteAppendSZ(ref s, ("PT") + ptPortCount.ToString());
                        ArrayOps.ByteAppendSZ(ref s, pd.SecondaryIPPort);
                    }

                    // The PR and PC labels always carry 0. The protocol name follows the PR0
                    // label.
                    int prCount = 0;
                    ArrayOps.ByteAppendSZ(ref s, ("PR") + (prCount).ToString());

                    ArrayOps.ByteAppendSZ(ref s, pd.Protocol);

                    int pcCount = 0;
                    ArrayOps.ByteAppendSZ(ref s, ("PC") + (pcCount).ToString());

                    string sType = "";

                    // The type letter is R for router and generic, D for UMD, and G for 4211, 4212
                    // and RCP. All other port types get V.
                    if (pd.Type == PortDeviceType.ROUTER || pd.Type == PortDeviceType.GENERIC)
                    {
                        sType = "R";
                    }
                    else if (pd.Type == PortDeviceType.UMD)
                    {
                        sType = "D";
                    }
                    else if (pd.Type == PortDeviceType.PARALLEL_4211 || pd.Type == PortDeviceType.PARALLEL_4212
                             || pd.Type == PortDeviceType.RCP)
                    {
                        sType = "G";
                    }
                    else
                    {
                        sType = "V";
                    }

                    ArrayOps.ByteAppendSZ(ref s, sType);

                    AddETX(ref s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds a DI frame asking an interface to change from the current address to the new one.
        /// </summary>
        public byte[] UpdateTCPIP(int interfaceNumber, IPAddress currentIP, IPAddress newIP)
        {
            byte[] s = new byte[0];

            try
            {
                IPAddress newIP2;
                IPAddress currentIP2;

                int ndx = interfaceNumber - 1;  // 0-15
                if (ndx >= 0)
                {
                    char interfaceChar = TSCTables.InterfaceIDList[ndx];  // 0=0x30, 15=0x3F

                    ArrayOps.ByteAppend(ref s, "DI");
                    ArrayOps.ByteAppend(ref s, interfaceChar.ToString());

                    if (currentIP == null)
                        currentIP2 = new IPAddress("0.0.0.0");
                    else
                        currentIP2 = currentIP;

                    if (newIP == null)
                        newIP2 = new IPAddress("0.0.0.0");
                    else
                        newIP2 = newIP;

                    ArrayOps.ByteAppend(ref s, String.Format("{0}{1}",
                        currentIP2.Hex,
                        newIP2.Hex));
     
                    AddETX(ref s);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds an XD frame that sends text or a single byte straight to one display unit
        /// section.
        /// </summary>
        public byte[] UpdateDirectDisplay(UMDDevice umd, object text)
        {
            byte[] s = new byte[0];
            try
            {
                int ndx;
                ndx = Convert.ToInt32(umd.Port.TSISystem.InterfaceNumber) - 1;
                if (ndx >= 0)
                {
                    char interfaceChar = TSCTables.InterfaceIDList[ndx];
                    int cDigit;
                    // The port index falls back to PortIndexList[0] without a COM port. The serial
                    // number and section are joined into one field.
                    if (umd.Port.PortUsage.UseComm && umd.Port.PrimaryCOMPort != null)
                    {
                        cDigit = Convert.ToInt32(umd.Port.PrimaryCOMPort.Substring(3)) - 1;
                    }
                    else
                    {
                        cDigit = 0;
                    }
                    ArrayOps.ByteAppend(ref s, "XD");
                    ArrayOps.ByteAppend(ref s, String.Format("{0}{1:X}", interfaceChar, TSCTables.PortIndexList[cDigit]));
                    ArrayOps.ByteAppendSZ(ref s, String.Format("{0}{1}", umd.SerialNumberOnTSI, umd.Section.ToString()));

                    // A byte argument is written as that raw byte, and anything else is cast to
                    // String, so another type throws and is logged. A zero byte then ends the
                    // text.
                    if (text is byte)
                    {
                        ArrayOps.ByteAppend(ref s, (byte)text);
                    }
                    else
                    {
                        ArrayOps.ByteAppend(ref s, (String)text);
                    }

                    ArrayOps.ByteAppend(ref s, (byte)0x00);
                }

                // ETX is appended outside the interface check, so an interface number below 1
                // gives a frame holding only ETX.
                AddETX(ref s);

                Trace.TraceEvent("Sending Direct Display Device Message ->");
                Trace.WriteBytes(s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        /// <summary>
        /// Builds one DT frame pairing each GPI port's index with its GPIO device index.
        /// </summary>
        public byte[] UpdateDeviceType(List<PortDevice> pdList)
        {
            int ndx;
            int devIndex = -1;
            bool portSent = false;
            byte[] rtn = new byte[0];
            byte[] portDef = new byte[0];
            try
            {
                char interfaceChar = ' ';

                List<PortDevice> gpiDevList = new List<PortDevice>();
                // With Config.LegacyGPIDTSpec set, a copy of the global GPI port list takes
                // precedence over pdList. Otherwise pdList is used as given, and a null pdList
                // leaves the list empty.
                if ( Config.LegacyGPIDTSpec)
                {
                    foreach(PortDevice legacyPD in PortDeviceList.gpiPortDeviceList)
                    {
                        gpiDevList.Add(legacyPD);
                    }
                }
                else if (pdList != null)
                {
                    gpiDevList = pdList;
                }

                foreach (PortDevice pd in gpiDevList)
                {
                    if (pd.TSISystem != null && !String.IsNullOrEmpty(pd.TSISystem.InterfaceNumber))
                    {
                        ndx = Convert.ToInt32(pd.TSISystem.InterfaceNumber) - 1;
                        interfaceChar = TSCTables.InterfaceIDList[ndx];  // 0=0x30, 15=0x3F
                        
                        // TCP/IP ports get port index 12, 0x0C. COM ports get their number minus
                        // one, so COM4 gives 3. Ports with neither are left out of the frame.
                        int portIndex = -1;
                        //set port index based on primary port
                        if (pd.PortUsage.UseTCPIP)
                        {
                            portIndex = 0x0c; //12
                        }
                        else if (pd.PortUsage.UseComm)
                        {
                            if (pd.PortUsage.UseComm && pd.PrimaryCOMPort != null)
                            {
                                portIndex = Convert.ToInt32(pd.PrimaryCOMPort.Substring(3)) - 1;
                            }
                            else 
                            {
                                portIndex = 0;
                            }
                        }

                        if (portIndex >= 0)
                        {
                            // RCP ports take the GPIO index of the IMAGE_VIDEO_RCP_COM template.
                            // 4212 ports use 5 for a TCP device on that port and the template's
                            // index otherwise. Other ports use their own template's GPIO index.
                            if (pd.Type == PortDeviceType.RCP)
                            {
                                devIndex = ((DeviceTemplateInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()["IMAGE_VIDEO_RCP_COM"])
                                    .GPIODeviceIndex;                            
                            }
                            else if(pd.Type == PortDeviceType.PARALLEL_4212)
                            {
                                foreach (Parallel4212Device device in Tables.interfaceDevice4212List)
                                {
                                    if (device.Port == pd)
                                    {
                                        //we want the index for the virtual gpi devices here.
                                        if (device.IsTCP)
                                        {
                                            devIndex = 5;
                                        }
                                        else
                                        {
                                            devIndex = pd.deviceInfo.GPIODeviceIndex;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                devIndex = pd.deviceInfo.GPIODeviceIndex;
                            }
                            // Each entry is the port index in hex followed by the device index as
                            // four hex digits, so 12 and 5 give C0005. A zero byte ends the list.
                            ArrayOps.ByteAppend(ref portDef, String.Format("{0:X}{1:X4}",
                                portIndex, devIndex
                                ));
                            portSent = true;
                        }
                    }
                }
                ArrayOps.ByteAppend(ref portDef, (byte)0x00);
                
                // The frame is built only when at least one entry was written. Its interface
                // character is the one from the last device processed, so all entries share it.
                if (portSent)
                {
                    ArrayOps.ByteAppend(ref rtn, "DT");
                    ArrayOps.ByteAppend(ref rtn, String.Format("{0}", interfaceChar));
                    ArrayOps.ByteAppend(ref rtn, portDef);
                    AddETX(ref rtn);

                    Trace.TraceEvent("Sending Device Type Message ->");
                    Trace.WriteBytes(rtn);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }
            return rtn;
        }

        // Query the TSI date
        public byte[] QueryTSIDate()
        {
            byte[] s = new byte[0];

            try
            {
                // QY carries no payload; the frame is the two letters and ETX.
                ArrayOps.ByteAppend(ref s, "QY");
                AddETX(ref s);

                Trace.TraceEvent("Sending Query TSI Date ->");
                Trace.WriteBytes(s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }
        /// <summary>
        /// Builds QT plus ETX, the time counterpart of QueryTSIDate, with no payload.
        /// </summary>
        public byte[] QueryTSITime()
        {
            byte[] s = new byte[0];

            try
            {
                ArrayOps.ByteAppend(ref s, "QT");
                AddETX(ref s);

                Trace.TraceEvent("Sending Query TSI Time ->");
                Trace.WriteBytes(s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        // Set the TSI date in the given mode
        public byte[] SetTSIDate(int mode, DateTime date)
        {
            byte[] s = new byte[0];

            try
            {
                ArrayOps.ByteAppend(ref s, "YS");
                // The mode is uppercase hex without padding, so 10 gives A. The date follows as
                // yyyymmdd plus a weekday digit from 1 for Sunday to 7 for Saturday, because
                // DayOfWeek counts from Sunday as 0.
                ArrayOps.ByteAppend(ref s, mode.ToString("X"));
                ArrayOps.ByteAppend(ref s, String.Format("{0:d4}{1:d2}{2:d2}{3}", date.Year, date.Month, date.Day, (int)date.DayOfWeek + 1));
                AddETX(ref s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        public byte[] SetTSIDate(int mode)
        {
            byte[] s = new byte[0];

            try
            {
                ArrayOps.ByteAppend(ref s, "YS");
                ArrayOps.ByteAppend(ref s, mode.ToString("X"));
                // Nine spaces fill the width of the date and weekday fields (4 + 2 + 2 + 1) when
                // only the mode is sent.
                ArrayOps.ByteAppend(ref s, "         ");
                AddETX(ref s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }

        public byte[] SetTSITime(int mode, int hours, int mins, int secs, int frames, int fps)
        {
            byte[] s = new byte[0];

            try
            {
                ArrayOps.ByteAppend(ref s, "TS");
                ArrayOps.ByteAppend(ref s, mode.ToString("X"));
                // Each field is two decimal digits, and the frame rate is sent minus one, so 30
                // fps goes out as 29 and 25 fps as 24.
                ArrayOps.ByteAppend(ref s, String.Format("{0:d2}{1:d2}{2:d2}{3:d2}{4:d2}", hours, mins, secs, frames, fps - 1));
                AddETX(ref s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }


        public byte[] SetTSITime(int mode, int fps)
        {
            byte[] s = new byte[0];

            try
            {
                ArrayOps.ByteAppend(ref s, "TS");
                ArrayOps.ByteAppend(ref s, mode.ToString("X"));
                // Eight spaces fill the width of the four two-digit time fields, so only the mode
                // and the rate minus one carry values.
                ArrayOps.ByteAppend(ref s, String.Format("        {0:d2}", fps - 1));
                AddETX(ref s);
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
            }

            return s;
        }
        #endregion Public Methods
    }
}
