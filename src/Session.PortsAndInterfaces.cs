/*
 * Reads and writes the port-device and interface-device sections of a session XML file, along with
 * helpers that write resource items, control expressions and expression parameters. Both loaders
 * walk an XmlTextReader node by node, gather one entry's fields as its child elements arrive, and
 * at the entry's closing tag build the object and hand it to InsertTableMethod or
 * AddParallelDeviceEntry. A CANCELLED result stops the load with false. An exception is logged,
 * returned through ex, and also gives false. The savers write the same element names back and
 * leave out read-only and unnamed devices. The two halves meet at virtual GPI devices: loading a
 * virtual GPI port adds a GPIOutputUnit to Tables.gpiOutList, and a later interface entry with the
 * same name reuses that unit instead of inserting a new one.
 */
#region USING DIRECTIVES

using System;
using System.Xml;

#endregion

namespace TallyConsoleApplication
{
    public partial class Session
    {
        #region Private subroutines

        /// <summary>
        /// Loads one port-device section into portdev. The reader must already be on the start tag
        /// named by section. Each child named section plus "_entry" becomes one PortDevice whose
        /// Type starts as pdType and whose ReadOnly is loadFileAsReadOnly, and s is passed
        /// unchanged to InsertTableMethod. Returns true at the section's closing tag or for an
        /// empty section. Returns false when an insert is cancelled or anything throws, and only
        /// the exception path assigns ex.
        /// </summary>
        private bool LoadSessionPort(XmlTextReader reader, string s, bool loadFileAsReadOnly,
                                        SortableBindingList<PortDevice> portdev, string section,
                                        PortDeviceType pdType, ref Exception ex)
        {
            // Holds the entry being built from its start tag to its closing tag. It is null
            // outside an entry, which is why field elements outside an entry are skipped and why a
            // closing entry tag with nothing under construction inserts nothing.
            PortDevice device = null;
            // Used only so ReadSectionSortAttributes can restore the section's sort settings onto
            // the port-device grid.
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.PORT_DEVICE);

            // Every failure inside ends up in the catch below, including a missing section tag, an
            // unknown enum name or flag text that is not a Boolean. Entries inserted before the
            // failure stay in portdev.
            try
            {
                // Any other current element name throws the missing-tag exception further down.
                if (reader.Name == section)
                {
                    // A self-closing section holds no entries. It is stepped over with one Read,
                    // and the method returns true with portdev unchanged.
                    if (!reader.IsEmptyElement)
                    {
                        // A false result means the start tag was not consumed, so it is consumed
                        // here. A true result is taken to mean ReadSectionSortAttributes already
                        // moved past it.
                        if (!ReadSectionSortAttributes(reader, gridView, portdev))
                            reader.ReadStartElement(section);         // <section>

                        // The loop ends in one of three ways: the closing section tag returns
                        // true, a cancelled insert returns false, or end of file falls through to
                        // return true.
                        while (!reader.EOF)                          // read port device table info
                        {
                            // Start tags are either an entry, a field of the current entry, or an
                            // unknown element. End tags reach the else branch only for entries,
                            // for elements whose content was skipped, and for the section, because
                            // each field case consumes its own closing tag.
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string tag = reader.Name;
                                // IsEmptyElement must be read before ReadStartElement moves past
                                // the tag. A self-closing element is fully consumed by that call,
                                // so an empty entry tag creates no device and an empty field
                                // leaves the device's value unchanged.
                                bool isEmpty = reader.IsEmptyElement;
                                reader.ReadStartElement(tag);

                                if (!isEmpty)
                                {
                                    // Entry element names are built from the section name; for
                                    // example, section "abc" holds "abc_entry" elements.
                                    if (tag == section + "_entry")
                                    {
                                        // A new device for each entry. Later field elements
                                        // overwrite what its constructor set, and pdType stays in
                                        // place unless a port_type element replaces it.
                                        device = new PortDevice();
                                        device.Type = pdType;
                                        device.ReadOnly = loadFileAsReadOnly;
                                    }
                                    else if (device != null)
                                    {
                                        // Each case reads the element's text and then its closing
                                        // tag. Control therefore returns to the loop with the
                                        // reader on the next sibling or on the entry's closing
                                        // tag.
                                        switch (tag)
                                        {
                                            case "name":
                                                device.Name = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "port_type":             // legacy Tally 2.7 version
                                                string portTypeString = reader.ReadString();
                                                // The text "VIRTUAL_GPI" maps to VIRTUAL_GPI_TCPIP.
                                                // Any other text must exactly match a PortDeviceType
                                                // member name, because this Enum.Parse overload is
                                                // case-sensitive and throws on an unknown name,
                                                // which ends the load in the catch.
                                                if (portTypeString == "VIRTUAL_GPI")
                                                    device.Type = PortDeviceType.VIRTUAL_GPI_TCPIP;
                                                else
                                                    device.Type = (PortDeviceType)Enum.Parse(typeof(PortDeviceType),
                                                        portTypeString);
                                                reader.ReadEndElement();
                                                break;

                                            // The lookup branch depends on device.Type. A
                                            // port_type element must therefore come before
                                            // device_id in the entry for the stored type to count,
                                            // and SaveSessionPort writes it first. Until then the
                                            // type is still pdType.
                                            case "device_id":
                                                string protocolID;
                                                protocolID = reader.ReadString(); // get the protocol ID
                                                // A device of type NONE gets no template, whatever
                                                // id is stored.
                                                if (device.Type != PortDeviceType.NONE)
                                                {
                                                    // ROUTER, VIDDER and RCP ports look the id up in the
                                                    // resource-device library. Every other type except
                                                    // NONE uses the status-device library.
                                                    if (device.Type == PortDeviceType.ROUTER ||
                                                        device.Type == PortDeviceType.VIDDER || 
                                                        device.Type == PortDeviceType.RCP)
                                                    {
                                                        // The resource table is indexed directly by the
                                                        // stored id text. The empty id written for a device
                                                        // without a template goes through the same lookup.
                                                        device.deviceInfo = (DeviceTemplateInfo)
                                                            frmTallySystem.mainFormControl.GetResourceDeviceLibrary().GetResourceDeviceTable()[protocolID];

                                                        // Protocol is copied from the template only when the
                                                        // lookup found one. Otherwise the miss is logged,
                                                        // deviceInfo stays null, Protocol keeps its previous
                                                        // value, and loading continues.
                                                        if (device.deviceInfo != null)
                                                            device.Protocol = ((ResourceDeviceTemplate.ResourceDeviceInfo)device.deviceInfo).ProtocolName;
                                                        else
                                                        {
                                                            // These should be DAs that have been changed
                                                            // to SS but not yet saved.
                                                            Trace.LogError("Cannot locate resource device ID: " + protocolID);

                                                        }

                                                    }
                                                    else
                                                    {
                                                        // Same lookup as above, made against the
                                                        // status-device table.
                                                        device.deviceInfo = (DeviceTemplateInfo)
                                                            frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[protocolID];

                                                        // A miss here is logged the same way and does not
                                                        // stop the load.
                                                        if (device.deviceInfo != null)
                                                            device.Protocol = ((StatusDeviceTemplate.StatusDeviceInfo)device.deviceInfo).ProtocolName;
                                                        else
                                                        {
                                                            // These should be SSs that have been changed
                                                            // to RTR but not yet saved.
                                                            Trace.LogError("Cannot locate status device ID: " + protocolID);
                                                        }
                                                    }
                                                }
                                                else
                                                    device.deviceInfo = null;
                                                reader.ReadEndElement();
                                                break;

                                            case "protocol":                // legacy Tally 2.7 version
                                                // This element stores a protocol alias, not a
                                                // template id. The template is found by alias and
                                                // default communication parameters are then applied,
                                                // which the device_id case does not do.
                                                device.Protocol = reader.ReadString();

                                                // convert protocol name to device info, set comm settings, etc.
                                                if (device.Type != PortDeviceType.NONE)
                                                {
                                                    // The library is chosen by the same type test as for
                                                    // device_id.
                                                    if (device.Type == PortDeviceType.ROUTER ||
                                                        device.Type == PortDeviceType.VIDDER || 
                                                        device.Type == PortDeviceType.RCP)
                                                    {
                                                        device.deviceInfo = frmTallySystem.mainFormControl.GetResourceDeviceLibrary().GetResourceDeviceInfoByAlias(device.Protocol);
                                                        device.SetDefaultCommParameters(device);
                                                    }
                                                    else
                                                    {
                                                        device.deviceInfo = frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceInfoByAlias(device.Protocol);
                                                        device.SetDefaultCommParameters(device);
                                                    }
                                                }
                                                else
                                                    device.deviceInfo = null;
                                                reader.ReadEndElement();
                                                break;

                                            case "VIP_group_name":
                                                string VIPGroupName;

                                                VIPGroupName = reader.ReadString();
                                                // The group name is kept only for UMD ports. For
                                                // other types the text is still read so the reader
                                                // moves past the element.
                                                if (device.Type == PortDeviceType.UMD)
                                                    device.VIPGroupName = VIPGroupName;

                                                reader.ReadEndElement();
                                                break;

                                            case "tsi":
                                                device.TSIName = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "device_address":
                                                device.DeviceAddress = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "ip_address1":
                                                device.IPAddress1 = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "ip_address2":
                                                device.IPAddress2 = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "override_default_primary_IP_port":
                                                // Boolean.Parse accepts "True" or "False" in any
                                                // letter case, which is what bool.ToString produced
                                                // in SaveSessionPort. Any other text throws and
                                                // aborts the load.
                                                device.OverridePrimaryIPPort = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            case "override_default_secondary_IP_port":
                                                device.OverrideSecondaryIPPort = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            case "primary_IP_override_port":
                                                device.PrimaryOverridePort = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "secondary_IP_override_port":
                                                device.SecondaryOverridePort = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "primary_comport":
                                                device.PrimaryCOMPort = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "secondary_comport":
                                                device.SecondaryCOMPort = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "override_default_comm_settings":
                                                // Parsed the same way as the other Boolean flags.
                                                device.OverrideCommSettings = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            case "baud":
                                                device.BaudRate = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            // Both element names fill DataBits; SaveSessionPort
                                            // writes only data_bits.
                                            case "start_bits":
                                            case "data_bits":
                                                device.DataBits = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "stop_bits":
                                                device.StopBits = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "parity":
                                                device.Parity = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "gpi_base_address":
                                                device.GPIBaseAddress = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "unique_idx":
                                                device.UniqueIndex = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            // This element may repeat inside one entry. Each
                                            // occurrence is appended to MVPIPAddressList in file
                                            // order, duplicates included, matching the
                                            // one-element-per-item loop in SaveSessionPort.
                                            case "mvp_ip_address":
                                                device.MVPIPAddressList.Add(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            // These two elements are recognised, but their content
                                            // is discarded with Skip, so they set nothing and are
                                            // not logged as unrecognized.
                                            case "ip_address1_port":
                                            case "ip_address2_port":           // legacy Tally parameters
                                                reader.Skip();
                                                break;

                                            case "router_as_short_name_source":
                                                device.UsedAsShortNameSource =  Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            case "router_as_long_name_source":
                                                device.UsedAsLongNameSource = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            // One flag sets both the short and the long
                                            // name-source flags. If a separate short or long
                                            // element follows it in the same entry, the later
                                            // element wins.
                                            case "router_as_name_source":             // legacy Tally version
                                                device.UsedAsLongNameSource = device.UsedAsShortNameSource = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            // The router_* flags are accepted for any port type.
                                            // SaveSessionPort writes them only for ROUTER, or for
                                            // ROUTER and VIDDER.
                                            case "router_creates_all_inputs":
                                                device.CreatesAllInputs = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            case "router_creates_all_outputs":
                                                device.CreatesAllOutputs = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            case "router_non_volatile":
                                                device.NonVolatile = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            case "use_default_re-entries_list":
                                                device.UseDefaultReEntries = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            case "modified_re-entries_list":
                                                device.ModifiedDefaultReEntries = Boolean.Parse(reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            // Unknown elements inside an entry are logged with the
                                            // enclosing method's name taken from the stack frame,
                                            // then skipped, so unexpected elements do not stop the
                                            // load.
                                            default:
                                                Trace.Write1("" + new System.Diagnostics.StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + tag + ">.  Skipping...");
                                                reader.Skip();
                                                break;
                                        }
                                    }
                                    else
                                        reader.Skip();
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // Closing an entry commits the device. A closing entry tag with no
                                // device under construction, such as after a self-closing entry,
                                // inserts nothing.
                                if (reader.Name == section + "_entry")
                                {
                                    if (device != null)
                                    {
                                        // The result of InsertTableMethod is checked only after
                                        // the virtual GPI step below. A cancelled device therefore
                                        // still gets its output unit before the method returns
                                        // false.
                                        TableOperationResult res = InsertTableMethod(s, portdev, device);
                                        // Virtual GPI ports also need a GPIOutputUnit in
                                        // Tables.gpiOutList with the port's name.
                                        // LoadSessionInterfaceDevices later finds that unit by
                                        // name and attaches GPI input definitions to its
                                        // VirtualGPIDevice instead of adding a new interface
                                        // device.
                                        if (device.Type == PortDeviceType.VIRTUAL_GPI_TCPIP || device.Type == PortDeviceType.VIRTUAL_GPI_SERIAL)
                                        {
                                            GPIOutputUnit gpiOut = Tables.GetGPIOutputUnit(device.Name);
                                            // An output unit that already has this name is left
                                            // untouched, so the same port name never gets a second
                                            // unit.
                                            if (gpiOut == null)
                                            {
                                                // The virtual device points back to the port and
                                                // copies its name and GPI base address. The result
                                                // of inserting the unit into gpiOutList is not
                                                // checked.
                                                VirtualGPIDevice vgpiDevice = new VirtualGPIDevice()
                                                {
                                                    Port = device,
                                                    Name = device.Name,
                                                    Address = device.GPIBaseAddress
                                                };
                                                gpiOut = new GPIOutputUnit(vgpiDevice);
                                                InsertTableMethod(s, Tables.gpiOutList, gpiOut);
                                            }
                                        }
                                        // A cancelled insert stops the whole section with false
                                        // and does not set ex. The reader is left inside the
                                        // section.
                                        if (res == TableOperationResult.CANCELLED)
                                            return false;
                                        // Clearing the device means any closing entry tag seen
                                        // before the next entry start inserts nothing.
                                        device = null;
                                    }
                                }
                                else if (reader.Name == section)
                                {
                                    // Only the section's own closing tag ends the method
                                    // successfully, with the reader moved past it.
                                    reader.ReadEndElement();           // </session_port>
                                    return true;
                                }
                                // Consumes the closing tags of entries and of elements whose
                                // content was passed over by Skip, for example an unknown element
                                // or a field outside an entry.
                                reader.ReadEndElement();
                            }
                        }
                    }
                    else
                        reader.Read();                                  // </session_port>
                }
                else
                    throw new Exception("Missing <" + section + "> tag in XML file");

                // Reached for a self-closing section, or when end of file comes before the
                // section's closing tag.
                return true;
            }
            catch (Exception e)
            {
                // The exception is logged and handed back through ex, and the method returns
                // false, so callers can check either one.
                Trace.WriteException(e, false);

                ex = e;
            }

            return false;
        }

        /// <summary>
        /// Writes portdev as one element named id, holding one id + "_entry" element for each saved
        /// device. The element names match the cases LoadSessionPort reads, and the outer element
        /// carries the sort attributes from the port-device grid.
        /// </summary>
        private void SaveSessionPort(XmlTextWriter writer, SortableBindingList<PortDevice> portdev, string id)
        {
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.PORT_DEVICE);
            
            writer.WriteStartElement(id);                                   // <id> (i.e. session_port4211List)

            WriteSectionSortAttributes(writer, gridView, portdev);

            // Devices come from GetUnsortedList. The sort settings are stored separately, as the
            // attributes written just above.
            foreach (PortDevice device in portdev.GetUnsortedList())
            {
                // Null devices, read-only devices (such as those loaded with loadFileAsReadOnly)
                // and devices without a name are never written.
                if (device != null && !device.ReadOnly && !String.IsNullOrEmpty(device.Name))
                {
                    // A router whose name equals DADeviceName is left out of the file.
                    if (device.Type == PortDeviceType.ROUTER && device.Name == DADeviceName)
                        continue;
                    else
                    {
                        writer.WriteStartElement(id + "_entry");                              // <id_entry>

                        WriteXMLElementSet(writer, "name", device.Name);
                        // port_type is written before device_id because LoadSessionPort picks the
                        // device library from the type it has already read.
                        WriteXMLElementSet(writer, "port_type", device.Type.ToString());
                        // A device without a template still gets a device_id element, with empty
                        // text.
                        if (device.deviceInfo != null)
                            WriteXMLElementSet(writer, "device_id", device.deviceInfo.DeviceID);
                        else
                            WriteXMLElementSet(writer, "device_id", "");
                        WriteXMLElementSet(writer, "VIP_group_name", device.VIPGroupName);
                        WriteXMLElementSet(writer, "tsi", device.TSIName);
                        WriteXMLElementSet(writer, "device_address", device.DeviceAddress);  
                        // The addresses are written from PrimaryIPOctets and SecondaryIPOctets and
                        // read back into IPAddress1 and IPAddress2.
                        WriteXMLElementSet(writer, "ip_address1", device.PrimaryIPOctets);
                        WriteXMLElementSet(writer, "ip_address2", device.SecondaryIPOctets);
                        // Booleans are written with bool.ToString, giving "True" or "False", which
                        // Boolean.Parse in LoadSessionPort reads back.
                        WriteXMLElementSet(writer, "override_default_primary_IP_port", 
                                                                device.OverridePrimaryIPPort.ToString());
                        WriteXMLElementSet(writer, "override_default_secondary_IP_port", 
                                                                device.OverrideSecondaryIPPort.ToString());
                        WriteXMLElementSet(writer, "primary_IP_override_port", 
                                                                device.PrimaryOverridePort);
                        WriteXMLElementSet(writer, "secondary_IP_override_port", 
                                                                device.SecondaryOverridePort);
                        WriteXMLElementSet(writer, "primary_comport", device.PrimaryCOMPort);
                        WriteXMLElementSet(writer, "secondary_comport", device.SecondaryCOMPort);
                        WriteXMLElementSet(writer, "override_default_comm_settings", 
                                                                device.OverrideCommSettings.ToString());
                        WriteXMLElementSet(writer, "baud", device.BaudRate);
                        WriteXMLElementSet(writer, "data_bits", device.DataBits);
                        WriteXMLElementSet(writer, "stop_bits", device.StopBits);
                        WriteXMLElementSet(writer, "parity", device.Parity);
                        WriteXMLElementSet(writer, "gpi_base_address", device.GPIBaseAddress);
                        WriteXMLElementSet(writer, "unique_idx", device.UniqueIndex);
                        // One mvp_ip_address element per list item, in list order; an empty list
                        // writes none.
                        for (int i = 0; i < device.MVPIPAddressList.Count; ++i)
                        {
                            WriteXMLElementSet(writer, "mvp_ip_address", device.MVPIPAddressList[i]);
                        }

                        // The name-source flags are written only for routers. For any other type
                        // the element is absent, and the loader leaves the property as the new
                        // device had it.
                        if (device.Type == PortDeviceType.ROUTER)
                            WriteXMLElementSet(writer, "router_as_short_name_source", 
                                                        device.UsedAsShortNameSource.ToString());

                        if (device.Type == PortDeviceType.ROUTER)
                            WriteXMLElementSet(writer, "router_as_long_name_source", 
                                                        device.UsedAsLongNameSource.ToString());

                        // The creates-inputs, creates-outputs and non-volatile flags are written
                        // for ROUTER and VIDDER ports only.
                        if (device.Type == PortDeviceType.ROUTER || device.Type == PortDeviceType.VIDDER)
                            WriteXMLElementSet(writer, "router_creates_all_inputs", 
                                                        device.CreatesAllInputs.ToString());

                        if (device.Type == PortDeviceType.ROUTER || device.Type == PortDeviceType.VIDDER)
                            WriteXMLElementSet(writer, "router_creates_all_outputs", 
                                                        device.CreatesAllOutputs.ToString());

                        if (device.Type == PortDeviceType.ROUTER || device.Type == PortDeviceType.VIDDER)
                            WriteXMLElementSet(writer, "router_non_volatile", 
                                                        device.NonVolatile.ToString());

                        // The re-entry flags are written for every port type.
                        WriteXMLElementSet(writer, "use_default_re-entries_list", device.UseDefaultReEntries.ToString());
                        WriteXMLElementSet(writer, "modified_re-entries_list", device.ModifiedDefaultReEntries.ToString());

                        writer.WriteEndElement();                                 // </id_entry>
                    }
                }
            }

            writer.WriteEndElement();                                       //</id>
        }

        /// <summary>
        /// Loads one interface-device section. The element name only has to begin with
        /// "interface_device"; the four names SaveSessionInterfaceDevices writes decide which table
        /// receives the sort attributes. Each interface_device_entry is gathered into locals and,
        /// at its closing tag, built as a 4211, 4212, RCP or virtual GPI device according to
        /// device_type, then passed with s to AddParallelDeviceEntry. Returns true at the closing
        /// section tag or for an empty section, and false on a cancelled add or an exception; only
        /// the exception is stored in ex.
        /// </summary>
        private bool LoadSessionInterfaceDevices(XmlTextReader reader, string s, bool loadFileAsReadOnly, 
                                                                        ref Exception ex)
        {
            string section = "interface_device";
            // These locals carry one entry's fields from its child elements to its closing tag. A
            // pidType of NONE at that point builds nothing.
            ParallelInterfaceDeviceType pidType = ParallelInterfaceDeviceType.NONE;
            string name = null;
            string port = null;
            string serial = null;
            string ipAddress = null;
            string size = null;
            bool isTCP = false;
            // True from an entry's start tag to its closing tag. Fields outside an entry are
            // skipped, and a closing entry tag without a start builds nothing.
            bool start = false;
            string gpiInputDefName = null;
            string gpiInputDefValue = null;
            string gpiInputDefColor = null;
            // Collects the current entry's GPI input definitions. At the entry's close it is
            // handed to the device and replaced by a new list, so no two devices share one list.
            SortableBindingList<GPIInputDefinition> gpiInputDefTable = new SortableBindingList<GPIInputDefinition>();
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.PARALLEL_DEVICE_INTERFACE);
            // A separate grid view for the nested gpi_input_definitions element, whose sort
            // attributes are restored independently of the device tables.
            DynamicTableGridView gridView2 = frmTallySystem.GetGridView(GridType.GPI_INPUT_DEFINITIONS);

            try
            {
                // StartsWith accepts both the plain section name and the four suffixed names.
                if (reader.Name.StartsWith(section))
                {
                    if (!reader.IsEmptyElement)
                    {
                        // Any other name beginning with the prefix falls to the final else. There
                        // ReadStartElement throws unless the name is exactly "interface_device",
                        // and the load ends in the catch.
                        string tag1 = reader.Name;
                        // Each known suffix restores sorting onto its own table in Tables. The
                        // start tag is consumed here only when ReadSectionSortAttributes reports
                        // that it did not consume it.
                        if (tag1 == "interface_devices_4211")
                        {
                            if (!ReadSectionSortAttributes(reader, gridView, Tables.interfaceDevice4211List))
                                reader.ReadStartElement(tag1);
                        }
                        else if (tag1 == "interface_devices_4212")
                        {
                            if (!ReadSectionSortAttributes(reader, gridView, Tables.interfaceDevice4212List))
                                reader.ReadStartElement(tag1);
                        }
                        else if (tag1 == "interface_devices_RCP")
                        {
                            if (!ReadSectionSortAttributes(reader, gridView, Tables.interfaceDeviceRCPList))
                                reader.ReadStartElement(tag1);
                        }
                        else if (tag1 == "interface_devices_VGPI")
                        {
                            if (!ReadSectionSortAttributes(reader, gridView, Tables.interfaceDeviceVGPIList))
                                reader.ReadStartElement(tag1);
                        }
                        else
                            reader.ReadStartElement(section);  // <interface_device>

                        // As in LoadSessionPort, the loop ends only through a return or end of
                        // file, and each field case consumes its own closing tag.
                        while (!reader.EOF)           // read parallel device interface info
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string tag = reader.Name;
                                bool isEmpty = reader.IsEmptyElement;
                                // The nested definitions list carries its own sort attributes, so
                                // its start tag goes through ReadSectionSortAttributes like a
                                // section tag. isEmpty was captured before that call.
                                if (tag == "gpi_input_definitions")                       //  handle cascading attributes
                                {
                                    if (!ReadSectionSortAttributes(reader, gridView2, gpiInputDefTable))
                                        reader.ReadStartElement(tag);
                                }
                                else
                                    reader.ReadStartElement(tag);
                                // A self-closing element produces nothing: an empty entry tag
                                // never sets start, and an empty gpi_input_definitions adds no
                                // definitions.
                                if (!isEmpty)
                                {
                                    if (tag == section + "_entry")
                                    {
                                        // This only marks the entry as open. The device is built
                                        // at the closing tag, once every field is known, because
                                        // its class depends on device_type, which can appear
                                        // anywhere in the entry.
                                        start = true;
                                    }
                                    else if (start)
                                    {
                                        switch (tag)
                                        {
                                            
                                            case "device_type":
                                                // Enum.Parse throws on text that is not a
                                                // ParallelInterfaceDeviceType member name, and the
                                                // load then ends in the catch.
                                                pidType = (ParallelInterfaceDeviceType)Enum.Parse(typeof(ParallelInterfaceDeviceType), reader.ReadString());
                                                reader.ReadEndElement();
                                                break;

                                            case "name":
                                                name = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "port_name":
                                                port = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "serial":
                                                serial = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "ip_address":
                                                ipAddress = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "tcp":
                                                // ReadContentAsBoolean takes XML Schema boolean
                                                // text: "true", "false", "1" or "0". This is why
                                                // SaveSessionInterfaceDevice writes the value in
                                                // lower case.
                                                isTCP = reader.ReadContentAsBoolean();
                                                reader.ReadEndElement();
                                                break;

                                            case "size":
                                                size = reader.ReadString();
                                                reader.ReadEndElement();
                                                break;

                                            case "address_block":
                                                // The address block text is read only to move the
                                                // reader forward; it is not stored.
                                                reader.ReadString();

                                                reader.ReadEndElement();
                                                break;



                                            case "gpi_input_definitions":
                                                // Each alias element carries one definition in its
                                                // name, gpi_input and color attributes. The loop
                                                // runs as long as the reader stays on an alias
                                                // element.
                                                while (reader.Name == "alias")
                                                {
                                                    // MoveToAttribute selects each attribute in turn,
                                                    // and ReadAttributeValue steps onto its value node,
                                                    // whose Value is then taken.
                                                    reader.MoveToAttribute("name");
                                                    reader.ReadAttributeValue();
                                                    gpiInputDefName = reader.Value;
                                                    reader.MoveToAttribute("gpi_input");
                                                    reader.ReadAttributeValue();
                                                    gpiInputDefValue = reader.Value;
                                                    reader.MoveToAttribute("color");
                                                    reader.ReadAttributeValue();
                                                    gpiInputDefColor = reader.Value;
                                                    // Moves off the alias element onto the next node.
                                                    // The loop ends once that node is not another alias.
                                                    reader.Read();
                                                    // A definition is kept if it has either a name or an
                                                    // input value. An alias with both empty is dropped.
                                                    if ((!String.IsNullOrEmpty(gpiInputDefName)) || (!String.IsNullOrEmpty(gpiInputDefValue)))
                                                    {
                                                        GPIInputDefinition gpiInputDef = new GPIInputDefinition();
                                                        gpiInputDef.Name = gpiInputDefName;
                                                        gpiInputDef.Value = gpiInputDefValue;
                                                        gpiInputDef.SelectedColor = gpiInputDefColor;
                                                        // Definitions take the file's read-only flag, like
                                                        // the devices that own them.
                                                        gpiInputDef.ReadOnly = loadFileAsReadOnly;
                                                        gpiInputDefTable.Add(gpiInputDef);
                                                    }
                                                }
                                                // Consumes the closing gpi_input_definitions tag
                                                // after the last alias.
                                                reader.ReadEndElement();
                                                break;

                                            default:
                                                // Unknown elements inside an entry are logged with
                                                // the enclosing method's name and skipped, as in
                                                // LoadSessionPort.
                                                Trace.Write1("" + new System.Diagnostics.StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + tag + ">.  Skipping...");
                                                reader.Skip();
                                                break;
                                        }
                                    }
                                    else
                                        reader.Skip();
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // At the entry's closing tag the gathered fields become one device
                                // of the class chosen by pidType. A pidType not matched below
                                // builds nothing and only resets the fields.
                                if (reader.Name == section + "_entry")
                                {
                                    if (start)
                                    {
                                        if (pidType == ParallelInterfaceDeviceType.PARALLEL_4211)
                                        {
                                            // 4211 devices take the name, port name and size only.
                                            Parallel4211Device pllDevice = new Parallel4211Device();
                                            pllDevice.ReadOnly = loadFileAsReadOnly;
                                            pllDevice.Name = name;
                                            pllDevice.PortName = port;
                                            pllDevice.Size = size;

                                            // Definitions are attached only when there are some.
                                            // Otherwise the device keeps whatever GPIInputDefTable
                                            // it already had, which the null check further down
                                            // allows for.
                                            if (gpiInputDefTable.Count > 0)
                                            {
                                                pllDevice.GPIInputDefTable = gpiInputDefTable;
                                                foreach (GPIInputDefinition gpiInputDef in gpiInputDefTable)
                                                {
                                                    // The hash is keyed by each definition's PrimaryKey.
                                                    // When two definitions share a key, the later one
                                                    // stays in the hash while both remain in the table.
                                                    pllDevice.GetGPIInputDefHash()[gpiInputDef.PrimaryKey] = gpiInputDef;
                                                }
                                                // A new list is started so the next entry does not
                                                // add to this device's table.
                                                gpiInputDefTable = (new SortableBindingList<GPIInputDefinition>());
                                            }

                                            // A cancelled add ends the load with false and leaves
                                            // ex unset.
                                            if (AddParallelDeviceEntry(s, pidType, pllDevice, loadFileAsReadOnly) ==
                                                TableOperationResult.CANCELLED)
                                                return false;

                                            if(pllDevice.GPIInputDefTable != null)
                                            {
                                                // Addresses are filled in after the add, from the
                                                // device's MinAddressRange at that point. The input
                                                // number counts from 1, so with MinAddressRange 100,
                                                // value "1" gives "100" and "3" gives "102". Empty
                                                // or non-numeric values leave Address unchanged.
                                                foreach (GPIInputDefinition gpiInputDef in pllDevice.GPIInputDefTable)
                                                {
                                                    // An invalid attribute would throw here,
                                                    // so only numeric values are converted
                                                    if (!string.IsNullOrEmpty(gpiInputDef.Value) && Utils.IsNumeric(gpiInputDef.Value))
                                                        gpiInputDef.Address = (pllDevice.MinAddressRange + Convert.ToInt32(gpiInputDef.Value) - 1).ToString();
                                                }
                                            }

                                        }
                                        else if (pidType == ParallelInterfaceDeviceType.PARALLEL_4212)
                                        {

                                            // 4212 devices also take the IP address and the TCP
                                            // flag from the entry.
                                            Parallel4212Device pllDevice = new Parallel4212Device();
                                            pllDevice.ReadOnly = loadFileAsReadOnly;
                                            pllDevice.Name = name;
                                            pllDevice.PortName = port;
                                            pllDevice.ParallelIPAddress = ipAddress;
                                            pllDevice.Size = size;
                                            pllDevice.IsTCP = isTCP;

                                            // The TXI type follows the size text: "48" gives
                                            // TXI-48, "80" gives TXI-80 and "16" gives TXI-16. Any
                                            // other size leaves ParallelTXIType as it was.
                                            if (size == "48")
                                                pllDevice.ParallelTXIType = "TXI-48";
                                            else if (size == "80")
                                                pllDevice.ParallelTXIType = "TXI-80";
                                            else if (size == "16")
                                                pllDevice.ParallelTXIType = "TXI-16";
                                            
                                            if (gpiInputDefTable.Count > 0)
                                            {
                                                pllDevice.GPIInputDefTable = gpiInputDefTable;
                                                foreach (GPIInputDefinition gpiInputDef in gpiInputDefTable)
                                                {
                                                    pllDevice.GetGPIInputDefHash()[gpiInputDef.PrimaryKey] = gpiInputDef;
                                                }
                                                gpiInputDefTable = (new SortableBindingList<GPIInputDefinition>());
                                            }
                                            
                                            // Cancel handling is the same as for 4211 devices.
                                            if (AddParallelDeviceEntry(s, pidType, pllDevice, loadFileAsReadOnly) ==
                                                TableOperationResult.CANCELLED)
                                                return false;

                                            if (pllDevice.GPIInputDefTable != null)
                                            {
                                                // Same address calculation as for 4211 devices:
                                                // MinAddressRange plus the input number minus one.
                                                foreach (GPIInputDefinition gpiInputDef in pllDevice.GPIInputDefTable)
                                                {
                                                    // An invalid attribute would throw here,
                                                    // so only numeric values are converted
                                                    if (!string.IsNullOrEmpty(gpiInputDef.Value) && Utils.IsNumeric(gpiInputDef.Value))
                                                        gpiInputDef.Address = (pllDevice.MinAddressRange + Convert.ToInt32(gpiInputDef.Value) - 1).ToString();
                                                }
                                            }


                                        }
                                        else if (pidType == ParallelInterfaceDeviceType.RCP)
                                        {
                                            // RCP devices take the serial number, but no IP
                                            // address or TCP flag.
                                            RCPDevice rcpDevice = new RCPDevice();
                                            rcpDevice.ReadOnly = loadFileAsReadOnly;
                                            rcpDevice.Name = name;
                                            rcpDevice.PortName = port;
                                            rcpDevice.Serial = serial;
                                            rcpDevice.Size = size;

                                            if (gpiInputDefTable.Count > 0)
                                            {
                                                rcpDevice.GPIInputDefTable = gpiInputDefTable;
                                                foreach (GPIInputDefinition gpiInputDef in gpiInputDefTable)
                                                {
                                                    rcpDevice.GetGPIInputDefHash()[gpiInputDef.PrimaryKey] = gpiInputDef;
                                                }
                                                gpiInputDefTable = (new SortableBindingList<GPIInputDefinition>());
                                            }

                                            if (AddParallelDeviceEntry(s, pidType, rcpDevice, loadFileAsReadOnly) ==
                                                TableOperationResult.CANCELLED)
                                                return false;

                                            if (rcpDevice.GPIInputDefTable != null)
                                            {
                                                // Same address calculation as for the parallel
                                                // devices above.
                                                foreach (GPIInputDefinition gpiInputDef in rcpDevice.GPIInputDefTable)
                                                {
                                                    // An invalid attribute would throw here,
                                                    // so only numeric values are converted
                                                    if (!string.IsNullOrEmpty(gpiInputDef.Value) && Utils.IsNumeric(gpiInputDef.Value))
                                                        gpiInputDef.Address = (rcpDevice.MinAddressRange + Convert.ToInt32(gpiInputDef.Value) - 1).ToString();
                                                }
                                            }

                                        }
                                        else if (pidType == ParallelInterfaceDeviceType.VIRTUAL_GPI)
                                        {
                                            // A virtual GPI entry may belong to a port already
                                            // loaded by LoadSessionPort, which created a
                                            // GPIOutputUnit with the same name.
                                            VirtualGPIDevice virtualDevice;
                                            GPIOutputUnit currentGPIOut = null;

                                            virtualDevice = new VirtualGPIDevice();
                                            virtualDevice.ReadOnly = loadFileAsReadOnly;
                                            virtualDevice.Name = name;
                                            virtualDevice.Size = size;
                                            virtualDevice.PortName = port;
                                            virtualDevice.ParallelIPAddress = ipAddress;
                                            bool insert = true;
                                            // The existing unit is looked up by this entry's name.
                                            currentGPIOut = Tables.GetGPIOutputUnit(name);
                                            if (currentGPIOut != null)
                                            {
                                                // The existing unit is reused only when its port is
                                                // a virtual GPI port of either kind. In that case
                                                // the device built above is dropped, together with
                                                // the size, port name and IP address read from this
                                                // entry, and only the definitions are attached to
                                                // the existing device.
                                                if (currentGPIOut.InterfaceUnit.Port.Type == PortDeviceType.VIRTUAL_GPI_TCPIP ||
                                                    currentGPIOut.InterfaceUnit.Port.Type == PortDeviceType.VIRTUAL_GPI_SERIAL)
                                                {
                                                    virtualDevice = (VirtualGPIDevice) (currentGPIOut.InterfaceUnit);
                                                    // A reused device already lives in
                                                    // Tables.gpiOutList, so it is not passed to
                                                    // AddParallelDeviceEntry.
                                                    insert = false;
                                                }
                                            }
                                            if (gpiInputDefTable.Count > 0)
                                            {
                                                virtualDevice.GPIInputDefTable = gpiInputDefTable;
                                                foreach (GPIInputDefinition gpiInputDef in gpiInputDefTable)
                                                {
                                                    virtualDevice.GetGPIInputDefHash()[gpiInputDef.PrimaryKey] = gpiInputDef;
                                                }
                                                gpiInputDefTable = (new SortableBindingList<GPIInputDefinition>());
                                            }
                                            
                                            // The add and its cancel check happen only for a newly
                                            // built device.
                                            if (insert && (AddParallelDeviceEntry(s, pidType, virtualDevice, loadFileAsReadOnly) == TableOperationResult.CANCELLED))
                                                return false;

                                            if (virtualDevice.GPIInputDefTable != null)
                                            {
                                                // Addresses for a reused device are calculated from
                                                // that device's own MinAddressRange.
                                                foreach (GPIInputDefinition gpiInputDef in virtualDevice.GPIInputDefTable)
                                                {
                                                    // An invalid attribute would throw here,
                                                    // so only numeric values are converted
                                                    if (!string.IsNullOrEmpty(gpiInputDef.Value) && Utils.IsNumeric(gpiInputDef.Value))
                                                        gpiInputDef.Address = (virtualDevice.MinAddressRange + Convert.ToInt32(gpiInputDef.Value) - 1).ToString();
                                                }
                                            }

                                        }

                                        // Resets the per-entry fields so the next entry starts
                                        // from empty strings. The definitions list was already
                                        // replaced wherever it was used.
                                        serial = "";
                                        name = "";
                                        port = "";
                                        size = "";
                                        ipAddress = "";
                                        start = false;
                                        isTCP = false;

                                    }
                                }
                                else if (reader.Name.StartsWith(section))
                                {
                                    // Any closing tag that begins with interface_device and is not
                                    // an entry end closes the section, with the reader moved past
                                    // it.
                                    reader.ReadEndElement();           // </interface_device>
                                    return true;
                                }
                                // Consumes the closing tags of entries and of elements whose
                                // content was passed over by Skip.
                                reader.ReadEndElement();
                            }
                        }
                    }
                    else
                        reader.Read();
                }
                else
                    throw new Exception("Missing <" + section + "> tag in XML file");

                // Reached for a self-closing section, or when end of file comes before the closing
                // tag.
                return true;
            }
            catch (Exception e)
            {
                // As in LoadSessionPort, an exception is logged, stored in ex and turned into
                // false.
                Trace.WriteException(e, false);

                ex = e;
            }
            return false;
        }

        /// <summary>
        /// Writes the four interface-device tables as four sibling elements whose names
        /// LoadSessionInterfaceDevices recognises. Each element carries its own sort attributes
        /// from the shared interface-device grid view, and its entries are written by
        /// SaveSessionInterfaceDevice.
        /// </summary>
        private void SaveSessionInterfaceDevices(XmlTextWriter writer)
        {
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.PARALLEL_DEVICE_INTERFACE);

            writer.WriteStartElement("interface_devices_4211");                  // <interface_devices_4211>

            WriteSectionSortAttributes(writer, gridView, Tables.interfaceDevice4211List);
            
            foreach (ParallelInterfaceDevice device in Tables.interfaceDevice4211List.GetUnsortedList())
                SaveSessionInterfaceDevice(writer, device);

            writer.WriteEndElement();                                       //</interface_devices_4211>

            writer.WriteStartElement("interface_devices_4212");                  // <interface_devices_4212>

            WriteSectionSortAttributes(writer, gridView, Tables.interfaceDevice4212List);
            
            foreach (ParallelInterfaceDevice device in Tables.interfaceDevice4212List.GetUnsortedList())
                SaveSessionInterfaceDevice(writer, device);

            writer.WriteEndElement();                                       //</interface_devices_4212>

            writer.WriteStartElement("interface_devices_RCP");                  // <interface_devices_RCP>

            WriteSectionSortAttributes(writer, gridView, Tables.interfaceDeviceRCPList);

            foreach (ParallelInterfaceDevice device in Tables.interfaceDeviceRCPList.GetUnsortedList())
                SaveSessionInterfaceDevice(writer, device);

            writer.WriteEndElement();                                       //</interface_devices_RCP>

            writer.WriteStartElement("interface_devices_VGPI");                  // <interface_devices_VGPI>

            WriteSectionSortAttributes(writer, gridView, Tables.interfaceDeviceVGPIList);

            foreach (ParallelInterfaceDevice device in Tables.interfaceDeviceVGPIList.GetUnsortedList())
                SaveSessionInterfaceDevice(writer, device);

            // Virtual GPI devices created from ports live in Tables.gpiOutList, so every output
            // unit whose interface unit has type VIRTUAL_GPI is also written inside the VGPI
            // element. On load, such an entry is matched back by name to the unit LoadSessionPort
            // created.
            foreach (GPIOutputUnit gpiOutUnit in Tables.gpiOutList)
            {
                if (gpiOutUnit.InterfaceUnit.DeviceType == ParallelInterfaceDeviceType.VIRTUAL_GPI)
                    SaveSessionInterfaceDevice(writer, gpiOutUnit.InterfaceUnit);
            }

            writer.WriteEndElement();                                       //</interface_devices_VGPI>
        }

        /// <summary>
        /// Writes one interface_device_entry in the order the loader reads it. Read-only and
        /// unnamed devices produce nothing. The GPI input definitions become a nested list of alias
        /// elements whose attributes match what the loader's alias loop reads.
        /// </summary>
        private void SaveSessionInterfaceDevice(XmlTextWriter writer, ParallelInterfaceDevice device)
        {
            DynamicTableGridView gridView = frmTallySystem.GetGridView(GridType.GPI_INPUT_DEFINITIONS);
            
            if (!device.ReadOnly && !String.IsNullOrEmpty(device.Name))
            {
                writer.WriteStartElement("interface_device_entry");                       // <interface_device_entry>
                WriteXMLElementSet(writer, "device_type", device.DeviceType.ToString());
                WriteXMLElementSet(writer, "name", device.Name);

                // serial is written only for RCP devices and ip_address only for the others,
                // matching which fields each device class takes on load.
                if (device.DeviceType == ParallelInterfaceDeviceType.RCP)
                    WriteXMLElementSet(writer, "serial", device.Serial);
                WriteXMLElementSet(writer, "port_name", device.PortName);
                
                if (device.DeviceType != ParallelInterfaceDeviceType.RCP)
                    WriteXMLElementSet(writer, "ip_address", device.ParallelIPAddress);

                // Lowercased because bool.ToString gives "True" or "False", which
                // ReadContentAsBoolean would reject.
                WriteXMLElementSet(writer, "tcp", device.IsTCP.ToString().ToLower());
                WriteXMLElementSet(writer, "size", device.Size);

                // The definitions element is always written, with its sort attributes, even when
                // the table is empty.
                writer.WriteStartElement("gpi_input_definitions");                           // <gpi_inputs_definition>
                WriteSectionSortAttributes(writer, gridView, device.GPIInputDefTable);
                
                foreach (GPIInputDefinition gpiInputDef in device.GPIInputDefTable.GetUnsortedList())       // <alias>
                {
                    // Each alias has attributes but no content, so XmlTextWriter closes it as a
                    // self-closing element, and the loader's single Read moves past it.
                    writer.WriteStartElement("alias");
                    writer.WriteStartAttribute("name");
                    writer.WriteString(gpiInputDef.Name);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("gpi_input");
                    writer.WriteString(gpiInputDef.Value);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("color");
                    writer.WriteString(gpiInputDef.SelectedColor);
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();                                                    // </gpi_inputs_definition>

                writer.WriteEndElement();                                                    // </interface_device_entry>
            }
        }

        /// <summary>
        /// Writes the child elements of one resource item into an element the caller already has
        /// open; it opens no element of its own. The short and long names go out as CDATA so their
        /// text appears literally, and XmlTextWriter.WriteCData throws ArgumentException if that
        /// text contains "]]&gt;".
        /// </summary>
        private void WriteResourceItem(XmlTextWriter writer, ResourceItem ri)
        {
            WriteXMLElementSet(writer, "name", ri.Name);

            writer.WriteStartElement("short_name");
            writer.WriteCData(ri.ShortName);                                                // <short_name>
            writer.WriteEndElement();                                         // </short_name>

            writer.WriteStartElement("long_name");
            writer.WriteCData(ri.LongName);                                                // <long_name>
            writer.WriteEndElement();                                                      // </long_name>

            WriteXMLElementSet(writer, "styleA", ri.StyleA);
            WriteXMLElementSet(writer, "styleB", ri.StyleB);
            WriteXMLElementSet(writer, "input_type", ri.InputType);
            // The flags are written with bool.ToString, as "True" or "False".
            WriteXMLElementSet(writer, "reentry_modified", ri.ReentryModified.ToString());
            WriteXMLElementSet(writer, "redirect", ri.RedirectStyle);
            WriteXMLElementSet(writer, "redirect_modified", ri.RedirectModified.ToString());
            
        }

        /// <summary>
        /// Writes one control expression's fields into an element the caller already has open. The
        /// style name goes through WriteXMLElementSet, and the free-text fields are written as
        /// CDATA sections, with the same "]]&gt;" limit as in WriteResourceItem.
        /// </summary>
        private void WriteControlExpression(XmlTextWriter writer, ControlExpression ce)
        {
            WriteXMLElementSet(writer, "control_style", ce.Name);

            writer.WriteStartElement("control_expression");
            writer.WriteCData(ce.Expression);                                                // <control_expression>
            writer.WriteEndElement();                                                        // </control_expression>

            writer.WriteStartElement("secondary_control_expression");
            writer.WriteCData(ce.SecondaryExpression);                                       // <secondary_control_expression>
            writer.WriteEndElement();                                                        // </secondary_control_expression>

            writer.WriteStartElement("control_description");
            writer.WriteCData(ce.Description);                                               // <control_description>
            writer.WriteEndElement();                                                        // </control_description>

            writer.WriteStartElement("secondary_control_description");
            writer.WriteCData(ce.SecondaryDescription);                                      // <secondary_control_description>
            writer.WriteEndElement();                                                        // </secondary_control_description>

            writer.WriteStartElement("tally_mapper_input_label");
            writer.WriteCData(ce.TallyMapperInputLabel);                                      // <tally_mapper_input_label>
            writer.WriteEndElement();                                                        // </tally_mapper_input_label>

            writer.WriteStartElement("comment");
            writer.WriteCData(ce.Comment);                                                   // <comment>
            writer.WriteEndElement();                                                        // </comment>
        }

        /// <summary>
        /// Writes one expression_params element per parameter of control, each with parameter_name,
        /// target and node_type attributes. A null control writes nothing. Like the other writers
        /// here, it writes into an element the caller has open.
        /// </summary>
        private void WriteParameterObjects(XmlTextWriter writer, DescriptiveExpression control)
        {
            if (control != null)
            {
                // Enumerates the parameter table's key/value pairs, so the output follows the
                // table's own enumeration order.
                System.Collections.IDictionaryEnumerator paramEnum = control.GetParameterHashTable().GetEnumerator();
                while (paramEnum.MoveNext())
                {
                    // Keys that start with "%" are left out of the file whatever their value.
                    if (!paramEnum.Key.ToString().StartsWith("%"))             // ignore wild cards
                    {
                        // Each value is cast to InputParameter, so a value of any other type
                        // throws InvalidCastException.
                        InputParameter p = (InputParameter)paramEnum.Value;

                        writer.WriteStartElement("expression_params");     // <expression_params>

                        writer.WriteStartAttribute("parameter_name");       // parameter_name="xx">
                        writer.WriteValue(paramEnum.Key.ToString());
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("target");               // target="xx">
                        // The target attribute stores the name GetTargetName gives for the
                        // referenced object, not the object itself.
                        writer.WriteValue(GetTargetName(p.objectReference));
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("node_type");            // node_type="xx">
                        writer.WriteValue(p.objectType);
                        writer.WriteEndAttribute();

                        writer.WriteEndElement();                          // </expression_params>
                    }
                }
            }
        }

        #endregion
    }
}
