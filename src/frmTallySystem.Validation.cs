/*
 * Validates the tally system form's inputs and its editable tables. The device-configuration
 * methods check one field or a pair of boxes, then tint the matching control pink or back to the
 * system window colour, moving that work onto the UI thread when needed. The SessionValidate
 * methods work on a bound IList. The single-row checks test whether a row's name is present and
 * has no trailing space. The UniqueCheck methods scan the whole list for repeated keys. Each adds
 * its findings to a ValidationResult as page, column, row and displayed-column coordinates with a
 * message. InitializePassiveValidation prepares such a result and clears one row's error text, and
 * ShowValidationErrorsOnTable later writes the collected messages into the grid cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using TallyConsoleApplication.Programmer_Tools;
using Timer = System.Timers.Timer;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        /// <summary>
        /// Shows whether the device address is valid. It can be called from any thread; the colour
        /// is set on the form's own thread.
        /// </summary>
        private void portDeviceConfigPanel_DeviceAddress_SetColoursValid(bool valid)
        {
            // Off the UI thread, BeginInvoke queues this same method with the same flag and
            // returns at once, so the colour changes later rather than before the call returns.
            // Writing BackColor directly from another thread would break the WinForms rule that
            // controls are touched only by their owning thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetColoursValidDelegate(portDeviceConfigPanel_DeviceAddress_SetColoursValid),
                    new object[] { valid });
                return;
            }

            // Pink marks an invalid field. SystemColors.Window restores the current theme's
            // default background instead of a fixed colour.
            if (!valid) portDeviceAddress.BackColor = Color.Pink;
            else portDeviceAddress.BackColor = SystemColors.Window;
        }
        /// <summary>
        /// Same marshal-then-tint pattern as the device address, applied to the primary COM box.
        /// </summary>
        private void portDeviceConfigPanel_PrimaryCOM_SetColoursValid(bool valid)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetColoursValidDelegate(portDeviceConfigPanel_PrimaryCOM_SetColoursValid),
                    new object[] { valid });
                return;
            }

            if (!valid) portPrimaryCOM.BackColor = Color.Pink;
            else portPrimaryCOM.BackColor = SystemColors.Window;
        }
        /// <summary>
        /// Same marshal-then-tint pattern, applied to the secondary COM box.
        /// </summary>
        private void portDeviceConfigPanel_SecondaryCOM_SetColoursValid(bool valid)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetColoursValidDelegate(portDeviceConfigPanel_SecondaryCOM_SetColoursValid),
                    new object[] { valid });
                return;
            }

            if (!valid) portSecondaryCOM.BackColor = Color.Pink;
            else portSecondaryCOM.BackColor = SystemColors.Window;
        }
        /// <summary>
        /// Tints the primary IP address box. The primary IP check calls it together with the
        /// primary port tint, passing the same flag.
        /// </summary>
        private void portDeviceConfigPanel_PrimaryIP_SetColoursValid(bool valid)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetColoursValidDelegate(portDeviceConfigPanel_PrimaryIP_SetColoursValid),
                    new object[] { valid });
                return;
            }

            if (!valid) portIP1.BackColor = Color.Pink;
            else portIP1.BackColor = SystemColors.Window;
        }
        /// <summary>
        /// Tints the secondary IP address box. The secondary IP check calls it together with the
        /// secondary port tint.
        /// </summary>
        private void portDeviceConfigPanel_SecondaryIP_SetColoursValid(bool valid)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetColoursValidDelegate(portDeviceConfigPanel_SecondaryIP_SetColoursValid),
                    new object[] { valid });
                return;
            }

            if (!valid) portIP2.BackColor = Color.Pink;
            else portIP2.BackColor = SystemColors.Window;
        }
        /// <summary>
        /// Tints the primary port number box. It shares its validity flag with the primary address
        /// box.
        /// </summary>
        private void portDeviceConfigPanel_PrimaryIPPort_SetColoursValid(bool valid)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetColoursValidDelegate(portDeviceConfigPanel_PrimaryIPPort_SetColoursValid),
                    new object[] { valid });
                return;
            }

            if (!valid) portPortNum1.BackColor = Color.Pink;
            else portPortNum1.BackColor = SystemColors.Window;
        }
        /// <summary>
        /// Tints the secondary port number box. It shares its validity flag with the secondary
        /// address box.
        /// </summary>
        private void portDeviceConfigPanel_SecondaryIPPort_SetColoursValid(bool valid)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetColoursValidDelegate(portDeviceConfigPanel_SecondaryIPPort_SetColoursValid),
                    new object[] { valid });
                return;
            }

            if (!valid) portPortNum2.BackColor = Color.Pink;
            else portPortNum2.BackColor = SystemColors.Window;
        }
        /// <summary>
        /// Tints the MVP address list box. Its validity depends only on whether the list has any
        /// entries.
        /// </summary>
        private void portDeviceConfigPanel_MVPList_SetColoursValid(bool valid)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetColoursValidDelegate(portDeviceConfigPanel_MVPList_SetColoursValid),
                    new object[] { valid });
                return;
            }

            if (!valid) mvpIPListBox.BackColor = Color.Pink;
            else mvpIPListBox.BackColor = SystemColors.Window;
        }
        /// <summary>
        /// Null or empty text is invalid. Any other text passes, including text made only of
        /// spaces. The flag is computed at once and returned, even though the colour change may be
        /// queued to the UI thread and applied later.
        /// </summary>
        private Boolean portDeviceConfigPanel_DeviceAddress_CellChangeLogic()
        {
            Boolean valid = !String.IsNullOrEmpty(portDeviceAddress.Text);
            portDeviceConfigPanel_DeviceAddress_SetColoursValid(valid);
            return valid;
        }
        /// <summary>
        /// Same rule as the device address: the primary COM box only has to be non-empty.
        /// </summary>
        private Boolean portDeviceConfigPanel_PrimaryCOM_CellChangeLogic()
        {
            Boolean valid = !String.IsNullOrEmpty(portPrimaryCOM.Text);
            portDeviceConfigPanel_PrimaryCOM_SetColoursValid(valid);
            return valid;
        }
        /// <summary>
        /// Same non-empty rule for the secondary COM box.
        /// </summary>
        private Boolean portDeviceConfigPanel_SecondaryCOM_CellChangeLogic()
        {
            Boolean valid = !String.IsNullOrEmpty(portSecondaryCOM.Text);
            portDeviceConfigPanel_SecondaryCOM_SetColoursValid(valid);
            return valid;
        }
        /// <summary>
        /// Builds an IPAddress from the primary address text and port text and asks it whether the
        /// pair is valid. The single result colours both boxes, so a bad port also turns the
        /// address box pink and a bad address also marks the port.
        /// </summary>
        private Boolean portDeviceConfigPanel_PrimaryIP_CellChangeLogic()
        {
            IPAddress ipPrimary = new IPAddress();
            ipPrimary.SetAddress(portIP1.Text, portPortNum1.Text);
            var valid = ipPrimary.IsValidAddress();
            portDeviceConfigPanel_PrimaryIP_SetColoursValid(valid);
            portDeviceConfigPanel_PrimaryIPPort_SetColoursValid(valid);
            return valid;
        }
        /// <summary>
        /// Mirror of the primary check for the secondary address and port boxes. The secondary
        /// boxes get the same shared flag and the same double tint.
        /// </summary>
        private Boolean portDeviceConfigPanel_SecondaryIP_CellChangeLogic()
        {
            IPAddress ipSecondary = new IPAddress();
            ipSecondary.SetAddress(portIP2.Text, portPortNum2.Text);
            var valid = ipSecondary.IsValidAddress();
            portDeviceConfigPanel_SecondaryIP_SetColoursValid(valid);
            portDeviceConfigPanel_SecondaryIPPort_SetColoursValid(valid);
            return valid;
        }
        /// <summary>
        /// The list is valid only when it holds at least one item. An empty list turns pink.
        /// </summary>
        private Boolean portDeviceConfigPanel_MVPList_CellChangeLogic()
        {
            Boolean valid = mvpIPListBox.Items.Count != 0;
            portDeviceConfigPanel_MVPList_SetColoursValid(valid);
            return valid;
        }

        #region SessionValidate Methods
        ///<summary>Called in a session document validate user implementation code. 
        ///Checks that the output control expression has a style name
        ///that does not end with a space.</summary>
        private ValidationResult SessionValidate_OutputControlExpressionsTable(IList table, int row)
        {
            // A fresh result is returned whether or not errors are found, so callers can merge or
            // display it either way.
            ValidationResult result = new ValidationResult();
            // The row index must be within the table, and the item must be a ControlExpression;
            // otherwise the indexer or the cast throws.
            ControlExpression instance = ((ControlExpression)table[row]);

            // The else-if means an empty name gets only the "no style name" error and is never
            // also tested for a trailing space. Only a trailing ' ' character is rejected; a
            // leading space or a trailing tab passes.
            if (String.IsNullOrEmpty(instance.Name))
            {
                // The error is addressed by four values: the page returned for the style column,
                // the column's model index, the row, and the column's displayed position from the
                // grid's column mapping.
                result.AddError(outCtrlGridView.GetExclusionPageWithColumn(outCtrlStyleColumn.Index), outCtrlStyleColumn.Index, row, outCtrlGridView._mappedColumn.DisplayedColumnIndex(outCtrlStyleColumn.Index), "No style name associated with the expression");
            }
            else if (instance.Name.EndsWith(" "))
            {
                result.AddError(outCtrlGridView.GetExclusionPageWithColumn(outCtrlStyleColumn.Index), outCtrlStyleColumn.Index, row, outCtrlGridView._mappedColumn.DisplayedColumnIndex(outCtrlStyleColumn.Index), "Name cannot end with a space");
            }

            return result;
        }

        ///<summary>Called in a session document validate user implementation code. 
        ///The procedure ensures the output control expression names are unique.</summary>
        private ValidationResult SessionValidate_OutputControlExpressionsTable_UniqueCheck(IList table)
        {
            // indexTracker maps each non-empty name to the first row where it appeared. Keys are
            // compared with string equality, so the comparison is case-sensitive and "Red" and
            // "red" count as different.
            ValidationResult result = new ValidationResult();
            Hashtable indexTracker = new Hashtable();

            // Example: names A, B, A. Row 0 stores A→0 and row 1 stores B→1. At row 2, A is found
            // with index 0, so errors go on rows 2 and 0. A fourth row named A would add two more
            // errors, again on row 0, because the tracker keeps only the first index.
            for (int i = 0; i < table.Count; i++)
            {
                String val = ((ControlExpression)table[i]).Name;
                // Empty or null names are skipped here; the single-row check already reports them.
                if (!String.IsNullOrEmpty(val))
                {
                    if (indexTracker.ContainsKey(val))
                    {
                        var offendingIdx = (int)indexTracker[val];
                        // For this reserved literal name, only the later row is flagged, with a
                        // message naming the first row. The continue skips the two duplicate
                        // errors below.
                        if (val == "INTERNAL_SYSTEM_STYLE_COPY")
                        {
                            result.AddError(outCtrlGridView.GetExclusionPageWithColumn(outCtrlStyleColumn.Index), outCtrlStyleColumn.Index, i, 
                                outCtrlGridView._mappedColumn.DisplayedColumnIndex(outCtrlStyleColumn.Index), "Not allowed to use the same name as internal name:INTERNAL_SYSTEM_STYLE_COPY on row index " + offendingIdx);
                            continue;
                        }
                        // Both rows of the pair are flagged with the same message, so either cell
                        // shows which other row clashes.
                        result.AddError(outCtrlGridView.GetExclusionPageWithColumn(outCtrlStyleColumn.Index), outCtrlStyleColumn.Index, i, 
                            outCtrlGridView._mappedColumn.DisplayedColumnIndex(outCtrlStyleColumn.Index), "Duplicate expression name was found for row index " + i + " and " + offendingIdx);
                        result.AddError(outCtrlGridView.GetExclusionPageWithColumn(outCtrlStyleColumn.Index), outCtrlStyleColumn.Index, offendingIdx, 
                            outCtrlGridView._mappedColumn.DisplayedColumnIndex(outCtrlStyleColumn.Index), "Duplicate expression name was found for row index " + i + " and " + offendingIdx);
                    }
                    else indexTracker[val] = i;
                }
            }
            // An empty table returns a result with no errors.
            return result;
        }

        #region Global Expressions SessionValidate

        ///<summary>Called in a session document validate user implementation code. 
        ///Checks that the global expression has a name
        ///that does not end with a space.</summary>
        private ValidationResult SessionValidate_GlobalExpressionsTable(IList table, int row)
        {
            // The row is cast to GlobalExpression. Names are checked the same way as output
            // control styles: missing is one error, and a trailing space is another.
            ValidationResult result = new ValidationResult();
            GlobalExpression instance = ((GlobalExpression)table[row]);

            // An empty name stops at this branch and is not checked for a trailing space.
            if (String.IsNullOrEmpty(instance.Name))
            {
                result.AddError(globExpGridView.GetExclusionPageWithColumn(SubroutineNameColumn.Index), SubroutineNameColumn.Index, row, globExpGridView._mappedColumn.DisplayedColumnIndex(SubroutineNameColumn.Index), "No name associated with the expression");
            }
            else if (instance.Name.EndsWith(" "))
            {
                result.AddError(globExpGridView.GetExclusionPageWithColumn(SubroutineNameColumn.Index), SubroutineNameColumn.Index, row, globExpGridView._mappedColumn.DisplayedColumnIndex(SubroutineNameColumn.Index), "Name cannot end with a space");
            }

            return result;
        }

        ///<summary>Called in a session document validate user implementation code. 
        ///The procedure ensures the global expression names are unique.</summary>
        private ValidationResult SessionValidate_GlobalExpressionsTable_UniqueCheck(IList table)
        {
            // Finds names repeated within this table, and checks each first occurrence against
            // every extended global table that does not hold the row's object.
            ValidationResult result = new ValidationResult();
            Hashtable indexTracker = new Hashtable();

            // Like the other unique checks, rows without a name are ignored.
            for (int i = 0; i < table.Count; i++)
            {
                String val = ((ControlExpression)table[i]).Name;
                if (!String.IsNullOrEmpty(val))
                {
                    if (indexTracker.ContainsKey(val))
                    {
                        // A repeat within this table flags both rows, using the same
                        // first-occurrence index as the other unique checks.
                        var offendingIdx = (int)indexTracker[val];
                        result.AddError(globExpGridView.GetExclusionPageWithColumn(SubroutineNameColumn.Index), SubroutineNameColumn.Index, i, 
                            globExpGridView._mappedColumn.DisplayedColumnIndex(SubroutineNameColumn.Index), "Duplicate expression name was found for row index " + i + " and " + offendingIdx);
                        result.AddError(globExpGridView.GetExclusionPageWithColumn(SubroutineNameColumn.Index), SubroutineNameColumn.Index, offendingIdx, 
                            globExpGridView._mappedColumn.DisplayedColumnIndex(SubroutineNameColumn.Index), "Duplicate expression name was found for row index " + i + " and " + offendingIdx);
                    }
                    else
                    {
                        //the name must also be unique across all other extended global tables
                        Boolean found = false;
                        // found ends the outer scan as soon as one other table holds the same
                        // name.
                        ExtendedGlobalTable outputTable = null;
                        // The enumerator's Value gives each ExtendedGlobalTable in turn.
                        var outputTableEnum = mainFormControl.uniqueIDPKTables.extendedGlobalTables.GetEnumerator();
                        while (outputTableEnum.MoveNext())
                        {
                            outputTable = (ExtendedGlobalTable)outputTableEnum.Value;
                            // The table whose unfiltered list contains this row's own object is
                            // skipped. That keeps the row from matching itself; clashes inside
                            // that table are caught by indexTracker instead.
                            if (outputTable.globalExpressionTableEntries.GetUnfilteredList().Contains((GlobalExpression)table[i]))
                                continue;
                            var inputTable = outputTable.globalExpressionTableEntries.GetUnfilteredList();
                            foreach (GlobalExpression s in inputTable)
                            {
                                // Names are compared with ==, so the match is exact and
                                // case-sensitive. Entries in other tables with null names never
                                // match the non-empty name here.
                                if (s.Name == ((GlobalExpression)table[i]).Name)
                                {
                                    // Only the current row is flagged, and the message names the
                                    // other table. No row of the other table is marked.
                                    result.AddError(globExpGridView.GetExclusionPageWithColumn(SubroutineNameColumn.Index), SubroutineNameColumn.Index, i, 
                                        globExpGridView._mappedColumn.DisplayedColumnIndex(SubroutineNameColumn.Index), "Duplicate expression name exists in subroutines table " + outputTable.Name);
                                    found = true;
                                    break;
                                }
                            }
                            // Stops at the first clashing table, so a name repeated in several
                            // other tables produces one error, not one per table.
                            if (found)
                                break;
                        }
                        // A name that clashed with another table is not stored. Example: rows 0
                        // and 1 both named X, and X also exists in another table. Each row then
                        // gets its own cross-table error, but they are not flagged as duplicates
                        // of each other.
                        if (!found)
                            indexTracker[val] = i;
                    }
                }
            }
            // Errors from both kinds of check come back in one result.
            return result;
        }
        #endregion

        #region Monitor Wall SessionValidate
        ///<summary>Called in a session document validate user implementation code. 
        ///Assures the mandatory name (primary key) is present 
        ///and does not end with a space.</summary>

        private ValidationResult SessionValidate_MonitorWallTable(IList table, int row)
        {
            // Same presence and trailing-space rule, applied to layout rows, with errors placed on
            // the grid's name column.
            ValidationResult result = new ValidationResult();
            LayoutTable instance = ((LayoutTable)table[row]);

            // An empty or null layout name gets only this error.
            if (String.IsNullOrEmpty(instance.Name))
            {
                result.AddError(monitorWallGridView.GetExclusionPageWithColumn(MonitorWallNameColumn.Index), MonitorWallNameColumn.Index, row, 
                    monitorWallGridView._mappedColumn.DisplayedColumnIndex(MonitorWallNameColumn.Index), "No name assigned to layout");
            }
            else if (instance.Name.EndsWith(" "))
            {
                result.AddError(monitorWallGridView.GetExclusionPageWithColumn(MonitorWallNameColumn.Index), MonitorWallNameColumn.Index, row, 
                    monitorWallGridView._mappedColumn.DisplayedColumnIndex(MonitorWallNameColumn.Index), "Name cannot end with a space");
            }

            return result;
        }

        /// <summary>
        /// First-occurrence tracking as in the other unique checks: each later repeat flags itself
        /// and the first row holding that name.
        /// </summary>
        private ValidationResult SessionValidate_MonitorWallTable_UniqueCheck(IList table)
        {
            ValidationResult result = new ValidationResult();
            Hashtable indexTracker = new Hashtable();

            for (int i = 0; i < table.Count; i++)
            {
                String val = ((LayoutTable)table[i]).Name;
                // Layouts without a name are skipped.
                if (!String.IsNullOrEmpty(val))
                {
                    if (indexTracker.ContainsKey(val))
                    {
                        var idx = (int)indexTracker[val];
                        // Both rows of each clashing pair are marked with the same message.
                        result.AddError(monitorWallGridView.GetExclusionPageWithColumn(MonitorWallNameColumn.Index), MonitorWallNameColumn.Index, i, 
                            monitorWallGridView._mappedColumn.DisplayedColumnIndex(MonitorWallNameColumn.Index), "Duplicate layout name was found for row index " + i + " and " + idx);
                        result.AddError(monitorWallGridView.GetExclusionPageWithColumn(MonitorWallNameColumn.Index), MonitorWallNameColumn.Index, idx, 
                            monitorWallGridView._mappedColumn.DisplayedColumnIndex(MonitorWallNameColumn.Index), "Duplicate layout name was found for row index " + i + " and " + idx);
                    }
                    else indexTracker[val] = i;
                }
            }
            // No duplicates means an empty result.
            return result;
        }
        #endregion

        #region RCP Monitor Wall SessionValidate
        ///<summary>Called in a session document validate user implementation code. 
        ///Assures the mandatory name (primary key) is present 
        ///and does not end with a space.</summary>

        private ValidationResult SessionValidate_RCPLayoutsTable(IList table, int row)
        {
            // The row is cast to RCPLayout; the name rules are the same as for other layouts.
            ValidationResult result = new ValidationResult();
            RCPLayout instance = ((RCPLayout)table[row]);

            // An empty name gets this error only and is not checked for a trailing space.
            if (String.IsNullOrEmpty(instance.Name))
            {
                result.AddError(monitorWallGridView.GetExclusionPageWithColumn(MonitorWallNameColumn.Index), MonitorWallNameColumn.Index, row, 
                    monitorWallGridView._mappedColumn.DisplayedColumnIndex(MonitorWallNameColumn.Index), "No name assigned to RCP layout");
            }
            else if (instance.Name.EndsWith(" "))
            {
                result.AddError(monitorWallGridView.GetExclusionPageWithColumn(MonitorWallNameColumn.Index), MonitorWallNameColumn.Index, row, 
                    monitorWallGridView._mappedColumn.DisplayedColumnIndex(MonitorWallNameColumn.Index), "Name cannot end with a space");
            }

            return result;
        }

        /// <summary>
        /// Duplicate RCP layout names are found with a map from name to first row index. Example:
        /// names L1, L2, L1 flag rows 2 and 0.
        /// </summary>
        private ValidationResult SessionValidate_RCPLayoutsTable_UniqueCheck(IList table)
        {
            ValidationResult result = new ValidationResult();
            Hashtable indexTracker = new Hashtable();

            for (int i = 0; i < table.Count; i++)
            {
                // A row that is not an RCPLayout makes this cast throw.
                String val = ((RCPLayout)table[i]).Name;
                if (!String.IsNullOrEmpty(val))
                {
                    if (indexTracker.ContainsKey(val))
                    {
                        // idx is the first row that used this name.
                        var idx = (int)indexTracker[val];
                        result.AddError(monitorWallGridView.GetExclusionPageWithColumn(MonitorWallNameColumn.Index), MonitorWallNameColumn.Index, i, 
                            monitorWallGridView._mappedColumn.DisplayedColumnIndex(MonitorWallNameColumn.Index), "Duplicate RCP layout name was found for row index " + i + " and " + idx);
                        result.AddError(monitorWallGridView.GetExclusionPageWithColumn(MonitorWallNameColumn.Index), MonitorWallNameColumn.Index, idx, 
                            monitorWallGridView._mappedColumn.DisplayedColumnIndex(MonitorWallNameColumn.Index), "Duplicate RCP layout name was found for row index " + i + " and " + idx);
                    }
                    else indexTracker[val] = i;
                }
            }
            // The result may hold two errors for each repeated row.
            return result;
        }
        #endregion

        #region RCP Button Groups SessionValidate
        ///<summary>Called in a session document validate user implementation code. 
        ///Assures the mandatory name (primary key) is present 
        ///and does not end with a space.</summary>

        private ValidationResult SessionValidate_RCPButtonGroupsTable(IList table, int row)
        {
            // The row is cast to RCPButtonGroup. Checks: a name must be present and must not end
            // with a space.
            ValidationResult result = new ValidationResult();
            RCPButtonGroup instance = ((RCPButtonGroup)table[row]);

            // This branch alone handles a missing name.
            if (String.IsNullOrEmpty(instance.Name))
            {
                result.AddError(RCPButtonGroupsGridView.GetExclusionPageWithColumn(RCPBtnGroupsNameColumn.Index), 
                    RCPBtnGroupsNameColumn.Index, row, RCPButtonGroupsGridView._mappedColumn.DisplayedColumnIndex(RCPBtnGroupsNameColumn.Index), "No name assigned to RCP button group");
            }
            else if (instance.Name.EndsWith(" "))
            {
                result.AddError(RCPButtonGroupsGridView.GetExclusionPageWithColumn(RCPBtnGroupsNameColumn.Index), 
                    RCPBtnGroupsNameColumn.Index, row, RCPButtonGroupsGridView._mappedColumn.DisplayedColumnIndex(RCPBtnGroupsNameColumn.Index), "Name cannot end with a space");
            }

            return result;
        }

        /// <summary>
        /// Same first-occurrence duplicate scan, applied to button group names.
        /// </summary>
        private ValidationResult SessionValidate_RCPButtonGroupsTable_UniqueCheck(IList table)
        {
            ValidationResult result = new ValidationResult();
            Hashtable indexTracker = new Hashtable();

            for (int i = 0; i < table.Count; i++)
            {
                // An empty group name is not tracked and raises no duplicate error.
                String val = ((RCPButtonGroup)table[i]).Name;
                if (!String.IsNullOrEmpty(val))
                {
                    if (indexTracker.ContainsKey(val))
                    {
                        // idx is where the name was first seen. Both that row and the current row
                        // are flagged.
                        var idx = (int)indexTracker[val];
                        result.AddError(RCPButtonGroupsGridView.GetExclusionPageWithColumn(RCPBtnGroupsNameColumn.Index), 
                            RCPBtnGroupsNameColumn.Index, i, RCPButtonGroupsGridView._mappedColumn.DisplayedColumnIndex(RCPBtnGroupsNameColumn.Index), 
                            "Duplicate RCP group name was found for row index " + i + " and " + idx);
                        result.AddError(RCPButtonGroupsGridView.GetExclusionPageWithColumn(MonitorWallNameColumn.Index), 
                            RCPBtnGroupsNameColumn.Index, idx, RCPButtonGroupsGridView._mappedColumn.DisplayedColumnIndex(RCPBtnGroupsNameColumn.Index), 
                            "Duplicate RCP group name was found for row index " + i + " and " + idx);
                    }
                    else indexTracker[val] = i;
                }
            }
            // One result covers every clashing pair in the table.
            return result;
        }
        #endregion
        
        ///<summary>Called in a session document validate user implementation code. 
        ///Checks that the GPI input definition has an alias that does not end
        ///with a space and an input number starting from 1.</summary>
        private ValidationResult SessionValidate_GPIInputDefinitionTable(IList table, int row)
        {
            // Checks the alias and the input number independently, so one row can collect up to
            // two errors.
            ValidationResult result = new ValidationResult();
            GPIInputDefinition instance = ((GPIInputDefinition)table[row]);
            
            //the name must be present and must not end with a space
            if (String.IsNullOrEmpty(instance.Name))
            {
                // Alias errors go on the grid's primary column, which is looked up through
                // PrimaryColumnIndex rather than a named column.
                result.AddError(GPIInputDefinitionGridView.GetExclusionPageWithColumn(GPIInputDefinitionGridView.PrimaryColumnIndex), 
                    GPIInputDefinitionGridView.PrimaryColumnIndex, row, GPIInputDefinitionGridView._mappedColumn.DisplayedColumnIndex(GPIInputDefinitionGridView.PrimaryColumnIndex), "No alias assigned to GPI input definition");
            }
            else if (instance.Name.EndsWith(" "))
            {
                result.AddError(GPIInputDefinitionGridView.GetExclusionPageWithColumn(GPIInputDefinitionGridView.PrimaryColumnIndex), 
                    GPIInputDefinitionGridView.PrimaryColumnIndex, row, GPIInputDefinitionGridView._mappedColumn.DisplayedColumnIndex(GPIInputDefinitionGridView.PrimaryColumnIndex), "Name cannot end with a space");
            }

            //the input number must be present and be a number starting from 1
            if (String.IsNullOrEmpty(instance.Value))
            {
                result.AddError(GPIInputDefinitionGridView.GetExclusionPageWithColumn(gpiInputNumberColumn.Index),
                    gpiInputNumberColumn.Index, row, GPIInputDefinitionGridView._mappedColumn.DisplayedColumnIndex(gpiInputNumberColumn.Index), "No input # specified for GPI input definition");
            }
            else if (Utils.IsNumeric(instance.Value))
            {
                if (Convert.ToInt32(instance.Value) < 1)
                {
                    result.AddError(GPIInputDefinitionGridView.GetExclusionPageWithColumn(gpiInputNumberColumn.Index),
                        gpiInputNumberColumn.Index, row, GPIInputDefinitionGridView._mappedColumn.DisplayedColumnIndex(gpiInputNumberColumn.Index), "Input # for GPI input definition must be a number starting from 1");
                }
            }
            else
            {
                // Text that Utils.IsNumeric rejects, such as "abc", gets the same "starting from
                // 1" message as a number below 1.
                result.AddError(GPIInputDefinitionGridView.GetExclusionPageWithColumn(gpiInputNumberColumn.Index), 
                    gpiInputNumberColumn.Index, row, GPIInputDefinitionGridView._mappedColumn.DisplayedColumnIndex(gpiInputNumberColumn.Index), "Input # for GPI input definition must be a number starting from 1");
            }

            return result;
        }

        ///<summary>Called in a session document validate user implementation code. 
        ///The procedure ensures the GPI input definition names and input numbers are unique.</summary>
        private ValidationResult SessionValidate_GPIInputDefinitionTable_UniqueCheck(IList table)
        {
            // Two separate trackers are kept: one maps aliases to their first row, the other maps
            // input numbers to their first row.
            ValidationResult result = new ValidationResult();
            Hashtable indexTracker = new Hashtable();
            Hashtable indexGpiInputTracker = new Hashtable();

            for (int i = 0; i < table.Count; i++)
            {
                String val = ((GPIInputDefinition)table[i]).Name;
                // Input numbers are tracked as the raw text, so values are compared as strings.
                // "1" and "01" do not count as duplicates.
                String gpiInputNum = ((GPIInputDefinition)table[i]).Value;

                // The alias check runs first. The input number check below runs for the same row
                // whatever the alias result was.
                if (!String.IsNullOrEmpty(val))
                {
                    if (indexTracker.ContainsKey(val))
                    {
                        var offendingIdx = (int)indexTracker[val];
                        result.AddError(GPIInputDefinitionGridView.GetExclusionPageWithColumn(GPIInputDefinitionGridView.PrimaryColumnIndex), 
                            GPIInputDefinitionGridView.PrimaryColumnIndex, i, GPIInputDefinitionGridView._mappedColumn.DisplayedColumnIndex(inputDefnGridView.PrimaryColumnIndex),
                            "Duplicate GPI input definition name was found for row index " + i + " and " + offendingIdx);
                        result.AddError(GPIInputDefinitionGridView.GetExclusionPageWithColumn(GPIInputDefinitionGridView.PrimaryColumnIndex), 
                            GPIInputDefinitionGridView.PrimaryColumnIndex, offendingIdx, GPIInputDefinitionGridView._mappedColumn.DisplayedColumnIndex(GPIInputDefinitionGridView.PrimaryColumnIndex),
                            "Duplicate GPI input definition name was found for row index " + i + " and " + offendingIdx);
                    }
                    else indexTracker[val] = i;
                }

                // An empty input number is skipped here; the single-row check reports it.
                if (!String.IsNullOrEmpty(gpiInputNum))
                {
                    if (indexGpiInputTracker.ContainsKey(gpiInputNum))
                    {
                        // Example: rows with inputs "2", "5", "2". Row 0 stores "2"→0, and row 2
                        // then flags rows 2 and 0 on the input number column.
                        var offendingGpiInput = (int)indexGpiInputTracker[gpiInputNum];
                        result.AddError(GPIInputDefinitionGridView.GetExclusionPageWithColumn(gpiInputNumberColumn.Index), gpiInputNumberColumn.Index, i, 
                            GPIInputDefinitionGridView._mappedColumn.DisplayedColumnIndex(gpiInputNumberColumn.Index), "Duplicate GPI input number was found for row index " + i + " and " + offendingGpiInput);
                        result.AddError(GPIInputDefinitionGridView.GetExclusionPageWithColumn(gpiInputNumberColumn.Index), gpiInputNumberColumn.Index, offendingGpiInput, 
                            GPIInputDefinitionGridView._mappedColumn.DisplayedColumnIndex(gpiInputNumberColumn.Index), "Duplicate GPI input number was found for row index " + i + " and " + offendingGpiInput);
                    }
                    else indexGpiInputTracker[gpiInputNum] = i;
                }
            }
            // Duplicate aliases and duplicate input numbers end up in the same result.
            return result;
        }
        ///<summary>Called in a session document validate user implementation code. 
        ///Checks that the RCP macro has a name that does not end with a space.</summary>
        private ValidationResult SessionValidate_RCPMacroDefinitionTable(IList table, int row)
        {
            // The row is cast to RCPMacroDefinition. The macro name must be present and must not
            // end with a space.
            ValidationResult result = new ValidationResult();
            RCPMacroDefinition instance = ((RCPMacroDefinition)table[row]);

            // A missing macro name gets only this error.
            if (String.IsNullOrEmpty(instance.Name))
            {
                result.AddError(macroEditorGridView.GetExclusionPageWithColumn(RCPMacroNameColumn.Index), RCPMacroNameColumn.Index, row, macroEditorGridView._mappedColumn.DisplayedColumnIndex(RCPMacroNameColumn.Index), "No macro name was assigned");
            }
            else if (instance.Name.EndsWith(" "))
            {
                result.AddError(macroEditorGridView.GetExclusionPageWithColumn(RCPMacroNameColumn.Index), RCPMacroNameColumn.Index, row, macroEditorGridView._mappedColumn.DisplayedColumnIndex(RCPMacroNameColumn.Index), "Name cannot end with a space");
            }

            return result;
        }

        ///<summary>Called in a session document validate user implementation code. 
        ///The procedure ensures the RCP macro names are unique.</summary>
        private ValidationResult SessionValidate_RCPMacroDefinitionTable_UniqueCheck(IList table)
        {
            // Finds repeated macro names. Errors are placed on the grid's primary column.
            ValidationResult result = new ValidationResult();
            Hashtable indexTracker = new Hashtable();

            for (int i = 0; i < table.Count; i++)
            {
                // Names are compared exactly and case-sensitively through the Hashtable's string
                // keys.
                String val = ((RCPMacroDefinition)table[i]).Name;
                if (!String.IsNullOrEmpty(val))
                {
                    if (indexTracker.ContainsKey(val))
                    {
                        // offendingIdx is the first row that used the name. Both rows are flagged.
                        var offendingIdx = (int)indexTracker[val];
                        result.AddError(macroEditorGridView.GetExclusionPageWithColumn(macroEditorGridView.PrimaryColumnIndex), macroEditorGridView.PrimaryColumnIndex, i, 
                            macroEditorGridView._mappedColumn.DisplayedColumnIndex(macroEditorGridView.PrimaryColumnIndex), "Duplicate RCP macro identifier was found for row index " + i + " and " + offendingIdx);
                        result.AddError(macroEditorGridView.GetExclusionPageWithColumn(macroEditorGridView.PrimaryColumnIndex), macroEditorGridView.PrimaryColumnIndex, offendingIdx, 
                            macroEditorGridView._mappedColumn.DisplayedColumnIndex(macroEditorGridView.PrimaryColumnIndex), "Duplicate RCP macro identifier was found for row index " + i + " and " + offendingIdx);
                    }
                    else indexTracker[val] = i;
                }
            }
            // The result is returned even when it is empty.
            return result;
        }

        ///<summary>Called in a session document validate user implementation code. 
        ///The procedure ensures each tally map input uses an output device type only once.</summary>
        private ValidationResult SessionValidate_TallyMapInputTable_UniqueCheck(IList table)
        {
            // The tracker is keyed first by the input's name and then by output device type, and
            // stores the first row for each pair. A device may therefore repeat across rows as
            // long as each output type appears only once for it.
            ValidationResult result = new ValidationResult();
            MultiLevelHashTable.L2Hashtable indexTracker = new MultiLevelHashTable.L2Hashtable();

            for (int i = 0; i < table.Count; i++)
            {
                // A row that is not a TallyMapInput makes this cast throw.
                TallyMapInput instance = ((TallyMapInput)table[i]);

                String tDevice = instance.Name;
                String tOutputDevType = instance.OutputDeviceType;

                // Only null values are skipped here. Unlike the other unique checks, an empty
                // string name or type is still tracked.
                if (tDevice != null && tOutputDevType != null)
                {
                    // The first time a device appears, its first pair is stored and the row needs
                    // no further checks.
                    if (indexTracker[tDevice] == null)
                    {
                        // Example: (CamA, Tally), (CamA, GPO), (CamA, Tally). Row 0 is stored
                        // here. Row 1 takes the add in the final else, and row 2 finds Tally under
                        // CamA with index 0.
                        indexTracker.Add(tDevice, tOutputDevType, i);
                        continue;
                    }
                    else if (((Hashtable)indexTracker.GetLevel1Value(tDevice)).ContainsKey(tOutputDevType))
                    {
                        var offendingValue = indexTracker.GetLevel2Value(tDevice, tOutputDevType);
                        // If the stored row is null, no error is added.
                        if (offendingValue != null)
                        {
                            var offendingIdx = (int)offendingValue;
                            // The errors go on the output type column of both rows, since it is
                            // the type that repeats for the device.
                            result.AddError(tallyMapInputsGridView.GetExclusionPageWithColumn(tallyMapOutputTypeColumn.Index), tallyMapOutputTypeColumn.Index, i, 
                                tallyMapInputsGridView._mappedColumn.DisplayedColumnIndex(tallyMapOutputTypeColumn.Index), "Duplicate output device types for row index " + i + " and " + offendingIdx);
                            result.AddError(tallyMapInputsGridView.GetExclusionPageWithColumn(tallyMapOutputTypeColumn.Index), tallyMapOutputTypeColumn.Index, offendingIdx, 
                                tallyMapInputsGridView._mappedColumn.DisplayedColumnIndex(tallyMapOutputTypeColumn.Index), "Duplicate output device types for row index " + i + " and " + offendingIdx);
                        }
                    }
                    else indexTracker.Add(tDevice, tOutputDevType, i);
                }
            }
            // Each clashing pair produces two errors in the returned result.
            return result;
        }

        #region Validation Helper Procedures

        ///<summary>
        ///Helper function. Call in the Draw Event to display any messages set back by a validate method
        ///during a passive validation procedure for a business logic table</summary>
        private void ShowValidationErrorsOnTable(ValidationResult result)
        {
            // A result that carries no DataSource paints nothing. InitializePassiveValidation sets
            // DataSource only when the grid has PassiveValidate enabled.
            if (result.DataSource == null) return;
            foreach (ValidationResult.ErrorEntry element in result.GetErrorList())
            {
                // Entries with column index -1 have no cell to show them on, so they are skipped.
                if (element._errColIdx == -1) continue;
                //get the grid view the result belongs to
                DynamicTableGridView gridView = result.GridView;
                // Rows past the grid's current count, or the placeholder new row, are skipped.
                // Indexing or marking them would go out of range or land on an uncommitted row.
                if (element._errRowIdx >= gridView.RowCount || gridView.Rows[element._errRowIdx].IsNewRow) continue;
                // ErrorText makes the DataGridView show its error glyph with the message as a
                // tooltip. If two errors hit the same cell, the later one overwrites the earlier,
                // so only the last message shows.
                gridView[element._errColIdx, element._errRowIdx].ErrorText = element._reason;
            }
        }

        ///<summary>
        ///A helper function called before any data manipulation happens. This serves as 
        ///a helper funcion to setup the validation result object to allow a passive
        ///validation to occur in the event that the passive validation inine property is set</summary>
        public ValidationResult InitializePassiveValidation(object sender, int row, out bool canValidate)
        {
            // A new result is returned on every path. When validation is off, it has no grid or
            // data source.
            ValidationResult result = new ValidationResult();
            // Without PassiveValidate on the grid, the result stays empty and canValidate is
            // false.
            if (((DynamicTableGridView)sender).PassiveValidate)
            {
                // Storing the grid and its list in the result lets ShowValidationErrorsOnTable
                // find both later.
                result.GridView = (DynamicTableGridView)sender;
                // The grid's DataSource is cast explicitly to IList. A data source of another type
                // throws here, and a null one leaves DataSource null.
                result.DataSource = (IList)result.GridView.DataSource;
                // Validation is allowed only for a row inside the grid that is not the new-row
                // placeholder, with a non-null list.
                if (row < result.GridView.RowCount && result.DataSource != null && !result.GridView.Rows[row].IsNewRow)
                {
                    //clear out errors before passive validation
                    foreach (DataGridViewColumn col in result.GridView.Columns)
                    {
                        // Only visible columns are cleared. Hidden columns keep any error text
                        // they had.
                        if (col.Visible)
                            result.GridView[col.Index, row].ErrorText = "";
                    }
                    // canValidate is true only on this path, where every condition above held.
                    canValidate = true;
                    return result;
                }
                // Passive validation is on, but the row is out of range, the list is null or the
                // row is the new row. The result keeps the grid and list, but canValidate is
                // false.
                canValidate = false;
                return result;
            }
            // Passive validation is off for this grid.
            canValidate = false;
            return result;
        }
        #endregion

        #endregion
    }
}
