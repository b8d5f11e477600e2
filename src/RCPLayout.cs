namespace TallyConsoleApplication
{
    /// <summary>
    /// A named layout of remote control panels.
    /// </summary>
    public class RCPLayout : LayoutTable
    {
        /// <summary>
        /// The panel on this layout that drives the device, or null.
        /// </summary>
        public RCPPanelObject GetRCPPanelObject(RCPDevice device)
        {
            foreach (LayoutObject o in Layout.GridObjects)
            {
                RCPPanelObject panel = o as RCPPanelObject;
                if (panel != null && panel.GetRCPPanel() == device)
                {
                    return panel;
                }
            }
            return null;
        }

        /// <summary>
        /// The highest panel ID on any RCP layout; 0 when there is no panel.
        /// </summary>
        public static int GetLargestPanelID()
        {
            int largest = 0;
            foreach (RCPLayout layout in Tables.RCPLayoutList)
            {
                foreach (LayoutObject o in layout.Layout.GridObjects)
                {
                    RCPPanelObject panel = o as RCPPanelObject;
                    if (panel != null && panel.PanelID > largest)
                    {
                        largest = panel.PanelID;
                    }
                }
            }
            return largest;
        }
    }
}
