/*
 * Saves and loads the output-side session sections: GPI outputs grouped by unit, control panel
 * LEDs grouped by panel, RCP button groups with their own macro lists, and the parameters of
 * objects dropped into expressions. Each save method writes nested elements keyed by the owner's
 * name, and each load method resolves that owner by name and skips the whole element when the
 * session lacks it. The parameter_objects loader only touches entries found in _insertedEntries,
 * so its section must be read after the tables whose entries it names. TryLoadTableSection sends
 * each section element to its loader by tag and turns any loader exception into a false result.
 * ApplyPendingSorts collects every sortable list, nested per-owner lists included, and applies its
 * pending sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The session sections of the outputs and panels: GPI outputs, panel LEDs, RCP button
    /// groups, the objects dropped into the expressions of destinations, outputs and tally map
    /// inputs; and the reader that picks these sections out of a file.
    /// </summary>
    public partial class Session
    {
        #region Section names

        /// <summary>
        /// TryLoadTableSection switches on these element names, so changing one changes the file
        /// format, and a file using the old name falls to that switch's default case.
        /// </summary>
        private const string GPI_OUTPUTS_TAG = "gpi_outputs";
        private const string PANEL_LEDS_TAG = "panel_leds";
        private const string RCP_BUTTON_GROUPS_TAG = "rcp_button_groups";
        private const string PARAMETER_OBJECTS_TAG = "parameter_objects";

        #endregion

        #region GPI outputs and panel LEDs

        /// <summary>
        /// Returns true at the first entry IsSaved accepts, and false for an empty list. The save
        /// methods use it so an owner with nothing to save writes no element at all.
        /// </summary>
        private static bool HasEntriesToSave(IEnumerable entries)
        {
            foreach (TableEntry entry in entries)
            {
                if (IsSaved(entry))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the outputs of each GPI output unit, under the unit's name. The units come
        /// with their interface devices.
        /// </summary>
        private void SaveSessionGPIOutputs(XmlTextWriter writer)
        {
            writer.WriteStartElement(GPI_OUTPUTS_TAG);
            foreach (GPIOutputUnit unit in Tables.gpiOutList.GetUnsortedList())
            {
                // A unit is left out when it is null, has no name, or has no saved outputs. The
                // name is required because LoadSessionGPIOutputs finds the unit again only by that
                // name.
                if (unit == null || string.IsNullOrEmpty(unit.Name) || !HasEntriesToSave(unit.GPIOutput))
                {
                    continue;
                }
                // Opens the unit element whose name attribute the loader passes to
                // Tables.GetGPIOutputUnit; the WriteEndElement after the loop closes it.
                WriteListStart(writer, "gpi_output_unit", unit.Name, GridType.GPI_OUTPUT, unit.GPIOutput);
                foreach (GPIOutput output in unit.GPIOutput.GetUnsortedList())
                {
                    if (IsSaved(output))
                    {
                        writer.WriteStartElement("gpi_output_entry");
                        // The fields shared by status outputs are written first and read back by
                        // ReadStatusOutputField. The GPI-only fields follow, with the flag stored
                        // as the text "true" or "false" that ReadBool reads back.
                        WriteStatusOutput(writer, output);
                        WriteXMLElementSet(writer, "tally_area", output.TallyArea);
                        WriteXMLElementSet(writer, "send_virtual_output", output.SendVirtualOutput ? "true" : "false");
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the outputs into the units of those names; the outputs of a unit the session
        /// does not have are skipped.
        /// </summary>
        private bool LoadSessionGPIOutputs(XmlTextReader reader, string s, bool readOnly)
        {
            // Two nested ReadList calls. The outer one walks unit elements with no target list
            // (null), and the inner one inserts each entry into that unit's GPIOutput list.
            return ReadList(reader, GridType.GPI_OUTPUT, null, delegate
            {
                GPIOutputUnit unit = Tables.GetGPIOutputUnit(reader.GetAttribute("name"));
                // For a unit named in the file but absent from the session, Skip moves past the
                // unit element and all its outputs. Returning true reports the element as handled,
                // not as a failure.
                if (unit == null)
                {
                    reader.Skip();
                    return true;
                }
                return ReadList(reader, GridType.GPI_OUTPUT, unit.GPIOutput, delegate
                {
                    // Each entry gets a fresh output owned by the resolved unit and carries the
                    // readOnly flag of this load.
                    GPIOutput output = new GPIOutput(unit);
                    output.ReadOnly = readOnly;
                    ReadEntryFields(reader, delegate(string tag)
                    {
                        // Status-output fields are tried first. Any tag not recognised is skipped,
                        // so an entry with extra elements still loads.
                        if (ReadStatusOutputField(reader, tag, output))
                            return;
                        if (tag == "tally_area")
                            output.TallyArea = ReadText(reader);
                        else if (tag == "send_virtual_output")
                            output.SendVirtualOutput = ReadBool(ReadText(reader));
                        else
                            reader.Skip();
                    });
                    // InsertEntry's result becomes the entry delegate's result; s is passed
                    // through unchanged.
                    return InsertEntry(s, unit.GPIOutput, output);
                });
            });
        }

        /// <summary>
        /// Writes the LEDs of each control panel, under the panel's name. The panels come with
        /// their RCP devices.
        /// </summary>
        private void SaveSessionPanelLEDs(XmlTextWriter writer)
        {
            writer.WriteStartElement(PANEL_LEDS_TAG);
            foreach (CPanel panel in Tables.controlPanelList.GetUnsortedList())
            {
                // Besides the checks made for GPI units, a panel whose ControlPanel is null is
                // also left out.
                if (panel == null || panel.ControlPanel == null || string.IsNullOrEmpty(panel.Name) || !HasEntriesToSave(panel.PanelLEDs))
                {
                    continue;
                }
                // LED lists use GridType.GPI_OUTPUT, the same grid type as GPI outputs, in both
                // this writer and LoadSessionPanelLEDs; the two must stay the same.
                WriteListStart(writer, "control_panel", panel.Name, GridType.GPI_OUTPUT, panel.PanelLEDs);
                foreach (CPanelLED led in panel.PanelLEDs.GetUnsortedList())
                {
                    if (IsSaved(led))
                    {
                        writer.WriteStartElement("led_entry");
                        WriteStatusOutput(writer, led);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Mirrors LoadSessionGPIOutputs: the panel is found by name, a panel the session lacks is
        /// skipped whole, and each led_entry holds only status-output fields.
        /// </summary>
        private bool LoadSessionPanelLEDs(XmlTextReader reader, string s, bool readOnly)
        {
            return ReadList(reader, GridType.GPI_OUTPUT, null, delegate
            {
                CPanel panel = Tables.GetControlPanel(reader.GetAttribute("name"));
                if (panel == null)
                {
                    reader.Skip();
                    return true;
                }
                return ReadList(reader, GridType.GPI_OUTPUT, panel.PanelLEDs, delegate
                {
                    CPanelLED led = new CPanelLED(panel);
                    led.ReadOnly = readOnly;
                    ReadEntryFields(reader, delegate(string tag)
                    {
                        if (!ReadStatusOutputField(reader, tag, led))
                            reader.Skip();
                    });
                    return InsertEntry(s, panel.PanelLEDs, led);
                });
            });
        }

        #endregion

        #region RCP button groups

        /// <summary>
        /// Writes the macro definitions of a list as empty macro_entry elements, the form
        /// ReadMacroDefinitionEntries reads. The full end tag keeps an empty list readable.
        /// </summary>
        private void WriteMacroDefinitions(XmlTextWriter writer, GridType grid, SortableBindingList<RCPMacroDefinition> macros)
        {
            writer.WriteStartElement(MACRO_DEFINITIONS_TAG);
            // The sort attributes come from the grid view of the given grid type, so every group's
            // macro list records that one grid's sort state.
            WriteSectionSortAttributes(writer, frmTallySystem.GetGridView(grid), macros);
            foreach (RCPMacroDefinition macro in macros.GetUnsortedList())
            {
                if (IsSaved(macro))
                {
                    writer.WriteStartElement("macro_entry");
                    writer.WriteAttributeString("name", macro.Name);
                    // A null value or comment is written as an empty string, so every macro_entry
                    // always carries all three attributes.
                    writer.WriteAttributeString("value", macro.Value ?? "");
                    writer.WriteAttributeString("comments", macro.Comment ?? "");
                    writer.WriteEndElement();
                }
            }
            writer.WriteFullEndElement();
        }

        /// <summary>
        /// Writes the button groups with their style and macros. The buttons name their group in
        /// rcp_panel_layout.
        /// </summary>
        private void SaveSessionRCPButtonGroups(XmlTextWriter writer)
        {
            // The top-level list is opened with a null name, unlike the per-unit and per-panel
            // lists, which carry their owner's name.
            WriteListStart(writer, RCP_BUTTON_GROUPS_TAG, null, GridType.RCP_BUTTON_GROUPS, Tables.RCPButtonGroupList);
            foreach (RCPButtonGroup group in Tables.RCPButtonGroupList.GetUnsortedList())
            {
                if (IsSaved(group))
                {
                    writer.WriteStartElement("rcp_button_group_entry");
                    WriteXMLElementSet(writer, "name", group.Name);
                    WriteXMLElementSet(writer, "style_name", group.StyleName);
                    // Each group writes its own macro list as a nested element, inside the group
                    // entry and after the name and style.
                    WriteMacroDefinitions(writer, GridType.RCP_MACRO_DEFINITIONS, group.MacroDefinitionList);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private bool LoadSessionRCPButtonGroups(XmlTextReader reader, string s, bool readOnly)
        {
            return ReadList(reader, GridType.RCP_BUTTON_GROUPS, Tables.RCPButtonGroupList, delegate
            {
                RCPButtonGroup group = new RCPButtonGroup();
                group.ReadOnly = readOnly;
                ReadEntryFields(reader, delegate(string tag)
                {
                    if (tag == "name")
                    {
                        group.Name = ReadText(reader);
                    }
                    else if (tag == "style_name")
                    {
                        group.StyleName = ReadText(reader);
                    }
                    else if (tag == MACRO_DEFINITIONS_TAG)
                    {
                        // ReadMacroDefinitionEntries signals failure by returning null and may
                        // fill macroEx. The exception thrown here is caught in
                        // TryLoadTableSection, which stores it in ex and sets result to false.
                        Exception macroEx = null;
                        SortableBindingList<RCPMacroDefinition> macros = ReadMacroDefinitionEntries(reader, readOnly, ref macroEx);
                        if (macros == null)
                        {
                            // The group name is known here only if the name element came before
                            // the macros. SaveSessionRCPButtonGroups always writes it first, so
                            // files it wrote give a named message.
                            throw macroEx ?? new Exception("Unexpected content in <" + MACRO_DEFINITIONS_TAG + "> of button group " + group.Name);
                        }
                        group.MacroDefinitionList = macros;
                    }
                    else
                    {
                        reader.Skip();
                    }
                });
                return InsertEntry(s, Tables.RCPButtonGroupList, group);
            });
        }

        #endregion

        #region Objects dropped into expressions

        /// <summary>
        /// True when WriteParameterObjects writes anything for the expression.
        /// </summary>
        private static bool HasSavedParameters(DescriptiveExpression de)
        {
            // Keys starting with "%" do not count. A null expression, an empty table, or one
            // holding only such keys gives false.
            if (de != null)
            {
                foreach (object key in de.GetParameterHashTable().Keys)
                {
                    if (!key.ToString().StartsWith("%"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes one controls element: the object, named by its kind and name (a tally map
        /// input also by its map and output device type), and its expression's parameters.
        /// </summary>
        private void WriteControls(XmlTextWriter writer, string objectType, string name, TallyMapInput input, DescriptiveExpression de)
        {
            // An object with nothing to save writes no controls element at all, not even an empty
            // one.
            if (!HasSavedParameters(de))
            {
                return;
            }
            writer.WriteStartElement("controls");
            writer.WriteAttributeString("object_type", objectType);
            writer.WriteAttributeString("name", name ?? "");
            if (input != null)
            {
                // A tally map input is found again by its map name and output device type as well
                // as its own name. A null map or device type is written as an empty string.
                writer.WriteAttributeString("tally_map", input.TallyMap != null ? input.TallyMap.Name : "");
                writer.WriteAttributeString("output_device_type", input.OutputDeviceType ?? "");
            }
            WriteParameterObjects(writer, de);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the objects dropped into the expressions of destinations, GPI outputs, panel
        /// LEDs and tally map inputs. The section comes after every table, because the objects
        /// can be of any kind.
        /// </summary>
        private void SaveSessionParameterObjects(XmlTextWriter writer)
        {
            writer.WriteStartElement(PARAMETER_OBJECTS_TAG);
            // Destinations are named by their own name. GPI outputs and LEDs combine owner and
            // entry, so unit "U1" with output "5" is written as "U1::5", and Tables.GetGPIOutput
            // and GetLEDOutput receive that whole string.
            foreach (Destination dest in Tables.destList.GetUnsortedList())
            {
                if (IsSaved(dest))
                    WriteControls(writer, "Destination", dest.Name, null, dest.GetExpressionLevelParameters());
            }
            foreach (GPIOutputUnit unit in Tables.gpiOutList.GetUnsortedList())
            {
                foreach (GPIOutput output in unit.GPIOutput.GetUnsortedList())
                {
                    if (IsSaved(output))
                        WriteControls(writer, "GPIOutput", unit.Name + "::" + output.Name, null, output.GetExpressionLevelParameters());
                }
            }
            foreach (CPanel panel in Tables.controlPanelList.GetUnsortedList())
            {
                foreach (CPanelLED led in panel.PanelLEDs.GetUnsortedList())
                {
                    if (IsSaved(led))
                        WriteControls(writer, "CPanelLED", panel.Name + "::" + led.Name, null, led.GetExpressionLevelParameters());
                }
            }
            foreach (TallyMap map in Tables.tallyMapList.GetUnsortedList())
            {
                // All inputs of an unsaved map are left out, even an input that IsSaved would
                // accept.
                if (!IsSaved(map))
                    continue;
                foreach (TallyMapInput input in map.TallyMapInputList.GetUnsortedList())
                {
                    if (IsSaved(input))
                        WriteControls(writer, "TallyMapInput", input.Name, input, input.GetExpressionLevelParameters());
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The object a controls element names; null when the session has none.
        /// </summary>
        private static TableEntry FindControlsObject(XmlTextReader reader)
        {
            string name = reader.GetAttribute("name");
            // An object_type other than the four handled here returns null, and the loader then
            // skips the element.
            switch (reader.GetAttribute("object_type"))
            {
                case "Destination":
                    return Tables.GetDestinationEntry(name);
                case "GPIOutput":
                    return Tables.GetGPIOutput(name);
                case "CPanelLED":
                    return Tables.GetLEDOutput(name);
                case "TallyMapInput":
                    TallyMap map = Tables.GetTallyMap(reader.GetAttribute("tally_map"));
                    if (map != null)
                    {
                        // A missing output_device_type attribute and a null OutputDeviceType both
                        // compare as "", so they match each other. The first input in list order
                        // that matches name and device type wins.
                        string deviceType = reader.GetAttribute("output_device_type") ?? "";
                        foreach (TallyMapInput input in map.TallyMapInputList)
                        {
                            if (input.Name == name && (input.OutputDeviceType ?? "") == deviceType)
                            {
                                return input;
                            }
                        }
                    }
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Reads parameter_objects. Only objects this file put into the tables take the
        /// parameters; the raw control of a destination or output is then rebuilt.
        /// </summary>
        private bool LoadSessionParameterObjects(XmlTextReader reader)
        {
            return ReadList(reader, GridType.DESTINATION, null, delegate
            {
                // A null target matches none of the type tests, so de stays null and the element
                // is skipped.
                TableEntry target = FindControlsObject(reader);
                DescriptiveExpression de = null;
                if (target is Destination)
                    de = ((Destination)target).GetExpressionLevelParameters();
                else if (target is StatusIndicatorOutputs)
                    de = ((StatusIndicatorOutputs)target).GetExpressionLevelParameters();
                else if (target is TallyMapInput)
                    de = ((TallyMapInput)target).GetExpressionLevelParameters();

                // An object that exists but was not inserted by this load is also skipped, so its
                // current parameters are left unchanged.
                if (de == null || !_insertedEntries.Contains(target))
                {
                    reader.Skip();
                    return true;
                }
                // Parameters are replaced first, and only then is the raw expression rebuilt for
                // destinations and status outputs. Tally map inputs get no rebuild here.
                ReadParameterObjects(reader, de);
                if (target is Destination)
                    ((Destination)target).UpdateRawExpression();
                else if (target is StatusIndicatorOutputs)
                    ((StatusIndicatorOutputs)target).UpdateRawExpression();
                return true;
            });
        }

        /// <summary>
        /// Reads the expression_params written by WriteParameterObjects into de, in the way
        /// LoadSessionUMDDescParams reads those of UMD devices: each target is looked up by name
        /// and kind, and replaces the parameter of that name.
        /// </summary>
        private void ReadParameterObjects(XmlTextReader reader, DescriptiveExpression de)
        {
            ReadEntryFields(reader, delegate(string tag)
            {
                // All three attributes are read before Skip, because Skip moves the reader past
                // the element. An element that is not expression_params, or lacks any of the
                // three, is ignored without error.
                string paramName = reader.GetAttribute("parameter_name");
                string targetName = reader.GetAttribute("target");
                string targetType = reader.GetAttribute("node_type");
                reader.Skip();
                if (tag != "expression_params" || string.IsNullOrEmpty(paramName) ||
                    string.IsNullOrEmpty(targetName) || string.IsNullOrEmpty(targetType))
                {
                    return;
                }
                DragDropObjectType type = NodeName.ConvertToDragDropType(targetType);
                // For a session of version "1.0", the target name is passed through SessionPatch
                // before the target object is built.
                if (Version == "1.0")
                {
                    targetName = SessionPatch.Patch_1_0_GPIInputObject(targetName, type);
                }
                InputParameter p = new InputParameter(frmTallySystem.GenerateTargetObject(targetName, type), targetType);
                // A parameter already held under the same name is removed first, and
                // ReassignParameter is then called with false.
                if (de.GetParameterHashTable().ContainsKey(paramName))
                {
                    de.GetParameterHashTable().Remove(paramName);
                }
                de.ReassignParameter(paramName, p, false);
            });
            // Called once after every parameter has been reassigned; its return value is not used.
            de.GetDescription();
        }

        #endregion

        #region Sort state

        /// <summary>
        /// Sorts every list that the file gave a sort state to, as its grid showed it when the
        /// file was saved. A sort on a dynamic column is left pending for its grid, which holds
        /// those values.
        /// </summary>
        private static void ApplyPendingSorts()
        {
            // Top-level lists come first. The nested lists owned by devices, units, panels, areas,
            // groups, maps and tables are appended below.
            List<ISortableBindingList> lists = new List<ISortableBindingList>
            {
                TSISystemList.tsiSystemList, Tables.umdDeviceList, Tables.interfaceDevice4211List,
                Tables.interfaceDevice4212List, Tables.interfaceDeviceRCPList, Tables.interfaceDeviceVGPIList,
                Tables.signalList, Tables.sourceList, Tables.inputDefinitionList, Tables.destList,
                Tables.legacyTallyAreaList, Tables.multiCRTallyAreaList, Tables.monitorWallList, Tables.RCPLayoutList,
                Tables.RCPButtonGroupList, Tables.RCPMacroDefinitionList, Tables.UMDControlExp, Tables.GPIControlExp,
                Tables.LEDControlExp, Tables.outputControlExpList, Tables.globalExpList
            };
            // Each port device list returned by PortDeviceList.GetAllLists is added as its own
            // entry.
            foreach (SortableBindingList<PortDevice> ports in PortDeviceList.GetAllLists())
                lists.Add(ports);
            foreach (ParallelInterfaceDevice device in Tables.interfaceDevice4211List) lists.Add(device.GPIInputDefTable);
            foreach (ParallelInterfaceDevice device in Tables.interfaceDevice4212List) lists.Add(device.GPIInputDefTable);
            foreach (ParallelInterfaceDevice device in Tables.interfaceDeviceRCPList) lists.Add(device.GPIInputDefTable);
            foreach (ParallelInterfaceDevice device in Tables.interfaceDeviceVGPIList) lists.Add(device.GPIInputDefTable);
            foreach (GPIOutputUnit unit in Tables.gpiOutList) lists.Add(unit.GPIOutput);
            foreach (CPanel panel in Tables.controlPanelList) lists.Add(panel.PanelLEDs);
            foreach (TallyArea area in Tables.legacyTallyAreaList) lists.Add(area._entryTable);
            foreach (TallyArea area in Tables.multiCRTallyAreaList) lists.Add(area._entryTable);
            foreach (RCPButtonGroup group in Tables.RCPButtonGroupList) lists.Add(group.MacroDefinitionList);
            foreach (TallyMap map in Tables.tallyMapList) lists.Add(map.TallyMapInputList);
            foreach (ExtendedGlobalTable table in Tables.extendedGlobalExpList) lists.Add(table.globalExpressionTableEntries);
            // Each switcher/router device contributes both its switcher and its router resource
            // devices, and each of those adds its input and its output item lists.
            foreach (TopologyObject device in Tables.switcherRouterDeviceList)
            {
                foreach (ResourceDevice rd in device._swrResourceDevices.Concat(device._rtrResourceDevices))
                {
                    lists.Add(rd.InputItems);
                    lists.Add(rd.OutputItems);
                }
            }
            foreach (ISortableBindingList list in lists)
            {
                // Null lists are passed over, so a missing table does not stop the others from
                // being sorted.
                if (list != null)
                {
                    list.ApplyPendingSort();
                }
            }
        }

        #endregion

        #region Reading the sections

        /// <summary>
        /// Reads the section the reader is on if it is one of the table sections of Session.5
        /// and Session.6; result is then the loader's result. False for any other section.
        /// </summary>
        private bool TryLoadTableSection(XmlTextReader reader, string s, bool readOnly, ref bool result, ref Exception ex)
        {
            // Any loader exception is logged, kept in ex, and turned into result = false. The
            // method still returns true, because the section was recognised.
            try
            {
                switch (reader.Name)
                {
                    case TOPOLOGY_TAG: result = LoadSessionSwitcherRouterDevices(reader, s, readOnly); break;
                    case OUTPUT_CONTROL_EXP_TAG: result = LoadExpressionList(reader, s, readOnly, GridType.OUTPUT_CONTROL, Tables.outputControlExpList, true); break;
                    case UMD_CONTROL_EXP_TAG: result = LoadExpressionList(reader, s, readOnly, GridType.STATUS_DEVICE_EXPRESSION, Tables.UMDControlExp, true); break;
                    case GPI_CONTROL_EXP_TAG: result = LoadExpressionList(reader, s, readOnly, GridType.STATUS_DEVICE_EXPRESSION, Tables.GPIControlExp, true); break;
                    case LED_CONTROL_EXP_TAG: result = LoadExpressionList(reader, s, readOnly, GridType.STATUS_DEVICE_EXPRESSION, Tables.LEDControlExp, true); break;
                    case GLOBAL_EXP_TAG: result = LoadExpressionList(reader, s, readOnly, GridType.GLOBAL_EXPRESSION, Tables.globalExpList, true); break;
                    case EXTENDED_GLOBAL_TABLES_TAG: result = LoadSessionExtendedGlobalTables(reader, s, readOnly); break;
                    case TALLY_TYPES_TAG: result = LoadSessionTallyTypes(reader, s, readOnly); break;
                    case SOURCE_COLUMNS_TAG: result = LoadDynamicColumns(reader, GridType.SOURCE); break;
                    case SOURCES_TAG: result = LoadSessionSources(reader, s, readOnly); break;
                    case INPUT_DEFINITIONS_TAG: result = LoadSessionInputDefinitions(reader, s, readOnly); break;
                    case SIGNAL_COLUMNS_TAG: result = LoadDynamicColumns(reader, GridType.SIGNALS); break;
                    case SIGNALS_TAG: result = LoadSessionSignals(reader, s, readOnly); break;
                    case DESTINATIONS_TAG: result = LoadSessionDestinations(reader, s, readOnly); break;
                    case LEGACY_TALLY_AREAS_TAG: result = LoadSessionTallyAreas(reader, s, readOnly, Tables.legacyTallyAreaList); break;
                    case MULTI_CR_TALLY_AREAS_TAG: result = LoadSessionTallyAreas(reader, s, readOnly, Tables.multiCRTallyAreaList); break;
                    case GPI_OUTPUTS_TAG: result = LoadSessionGPIOutputs(reader, s, readOnly); break;
                    case PANEL_LEDS_TAG: result = LoadSessionPanelLEDs(reader, s, readOnly); break;
                    case RCP_BUTTON_GROUPS_TAG: result = LoadSessionRCPButtonGroups(reader, s, readOnly); break;
                    case PARAMETER_OBJECTS_TAG: result = LoadSessionParameterObjects(reader); break;
                    // An unknown tag returns false and leaves result and ex untouched.
                    default: return false;
                }
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
                result = false;
            }
            return true;
        }

        #endregion
    }
}
