/*
 * Saves and restores tally map layouts in the session XML, reads and writes the sort state of grid
 * sections, peeks at a session file's library metadata, looks up option values and copies the
 * current session file to a backup folder. SaveSessionTallyMapLayouts writes a tally_map_layouts
 * element, and LoadSessionTallyMapLayouts walks it, handing each tally_map_entry to
 * ReadTallyMapLayoutEntry. That method rebuilds a TallyMapControl from the element names and
 * attribute formats the writer uses. Both readers report failure by returning false with the
 * exception in a ref parameter. The option and metadata lists are static, so all Session instances
 * share them; small helper classes carry event data, a session 1.0 GPI target patch and the
 * properties read from a file header.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Collections;
using SD = System.Diagnostics;
using Microsoft.Win32 ;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Class to manage the loading and saving session data, and contains session globals
    /// </summary>
    public partial class Session {

        /// <summary>
        /// Seven property keys, listed in the same order as the seven SessionPropertyType members
        /// below.
        /// </summary>
        private static string[] propertyNames = { "lib_version", "lib_name", "lib_description", "lib_notes", "DA_device_name", "merge_file", "active_after_merge"};
        private static bool result = false;

        /// <summary>
        /// Callback shape for adding an entry to a table by name; the Ex form also receives two
        /// Hashtables alongside the table.
        /// </summary>
        public delegate TableOperationResult TableOperation(string s, Object table, Object entryToAdd);
        public delegate TableOperationResult TableOperationEx(string s, Object table, System.Collections.Hashtable pkHash, System.Collections.Hashtable _nameHash, Object entryToAdd);
        /// <summary>
        /// Signature for handlers told that a session read ended; the SessionEventArgs carry the
        /// file name, read status and any exception.
        /// </summary>
        public delegate void SessionEndEventHandler(Object sender, SessionEventArgs e);

        /// <summary>
        /// Static, so one option list is shared by every Session instance; GetOptionValue and
        /// ExistsOptionName scan it in order.
        /// </summary>
        public static BindingList<OptionParameterEntry> optionEntries = new BindingList<OptionParameterEntry>();
        /// <summary>
        /// Static BindingList of field/value pairs; being a BindingList, bound controls see
        /// additions and removals as they happen.
        /// </summary>
        public static BindingList<SessionMetadataEntry> metadataEntries = new BindingList<SessionMetadataEntry>();
        private static SessionProperties libraryProperties = new SessionProperties();
        public static BindingList<TSIActiveMergeEntry> tsiActiveEntryAfterMerge = new BindingList<TSIActiveMergeEntry>();
        private static string _DADeviceName = null;

        public enum SessionPropertyType
        {
            LIB_VERSION,
            LIB_NAME,
            LIB_DESCRIPTION,
            LIB_NOTES,
            DA_NAME,
            AUTOMERGE,
            ACTIVE_TSI_MERGE
        }


        /// <summary>
        /// Writes one tally_map_entry per named, writable map inside a single tally_map_layouts
        /// element. Child order matters to ReadTallyMapLayoutEntry: name comes first so the control
        /// exists before anything else is applied, and orientation and output devices precede
        /// crosspoints so the reader knows whether to swap row and column and the grid already
        /// holds the devices. A map without a control gets an entry holding only its name.
        /// </summary>
        private void SaveSessionTallyMapLayouts(XmlTextWriter writer)
        {
            writer.WriteStartElement("tally_map_layouts");
            foreach (TallyMap map in Tables.tallyMapList)
            {
                // Read-only maps and maps with no name are left out, so they are not restored from
                // this section.
                if (!map.ReadOnly && !string.IsNullOrEmpty(map.Name))
                {
                    writer.WriteStartElement("tally_map_entry");

                    // The reader finds the map again only through this name, via
                    // Tables.GetTallyMap.
                    WriteXMLElementSet(writer, "name", map.Name);

                    if (map.GetTallyMapControl() != null)
                    {
                        TallyMapControl mapControl = map.GetTallyMapControl();

                        // The output overlay lists the devices written below; the input overlay
                        // supplies only the orientation, saved as the enum member name so the
                        // reader can test it with Enum.IsDefined and parse it back.
                        TallyMapAxisOverlay axisOverlay = mapControl.GetOutputAxisOverlay();
                        TallyMapAxisOverlay inputAxisOverlay = mapControl.GetInputAxisOverlay();
                        WriteXMLElementSet(writer, "input_axis_orientation", inputAxisOverlay.AxisOrientation.ToString());

                        TallyMapGridOverlay gridOverlay = mapControl.GetGridOverlay();

                        // Lower-cased because bool.ToString yields "True" or "False", while the
                        // reader's ReadContentAsBoolean accepts only the XML forms true, false, 1
                        // and 0.
                        WriteXMLElementSet(writer, "freeze_axis", mapControl.FreezeAxisFlag.ToString().ToLower());
                        
                        //input axis labeling
                        List<TallyMapControl.InputAxisLabeling> inputLabelTable = mapControl.GetInputLabelingTable();
                        // Each labeling row becomes an empty element with two attributes; the
                        // label type is stored as its integer value and cast back to
                        // InputLabelingType on load.
                        foreach (TallyMapControl.InputAxisLabeling axisLabel in inputLabelTable)
                        {
                            writer.WriteStartElement("input_axis_labeling");
                            writer.WriteStartAttribute("input_name");
                            writer.WriteString(axisLabel.InputName);
                            writer.WriteEndAttribute();
                            writer.WriteStartAttribute("label_type_index");
                            writer.WriteValue((int)axisLabel._labelType);
                            writer.WriteEndAttribute();
                            writer.WriteEndElement();
                        }

                        //output devices
                        foreach (Object obj in axisOverlay.GetItems())
                        {
							// The name attribute is the lookup key used on load: GPI outputs and
							// control panel LEDs are prefixed with their unit or panel name and
							// "::", UMD devices use their UniqueID, and everything else uses
							// DisplayedName. For example, an LED with DisplayedName L1 on panel P
							// is written as "P::L1".
							writer.WriteStartElement("output_device");
							writer.WriteStartAttribute("name");
							string nameString = "";
							if (obj is GPIOutput)
							{
								nameString = ((GPIOutput)obj).GPIOutputUnit.Name + "::";
							}
                            else if (obj is CPanelLED)
                            {
                                nameString = ((CPanelLED)obj).ControlPanel.Name + "::";
                            }

							if (obj is UMDDevice)
                            {
                                nameString = nameString + ((UMDDevice)obj).UniqueID;
                            }
                            else
                            {
                                nameString = nameString + ((ITableEntry)obj).DisplayedName;
                            }
                            
							writer.WriteString(nameString);
							writer.WriteEndAttribute();
							writer.WriteStartAttribute("type");
							// The type attribute selects the lookup table on load; UMD is tested
							// first, so a UMD device is always typed UMD. Items written as Generic
							// have no lookup on load and are dropped.
							if (obj is UMDDevice)
							{
								writer.WriteString("UMD");
							}
							else if (obj is GPIOutput)
							{
								writer.WriteString("GPIOUT");
							}
                            else if (obj is CPanelLED)
                            {
                                writer.WriteString("CPanelLED");
                            }
                            else if (obj is Destination)
                            {
                                writer.WriteString("Destination");
                            }
							else
							{
								writer.WriteString("Generic");
							}
							writer.WriteEndAttribute();
                            
							// Written with bool.ToString, so the value is "True" or "False"; the
							// reader uses bool.Parse, which accepts either case.
							writer.WriteStartAttribute("locked");
							writer.WriteString((axisOverlay.GetOutputItemProperty(obj).IsLocked()).ToString());
							writer.WriteEndAttribute();
							writer.WriteEndElement();
                        }

                        //crosspoints
                        for (int i = 0; i < gridOverlay.GetRowItems().Count; i++)
                        {
                            string crossPointString = "";
                            for (int j = 0; j < gridOverlay.GetColumnItems().Count; j++)
                            {
                                if (gridOverlay.CrosspointSelected(i, j))
                                {
                                    // The comma goes only before the second and later indexes, so
                                    // the list never starts or ends with one.
                                    if (!string.IsNullOrEmpty(crossPointString))
                                    {
                                        crossPointString = crossPointString + ",";
                                    }
                                    crossPointString = crossPointString + j.ToString();
                                }
                            }

                            if (crossPointString.Length > 0)
                            {
								writer.WriteStartElement("crosspoints");

								writer.WriteStartAttribute("y");
								writer.WriteString(i.ToString());
								writer.WriteEndAttribute();

								writer.WriteStartAttribute("x");
								writer.WriteString(crossPointString);
								writer.WriteEndAttribute();

								writer.WriteEndElement();
                            }
                        }
                    }
                    // Closes tally_map_entry whether or not a control was present.
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Called with the reader on a tally_map_entry start tag; consumes nodes up to and
        /// including its end tag and returns true there. Elements with content (the entry itself,
        /// name, input_axis_orientation, freeze_axis) go through the first branch, while
        /// attribute-only empty elements (output_device, crosspoints, input_axis_labeling) go
        /// through the second. Any exception is traced, stored in ex and turned into a false
        /// return; reaching the end of the file without the closing tag also returns false.
        /// </summary>
        private bool ReadTallyMapLayoutEntry(XmlTextReader reader, bool loadFileAsReadOnly, ref System.Exception ex)
        {
            TallyMap newTallyMap = null;
            TallyMapControl newMapControl = null;

            // Stays VERTICAL until an input_axis_orientation element is read; with files written
            // by SaveSessionTallyMapLayouts, name comes first, so the control is initialized
            // vertical and flipped later if needed.
            TallyMapAxisOverlay.Orientation orientation = TallyMapAxisOverlay.Orientation.VERTICAL;
            string outputItem = null;
            string outputItemType = null;
            bool isItemLocked = false;

            // Defaults to frozen when the entry has no freeze_axis element.
            bool isControlDisplayFrozen = true;

            string rowString = "";
            string colString = "";

            // Maps each resolved output object to its saved lock flag; the flags are applied only
            // when the entry closes, after all devices have been added. A device listed twice
            // keeps the last flag read.
            Hashtable lockedOutputItems = new Hashtable();
            Object outputObj = null;

            try
            {
                //read tally_map elements
                while (!reader.EOF)
                {
                    // IsEmptyElement is false for every non-element node, so text and end tags
                    // land in this branch along with elements that have content.
                    if (!reader.IsEmptyElement)
                    {
                        if (reader.NodeType == XmlNodeType.Element)
						{
                            switch(reader.Name)
                            {
                                case "tally_map_entry":
									reader.ReadStartElement(reader.Name);
                                    break;
                                case "name":
									reader.ReadStartElement(reader.Name);
									// An unknown map name leaves newTallyMap null, which disables
									// every later step that would change a control for this entry.
									newTallyMap = Tables.GetTallyMap(reader.ReadString());
                                    if (newTallyMap != null)
                                    {
                                        // The new control is built and attached to the map before
                                        // any devices, labels or crosspoints are applied to it.
                                        newMapControl = new TallyMapControl();
                                        newMapControl.InitializeControl();
                                        newTallyMap.AssociateTallyMapControl(newMapControl);
                                        newMapControl.Initialize(newTallyMap, orientation, 75, 75, newMapControl.Width, newMapControl.Height);
                                    }
									reader.ReadEndElement();
									break;
                                case "input_axis_orientation":
									reader.ReadStartElement(reader.Name);
									string orientationString = reader.ReadString();
                                    // Unknown orientation text is ignored and the previous value
                                    // kept, rather than letting Enum.Parse throw.
                                    if (Enum.IsDefined(typeof(TallyMapAxisOverlay.Orientation), orientationString))
                                    {
                                        orientation = (TallyMapAxisOverlay.Orientation)Enum.Parse(typeof(TallyMapAxisOverlay.Orientation), orientationString);
                                    }
									reader.ReadEndElement();
									break;
                                case "freeze_axis":
									reader.ReadStartElement(reader.Name);
									// ReadContentAsBoolean accepts true, false, 1 or 0; any other
									// text throws and ends the load with ex set.
									isControlDisplayFrozen = reader.ReadContentAsBoolean();
									reader.ReadEndElement();
									break;
                                // Children of an entry whose map name did not resolve are skipped
                                // whole; when the map exists, unknown elements are skipped whole
                                // as well.
                                default:
                                    reader.Skip();
                                    break;
                            }
                        }
						else if (reader.NodeType == XmlNodeType.EndElement)
						{
							// Only the entry's own end tag finishes it; the end tags of name,
							// input_axis_orientation and freeze_axis are consumed by the
							// ReadEndElement calls in their cases.
							if (reader.Name == "tally_map_entry")
							{
								reader.ReadEndElement();
                                //fix up lock
                                if (newMapControl != null)
                                {
                                    // Each lock is looked up again on the output overlay; an
                                    // object without properties there is skipped.
                                    IDictionaryEnumerator ienum = lockedOutputItems.GetEnumerator();
                                    while (ienum.MoveNext())
                                    {
                                        TallyMapAxisOverlay.OutputItemProperties itemProperties = newMapControl.GetOutputAxisOverlay().GetOutputItemProperty(ienum.Key);
                                        if (itemProperties != null)
                                        {
                                            itemProperties.Locked = (bool)ienum.Value;
                                        }
                                    }
                                    // Crosspoints were selected in the vertical layout, so
                                    // FlipAxis runs only after the devices, locks and crosspoints
                                    // are in place.
                                    newMapControl.AddTallyControlsToLayout();
                                    if (orientation == TallyMapAxisOverlay.Orientation.HORIZONTAL)
                                    {
                                        newMapControl.FlipAxis();
                                    }
                                    newMapControl.FreezeAxis(isControlDisplayFrozen);

                                    // Add resize margin to control size
                                    newMapControl.UpdateTotalControlSize();
                                }
								return true;
							}
						}
                    }
					else
					{
						// Empty elements carry all their data in attributes; after a case reads
						// them, the reader.Read below moves off the element, which also leaves
						// attribute mode.
						if (reader.NodeType == XmlNodeType.Element)
						{
							switch (reader.Name)
							{
								case "output_device":
									reader.MoveToAttribute("name");
									reader.ReadAttributeValue();
									outputItem = reader.Value;

                                    reader.MoveToAttribute("type");
                                    reader.ReadAttributeValue();
                                    outputItemType = reader.Value;

                                    outputObj = null; 
                                    // A device is resolved only when the map and control exist and
                                    // both attributes are non-empty; the lookup uses the same name
                                    // string the writer built, prefix included.
                                    if (newTallyMap != null && newMapControl != null && !string.IsNullOrEmpty(outputItem) && !string.IsNullOrEmpty(outputItemType))
									{
                                        if (outputItemType == "UMD")
                                        {
                                            // A UMD name is a UniqueID, split back into port,
                                            // serial and section by UMDDevice helpers before the
                                            // table lookup.
                                            outputObj = Tables.GetUMDDeviceByUnformattedSerial(UMDDevice.GetPortFromUniqueID(outputItem), UMDDevice.GetSerialFromUniqueID(outputItem), UMDDevice.GetSectionFromUniqueID(outputItem));
                                        }
                                        else if (outputItemType == "GPIOUT")
                                        {
                                            // GPI outputs and LEDs are looked up with the full
                                            // prefixed name, exactly as written.
                                            outputObj = Tables.GetGPIOutput(outputItem);
                                        }
                                        else if (outputItemType == "CPanelLED")
                                        {
                                            outputObj = Tables.GetLEDOutput(outputItem);
                                        }
                                        else if (outputItemType == "Destination")
                                        {
                                            object destObj = Tables.GetDestinationEntry(outputItem);
                                            outputObj = destObj;
                                        }
                                        // Each added device grows the grid and rebuilds the
                                        // overlay's shape cache, so crosspoints read later can
                                        // address it.
                                        if (outputObj != null)
                                        {
                                            newMapControl.GetOutputAxisOverlay().AddItem(outputObj);
                                            newMapControl.GetGridOverlay().UpdateGridDimensions();
                                            newMapControl.GetOutputAxisOverlay().BuildShapeCache(true);
                                        }
                                    }

                                    // A missing locked attribute means unlocked; a present one
                                    // goes through bool.Parse, so any text other than true or
                                    // false, in any case, throws.
                                    if (reader.MoveToAttribute("locked"))
									{
										reader.ReadAttributeValue();
										isItemLocked = bool.Parse(reader.Value);
									}
									else
									{
										isItemLocked = false;
									}
                                    if (outputObj != null)
                                    {
                                        lockedOutputItems[outputObj] = isItemLocked;
                                    }
									break;
								case "crosspoints":
                                    // Crosspoints are ignored when the map did not resolve.
                                    if (newTallyMap != null && newMapControl != null)
                                    {
                                        if (reader.MoveToAttribute("y"))
                                        {
                                            reader.ReadAttributeValue();
                                            rowString = reader.Value;
                                        }
                                        if (reader.MoveToAttribute("x"))
                                        {
                                            reader.ReadAttributeValue();
                                            colString = reader.Value;
                                        }

                                        if (newTallyMap != null && newMapControl != null && Utils.IsNumeric(rowString))
                                        {
                                            // x is split on commas and each numeric piece selects
                                            // one crosspoint in row y; non-numeric pieces are
                                            // skipped.
                                            string[] colStringArray = colString.Split(',');
                                            int rowNum = Convert.ToInt32(rowString);
                                            foreach (string s in colStringArray)
                                            {
                                                if (Utils.IsNumeric(s))
                                                {
                                                    int colNum = Convert.ToInt32(s);

                                                    // With a horizontal map the saved indexes are
                                                    // swapped, since the control stays vertical until
                                                    // FlipAxis runs when the entry closes. For example,
                                                    // y="1" x="4" selects (4, 1) for a horizontal map
                                                    // and (1, 4) for a vertical one.
                                                    if (orientation == TallyMapAxisOverlay.Orientation.HORIZONTAL)
                                                    {
                                                        newMapControl.GetGridOverlay().SelectCrossPoint(colNum, rowNum);
                                                    }
                                                    else
                                                    {
                                                        newMapControl.GetGridOverlay().SelectCrossPoint(rowNum, colNum);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case "input_axis_labeling":
                                    string inputName;
                                    TallyMapControl.InputLabelingType labelType;

                                    reader.MoveToAttribute("input_name");
                                    reader.ReadAttributeValue();
                                    inputName = reader.Value;

                                    reader.MoveToAttribute("label_type_index");
                                    reader.ReadAttributeValue();
                                    // The integer from label_type_index is cast straight to the
                                    // enum, matching how the writer stored it.
                                    labelType = (TallyMapControl.InputLabelingType)Convert.ToInt32(reader.Value);

                                    if (newTallyMap != null && newMapControl != null)
                                    {
                                        // An existing row for the same input name is updated in
                                        // place and a new name is appended, so repeated names in
                                        // the file never add duplicate rows.
                                        bool found = false;
                                        for (int i = 0; i < newMapControl.GetInputLabelingTable().Count; i++)
                                        {
                                            if (newMapControl.GetInputLabelingTable()[i]._inputName == inputName)
                                            {
                                                // Set the labeling table to the saved label type
                                                newMapControl.GetInputLabelingTable()[i]._labelType = labelType;
                                                found = true;
                                                break;
                                            }
                                        }
                                        if (!found)
                                        {
                                            newMapControl.GetInputLabelingTable().Add(new TallyMapControl.InputAxisLabeling(inputName, labelType));
                                        }
                                    }
                                    break;
							}
						}
						// Advances past the empty element, including ones no case handles, so the
						// loop keeps moving.
						reader.Read();
					}
                }
            }
            catch (System.Exception exc)
            {
                // Failure is reported through ex and the false return rather than rethrown here.
                Trace.WriteException(exc, false);
                ex = exc;
            }
            return false;
        }

        /// <summary>
        /// Expects the reader on tally_map_layouts and reads until its end tag, handing each
        /// tally_map_entry to ReadTallyMapLayoutEntry and skipping any other child element. An
        /// empty tally_map_layouts is stepped over and counts as success. A wrong current element
        /// throws, and the catch turns that into false with ex set, as it does for any failed
        /// entry.
        /// </summary>
        private bool LoadSessionTallyMapLayouts(XmlTextReader reader, bool loadFileAsReadOnly, ref System.Exception ex)
        {
            string xmlTag = "tally_map_layouts";
            try
            {
                if (reader.Name == xmlTag)
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(xmlTag);
 
                        //read tally_map elements
						while (!reader.EOF)
						{
							if (reader.NodeType == XmlNodeType.Element)
							{
								string tagName = reader.Name;
								if (tagName == "tally_map_entry")
								{
                                    if (!ReadTallyMapLayoutEntry(reader, loadFileAsReadOnly, ref ex))
                                    {
                                        // An entry failure is rethrown so the catch below records
                                        // it for the whole section.
                                        throw ex;
                                    }
								}
								else
								{
									reader.Skip();
								}
							}
							else if (reader.NodeType == XmlNodeType.EndElement)
							{
								// Stray end tags are consumed so the loop advances; only the
								// section's own end tag returns from inside the loop.
								if (reader.Name == "tally_map_entry")
								{
									reader.ReadEndElement();
								}
								else if (reader.Name == xmlTag)
								{
									reader.ReadEndElement();
                                    return true;
								}
								else
								{
									reader.ReadEndElement();
								}
							}
						}
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                else
                {
                    throw new Exception("Missing <" + xmlTag + "> tag in XML file");
                }
                // Also reached if the file ends before the section's end tag.
                return true;
            }
            catch (System.Exception exc)
            {
                Trace.WriteException(exc, false);
                ex = exc;
            }
            return false;
        }

        /// <summary>
        /// Opens a session file just far enough to read its library metadata: past the
        /// TallyConsoleApplication root, on to the first session element, then into
        /// PeekLibraryMetadata. Any exception gives false and leaves sessionProperties untouched. A
        /// file that does not exist gives true, again without touching sessionProperties.
        /// </summary>
        public static bool PeekSessionMetadata(string sessionFile, ref SessionProperties sessionProperties)
        {

            System.Exception ex = null;
            try
            {
                // Assume the file exists. Check for existence when called.
                FileInfo fileInfo = new FileInfo(sessionFile);
                Utils.ValidateFile(fileInfo, "", Utils.__FUNCTION__("PeekSessionMetadata"), Utils.__LINE__());
                if (fileInfo.Exists)
                {

                    using (XmlTextReader reader = new XmlTextReader(sessionFile))
                    {
                        // With no XmlResolver, external resources such as DTDs or entities
                        // referenced by the file are not fetched.
                        reader.XmlResolver = null;
                        // Whitespace nodes are dropped so the element-by-element reads below land
                        // on elements.
                        reader.WhitespaceHandling = WhitespaceHandling.None;
                        reader.MoveToContent();
                        reader.ReadStartElement("TallyConsoleApplication");
                        reader.ReadToFollowing("session");
                        reader.ReadStartElement("session");

                        SessionProperties readSessionProperties = new SessionProperties(); // avoid error when calling with unrelated session file
                        if (!PeekLibraryMetadata(reader, ref readSessionProperties, ref ex))
                        {
                            throw ex;
                        }

                        sessionProperties = readSessionProperties;      // set only on success
                    }
                }
            }
            catch
            {
                return false;   // Caller ignores this function
            }

            return true;
        }

        /// <summary>
        /// Linear scan of the shared option list; returns the first matching entry's value by
        /// exact, case-sensitive key, or null when no key matches. A key present with a null value
        /// also gives null, which ExistsOptionName can tell apart.
        /// </summary>
        public static string GetOptionValue(string key)
        {
            foreach(OptionParameterEntry opt in Session.optionEntries)
            {
                if (opt._key == key)
                {
                    return opt._value;
                }
            }
            return null;
        }

        // Not similar the that GetOptionValue Except this one loops the session option and checks if that option name exists in the session file.
        public static bool ExistsOptionName(string key)
        {
            foreach (OptionParameterEntry opt in Session.optionEntries)
            {
                if (opt._key == key)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads one simple element's text into the field named after the element (extension,
        /// version, tc2, id, name or timestamp). readElement() takes the name from the reader's
        /// current element, while readElement(s) requires that name; both consume the start tag,
        /// the text and the end tag.
        /// </summary>
        private class XMLExtensionHeader
        {
            private XmlTextReader m_reader;

            public XMLExtensionHeader(XmlTextReader reader)
            {
                m_reader = reader;
            }

            public void readElement()
            {
                String elementName = m_reader.Name;
                m_reader.ReadStartElement();
                readElementValue(elementName);
                m_reader.ReadEndElement();
            }

            public void readElement(String s)
            {
                m_reader.ReadStartElement(s);
                readElementValue(s);
                m_reader.ReadEndElement();
            }

            private void readString(ref String value)
            {
                value = m_reader.ReadString();
            }

            public void readElementValue(String s)
            {
                switch (s) {
                    case "extension":
                        readString(ref extension);
                        break;
                    case "version":
                        readString(ref version);
                        break;
                    case "tc2":
                        readString(ref tc2);
                        break;
                    case "id":
                        readString(ref id);
                        break;
                    case "name":
                        readString(ref name);
                        break;
                    case "timestamp":
                        readString(ref timestamp);
                        break;
                }
            }

            private string extension;
            private string version;
            private string tc2;
            private string extension_entry;
            private string id;
            private string name;
            private string timestamp;
        }

        /// <summary>
        /// Same pattern as XMLExtensionHeader for source extension fields, with public fields so
        /// callers can read the values after each element. ReadStartElement, readsStartElement and
        /// ReadEndElement pass straight through to the shared reader for stepping into and out of
        /// container elements.
        /// </summary>
        private class XMLSourceExtension
        {
            private XmlTextReader m_reader;

            public XMLSourceExtension(XmlTextReader reader)
            {
                m_reader = reader;
            }

            public void readElement()
            {
                String elementName = m_reader.Name;
                m_reader.ReadStartElement();
                readElementValue(elementName);
                m_reader.ReadEndElement();
            }

            public void readElement(String s)
            {
                m_reader.ReadStartElement(s);
                readElementValue(s);
                m_reader.ReadEndElement();
            }

            public void ReadStartElement(String s)
            {
                m_reader.ReadStartElement(s);
            }

            public void readsStartElement()
            {
                m_reader.ReadStartElement();
            }

            public void ReadEndElement(String s)
            {
                m_reader.ReadEndElement();
            }

            private void readString(ref String value)
            {
                value = m_reader.ReadString();
            }

            public void readElementValue(String s)
            {
                switch (s)
                {
                    case "name":
                        readString(ref name);
                        break;
                    case "priority":
                        readString(ref priority);
                        break;
                    case "styleA":
                        readString(ref styleA);
                        break;
                    case "styleB":
                        readString(ref styleB);
                        break;
                    case "short_name":
                        readString(ref short_name);
                        break;
                    case "long_name":
                        readString(ref long_name);
                        break;
                    case "device_input":
                        readString(ref device_input);
                        break;
                    case "target_id":
                        readString(ref target_id);
                        break;
                    case "target":
                        readString(ref target);
                        break;
                    case "value":
                        readString(ref value);
                        break;
                }
            }

            /// <summary>
            /// Each field holds the text of the last element read with the matching name; a later
            /// element with the same name overwrites it.
            /// </summary>
            public string name;
            public string priority;
            public string styleA;
            public string styleB;
            public string short_name;
            public string long_name;
            public string device_input;
            public string target_id;
            public string target;
            public string value;
        }

        /// <summary>
        /// Reads the UMD extension fields the same way; the element named override fills
        /// name_override.
        /// </summary>
        private class XmlUmdExtension
        {
            private XmlTextReader m_reader;

            public XmlUmdExtension(XmlTextReader reader)
            {
                m_reader = reader;
            }

            public void readElement()
            {
                String elementName = m_reader.Name;
                m_reader.ReadStartElement();
                readElementValue(elementName);
                m_reader.ReadEndElement();
            }

            public void readElement(String s)
            {
                m_reader.ReadStartElement(s);
                readElementValue(s);
                m_reader.ReadEndElement();
            }

            public void ReadStartElement(String s)
            {
                m_reader.ReadStartElement(s);
            }

            public void readsStartElement()
            {
                m_reader.ReadStartElement();
            }

            public void ReadEndElement(String s)
            {
                m_reader.ReadEndElement();
            }

            private void readString(ref String value)
            {
                value = m_reader.ReadString();
            }

            public void readElementValue(String s)
            {
                switch (s)
                {
                    case "umd_device_entry":
                        readString(ref umd_device_entry);
                        break;
                    case "override":
                        readString(ref name_override);
                        break;
                    case "name":
                        readString(ref name);
                        break;
                }
            }

            private string umd_device_entry;

            private string name_override;
            private string name;
        }

        /// <summary>
        /// Static holders, so their values are shared by the whole process and persist between
        /// reads until overwritten.
        /// </summary>
        private static class XmlEntensionFile
        {
            public static String extension;
            public static String version;
            public static String tc2;
        }

        private static class XmlEntensionEntry
        {
            public static String id;
            public static String name;
            public static String timestamp;
            public static int instance = 0;
        }

        private static class XmlEntensionSourceEntry
        {
            public static String name;
            public static String priority;
            public static String styleA;
            public static String styleB;
            public static String short_name;
            public static String long_name;
            public static int instance = 0;
        }

        private static class XmlEntensionUmdEntry
        {
            public static String name;
            public static String name_override;
            public static int instance = 0;
        }

        /// <summary>
        /// Applies a section's saved sort from the sortorder and sortcolumn attributes of the
        /// current element as a pending sort on dataSource. Returns false without moving the reader
        /// when the element has no attributes; otherwise it reads once to move past the element and
        /// returns true.
        /// </summary>
        private bool ReadSectionSortAttributes(XmlTextReader reader, DynamicTableGridView dgv, ISortableBindingList dataSource)
        {
            if (reader.HasAttributes)
            {
                SortOrder sortOrder = SortOrder.None;
                int sortColumn = -1;
                if (reader.MoveToAttribute("sortorder"))
                {
                    reader.ReadAttributeValue();
                    // Enum.Parse takes the member name written by WriteSectionSortAttributes, for
                    // example Ascending, and throws on any other text.
                    sortOrder = (SortOrder)Enum.Parse(typeof(SortOrder), reader.Value);
                }

                if (reader.MoveToAttribute("sortcolumn"))
                {
                    reader.ReadAttributeValue();
                    if (Utils.IsNumeric(reader.Value))
                    {
                        sortColumn = Convert.ToInt32(reader.Value);
                    }
                }

                // Both a real order and a column are needed; a missing or non-numeric sortcolumn
                // leaves -1 and no sort is set.
                if (sortOrder != SortOrder.None && sortColumn >= 0)
                {
                    // Columns from DynamicColumnIndex on are dynamic, so their index is kept as
                    // well. For example, with DynamicColumnIndex 4, sortcolumn 5 marks a pending
                    // dynamic sort on index 5, while sortcolumn 2 clears the dynamic flag.
                    if (sortColumn >= dgv.DynamicColumnIndex)
                    {
                        dataSource.HasPendingDynamicSortProperties = true;
                        dataSource.DynamicColSortOrder = sortOrder;
                        dataSource.DynamicColSortPropIndex = sortColumn;
                    }
                    else
                    {
                        dataSource.HasPendingDynamicSortProperties = false;
                    }
                    // The column index must exist in dgv; it is turned back into the property name
                    // the data source sorts by.
                    dataSource.SetPendingSortProperties(dgv.Columns[sortColumn].DataPropertyName, sortOrder);
                }

                reader.Read();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as ReadSectionSortAttributes for a grid that shows two lists: input_ attributes
        /// sort dataSource1 and output_ attributes sort dataSource2, both resolved against the
        /// columns of the one dgv. No dynamic-column handling is done here.
        /// </summary>
        private bool ReadResourceIOSortAttributes(XmlTextReader reader, DynamicTableGridView dgv, ISortableBindingList dataSource1, ISortableBindingList dataSource2)
        {
            if (reader.HasAttributes)
            {
                SortOrder sortOrder = SortOrder.None;
                int sortColumn = -1;

                if (reader.MoveToAttribute("input_sortorder"))
                {
                    reader.ReadAttributeValue();
                    sortOrder = (SortOrder)Enum.Parse(typeof(SortOrder), reader.Value);
                }

                if (reader.MoveToAttribute("input_sortcolumn"))
                {
                    reader.ReadAttributeValue();
                    if (Utils.IsNumeric(reader.Value))
                    {
                        sortColumn = Convert.ToInt32(reader.Value);
                    }
                }

                if (sortOrder != SortOrder.None && sortColumn >= 0)
                {
                    dataSource1.SetPendingSortProperties(dgv.Columns[sortColumn].DataPropertyName, sortOrder);
                }

                // Reset so a missing output_ attribute does not reuse the input values.
                sortOrder = SortOrder.None;
                sortColumn = -1;
                if (reader.MoveToAttribute("output_sortorder"))
                {
                    reader.ReadAttributeValue();
                    sortOrder = (SortOrder)Enum.Parse(typeof(SortOrder), reader.Value);
                }

                if (reader.MoveToAttribute("output_sortcolumn"))
                {
                    reader.ReadAttributeValue();
                    if (Utils.IsNumeric(reader.Value))
                    {
                        sortColumn = Convert.ToInt32(reader.Value);
                    }
                }

                if (sortOrder != SortOrder.None && sortColumn >= 0)
                {
                    dataSource2.SetPendingSortProperties(dgv.Columns[sortColumn].DataPropertyName, sortOrder);
                }

                reader.Read();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes sortorder and sortcolumn as attributes, so it must be called while the element's
        /// start tag is still open. Nothing is written when the list is unsorted or when no column
        /// matches.
        /// </summary>
        private void WriteSectionSortAttributes(XmlTextWriter writer, DynamicTableGridView dgv, ISortableBindingList dataSource)
        {
            if (dataSource.CurrentSortOrder != SortOrder.None)
            {
                string propertyName = dataSource.SortPropertyName;
                // For a sorted dynamic column the match is by column Name against
                // SortedDynamicColumnName; otherwise it is by DataPropertyName.
                if (dgv.HasDynamicColumns() && dgv.IsDynamicColumnSorted)
                {
                    propertyName = dgv.SortedDynamicColumnName;
                    foreach (DataGridViewColumn column in dgv.Columns)
                    {
                        if (column.Name == propertyName)
                        {
                            writer.WriteAttributeString("sortorder", dataSource.CurrentSortOrder.ToString());
                            // The index saved here is what ReadSectionSortAttributes compares with
                            // DynamicColumnIndex on load.
                            writer.WriteAttributeString("sortcolumn", column.Index.ToString());
                            break;
                        }
                    }
                }
                else
                {
                    foreach (DataGridViewColumn column in dgv.Columns)
                    {
                        if (column.DataPropertyName == propertyName)
                        {
                            writer.WriteAttributeString("sortorder", dataSource.CurrentSortOrder.ToString());
                            writer.WriteAttributeString("sortcolumn", column.Index.ToString());
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the input_ and output_ sort pairs independently, each only when that list is
        /// sorted and a column with its property name exists in dgv.
        /// </summary>
        private void WriteResourceIOSortAttributes(XmlTextWriter writer, DynamicTableGridView dgv, ISortableBindingList dataSource1, ISortableBindingList dataSource2)
        {
            if (dataSource1.CurrentSortOrder != SortOrder.None)
            {
                string propertyName = dataSource1.SortPropertyName;
                foreach (DataGridViewColumn column in dgv.Columns)
                {
                    if (column.DataPropertyName == propertyName)
                    {
                        writer.WriteAttributeString("input_sortorder", dataSource1.CurrentSortOrder.ToString());
                        writer.WriteAttributeString("input_sortcolumn", column.Index.ToString());
                        break;
                    }
                }
            }
            if (dataSource2.CurrentSortOrder != SortOrder.None)
            {
                string propertyName = dataSource2.SortPropertyName;
                foreach (DataGridViewColumn column in dgv.Columns)
                {
                    if (column.DataPropertyName == propertyName)
                    {
                        writer.WriteAttributeString("output_sortorder", dataSource2.CurrentSortOrder.ToString());
                        writer.WriteAttributeString("output_sortcolumn", column.Index.ToString());
                        break;
                    }
                }
            }
        }

		public static void PrintGridViewRowCount(string function, string line)
		{
		} 

        /// <summary>
        /// Copies the current session file into Config.BackupFilesFolder under its base name plus
        /// "-", a yyyyMMdd_HHmmss timestamp and ".tc2". Does nothing when no backup folder is
        /// configured, and creates the folder when it is missing. When Config.SendCFGToRedis is
        /// set, the copy comes from Config.LocalTempFolder combined with Filename; otherwise it
        /// comes from Filename itself. A missing source file is skipped without error.
        /// </summary>
        public static void BackupSession()
        {
            // set backup folder
            if (string.IsNullOrEmpty(Config.BackupFilesFolder))
            {
                return;
            }
            if (!Directory.Exists(Config.BackupFilesFolder))
            {
                Directory.CreateDirectory(Config.BackupFilesFolder);
            }
            string backupFolder = Utils.GetDirectoryWithTrailingBackslash(Config.BackupFilesFolder);
            // "HH" is a 24-hour clock, so a morning and an evening backup never share a name.
            string timestamp = (DateTime.Now).ToString("yyyyMMdd_HHmmss");

            if (Directory.Exists(Config.BackupFilesFolder))
            {
                if (Config.SendCFGToRedis == false)
                {
                    if (File.Exists(Filename))
                    {
                        string filenameOnly = System.IO.Path.GetFileNameWithoutExtension(Filename);
                        // File.Copy does not overwrite, so a second backup of the same file within
                        // the same second throws IOException to the caller.
                        File.Copy(Filename, backupFolder + filenameOnly + "-" + timestamp + ".tc2");
                    }
                }
                else
                {
                    string filenameOnly = System.IO.Path.GetFileNameWithoutExtension(Filename);
                    string fullFilePath = Utils.ConcatenatePathAndFile(Config.LocalTempFolder, Filename);
                    string backupFilePath = backupFolder + filenameOnly + "-" + timestamp + ".tc2";
                    if (File.Exists(fullFilePath))
                    {
                        File.Copy(fullFilePath, backupFilePath);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Immutable carrier for the SessionEndEventHandler delegate: the file name, read status and
    /// exception are fixed at construction.
    /// </summary>
    public class SessionEventArgs : EventArgs
    {
        private ReadStatus _readStatus;
        private string _filename;
        private Exception _exception;

        public SessionEventArgs(string filename, ReadStatus status, Exception ex)
        {
            _filename = filename;
            _readStatus = status;
            _exception = ex;
        }

        public ReadStatus Status
        {
            get { return _readStatus; }
        }

        public string Filename
        {
            get { return _filename; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }
    }

    public class SessionPatch
    {
        /// <summary>
        /// Rewrites a session 1.0 GPI input target of the form device::first|more so that the first
        /// input is relative to the port device's parallel address block. Targets of other
        /// drag-drop types pass through unchanged and untraced. For example, "Dev::17|3" with
        /// ParallelAddressBlock 16 becomes "Dev::1|3".
        /// </summary>
        public static string Patch_1_0_GPIInputObject(string target, DragDropObjectType ddType)
        {
            string originalTarget = target;
            if (ddType == DragDropObjectType.GPI_INPUTS)
            {
                int separatorPos = target.IndexOf("::");
                // A separator at position 0, or none at all, leaves the target unchanged, though
                // the trace below is still written.
                if (separatorPos > 0)
                {
                    string[] inputs = (target.Substring(separatorPos + 2)).Split('|');
                    string newInputString = "";
                    string portDeviceName = target.Substring(0, separatorPos);
                    // The device is looked up by name as a PARALLEL_4211, then PARALLEL_4212, then
                    // RCP port device; the first match wins.
                    PortDevice portDevice = PortDeviceList.GetPortDevice(portDeviceName, PortDeviceType.PARALLEL_4211);
                    if (portDevice == null)
                    {
                        portDevice = PortDeviceList.GetPortDevice(portDeviceName, PortDeviceType.PARALLEL_4212);
                        if (portDevice == null)
                        {
                            portDevice = PortDeviceList.GetPortDevice(portDeviceName, PortDeviceType.RCP);
                        }
                    }
                    if (portDevice != null)
                    {
                        for (int i = 0; i < inputs.Length; i++)
                        {
                            // Non-numeric pieces are dropped, and a | is added only between kept
                            // numbers.
                            if (Utils.IsNumeric(inputs[i]))
                            {
                                if (!string.IsNullOrEmpty(newInputString))
                                {
                                    newInputString = newInputString + "|";
                                }

                                // Only position 0 of the original list is offset, so when that
                                // piece is non-numeric no piece is offset.
                                if (i == 0)
                                {
                                    int inputNumber = (Convert.ToInt32(inputs[i]) - Convert.ToInt32(portDevice.ParallelAddressBlock));
                                    newInputString = newInputString + inputNumber;
                                }
                                else
                                {
                                    newInputString = newInputString + Convert.ToInt32(inputs[i]);
                                }
                            }
                        }
                        // The rebuilt target puts the found device's Name before the separator.
                        target = portDevice.Name + "::" + newInputString;
                    }
                    else
                    {
                        // Without a matching device, the target is returned unchanged after the
                        // error is logged.
                        Trace.LogError("Unable to patch from session 1.0 - GPI Input object fix:  Cannot find port device " + portDeviceName);
                    }
                }
                Trace.TraceEvent("Patching from session 1.0 - GPI Input object fix:  original=" + originalTarget + "     fixed=" + target);
            }
            return target;
        }
    }

    /// <summary>
    /// Field/value pair kept in Session.metadataEntries and SessionProperties.metadataEntries; the
    /// parameterless constructor lets binding code such as BindingList.AddNew create a blank entry.
    /// </summary>
    public class SessionMetadataEntry
    {
        private string _metadataField;
        private string _metadataValue;

        public SessionMetadataEntry()
        {
        }

        public SessionMetadataEntry(string fieldName, string fieldValue)
        {
            _metadataField = fieldName;
            _metadataValue = fieldValue;
        }

        public string FieldName
        {
            get { return _metadataField; }
            set { _metadataField = value; }
        }

        public string Value
        {
            get { return _metadataValue; }
            set { _metadataValue = value; }
        }
    }

    /// <summary>
    /// Plain holder for a session file's library properties, such as the object PeekSessionMetadata
    /// passes to PeekLibraryMetadata and returns on success. String fields start null; the
    /// constructor creates the four lists so readers can add to them without null checks.
    /// </summary>
    public class SessionProperties
    {
        public string DAName;
        public string name;
        public string description;
        public string version;
        public string notes;
        public List<SessionMetadataEntry> metadataEntries;
        public List<OptionParameterEntry> optionEntries;

        public List<MergeSessionInfo> pendingToMergeFileList;
        public List<TSIActiveMergeEntry> tsiActiveAfterMerge;

        public SessionProperties()
        {
            metadataEntries = new List<SessionMetadataEntry>();
            optionEntries = new List<OptionParameterEntry>();
            pendingToMergeFileList = new List<MergeSessionInfo>();
            tsiActiveAfterMerge = new List<TSIActiveMergeEntry>();
        }
    }
}
