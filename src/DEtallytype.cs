/*
 * Exposes the destinations that a tally type drives within one tally area. The constructor finds
 * the area's first entry for the type and turns each destination's device output into an IOSpec.
 * The spec, ioname and resource fields are all built from that fixed list, which is captured once
 * at construction. Name is checked against the area tables on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DEtallytype : DEobject
    {
        TallyType _tallyType;
        TallyArea _tallyArea;
        /// <summary>
        /// This list starts empty, so with a null area or type IOSpec prints "" and GetIOSpec(idx)
        /// gives an empty spec.
        /// </summary>
        List<IOSpec> iospecList = new List<IOSpec>();
 
       
        public DEtallytype(TallyArea tallyArea, TallyType tallyType)
        {
            _tallyType = tallyType;
            _tallyArea = tallyArea;
            if (_tallyArea != null && _tallyType != null)
            {
                // Entries are matched by type name. Null destinations are skipped, and the break
                // stops after the first matching entry even if others share the name.
                foreach (TallyAreaEntry tae in _tallyArea._entryTable)
                {
                    if (tae.TallyTypeName == _tallyType.Name)
                    {
                        foreach (Destination d in tae._destinationList)
                        {
                            if (d != null)
                            {
                                iospecList.Add(new IOSpec(d.DeviceOutput));
                            }

                        }
                        break;  // only get one!
                    }
                }
            }
        }

        public override string Name
        {
            get
            {
                if (_tallyType != null && _tallyArea != null)
                {
                    // The area is found again by name, legacy list first, then multi-CR. The type
                    // name is returned only if that area's type hash still holds it.
                    TallyArea tallyArea = Tables.GetLegacyTallyArea(_tallyArea.Name);
                    if (tallyArea == null)
                        tallyArea = Tables.GetMultiCRTallyArea(_tallyArea.Name);
                    if (tallyArea != null)
                    {
                        bool match = tallyArea.pkTallyTypesHash.ContainsKey(_tallyType.Name);
                        if (match)
                            return _tallyType.Name;
                    }
                }
                return null;
            }
        }

        public override string IOSpec
        {
            get
            {
                return new DEiospec(iospecList).ToString();
            }
        }

        /// <summary>
        /// Out-of-range indexes give an empty DEiospec rather than null. For example, with 2 specs,
        /// idx 2 gives "".
        /// </summary>
        public override DEiospec GetIOSpec(int idx)
        {
            if (idx >= 0 && idx < iospecList.Count)
                return new DEiospec(iospecList[idx]);
            else
                return new DEiospec("");
        }

        public override DEiospec GetIOSpec()
        {
            return new DEiospec(iospecList);
        }

        public override string IOName
        {
            get
            {
                return new DEioname(iospecList).ToString();
            }
        }

        public override string GetIOName(int idx)
        {
            return new DEioname(iospecList)[idx].ToString();
        }

        public override DEioname GetIOName()
        {
            return new DEioname(iospecList);
        }


        public override DEresource GetResource()
        {
            return new DEresource(iospecList);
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
