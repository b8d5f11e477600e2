/*
 * Exposes a tally area as a DEobject. Name and Number are given only while the area is still held
 * in the legacy or the multi-CR area list. Number, which is also the default evaluation, is the
 * area's 1-based position in whichever list holds it.
 */
using System;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DEtallyarea : DEobject
    {
        TallyArea _tallyArea;

        public DEtallyarea(TallyArea areaName)
        {
            _tallyArea = areaName;
        }

        public override string Name
        {
            get
            {
                if (_tallyArea != null)
                {
                    // An area that has been removed from both lists reads as null.
                    if (Tables.multiCRTallyAreaList.Contains(_tallyArea) || Tables.legacyTallyAreaList.Contains(_tallyArea))
                        return _tallyArea.Name;
                }
                return null;
            }
        }

        public override string Number
        {
            get
            {
                if (_tallyArea != null)
                {
                    System.ComponentModel.BindingList<TallyArea> list = null;
                    // The legacy list is checked first, so an area found in both lists is numbered
                    // by its legacy position.
                    if (Tables.legacyTallyAreaList.Contains(_tallyArea))
                        list = Tables.legacyTallyAreaList;
                    else if (Tables.multiCRTallyAreaList.Contains(_tallyArea))
                        list = Tables.multiCRTallyAreaList;
                    if (list != null)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            // Entries are compared as objects, so only this exact area instance
                            // matches, never an equal-looking copy.
                            if ((object)list[i] == (object)_tallyArea)
                            {
                                // Positions are 1-based: the third entry of the list gives "3".
                                return (i+1).ToString();
                            }
                        }
                    }
                }
                return null;
            }
        }
        // for tally area, the default evaluation must return a string which is the Number of the object
        public override string DefaultEvaluation
        {
            get
            {
                return this.Number;
            }
        }

    }
}
