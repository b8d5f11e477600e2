using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The session's tables: every list the grids edit, with lookups by name and the add and
    /// remove operations that keep the owning rows' lookup hashtables in step. Ports are kept in
    /// PortDeviceList and TSI units in TSISystemList.
    /// </summary>
    public static class Tables
    {
        #region Displays and interface devices

        public static SortableBindingList<UMDDevice> umdDeviceList = NewList<UMDDevice>();
        public static SortableBindingList<Parallel4211Device> interfaceDevice4211List = NewList<Parallel4211Device>();
        public static SortableBindingList<Parallel4212Device> interfaceDevice4212List = NewList<Parallel4212Device>();
        public static SortableBindingList<RCPDevice> interfaceDeviceRCPList = NewList<RCPDevice>();
        public static SortableBindingList<VirtualGPIDevice> interfaceDeviceVGPIList = NewList<VirtualGPIDevice>();
        public static SortableBindingList<GPIOutputUnit> gpiOutList = NewList<GPIOutputUnit>();
        public static SortableBindingList<CPanel> controlPanelList = NewList<CPanel>();

        #endregion

        #region Signals, sources and destinations

        public static SortableBindingList<Interconnect> signalList = NewList<Interconnect>();
        public static SortableBindingList<Source> sourceList = NewList<Source>();
        public static SortableBindingList<InputDefinition> inputDefinitionList = NewList<InputDefinition>();
        public static SortableBindingList<Destination> destList = NewList<Destination>();
        public static SortableBindingList<TopologyObject> switcherRouterDeviceList = NewList<TopologyObject>();

        #endregion

        #region Tally areas

        public static SortableBindingList<TallyArea> legacyTallyAreaList = NewList<TallyArea>();
        public static SortableBindingList<TallyArea> multiCRTallyAreaList = NewList<TallyArea>();
        public static SortableBindingList<TallyType> tallyTypeList = NewList<TallyType>();

        #endregion

        #region Layouts

        public static SortableBindingList<MonitorWall> monitorWallList = NewList<MonitorWall>();
        public static SortableBindingList<RCPLayout> RCPLayoutList = NewList<RCPLayout>();
        public static SortableBindingList<RCPButtonGroup> RCPButtonGroupList = NewList<RCPButtonGroup>();
        public static SortableBindingList<RCPMacroDefinition> RCPMacroDefinitionList = NewList<RCPMacroDefinition>();
        public static SortableBindingList<TallyMap> tallyMapList = NewList<TallyMap>();

        #endregion

        #region Expressions

        public static FilterBindingList<StatusDeviceControlExpression> UMDControlExp = NewFilterList<StatusDeviceControlExpression>();
        public static FilterBindingList<StatusDeviceControlExpression> GPIControlExp = NewFilterList<StatusDeviceControlExpression>();
        public static FilterBindingList<StatusDeviceControlExpression> LEDControlExp = NewFilterList<StatusDeviceControlExpression>();
        public static FilterBindingList<ControlExpression> outputControlExpList = NewFilterList<ControlExpression>();
        public static FilterBindingList<GlobalExpression> globalExpList = NewFilterList<GlobalExpression>();
        public static SortableBindingList<ExtendedGlobalTable> extendedGlobalExpList = NewList<ExtendedGlobalTable>();

        #endregion

        #region Creating and clearing

        private static SortableBindingList<T> NewList<T>()
        {
            SortableBindingList<T> l = new SortableBindingList<T>();
            l.AllowEdit = true;
            l.AllowNew = true;
            l.AllowRemove = true;
            return l;
        }

        private static FilterBindingList<T> NewFilterList<T>()
        {
            FilterBindingList<T> l = new FilterBindingList<T>();
            l.AllowEdit = true;
            l.AllowNew = true;
            l.AllowRemove = true;
            return l;
        }

        /// <summary>
        /// Empties every table, the port lists and the TSI unit list, as for a new session.
        /// </summary>
        public static void ClearAllTables()
        {
            IList[] lists =
            {
                umdDeviceList, interfaceDevice4211List, interfaceDevice4212List, interfaceDeviceRCPList,
                interfaceDeviceVGPIList, gpiOutList, controlPanelList, signalList, sourceList,
                inputDefinitionList, destList, switcherRouterDeviceList, legacyTallyAreaList,
                multiCRTallyAreaList, tallyTypeList, monitorWallList, RCPLayoutList, RCPButtonGroupList,
                RCPMacroDefinitionList, tallyMapList, UMDControlExp, GPIControlExp, LEDControlExp,
                outputControlExpList, globalExpList, extendedGlobalExpList
            };
            foreach (IList list in lists)
            {
                list.Clear();
            }
            PortDeviceList.Clear();
            TSISystemList.tsiSystemList.Clear();
        }

        #endregion

        #region Adding and removing rows

        /// <summary>
        /// Adds a row to a table. A row added to a GPI output unit's, a control panel's or an
        /// interface device's own list also goes into that owner's lookup hashtables.
        /// </summary>
        public static void Add(IList list, TableEntry e)
        {
            list.Add(e);
            Hashtable pkHash, nameHash;
            if (GetOwnerHashes(list, out pkHash, out nameHash))
            {
                AddToHashes(pkHash, nameHash, e);
            }
        }

        /// <summary>
        /// Adds a row to a list and to the given hashtables, keyed by its primary key and name.
        /// </summary>
        public static void Add<T>(SortableBindingList<T> list, Hashtable pkHash, Hashtable nameHash, T e) where T : TableEntry
        {
            list.Add(e);
            AddToHashes(pkHash, nameHash, e);
        }

        /// <summary>
        /// Removes a table row, and drops it from its owner's lookup hashtables.
        /// </summary>
        public static void RemoveAt(IList list, int index)
        {
            object e = list[index];
            list.RemoveAt(index);
            Hashtable pkHash, nameHash;
            if (e is TableEntry && GetOwnerHashes(list, out pkHash, out nameHash))
            {
                RemoveFromHashes(pkHash, nameHash, (TableEntry)e);
            }
        }

        private static void AddToHashes(Hashtable pkHash, Hashtable nameHash, TableEntry e)
        {
            if (pkHash != null && e.PrimaryKey != null)
            {
                pkHash[e.PrimaryKey] = e;
            }
            if (nameHash != null && e.Name != null)
            {
                nameHash[e.Name] = e;
            }
        }

        /// <summary>
        /// A key is dropped only while it still maps to this row.
        /// </summary>
        private static void RemoveFromHashes(Hashtable pkHash, Hashtable nameHash, TableEntry e)
        {
            if (pkHash != null && e.PrimaryKey != null && pkHash[e.PrimaryKey] == e)
            {
                pkHash.Remove(e.PrimaryKey);
            }
            if (nameHash != null && e.Name != null && nameHash[e.Name] == e)
            {
                nameHash.Remove(e.Name);
            }
        }

        /// <summary>
        /// The hashtables of the row that owns the list, if the list is a GPI output unit's
        /// outputs, a control panel's LEDs or an interface device's GPI input definitions.
        /// </summary>
        private static bool GetOwnerHashes(IList list, out Hashtable pkHash, out Hashtable nameHash)
        {
            pkHash = null;
            nameHash = null;
            foreach (GPIOutputUnit unit in gpiOutList)
            {
                if (unit.GPIOutput == list)
                {
                    pkHash = unit.pkGPIOutputHash;
                    nameHash = unit.nameGPIOutputHash;
                    return true;
                }
            }
            foreach (CPanel panel in controlPanelList)
            {
                if (panel.PanelLEDs == list)
                {
                    pkHash = panel.pkCPanelLEDHash;
                    nameHash = panel.nameCPanelLEDHash;
                    return true;
                }
            }
            foreach (ParallelInterfaceDevice device in GetInterfaceDevices())
            {
                if (device.GPIInputDefTable == list)
                {
                    pkHash = device.GetGPIInputDefHash();
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Lookup helpers

        /// <summary>
        /// The first row of the list with the name; null for a null name or when there is none.
        /// </summary>
        private static T FindByName<T>(IEnumerable<T> list, string name) where T : TableEntry
        {
            if (name == null)
            {
                return null;
            }
            foreach (T e in list)
            {
                if (e != null && e.Name == name)
                {
                    return e;
                }
            }
            return null;
        }

        /// <summary>
        /// Splits "owner::name" at the first "::"; false when there is no separator.
        /// </summary>
        private static bool SplitOwnerName(string fullName, out string owner, out string name)
        {
            owner = null;
            name = null;
            if (fullName == null)
            {
                return false;
            }
            int sep = fullName.IndexOf("::", StringComparison.Ordinal);
            if (sep < 0)
            {
                return false;
            }
            owner = fullName.Substring(0, sep);
            name = fullName.Substring(sep + 2);
            return true;
        }

        #endregion

        #region Ports

        /// <summary>
        /// Every port device, in port list order: switcher, router, UMD and GPI ports. Rows can
        /// be edited through it; rows are added and removed in the per-kind lists.
        /// </summary>
        public static SortableBindingList<PortDevice> portDeviceList
        {
            get
            {
                SortableBindingList<PortDevice> all = new SortableBindingList<PortDevice>();
                all.AllowNew = false;
                all.AllowRemove = false;
                foreach (SortableBindingList<PortDevice> list in PortDeviceList.GetAllLists())
                {
                    foreach (PortDevice pd in list)
                    {
                        all.Add(pd);
                    }
                }
                return all;
            }
        }

        /// <summary>
        /// The port list that holds ports of the type.
        /// </summary>
        public static SortableBindingList<PortDevice> GetPortDeviceList(PortDeviceType type)
        {
            return PortDeviceList.GetList(type);
        }

        #endregion

        #region Displays

        /// <summary>
        /// A display unit by its name, or else by the name it has on the TSI.
        /// </summary>
        public static UMDDevice GetUMDDevice(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            UMDDevice umd = FindByName(umdDeviceList, name);
            if (umd == null)
            {
                foreach (UMDDevice u in umdDeviceList)
                {
                    if (u.StatusDeviceNameOnTSI == name)
                    {
                        return u;
                    }
                }
            }
            return umd;
        }

        /// <summary>
        /// The display unit of that name (or TSI name), serial number and section.
        /// </summary>
        public static UMDDevice GetUMDDevice(string displayName, string serialNumber, int serialID)
        {
            foreach (UMDDevice u in umdDeviceList)
            {
                if ((u.Name == displayName || u.StatusDeviceNameOnTSI == displayName) &&
                    SameSerial(u.SerialID, serialNumber) && u.Section == serialID)
                {
                    return u;
                }
            }
            return null;
        }

        /// <summary>
        /// The display unit on that port with that serial number and section.
        /// </summary>
        public static UMDDevice GetUMDDevice(PortDevice port, string serialNumber, int serialID)
        {
            if (port == null)
            {
                return null;
            }
            foreach (UMDDevice u in umdDeviceList)
            {
                if (u.Port == port && SameSerial(u.SerialID, serialNumber) && u.Section == serialID)
                {
                    return u;
                }
            }
            return null;
        }

        public static UMDDevice GetUMDDeviceByUniqueID(string uniqueID)
        {
            foreach (UMDDevice u in umdDeviceList)
            {
                if (u.UniqueID == uniqueID)
                {
                    return u;
                }
            }
            return null;
        }

        /// <summary>
        /// The display unit on the named port with the serial number and section; serial numbers
        /// match whatever their spacing, letter case or leading zeros.
        /// </summary>
        public static UMDDevice GetUMDDeviceByUnformattedSerial(string portName, string serialNumber, int section)
        {
            foreach (UMDDevice u in umdDeviceList)
            {
                if (u.PortName == portName && SameSerial(u.SerialID, serialNumber) && u.Section == section)
                {
                    return u;
                }
            }
            return null;
        }

        private static bool SameSerial(string a, string b)
        {
            a = (a ?? "").Trim();
            b = (b ?? "").Trim();
            if (Utils.IsNumeric(a) && Utils.IsNumeric(b))
            {
                return Convert.ToInt64(a) == Convert.ToInt64(b);
            }
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Interface devices, GPI outputs and control panels

        /// <summary>
        /// The 4211, 4212, RCP and virtual GPI devices, in that order.
        /// </summary>
        private static IEnumerable<ParallelInterfaceDevice> GetInterfaceDevices()
        {
            foreach (ParallelInterfaceDevice d in interfaceDevice4211List)
            {
                yield return d;
            }
            foreach (ParallelInterfaceDevice d in interfaceDevice4212List)
            {
                yield return d;
            }
            foreach (ParallelInterfaceDevice d in interfaceDeviceRCPList)
            {
                yield return d;
            }
            foreach (ParallelInterfaceDevice d in interfaceDeviceVGPIList)
            {
                yield return d;
            }
        }

        /// <summary>
        /// The first interface device of the name, looking at 4211, 4212, RCP and virtual GPI
        /// devices in that order.
        /// </summary>
        public static ParallelInterfaceDevice GetFirstInterfaceDevice(string name)
        {
            return FindByName(GetInterfaceDevices(), name);
        }

        public static ParallelInterfaceDevice GetInterfaceDevice(string name)
        {
            return GetFirstInterfaceDevice(name);
        }

        public static GPIOutputUnit GetGPIOutputUnit(string name)
        {
            return FindByName(gpiOutList, name);
        }

        /// <summary>
        /// A GPI output named "unit::output".
        /// </summary>
        public static GPIOutput GetGPIOutput(string fullName)
        {
            string unitName, name;
            if (SplitOwnerName(fullName, out unitName, out name))
            {
                GPIOutputUnit unit = GetGPIOutputUnit(unitName);
                if (unit != null)
                {
                    return FindByName(unit.GPIOutput, name);
                }
            }
            return null;
        }

        public static CPanel GetControlPanel(string name)
        {
            return FindByName(controlPanelList, name);
        }

        /// <summary>
        /// A control panel LED named "panel::led".
        /// </summary>
        public static CPanelLED GetLEDOutput(string fullName)
        {
            string panelName, name;
            if (SplitOwnerName(fullName, out panelName, out name))
            {
                CPanel panel = GetControlPanel(panelName);
                if (panel != null)
                {
                    return FindByName(panel.PanelLEDs, name);
                }
            }
            return null;
        }

        #endregion

        #region Signals, sources, destinations and routers

        public static Interconnect GetSignalEntry(string name)
        {
            return FindByName(signalList, name);
        }

        public static Source GetSourceEntry(string name)
        {
            return FindByName(sourceList, name);
        }

        public static InputDefinition GetInputDefinitionEntry(string name)
        {
            return FindByName(inputDefinitionList, name);
        }

        public static Destination GetDestinationEntry(string name)
        {
            return FindByName(destList, name);
        }

        public static TopologyObject GetSwitcherRouterEntry(string deviceName)
        {
            return FindByName(switcherRouterDeviceList, deviceName);
        }

        /// <summary>
        /// The router or switcher one of whose levels owns the input or output list.
        /// </summary>
        public static TopologyObject GetSwitcherRouterEntry(BindingList<ResourceItemIO> list)
        {
            string name = null;
            IOTreeNodeType ioType = IOTreeNodeType.INPUT;
            return GetSwitcherRouterEntry(list, ref name, ref ioType);
        }

        /// <summary>
        /// The router or switcher one of whose levels owns the list, with the device's name and
        /// whether the list holds its inputs or its outputs. Name and type are left alone when no
        /// device owns the list.
        /// </summary>
        public static TopologyObject GetSwitcherRouterEntry(BindingList<ResourceItemIO> list, ref string name, ref IOTreeNodeType ioType)
        {
            if (list == null)
            {
                return null;
            }
            foreach (TopologyObject t in switcherRouterDeviceList)
            {
                List<ResourceDevice> devices = new List<ResourceDevice>(t._rtrResourceDevices);
                devices.AddRange(t._swrResourceDevices);
                foreach (ResourceDevice rd in devices)
                {
                    if (rd.InputItems == list || rd.OutputItems == list)
                    {
                        name = t.Name;
                        ioType = rd.InputItems == list ? IOTreeNodeType.INPUT : IOTreeNodeType.OUTPUT;
                        return t;
                    }
                }
            }
            return null;
        }

        public static ResourceItemIO GetResourceInputItem(ResourceDevice device, string io)
        {
            return device == null ? null : FindItem(device, device.InputItems, io);
        }

        public static ResourceItemIO GetResourceOutputItem(ResourceDevice device, string io)
        {
            return device == null ? null : FindItem(device, device.OutputItems, io);
        }

        /// <summary>
        /// An item by name; on a device that numbers its items "7" also finds "007".
        /// </summary>
        private static ResourceItemIO FindItem(ResourceDevice device, IEnumerable<ResourceItemIO> items, string io)
        {
            ResourceItemIO item = FindByName(items, io);
            if (item == null && Utils.IsNumeric(io) && device.Owner != null &&
                device.Owner.GetResourceDeviceInfo().IOType == ResourceDeviceTemplate.IOFormatType.NUMERIC)
            {
                string number = Utils.RemoveLeadingZeros(io.Trim());
                foreach (ResourceItemIO i in items)
                {
                    if (Utils.IsNumeric(i.Name) && Utils.RemoveLeadingZeros(i.Name.Trim()) == number)
                    {
                        return i;
                    }
                }
            }
            return item;
        }

        #endregion

        #region Tally areas

        public static TallyArea GetLegacyTallyArea(string name)
        {
            return FindByName(legacyTallyAreaList, name);
        }

        public static TallyArea GetMultiCRTallyArea(string name)
        {
            return FindByName(multiCRTallyAreaList, name);
        }

        public static TallyType GetTallyType(string name)
        {
            return FindByName(tallyTypeList, name);
        }

        #endregion

        #region Layouts

        public static MonitorWall GetMonitorWall(string name)
        {
            return FindByName(monitorWallList, name);
        }

        public static RCPLayout GetRCPLayout(string name)
        {
            return FindByName(RCPLayoutList, name);
        }

        /// <summary>
        /// The button group of the name; null for an empty name.
        /// </summary>
        public static RCPButtonGroup GetRCPButtonGroup(string name)
        {
            return string.IsNullOrEmpty(name) ? null : FindByName(RCPButtonGroupList, name);
        }

        public static TallyMap GetTallyMap(string name)
        {
            return FindByName(tallyMapList, name);
        }

        /// <summary>
        /// The first tally map input of the name, over all tally maps.
        /// </summary>
        public static TallyMapInput GetTallyMapInput(string name)
        {
            foreach (TallyMap map in tallyMapList)
            {
                TallyMapInput input = FindByName(map.TallyMapInputList, name);
                if (input != null)
                {
                    return input;
                }
            }
            return null;
        }

        #endregion

        #region Expressions

        public static StatusDeviceControlExpression GetUMDControlExpressionFromFilteredTable(string styleName)
        {
            return FindByName(UMDControlExp.GetUnfilteredList(), styleName);
        }

        public static StatusDeviceControlExpression GetGPIControlExpressionFromFilteredTable(string styleName)
        {
            return FindByName(GPIControlExp.GetUnfilteredList(), styleName);
        }

        public static StatusDeviceControlExpression GetLEDControlExpressionFromFilteredTable(string styleName)
        {
            return FindByName(LEDControlExp.GetUnfilteredList(), styleName);
        }

        public static ControlExpression GetOutputControlExpressionFromFilteredTable(string styleName)
        {
            return FindByName(outputControlExpList.GetUnfilteredList(), styleName);
        }

        /// <summary>
        /// A UMD, GPI or LED style of the name, looked for in that order.
        /// </summary>
        public static StatusDeviceControlExpression GetStatusDeviceControlExpression(string styleName)
        {
            return GetUMDControlExpressionFromFilteredTable(styleName)
                ?? GetGPIControlExpressionFromFilteredTable(styleName)
                ?? GetLEDControlExpressionFromFilteredTable(styleName);
        }

        /// <summary>
        /// A global expression (subroutine) of the name, in the main table or else in the
        /// extended tables.
        /// </summary>
        public static GlobalExpression GetGlobalExpression(string name)
        {
            GlobalExpression exp = FindByName(globalExpList.GetUnfilteredList(), name);
            if (exp == null)
            {
                foreach (ExtendedGlobalTable table in extendedGlobalExpList)
                {
                    exp = FindByName(table.globalExpressionTableEntries.GetUnfilteredList(), name);
                    if (exp != null)
                    {
                        break;
                    }
                }
            }
            return exp;
        }

        /// <summary>
        /// The first LED style, in table order, with a parameter that takes an object of the
        /// dragged kind; null when none does.
        /// </summary>
        public static StatusDeviceControlExpression GetDefaultLEDExpression(DragDropObjectType type)
        {
            string[] codes = GetValidationCodes(type);
            foreach (StatusDeviceControlExpression exp in LEDControlExp.GetUnfilteredList())
            {
                DescriptiveExpression de = new DescriptiveExpression(exp.Expression);
                foreach (ParameterStructure p in de.GetParameterList())
                {
                    if (Array.IndexOf(codes, (p.ValidationCode ?? "").ToUpper()) >= 0)
                    {
                        return exp;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The parameter validation codes that accept an object of the dragged kind.
        /// </summary>
        private static string[] GetValidationCodes(DragDropObjectType type)
        {
            switch (type)
            {
                case DragDropObjectType.SOURCE:
                case DragDropObjectType.INPUT_DEVICE_DEFINITION:
                    return new string[] { "S", "IP" };
                case DragDropObjectType.RESOURCE_IN_IOSPEC:
                    return new string[] { "IP" };
                case DragDropObjectType.SIGNAL:
                    return new string[] { "S" };
                case DragDropObjectType.DESTINATION:
                    return new string[] { "D", "OP" };
                case DragDropObjectType.RESOURCE_OUT_IOSPEC:
                    return new string[] { "OP" };
                case DragDropObjectType.GPI_INPUTS:
                    return new string[] { "GPI" };
                case DragDropObjectType.CPANEL_DEVICE_PORT:
                case DragDropObjectType.GPI_DEVICE_PORT:
                case DragDropObjectType.ROUTER_DEVICE_PORT:
                case DragDropObjectType.SWITCHER_DEVICE_PORT:
                case DragDropObjectType.UMD_DEVICE_PORT:
                    return new string[] { "P" };
                case DragDropObjectType.TALLY_AREA:
                    return new string[] { "TA" };
                case DragDropObjectType.TALLY_TYPE:
                    return new string[] { "TT" };
                case DragDropObjectType.OUTPUT_CTL_EXPRESSION:
                case DragDropObjectType.SUBROUTINE:
                case DragDropObjectType.GPI_EXPRESSION:
                case DragDropObjectType.UMD_EXPRESSION:
                case DragDropObjectType.LED_EXPRESSION:
                    return new string[] { "E" };
                default:
                    return new string[0];
            }
        }

        #endregion
    }
}
