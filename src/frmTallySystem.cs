/*
 * Handles three features of the main form: function keys F5 to F10 that remember an editor and
 * reopen it, a wizard panel that steps through HTML pages and drives the grids and trees beside
 * it, and a status-bar count of failed config backups. Function-key state lives in two places that
 * must agree: the FuncKeyLookup dictionary, keyed by Keys, and the colours of the six buttons,
 * where a white ForeColor marks an assigned key. A wizard page is loaded by storing a
 * WizardHistory in the browser's Tag and navigating. The Navigated handler then pushes that entry
 * onto wizardIDHistory, runs the entry's operations, switches the table, rebuilds the button strip
 * and advances any iterator. Back and Refresh pop history and rewind iterators first, because the
 * handler pushes and advances again on every load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Linq.Dynamic.Core;
using Renci.SshNet;
using StackExchange.Redis;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Xml.XPath;
using Glass;

using FIELD_TYPE = TallyConsoleApplication.TallyFieldManager.FIELD_TYPE;
using FIELD_DATATYPE = TallyConsoleApplication.TallyFieldManager.FIELD_DATATYPE;

namespace TallyConsoleApplication
{
    public partial class frmTallySystem : Form
    {
        #region --------- Function Key Hot Key Functions ---------
        /// <summary>
        /// Adds a key-to-editor mapping on the UI thread. It returns silently when mainFormControl
        /// or the lookup is null. A key already in the lookup makes Dictionary.Add throw.
        /// </summary>
        public void AddFunctionKeyOnUIThread(Keys key, FuncKeyLookupValue fklv)
        {
            if (mainFormControl == null)
                return;
            if (!InvokeRequired)
            {
                if (FuncKeyLookup == null)
                    return;
                FuncKeyLookup.Add(key, fklv);
            }
            else
            {
                // BeginInvoke queues the same call on the UI thread and returns at once, so the
                // entry is added after this method has returned.
                BeginInvoke(new Action<Keys, FuncKeyLookupValue> (AddFunctionKeyOnUIThread), new object[] {key, fklv});
            }
        }

        /// <summary>
        /// Repaints the button of every key in the lookup as assigned. Keys outside F5 to F10, or
        /// buttons that cannot be found, give a null button, which EnableFunctionKeyButtons
        /// ignores.
        /// </summary>
        public void EnableFuncKeyButtonsOnUIThread()
        {
            if (mainFormControl == null)
                return;

            if (!InvokeRequired)
            {
                if (FuncKeyLookup.Count <= 0)
                    return;
                foreach (KeyValuePair<Keys, FuncKeyLookupValue> kp in FuncKeyLookup)
                {
                    GlassButton funcButton = FindFuncKeyButton(kp.Key);
                    EnableFunctionKeyButtons(funcButton);
                }
            }
            else
            {
                // BeginInvoke queues the repaint on the UI thread without waiting for it.
                BeginInvoke(new MethodInvoker(EnableFuncKeyButtonsOnUIThread));
            }
        }

        /// <summary>
        /// Builds the identity of the editor now on screen as a table type plus a parameter string,
        /// and binds it to the pressed key. An identity already held by another key, or a key
        /// already in use, leaves everything unchanged. Only a successful assignment recolours the
        /// button and flags the session.
        /// </summary>
        private void AssignFuncKeyToEditor(Keys keyPress, GlassButton button)
        {
            bool canAssign = true;
            TableType TypeToAssign = TableType.UNKNOWN;
            string ParametersToAssign = "";

            if (!FuncKeyLookup.ContainsKey(keyPress))
            {
                // The table type is read from the current grid's data source, or from null when no
                // grid is shown. The parameter defaults to the selected tree node's Text.
                TypeToAssign = GetCurrentTableType(currentGridView == null ? null : (IList)currentGridView.DataSource);
                if (_currentSelectedTreeNode != null)
                    ParametersToAssign = _currentSelectedTreeNode.Text;

                if (TypeToAssign == TableType.LEGACY_TALLY_AREAS ||
                    TypeToAssign == TableType.SINGLE_CR_TALLY_AREA_LIST ||
                    TypeToAssign == TableType.MULTI_TALLY_AREAS ||
                    TypeToAssign == TableType.MULTI_CR_TALLY_AREA_LIST)
                {
                    // Tally area grids replace both type and parameter with what
                    // PlantLayoutGridviewID works out from the selected node.
                    PlantLayoutGridviewID(_currentSelectedTreeNode, out TypeToAssign, out ParametersToAssign);
                }
                else if (TypeToAssign == TableType.RESOURCE_INPUT_ITEMS ||
                   TypeToAssign == TableType.RESOURCE_OUTPUT_ITEMS ||
                   TypeToAssign == TableType.RESOURCE_IO_ITEMS)
                {
                    // Resource item grids use the node's Name rather than its displayed Text as
                    // the parameter.
                    ParametersToAssign = _currentSelectedTreeNode.Name;
                }

                // A map layout title overrides the grid-based result. The rest of the title
                // becomes the parameter, so "Tally Map Layout - Studio A" gives TALLY_MAPS_LAYOUT
                // with parameter "Studio A".
                if(TitleText.StartsWith("Tally Map Layout - "))
                {
                    TypeToAssign = TableType.TALLY_MAPS_LAYOUT;
                    ParametersToAssign = TitleText.Substring(("Tally Map Layout - ").Length);

                }

                // Query all existing entries to make sure that an editor cannot be assigned to 2 different function keys
                foreach (FuncKeyLookupValue kvp in FuncKeyLookup.Values)
                {
                    FuncKeyLookupValue fklv = (FuncKeyLookupValue)kvp;
                    // Parameters are compared with string ==, which is ordinal and case-sensitive.
                    // Keeping every (type, parameter) pair unique lets one editor be reached by
                    // only one key.
                    if (fklv.TypeTable == TypeToAssign && fklv.Parameters == ParametersToAssign)
                    {
                        canAssign = false;
                        MessageBox.Show("Can not assign. \nEditor already assigned to a Function Key.", "Function Key Assignment");
                    }
                }
            }
            else
            {
                // A key that already has an editor is left alone. It must be unassigned through
                // the context menu before it can be reassigned.
                canAssign = false;
            }

            if (canAssign)
            {
                // TitleText is stored as TableTitle, which FunctionKeyButton_MouseEnter later
                // shows as the button's tooltip.
                FuncKeyLookup.Add(keyPress, new FuncKeyLookupValue(TypeToAssign, ParametersToAssign, TitleText));
                EnableFunctionKeyButtons(button);
                // Flags the session through SetModifiedSession, as the unassign path in
                // contMenuFuncKeys_ItemClicked also does.
                SetModifiedSession(true, false);
            }
        }

        /// <summary>
        /// Maps F5 to F10 onto the button names "F5Button" to "F10Button" and searches
        /// mainFormControl's whole control tree for that name. Returns null when no control
        /// matches.
        /// </summary>
        private static GlassButton FindFuncKeyButton(Keys key)
        {
            string name = "";
            switch (key)
            {
                case Keys.F5:
                    name = "F5Button";
                    break;
                case Keys.F6:
                    name = "F6Button";
                    break;
                case Keys.F7:
                    name = "F7Button";
                    break;
                case Keys.F8:
                    name = "F8Button";
                    break;
                case Keys.F9:
                    name = "F9Button";
                    break;
                case Keys.F10:
                    name = "F10Button";
                    break;
                default:
                    break;
            }
            GlassButton fk = null;
            // The true argument searches nested containers as well. The first match is cast to
            // GlassButton.
            Control[] c = mainFormControl.Controls.Find(name, true);
            if (c.Length > 0)
            {
                fk = (GlassButton)c[0];
            }
            return fk;
        }

        /// <summary>
        /// Reverse of FindFuncKeyButton: turns a button name back into its key. Any other name
        /// yields Keys.F, which contMenuFuncKeys_ItemClicked checks for as "not a function-key
        /// button".
        /// </summary>
        private Keys FindFuncKey(string keyName)
        {
            Keys key = Keys.F;
            switch (keyName)
            {
                case "F5Button":
                    key = Keys.F5;
                    break;
                case "F6Button":
                    key = Keys.F6;
                    break;
                case "F7Button":
                    key = Keys.F7;
                    break;
                case "F8Button":
                    key = Keys.F8;
                    break;
                case "F9Button":
                    key = Keys.F9;
                    break;
                case "F10Button":
                    key = Keys.F10;
                    break;
                default:
                    break;
            }
            return key;
        }

        /// <summary>
        /// Reopens the editor stored for the key through NavigateToTable. A key with no entry does
        /// nothing. Any exception during navigation is reported in a message box instead of
        /// propagating.
        /// </summary>
        private void DisplayEditorAssignToFuncKey(Keys keyPress)
        {
            if (FuncKeyLookup.ContainsKey(keyPress))
            {
                FuncKeyLookupValue fklv = FuncKeyLookup[keyPress];
                try
                {
                    NavigateToTable(fklv.TypeTable, fklv.Parameters, true);
                }
                catch (Exception)
                {
                    MessageBox.Show("Error! \nCan not navigate to the editor.", "Function Key Assignment");
                }
            }
        }

        /// <summary>
        /// Handles the Assign and Unassign menu items. SourceControl is the button that was
        /// right-clicked, so the menu acts on whichever function-key button opened it.
        /// </summary>
        private void contMenuFuncKeys_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ContextMenuStrip cm = (ContextMenuStrip)sender;

            if (cm == null)
                return;
            if (cm.SourceControl == null)
                return;

            Keys key = FindFuncKey(cm.SourceControl.Name);
            // Keys.F means the source control is not one of the six function-key buttons.
            if (key == Keys.F)
                return;

            // After the name check above, the source is one of the named F-key buttons, and the
            // cast relies on it being a GlassButton.
            GlassButton fk = (GlassButton)cm.SourceControl;
            if (e.ClickedItem == ContMenuItemUnassignKey)
            {
                // Removing the entry and greying the button together keep the lookup and the
                // button colours in step.
                if (FuncKeyLookup.ContainsKey(key))
                    FuncKeyLookup.Remove(key);
                DisableFunctionKeyButtons(fk);
                SetModifiedSession(true, false);
            }
            else if(e.ClickedItem == ContMenuItemAssignKey)
            {
                // Repeats the free-key check, since AssignFuncKeyToEditor would otherwise refuse
                // silently.
                if (!FuncKeyLookup.ContainsKey(key))
                    AssignFuncKeyToEditor(key, fk);
            }
        }

        /// <summary>
        /// A left click on a function-key button opens the editor assigned to it, the same path a
        /// function-key press takes.
        /// </summary>
        private void FunctionButton_Click(Object sender, EventArgs e)
        {
            GlassButton fk = (GlassButton)sender;
            if (fk == null)
                return;
            Keys key = FindFuncKey(fk.Name);
            DisplayEditorAssignToFuncKey(key);
        }

        /// <summary>
        /// Decides which menu item is enabled from the button's ForeColor, not from the lookup.
        /// White is set only by EnableFunctionKeyButtons, so the colours must stay in sync with
        /// FuncKeyLookup for the menu to offer the right action.
        /// </summary>
        private void contMenuFuncKeys_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip cm = (ContextMenuStrip)sender;

            if (cm == null)
                return;
            if (cm.SourceControl == null)
                return;

            if (cm.SourceControl.ForeColor == Color.White)
            {
                ContMenuItemUnassignKey.Enabled = true;
                ContMenuItemAssignKey.Enabled = false;
            }
            else
            {
                ContMenuItemUnassignKey.Enabled = false;
                ContMenuItemAssignKey.Enabled = true;
            }
        }

        /// <summary>
        /// Shows the stored editor title as the tooltip for an assigned key. RemoveAll clears any
        /// tooltip left on the other buttons first.
        /// </summary>
        private void FunctionKeyButton_MouseEnter(object sender, EventArgs e)
        {
            GlassButton fk = (GlassButton)sender;
            if (fk == null)
                return;

            Keys key = FindFuncKey(fk.Name);

            if (!FuncKeyLookup.ContainsKey(key))
                return;

            FuncKeyLookupValue fklv = FuncKeyLookup[key];

            buttonToolTip.RemoveAll();
            buttonToolTip.SetToolTip(fk, fklv.TableTitle);
        }

        /// <summary>
        /// The unassigned look. Its Silver ForeColor is what contMenuFuncKeys_Opening reads as
        /// "free".
        /// </summary>
        private void DisableFunctionKeyButtons(GlassButton gButton)
        {
            if (gButton == null)
                return;

            gButton.BackColor = Color.DarkGray;
            gButton.ForeColor = Color.Silver;
            gButton.InnerBorderColor = Color.White;
        }

        /// <summary>
        /// The assigned look. Its White ForeColor is what contMenuFuncKeys_Opening reads as
        /// "taken".
        /// </summary>
        private void EnableFunctionKeyButtons(GlassButton gButton)
        {
            if (gButton == null)
                return;

            gButton.BackColor = Color.Black;
            gButton.ForeColor = Color.White;
            gButton.InnerBorderColor = Color.White;
        }

        /// <summary>
        /// Greys all six buttons and replaces the lookup with an empty dictionary, so buttons and
        /// lookup start out agreeing. Members that dereference FuncKeyLookup without a null check
        /// depend on this running first.
        /// </summary>
        private void InitFuncKeyAssignment()
        {
            List<GlassButton> l = new List<GlassButton>();
            l.Add(F5Button);
            l.Add(F6Button);
            l.Add(F7Button);
            l.Add(F8Button);
            l.Add(F9Button);
            l.Add(F10Button);
            foreach (GlassButton b in l)
            {
                DisableFunctionKeyButtons(b);
            }
            FuncKeyLookup = new Dictionary<Keys, FuncKeyLookupValue>();
        }
        #endregion
        #region --------- Wizard Functions ---------

        /// <summary>
        /// Runs after each wizard page load, either as the Navigated event or called directly when
        /// the browser has no engine. Finds the navigation entry for the file and nav ID held in
        /// the browser's Tag and records it in history. It then runs the entry's operations,
        /// switches the table, rebuilds the Back and branch buttons, substitutes variables into the
        /// page HTML and displays it. An unknown nav ID only shows a warning.
        /// </summary>
        private void wb_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            WebBrowser fm = (WebBrowser)sender;
            // The Tag is set by NavigateWizardToContent before Navigate is called, so it names the
            // page just loaded.
            WizardNavigation.WizardHistory wh = (WizardNavigation.WizardHistory)fm.Tag;
            string wizardHTML = wh.wizardHTML;
            string wizardNavID = wh.wizardNavID;
            // Holds the last SHOW_MENU_TAB operation that succeeded. It is run again after
            // NavigateToTable, so its tab selection is applied after the table switch.
            WizardNavigation.WizardNavOperation lastMenuTabOperation = null;

            string path = "";
            // Everything up to the last directory separator is the folder of the wizard HTML file,
            // used below to turn image sources into absolute paths; with no separator the path
            // stays empty.
            int pos = wizardHTML.LastIndexOf(Path.DirectorySeparatorChar);
            // For example, "C:\wiz\setup.html" gives "C:\wiz" on Windows.
            if (pos >= 0)
                path = wizardHTML.Substring(0, pos);

            // Read from the browser's document, or from the file where Mono's null browser has none.
            string elInnerHtml = GetWizardElementInnerHtml(fm, wizardHTML, wizardNavID);
            // Null means the file has no element with this nav ID. Nothing is pushed to history
            // then, and the else branch warns.
            if (elInnerHtml != null)
            {
                // The page is recorded before the navigation entry is looked up. Back and Refresh
                // count on the newest history item being the page on screen.
                wizardIDHistory.Add(wh);

                WizardNavigation.WizardNavigationEntry navEntry = wiz.GetWizardNavigationEntry(wizardHTML, wizardNavID);
                if (navEntry != null)
                {
                    if (wizardIDHistory.Count > 1)
                    {
                        // The previous and current history items differ in file or nav ID, so this
                        // is a real move to another page. Iterators start over. A repeat of the
                        // same entry is how the iteration arrow steps through a list, and there
                        // the iterator keeps its value.
                        if (wizardIDHistory[wizardIDHistory.Count - 1 - 1].wizardHTML != wizardIDHistory[wizardIDHistory.Count - 1].wizardHTML ||
                           wizardIDHistory[wizardIDHistory.Count - 1 - 1].wizardNavID != wizardIDHistory[wizardIDHistory.Count - 1].wizardNavID)
                        {
                            navEntry.ResetIteratorValues();
                        }
                    }

                    foreach (WizardNavigation.WizardNavOperation n in navEntry.navOperations)
                    {
                        // Operations run in their listed order. A false return marks a failed
                        // operation, which also keeps a failed SHOW_MENU_TAB from being replayed.
                        bool processed = ProcessNavigationOperation(navEntry, n);
                        if (n.navOp == WizardNavigation.NavigationOperation.SHOW_MENU_TAB && processed)
                        {
                            lastMenuTabOperation = n;
                        }
                    }

                    string tableName = navEntry.table;
                    string tableParams = navEntry.tableParam;
                    if (navEntry.HasIteration())
                    {
                        foreach (WizardNavigation.WizardVariable var in navEntry.iterationVars)
                        {
                            // Each iteration variable name is replaced by its value, and then the
                            // iterated list variable is substituted by SubstituteParameter. The
                            // same two steps are applied to the parameters when there are any.
                            tableName = tableName.Replace(var.name, var.value.ToString());
                            if (!String.IsNullOrEmpty(tableParams))
                            {
                                tableParams = tableParams.Replace(var.name, var.value.ToString());
                            }
                            WizardNavigation.WizardVariable varIteratorList = navEntry.wizard.GetVariable(navEntry.iterateListName);
                            if (varIteratorList != null)
                            {
                                tableName = SubstituteParameter(varIteratorList, tableName);
                                if (!String.IsNullOrEmpty(tableParams))
                                {
                                    tableParams = SubstituteParameter(varIteratorList, tableParams);
                                }
                            }
                        }
                    }

                    int pageNumber = Convert.ToInt32(navEntry.page);
                    // Both page values are converted with Convert.ToInt32 and shown with two
                    // digits, so page 3 of 12 reads "03/12".
                    wizPageNumLabel.Text = String.Format("{0:d2}/{1:d2}", pageNumber, Convert.ToInt32(navEntry.totalPages));
                    if (!String.IsNullOrEmpty(tableName))
                    {
                        // NavigateToTable
                        try
                        {
                            // The table name is upper-cased and parsed as a TableType. A failed
                            // parse and a failure inside NavigateToTable both reach the catch,
                            // which reports the table as missing.
                            TableType tableType = (TableType)Enum.Parse(typeof(TableType), tableName.ToUpper());
                            NavigateToTable(tableType, tableParams, true);
                        }
                        catch
                        {
                            MessageBox.Show("Unable to switch to table '" + tableName.ToUpper() + "'.  Table does not exist.",
                                            "Wizard Navigation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }

                    if (lastMenuTabOperation != null)
                    {
                        // Runs the remembered tab operation a second time, after the table switch
                        // above.
                        ProcessNavigationOperation(navEntry, lastMenuTabOperation);
                    }

                    // Drawing of the button strip is suspended while it is cleared and rebuilt,
                    // and is resumed after the HTML is set.
                    Utils.SuspendDrawing(wizflowLayoutPanel);
                    wizflowLayoutPanel.Controls.Clear();

                    // The Back button is always first in the strip and is enabled only from page 2
                    // on.
                    GlassButton b = new GlassButton();
                    b.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
                    b.BackColor = System.Drawing.Color.Gainsboro;
                    b.GlowColor = System.Drawing.Color.FromArgb(224, 224, 224);
                    b.ShineColor = System.Drawing.Color.Silver;
                    b.ShowOuterBorder = false;
                    b.Width = b.Height = 42;
                    b.Image = Properties.Resources.wiz_left_arrow;
                    b.Click += new System.EventHandler(this.Wiz_BackButton_Click);
                    wizflowLayoutPanel.Controls.Add(b);
                    if (pageNumber > 1)
                        b.Enabled = true;
                    else
                        b.Enabled = false;

                    // Builds one button per branch. The branch ID is the label unless an image
                    // replaces it.
                    if (navEntry.branchEntries.Count > 0)
                    {
                        foreach(WizardNavigation.WizardBranchEntry be in navEntry.branchEntries)
                        {
                            b = new GlassButton();
                            b.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
                            b.BackColor = System.Drawing.Color.Gainsboro;
                            b.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                            b.GlowColor = System.Drawing.Color.FromArgb(224, 224, 224);
                            b.ShineColor = System.Drawing.Color.Silver;
                            b.ShowOuterBorder = false;
                            b.Width = b.Height = 42;
                            b.Text = be.branchID;

                            if (navEntry.HasIteration())
                            {
                                WizardNavigation.WizardVariable varIteratorVar = navEntry.GetIteratorVariable(navEntry.iteratorName);
                                WizardNavigation.WizardVariable varIteratorList = navEntry.wizard.GetVariable(navEntry.iterateListName);
                                IList iteratorList = null;
                                if (varIteratorList != null)
                                {
                                    iteratorList = (IList)varIteratorList.value;
                                }

                                if (varIteratorVar != null && iteratorList != null)
                                {
                                    // When the iterator plus one reaches the list count, this item
                                    // is the list's last, so the real branch is used. Otherwise
                                    // the button becomes a "next" arrow. For a three-item list,
                                    // values 0 and 1 give arrows and value 2 gives the real
                                    // branches.
                                    if ((int)varIteratorVar.value + 1 >= iteratorList.Count)
                                    {
                                        b.Tag = be;
                                        navEntry.isFirstIteration = true;
                                    }
                                    else
                                    {
                                        // The arrow branch points back at this same nav ID, so
                                        // clicking it reloads this entry. wb_Navigated then sees a
                                        // repeat, keeps the iterator and shows the next item. The
                                        // enabled flag is copied from the branch being replaced.
                                        WizardNavigation.WizardBranchEntry newBE = new WizardNavigation.WizardBranchEntry();
                                        newBE.branchID = be.branchID;
                                        newBE.navID = wizardNavID;
                                        newBE.wizardNavEntry = navEntry;
                                        newBE.displayType = WizardNavigation.BranchDisplayType.IMAGE;
                                        newBE.imageName = "wiz_right_arrow";
                                        newBE.imageEnabled = be.imageEnabled;
                                        b.Tag = newBE;
                                        navEntry.isFirstIteration = false;
                                    }
                                }
                            }
                            else
                            {
                                b.Tag = be;
                            }

                            // Image branches load "TallyConsoleApplication.Glyphs.<imageName>.png"
                            // from the assembly's manifest resources. A missing resource shows the
                            // text "?image?" instead. Text branches and image branches without a
                            // name are auto-sized to fit their label.
                            if (b.Tag != null && ((WizardNavigation.WizardBranchEntry)b.Tag).displayType == WizardNavigation.BranchDisplayType.IMAGE)
                            {
                                if (!String.IsNullOrEmpty(((WizardNavigation.WizardBranchEntry)b.Tag).imageName))
                                {
                                    Stream myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TallyConsoleApplication.Glyphs." + ((WizardNavigation.WizardBranchEntry)b.Tag).imageName + ".png");
                                    if (myStream != null)
                                    {
                                        Bitmap buttonImage = new Bitmap(myStream);
                                        b.Text = "";
                                        b.Image = buttonImage;
                                    }
                                    else
                                    {
                                        b.AutoSize = true;
                                        b.Text = "?image?";
                                    }
                                }
                                else
                                {
                                    b.AutoSize = true;
                                }
                            }
                            else
                            {
                                b.AutoSize = true;
                            }

                            // Enabled state comes from the branch's imageEnabled flag whether or
                            // not the button shows an image.
                            b.Enabled = be.imageEnabled;
                            b.Click += new System.EventHandler(this.Wiz_NavButton_Click);
                            wizflowLayoutPanel.Controls.Add(b);

                            if (navEntry.HasIteration())
                            {
                                WizardNavigation.WizardVariable varIteratorVar = navEntry.GetIteratorVariable(navEntry.iteratorName);
                                WizardNavigation.WizardVariable varIteratorList = navEntry.wizard.GetVariable(navEntry.iterateListName);
                                IList iteratorList = null;
                                if (varIteratorList != null)
                                {
                                    iteratorList = (IList)varIteratorList.value;
                                }

                                if (varIteratorVar != null && iteratorList != null)
                                {
                                    if ((int)varIteratorVar.value + 1 < iteratorList.Count)
                                    {
                                        // While list items remain, only the first branch is added,
                                        // as the arrow, and the loop stops. The remaining branches
                                        // appear on the last item.
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // IMPORTANT: Must resolve relative paths inside the HTML document's links to be absolute paths
                    Uri uriPath = new Uri(path);

                    // perform parameter substitutions in HTML
                    string htmlText = elInnerHtml;
                    // Every occurrence of HTML_IMG_SRC_TAG is replaced with the folder's absolute
                    // URI path. For "C:\wiz" that gives "/C:/wiz/", with spaces escaped as %20.
                    htmlText = htmlText.Replace(HTML_IMG_SRC_TAG, "/" + uriPath.AbsolutePath + "/");

                    if (navEntry.HasIteration())
                    {
                        foreach (WizardNavigation.WizardVariable var in navEntry.iterationVars)
                        {
                            // The same substitution as for the table name: iteration variable
                            // names first, then the iterated list variable.
                            htmlText = htmlText.Replace(var.name, var.value.ToString());
                            WizardNavigation.WizardVariable varList = navEntry.wizard.GetVariable(navEntry.iterateListName);
                            if (varList != null)
                            {
                                htmlText = SubstituteParameter(varList, htmlText);
                            }
                        }

                        WizardNavigation.WizardVariable varIteratorVar = navEntry.GetIteratorVariable(navEntry.iteratorName);
                        WizardNavigation.WizardVariable varIteratorList = navEntry.wizard.GetVariable(navEntry.iterateListName);
                        IList iteratorList = null;
                        if (varIteratorList != null)
                        {
                            iteratorList = (IList)varIteratorList.value;
                        }

                        if (varIteratorVar != null && iteratorList != null)
                        {
                            // Advances the iterator once per render, stopping at the list count.
                            // Back and Refresh subtract from this value so that re-rendering does
                            // not skip an item.
                            int index = (int)varIteratorVar.value;
                            if (index < iteratorList.Count)
                            {
                                index++;
                                varIteratorVar.value = index;
                            }
                        }
                    }

                    // The substituted content is wrapped in a page with a fixed dark background
                    // and assigned to webBrowser1.
                    webBrowser1.DocumentText =
                                    "<html><body style='BACKGROUND-COLOR: rgb(55,55,70)'>" + htmlText + "</body></html>";
                    Utils.ResumeDrawing(wizflowLayoutPanel);
                }
                else
                {
                    MessageBox.Show("Wizard navigation file does not reference content ID: " + wizardNavID,
                                    "Wizard Navigation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }


        /// <summary>
        /// Substitutes a wizard variable into s. For a list value, the first "name[i]" with a
        /// numeric i decides the result: every "name[i]" becomes element i, or "" when i is out of
        /// range. For a list of "A" and "B", "x $l[1]" becomes "x B" and "$l[5]" becomes "". A
        /// non-numeric index leaves s unchanged.
        /// </summary>
        private string SubstituteParameter(WizardNavigation.WizardVariable p, string s)
        {
            string s2 = s;
            if (p.value is IList)
            {
                // The list value must actually be a List<string>; any other IList fails this cast.
                List<string> strings = (List<string>)p.value;
                int n = 0;
                string strIndex = "";
                n = s.IndexOf(p.name + "[", n);
                if (n >= 0)
                {
                    // Searches for the closing bracket only after "name[", so brackets earlier in
                    // the string are not picked up.
                    int n2 = s.IndexOf("]", n + p.name.Length + 1);
                    if (n2 > 0)
                    {
                        int n3 = n + p.name.Length;
                        strIndex = s.Substring(n3 + 1, n2 - n3 - 1);
                        if (Utils.IsNumeric(strIndex))
                        {
                            int iListIndex = Convert.ToInt32(strIndex);
                            s2 = s.Replace(String.Format("{0}[{1}]", p.name, strIndex), iListIndex < strings.Count ? strings[iListIndex] : "");
                        }
                    }
                }
                else if (strings.Count > 0)
                {
                    string allParams = "";
                    foreach (string p2 in strings)
                    {
                        if (!String.IsNullOrEmpty(allParams))
                        {
                            allParams += ",";
                        }
                        allParams += p2;
                    }
                    s2 = s.Replace(p.name, allParams);
                }
                else
                {
                    // An empty list removes the variable name from the text.
                    s2 = s.Replace(p.name, "");
                }
            }
            else if (s.IndexOf(p.name) >= 0)
            {
                // A non-list value is replaced with its ToString text, and only when the name
                // occurs in s.
                s2 = s.Replace(p.name, p.value.ToString());
            }

            return s2;
        }


        /// <summary>
        /// Returns null for a null or empty path. Otherwise it returns a FileInfo even when the
        /// file is missing, after logging an error. ShowWizardPanel checks Exists;
        /// NavigateWizardToContent only checks for null.
        /// </summary>
        private FileInfo GetWizardFileInfo(string wizardHTML)
        {
            FileInfo wizFileInfo = null;
            if (!String.IsNullOrEmpty(wizardHTML))
            {
                wizFileInfo = new FileInfo(wizardHTML);
                if (!wizFileInfo.Exists)
                {
                    Trace.LogError("Unable to locate wizard navigation file: " + wizardHTML);
                }
            }
            return wizFileInfo;
        }


        /// <summary>
        /// Stores the target file and nav ID in wizardBrowser's Tag, then loads the file.
        /// wb_Navigated reads the Tag to know which content to show.
        /// </summary>
        private void NavigateWizardToContent(WebBrowser wb, FileInfo wizFileInfo, string startContentID)
        {
            if (wizFileInfo != null)
            {
                wizardBrowser.Tag = new WizardNavigation.WizardHistory(wizFileInfo.FullName, startContentID);
                // Removing the handler before adding it keeps exactly one subscription, however
                // many times pages are loaded.
                wizardBrowser.Navigated -= new WebBrowserNavigatedEventHandler(this.wb_Navigated);
                wizardBrowser.Navigated += new WebBrowserNavigatedEventHandler(this.wb_Navigated);
                wizardBrowser.Navigate("file://" + wizFileInfo.FullName);
                // Mono's null browser (no engine installed) never raises Navigated.
                if (!WizardBrowserHasEngine(wizardBrowser))
                    wb_Navigated(wizardBrowser, new WebBrowserNavigatedEventArgs(new Uri("file://" + wizFileInfo.FullName)));
            }
        }


        /// <summary>
        /// Loads the branch's nav ID from the wizard file of the entry that owns the branch. An
        /// arrow branch points at the current entry.
        /// </summary>
        private void Wiz_NavButton_Click(System.Object sender, EventArgs e)
        {
            WizardNavigation.WizardBranchEntry nextBranch = (WizardNavigation.WizardBranchEntry)((GlassButton)sender).Tag;
            FileInfo wizFileInfo = GetWizardFileInfo(nextBranch.wizardNavEntry.wizard.wizardHTMLFile);
            NavigateWizardToContent(wizardBrowser, wizFileInfo, nextBranch.navID);
        }


        private void Wiz_Entry_Click(System.Object sender, EventArgs e)
        {
            // Each wizard menu item carries its WizardEntry in Tag. Items without one do nothing.
            WizardNavigation.WizardEntry we = (WizardNavigation.WizardEntry)((ToolStripMenuItem)sender).Tag;
            if (we != null)
            {
                ShowWizardPanel(we.wizardTitle, we.wizardHTMLFile, we.startNavID);
            }
        }


        /// <summary>
        /// The newest history item is the page on screen. Both it and the page before are popped,
        /// because wb_Navigated pushes the target again when it loads. With fewer than two items
        /// there is nothing to go back to.
        /// </summary>
        private void Wiz_BackButton_Click(object sender, EventArgs e)
        {
            if (wizardIDHistory.Count > 1)
            {
                string lastWizardHTML = wizardIDHistory[wizardIDHistory.Count - 1].wizardHTML;
                string lastWizardNavID = wizardIDHistory[wizardIDHistory.Count - 1].wizardNavID;
                wizardIDHistory.RemoveAt(wizardIDHistory.Count - 1);
                string wizardHTML = wizardIDHistory[wizardIDHistory.Count - 1].wizardHTML;
                string wizardNavID = wizardIDHistory[wizardIDHistory.Count - 1].wizardNavID;
                wizardIDHistory.RemoveAt(wizardIDHistory.Count - 1);
                if (!String.IsNullOrEmpty(wizardHTML) && !String.IsNullOrEmpty(wizardNavID))
                {
                    WizardNavigation.WizardNavigationEntry wizNavEntry = wiz.GetWizardNavigationEntry(wizardHTML, wizardNavID);
                    if (wizNavEntry != null && wizNavEntry.HasIteration())
                    {
                        WizardNavigation.WizardVariable varIteratorVar = wizNavEntry.GetIteratorVariable(wizNavEntry.iteratorName);
                        if (varIteratorVar != null)
                        {
                            int iteratorValue = (int)varIteratorVar.value;
                            // wb_Navigated advanced the target's iterator once for each render.
                            // Coming from another entry, one step back undoes the target's last
                            // advance. Within the same entry a second step is needed to reach the
                            // previous item. For example, value 2 becomes 0, the value the
                            // previous page was drawn with.
                            if (lastWizardHTML != wizardHTML || lastWizardNavID != wizardNavID)
                            {
                                varIteratorVar.value = iteratorValue - 1;
                            }
                            else
                            {
                                varIteratorVar.value = iteratorValue - 2;
                            }
                            // Clamps at zero so rewinding never produces a negative list index.
                            if ((int)varIteratorVar.value < 0)
                            {
                                varIteratorVar.value = 0;
                            }
                        }
                    }
                    FileInfo wizFileInfo = GetWizardFileInfo(wizardHTML);
                    NavigateWizardToContent(wizardBrowser, wizFileInfo, wizardNavID);
                }
            }
        }


        /// <summary>
        /// Opens the wizard side panel at the given content. A missing or empty file path leaves
        /// the panel as it is, and a missing file is logged by GetWizardFileInfo.
        /// </summary>
        public void ShowWizardPanel(string title, string wizardHTML, string wizardContentID)
        {
            FileInfo wizFileInfo = GetWizardFileInfo(wizardHTML);
            if (wizFileInfo != null && wizFileInfo.Exists)
            {
                mainSplitContainer.Panel2Collapsed = false;
                wizardTitleLabel.Text = title;
                NavigateWizardToContent(wizardBrowser, wizFileInfo, wizardContentID);
            }
        }


        public void HideWizardPanel()
        {
            mainSplitContainer.Panel2Collapsed = true;
        }

        /// <summary>
        /// Closing forgets the wizard's history, iterator positions and variables, so the next
        /// wizard starts fresh. The resize handler is called to lay the form out again without the
        /// panel.
        /// </summary>
        private void closeWizardButton_Click(object sender, EventArgs e)
        {
            wizardIDHistory.Clear();
            wiz.ResetAllNavEntryIterators();
            wiz.ClearAllVariables();
            HideWizardPanel();
            frmTallySystem_Resize(sender, e);
        }


        /// <summary>
        /// Reloads the page named in the browser's Tag. The newest history item is popped and its
        /// iterator moved back one, because the reload pushes it again and advances once more.
        /// Without this the list would skip an item.
        /// </summary>
        private void refreshWizardButton_Click(object sender, EventArgs e)
        {
            if (wizardBrowser != null)
            {
                WizardNavigation.WizardHistory wizHist = (WizardNavigation.WizardHistory)wizardBrowser.Tag;
                // The history is empty while the page's nav ID was not found in its file.
                if (wizHist != null && wizardIDHistory.Count > 0)
                {
                    string wizardHTML = wizardIDHistory[wizardIDHistory.Count - 1].wizardHTML;
                    string wizardNavID = wizardIDHistory[wizardIDHistory.Count - 1].wizardNavID;
                    wizardIDHistory.RemoveAt(wizardIDHistory.Count - 1);
                    if (!String.IsNullOrEmpty(wizardNavID))
                    {
                        WizardNavigation.WizardNavigationEntry wizNavEntry = wiz.GetWizardNavigationEntry(wizardHTML, wizardNavID);
                        if (wizNavEntry != null && wizNavEntry.HasIteration())
                        {
                            WizardNavigation.WizardVariable varIteratorVar = wizNavEntry.GetIteratorVariable(wizNavEntry.iteratorName);
                            if (varIteratorVar != null)
                            {
                                int iteratorValue = (int)varIteratorVar.value;
                                varIteratorVar.value = iteratorValue - 1;
                                if ((int)varIteratorVar.value < 0)
                                {
                                    varIteratorVar.value = 0;
                                }
                            }
                        }
                    }
                    FileInfo wizFileInfo = GetWizardFileInfo(wizHist.wizardHTML);
                    NavigateWizardToContent(wizardBrowser, wizFileInfo, wizHist.wizardNavID);
                }
            }
        }


        /// <summary>
        /// Runs one wizard operation for an entry and returns false only when it throws or, for
        /// EXPAND_TREE, when the top tree node is missing. Other operation types do nothing here
        /// and return true.
        /// </summary>
        private bool ProcessNavigationOperation(WizardNavigation.WizardNavigationEntry navEntry, WizardNavigation.WizardNavOperation n)
        {
            if (n.navOpParams.miscParams != null)
            {
                for (int j = 0; j < n.navOpParams.miscParams.Length; j++)
                {
                    // Variable names are substituted into the operation's own fields and written
                    // back, so later runs of the same operation see the substituted text.
                    n.navOpParams.miscParams[j] = navEntry.wizard.SubstituteStringWithVariables(n.navOpParams.miscParams[j]);
                }
            }
            n.navOpParams.subNodes = navEntry.wizard.SubstituteStringWithVariables(n.navOpParams.subNodes);
            n.navOpParams.taggedNodes = navEntry.wizard.SubstituteStringWithVariables(n.navOpParams.taggedNodes);

            // Handle Variable Defintion
            if (n.navOp == WizardNavigation.NavigationOperation.DEFINE_VARIABLE)
            {
                // Each condition parameter of the form "Namespace.Type.Member" is parsed into an
                // enum value, stopping at the first empty one. Type.GetType with a name that is
                // not assembly-qualified resolves only types in the calling assembly or the core
                // library; unresolved names leave a null slot.
                object[] parameters = new object[n.navOpParams.conditionParams.Length];
                for (int i = 0; i < n.navOpParams.conditionParams.Length; i++)
                {
                    string value = n.navOpParams.conditionParams[i];
                    if (String.IsNullOrEmpty(value))
                    {
                        break;
                    }

                    int index = value.LastIndexOf('.');
                    if (index > 0)
                    {
                        string className = value.Substring(0, index);
                        string enumName = value.Substring(index + 1);

                        Type type = Type.GetType(className);
                        if (type != null)
                        {
                            parameters[i] = Enum.Parse(type, enumName);
                        }
                    }
                }

                try
                {
                    IList list = GetTableDatasource((TableType)Enum.Parse(typeof(TableType), n.navOpParams.tableName), n.navOpParams.tableParam);
                    List<string> matchingproperties = new List<string>();
                    if (!String.IsNullOrEmpty(n.navOpParams.conditionExpr))
                    {
                        // Filters the table's rows with a Dynamic LINQ expression whose @0 to @4
                        // are the first five parsed parameters. conditionParams therefore needs at
                        // least five slots.
                        foreach (var o in list.AsQueryable().Where(n.navOpParams.conditionExpr, parameters[0], parameters[1], parameters[2], parameters[3], parameters[4]))
                        {
                            if (o != null)
                            {
                                matchingproperties.Add(o.ToString());
                            }
                        }
                    }
                    else
                    {
                        foreach (var o in list)
                        {
                            if (o != null)
                            {
                                matchingproperties.Add(o.ToString());
                            }
                        }
                    }

                    // The variable becomes the list of each kept row's ToString text, null rows
                    // skipped. Any failure is logged, and the operation reports false.
                    navEntry.wizard.AddVariable(n.navOpParams.varName, matchingproperties);
                }
                catch (Exception e)
                {
                    Trace.WriteException(e, false);
                    return false;
                }
            }
            // Handle list combining
            else if (n.navOp == WizardNavigation.NavigationOperation.COMBINE_LISTS)
            {
                if (!String.IsNullOrEmpty(n.navOpParams.varName) && !String.IsNullOrEmpty(n.navOpParams.listNames))
                {
                    // Concatenates the named list variables in their order, keeping duplicates.
                    // Unknown names are skipped, and each value must be a List<string>.
                    string[] lists = n.navOpParams.listNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    List<string> combinedStringList = new List<string>();
                    foreach (string list in lists)
                    {
                        WizardNavigation.WizardVariable var = navEntry.wizard.GetVariable(list);
                        if (var != null)
                        {
                            combinedStringList.AddRange((List<string>)var.value);
                        }
                    }
                    navEntry.wizard.AddVariable(n.navOpParams.varName, combinedStringList);
                }
            }
            else if (n.navOp == WizardNavigation.NavigationOperation.SHOW_MENU_TAB)
            {
                if (!String.IsNullOrEmpty(n.navOpParams.tabName))
                {
                    try
                    {
                        // The tab name is parsed as a TreeListType whose numeric value is used as
                        // the tab index. The enum order must therefore match the tab order; an
                        // index out of range throws and is caught below.
                        TreeListType tabIndex = (TreeListType)Enum.Parse(typeof(TreeListType), n.navOpParams.tabName);

                        areaSelectionTab.SelectedIndex = (int)tabIndex;
                    }
                    catch (Exception e)
                    {
                        Trace.WriteException(e, false);
                        return false;
                    }
                }
            }
            else if (n.navOp == WizardNavigation.NavigationOperation.EXPAND_TREE)
            {
                if (!String.IsNullOrEmpty(n.navOpParams.tabName) && !String.IsNullOrEmpty(n.navOpParams.subNodes))
                {
                    try
                    {
                        // Follows the comma-separated subNodes as node keys, one tree level each,
                        // expanding as it goes. Find with false looks only at direct children.
                        MultiselectTreeView treeView = GetTreeView((TreeListType)Enum.Parse(typeof(TreeListType), n.navOpParams.tabName));

                        // resolve subNodes
                        TreeNode parentNode = null;
                        string[] levelNodes = n.navOpParams.subNodes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (levelNodes.Length > 0)
                        {
                            TreeNode[] nodesFound = treeView.Nodes.Find(levelNodes[0], false);
                            // The top level must exist or the operation fails. A missing deeper
                            // level just stops at the deepest node already found.
                            if (nodesFound.Length == 0)
                            {
                                // This means we failed to find the layout element that we are looking for.
                                return false;
                            }
                            parentNode = nodesFound[0];
                            parentNode.Expand();

                            for (int i = 1; i < levelNodes.Length; i++)
                            {
                                TreeNode[] childNodes = parentNode.Nodes.Find(levelNodes[i], false);
                                if (childNodes.Length == 0)
                                    break;
                                parentNode = childNodes[0];
                                parentNode.Expand();
                            }
                        }

                        // Expands, for each tag, the first child of the deepest node reached whose
                        // Tag text equals it. Tags with no match are ignored.
                        string[] taggedNodes = n.navOpParams.taggedNodes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (taggedNodes.Length > 0 && parentNode != null)
                        {
                            foreach (string tag in taggedNodes)
                            {
                                foreach (TreeNode cn in parentNode.Nodes)
                                {
                                    if (cn.Tag != null && cn.Tag.ToString() == tag)
                                    {
                                        cn.Expand();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteException(e, false);
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion
        #region --------- Background Backup Task Results Polling ---------
        /// <summary>
        /// Adds one to the failed-backup count and shows it with a warning icon on the status bar,
        /// for example "Config backup failed for 3 TSI(s)..." after the third call. Calls from
        /// other threads are run on the UI thread with Invoke, which waits for the update.
        /// </summary>
        private void AddFailedStatusToBackupStatusToolbar()
        {
            if (!InvokeRequired)
            {
                backupProgressLabel.Image = TallyConsoleApplication.Properties.Resources.warning_icon;
                backupProgressLabel.BorderStyle = Border3DStyle.SunkenOuter;
                backupProgressLabel.BorderSides = ToolStripStatusLabelBorderSides.Left;
                // The count is raised and its text set under updateBackupStatusBarLock, so each
                // call adds exactly one to the number shown.
                lock (updateBackupStatusBarLock)
                {
                    backupStatusBarItemCount++;
                    backupProgressLabel.Text = "Config backup failed for " + backupStatusBarItemCount.ToString() + " TSI(s)...";
                }
            }
            else
            {
                // Redirect call to UI thread
                Invoke(new MethodInvoker(AddFailedStatusToBackupStatusToolbar));
            }
        }
        #endregion



    }
}
