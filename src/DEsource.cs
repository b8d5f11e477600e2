/*
 * Exposes a Source as a DEobject. The constructor builds a single iospec by prefixing the source
 * name with the session's device name and "::". Resource, IOSpec and IOName are then answered
 * through that DEiospec. Long and Short come straight from the source's resource item, and StyleA
 * and StyleB pick one of those texts according to the item's configured styles.
 */
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    public class DEsource : DEobject
    {
        /// <summary>
        /// ri and _src hold the same Source object, one as a ResourceItem for naming and style
        /// fields, the other for GetFallbackName.
        /// </summary>
        ResourceItem ri;
        /// <summary>
        /// This stays null when the constructor gets a null Source, and most members below check
        /// for that.
        /// </summary>
        DEiospec _iospec;
        Source _src;

        public DEsource(Source src)
        {
            _src = src;
            ri = src;
            if (src != null)
            {
                List<IOSpec> iospecList = new List<IOSpec>();
                frmTallySystem.GetGridView(GridType.SOURCE);
                // For a source named "CAM1", the iospec text is the session device name followed
                // by "::CAM1".
                IOSpec io = new IOSpec(Session.DADeviceName + "::" + src.Name);
                iospecList.Add(io);
                _iospec = new DEiospec(iospecList);
            }
        }

        public override string Name
        {
            get
            {
                if (_src != null)
                    return _src.GetFallbackName();
                else
                    return null;
            }
        }

        public override DEresource GetResource()
        {
            return _iospec.GetResource();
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
        /// <summary>
        /// If there is no spec, an empty DEiospec is returned instead of null, so callers can keep
        /// chaining calls.
        /// </summary>
        public override DEiospec GetIOSpec()
        {
            if (_iospec != null)
                return _iospec;
            else
                return new DEiospec("");
        }
        /// <summary>
        /// If there is no spec, this returns an empty DEioname rather than null.
        /// </summary>
        public override DEioname GetIOName()
        {
            if (_iospec != null)
                return _iospec.GetIOName();
            else
                return new DEioname(new List<IOSpec>());
        }

        public override string IOName
        {
            get
            {
                if (_iospec != null)
                    return _iospec.IOName;
                else
                    return null;
            }
        }
        public override string Long
        {
            get { return ri.LongName; }
        }

        public override string Short
        {
            get { return ri.ShortName; }
        }

        public override string StyleA
        {
            get
            {
                // The configured StyleA value is turned into a style kind. The kind then chooses
                // which name this getter returns.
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
                    // NONE and SECONDARY both fall back to the ioname text.
                    return IOName;
                }
                else if (style == ResourceItemStyle.STYLE_B && ResourceItem.GetItemStyle(ri.StyleB) != ResourceItemStyle.STYLE_A)
                {
                    // If StyleA points at STYLE_B and StyleB points back at STYLE_A, neither
                    // names any text, so this branch is skipped and null is returned.
                    return StyleB;
                }
                return null;
            }
        }

        public override string StyleB
        {
            get
            {
                // This mirrors StyleA but reads the StyleB setting.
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
                    // When StyleB defers to StyleA and StyleA defers back, the guard inside StyleA
                    // returns null, so the pair cannot recurse forever.
                    return StyleA;
                }
                return null;
            }
        }


        /// <summary>
        /// Indexes the single held spec list, so any index other than 0 yields null through
        /// DEiospec's indexer.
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
        // for source, the default evaluation must return a string which is the iospec of the object
        public override string DefaultEvaluation
        {
            get
            {
                return this.IOSpec;
            }
        }
    }
}
