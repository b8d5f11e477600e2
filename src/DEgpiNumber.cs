/*
 * Holds one or more GPI specs as an expression value whose text is their physical addresses joined
 * by commas. Indexing yields a one-spec value, or null when out of range.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallyConsoleApplication {
  public class DEgpinumber : DEobject {
    List<GPISpec> _gpiList;

    public DEgpinumber(List<GPISpec> gpiList) {
      _gpiList = gpiList;
    }

    public DEgpinumber(GPISpec gpispec) {
      _gpiList = new List<GPISpec>();
      _gpiList.Add(gpispec);
    }

    public override DEobject this[int idx] {
      get {
        if (idx >= 0 && idx < _gpiList.Count) {
          return new DEgpinumber(_gpiList[idx]);
        }
        return null;
      }
    }

    public override string ToString() {
      string property = "";
      foreach (GPISpec gpispec in _gpiList) {
        if (property.Length > 0) {
          property += ",";
        }
        // Addresses 3 and 7 give "3,7"; an empty list gives "".
        property += gpispec.PhysicalAddress.ToString();
      }
      return property;
    }

    public override string DefaultEvaluation {
      get { return ToString(); }
    }
  }
}
