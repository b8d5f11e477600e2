using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Exposes only the input/output part of each IOSpec entry, for example "Cam1" from
    /// "DA1::Cam1".
    /// </summary>
    public class DEioname : DEobject
    {
        List<IOSpec> _iospec;

        /// <summary>
        /// Keeps the caller's list, as DEiospec and DEresource do.
        /// </summary>
        public DEioname(List<IOSpec> iospec)
        {
            _iospec = iospec;
        }

        public DEioname(IOSpec iospec)
        {
            _iospec = new List<IOSpec>();
            _iospec.Add(iospec);
        }

        public override DEobject this[int idx]
        {
            get
            {
                // An out-of-range index gives null rather than throwing.
                if (_iospec != null && idx >= 0 && idx < _iospec.Count)
                    return new DEioname(_iospec[idx]);
                else
                    return null;
            }
        }

        /// <summary>
        /// Joins the IO part of each entry with ", "; an empty list gives "".
        /// </summary>
        public override string ToString()
        {
            string returnString = "";

            if (_iospec != null)
            {
                foreach (IOSpec io in _iospec)
                {
                    if (returnString.Length > 0)
                        returnString = returnString + ", ";
                    returnString = returnString + io.IO;
                }
            }
            return returnString;
        }

        public override string Name
        {
            get { return ToString(); }
        }

        public override string IOName
        {
            get { return ToString(); }
        }

        public override string DefaultEvaluation
        {
            get { return ToString(); }
        }
    }
}
