/*
 * Holds one device in the topology table: the port it connects through, its cross-point level
 * names, a list of router resource devices kept in step with those levels, one switcher resource
 * device, and default switcher bus settings. Setting Name, LevelNames or LevelNodeNames rebuilds
 * the router resource device list. The string-based path adds devices only once both a name and a
 * level string are present, while the node-list path can also carry renames. The indexer looks up
 * a resource device by level and falls back to the switcher device for an empty level. Bus
 * destinations are stored as names and resolved into table entries by
 * AssignDefaultSwitcherBusFromNames.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    public class TopologyObject : TableEntry, ITableEntry, IPortDevice
    {
        /// <summary>
        /// Port this device is bound to. Reading PortName replaces it with the instance held by
        /// PortDeviceList, and it becomes null when no match exists.
        /// </summary>
        private PortDevice _port = null;

        /// <summary>
        /// Maximum input and output counts are kept as strings; the constructor sets both to "256".
        /// </summary>
        private string _maxInputs = null;
        private string _maxOutputs = null;

        public string MaxDeviceInputs { get { return _maxInputs; } set { _maxInputs = value; } }
        public string MaxDeviceOutputs { get { return _maxOutputs; } set { _maxOutputs = value; } }

        protected CrossPointLevels _crossPointLevels = null;

        /// <summary>
        /// Router resource devices, one per level name, rebuilt by the LevelNames and
        /// LevelNodeNames setters.
        /// </summary>
        public List<ResourceDevice> _rtrResourceDevices = null;
        /// <summary>
        /// Switcher resource devices; the constructor adds exactly one, which the indexer returns
        /// for an empty level.
        /// </summary>
        public List<ResourceDevice> _swrResourceDevices = null;

        /// <summary>
        /// Each instance gets a fresh GUID as its unique ID. It starts with no router resource
        /// devices, since none are made until both levels and a name are set.
        /// </summary>
        public TopologyObject()
        {
            _crossPointLevels = new CrossPointLevels();
            _rtrResourceDevices = new List<ResourceDevice>();
            _swrResourceDevices = new List<ResourceDevice>();
            // One SWR resource device for level-1
            _swrResourceDevices.Add(new ResourceDevice(this));
            _maxInputs = "256";
            _maxOutputs = "256";
            _port = new PortDevice();
            _uniqueID = Guid.NewGuid();
        }
        /// <summary>
        /// e must be a TopologyObject, or the casts throw InvalidCastException. The two resource
        /// device lists are assigned by reference, so afterwards both objects add and remove
        /// through the same List instances. The unique ID is copied too, so the copy carries the
        /// same key as the source.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);

            ((TopologyObject)e)._port = _port;
            ((TopologyObject)e)._maxInputs = _maxInputs;
            ((TopologyObject)e)._maxOutputs = _maxOutputs;
            ((TopologyObject)e)._crossPointLevels = _crossPointLevels;
            
            ((TopologyObject)e)._rtrResourceDevices = _rtrResourceDevices;
            ((TopologyObject)e)._swrResourceDevices = _swrResourceDevices;
            ((TopologyObject)e)._defaultProgramBusDest = _defaultProgramBusDest;
            ((TopologyObject)e)._defaultPresetBusDest = _defaultPresetBusDest;
            ((TopologyObject)e)._defaultExternalBusDest = _defaultExternalBusDest;
            ((TopologyObject)e)._outputBusTallyArea = _outputBusTallyArea;
            ((TopologyObject)e)._pgmBusName = _pgmBusName;
            ((TopologyObject)e)._pstBusName = _pstBusName;
            ((TopologyObject)e)._extBusName = _extBusName;
            ((TopologyObject)e)._outBusTallyAreaName = _outBusTallyAreaName;
            
            ((TopologyObject)e)._uniqueID = _uniqueID;
            ((TopologyObject)e)._pkType = _pkType;

        }

        #region UniqueID
        private Guid _uniqueID;
        /// <summary>
        /// Formatted from the GUID created in the constructor or copied by CopyTo.
        /// </summary>
        public override string UniqueID
        {
            get
            {
                return _uniqueID.ToString();
            }
        }
        /// <summary>
        /// Only CopyTo assigns this field after construction, so it stays UNIQUE_ID unless copied
        /// from an object holding another value.
        /// </summary>
        private PrimaryKeyType _pkType = PrimaryKeyType.UNIQUE_ID;
        public PrimaryKeyType PrimaryKeyType
        {
            get
            {
                return _pkType;
            }
        }
        #endregion
        // Port
        #region Port
        public PortDevice Port
        {
            get
            {
                return _port;
            }
            set
            {
                // not really used, because calling this leads to just using the
                // default constructor for new
                // these aren't table entries, but implement ITableEntry
                // so that tables can use them
            }
        }
        #endregion 

        #region Port Level Name
        /// <summary>
        /// The getter returns the level string as CrossPointLevels formats it. The setter stores
        /// the string first, then syncs router resource devices only when both the value and Name
        /// are non-empty. Devices whose level vanished are dropped, and one new device is made for
        /// each level that lacks one. Existing devices for levels that remain are kept rather than
        /// recreated.
        /// </summary>
        public virtual string LevelNames
        {
            get
            {
                return _crossPointLevels.ToString();
            }
            set
            {
                _crossPointLevels.Levels=value;
                // create _resourceDevices
                if ((value != null) && (value != "") && (Name != null) && (Name != ""))
                {
                    List<string> listOfLevelNames = _crossPointLevels.GetLevels();

                    // go through and remove things we don't need
                    for (int i=0;i<_rtrResourceDevices.Count;i++)
                    {
                        // RemoveAt shifts the next device into slot i, so i-- rechecks that slot.
                        // With devices A, B, C and the new list B: A is removed at 0, B moves to 0
                        // and is rechecked and kept, then C is removed.
                        if (!listOfLevelNames.Contains(_rtrResourceDevices[i].Level))
                        {
                            _rtrResourceDevices.RemoveAt(i);
                            i--;
                        }
                    }

                    // now add things that we need
                    foreach (string levelName in listOfLevelNames)
                    {
                        bool bPresent=false;
                        foreach (ResourceDevice rd in _rtrResourceDevices)
                        {
                            if (levelName == rd.Level)
                            {
                                bPresent=true;
                                break;
                            }
                        }
                        if (!bPresent)
                        {
                            ResourceDevice newResourceDevice = new ResourceDevice(this, levelName);
                            _rtrResourceDevices.Add(newResourceDevice);
                        }
                    }
                    // TraceEvent has an empty body, so this message produces no output.
                    Trace.TraceEvent("Resource device count for " + Name + ": " + _rtrResourceDevices.Count.ToString());
                }
            }
        }

        public CrossPointLevels Levels { get { return _crossPointLevels; } }

        /// <summary>
        /// A null or empty level returns the single switcher device. Any other level returns the
        /// matching router device, or null when no router device carries that level name.
        /// </summary>
        public ResourceDevice this[string level]
        {
            get 
            {
                if ((level != null)&&(level  != ""))
                {
                    for (int i = 0; i < _rtrResourceDevices.Count;i++ )
                    {
                        if (_rtrResourceDevices[i].Level == level)
                        {
                            return _rtrResourceDevices[i];
                        }
                    }
                    return null;
                }
                return _swrResourceDevices[0];
            }
        }
        #endregion

        public override string Name
        {
            get
            {
                return _name;
            }

            // LevelNames skips its sync while Name is empty. Writing the current level string back
            // through it reruns the resource device sync now that a name exists.
            set
            {
                _name = value;
                string a = LevelNames;
                LevelNames = a;
            }
        }

        public string PortName
        {
            get
            { 
                // Each read re-resolves the port by its name and type in PortDeviceList. If that
                // lookup fails the field becomes null, so this and later reads return an empty
                // string until a new name is assigned.
                if (_port != null)
                {
                    // ensure that we're going in with the right port number
                    _port = PortDeviceList.GetPortDevice(_port.Name, _port.GetPortDeviceType());
                    if (_port != null) return _port.Name;
                }
                return "";
            }
            set
            {
                // Router ports are looked up before switcher ports, so a name present in both
                // resolves to the router. A name found in neither leaves _port null, and
                // GetDeviceType then reports NONE.
                _port = PortDeviceList.GetPortDevice(value, PortDeviceType.ROUTER);
                if (_port==null)
                {
                    _port = PortDeviceList.GetPortDevice(value, PortDeviceType.SWITCHER);
                }
            }
        }

        #region Port Device
        public PortDeviceType GetDeviceType()
        {
            if (_port!=null)
            {
                return _port.GetPortDeviceType();
            }
            return PortDeviceType.NONE;
        }
        public ResourceDeviceTemplate.ResourceDeviceInfo GetResourceDeviceInfo()
        {
            if (_port != null)
            {
                return _port.GetResourceDeviceInfo();
            }
            // Without a port, callers get a newly constructed default info object rather than
            // null.
            return new ResourceDeviceTemplate.ResourceDeviceInfo();
        }

        #endregion

        #region switcher stuff for the future
        Destination _defaultProgramBusDest = null;
        Destination _defaultPresetBusDest = null;
        Destination _defaultExternalBusDest = null;
        TallyArea _outputBusTallyArea = null;
        string _pgmBusName = null;
        string _pstBusName = null;
        string _extBusName = null;
        string _outBusTallyAreaName = null;

        public Destination DefaultProgramBusDestination { get { return _defaultProgramBusDest; } set { _defaultProgramBusDest = value; } }
        public Destination DefaultPresetBusDestination { get { return _defaultPresetBusDest; } set { _defaultPresetBusDest = value; } }
        public Destination DefaultExternalBusDestination { get { return _defaultExternalBusDest; } set { _defaultExternalBusDest = value; } }
        public TallyArea OutputBusTallyArea { get { return _outputBusTallyArea; } set { _outputBusTallyArea = value; } }

        public string ProgramBusName { get { return _pgmBusName; } set { _pgmBusName = value; } }
        public string PresetBusName { get { return _pstBusName; } set { _pstBusName = value; } }
        public string ExternalBusName { get { return _extBusName; } set { _extBusName = value; } }
        public string BusTallyAreaName { get { return _outBusTallyAreaName; } set { _outBusTallyAreaName = value; } }

        /// <summary>
        /// Only non-empty names are looked up, so an empty name leaves the current destination or
        /// tally area unchanged. A non-empty name replaces the stored value with whatever the
        /// Tables lookup returns.
        /// </summary>
        public void AssignDefaultSwitcherBusFromNames()
        {
            if (!string.IsNullOrEmpty(ProgramBusName)) { DefaultProgramBusDestination = Tables.GetDestinationEntry(ProgramBusName); }
            if (!string.IsNullOrEmpty(PresetBusName)) { DefaultPresetBusDestination = Tables.GetDestinationEntry(PresetBusName); }
            if (!string.IsNullOrEmpty(ExternalBusName)) { DefaultExternalBusDestination = Tables.GetDestinationEntry(ExternalBusName); }
            if (!string.IsNullOrEmpty(BusTallyAreaName)) { OutputBusTallyArea = Tables.GetMultiCRTallyArea(BusTallyAreaName); }
            
        }
        #endregion

        public override string EntryInfo
        {
            get
            {
                // include info about levels...
                return string.Format("{0}\r\nPort: {1}\r\nLevels: {2}\r\nProgram Bus: {3}\r\nPreset Bus: {4}\r\nExternal Bus: {5}\r\n", base.EntryInfo, PortName, LevelNames, ProgramBusName, PresetBusName, ExternalBusName);
            }
        }

        #region Level Node List
        public void InitLevelNodeNames()
        {
            // Builds the unique level list that LevelNodeNames returns.
            _crossPointLevels.InitUniqueLevelList();
        }
        public List<LevelNode> LevelNodeNames
        {
            get
            {
                return _crossPointLevels.UniqueLevelList;
            }
            set
            {
                // Stores the node list in CrossPointLevels, then applies it to the router resource
                // devices. Unlike LevelNames, this path does not require a Name.
                _crossPointLevels.UniqueLevelList=value;
                UpdateResourceDevices(value);
            }
        }

        /// <summary>
        /// A null list leaves the devices untouched. Renamed nodes are matched on OldName, and the
        /// matching device takes the new Name, so it is kept rather than replaced. Example: devices
        /// A and B with nodes {C renamed from A} and {D} end as C (the former A) and D; B is
        /// removed.
        /// </summary>
        private void UpdateResourceDevices(List<LevelNode> _levelPositionList)
        {
            if (_levelPositionList == null) return;

            // remove resource devices that do not match the new list 
            for (int i = _rtrResourceDevices.Count - 1; i >= 0; i--)
            {
                // The loop walks from the end, so Remove never shifts a device that is still to be
                // checked.
                bool bLocatedMatchingLevelName = false;
                foreach (LevelNode n in _levelPositionList)
                {
                    string lvlName = n.IsRename ? n.OldName : n.Name;
                    if (_rtrResourceDevices[i].Level == lvlName)
                    {
                        _rtrResourceDevices[i].Level = n.Name;
                        bLocatedMatchingLevelName = true;
                        break;
                    }
                }
                if (!bLocatedMatchingLevelName)
                {
                    _rtrResourceDevices.Remove(_rtrResourceDevices[i]);
                }
            }
            // add resource devices to the resource device list only if it does not already exist
            foreach (LevelNode n in _levelPositionList)
            {
                bool bLocatedMatchingResourceDevice = false;
                // Rename nodes are skipped here because the removal pass already renamed their
                // device. A rename whose OldName matched no device therefore adds nothing.
                if (!n.IsRename)
                {
                    foreach (ResourceDevice rd in _rtrResourceDevices)
                    {
                        if (n.Name == rd.Level)
                        {
                            bLocatedMatchingResourceDevice = true;
                            break;
                        }
                    }
                    // didn't find it
                    if (!bLocatedMatchingResourceDevice)
                    {
                        ResourceDevice newResourceDevice = new ResourceDevice(this, n.Name);
                        _rtrResourceDevices.Add(newResourceDevice);
                    }
                }
            }
            Trace.TraceEvent("Resource device count for " + Name + ": " + _rtrResourceDevices.Count.ToString());
        }
        #endregion
    }
}
