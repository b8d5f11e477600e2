/*
 * Saves and restores parts of a session as XML: monitor-wall and RCP layouts, RCP layout names,
 * UMD devices and their descriptive parameters, macro definitions and an interface section. Save
 * methods walk lists held in Tables, skip read-only or unnamed items, and write one element per
 * entry with child elements or attributes. Load methods expect the XmlTextReader to sit on the
 * section's start tag and walk nodes until the matching end tag, building or looking up objects as
 * elements arrive. Entries are committed only when their closing tag is seen, through
 * InsertTableMethod or the layout's AddLayoutObject. On any exception a loader logs it, hands it
 * back through the ref parameter and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Reflection;


namespace TallyConsoleApplication
{
    public partial class Session
    {
        #region write

        /// <summary>
        /// Writes one layout_entry per editable, named monitor wall, with a layout_object for each
        /// of its grid objects. Display objects carry their text and font settings plus a UMD
        /// reference. Quad16x9Object entries carry one reference per contained slot. Every object
        /// ends with its position and size.
        /// </summary>
        private void SaveSessionLayout(XmlTextWriter writer)
        {
            writer.WriteStartElement("layout");
            foreach (MonitorWall mwItem in Tables.monitorWallList.GetUnsortedList())
            {
                // Read-only walls and walls with a null or empty name produce no layout_entry, so
                // neither they nor their grid objects are saved.
                if (!mwItem.ReadOnly && !string.IsNullOrEmpty(mwItem.Name))
                {
                    writer.WriteStartElement("layout_entry");

                        // Names the wall that the following layout objects belong to, and is
                        // written before every layout_object in the entry.
                        WriteXMLElementSet(writer, "monitor_wall_name", mwItem.Name);

                        foreach (LayoutObject obj in mwItem.Layout.GridObjects)
                        {
                            writer.WriteStartElement("layout_object");
                            if (obj is DisplayObject)
                            {
                                DisplayObject disp = (DisplayObject)obj;
                                // The boolean is lowercased, so True is written as "true", the
                                // form that XmlConvert and ReadContentAsBoolean accept; "True"
                                // would not parse there.
                                WriteXMLElementSet(writer, "text_is_below", disp.TextIsBelow.ToString().ToLower());
                                // The enum is stored as its underlying integer rather than its
                                // member name; a TallyTextSize whose value is 2 is written as "2".
                                WriteXMLElementSet(writer, "tally_text_size", ((int)disp.TallyTextSize).ToString());
                                WriteXMLElementSet(writer, "custom_tally_font_size", disp.CustomFontSize.ToString());

                                // object_type, unlike tally_text_size, is written as the enum
                                // member name, so it has to be read back with Enum.Parse, as the
                                // RCP loader below does for its own objects.
                                WriteXMLElementSet(writer, "object_type", obj.LayoutObjectType.ToString());
                                if (obj.ReferencedObject != null)
                                {
                                    // When a reference exists, reference_name is written only for
                                    // the six UMD layout types listed here. A display object of
                                    // any other type that has a reference gets no reference_name
                                    // element.
                                    if (obj.LayoutObjectType == LayoutObjectType.UMD_NONE   || 
                                        obj.LayoutObjectType == LayoutObjectType.UMD_SINGLE || 
                                        obj.LayoutObjectType == LayoutObjectType.UMD_SINGLE_4x3 || 
                                        obj.LayoutObjectType == LayoutObjectType.UMD_DUAL_4x3 || 
                                        obj.LayoutObjectType == LayoutObjectType.UMD_TRIPLE_4x3 || 
                                        obj.LayoutObjectType == LayoutObjectType.UMD_VXV16_4x3)
                                    {
                                        // The reference of a UMD layout type is cast to UMDDevice,
                                        // and only its UniqueID is stored, not its display name.
                                        UMDDevice umd = (UMDDevice)obj.ReferencedObject;
                                        WriteXMLElementSet(writer, "reference_name", umd.UniqueID);
                                    }
                                }
                                else
                                {
                                    // Without a referenced object, null is handed to
                                    // WriteXMLElementSet, so a reference_name element is still
                                    // requested for a display object with nothing attached.
                                    WriteXMLElementSet(writer, "reference_name", null);
                                }
                            }
                            else if (obj is Quad16x9Object)
                            {
                                Quad16x9Object quad = (Quad16x9Object)obj;
                                WriteXMLElementSet(writer, "object_type", obj.LayoutObjectType.ToString());
                                // Emits one reference_name per slot, in slot order from 0 to
                                // TotalObjects - 1. A quad with 4 slots and a device only in slot
                                // 2 writes null, null, that device's UniqueID, then null.
                                for(int i = 0; i < quad.TotalObjects; i++)
                                {
                                    // The slot's referenced object is cast straight to UMDDevice.
                                    // A null reference passes through the cast and is handled by
                                    // the else branch.
                                    UMDDevice umd = (UMDDevice)quad.GetContainerItem(i).displayObject.ReferencedObject;
                                    if (umd != null)
                                    {
                                        WriteXMLElementSet(writer, "reference_name", umd.UniqueID);
                                    }
                                    else
                                    {
                                        WriteXMLElementSet(writer, "reference_name", null);
                                    }
                                }
                            }
                            
                            // Position and size are written for every layout object, after its
                            // type-specific elements. Objects that are neither DisplayObject nor
                            // Quad16x9Object get only these four.
                            WriteXMLElementSet(writer, "x_pos", obj.Left.ToString());
                            WriteXMLElementSet(writer, "y_pos", obj.Top.ToString());
                            WriteXMLElementSet(writer, "width", obj.Width.ToString());
                            WriteXMLElementSet(writer, "height", obj.Height.ToString());
                            writer.WriteEndElement();
                        }

                    // Closes layout_entry. Opening and closing both happen inside the
                    // editable-and-named check, which keeps the tags balanced.
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }
        /// <summary>
        /// Rebuilds RCP panel objects inside existing RCP layouts from an rcp_panel_layout section,
        /// starting on that start tag. The children of each layout_object are checked in the fixed
        /// order that SaveSessionRCPPanelLayout writes: associated_rcp_device, object_type,
        /// panel_id, assigned_panel_buttons, x_pos, y_pos, width, height. A child that is absent is
        /// passed over. A child out of that order reaches the default case on a later pass and is
        /// skipped. A panel is added to its layout only after a height has been applied to it.
        /// </summary>
        private bool LoadSessionRCPPanelLayout(XmlTextReader reader, ref Exception ex)
        {
            #region read
            // Parsing state for the whole section. layoutEntry lasts for one layout_entry, and
            // rcpObject and rcpDevice last for one layout_object. The rcp* button fields are reset
            // for every rcp_button.
            RCPLayout   layoutEntry         = null;
            LayoutObject rcpObject          = null;
            RCPDevice   rcpDevice           = null;
            bool isRCPEntry                 = false;    // this determines the import format for buttons
            int rcpItemIndex                = -1;
            int rcpOrderindex               = -1;
            string rcpGroupName             = null;
            string rcpControlStyleName      = null;
            string rcpLEDName               = null;     // must search for the LED name in associated RCP Device
            string rcpNewControlStyleName   = null;     // optional (isRCPEntry must be true)

            const string RCP_LAYOUT_START = "rcp_panel_layout";
            // Becomes true only when a height is applied to an existing panel. It gates adding
            // that panel to the layout and is reset after each add.
            bool readComplete = false;
            try
            {
                // The caller must leave the reader on the section start tag. Any other node leads
                // to the exception below, which the catch turns into a false result.
                if (reader.Name == RCP_LAYOUT_START)
                {
                    // An empty <rcp_panel_layout/> holds nothing, so the reader only steps past it
                    // and true is returned.
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(RCP_LAYOUT_START);
                        // Normally the loop ends by returning at the section's closing tag. If the
                        // document ends first, the loop exits and true is still returned.
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name;
                                // IsEmptyElement has to be captured before ReadStartElement moves
                                // the reader off the start tag.
                                bool isempty = reader.IsEmptyElement;

                                // For a non-empty element this leaves the reader on its first
                                // child or text. An empty element is consumed whole, and no case
                                // runs for it.
                                reader.ReadStartElement(name);

                                if (!isempty)
                                {
                                    #region switch
                                    switch (name)
                                    {
                                        // Nothing happens at the start of an entry. Its children
                                        // arrive as separate elements on later passes of the loop.
                                        case "layout_entry":

                                            break;
                                        case "rcp_layout_name":
                                            // The layout is looked up by name among existing RCP
                                            // layouts and is not created here; RCPLayout objects
                                            // are created in LoadSessionRCPLayouts. Every
                                            // following layout_object in this entry is added to
                                            // it.
                                            layoutEntry = TallyConsoleApplication.Tables.GetRCPLayout(reader.ReadString());
                                            reader.ReadEndElement();
                                            break;
                                        case "layout_object":
                                            /* we don't need to keep track here of the layout object type -
                                             * there is only one for this list.
                                             */
                                            rcpObject = null; rcpDevice = null;
                                            // rcpObject and rcpDevice were just cleared. A device
                                            // that is missing or not found therefore leaves this
                                            // object without a panel, instead of reusing the
                                            // previous object's panel.
                                            if (reader.Name == "associated_rcp_device")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    reader.ReadStartElement(reader.Name);
                                                    // The name is resolved with GetFirstInterfaceDevice
                                                    // and cast to RCPDevice. A null result leaves
                                                    // rcpDevice null. A device of another kind makes the
                                                    // cast throw, which ends the section load in the
                                                    // catch.
                                                    rcpDevice = (RCPDevice)Tables.GetFirstInterfaceDevice(reader.ReadString());
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                {
                                                    // An empty element is stepped over with Read, which
                                                    // moves the reader to the next sibling.
                                                    reader.Read();
                                                }
                                            }

                                            if (reader.Name == "object_type")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    reader.ReadStartElement(reader.Name);
                                                    // The text must match a LayoutObjectType member name
                                                    // exactly. Enum.Parse throws otherwise, and the
                                                    // whole section load ends in the catch.
                                                    LayoutObjectType tObj = (LayoutObjectType)Enum.Parse(typeof(LayoutObjectType), reader.ReadString());
                                                    reader.ReadEndElement();

                                                    // Only REMOTE_CONTROL_PANEL produces an object. For
                                                    // any other type, rcpObject stays null, and the
                                                    // remaining children are read but only logged.
                                                    if (tObj == LayoutObjectType.REMOTE_CONTROL_PANEL)
                                                    {
                                                        // With no matching device, no panel is created,
                                                        // rcpObject stays null, and the later fields
                                                        // are only logged as unset.
                                                        if (rcpDevice != null)
                                                        {
                                                            // The layout control on the main form is shared. The
                                                            // current layout set on it next is what the
                                                            // constructor receives through GetCurrentRCPLayout.
                                                            RCPLayoutControl rcpControl = TallyConsoleApplication.frmTallySystem.mainFormControl.rcpLayoutControl;
                                                            rcpControl.SetCurrentRCPLayout(layoutEntry);
                                                            // The constructor receives zeros for its last three
                                                            // arguments. The actual position and size come later
                                                            // from x_pos, y_pos, width and height.
                                                            rcpObject = new CameraDelegationPanel(rcpControl, rcpControl.GetCurrentRCPLayout(), rcpDevice, 0, 0, 0);
                                                            if (rcpObject == null)
                                                            {
                                                                Trace.LogError(
                                                                    "Warning: Layout object in LoadSessionRCPPanelLayout could not be created...");
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                    reader.Read();
                                            }

                                            if (reader.Name == "panel_id")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    reader.ReadStartElement(reader.Name);
                                                    // ReadContentAsInt throws on non-integer text, so a
                                                    // bad panel_id fails the whole section.
                                                    int panelID = reader.ReadContentAsInt();
                                                    reader.ReadEndElement();

                                                    // Without a panel, the parsed id is dropped. With
                                                    // one, rcpObject is treated as an RCPPanelObject to
                                                    // store it.
                                                    if (rcpObject != null)
                                                    {
                                                        ((RCPPanelObject)rcpObject).PanelID = panelID;
                                                    }
                                                }
                                                else
                                                    reader.Read();

                                            }

                                            // READ ALL BUTTON ENTRIES
                                            if (reader.Name == "assigned_panel_buttons")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    reader.ReadStartElement(reader.Name);
                                                    // Consumes consecutive rcp_button elements. The loop
                                                    // stops at the first node with another name,
                                                    // normally the closing assigned_panel_buttons tag.
                                                    while(!reader.EOF && (reader.Name == "rcp_button"))
                                                    {
                                                        // Every per-button field is reset so that one
                                                        // button's attributes never carry over to the next.
                                                        // For example, an absent led_output_name stays null
                                                        // rather than keeping the previous button's LED.
                                                        isRCPEntry =  false;
                                                        rcpItemIndex = -1;
                                                        rcpOrderindex = -1;
                                                        rcpGroupName = null;
                                                        rcpControlStyleName = null;
                                                        rcpLEDName = null;
                                                        rcpNewControlStyleName = null;

                                                        // Attributes are accepted in any order, and unknown
                                                        // ones are ignored. index and order_index go through
                                                        // Convert.ToInt32, which throws on non-numeric text.
                                                        while(reader.MoveToNextAttribute())
                                                        {
                                                            if(reader.Name == "index")
                                                            {
                                                                rcpItemIndex = Convert.ToInt32(reader.Value);
                                                            } 
                                                            else if(reader.Name == "led_output_name")
                                                            {
                                                                rcpLEDName = reader.Value;
                                                            }
                                                            else if(reader.Name == "group_name")
                                                            {
                                                                rcpGroupName = reader.Value;
                                                            }
                                                            else if(reader.Name == "order_index")
                                                            {
                                                                rcpOrderindex = Convert.ToInt32(reader.Value);
                                                            }
                                                            else if(reader.Name == "control_style")
                                                            {
                                                                // The presence of control_style marks the newer
                                                                // button format. Its value then takes the place of
                                                                // the LED's own control style when the expression is
                                                                // looked up below.
                                                                isRCPEntry = true;
                                                                rcpNewControlStyleName = reader.Value;
                                                            }
                                                        }

                                                        // A saved rcp_button carries only attributes. One
                                                        // Read therefore moves from the current attribute
                                                        // past the whole element, to the next rcp_button or
                                                        // to the closing tag.
                                                        reader.Read();  // read sub element
                                                        // The cast gives null when no panel was created. In
                                                        // that case the button's attributes have been read
                                                        // and are discarded.
                                                        RCPPanelObject rcpPanel = (RCPPanelObject)rcpObject;

                                                        if (rcpPanel != null)
                                                        {
                                                            RCPButtonGroup group = Tables.GetRCPButtonGroup(rcpGroupName);
                                                            // rcpItemIndex selects an overlay by position in
                                                            // GetButtonOverlays, so it has to be a valid index
                                                            // into that collection; index 3 picks the fourth
                                                            // overlay.
                                                            RCPButtonOverlay overlay = rcpPanel.GetButtonOverlays()[rcpItemIndex];
                                                            RCPButton button = new RCPButton(rcpPanel, overlay, group);
                                                            StatusDeviceControlExpression controlExpr = null;

                                                            // The order index comes from order_index, or stays
                                                            // -1 when that attribute was absent.
                                                            button.SetOrderIndex(rcpOrderindex);
                                                            // The LED is matched by exact name within the
                                                            // control panel registered under the RCP device's
                                                            // name. Without a match the button gets no LED, and
                                                            // controlExpr stays null.
                                                            if (!string.IsNullOrEmpty(rcpLEDName))
                                                            {
                                                                CPanel panel = Tables.GetControlPanel(rcpDevice.Name);
                                                                if (panel != null)
                                                                {
                                                                    foreach (CPanelLED led in panel.PanelLEDs)
                                                                    {
                                                                        if (led.Name == rcpLEDName)
                                                                        {
                                                                            button.LEDOutputEntry = led;
                                                                            // For example, a button saved with control_style="X"
                                                                            // uses expression X, while an entry without that
                                                                            // attribute uses the control style stored on the
                                                                            // matched LED.
                                                                            if (isRCPEntry)
                                                                            {
                                                                                controlExpr = Tables.GetLEDControlExpressionFromFilteredTable(rcpNewControlStyleName);
                                                                            }
                                                                            else
                                                                            {
                                                                                controlExpr = Tables.GetLEDControlExpressionFromFilteredTable(led.ControlStyleName);
                                                                            }

                                                                            // The search stops at the first LED with the wanted
                                                                            // name.
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            // The button is linked to its overlay before
                                                            // AssignRCPButton. The control expression, which may
                                                            // be null, is assigned last through that overlay.
                                                            overlay.RCPButton = button;
                                                            rcpPanel.AssignRCPButton(overlay.RCPButton);
                                                            rcpPanel.AssignControlExpressionToButton(overlay, controlExpr, true);
                                                        }
                                                    }

                                                    // Consumes the closing assigned_panel_buttons tag
                                                    // after the last rcp_button.
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.Read();
                                            }
                                            if (reader.Name == "x_pos")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    reader.ReadStartElement(reader.Name);

                                                    if (rcpObject != null)
                                                    {
                                                        // Each coordinate is set and then followed by
                                                        // UpdatePosition, so the panel is repositioned once
                                                        // per field read.
                                                        rcpObject.Left = reader.ReadContentAsInt();
                                                        rcpObject.UpdatePosition();
                                                    }
                                                    else
                                                    {
                                                        // With no panel, Read steps over the text node so
                                                        // that the ReadEndElement below still lands on the
                                                        // closing tag. The value itself is only logged as
                                                        // unset.
                                                        reader.Read();
                                                        Trace.LogError(
                                                            "Cannot set layout object property x_pos because layout object was not found");
                                                    }

                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.Read();
                                            }
                                            if (reader.Name == "y_pos")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    reader.ReadStartElement(reader.Name);
                                                    if (rcpObject != null)
                                                    {
                                                        rcpObject.Top = reader.ReadContentAsInt();
                                                        rcpObject.UpdatePosition();
                                                    }
                                                    else
                                                    {
                                                        reader.Read();
                                                        Trace.LogError(
                                                            "Cannot set layout object property y_pos because layout object was not found");
                                                    }

                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.Read();
                                            }
                                            if (reader.Name == "width")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    reader.ReadStartElement(reader.Name);

                                                    if (rcpObject != null)
                                                    {
                                                        int readValue = reader.ReadContentAsInt();
                                                        // A zero or negative width is replaced with 180, so
                                                        // a saved width of 0 loads as 180. Height gets no
                                                        // such floor.
                                                        if (readValue <= 0) 
                                                            readValue = 180;

                                                        rcpObject.Width = readValue;
                                                        rcpObject.UpdatePosition();
                                                    }
                                                    else
                                                    {
                                                        reader.Read();
                                                        Trace.LogError(
                                                            "Cannot set layout object property width because layout object was not found");
                                                    }

                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.Read();
                                            }

                                            if (reader.Name == "height")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    reader.ReadStartElement(reader.Name);

                                                    if (rcpObject != null)
                                                    {
                                                        rcpObject.Height = reader.ReadContentAsInt();
                                                        rcpObject.UpdatePosition();
                                                        // Height is the last child written for each object,
                                                        // so applying it to a panel marks the object as
                                                        // complete.
                                                        readComplete = true;
                                                    }
                                                    else
                                                    {
                                                        reader.Read();
                                                        Trace.LogError(
                                                            "Cannot set layout object property height because layout object was not found");
                                                    }

                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.Read();
                                            }

                                            // An object is added only when it exists and its
                                            // height was applied. A panel whose height element is
                                            // missing is built but never placed on the layout.
                                            if (rcpObject != null && readComplete)
                                            {
                                                // now that all the required items have been read, add the object to the grid
                                                layoutEntry.Layout.AddLayoutObject(rcpObject, null);
                                                // LayoutSource is set after every add, so by the end
                                                // of the load it holds the layout of the last panel
                                                // added in this section.
                                                frmTallySystem.mainFormControl.rcpLayoutControl.LayoutSource = layoutEntry.Layout;
                                                readComplete = false;
                                            }

                                            break;



                                        default:
                                          
                                            // Any unrecognized element is an error and should be skipped
                                            Trace.Write1(new System.Diagnostics.StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + name + ">.  Skipping...");
                                            // The start tag is already consumed, so Skip passes
                                            // over only the node the reader is on inside the
                                            // element. The element's closing tag is later consumed
                                            // by the EndElement branch.
                                            reader.Skip();
                                            break;
                                    }
                                    #endregion
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // Closing a layout_entry drops the current layout, so objects from
                                // the next entry cannot land in it before their own
                                // rcp_layout_name is read.
                                if (reader.Name == "layout_entry")
                                {
                                    if (layoutEntry != null)
                                    {
                                        layoutEntry = null;
                                    }
                                }
                                else if (reader.Name == RCP_LAYOUT_START)
                                {
                                    reader.ReadEndElement();

                                    return true;
                                }

                                // Any other closing tag, such as layout_object or layout_entry, is
                                // consumed here so the loop keeps moving.
                                reader.ReadEndElement();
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
                    throw new Exception("Missing <" + RCP_LAYOUT_START + "> tag in XML file");
                }

                // Reached for an empty section, or when the document ends before the closing tag.
                return true;
            }
            catch (Exception e)
            {
                // Any failure is logged, handed back through ex and reported as false. Panels
                // already added before the failure stay in their layouts.
                Trace.WriteException(e, false);
                ex = e;
            }
            #endregion
            return false;
        }
        /// <summary>
        /// Writes rcp_panel_layout with one layout_entry per editable, named RCP layout. Panel
        /// objects write their children in exactly the order that LoadSessionRCPPanelLayout checks
        /// for them. Each button becomes an rcp_button element whose data sits entirely in
        /// attributes.
        /// </summary>
        private void SaveSessionRCPPanelLayout(XmlTextWriter writer)
        {
            writer.WriteStartElement("rcp_panel_layout");
            foreach (RCPLayout rcpLayout in Tables.RCPLayoutList)
            {
                if (!rcpLayout.ReadOnly && !string.IsNullOrEmpty(rcpLayout.Name))
                {
                    writer.WriteStartElement("layout_entry");

                    WriteXMLElementSet(writer, "rcp_layout_name", rcpLayout.Name);

                    foreach (LayoutObject obj in rcpLayout.Layout.GridObjects)
                    {
                        writer.WriteStartElement("layout_object");
                        if (obj is RCPPanelObject)
                        {
                            RCPPanelObject rcp = (RCPPanelObject)obj;

                            // The device name written here is what the loader passes to
                            // GetFirstInterfaceDevice.
                            WriteXMLElementSet(writer, "associated_rcp_device", rcp.GetRCPPanel().Name);
                            WriteXMLElementSet(writer, "object_type", obj.LayoutObjectType.ToString());
                            WriteXMLElementSet(writer, "panel_id", rcp.PanelID.ToString());

                            writer.WriteStartElement("assigned_panel_buttons");
                            foreach (RCPButton button in rcp.GetRCPButtons())
                            {
                                writer.WriteStartElement("rcp_button");
                                writer.WriteStartAttribute("index");
                                writer.WriteString(button.Index.ToString());
                                writer.WriteEndAttribute();

                                // The attribute is written even without an LED, as an empty value.
                                // The loader treats an empty name like a missing one and assigns
                                // no LED.
                                writer.WriteStartAttribute("led_output_name");
                                if (button.LEDOutputEntry != null)
                                {
                                    writer.WriteString(button.LEDOutputEntry.Name);
                                }
                                writer.WriteEndAttribute();

                                writer.WriteStartAttribute("group_name");
                                // Without a group, group_name is written empty, and the loader
                                // passes that empty string on to GetRCPButtonGroup.
                                if (button.Group != null)
                                {
                                    writer.WriteString(button.Group.Name.ToString());
                                }
                                writer.WriteEndAttribute();

                                writer.WriteStartAttribute("order_index");
                                writer.WriteString(button.PhysicalOrderIndex.ToString());
                                writer.WriteEndAttribute();

                                // control_style is always written, so every saved button reloads
                                // in the newer format, where this style rather than the LED's own
                                // selects the control expression.
                                writer.WriteStartAttribute("control_style");
                                writer.WriteString(button.RCPButtonStyleName);
                                writer.WriteEndAttribute();

                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();

                        }
                        // Position and size follow for every grid object. For a non-panel object
                        // these four are its only children, and on load that object gets no panel
                        // and the values are only logged.
                        WriteXMLElementSet(writer, "x_pos", obj.Left.ToString());
                        WriteXMLElementSet(writer, "y_pos", obj.Top.ToString());
                        WriteXMLElementSet(writer, "width", obj.Width.ToString());
                        WriteXMLElementSet(writer, "height", obj.Height.ToString());
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Reads macro_entry elements from a macro_definitions section into a new list, marking
        /// each entry read-only when asked. The list is returned only when the section's closing
        /// tag is reached. Any other ending, or an exception, yields null; an exception is also
        /// passed back in ex.
        /// </summary>
        private SortableBindingList<RCPMacroDefinition> ReadMacroDefinitionEntries(XmlTextReader reader, bool loadFileAsReadOnly, ref Exception ex)
        {
            SortableBindingList<RCPMacroDefinition> newRCPMacroDefinitionList = new SortableBindingList<RCPMacroDefinition>();
            RCPMacroDefinition macroDef;
            DynamicTableGridView dataGridView    = TallyConsoleApplication.frmTallySystem.GetGridView(GridType.RCP_MACRO_DEFINITIONS);

            try
            {
                // When ReadSectionSortAttributes returns false, the opening macro_definitions tag
                // is consumed here before the entries are read.
                if (!ReadSectionSortAttributes(reader, dataGridView, newRCPMacroDefinitionList))
                {
                    reader.ReadStartElement("macro_definitions");
                }

                // Entries must be consecutive macro_entry elements. The loop ends at the first
                // node with another name, which is expected to be the section's closing tag.
                while (!reader.EOF && reader.Name == "macro_entry")
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        macroDef = new RCPMacroDefinition();
                        macroDef.ReadOnly = loadFileAsReadOnly;
                        // read attributes
                        if (reader.MoveToAttribute("name"))
                        {
                            // Each attribute is optional: MoveToAttribute returns false when it is
                            // absent, and the property keeps its default. ReadAttributeValue moves
                            // onto the attribute's text node, so Value returns that text.
                            reader.ReadAttributeValue();
                            macroDef.Name = reader.Value;
                        }

                        if (reader.MoveToAttribute("value"))
                        {
                            reader.ReadAttributeValue();
                            macroDef.Value = reader.Value;
                        }

                        if (reader.MoveToAttribute("comments"))
                        {
                            reader.ReadAttributeValue();
                            macroDef.Comment = reader.Value;
                        }

                        // Entries hold only attributes, so Read moves from the current attribute
                        // past the whole element to the next node.
                        reader.Read();
                        // add the macro definition to the table
                        newRCPMacroDefinitionList.Add(macroDef);
                    }
                }

                // end of table reached
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "macro_definitions")
                {
                    // A list is returned only after its closing tag has been consumed. Otherwise
                    // control falls through to return null.
                    reader.ReadEndElement();
                    return newRCPMacroDefinitionList;
                }
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }

            return null;
        }
        /// <summary>
        /// Writes a monitor_walls section: the grid's sort attributes, then one monitor_wall_entry
        /// holding only the name of each editable, named wall. Wall layouts are written separately
        /// by SaveSessionLayout.
        /// </summary>
        private void SaveSessionMonitorWalls(XmlTextWriter writer)
        {
            DynamicTableGridView dataGridView = TallyConsoleApplication.frmTallySystem.GetGridView(GridType.MONITOR_WALL);
            writer.WriteStartElement("monitor_walls");

            // Runs before any entry is written, while the writer is still directly after the
            // section's start tag.
            WriteSectionSortAttributes(writer, dataGridView, Tables.monitorWallList);

            foreach (MonitorWall monitorWall in Tables.monitorWallList.GetUnsortedList())
            {            
                if(!monitorWall.ReadOnly && !string.IsNullOrEmpty(monitorWall.Name))
                {
                    writer.WriteStartElement("monitor_wall_entry");

                        WriteXMLElementSet(writer, "name", monitorWall.Name);

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates RCPLayout entries from an rcp_layouts section. Each entry gets only a name and
        /// the given read-only flag, and is inserted through InsertTableMethod with the caller's s
        /// when its closing tag is read. A CANCELLED result stops the load with false and leaves ex
        /// untouched. Elements outside an entry and unknown children are skipped.
        /// </summary>
        private bool LoadSessionRCPLayouts(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            #region read

            RCPLayout layoutEntry = null;
            const string LAYOUT_START = "rcp_layouts";

            DynamicTableGridView dataGridView = TallyConsoleApplication.frmTallySystem.GetGridView(GridType.MONITOR_WALL);

            try
            {
                if (reader.Name == LAYOUT_START)
                {
                    if (!reader.IsEmptyElement)
                    {
                        // When ReadSectionSortAttributes returns false, the opening rcp_layouts
                        // tag is consumed here instead.
                        if (!ReadSectionSortAttributes(reader, dataGridView, Tables.RCPLayoutList))
                        {
                            reader.ReadStartElement(LAYOUT_START);
                        }

                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name;
                                bool isempty = reader.IsEmptyElement;

                                reader.ReadStartElement(name);

                                if (!isempty)
                                {
                                    // Starting an entry creates a fresh layout. continue bypasses
                                    // the switch, because the entry's children are handled on
                                    // later passes.
                                    if (name == "rcp_layout_entry")
                                    {
                                        layoutEntry = new RCPLayout();
                                        layoutEntry.ReadOnly = loadFileAsReadOnly;
                                        continue; 
                                    }
                                    else if (layoutEntry == null)
                                    {
                                        // Elements found before any rcp_layout_entry, or after the
                                        // last one was inserted, are passed over with Skip.
                                        reader.Skip();
                                        continue;
                                    }   

                                    switch (name)
                                    {
                                        case "name":
                                            // An empty <name/> never reaches this case, because
                                            // empty elements bypass the switch, so such a layout
                                            // stays unnamed.
                                            layoutEntry.Name = reader.ReadString();
                                            reader.ReadEndElement();
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == "rcp_layout_entry")
                                {
                                    if (layoutEntry != null)
                                    {
                                        // The layout enters the table only at its closing tag, so
                                        // its name is already in place when it is inserted.
                                        if (InsertTableMethod(
                                            s, Tables.RCPLayoutList, layoutEntry) ==
                                            TableOperationResult.CANCELLED) return false;
                                        // Cleared so that elements after this entry are skipped
                                        // until the next rcp_layout_entry starts.
                                        layoutEntry = null;
                                    }
                                }
                                else if (reader.Name == LAYOUT_START)
                                {
                                    reader.ReadEndElement();

                                    return true;
                                }

                                reader.ReadEndElement();
                            }
                            else
                            {
                                // Whitespace, text and other non-element nodes between entries are
                                // skipped.
                                reader.Skip();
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
                    throw new Exception("Missing <" + LAYOUT_START + "> tag in XML file");
                }

                // Reached for an empty section, or when the document ends before the closing tag.
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }
            #endregion
            return false;
        }
        /// <summary>
        /// Writes rcp_layouts, the counterpart of LoadSessionRCPLayouts: sort attributes, then an
        /// rcp_layout_entry holding just the name of each editable, named layout. Panel contents
        /// are written by SaveSessionRCPPanelLayout, whose loader finds these layouts by name.
        /// </summary>
        private void SaveSessionRCPLayouts(XmlTextWriter writer)
        {
            DynamicTableGridView dataGridView = TallyConsoleApplication.frmTallySystem.GetGridView(GridType.MONITOR_WALL);

            writer.WriteStartElement("rcp_layouts");

            WriteSectionSortAttributes(writer, dataGridView, Tables.RCPLayoutList);

            foreach (RCPLayout rcpL in Tables.RCPLayoutList.GetUnsortedList())
            {            
                if(!rcpL.ReadOnly && !string.IsNullOrEmpty(rcpL.Name))
                {
                    writer.WriteStartElement("rcp_layout_entry");

                        WriteXMLElementSet(writer, "name", rcpL.Name);

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }
        /// <summary>
        /// Restores the descriptive expression parameters of existing UMD devices from a
        /// umd_description section. Each controls block names a device by UniqueID and lists
        /// descriptive_expression_params. Each of those needs a parameter name, a target and a node
        /// type. The target is turned into an object and reassigned on that device's expression. A
        /// block naming an unknown device is read but changes nothing.
        /// </summary>
        private bool LoadSessionUMDDescParams(XmlTextReader reader, ref Exception ex)
        {
            #region read

            UMDDevice umdDevice = null;

            const string UMDDESC_START = "umd_description";

            try
            {
                if (reader.Name == UMDDESC_START)
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(UMDDESC_START);
                        while (!reader.EOF)
                        {

                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name;
                                bool isempty = reader.IsEmptyElement;

                                reader.ReadStartElement(name);

                                if (!isempty)
                                {
                                    string targetName;
                                    string targetType;
                                    string paramName;

                                    switch (name)
                                    {
                                        case "controls":
                                            break;
                                        case "name":
                                            // The device is looked up by UniqueID, which is what
                                            // SaveSessionUMDParameterObjects writes. No
                                            // ReadEndElement follows here; the closing name tag is
                                            // consumed by the EndElement branch.
                                            umdDevice = Tables.GetUMDDeviceByUniqueID(reader.ReadString());
                                            break;
                                        case "descriptive_expression_params" :
                                            // All three values start empty, so a parameter missing
                                            // any of them is read and then ignored by the check
                                            // below.
                                            targetName = "";
                                            targetType = "";
                                            paramName  = "";

                                            // parameter name is required so this value is first
                                            if (reader.Name == "parameter_name")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {

                                                    // ReadString reads the element's text and leaves the
                                                    // reader on its closing tag for ReadEndElement. An
                                                    // empty element is instead consumed whole by
                                                    // ReadStartElement in the else branch.
                                                    paramName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.ReadStartElement(reader.Name);
                                            }

                                            // required
                                            if (reader.Name == "target")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    targetName = reader.ReadString();
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.ReadStartElement(reader.Name);
                                            }

                                            // required
                                            if (reader.Name == "node_type")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    targetType = reader.ReadString();
                                                    reader.ReadEndElement();
                                                }
                                                else
                                                    reader.ReadStartElement(reader.Name);
                                            }

                                            // For example, parameter_name P with target T and an
                                            // empty node_type leaves targetType empty, so nothing
                                            // is reassigned.
                                            if (!string.IsNullOrEmpty(paramName) && 
                                                !string.IsNullOrEmpty(targetType) && 
                                                !string.IsNullOrEmpty(targetName))
                                            {
                                                DragDropObjectType tType = NodeName.ConvertToDragDropType(targetType);
                                                
                                                // When Version is "1.0", the target name is
                                                // rewritten by SessionPatch before the object is
                                                // generated.
                                                if (Version == "1.0")
                                                {
                                                    targetName = SessionPatch.Patch_1_0_GPIInputObject(targetName, tType);
                                                }

                                                // The target name and its drag-drop type together
                                                // select the object that becomes the parameter's
                                                // reference.
                                                object referenceObject = TallyConsoleApplication.frmTallySystem.GenerateTargetObject(targetName, tType);

                                                if (umdDevice != null)
                                                {
                                                    DescriptiveExpression expr = umdDevice.GetExpressionLevelParameters();
                                                    InputParameter p = new InputParameter();
                                                    p.objectReference = referenceObject;
                                                    p.objectType = targetType;

                                                    // An existing entry under the same name is removed
                                                    // first, so ReassignParameter works on a table
                                                    // without that key.
                                                    if (expr.GetParameterHashTable().ContainsKey(paramName))
                                                    {
                                                        expr.GetParameterHashTable().Remove(paramName);
                                                    }
                                                    expr.ReassignParameter(paramName, p, false);
                                                }
                                            }
                                            break;                                             
                                        default:
                                            // Unrecognized element.  
                                            Trace.Write1(new System.Diagnostics.StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + name + ">.  Skipping...");
                                            reader.Skip();
                                            break;
                                    }
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // end reached
                                if (reader.Name == UMDDESC_START)
                                {
                                    reader.ReadEndElement();

                                    return true;
                                }

                                else if (reader.Name == "controls")
                                {
                                    // When a controls block closes, GetDescription is called on
                                    // that device's expression, after all of its parameters have
                                    // been reassigned.
                                    if (umdDevice != null)
                                    {
                                        umdDevice.GetExpressionLevelParameters().GetDescription();
                                    }
                                }
                                // Every other closing tag, including name and
                                // descriptive_expression_params, is consumed here.
                                reader.ReadEndElement();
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
                    throw new Exception("Missing <" + UMDDESC_START + "> tag in XML file");
                }
                // Reached for an empty section, or when the document ends before the closing tag.
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }
            #endregion
            return false;
        }
        /// <summary>
        /// Builds new UMD devices from a umd_devices section. Fields are set from recognized child
        /// elements in any order, and each device is inserted with InsertTableMethod when its
        /// umd_device_entry closes. Empty child elements are ignored and elements outside an entry
        /// are skipped. A CANCELLED insert stops the load with false.
        /// </summary>
        private bool LoadSessionUMDDevices(XmlTextReader reader, string s, bool loadFileAsReadOnly, ref Exception ex)
        {
            DynamicTableGridView dataGridView = TallyConsoleApplication.frmTallySystem.GetGridView(GridType.UMD_DEVICE);

            UMDDevice umdDevice = null;
            const string UMD_START = "umd_devices";
            try
            {
                if (reader.Name == UMD_START)
                {
                    if (!reader.IsEmptyElement)
                    {
                        if (!ReadSectionSortAttributes(reader, dataGridView, Tables.umdDeviceList))
                        {
                            reader.ReadStartElement(UMD_START);
                        }
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name;
                                bool isempty = reader.IsEmptyElement;

                                reader.ReadStartElement(name);
                                // ReadStartElement has already consumed an empty element whole, so
                                // it leaves every field untouched, and an empty
                                // <umd_device_entry/> creates no device.
                                if (isempty)
                                    continue;

                                if (name == "umd_device_entry")
                                {
                                    umdDevice = new UMDDevice();
                                    umdDevice.ReadOnly = loadFileAsReadOnly;

                                    continue;
                                }
                                else if (umdDevice == null)
                                {
                                    reader.Skip();
                                    continue;
                                }


                                switch (name)
                                {
                                    case "name":
                                        umdDevice.Name = reader.ReadString();
                                        reader.ReadEndElement();
                                        break;
                                    case "port_name":
                                        umdDevice.PortName = reader.ReadString();
                                        reader.ReadEndElement();
                                        break;
                                    case "serial_id":
                                        umdDevice.SerialID = reader.ReadString();
                                        reader.ReadEndElement();
                                        break;
                                    case "tally_area":
                                        string tallyArea = reader.ReadString();

                                        // The tally area is accepted only if it is a key in
                                        // newTallyAreas; otherwise the device keeps its existing
                                        // value.
                                        if(frmTallySystem.mainFormControl.uniqueIDPKTables.newTallyAreas.ContainsKey(tallyArea))
                                        {
                                            umdDevice.TallyArea = tallyArea;
                                        }

                                        reader.ReadEndElement();
                                        break;
                                    // Location has been marked "obsolete"
                                    case "location":
                                        // The value is read and discarded so the reader still
                                        // advances to the closing tag.
                                        string readLoc = reader.ReadString();
                                        reader.ReadEndElement();
                                        break;
                                    case "section":
                                        // Integer fields use ReadContentAsInt, which throws on
                                        // non-numeric text and so fails the whole section.
                                        umdDevice.Section = reader.ReadContentAsInt();
                                        reader.ReadEndElement();
                                        break;
                                    case "section_width":
                                        umdDevice.SectionWidth = reader.ReadContentAsInt();
                                        reader.ReadEndElement();
                                        break;
                                    case "section_start":
                                        umdDevice.SectionStart = reader.ReadContentAsInt();
                                        reader.ReadEndElement();
                                        break;
                                    case "group_name":
                                        string groupName = reader.ReadString();
                                        // When the device has no Port, the group name is read but
                                        // not stored.
                                        if (umdDevice.Port != null)
                                            umdDevice.Port.VIPGroupName = groupName;
                                        reader.ReadEndElement();
                                        break;
                                    case "control_style":
                                        string controlStyleName = reader.ReadString();
                                        umdDevice.ControlStyleName = controlStyleName;
                                        reader.ReadEndElement();
                                        break;
                                    case "override":
                                        // ReadString returns the CDATA content written by
                                        // SaveSessionUMDDevices as plain text.
                                        umdDevice.ControlOverride = reader.ReadString();
                                        reader.ReadEndElement();
                                        break;
                                    case "raw_control":
                                        umdDevice.UserDefinedRawControl = reader.ReadString();
                                        reader.ReadEndElement();
                                        break;
                                    default:
                                        // Unrecognized element.  
                                        Trace.Write1(new System.Diagnostics.StackFrame(0, true).GetMethod().Name + ": Unrecognized element <" + name + ">.  Skipping...");
                                        reader.Skip();
                                        break;
                                }
                                continue;
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // end reached
                                if (reader.Name == "umd_device_entry")
                                {
                                    if (umdDevice != null)
                                    {
                                        // Each device gets a new live display object with empty
                                        // text before it is inserted.
                                        umdDevice.LiveDisplayContent = new UMDDevice.UMDDeviceLiveDisplayObject(umdDevice, "");
                                        if (InsertTableMethod(
                                            s, Tables.umdDeviceList, umdDevice) ==
                                            TableOperationResult.CANCELLED) return false;
                                        // Clearing the device makes elements that appear outside
                                        // an entry get skipped.
                                        umdDevice = null;
                                    }
                                }
                                else if (reader.Name == UMD_START)
                                {
                                    reader.ReadEndElement();

                                    return true;
                                }

                                reader.ReadEndElement();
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
                    throw new Exception("Missing <" + UMD_START + "> tag in XML file");
                }
                // Reached for an empty section, or when the document ends before the closing tag.
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }
            return false;
        }
        /// <summary>
        /// Writes umd_description with one controls block per non-null, editable device. Each block
        /// names its device by UniqueID so that LoadSessionUMDDescParams can find the existing
        /// device. The parameters themselves are written by WriteDescriptiveExpressionParams.
        /// </summary>
        private void SaveSessionUMDParameterObjects(XmlTextWriter writer)
        {
            writer.WriteStartElement("umd_description");

            foreach (UMDDevice ud in Tables.umdDeviceList)
            {
                if (ud != null && !ud.ReadOnly)
                {
                    #region parameters
                    
                    writer.WriteStartElement("controls");

                        WriteXMLElementSet(writer, "name", ud.UniqueID);

                        WriteDescriptiveExpressionParams(writer, ud.GetExpressionLevelParameters());

                    writer.WriteEndElement();

                    # endregion
                }
            }

            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes umd_devices: sort attributes, then one umd_device_entry per non-null, editable
        /// device. Unlike the layout sections, a device with an empty name is still saved. The
        /// loader also accepts group_name and location, which are not written here.
        /// </summary>
        private void SaveSessionUMDDevices(XmlTextWriter writer)
        {
            DynamicTableGridView dataGridView = TallyConsoleApplication.frmTallySystem.GetGridView(GridType.UMD_DEVICE);

            writer.WriteStartElement("umd_devices");
            
            WriteSectionSortAttributes(writer, dataGridView, Tables.umdDeviceList);

            foreach (UMDDevice ud in Tables.umdDeviceList.GetUnsortedList())
            {
                if (ud != null && !ud.ReadOnly)
                {
                    writer.WriteStartElement("umd_device_entry");

                    WriteXMLElementSet(writer, "name", ud.Name);

                    WriteXMLElementSet(writer, "port_name", ud.PortName);

                    WriteXMLElementSet(writer, "serial_id", ud.SerialID);

                    WriteXMLElementSet(writer, "tally_area", ud.TallyArea);

                    // The style is taken from GetOriginalStyleControl, not from the
                    // ControlStyleName property that the loader sets.
                    WriteXMLElementSet(writer, "control_style", ud.GetOriginalStyleControl().ControlStyleName);

                    WriteXMLElementSet(writer, "section", ud.Section.ToString());

                    WriteXMLElementSet(writer, "section_width", ud.SectionWidth.ToString());

                    WriteXMLElementSet(writer, "section_start", ud.SectionStart.ToString());

                    writer.WriteStartElement("override");
                    // override and raw_control are written as CDATA, so text containing markup
                    // characters such as < or & is stored without escaping.
                    writer.WriteCData(ud.ControlOverride);
                    writer.WriteEndElement();

                    writer.WriteStartElement("raw_control");
                    writer.WriteCData(ud.UserDefinedRawControl);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Consumes an interface section without storing anything. Every start and end tag inside
        /// it is read past and other nodes are skipped, so the only effect is to move the reader
        /// beyond the section. Returns true at the closing interface tag.
        /// </summary>
        private bool LoadSessionInterface(XmlTextReader reader, ref Exception ex)
        {
            const string INTERFACE_START = "interface";

            try
            {
                if (reader.Name == INTERFACE_START)
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement(INTERFACE_START);
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string name = reader.Name;

                                reader.ReadStartElement(name);
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // end reached
                                if (reader.Name == INTERFACE_START)
                                {
                                    reader.ReadEndElement();

                                    return true;
                                }

                                reader.ReadEndElement();
                            }
                            else
                            {
                                reader.Skip();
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
                    throw new Exception("Missing <" + INTERFACE_START + "> tag in XML file");
                }
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteException(e, false);
                ex = e;
            }
            return false;
        }
        /// <summary>
        /// Writes an interface element with no content, which LoadSessionInterface steps over in
        /// its empty-element branch.
        /// </summary>
        private void SaveSessionInterface(XmlTextWriter writer)
        {
            writer.WriteStartElement("interface");

            writer.WriteEndElement();
        }
        #endregion
    }
}
