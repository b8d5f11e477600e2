/*
 * Validation rules for the tally system form's editable grids: GPI outputs and panel LEDs, display
 * (UMD) units, parallel interface devices and control panels, resource inputs/outputs, tally
 * areas, tally types and device control expressions. Each grid has up to two checks. A per-row
 * method casts table[row] and tests that entry's fields. A "_UniqueCheck" method scans the whole
 * list with a hashtable that maps each key to the first row that used it. Every method builds and
 * returns a new ValidationResult and changes no data. The methods only read the shared Tables
 * lists and grid column metadata, so they can run in any order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        //--------------------------------------------------------
        // VALIDTION REGION - START
        //--------------------------------------------------------
        private ValidationResult SessionValidate_GPIOutputTable_UniqueCheck(System.Collections.IList table)
        {
            // Errors gathered here all point at the GPI output grid's name or address column,
            // whichever list type was passed in.
            ValidationResult result = new ValidationResult();
            // The two hashtables map a name or address to the first row index that used it. Later
            // rows with the same key are reported against that row. Hashtable string keys compare
            // by ordinal equality, so "Out1" and "out1" are not duplicates.
            System.Collections.Hashtable nameHashTable = new System.Collections.Hashtable();
            System.Collections.Hashtable addressHashTable = new System.Collections.Hashtable();
            // Holds the earlier row index of the current duplicate; it is reassigned before each
            // use.
            int index = 0;
            string indText = "";

            // The message prefix depends on the runtime list type. Any other list type leaves
            // indText empty, so its messages start with " for row index".
            if (table is BindingList<GPIOutput>)
            {
                indText = "Duplicate GPI output name";
            }
            else if (table is BindingList<CPanelLED>)
            {
                indText = "Duplicate LED output name";
            }

            for (int j = 0; j < table.Count; j++)
            {
                // Each entry is read through the StatusIndicatorOutputs base type. Entries of
                // another type would throw InvalidCastException. Empty or null names skip the name
                // checks, but the address check below still runs.
                string name = ((StatusIndicatorOutputs)table[j]).Name;
                if (!String.IsNullOrEmpty(name))
                {
                    // A duplicate inside the same list produces two errors, one on the current row
                    // and one on the first row. For example, if rows 0, 2 and 5 share a name, j=2
                    // reports rows 2 and 0, and j=5 reports rows 5 and 0. Row 0 therefore carries
                    // two errors.
                    if (nameHashTable.ContainsKey(name))
                    {
                        index = (int)nameHashTable[name];
                        result.AddError(
                            GPIOutGridView.GetExclusionPageWithColumn(GPIOutNameColumn.Index),
                            GPIOutNameColumn.Index, j, 
                            GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutNameColumn.Index),
                            indText + " for row index " + j.ToString() + " and " + index.ToString()
                            );

                        result.AddError(
                            GPIOutGridView.GetExclusionPageWithColumn(GPIOutNameColumn.Index),
                            GPIOutNameColumn.Index, index,
                            GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutNameColumn.Index),
                            indText + " for row index " + j.ToString() + " and " + index.ToString()
                            );
                    }
                    else
                    {
                        // The cross-device search runs only for the first occurrence of a name in
                        // this list. A name already flagged as a local duplicate is not checked
                        // against other devices.
                        bool found = false;

                        // Finds the device that owns this list by comparing list references (==),
                        // not contents. If no owner is found, tempDev stays null and the
                        // cross-device check is skipped.
                        ParallelInterfaceDevice tempDev = null;
                        if (table is BindingList<CPanelLED>)
                        {
                            foreach (CPanel p in Tables.controlPanelList)
                            {
                                if (p.PanelLEDs == table)
                                {
                                    tempDev = p.ControlPanel;
                                    break;
                                }
                            }
                        }
                        else if (table is BindingList<GPIOutput>)
                        {
                            foreach (GPIOutputUnit g in Tables.gpiOutList)
                            {
                                if (g.GPIOutput == table)
                                {
                                    tempDev = g.InterfaceUnit;
                                    break;
                                }
                            }
                        }
                        // Names only clash with outputs on ports that belong to the same TSI
                        // system. A device with no port is skipped, because it cannot be placed on
                        // any system.
                        if (tempDev != null && tempDev.Port != null)
                        {
                            // Searches every other GPI output unit. The list being validated is
                            // excluded by reference, and units with no port are skipped. The name
                            // is looked up in each unit's pkGPIOutputHash. Only the first matching
                            // unit is reported, and only on the current row.
                            for (int k = 0; k < Tables.gpiOutList.Count; k++)
                            {
                                if ((Tables.gpiOutList[k].GPIOutput != table) &&
                                    (Tables.gpiOutList[k].InterfaceUnit.Port != null) &&
                                     Tables.gpiOutList[k].pkGPIOutputHash.ContainsKey(name)  && 
                                     Tables.gpiOutList[k].InterfaceUnit.Port.TSISystem ==
                                     tempDev.Port.TSISystem)
                                {
                                    result.AddError(
                                        GPIOutGridView.GetExclusionPageWithColumn(GPIOutNameColumn.Index),
                                        GPIOutNameColumn.Index, j,
                                        GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutNameColumn.Index),
                                        indText + " for row index " + j.ToString() + " found in GPI output unit " + Tables.gpiOutList[k].Name
                                        );
                                    found = true;
                                    break;
                                }
                            }
                            // Control panel LED lists are searched only when no GPI output unit
                            // already clashed, so each row gets at most one cross-device error.
                            if (!found)
                            {
                                for (int k = 0; k < Tables.controlPanelList.Count; k++)
                                {
                                    // This mirrors the GPI unit search, but uses each panel's LED
                                    // list, its ControlPanel port and its pkCPanelLEDHash. The
                                    // loop stops at the first match.
                                    if ((Tables.controlPanelList[k].PanelLEDs != table) &&
                                        (Tables.controlPanelList[k].ControlPanel.Port != null) &&
                                         Tables.controlPanelList[k].pkCPanelLEDHash.ContainsKey(name) &&
                                         Tables.controlPanelList[k].ControlPanel.Port.TSISystem ==
                                         tempDev.Port.TSISystem)
                                    {
                                        result.AddError(
                                            GPIOutGridView.GetExclusionPageWithColumn(GPIOutNameColumn.Index),
                                            GPIOutNameColumn.Index, j,
                                            GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutNameColumn.Index),
                                            indText + " for row index " + j.ToString() + " found in RCP device " + 
                                            Tables.controlPanelList[k].Name
                                            );
                                        break;
                                    }
                                }
                            }
                        }
                        // The name is stored after the cross-device search, whether or not a clash
                        // was found. Later same-named rows in this list are then reported as local
                        // duplicates.
                        nameHashTable[name] = j;
                    }
                }

                //Address is present
                string address = ((StatusIndicatorOutputs)table[j]).Address;
                // Address duplicates are tracked separately from name duplicates, so one row can
                // get both kinds of error. Addresses are matched only within this list, not across
                // devices.
                if (!String.IsNullOrEmpty(address))
                {
                    if (addressHashTable.ContainsKey(address))
                    {
                        // As with names, the current row and the first row with this address each
                        // get an error with the same message.
                        index = (int)addressHashTable[address];
                        result.AddError(
                            GPIOutGridView.GetExclusionPageWithColumn(GPIOutAddressColumn.Index),
                            GPIOutAddressColumn.Index, j,
                            GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutAddressColumn.Index),
                            "Duplicate address for row index " + j.ToString() + " and " + index.ToString()
                            );

                        result.AddError(
                            GPIOutGridView.GetExclusionPageWithColumn(GPIOutAddressColumn.Index),
                            GPIOutAddressColumn.Index, index,
                            GPIOutGridView._mappedColumn.DisplayedColumnIndex(GPIOutAddressColumn.Index),
                            "Duplicate address for row index " + j.ToString() + " and " + index.ToString()
                            );
                    }
                    else
                    {
                        addressHashTable[address] = j;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks one display unit row: name, the length of the combined TSI name, serial ID or IP
        /// address, section count, port, and the description and tally area parameters. The checks
        /// are independent, so one row can collect several errors.
        /// </summary>
        private ValidationResult SessionValidate_UMDDeviceTable(System.Collections.IList table, int row)
        {
            ValidationResult result = new ValidationResult();
            // The row is cast to UMDDevice. A list holding another type throws
            // InvalidCastException here.
            UMDDevice umdDevice = (UMDDevice)table[row];

            //Display Device Name cannot be empty and end with a white space
            if (String.IsNullOrEmpty(umdDevice.Name))
            {
                // A null or empty name stops the else-if chain. The trailing-space and TSI length
                // checks below then do not run for this row.
                result.AddError(
                    UMDGridView.GetExclusionPageWithColumn(UMDDeviceNameColumn.Index), 
                    UMDDeviceNameColumn.Index, row,
                    UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDeviceNameColumn.Index),
                    "No name assigned to display unit");
            }
            else if (umdDevice.Name.EndsWith(" "))
            {
                result.AddError(
                    UMDGridView.GetExclusionPageWithColumn(UMDDeviceNameColumn.Index),
                    UMDDeviceNameColumn.Index, row,
                    UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDeviceNameColumn.Index),
                    "Name cannot end with a space");
            } 
            else if (!String.IsNullOrEmpty(umdDevice.StatusDeviceNameOnTSI) && umdDevice.StatusDeviceNameOnTSI.Length > 26)
            {
                // This branch runs only when the name is set, has no trailing space, and
                // StatusDeviceNameOnTSI is longer than 26 characters. The overflow reported is
                // always the full length minus 26. For example, 30 characters gives "by 4".
                int preFixLen = umdDevice.InfoStatusDeviceNameOnTSI.preFixLength;

                // The space left after the prefix selects the message. A prefix of 26 gives 0,
                // which blames the port/group name. A prefix of 10 gives 16, which names the
                // components. A prefix of 30 gives -4, which falls to the check below.
                int remainingChars = 26 - preFixLen;
                if (remainingChars == 0)
                {
                    result.AddError(
                        UMDGridView.GetExclusionPageWithColumn(UMDDeviceNameColumn.Index),
                        UMDDeviceNameColumn.Index, row,
                        UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDeviceNameColumn.Index),
                        "UMD Port/VIP Group Name exceeds length limit by " + (umdDevice.StatusDeviceNameOnTSI.Length - 26) + " character(s)");
                }
                else if (remainingChars > 0)
                {
                    result.AddError(
                        UMDGridView.GetExclusionPageWithColumn(UMDDeviceNameColumn.Index),
                        UMDDeviceNameColumn.Index, row,
                        UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDeviceNameColumn.Index),
                        umdDevice.InfoStatusDeviceNameOnTSI.components.ToString() + 
                        "exceeds length limit by " + (umdDevice.StatusDeviceNameOnTSI.Length - 26) + " character(s)");
                }

                // A negative prefix length makes remainingChars larger than 26. In that case the
                // message above and this one are both added.
                if (remainingChars < 0 || preFixLen < 0)
                {
                    result.AddError(
                        UMDGridView.GetExclusionPageWithColumn(UMDDeviceNameColumn.Index),
                        UMDDeviceNameColumn.Index, row,
                        UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDeviceNameColumn.Index),
                        "DevicPortName/GroupName exceeds length limit by " + (umdDevice.StatusDeviceNameOnTSI.Length - 26) + " character(s)");
                }
            }

            //Serial ID/IP Address cannot be empty 
            if (String.IsNullOrEmpty(umdDevice.SerialID))
            {
                // A missing serial ID is reported here. The IP-format check below still runs on
                // the same value.
                result.AddError(
                    UMDGridView.GetExclusionPageWithColumn(UMDSerialIDColumn.Index),
                    UMDSerialIDColumn.Index, row,
                    UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSerialIDColumn.Index),
                    "ID/Serial# for display unit has not been assigned");
            }

            //Serial ID/IP Address must be a valid IP address for IP settings devices
            if (umdDevice.IsSerialID_IPAdrs &&
                !new IPAddress(umdDevice.SerialID).IsValidAddress())
            {
                // This check applies only to devices whose serial ID is flagged as an IP address.
                // Format validity is decided by the IPAddress type's IsValidAddress.
                result.AddError(
                    UMDGridView.GetExclusionPageWithColumn(UMDSerialIDColumn.Index),
                    UMDSerialIDColumn.Index, row,
                    UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSerialIDColumn.Index),
                    "ID/Serial# for display unit must be a valid IP address");
            }

            //The number of sections cannot exceed the max number of sections
            if (umdDevice.Port != null)
            {
                // The section limit comes from the status device info reported by the port. If
                // there is no port or no info, the section count is not checked.
                StatusDeviceTemplate.StatusDeviceInfo info = umdDevice.Port.GetStatusDeviceInfo();
                if (info != null)
                {
                    // Only values strictly greater than MaxSections fail. For example, with
                    // MaxSections 2, a section of 2 passes and 3 fails.
                    if (umdDevice.Section > info.MaxSections)
                    {
                        result.AddError(
                            UMDGridView.GetExclusionPageWithColumn(UMDSectionColumn.Index),
                            UMDSectionColumn.Index, row,
                            UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSectionColumn.Index),
                            "Display device cannot exceed " + info.MaxSections + " section(s)");
                    }
                }
            }

            //UMD Port must not be empty
            if (String.IsNullOrEmpty(umdDevice.PortName))
            {
                result.AddError(
                    UMDGridView.GetExclusionPageWithColumn(UMDDevicePortColumn.Index), 
                    UMDDevicePortColumn.Index, row,
                    UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDevicePortColumn.Index),
                    "No UMD port has been selected");
            }

            //Description parameters must be complete for non empty description string
            if (!String.IsNullOrEmpty(umdDevice.ControlStyleName))
            { 
                // The description parameters are checked only when a control style is chosen. The
                // error goes on the control style column.
                String description = umdDevice.GetExpressionLevelParameters().GetDescription(); 

                if (!umdDevice.GetExpressionLevelParameters().IsComplete())
                {
                    result.AddError(
                        UMDGridView.GetExclusionPageWithColumn(UMDControlStyleColumn.Index), 
                        UMDControlStyleColumn.Index, row,
                        UMDGridView._mappedColumn.DisplayedColumnIndex(UMDControlStyleColumn.Index),
                        "Description parameters incomplete: referenced dragged-objects do not exist or tally area not selected");
                }
            }

            // The tally area check runs whether or not a control style is set. It fails only when
            // the parameters contain a tally area command and that parameter is incomplete.
            if (umdDevice.GetExpressionLevelParameters().HasTallyAreaCommand() &&
                !umdDevice.GetExpressionLevelParameters().IsTallyAreaParameterComplete())
            {
                result.AddError(
                    UMDGridView.GetExclusionPageWithColumn(UMDTallyAreaColumn.Index),
                    UMDTallyAreaColumn.Index, row,
                    UMDGridView._mappedColumn.DisplayedColumnIndex(UMDTallyAreaColumn.Index),
                    "Tally area has not been selected");
            }
            return result;
        }

        /// <summary>
        /// Flags display units that share a UniqueID. Rows with an empty UniqueID are ignored. Each
        /// duplicate pair is marked on three columns (serial ID, section and port) for both rows,
        /// so every pair adds six errors.
        /// </summary>
        private ValidationResult SessionValidate_UMDDeviceTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult result = new ValidationResult();
            System.Collections.Hashtable uniquePkHash = new System.Collections.Hashtable();

            string indText = "Duplicate display unit with similar port/serial #/section was found";
            for (int j = 0; j < table.Count; j++)
            {
                // UniqueID is compared as a plain string key. The first row to use it is kept as
                // the reference for every later match.
                string pk = ((UMDDevice)table[j]).UniqueID;

                if (!String.IsNullOrEmpty(pk))
                {
                    UMDDevice umdDevice = (UMDDevice)table[j];
                    // For example, if rows 1 and 4 share an ID, j=4 adds three errors on row 4 and
                    // three on row 1, all with the message "for row index 4 and 1".
                    if (uniquePkHash.ContainsKey(pk))
                    {
                        int index = (int)uniquePkHash[pk];
                        result.AddError(
                            UMDGridView.GetExclusionPageWithColumn(UMDSerialIDColumn.Index), 
                            UMDSerialIDColumn.Index, j,
                            UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSerialIDColumn.Index),
                            indText + " for row index " + j.ToString() + " and " + index.ToString()
                            );

                        result.AddError(
                            UMDGridView.GetExclusionPageWithColumn(UMDSectionColumn.Index), 
                            UMDSectionColumn.Index, j,
                            UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSectionColumn.Index),
                            indText + " for row index " + j.ToString() + " and " + index.ToString()
                            );

                        result.AddError(
                            UMDGridView.GetExclusionPageWithColumn(UMDDevicePortColumn.Index), 
                            UMDDevicePortColumn.Index, j,
                            UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDevicePortColumn.Index),
                            indText + " for row index " + j.ToString() + " and " + index.ToString()
                            );

                        result.AddError(
                            UMDGridView.GetExclusionPageWithColumn(UMDSerialIDColumn.Index), 
                            UMDSerialIDColumn.Index, index,
                            UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSerialIDColumn.Index),
                            indText + " for row index " + j.ToString() + " and " + index.ToString()
                            );

                        result.AddError(
                            UMDGridView.GetExclusionPageWithColumn(UMDSectionColumn.Index), 
                            UMDSectionColumn.Index, index,
                            UMDGridView._mappedColumn.DisplayedColumnIndex(UMDSectionColumn.Index),
                            indText + " for row index " + j.ToString() + " and " + index.ToString()
                            );

                        result.AddError(
                            UMDGridView.GetExclusionPageWithColumn(UMDDevicePortColumn.Index), 
                            UMDDevicePortColumn.Index, index,
                            UMDGridView._mappedColumn.DisplayedColumnIndex(UMDDevicePortColumn.Index),
                            indText + " for row index " + j.ToString() + " and " + index.ToString()
                            );
                    }
                    else
                    {
                        // Only first occurrences are stored, so a third matching row is paired
                        // with the first row, not the second.
                        uniquePkHash[pk] = j;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks one parallel interface row. It treats RCPDevice entries as control panels and all
        /// others as parallel interface devices. Which fields are required depends on DeviceType.
        /// </summary>
        private ValidationResult SessionValidate_ParallelInterfaceTable(System.Collections.IList table, int row)
        {
            ValidationResult result = new ValidationResult();
            ParallelInterfaceDevice pDevice = (ParallelInterfaceDevice)table[row];

            string devText = "";
            // devText only changes the wording of the "No name" and "No port" messages. The same
            // grid columns are used for both kinds of device.
            if (pDevice is RCPDevice)
            {
                devText = "control panel";
            }
            else
            {
                devText = "parallel interface device";
            }
            //Display Device Name cannot be empty and end with a white space
            if (String.IsNullOrEmpty(pDevice.Name))
            {
                // As in the other row checks, an empty name skips the trailing-space test, and an
                // empty or null name is never tested for a space.
                result.AddError(
                    ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDeviceNameColumn.Index), 
                    ParallelDeviceNameColumn.Index, row,
                    ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDeviceNameColumn.Index),
                    "No name assigned to " + devText);
            }
            else if (pDevice.Name.EndsWith(" "))
            {
                result.AddError(
                    ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDeviceNameColumn.Index),
                    ParallelDeviceNameColumn.Index, row,
                    ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDeviceNameColumn.Index),
                    "Name cannot end with a space");
            }

            //Parallel Port cannot be empty
            if (String.IsNullOrEmpty(pDevice.PortName))
            {
                // Every device type needs a port name.
                result.AddError(
                    ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDevicePortColumn.Index), 
                    ParallelDevicePortColumn.Index, row,
                    ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDevicePortColumn.Index),
                    "No port assigned to " + devText);
            }

            //Serial# and size cannot be empty for RCP and 4211 devices
            if (pDevice.DeviceType == ParallelInterfaceDeviceType.PARALLEL_4211 ||
                pDevice.DeviceType == ParallelInterfaceDeviceType.RCP)
            {
                //Size cannot be empty
                if (String.IsNullOrEmpty(pDevice.Size))
                {
                    // An empty Size gets one error. Only a non-empty Size is passed to
                    // Utils.IsNumeric, so a row never gets both errors.
                    result.AddError(
                        ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDeviceSizeColumn.Index), 
                        ParallelDeviceSizeColumn.Index, row,
                        ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDeviceSizeColumn.Index),
                        "No size assigned to " + devText);
                }
                else if (!Utils.IsNumeric(pDevice.Size))
                {
                    result.AddError(
                        ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDeviceSizeColumn.Index), 
                        ParallelDeviceSizeColumn.Index, row,
                        ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDeviceSizeColumn.Index),
                        "Numeric value expected");
                }

                //Serial Number cannot be empty for RCP devices
                if (pDevice.DeviceType == ParallelInterfaceDeviceType.RCP &&
                    String.IsNullOrEmpty(pDevice.Serial))
                {
                    // For the RCP type, a missing serial number is reported in addition to any
                    // size error.
                    result.AddError(
                        ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDeviceRCPSerialColumn.Index), 
                        ParallelDeviceRCPSerialColumn.Index, row,
                        ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDeviceRCPSerialColumn.Index),
                        "Serial # for control panel has not been specified");
                }
            }
            //IP address and type cannot be empty for 4212 devices
            else if (pDevice.DeviceType == ParallelInterfaceDeviceType.PARALLEL_4212 ||
                     pDevice.DeviceType == ParallelInterfaceDeviceType.VIRTUAL_GPI)
            {
                //IP address cannot be empty 
                if (String.IsNullOrEmpty(pDevice.ParallelIPAddress))
                {
                    // A non-empty address is parsed with the project's IPAddress type. Only a
                    // non-empty address can get the "invalid" error.
                    result.AddError(
                        ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDeviceIPAddressColumn.Index), 
                        ParallelDeviceIPAddressColumn.Index, row,
                        ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDeviceIPAddressColumn.Index),
                        "No IP address has been specified");
                }
                else
                {
                    IPAddress ip = new IPAddress(pDevice.ParallelIPAddress);

                    if (!ip.IsValidAddress())
                    {
                        result.AddError(
                            ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDeviceIPAddressColumn.Index), 
                            ParallelDeviceIPAddressColumn.Index, row,
                            ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDeviceIPAddressColumn.Index),
                            "IP address is invalid");

                    }
                }

                //4212 devices: makre sure IP TXI type is specified
                if (pDevice.DeviceType == ParallelInterfaceDeviceType.PARALLEL_4212 &&
                    String.IsNullOrEmpty(pDevice.ParallelTXIType))
                {
                    // The VIRTUAL_GPI type shares the IP address rule but does not need a TXI
                    // type.
                    result.AddError(
                        ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDeviceTXITypeColumn.Index), 
                        ParallelDeviceTXITypeColumn.Index, row,
                        ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDeviceTXITypeColumn.Index),
                        "Type of TXI-Series device not specified");
                }
            }
            return result;
        }

        /// <summary>
        /// Flags parallel device names that repeat within one list. Both rows of each pair are
        /// marked on the name column. The message wording depends on whether the list is a
        /// BindingList of RCPDevice.
        /// </summary>
        private ValidationResult SessionValidate_ParallelInterfaceTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult result = new ValidationResult();
            System.Collections.Hashtable uniqueNameHash = new System.Collections.Hashtable();

            string indText;
            // The type test matches only BindingList<RCPDevice>. Any other list, including one
            // holding RCP devices under a different list type, gets the parallel interface
            // wording.
            if (table is BindingList<RCPDevice>)
            {
                indText = "Duplicate control panel name";
            }
            else
            {
                indText = "Duplicate parallel interface device name";
            }

            //Device name must not have duplicates
            for (int j = 0; j < table.Count; j++)
            {
                string name = ((ParallelInterfaceDevice)table[j]).Name;
                if (!String.IsNullOrEmpty(name))
                {
                    if (uniqueNameHash.ContainsKey(name))
                    {

                        // The earlier row comes from the hashtable, so every later duplicate is
                        // paired with the first row that used the name.
                        int index = (int)uniqueNameHash[name];
                        result.AddError(
                            ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDeviceNameColumn.Index), 
                            ParallelDeviceNameColumn.Index, j,
                            ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDeviceNameColumn.Index),
                            indText + " for row index " + j.ToString() + " and " + index.ToString()
                            );

                        result.AddError(
                            ParallelDeviceGridView.GetExclusionPageWithColumn(ParallelDeviceNameColumn.Index), 
                            ParallelDeviceNameColumn.Index, index,
                            ParallelDeviceGridView._mappedColumn.DisplayedColumnIndex(ParallelDeviceNameColumn.Index),
                            indText + " for row index " + j.ToString() + " and " + index.ToString()
                            );
                    }
                    else
                    {
                        uniqueNameHash[name] = j;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks one resource input/output row. It checks the name, then the short and long names.
        /// Each of those is either parsed as a drag-and-dropped reference or length-checked,
        /// depending on the redirect style.
        /// </summary>
        private ValidationResult SessionValidate_ResourceIOTable(System.Collections.IList table, int row)
        {
            ValidationResult result = new ValidationResult();
            ResourceItemIO io = (ResourceItemIO)table[row];

            //Cannot be empty and end with a white space
            if (String.IsNullOrEmpty(io.Name))
            {
                // The checks are exclusive: empty, then trailing space, then longer than 40
                // characters. A 41-character name that ends in a space is reported only for the
                // space.
                result.AddError(
                    resIOGridView.GetExclusionPageWithColumn(ResourceIONameColumn.Index), 
                    ResourceIONameColumn.Index, row,
                    resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIONameColumn.Index),
                    "No name has been associated with this input/output");
            }
            else if (io.Name.EndsWith(" "))
            {
                result.AddError(
                    resIOGridView.GetExclusionPageWithColumn(ResourceIONameColumn.Index), 
                    ResourceIONameColumn.Index, row,
                    resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIONameColumn.Index),
                    "Name cannot end with a space");
            }
            else if (io.Name.Length > 40)
            {
                result.AddError(
                    resIOGridView.GetExclusionPageWithColumn(ResourceIONameColumn.Index), 
                    ResourceIONameColumn.Index, row,
                    resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIONameColumn.Index),
                    String.Format("Input name cannot exceed {0} characters", 40));
            }

            // A null IOSpec means that name is treated as free text and only its length is
            // checked. A non-null IOSpec means the name must be a valid device reference.
            IOSpec shortIOSpec = null, longIOSpec = null;

            // SHORT_NAME parses only the short name, LONG_NAME only the long name, and BOTH parses
            // both. Any other style leaves both specs null.
            if (ResourceItem.GetRedirectStyle(io.RedirectStyle) == RedirectItemStyle.SHORT_NAME)
            {
                shortIOSpec = new IOSpec(io.ShortName);
            }
            else if (ResourceItem.GetRedirectStyle(io.RedirectStyle) == RedirectItemStyle.LONG_NAME)
            {
                longIOSpec = new IOSpec(io.LongName);
            }
            else if (ResourceItem.GetRedirectStyle(io.RedirectStyle) == RedirectItemStyle.BOTH)
            {
                shortIOSpec = new IOSpec(io.ShortName);
                longIOSpec = new IOSpec(io.LongName);
            }

            if (shortIOSpec != null)
            {
                // A reference that fails the format check is not looked up. Only a well-formed
                // reference is checked against the switcher/router table via
                // GetSwitcherRouterEntry.
                if (!shortIOSpec.IsValidFormat())
                {
                    result.AddError(
                        resIOGridView.GetExclusionPageWithColumn(ResourceIOShortNameColumn.Index), 
                        ResourceIOShortNameColumn.Index, row,
                        resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIOShortNameColumn.Index),
                        "Invalid drag-and-dropped input.  Required format: {Device Name}::{Input}");
                }
                else if (Tables.GetSwitcherRouterEntry(shortIOSpec.ResourceDevice) == null)
                {
                    result.AddError(
                        resIOGridView.GetExclusionPageWithColumn(ResourceIOShortNameColumn.Index), 
                        ResourceIOShortNameColumn.Index, row,
                        resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIOShortNameColumn.Index),
                        "Invalid drag-and-dropped input.  Resource device " + shortIOSpec.ResourceDevice + " has not been defined");
                }
            }
            else if (io.ShortName != null && io.ShortName.Length > 80)
            {
                result.AddError(
                    resIOGridView.GetExclusionPageWithColumn(ResourceIOShortNameColumn.Index), 
                    ResourceIOShortNameColumn.Index, row,
                    resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIOShortNameColumn.Index),
                    String.Format("Short name cannot exceed {0} characters", 80));
            }

            // The long name follows the same rules as the short name, with errors placed on the
            // long name column.
            if (longIOSpec != null)
            {
                if (!longIOSpec.IsValidFormat())
                {
                    result.AddError(
                        resIOGridView.GetExclusionPageWithColumn(ResourceIOLongNameColumn.Index), 
                        ResourceIOLongNameColumn.Index, row,
                        resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIOLongNameColumn.Index),
                        "Invalid drag-and-dropped input.  Required format: {Device Name}::{Input}");
                }
                else if (Tables.GetSwitcherRouterEntry(longIOSpec.ResourceDevice) == null)
                {
                    result.AddError(
                        resIOGridView.GetExclusionPageWithColumn(ResourceIOLongNameColumn.Index), 
                        ResourceIOLongNameColumn.Index, row,
                        resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIOLongNameColumn.Index),
                        "Invalid drag-and-dropped input.  Resource device " + longIOSpec.ResourceDevice + " has not been defined");
                }
            }
            else if (io.LongName != null && io.LongName.Length > 80)
            {
                result.AddError(
                    resIOGridView.GetExclusionPageWithColumn(ResourceIOLongNameColumn.Index), 
                    ResourceIOLongNameColumn.Index, row,
                    resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIOLongNameColumn.Index),
                    String.Format("Long name cannot exceed {0} characters", 80));
            }

            return result;
        }

        /// <summary>
        /// Flags resource IO names that repeat within the list of one switcher/router. For devices
        /// whose IO format is NUMERIC, names are also compared after Utils.RemoveLeadingZeros.
        /// </summary>
        private ValidationResult SessionValidate_ResourceIOTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult result = new ValidationResult();
            System.Collections.Hashtable uniqueNameHash = new System.Collections.Hashtable();

            bool numericBasedIOCheck = false;
            // The list must be a BindingList<ResourceItemIO>, or the cast throws
            // InvalidCastException. If no switcher/router owns the list, the loop is skipped and
            // the result has no errors.
            TopologyObject device = Tables.GetSwitcherRouterEntry((BindingList<ResourceItemIO>)table);

            if (device != null)
            {
                if (device.GetResourceDeviceInfo().IOType == ResourceDeviceTemplate.IOFormatType.NUMERIC)
                {
                    numericBasedIOCheck = true;
                }

                //Device name must not have duplicates
                for (int j = 0; j < table.Count; j++)
                {
                    string name = ((ResourceItemIO)table[j]).Name;
                    if (!String.IsNullOrEmpty(name))
                    {
                        // The raw name is checked first. For a numeric device, the hashtable holds
                        // trimmed names, so a raw name matches only if it equals some earlier
                        // name's trimmed form.
                        if (uniqueNameHash.ContainsKey(name))
                        {
                            int index = (int)uniqueNameHash[name];
                            result.AddError(
                                resIOGridView.GetExclusionPageWithColumn(ResourceIONameColumn.Index),
                                ResourceIONameColumn.Index, j,
                                resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIONameColumn.Index),
                                "Duplicate resource IO name was found for row index " + j + " and " + index
                                );

                            result.AddError(
                                resIOGridView.GetExclusionPageWithColumn(ResourceIONameColumn.Index),
                                ResourceIONameColumn.Index, index,
                                resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIONameColumn.Index),
                                "Duplicate resource IO name was found for row index " + j + " and " + index
                                );
                        }
                        else if (numericBasedIOCheck)
                        {
                            // For a numeric device, a name with no raw match is trimmed and
                            // checked again, and the trimmed form is stored. For example, if
                            // RemoveLeadingZeros maps "007" to "7", rows "007" then "7" both
                            // resolve to key "7", and the pair is reported.
                            string trimmedName = Utils.RemoveLeadingZeros(name);
                            if (uniqueNameHash.ContainsKey(trimmedName))
                            {
                                int index = (int)uniqueNameHash[trimmedName];
                                result.AddError(
                                    resIOGridView.GetExclusionPageWithColumn(ResourceIONameColumn.Index),
                                    ResourceIONameColumn.Index, j,
                                    resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIONameColumn.Index),
                                    "Duplicate resource IO name was found for row index " + j + " and " + index
                                    );

                                result.AddError(
                                    resIOGridView.GetExclusionPageWithColumn(ResourceIONameColumn.Index),
                                    ResourceIONameColumn.Index, index,
                                    resIOGridView._mappedColumn.DisplayedColumnIndex(ResourceIONameColumn.Index),
                                    "Duplicate resource IO name was found for row index " + j + " and " + index
                                    );
                            }
                            else
                            {
                                // Numeric devices store only trimmed keys. Non-numeric devices
                                // store raw names in the branch below.
                                uniqueNameHash[trimmedName] = j;
                            }
                        }
                        else
                        {
                            uniqueNameHash[name] = j;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Flags tally area names that repeat in the tally area list. Both rows of each pair are
        /// marked on the name column, and empty names are skipped.
        /// </summary>
        private ValidationResult SessionValidate_TallyAreasListTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult result = new ValidationResult();
            System.Collections.Hashtable uniqueNameHash = new System.Collections.Hashtable();

            //Device name must not have duplicates
            for (int j = 0; j < table.Count; j++)
            {
                string name = ((TallyArea)table[j]).Name;
                if (!String.IsNullOrEmpty(name))
                {
                    if (uniqueNameHash.ContainsKey(name))
                    {
                        // Every later duplicate is paired with the first row that used the name.
                        int index = (int)uniqueNameHash[name];
                        result.AddError(
                            tallyAreasListGridView.GetExclusionPageWithColumn(taNameColumn.Index), 
                            taNameColumn.Index, j,
                            tallyAreasListGridView._mappedColumn.DisplayedColumnIndex(taNameColumn.Index),
                            "Duplicate tally area name for row index " + j.ToString() + " and " + index.ToString()
                            );

                        result.AddError(
                            tallyAreasListGridView.GetExclusionPageWithColumn(taNameColumn.Index), 
                            taNameColumn.Index, index,
                            tallyAreasListGridView._mappedColumn.DisplayedColumnIndex(taNameColumn.Index),
                            "Duplicate tally area name for row index " + j.ToString() + " and " + index.ToString()
                            );
                    }
                    else
                    {
                        uniqueNameHash[name] = j;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks one tally type row: the name must be present and must not end in a space. The
        /// row's position must also fall within the eight-entry limit.
        /// </summary>
        private ValidationResult SessionValidate_TallyAreaEntryTable(System.Collections.IList table, int row)
        {
            ValidationResult result = new ValidationResult();
            TallyAreaEntry tallyAreaEntry = (TallyAreaEntry)table[row];

            //Tally Type name cannot be empty
            if (String.IsNullOrEmpty(tallyAreaEntry.TallyTypeName))
            {
                // An empty name skips the trailing-space test.
                result.AddError(
                    tallyAreaGridView.GetExclusionPageWithColumn(TallyTypeColumn.Index), 
                    TallyTypeColumn.Index, row,
                    tallyAreaGridView._mappedColumn.DisplayedColumnIndex(TallyTypeColumn.Index),
                    "No tally type name was assigned");
            }
            else if (tallyAreaEntry.TallyTypeName.EndsWith(" "))
            {
                result.AddError(
                    tallyAreaGridView.GetExclusionPageWithColumn(TallyTypeColumn.Index),
                    TallyTypeColumn.Index, row,
                    tallyAreaGridView._mappedColumn.DisplayedColumnIndex(TallyTypeColumn.Index),
                    "Name cannot end with a space");
            }

            // Each row at index 8 or above is flagged once the list holds more than eight entries.
            // For example, with 10 entries, rows 8 and 9 each get an error and rows 0 to 7 pass.
            if (table.Count > 8 &&
                row >= 8)
            {
                result.AddError(
                    tallyAreaGridView.GetExclusionPageWithColumn(TallyTypeColumn.Index), 
                    TallyTypeColumn.Index, row,
                    tallyAreaGridView._mappedColumn.DisplayedColumnIndex(TallyTypeColumn.Index),
                    "Cannot exceed maximum " + 8 + " tally types");
            }

            return result;
        }

        /// <summary>
        /// Flags tally type names that repeat within one tally area's list. Empty names are
        /// skipped, and both rows of each pair are marked.
        /// </summary>
        private ValidationResult SessionValidate_TallyAreaEntryTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult result = new ValidationResult();
            System.Collections.Hashtable uniqueNameHash = new System.Collections.Hashtable();

            //Device name must not have duplicates
            for (int j = 0; j < table.Count; j++)
            {
                string name = ((TallyAreaEntry)table[j]).TallyTypeName;
                if (!String.IsNullOrEmpty(name))
                {
                    if (uniqueNameHash.ContainsKey(name))
                    {
                        // The row index recorded for the name's first occurrence is reported
                        // together with the current row.
                        int index = (int)uniqueNameHash[name];
                        result.AddError(
                            tallyAreaGridView.GetExclusionPageWithColumn(TallyTypeColumn.Index), 
                            TallyTypeColumn.Index, j,
                            tallyAreaGridView._mappedColumn.DisplayedColumnIndex(TallyTypeColumn.Index),
                            "Duplicate tally type name was found for row index " + j + " and " + index
                            );

                        result.AddError(
                            tallyAreaGridView.GetExclusionPageWithColumn(TallyTypeColumn.Index), 
                            TallyTypeColumn.Index, index,
                            tallyAreaGridView._mappedColumn.DisplayedColumnIndex(TallyTypeColumn.Index),
                            "Duplicate tally type name was found for row index " + j + " and " + index
                            );
                    }
                    else
                    {
                        uniqueNameHash[name] = j;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks one control expression row: its style name must be set and must not end in a
        /// space. No other field is checked here.
        /// </summary>
        private ValidationResult SessionValidate_StatusDeviceControlExpressionsTable(System.Collections.IList table, int row)
        {
            ValidationResult result = new ValidationResult();
            StatusDeviceControlExpression control = (StatusDeviceControlExpression)table[row];

            //Style name that identifies the expression cannot be empty
            if (String.IsNullOrEmpty(control.Name))
            {
                // An empty name is reported alone; the trailing-space test runs only on non-empty
                // names.
                result.AddError(
                    deviceExpGridView.GetExclusionPageWithColumn(deviceExpNameColumn.Index), 
                    deviceExpNameColumn.Index, row,
                    deviceExpGridView._mappedColumn.DisplayedColumnIndex(deviceExpNameColumn.Index),
                    "No style name associated with the expression");
            }
            else if (control.Name.EndsWith(" "))
            {
                result.AddError(
                    deviceExpGridView.GetExclusionPageWithColumn(deviceExpNameColumn.Index), 
                    deviceExpNameColumn.Index, row,
                    deviceExpGridView._mappedColumn.DisplayedColumnIndex(deviceExpNameColumn.Index),
                    "Name cannot end with a space");
            }
            return result;
        }

        /// <summary>
        /// Flags control expression names that repeat in the list, using the same first-row pairing
        /// as the other unique checks.
        /// </summary>
        private ValidationResult SessionValidate_StatusDeviceControlExpressionsTable_UniqueCheck(System.Collections.IList table)
        {
            ValidationResult result = new ValidationResult();
            System.Collections.Hashtable uniqueNameHash = new System.Collections.Hashtable();

            //Device name must not have duplicates
            for (int j = 0; j < table.Count; j++)
            {
                string name = ((StatusDeviceControlExpression)table[j]).Name;
                if (!String.IsNullOrEmpty(name))
                {
                    if (uniqueNameHash.ContainsKey(name))
                    {
                        // Both the current row and the first row with this name get the same
                        // message on the name column.
                        int index = (int)uniqueNameHash[name];
                        result.AddError(
                            deviceExpGridView.GetExclusionPageWithColumn(deviceExpNameColumn.Index),
                            deviceExpNameColumn.Index, j,
                            deviceExpGridView._mappedColumn.DisplayedColumnIndex(deviceExpNameColumn.Index),
                            "Duplicate expression name was found for row index " + j + " and " + index
                            );

                        result.AddError(
                            deviceExpGridView.GetExclusionPageWithColumn(deviceExpNameColumn.Index),
                            deviceExpNameColumn.Index, index,
                            deviceExpGridView._mappedColumn.DisplayedColumnIndex(deviceExpNameColumn.Index),
                            "Duplicate expression name was found for row index " + j + " and " + index
                            );
                    }
                    else
                    {
                        uniqueNameHash[name] = j;
                    }
                }
            }
            return result;
        }

        //--------------------------------------------------------
        // VALIDTION REGION - END
        //--------------------------------------------------------
    }
}
