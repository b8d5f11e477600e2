/*
 * Holds the string names for node kinds and builds and parses the composite names used as table
 * entries. Generate writes one name as "tab=..; src=..; dest=..", GenerateMultiNode joins several
 * with '|', and ReadMultiNode splits on '|' and hands each part to Read, which recovers the three
 * fields. ConvertToDragDropType and ConvertFromDragDropType translate between node kind names and
 * DragDropObjectType values through two separate switches that do not cover the same set of kinds.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// This class generates a proper table entry name string from it's respective type and list

    /// </summary>
    public class NodeName
    {
        /// <summary>
        /// Tab names; LAYOUT_TYPE and LAYOUT_NODE hold the same text, so a string comparison cannot
        /// tell them apart.
        /// </summary>
        public const string HARDWARE_TYPE = "Hardware";
        public const string INPUTOUTPUT_TYPE = "Inputs&Outputs";
        public const string SIGNALSRC_TYPE = "Signals&Sources";
        public const string LAYOUT_TYPE = "Layout";
        public const string GPI_TYPE = "ParallelInputs";
        public const string EXPRESSION_TYPE = "Expressions";

        #region User Objects
        public const string PORTS_SWR_NODE = "PortsSWR";
        public const string PORTS_UMD_NODE = "PortsUMD";
        public const string PORTS_GPI_NODE = "PortsGPI";
        public const string PORTS_RTR_NODE = "PortsRTR";
        public const string PORTS_CPANEL_NODE = "PortsCPanel";
        public const string SWR_NODE = "SWR";
        public const string UMD_NODE = "UMD";
        public const string LED_NODE = "CPanelLED";
        public const string GPIOUT_NODE = "GPIOUT";
        #endregion
        #region Resource definitions
        public const string GPI_DEVICE_NODE = "GPI";
        public const string PARALLEL_4211_DEVICE_NODE = "Parallel4211Device";
        public const string PARALLEL_4212_DEVICE_NODE = "Parallel4212Device";
        public const string RCP_DEVICE_NODE = "RCPDevice";
        public const string VGPI_DEVICE_NODE = "VirtualGPIDevice";
        public const string GPI_INPUT_NODE = "GPIInput";


        #endregion
        #region I/O
        public const string SIGNAL_NODE = "Signal"; // ok
        public const string RESOURCE_ITEM_IN_NODE = "ResourceItemIn"; // ok
        public const string RESOURCE_ITEM_OUT_NODE = "ResourceItemOut";// ok
        public const string TALLY_AREA_NODE = "TallyArea";// ok
        public const string TALLY_TYPE_NODE = "TallyType";

        #endregion
        #region Expressions
        public const string GPI_EXPRESSION_NODE = "GPIExpression";
        public const string UMD_EXPRESSION_NODE = "UMDExpression";
        public const string LED_EXPRESSION_NODE = "RCPLEDExpression";
        public const string GLOBAL_EXPRESSION_NODE = "GlobalExpression";
        public const string OUTPUT_CONTROL_EXP_NODE = "OutputControlExpression";
        public const string SOURCE_NODE = "Source"; // ok
        public const string DEST_NODE = "Destination"; // ok
        public const string INPUT_DEFINITION_NODE = "InputDefinition"; // ok

        #endregion
        #region layout definition
        public const string LAYOUT_NODE = "Layout";
        public const string RCP_MACRO_NODE = "RCPMacro";
        public const string RCP_BUTTON_GROUPS_NODE = "RCPButtonGroups";
        public const string RCP_BUTTON_GROUPS_PROP_NODE = "RCPButtonGroupProperties";
        #endregion
        #region Tally Map
        public const string TALLY_MAP_INPUTS_NODE = "TallyMapInputs";
        #endregion

        public const string GENERIC = "Generic";
        public const string RCP_BUTTON = "RCPButton";
        public const string RCP_PANEL = "RCPPanel";



        /// <summary>
        /// Produces the text that Read parses; Read trims each part, so the spaces after the
        /// semicolons drop out. Values that contain ';', '=' or '|' will not read back as written.
        /// </summary>
        public static string Generate(string tab, string source, string destNodeName)
        {
            return string.Format("tab={0}; src={1}; dest={2}", tab, source, destNodeName);
        }
        public static string GenerateMultiNode(string[] nodeNameStrings)
        {
            // The separator is added only once retVal is non-empty, so ["a","b"] gives "a|b" but
            // ["", "b"] gives "b", and an empty array gives "". A null entry appends no text,
            // since string concatenation treats null as empty.
            string retVal = "";
            for (int ls = 0; ls < nodeNameStrings.Length; ls++)
            {
                if (retVal != "")
                {
                    retVal += "|";
                }
                retVal += nodeNameStrings[ls];
                
            }
            return retVal;
        }

        /// <summary>
        /// Reverses GenerateMultiNode; a null argument throws, because Split is called on it
        /// directly.
        /// </summary>
        public static List<NodeNameStruct> ReadMultiNode(string nodeName)
        {

            // Every piece becomes one struct, even an empty piece: "" or a trailing '|' yields an
            // entry whose fields are all null.
            string[] nodeNames = nodeName.Split(new char[] {'|'});
            List<NodeNameStruct> retVal = new List<NodeNameStruct>();
            foreach (string n in nodeNames)
            {
                NodeNameStruct tmp = Read(n);
                retVal.Add(tmp);
            }
            return retVal;
        }
        /// <summary>
        /// Fields that Read finds no key for stay null.
        /// </summary>
        public struct NodeNameStruct
        {
            public string tab;
            public string source;
            public string destNodeName;
        }

        public static NodeNameStruct Read(string nodeName)
        {
            // Each ';' part is trimmed and split on '='. Only parts with exactly one '=' are used,
            // keys match case-sensitively, and unknown keys are ignored. For "tab=Layout; src=UMD;
            // dest=x" this gives tab "Layout", source "UMD" and destNodeName "x", and a repeated
            // key keeps its last value.
            string[] crumbs = nodeName.Split(new char[] { ';' });
            NodeNameStruct retVal = new NodeNameStruct();
            for(int l = 0; l < crumbs.Length; l++)
            {
                string[] smallerCrumbs = crumbs[l].Trim().Split(new char[] { '=' });
                if (smallerCrumbs.Length == 2)
                {
                    if (smallerCrumbs[0] == "tab")
                    {
                        retVal.tab = smallerCrumbs[1].ToString();
                    }
                    if (smallerCrumbs[0] == "src")
                    {
                        retVal.source = smallerCrumbs[1].ToString();
                    }
                    if (smallerCrumbs[0] == "dest")
                    {
                        retVal.destNodeName = smallerCrumbs[1].ToString();
                    }
                }
            }
            return retVal;
        }

        public static DragDropObjectType ConvertToDragDropType(String nodeName)
        {
            // Matches the exact, case-sensitive node name. Any other name returns UNKNOWN,
            // including RCP_MACRO_NODE and TALLY_MAP_INPUTS_NODE, which ConvertFromDragDropType
            // does produce.
            switch (nodeName)
            {
                case RESOURCE_ITEM_IN_NODE: return DragDropObjectType.RESOURCE_IN_IOSPEC;
                case RESOURCE_ITEM_OUT_NODE: return DragDropObjectType.RESOURCE_OUT_IOSPEC;
                case SOURCE_NODE: return DragDropObjectType.SOURCE;
                case INPUT_DEFINITION_NODE: return DragDropObjectType.INPUT_DEVICE_DEFINITION;
                case DEST_NODE: return DragDropObjectType.DESTINATION;
                case SIGNAL_NODE: return DragDropObjectType.SIGNAL;
                case TALLY_AREA_NODE: return DragDropObjectType.TALLY_AREA;
                case TALLY_TYPE_NODE: return DragDropObjectType.TALLY_TYPE;
                case PORTS_CPANEL_NODE: return DragDropObjectType.CPANEL_DEVICE_PORT;
                case PORTS_GPI_NODE: return DragDropObjectType.GPI_DEVICE_PORT;
                case PORTS_RTR_NODE: return DragDropObjectType.ROUTER_DEVICE_PORT;
                case PORTS_SWR_NODE: return DragDropObjectType.SWITCHER_DEVICE_PORT;
                case PORTS_UMD_NODE: return DragDropObjectType.UMD_DEVICE_PORT;
                case GPI_INPUT_NODE: return DragDropObjectType.GPI_INPUTS;
                case OUTPUT_CONTROL_EXP_NODE: return DragDropObjectType.OUTPUT_CTL_EXPRESSION;
                // A global expression node maps to SUBROUTINE, and ConvertFromDragDropType maps
                // SUBROUTINE back to it.
                case GLOBAL_EXPRESSION_NODE: return DragDropObjectType.SUBROUTINE;
                case GPI_EXPRESSION_NODE: return DragDropObjectType.GPI_EXPRESSION;
                case UMD_EXPRESSION_NODE: return DragDropObjectType.UMD_EXPRESSION;
                case LED_EXPRESSION_NODE: return DragDropObjectType.LED_EXPRESSION;
                // The display unit kind is named by UMD_NODE in both directions.
                case UMD_NODE: return DragDropObjectType.DISPLAY_UNIT;
                // The PARALLEL_4211_DEVICE, PARALLEL_4212_DEVICE, RCP_DEVICE and RCP_BUTTON_GROUP
                // types have no case in ConvertFromDragDropType, so converting them back gives
                // GENERIC rather than the node name.
                case PARALLEL_4211_DEVICE_NODE: return DragDropObjectType.PARALLEL_4211_DEVICE;
                case PARALLEL_4212_DEVICE_NODE: return DragDropObjectType.PARALLEL_4212_DEVICE;
                case RCP_DEVICE_NODE: return DragDropObjectType.RCP_DEVICE;
                case RCP_BUTTON_GROUPS_NODE: return DragDropObjectType.RCP_BUTTON_GROUP;
                case GPIOUT_NODE: return DragDropObjectType.GPI_OUTPUTS;
                case LED_NODE: return DragDropObjectType.LED_OUTPUTS;

                default: return DragDropObjectType.UNKNOWN;
            }
        }


        public static string ConvertFromDragDropType(DragDropObjectType ddType)
        {
            // Any type without a case, UNKNOWN among them, becomes GENERIC; ConvertToDragDropType
            // has no GENERIC case, so that name turns into UNKNOWN again.
            switch (ddType)
            {
                case DragDropObjectType.RESOURCE_IN_IOSPEC: return RESOURCE_ITEM_IN_NODE;
                case DragDropObjectType.RESOURCE_OUT_IOSPEC: return RESOURCE_ITEM_OUT_NODE;
                case DragDropObjectType.SOURCE: return SOURCE_NODE;
                case DragDropObjectType.INPUT_DEVICE_DEFINITION: return INPUT_DEFINITION_NODE;
                case DragDropObjectType.DESTINATION: return DEST_NODE;
                case DragDropObjectType.SIGNAL: return SIGNAL_NODE;
                case DragDropObjectType.TALLY_AREA: return TALLY_AREA_NODE;
                case DragDropObjectType.TALLY_TYPE: return TALLY_TYPE_NODE;
                case DragDropObjectType.CPANEL_DEVICE_PORT: return PORTS_CPANEL_NODE;
                case DragDropObjectType.GPI_DEVICE_PORT: return PORTS_GPI_NODE;
                case DragDropObjectType.ROUTER_DEVICE_PORT: return PORTS_RTR_NODE;
                case DragDropObjectType.SWITCHER_DEVICE_PORT: return PORTS_SWR_NODE;
                case DragDropObjectType.UMD_DEVICE_PORT: return PORTS_UMD_NODE;
                case DragDropObjectType.GPI_INPUTS: return GPI_INPUT_NODE;
                case DragDropObjectType.OUTPUT_CTL_EXPRESSION: return OUTPUT_CONTROL_EXP_NODE;
                case DragDropObjectType.SUBROUTINE: return GLOBAL_EXPRESSION_NODE;
                case DragDropObjectType.GPI_EXPRESSION: return GPI_EXPRESSION_NODE;
                case DragDropObjectType.UMD_EXPRESSION: return UMD_EXPRESSION_NODE;
                case DragDropObjectType.LED_EXPRESSION: return LED_EXPRESSION_NODE;
                case DragDropObjectType.DISPLAY_UNIT: return UMD_NODE;
                // RCP_MACRO and TALLY_MAP_INPUTS are converted only in this direction.
                case DragDropObjectType.RCP_MACRO: return RCP_MACRO_NODE;
                case DragDropObjectType.GPI_OUTPUTS: return GPIOUT_NODE;
                case DragDropObjectType.LED_OUTPUTS: return LED_NODE;
                case DragDropObjectType.TALLY_MAP_INPUTS: return TALLY_MAP_INPUTS_NODE;
                    
                default: return GENERIC;

            }
        }

    }


}
