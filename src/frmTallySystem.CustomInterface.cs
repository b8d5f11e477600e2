using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Main window: a custom interface file, as the Custom Interface Manager (frmCustomInterface)
    /// saves it, applied to the menus, the tree tabs and the table columns.
    /// </summary>
    public partial class frmTallySystem
    {
        #region Custom interface

        /// <summary>
        /// The grid each table section of the file hides columns of. Sections of one grid (the
        /// three control expression tables, the resource items of each device) share its pages.
        /// </summary>
        private static readonly Dictionary<string, GridType> customInterfaceGrids = new Dictionary<string, GridType>
        {
            { "tally system interface units", GridType.TSI_SYSTEMS },
            { "comm port setup", GridType.PORT_DEVICE },
            { "display devices", GridType.UMD_DEVICE },
            { "parallel devices", GridType.PARALLEL_DEVICE_INTERFACE },
            { "gpi/rcp outputs", GridType.GPI_OUTPUT },
            { "interconnects", GridType.SIGNALS },
            { "sources", GridType.SOURCE },
            { "input definitions", GridType.INPUT_DEFINITIONS },
            { "destinations", GridType.DESTINATION },
            { "resource items", GridType.RESOURCE_IO_ITEMS },
            { "tally areas", GridType.TALLY_AREAS_LIST },
            { "layout information", GridType.MONITOR_WALL },
            { "rcp button groups", GridType.RCP_BUTTON_GROUPS },
            { "rcp macro definitions", GridType.RCP_MACRO_DEFINITIONS },
            { "tally map inputs", GridType.TALLY_MAP_INPUTS },
            { "umd control expressions", GridType.STATUS_DEVICE_EXPRESSION },
            { "gpi control expressions", GridType.STATUS_DEVICE_EXPRESSION },
            { "rcp control expressions", GridType.STATUS_DEVICE_EXPRESSION },
            { "crosspoint control expressions", GridType.OUTPUT_CONTROL },
            { "subroutines", GridType.GLOBAL_EXPRESSION }
        };

        /// <summary>
        /// Applies a custom interface file: in [menu] a key set to False hides the menu item of
        /// that Name, in [tabs] it removes the tree tab of that Name, and in a table section the
        /// Nth hide_columns line lists the grid columns (by index) that the grid's page N hides.
        /// Nothing changes for an empty name or a missing file; a file that cannot be read is
        /// reported.
        /// </summary>
        public void ApplyCustomInterface(string file)
        {
            if (String.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return;
            }

            try
            {
                string[] lines = File.ReadAllLines(file).Select(l => l.Trim()).ToArray();

                Dictionary<DynamicTableGridView, List<List<int>>> pages = new Dictionary<DynamicTableGridView, List<List<int>>>();
                string section = "";
                int page = 0;
                foreach (string line in lines)
                {
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        section = line.Substring(1, line.Length - 2);
                        page = 0;
                        continue;
                    }
                    string[] keyValue = line.Split('=');
                    if (line.StartsWith(";") || keyValue.Length != 2)
                    {
                        continue;
                    }

                    if (section == "menu" && !bool.Parse(keyValue[1]))
                    {
                        // Files keep "--MRUMenuItem--" and "navigateToLeftControlToolStrip MenuItem".
                        string name = keyValue[0].Replace(" ", "").Trim('-');
                        foreach (ToolStripItem item in GetAllMenuItems(MainMenuStrip.Items).Where(i => i.Name == name))
                        {
                            item.Visible = false;
                        }
                    }
                    else if (section == "tabs" && !bool.Parse(keyValue[1]))
                    {
                        areaSelectionTab.TabPages.RemoveByKey(keyValue[0]);
                    }
                    else if (keyValue[0] == "hide_columns")
                    {
                        DynamicTableGridView grid = GetCustomInterfaceGrid(section);
                        if (grid != null)
                        {
                            if (!pages.ContainsKey(grid))
                            {
                                pages[grid] = new List<List<int>>();
                            }
                            if (pages[grid].Count <= page)
                            {
                                pages[grid].Add(new List<int>());
                            }
                            foreach (string column in keyValue[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                pages[grid][page].Add(Convert.ToInt32(column.Trim()));
                            }
                        }
                        page++;
                    }
                }

                foreach (KeyValuePair<DynamicTableGridView, List<List<int>>> p in pages)
                {
                    p.Key.SetExclusionPages(p.Value.Select(hidden => hidden.ToArray()).ToList());
                }
            }
            catch (Exception ex)
            {
                Trace.WriteException(ex, false);
                MessageBox.Show("Error while applying custom interface file " + file + "\nReason: " + ex.Message, "Custom Interface",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The items of the menus and of all their submenus (Mono's Items.Find does not look into
        /// submenus).
        /// </summary>
        private static IEnumerable<ToolStripItem> GetAllMenuItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                yield return item;
                ToolStripDropDownItem menu = item as ToolStripDropDownItem;
                if (menu != null)
                {
                    foreach (ToolStripItem inner in GetAllMenuItems(menu.DropDownItems))
                    {
                        yield return inner;
                    }
                }
            }
        }

        /// <summary>
        /// The grid of a table section; null for a section without one (the layout trees, GPI/RCP
        /// inputs).
        /// </summary>
        private static DynamicTableGridView GetCustomInterfaceGrid(string section)
        {
            GridType type;
            if (customInterfaceGrids.TryGetValue(section, out type))
            {
                return GetGridView(type);
            }
            if (section.StartsWith("resource input items - device ") || section.StartsWith("resource output items - device "))
            {
                return GetGridView(GridType.RESOURCE_IO_ITEMS);
            }
            return null;
        }

        #endregion
    }
}
