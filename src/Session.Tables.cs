/*
 * Saves and loads the signal-table sections of a session as XML. Each Save method walks a table's
 * unsorted list, skips entries IsSaved rejects, and writes one element per entry. Each Load method
 * passes ReadList a delegate that builds a fresh entry. ReadEntryFields dispatches that entry's
 * child elements by tag, and the entry then goes into the session through InsertEntry, or through
 * InsertWithDynamicValues for sources and signals. A false result means the user cancelled, and it
 * stops the list. _dynamicColumnNames is filled by LoadDynamicColumns and consumed by
 * InsertWithDynamicValues, so column lists must be read before their rows. Tally areas resolve
 * destinations by name, so destinations must already be in the table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using TallyConsoleApplication.XMLMethods;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The session sections of the signal tables: switchers and routers with their named inputs
    /// and outputs, expressions, tally types, sources, input definitions, signals, destinations
    /// and tally areas; with the list and entry readers every section of this kind shares.
    /// </summary>
    public partial class Session
    {
        #region Section names

        /// <summary>
        /// These are the element names the Save methods open for each section; a section is only
        /// found again on reading if the same name is used.
        /// </summary>
        private const string TOPOLOGY_TAG = "switcher_router_devices";
        private const string OUTPUT_CONTROL_EXP_TAG = "output_control_expressions";
        private const string UMD_CONTROL_EXP_TAG = "umd_control_expressions";
        private const string GPI_CONTROL_EXP_TAG = "gpi_control_expressions";
        private const string LED_CONTROL_EXP_TAG = "led_control_expressions";
        private const string GLOBAL_EXP_TAG = "global_expressions";
        private const string EXTENDED_GLOBAL_TABLES_TAG = "extended_global_tables";
        /// <summary>
        /// The writer names every expression element with this tag, but the readers never check the
        /// name: any child element of an expression list is read as an entry.
        /// </summary>
        private const string EXPRESSION_ENTRY_TAG = "expression_entry";
        private const string TALLY_TYPES_TAG = "tally_types";
        private const string SOURCE_COLUMNS_TAG = "source_io_columns";
        private const string SOURCES_TAG = "sources";
        private const string INPUT_DEFINITIONS_TAG = "input_definitions";
        private const string SIGNAL_COLUMNS_TAG = "signal_io_columns";
        private const string SIGNALS_TAG = "signals";
        private const string DESTINATIONS_TAG = "destinations";
        private const string LEGACY_TALLY_AREAS_TAG = "legacy_tally_areas";
        private const string MULTI_CR_TALLY_AREAS_TAG = "multi_cr_tally_areas";

        #endregion

        /// <summary>
        /// Dynamic column names of the file being read, mapped to the columns of the grid that
        /// now hold their values.
        /// </summary>
        private readonly Dictionary<string, string> _dynamicColumnNames = new Dictionary<string, string>();

        #region List and entry helpers

        /// <summary>
        /// Every field case below calls this as its way of reading past the field's element, which
        /// ReadEntryFields requires of its readField callback.
        /// </summary>
        private static string ReadText(XmlTextReader reader)
        {
            return XmlElementIO.ReadElementText(reader);
        }

        /// <summary>
        /// Only the exact text "true" in any letter case gives true; null, empty, "1", "yes" and
        /// anything else give false.
        /// </summary>
        private static bool ReadBool(string value)
        {
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null value is written as an empty CDATA section, so the element is always present in
        /// the file. XmlTextWriter.WriteCData throws ArgumentException for text that contains
        /// "]]&gt;".
        /// </summary>
        private void WriteCDataElement(XmlTextWriter writer, string name, string value)
        {
            writer.WriteStartElement(name);
            writer.WriteCData(value ?? "");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens a list element: its owner's name (when given) and the sort state of the grid
        /// that shows the list.
        /// </summary>
        private void WriteListStart(XmlTextWriter writer, string tag, string ownerName, GridType grid, ISortableBindingList list)
        {
            // The element is left open; the caller writes the entries and then the matching
            // WriteEndElement.
            writer.WriteStartElement(tag);
            // In this file only the extended global tables pass an owner name, which
            // LoadSessionExtendedGlobalTables reads back from this attribute.
            if (ownerName != null)
            {
                writer.WriteAttributeString("name", ownerName);
            }
            if (list != null)
            {
                WriteSectionSortAttributes(writer, frmTallySystem.GetGridView(grid), list);
            }
        }

        /// <summary>
        /// Reads a list element written by WriteListStart, then hands each child element to
        /// readEntry, which must read past it. Returns false when readEntry does (the user
        /// cancelled).
        /// </summary>
        private bool ReadList(XmlTextReader reader, GridType grid, ISortableBindingList list, Func<bool> readEntry)
        {
            // An empty element has no end tag, so one Read moves past it; ReadStartElement
            // followed by ReadEndElement would fail here.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return true;
            }
            // When ReadSectionSortAttributes returns true it has already moved past the start tag;
            // otherwise ReadStartElement must do it. With a null list the sort attributes are not
            // read at all, and the grid argument is then unused.
            if (list == null || !ReadSectionSortAttributes(reader, frmTallySystem.GetGridView(grid), list))
            {
                reader.ReadStartElement();
            }
            // Each readEntry call must leave the reader past its entry, or the loop would hand the
            // same element to readEntry again and never end.
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (!readEntry())
                {
                    // A cancel returns at once and leaves the reader inside the list; the caller
                    // stops reading and does not expect the end tag to be consumed.
                    return false;
                }
            }
            // This consumes the list's end tag, so the reader is on whatever follows the section.
            reader.ReadEndElement();
            return true;
        }

        /// <summary>
        /// Hands each child element of the entry the reader is on to readField, which must read
        /// past it, then reads past the entry.
        /// </summary>
        private static void ReadEntryFields(XmlTextReader reader, Action<string> readField)
        {
            // Same empty-element rule as in ReadList: an entry written as an empty element carries
            // no fields, and the new entry keeps its constructor defaults.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            while (reader.NodeType == XmlNodeType.Element)
            {
                // readField gets only the tag name and must consume the element itself; the
                // readers below do this with ReadText or, for tags they do not know, with Skip.
                readField(reader.Name);
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Inserts an entry read from the file; an unnamed one is dropped. False when the user
        /// cancels.
        /// </summary>
        private bool InsertEntry(string s, object table, TableEntry entry)
        {
            // An entry with no name returns true without being inserted, so reading goes on.
            // Otherwise only a CANCELLED result from InsertTableMethod gives false; ADDED,
            // REPLACED or any other result keeps reading.
            return string.IsNullOrEmpty(entry.Name) || InsertTableMethod(s, table, entry) != TableOperationResult.CANCELLED;
        }

        /// <summary>
        /// Null entries, read-only entries and unnamed entries are not written. The load methods
        /// mark entries read-only when their readOnly argument is true, so such entries are never
        /// written back.
        /// </summary>
        private static bool IsSaved(TableEntry entry)
        {
            return entry != null && !entry.ReadOnly && !string.IsNullOrEmpty(entry.Name);
        }

        #endregion

        #region Resource items and expressions

        /// <summary>
        /// Writes the items of one list with WriteResourceItem, each with its priority.
        /// </summary>
        private void WriteResourceItems<T>(XmlTextWriter writer, string tag, SortableBindingList<T> items) where T : ResourceItem
        {
            // Items come from GetUnsortedList; the grid's sort state is written separately as
            // attributes on the enclosing element.
            foreach (T item in items.GetUnsortedList())
            {
                if (IsSaved(item))
                {
                    writer.WriteStartElement(tag);
                    WriteResourceItem(writer, item);
                    // Priority is written after the shared resource fields. ReadResourceItemField
                    // also handles "priority", so the reader does not depend on this order.
                    WriteXMLElementSet(writer, "priority", item.Priority);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Reads one field written by WriteResourceItem (or the priority); false for any other
        /// tag, which is left unread. The modified flags follow the settings they belong to,
        /// so they keep their saved value.
        /// </summary>
        private static bool ReadResourceItemField(XmlTextReader reader, string tag, ResourceItem ri)
        {
            // Each case reads the whole element through ReadText. The case tags must match those
            // written by WriteResourceItem and WriteResourceItems.
            switch (tag)
            {
                case "name": ri.Name = ReadText(reader); break;
                case "short_name": ri.ShortName = ReadText(reader); break;
                case "long_name": ri.LongName = ReadText(reader); break;
                case "styleA": ri.StyleA = ReadText(reader); break;
                case "styleB": ri.StyleB = ReadText(reader); break;
                case "input_type": ri.InputType = ReadText(reader); break;
                case "reentry_modified": ri.ReentryModified = ReadBool(ReadText(reader)); break;
                case "redirect": ri.RedirectStyle = ReadText(reader); break;
                case "redirect_modified": ri.RedirectModified = ReadBool(ReadText(reader)); break;
                case "priority": ri.Priority = ReadText(reader); break;
                // An unknown tag is left unread so that the caller can try its own fields first,
                // as the source reader does for "io", or skip it.
                default: return false;
            }
            return true;
        }

        /// <summary>
        /// Fields this reader does not know are skipped, so elements added to the format later do
        /// not stop the read.
        /// </summary>
        private static void ReadResourceItem(XmlTextReader reader, ResourceItem ri)
        {
            ReadEntryFields(reader, delegate(string tag)
            {
                if (!ReadResourceItemField(reader, tag, ri))
                {
                    reader.Skip();
                }
            });
        }

        /// <summary>
        /// Reads one field written by WriteControlExpression; false for any other tag.
        /// </summary>
        private static bool ReadControlExpressionField(XmlTextReader reader, string tag, ControlExpression ce)
        {
            switch (tag)
            {
                // The control style becomes the entry's Name, which IsSaved and InsertEntry key
                // on. An expression saved without a control_style element is therefore dropped on
                // load.
                case "control_style": ce.Name = ReadText(reader); break;
                case "control_expression": ce.Expression = ReadText(reader); break;
                case "secondary_control_expression": ce.SecondaryExpression = ReadText(reader); break;
                case "control_description": ce.Description = ReadText(reader); break;
                case "secondary_control_description": ce.SecondaryDescription = ReadText(reader); break;
                case "tally_mapper_input_label": ce.TallyMapperInputLabel = ReadText(reader); break;
                case "comment": ce.Comment = ReadText(reader); break;
                default: return false;
            }
            return true;
        }

        private void SaveExpressionList<T>(XmlTextWriter writer, string tag, string ownerName, GridType grid, SortableBindingList<T> list) where T : ControlExpression
        {
            // Opens the list with the grid's sort attributes; the owner name is set only for
            // extended global tables.
            WriteListStart(writer, tag, ownerName, grid, list);
            foreach (T ce in list.GetUnsortedList())
            {
                if (IsSaved(ce))
                {
                    writer.WriteStartElement(EXPRESSION_ENTRY_TAG);
                    WriteControlExpression(writer, ce);
                    writer.WriteEndElement();
                }
            }
            // Closes the list element that WriteListStart left open.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads a list of expressions. Into a session table they go through InsertTableMethod;
        /// into the list of a table just read (insert false) they are added as they are.
        /// </summary>
        private bool LoadExpressionList<T>(XmlTextReader reader, string s, bool readOnly, GridType grid, SortableBindingList<T> list, bool insert) where T : ControlExpression, new()
        {
            // With insert false the delegate always returns true, so a read into a table's own
            // list can never cancel.
            return ReadList(reader, grid, list, delegate
            {
                // The new() constraint lets one method build any ControlExpression subtype that
                // the list holds.
                T ce = new T();
                ce.ReadOnly = readOnly;
                ReadEntryFields(reader, delegate(string tag)
                {
                    if (!ReadControlExpressionField(reader, tag, ce))
                    {
                        reader.Skip();
                    }
                });
                // Into a session table the entry goes through InsertEntry, which can prompt and
                // cancel.
                if (insert)
                {
                    return InsertEntry(s, list, ce);
                }
                // Into the list of a table just read, entries are added directly without duplicate
                // handling, and unnamed ones are dropped.
                if (!string.IsNullOrEmpty(ce.Name))
                {
                    list.Add(ce);
                }
                return true;
            });
        }

        private void SaveSessionExpressions(XmlTextWriter writer)
        {
            // The three status device lists share the STATUS_DEVICE_EXPRESSION grid, so their sort
            // attributes are all taken from that one grid.
            SaveExpressionList(writer, OUTPUT_CONTROL_EXP_TAG, null, GridType.OUTPUT_CONTROL, Tables.outputControlExpList);
            SaveExpressionList(writer, UMD_CONTROL_EXP_TAG, null, GridType.STATUS_DEVICE_EXPRESSION, Tables.UMDControlExp);
            SaveExpressionList(writer, GPI_CONTROL_EXP_TAG, null, GridType.STATUS_DEVICE_EXPRESSION, Tables.GPIControlExp);
            SaveExpressionList(writer, LED_CONTROL_EXP_TAG, null, GridType.STATUS_DEVICE_EXPRESSION, Tables.LEDControlExp);
            SaveExpressionList(writer, GLOBAL_EXP_TAG, null, GridType.GLOBAL_EXPRESSION, Tables.globalExpList);

            // Each saved extended table is written inside this wrapper as its own expression list,
            // tagged extended_global_table_entry and carrying the table name as an attribute.
            writer.WriteStartElement(EXTENDED_GLOBAL_TABLES_TAG);
            foreach (ExtendedGlobalTable table in Tables.extendedGlobalExpList.GetUnsortedList())
            {
                if (IsSaved(table))
                {
                    SaveExpressionList(writer, "extended_global_table_entry", table.Name, GridType.GLOBAL_EXPRESSION, table.globalExpressionTableEntries);
                }
            }
            writer.WriteEndElement();
        }

        private bool LoadSessionExtendedGlobalTables(XmlTextReader reader, string s, bool readOnly)
        {
            // A null list means the wrapper element carries no sort attributes; each inner table
            // list reads its own sort attributes.
            return ReadList(reader, GridType.GLOBAL_EXPRESSION, null, delegate
            {
                ExtendedGlobalTable table = new ExtendedGlobalTable();
                table.ReadOnly = readOnly;
                // The name attribute must be read before LoadExpressionList moves the reader off
                // this element.
                table.Name = reader.GetAttribute("name");
                // The return value can be ignored because with insert false the inner read never
                // cancels.
                LoadExpressionList(reader, s, readOnly, GridType.GLOBAL_EXPRESSION, table.globalExpressionTableEntries, false);
                // The table is inserted only after its entries are filled, so it reaches the
                // session complete.
                return InsertEntry(s, Tables.extendedGlobalExpList, table);
            });
        }

        #endregion

        #region Switchers and routers

        /// <summary>
        /// Writes the switchers and routers with their levels and default buses, and the named
        /// inputs and outputs of each of their resource devices (switcher or router level).
        /// </summary>
        private void SaveSessionSwitcherRouterDevices(XmlTextWriter writer)
        {
            // One grid supplies the sort state for the item lists of every resource device.
            DynamicTableGridView ioGrid = frmTallySystem.GetGridView(GridType.RESOURCE_IO_ITEMS);
            writer.WriteStartElement(TOPOLOGY_TAG);
            foreach (TopologyObject device in Tables.switcherRouterDeviceList.GetUnsortedList())
            {
                if (!IsSaved(device))
                {
                    continue;
                }
                writer.WriteStartElement("switcher_router_entry");
                WriteXMLElementSet(writer, "name", device.Name);
                WriteXMLElementSet(writer, "port_name", device.PortName);
                WriteXMLElementSet(writer, "levels", device.LevelNames);
                WriteXMLElementSet(writer, "max_inputs", device.MaxDeviceInputs);
                WriteXMLElementSet(writer, "max_outputs", device.MaxDeviceOutputs);
                // When a default bus destination is resolved, its current name is written;
                // otherwise the stored name is kept. For example, a device whose
                // ProgramBusDestination is null but whose ProgramBusName is "A" writes "A".
                WriteXMLElementSet(writer, "program_bus", device.DefaultProgramBusDestination != null ? device.DefaultProgramBusDestination.Name : device.ProgramBusName);
                WriteXMLElementSet(writer, "preset_bus", device.DefaultPresetBusDestination != null ? device.DefaultPresetBusDestination.Name : device.PresetBusName);
                WriteXMLElementSet(writer, "external_bus", device.DefaultExternalBusDestination != null ? device.DefaultExternalBusDestination.Name : device.ExternalBusName);
                WriteXMLElementSet(writer, "bus_tally_area", device.OutputBusTallyArea != null ? device.OutputBusTallyArea.Name : device.BusTallyAreaName);

                // Switcher devices come first, then router devices, and the file keeps that order.
                // The reader finds each device by its level attribute rather than by position.
                List<ResourceDevice> resourceDevices = new List<ResourceDevice>(device._swrResourceDevices);
                resourceDevices.AddRange(device._rtrResourceDevices);
                foreach (ResourceDevice rd in resourceDevices)
                {
                    // A device with neither inputs nor outputs is not written; on load it simply
                    // receives no items.
                    if (rd.InputItems.Count == 0 && rd.OutputItems.Count == 0)
                    {
                        continue;
                    }
                    writer.WriteStartElement("resource_device");
                    // A null level is written as an empty attribute.
                    writer.WriteAttributeString("level", rd.Level ?? "");
                    // Sort attributes for both item lists go on the resource_device element, ahead
                    // of its items.
                    WriteResourceIOSortAttributes(writer, ioGrid, rd.InputItems, rd.OutputItems);
                    WriteResourceItems(writer, "input_item", rd.InputItems);
                    WriteResourceItems(writer, "output_item", rd.OutputItems);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private bool LoadSessionSwitcherRouterDevices(XmlTextReader reader, string s, bool readOnly)
        {
            return ReadList(reader, GridType.RESOURCE_IO_ITEMS, null, delegate
            {
                // The device fields are read in file order, and the writer puts "levels" before
                // any resource_device, as ReadResourceDevice requires.
                TopologyObject device = new TopologyObject();
                device.ReadOnly = readOnly;
                ReadEntryFields(reader, delegate(string tag)
                {
                    switch (tag)
                    {
                        case "name": device.Name = ReadText(reader); break;
                        case "port_name": device.PortName = ReadText(reader); break;
                        case "levels": device.LevelNames = ReadText(reader); break;
                        case "max_inputs": device.MaxDeviceInputs = ReadText(reader); break;
                        case "max_outputs": device.MaxDeviceOutputs = ReadText(reader); break;
                        // Only bus and tally area names are stored here; AssignSwitcherBuses turns
                        // them into objects once destinations and tally areas are loaded.
                        case "program_bus": device.ProgramBusName = ReadText(reader); break;
                        case "preset_bus": device.PresetBusName = ReadText(reader); break;
                        case "external_bus": device.ExternalBusName = ReadText(reader); break;
                        case "bus_tally_area": device.BusTallyAreaName = ReadText(reader); break;
                        // Items are read into the level's resource device, which must already
                        // exist from the levels read earlier.
                        case "resource_device": ReadResourceDevice(reader, device, readOnly); break;
                        default: reader.Skip(); break;
                    }
                });
                // The device is inserted after all its items are attached, so a cancel at this
                // point drops it with them.
                return InsertEntry(s, Tables.switcherRouterDeviceList, device);
            });
        }

        /// <summary>
        /// Reads the items of one resource device of owner, named by its level (none for the
        /// switcher device). The levels must have been read before.
        /// </summary>
        private void ReadResourceDevice(XmlTextReader reader, TopologyObject owner, bool readOnly)
        {
            // GetAttribute returns null when the attribute is missing, and that null is what the
            // indexer looks up.
            ResourceDevice rd = owner[reader.GetAttribute("level")];
            // An unknown level makes rd null, and the whole element, items included, is skipped.
            // An empty element has no items to read.
            if (rd == null || reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            // Same sort-attribute pattern as ReadList: if nothing was consumed, the start tag is
            // read here.
            if (!ReadResourceIOSortAttributes(reader, frmTallySystem.GetGridView(GridType.RESOURCE_IO_ITEMS), rd.InputItems, rd.OutputItems))
            {
                reader.ReadStartElement();
            }
            while (reader.NodeType == XmlNodeType.Element)
            {
                // Only input_item and output_item are read; any other child is skipped without
                // ending the loop.
                bool input = reader.Name == "input_item";
                if (!input && reader.Name != "output_item")
                {
                    reader.Skip();
                    continue;
                }
                // Each item is built bound to its device and direction before its fields are read.
                ResourceItemIO item = new ResourceItemIO(rd, input ? ResourceItemType.INPUT : ResourceItemType.OUTPUT);
                item.ReadOnly = readOnly;
                ReadResourceItem(reader, item);
                // Items are added directly to the device's lists without InsertTableMethod, so
                // they cannot cancel the load; unnamed ones are dropped.
                if (!string.IsNullOrEmpty(item.Name))
                {
                    (input ? rd.InputItems : rd.OutputItems).Add(item);
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Points the default buses of the switchers and routers this file added at the
        /// destinations and tally area they name, once those are read.
        /// </summary>
        private void AssignSwitcherBuses()
        {
            // The whole device list is walked, but only devices found in _insertedEntries are
            // reassigned; other devices keep the bus objects they already had.
            foreach (TopologyObject device in Tables.switcherRouterDeviceList)
            {
                if (_insertedEntries.Contains(device))
                {
                    device.AssignDefaultSwitcherBusFromNames();
                }
            }
        }

        #endregion

        #region Dynamic columns of the signal and source grids

        /// <summary>
        /// Writes the grid's dynamic columns, each a switcher or router whose inputs a row
        /// feeds.
        /// </summary>
        private void WriteDynamicColumns(XmlTextWriter writer, string tag, DynamicTableGridView grid)
        {
            writer.WriteStartElement(tag);
            // Columns are written in the grid's order; a null target is written as an empty
            // attribute.
            foreach (DynamicColumnInfo column in grid.dynamicColumnList)
            {
                writer.WriteStartElement("dynamic_column");
                writer.WriteAttributeString("name", column.Name);
                writer.WriteAttributeString("target", column.Target ?? "");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Makes a grid column for each saved one: a column of the same name and target is
        /// used as it is, otherwise one is added for the target.
        /// </summary>
        private bool LoadDynamicColumns(XmlTextReader reader, GridType gridType)
        {
            DynamicTableGridView grid = frmTallySystem.GetGridView(gridType);
            return ReadList(reader, gridType, null, delegate
            {
                // Both attributes are read before Skip moves past the element. A missing target
                // becomes empty, matching what the writer puts for a null target.
                string name = reader.GetAttribute("name");
                string target = reader.GetAttribute("target") ?? "";
                reader.Skip();
                if (!string.IsNullOrEmpty(name))
                {
                    // A column is reused only if both its name and its target match. Otherwise a
                    // new column is added for the target and may get another name. For example, a
                    // saved column "A" for target T, with the grid's "A" pointing at U, makes a
                    // new column, say "B", and maps A to B.
                    DynamicColumnInfo column = grid.FindDynamicColumnName(name);
                    if (column == null || column.Target != target)
                    {
                        column = grid.AddDynamicColumn(target);
                    }
                    // The map takes saved column names to grid column names; a repeated saved name
                    // overwrites the earlier mapping.
                    _dynamicColumnNames[name] = column.Name;
                }
                // Reading columns never asks the user anything, so it never cancels.
                return true;
            });
        }

        /// <summary>
        /// Writes the row's non-empty dynamic cells as io elements named by their column.
        /// </summary>
        private void WriteDynamicValues(XmlTextWriter writer, DynamicTableGridView grid, string primaryKey)
        {
            foreach (DynamicColumnInfo column in grid.dynamicColumnList)
            {
                // Null or empty cells are not written, so on load those cells are left as the grid
                // has them.
                object value = grid.GetValue(primaryKey, column.Name);
                if (value != null && value.ToString() != "")
                {
                    writer.WriteStartElement("io");
                    writer.WriteAttributeString("column", column.Name);
                    // Values are written through ToString and come back as strings through
                    // SetValue.
                    writer.WriteString(value.ToString());
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Inserts a source or signal and, if it went into the table, puts its dynamic cells
        /// (saved column name, value) into the grid.
        /// </summary>
        private bool InsertWithDynamicValues(string s, object table, TableEntry entry, GridType gridType, List<KeyValuePair<string, string>> values)
        {
            // An unnamed entry is dropped together with its cell values, and reading goes on.
            if (string.IsNullOrEmpty(entry.Name))
            {
                return true;
            }
            TableOperationResult result = InsertTableMethod(s, table, entry);
            // Cells are set only when the entry was added or replaced. For any other result that
            // is not a cancel, the grid row keeps its existing values.
            if (result == TableOperationResult.ADDED || result == TableOperationResult.REPLACED)
            {
                DynamicTableGridView grid = frmTallySystem.GetGridView(gridType);
                foreach (KeyValuePair<string, string> value in values)
                {
                    string column;
                    // A null key comes from an io element without a column attribute. A key
                    // missing from the map comes from a column the file never listed. Both are
                    // ignored.
                    if (value.Key != null && _dynamicColumnNames.TryGetValue(value.Key, out column))
                    {
                        // PrimaryKey is read after the insert, so the cells go to the row the
                        // entry now has.
                        grid.SetValue(entry.PrimaryKey, column, value.Value);
                    }
                }
            }
            return result != TableOperationResult.CANCELLED;
        }

        #endregion

        #region Tally types, sources, input definitions, signals and destinations

        /// <summary>
        /// Writes the tally types but the predefined ones (PGM, PST), which every session has.
        /// </summary>
        private void SaveSessionTallyTypes(XmlTextWriter writer)
        {
            writer.WriteStartElement(TALLY_TYPES_TAG);
            foreach (TallyType type in Tables.tallyTypeList.GetUnsortedList())
            {
                // PGM and PST are left out, so loading never inserts them again.
                if (IsSaved(type) && type.Name != Config.DefinedTallyTypePGM && type.Name != Config.DefinedTallyTypePST)
                {
                    writer.WriteStartElement("tally_type_entry");
                    WriteXMLElementSet(writer, "name", type.Name);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private bool LoadSessionTallyTypes(XmlTextReader reader, string s, bool readOnly)
        {
            // Because the list is null, the grid argument is never used and no sort attributes are
            // read.
            return ReadList(reader, GridType.TALLY_AREA, null, delegate
            {
                TallyType type = new TallyType();
                type.ReadOnly = readOnly;
                ReadEntryFields(reader, delegate(string tag)
                {
                    if (tag == "name")
                        type.Name = ReadText(reader);
                    else
                        reader.Skip();
                });
                return InsertEntry(s, Tables.tallyTypeList, type);
            });
        }

        private void SaveSessionSources(XmlTextWriter writer)
        {
            DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.SOURCE);
            // The column list is written before the rows, so a reader working in file order has
            // the column map ready when the io values arrive.
            WriteDynamicColumns(writer, SOURCE_COLUMNS_TAG, grid);
            WriteListStart(writer, SOURCES_TAG, null, GridType.SOURCE, Tables.sourceList);
            foreach (Source source in Tables.sourceList.GetUnsortedList())
            {
                if (IsSaved(source))
                {
                    writer.WriteStartElement("source_entry");
                    // Sources share the resource item fields with switcher inputs and outputs, so
                    // the loader can reuse ReadResourceItemField for them.
                    WriteResourceItem(writer, source);
                    WriteXMLElementSet(writer, "priority", source.Priority);
                    WriteDynamicValues(writer, grid, source.PrimaryKey);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private bool LoadSessionSources(XmlTextReader reader, string s, bool readOnly)
        {
            return ReadList(reader, GridType.SOURCE, Tables.sourceList, delegate
            {
                Source source = new Source();
                source.ReadOnly = readOnly;
                List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
                ReadEntryFields(reader, delegate(string tag)
                {
                    // io elements are checked before the resource fields. They are collected
                    // during the read and applied only after the insert decides where the row
                    // went.
                    if (tag == "io")
                        values.Add(new KeyValuePair<string, string>(reader.GetAttribute("column"), ReadText(reader)));
                    else if (!ReadResourceItemField(reader, tag, source))
                        reader.Skip();
                });
                return InsertWithDynamicValues(s, Tables.sourceList, source, GridType.SOURCE, values);
            });
        }

        private void SaveSessionInputDefinitions(XmlTextWriter writer)
        {
            // Each definition is written as a name and its input; nothing else of it is saved.
            WriteListStart(writer, INPUT_DEFINITIONS_TAG, null, GridType.INPUT_DEFINITIONS, Tables.inputDefinitionList);
            foreach (InputDefinition definition in Tables.inputDefinitionList.GetUnsortedList())
            {
                if (IsSaved(definition))
                {
                    writer.WriteStartElement("input_definition_entry");
                    WriteXMLElementSet(writer, "name", definition.Name);
                    WriteXMLElementSet(writer, "input", definition.Input);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private bool LoadSessionInputDefinitions(XmlTextReader reader, string s, bool readOnly)
        {
            return ReadList(reader, GridType.INPUT_DEFINITIONS, Tables.inputDefinitionList, delegate
            {
                // A missing name leaves the definition unnamed, and InsertEntry then drops it.
                InputDefinition definition = new InputDefinition();
                definition.ReadOnly = readOnly;
                ReadEntryFields(reader, delegate(string tag)
                {
                    if (tag == "name")
                        definition.Name = ReadText(reader);
                    else if (tag == "input")
                        definition.Input = ReadText(reader);
                    else
                        reader.Skip();
                });
                return InsertEntry(s, Tables.inputDefinitionList, definition);
            });
        }

        private void SaveSessionSignals(XmlTextWriter writer)
        {
            DynamicTableGridView grid = frmTallySystem.GetGridView(GridType.SIGNALS);
            // Same order as for sources: the signal grid's dynamic columns come first, then the
            // rows with their io cells.
            WriteDynamicColumns(writer, SIGNAL_COLUMNS_TAG, grid);
            WriteListStart(writer, SIGNALS_TAG, null, GridType.SIGNALS, Tables.signalList);
            foreach (Interconnect signal in Tables.signalList.GetUnsortedList())
            {
                if (IsSaved(signal))
                {
                    writer.WriteStartElement("signal_entry");
                    WriteXMLElementSet(writer, "name", signal.Name);
                    // The origin is written by name only.
                    WriteXMLElementSet(writer, "origin", signal.OriginName);
                    WriteDynamicValues(writer, grid, signal.PrimaryKey);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private bool LoadSessionSignals(XmlTextReader reader, string s, bool readOnly)
        {
            return ReadList(reader, GridType.SIGNALS, Tables.signalList, delegate
            {
                // Signals read only name, origin and io cells; anything else is skipped.
                Interconnect signal = new Interconnect();
                signal.ReadOnly = readOnly;
                List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
                ReadEntryFields(reader, delegate(string tag)
                {
                    if (tag == "name")
                        signal.Name = ReadText(reader);
                    else if (tag == "origin")
                        signal.OriginName = ReadText(reader);
                    else if (tag == "io")
                        values.Add(new KeyValuePair<string, string>(reader.GetAttribute("column"), ReadText(reader)));
                    else
                        reader.Skip();
                });
                // The cell values go through the column map filled from signal_io_columns.
                return InsertWithDynamicValues(s, Tables.signalList, signal, GridType.SIGNALS, values);
            });
        }

        /// <summary>
        /// Writes the destinations: the device output, the original control style (as for UMD
        /// devices) and the raw control. Their dropped objects go in parameter_objects.
        /// </summary>
        private void SaveSessionDestinations(XmlTextWriter writer)
        {
            WriteListStart(writer, DESTINATIONS_TAG, null, GridType.DESTINATION, Tables.destList);
            foreach (Destination dest in Tables.destList.GetUnsortedList())
            {
                if (IsSaved(dest))
                {
                    writer.WriteStartElement("destination_entry");
                    WriteXMLElementSet(writer, "name", dest.Name);
                    WriteXMLElementSet(writer, "device_output", dest.DeviceOutput);
                    // The saved style is the destination's original control style, and it is read
                    // back into ControlStyleName.
                    WriteXMLElementSet(writer, "control_style", dest.GetOriginalStyleControl().ControlStyleName);
                    // The raw control goes in CDATA, so its markup characters are kept as written.
                    WriteCDataElement(writer, "raw_control", dest.UserDefinedRawControl);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private bool LoadSessionDestinations(XmlTextReader reader, string s, bool readOnly)
        {
            return ReadList(reader, GridType.DESTINATION, Tables.destList, delegate
            {
                Destination dest = new Destination();
                dest.ReadOnly = readOnly;
                ReadEntryFields(reader, delegate(string tag)
                {
                    switch (tag)
                    {
                        case "name": dest.Name = ReadText(reader); break;
                        case "device_output": dest.DeviceOutput = ReadText(reader); break;
                        // The destination keeps only the style name here; no style object is
                        // resolved in this file.
                        case "control_style": dest.ControlStyleName = ReadText(reader); break;
                        case "raw_control": dest.UserDefinedRawControl = ReadText(reader); break;
                        default: reader.Skip(); break;
                    }
                });
                return InsertEntry(s, Tables.destList, dest);
            });
        }

        #endregion

        #region Tally areas

        /// <summary>
        /// Writes one tally area table: each area with its tally types in order, and for each
        /// type its destination slots (an empty slot as an empty element).
        /// </summary>
        private void SaveSessionTallyAreas(XmlTextWriter writer, string tag, SortableBindingList<TallyArea> areas)
        {
            // The outer list takes its sort state from the TALLY_AREAS_LIST grid, and each area's
            // type list takes it from the TALLY_AREA grid.
            WriteListStart(writer, tag, null, GridType.TALLY_AREAS_LIST, areas);
            foreach (TallyArea area in areas.GetUnsortedList())
            {
                if (!IsSaved(area))
                {
                    continue;
                }
                writer.WriteStartElement("tally_area_entry");
                WriteXMLElementSet(writer, "name", area.Name);
                // The area's type list is opened as a nested list, with its own sort attributes
                // from the area's entry table.
                WriteListStart(writer, "tally_area_types", null, GridType.TALLY_AREA, area._entryTable);
                foreach (TallyAreaEntry entry in area._entryTable.GetUnsortedList())
                {
                    writer.WriteStartElement("tally_type_entry");
                    WriteXMLElementSet(writer, "tally_type", entry.TallyTypeName);
                    // One destination element is written per slot, in slot order. A null slot
                    // still writes an element, so slot positions survive the round trip.
                    foreach (Destination dest in entry._destinationList)
                    {
                        WriteXMLElementSet(writer, "destination", dest != null ? dest.Name : null);
                    }
                    writer.WriteEndElement();
                }
                // The first call closes tally_area_types and the second closes tally_area_entry.
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private bool LoadSessionTallyAreas(XmlTextReader reader, string s, bool readOnly, SortableBindingList<TallyArea> areas)
        {
            // Areas are read into whichever area table is passed, with sort attributes applied to
            // that list.
            return ReadList(reader, GridType.TALLY_AREAS_LIST, areas, delegate
            {
                TallyArea area = new TallyArea();
                area.ReadOnly = readOnly;
                ReadEntryFields(reader, delegate(string tag)
                {
                    if (tag == "name")
                        area.Name = ReadText(reader);
                    else if (tag == "tally_area_types")
                        ReadList(reader, GridType.TALLY_AREA, area._entryTable, delegate
                        {
                            // Entries go straight into the area's table in file order, which keeps
                            // the saved order of the tally types.
                            area._entryTable.Add(ReadTallyAreaEntry(reader, readOnly));
                            return true;
                        });
                    else
                        reader.Skip();
                });
                // The area is inserted only after all its types and destination slots are read.
                return InsertEntry(s, areas, area);
            });
        }

        /// <summary>
        /// Reads one tally type of an area; a destination not in the table leaves its slot
        /// empty.
        /// </summary>
        private static TallyAreaEntry ReadTallyAreaEntry(XmlTextReader reader, bool readOnly)
        {
            TallyAreaEntry entry = new TallyAreaEntry();
            entry.ReadOnly = readOnly;
            ReadEntryFields(reader, delegate(string tag)
            {
                if (tag == "tally_type")
                {
                    entry.TallyTypeName = ReadText(reader);
                }
                else if (tag == "destination")
                {
                    string name = ReadText(reader);
                    // An empty name becomes a null slot. Any other name is looked up in the
                    // destination table, so destinations must be loaded before tally areas for the
                    // slots to be filled. The slot count equals the number of destination
                    // elements.
                    entry._destinationList.Add(string.IsNullOrEmpty(name) ? null : Tables.GetDestinationEntry(name));
                }
                else
                {
                    reader.Skip();
                }
            });
            return entry;
        }

        #endregion

        #region Status outputs

        /// <summary>
        /// Writes the fields GPI outputs and panel LEDs share. Their dropped objects go in
        /// parameter_objects.
        /// </summary>
        private void WriteStatusOutput(XmlTextWriter writer, StatusIndicatorOutputs output)
        {
            WriteXMLElementSet(writer, "name", output.Name);
            WriteXMLElementSet(writer, "address", output.Address);
            WriteXMLElementSet(writer, "size", output.Size);
            WriteXMLElementSet(writer, "control_style", output.ControlStyleName);
            // ColorTranslator.ToHtml writes known colours by name and other colours as #RRGGBB;
            // FromHtml reads both forms back.
            WriteXMLElementSet(writer, "display_color", ColorTranslator.ToHtml(output.DisplayColor));
            WriteCDataElement(writer, "raw_control", output.UserDefinedRawControl);
        }

        /// <summary>
        /// Reads one field written by WriteStatusOutput; false for any other tag.
        /// </summary>
        private static bool ReadStatusOutputField(XmlTextReader reader, string tag, StatusIndicatorOutputs output)
        {
            switch (tag)
            {
                // Cases map one tag to one property, matching the names written by
                // WriteStatusOutput.
                case "name": output.Name = ReadText(reader); break;
                case "address": output.Address = ReadText(reader); break;
                case "size": output.Size = ReadText(reader); break;
                case "control_style": output.ControlStyleName = ReadText(reader); break;
                case "raw_control": output.UserDefinedRawControl = ReadText(reader); break;
                case "display_color":
                    string color = ReadText(reader);
                    // An empty colour leaves DisplayColor at the value the output already had,
                    // instead of passing an empty string to FromHtml.
                    if (color.Length > 0)
                    {
                        output.DisplayColor = ColorTranslator.FromHtml(color);
                    }
                    break;
                // Unknown tags are left unread for the caller to handle or skip.
                default: return false;
            }
            return true;
        }

        #endregion
    }
}
