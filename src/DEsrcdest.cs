/*
 * Wraps one IOSpec as either an input or an output of a switcher/router. _nodeType decides which:
 * it is "ResourceItemIn" or "ResourceItemOut". The spec-based fields (Resource, IOSpec, IOName and
 * the DEiospec, DEresource and DEioname getters) go through a DEiospec built once in the
 * constructor. Name, Long, Short, StyleA and StyleB look the resource item up again in Tables on
 * every read, so they reflect later table edits. When no item is found, the name fields fall back
 * in a fixed chain that ends at the ioname text.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    public class DEsrcdest : DEobject  // DEsource or DEdestination
                                       
    {
        /// <summary>
        /// This is refreshed by each name or style getter, so its value is the result of the last
        /// lookup.
        /// </summary>
        ResourceItemIO ri;
        DEiospec _iospec;
        IOSpec _resourceInOutTarget;
        string _nodeType;

        public DEsrcdest(IOSpec resourceInOutTarget, string nodeType)
        {
            _resourceInOutTarget = resourceInOutTarget;
            // _nodeType must be set before GetResourceItem runs, because that method reads it to
            // choose an input or output lookup.
            _nodeType = nodeType;
            _iospec = new DEiospec(resourceInOutTarget);
            ri = GetResourceItem(_resourceInOutTarget);
        }

        /// <summary>
        /// Returns null unless all three hold: the spec is in a valid format, its device is in the
        /// switcher/router table, and _nodeType is one of the two recognized strings. The level and
        /// IO parts of the spec then pick the item.
        /// </summary>
        protected ResourceItemIO GetResourceItem(IOSpec iospec)  // _resourceInOutTarget
        {
            ResourceItemIO ri = null;

             if (iospec.IsValidFormat())
                {
                    TopologyObject tableObj = null;

                    tableObj = Tables.GetSwitcherRouterEntry(iospec.ResourceDevice);

                    if (tableObj != null)
                    {
                        if (_nodeType == "ResourceItemIn")
                        {
                            ri = Tables.GetResourceInputItem(tableObj[iospec.Level], iospec.IO);
                        }

                        else if (_nodeType == "ResourceItemOut")
                        {
                            ri = Tables.GetResourceOutputItem(tableObj[iospec.Level], iospec.IO);
                        }
                    }
                }
            return ri;
        }

        public override string Name
        {
            get
            {
                // The item is looked up again here, so a rename in the tables shows up without
                // rebuilding this object.
                ri = GetResourceItem(_resourceInOutTarget);
                if (ri != null)
                {
                    return ri.GetFallbackName();
                }
                else
                {
                    TopologyObject tableObj = Tables.GetSwitcherRouterEntry(_resourceInOutTarget.ResourceDevice);
                    if (tableObj != null)
                    {
                        // If the device exists but has no item for this IO, a temporary
                        // ResourceItemIO is built from the device, level and IO name. Its fallback
                        // name is then used, so a name is still produced.
                        ResourceItemIO ioItem = new ResourceItemIO(new ResourceDevice(tableObj, _resourceInOutTarget.Level));
                        ioItem.Name = _resourceInOutTarget.IO;
                        ioItem.IOType = (_nodeType == "ResourceItemIn") ? ResourceItemType.ResourceItemIn : ResourceItemType.ResourceItemOut;
                        return ioItem.GetFallbackName();
                    }
                    else
                        return null;
                }
            }
        }

        public override string Resource
        {
            get
            {
                if (_iospec != null)
                    return _iospec.Resource;
                else
                    return null;
            }
        }

        public override string IOSpec
        {
            get
            {
                if (_iospec != null)
                    return _iospec.ToString();
                else
                    return null;
            }

        }

        public override DEresource GetResource()
        {
            if (_iospec != null)
                return _iospec.GetResource();
            else
                return null;
        }

        public override DEioname GetIOName()
        {
            if (_iospec != null)
                return _iospec.GetIOName();
            else
                return new DEioname(new List<IOSpec>());
        }

        public override DEiospec GetIOSpec()
        {
            if (_iospec != null)
                return _iospec;
            else
                return new DEiospec("");
        }

        public override string IOName
        {
            get
            {
                if(_iospec != null)
                    return _iospec.IOName;
                else
                    return null;
            }
        }

        public override string Long
        {
            get
            {
                // Long tries LongName, then ShortName, then the item's Name. With no item it uses
                // Short, which in turn gives IOName.
                ri = GetResourceItem(_resourceInOutTarget);
                if (ri != null)
                {
                    if (!String.IsNullOrEmpty(ri.LongName))
                        return ri.LongName;
                    else if (!String.IsNullOrEmpty(ri.ShortName))
                        return ri.ShortName;
                    else
                        return ri.Name;
                }
                else
                {
                    return Short;
                }
            }
        }

        public override string Short
        {
            get
            {
                // Short uses ShortName when it is non-empty, and otherwise the ioname text,
                // whether or not an item was found.
                ri = GetResourceItem(_resourceInOutTarget);
                if (ri != null)
                {
                    if (!String.IsNullOrEmpty(ri.ShortName))
                        return ri.ShortName;
                    else
                        return IOName;
                }
                else
                    return IOName;
            }
        }

        public override string StyleA
        {
            get
            {
                // Unlike DEsource, both style getters return null when no resource item is found
                // for the spec.
                ri = GetResourceItem(_resourceInOutTarget);
                if (ri != null)
                {
                    ResourceItemStyle style = ResourceItem.GetItemStyle(ri.StyleA);
                    if (style == ResourceItemStyle.LONG_NAME)
                    {
                        return Long;
                    }
                    else if (style == ResourceItemStyle.SHORT_NAME)
                    {
                        return Short;
                    }
                    else if ((style == ResourceItemStyle.NONE) || (style == ResourceItemStyle.SECONDARY))
                    {
                        return IOName;
                    }
                    else if (style == ResourceItemStyle.STYLE_B)
                    {
                        // STYLE_A and STYLE_B pointing at each other give null.
                        if (ResourceItem.GetItemStyle(ri.StyleB) != ResourceItemStyle.STYLE_A)
                            return StyleB;
                    }
                }
                return null;
            }
        }

        public override string StyleB
        {
            get
            {
                ri = GetResourceItem(_resourceInOutTarget);
                if (ri != null)
                {
                    // A StyleB of STYLE_A defers to StyleA. If StyleA is set to STYLE_B, its guard
                    // sees StyleB pointing back and returns null.
                    ResourceItemStyle style = ResourceItem.GetItemStyle(ri.StyleB);
                    if (style == ResourceItemStyle.LONG_NAME)
                    {
                        return Long;
                    }
                    else if (style == ResourceItemStyle.SHORT_NAME)
                    {
                        return Short;
                    }
                    else if ((style == ResourceItemStyle.NONE) || (style == ResourceItemStyle.SECONDARY))
                    {
                        return IOName;
                    }
                    else if (style == ResourceItemStyle.STYLE_A)
                    {
                        return StyleA;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Only one spec is held, so idx 0 is the only index that yields a spec.
        /// </summary>
        public override DEiospec GetIOSpec(int idx)
        {
            if (_iospec != null)
                return _iospec.GetIOSpec(idx);
            else
                return new DEiospec("");
        }
        /// <summary>
        /// Reads the ioname text from the one-spec DEiospec at idx.
        /// </summary>
        public override string GetIOName(int idx)
        {
            if (_iospec != null)
                return _iospec[idx].IOName;
            else
                return null;
        }
        // for iospec, the default evaluation must return a string which is the iospec of the object
        public override string DefaultEvaluation
        {
            get
            {
                return this.IOSpec;
            }
        }

    }
}
