/*
 * Wraps one or more IOSpec values so that an input/output spec can be used as a DEobject. It can
 * be indexed down to a single spec, turned into a DEioname or DEresource over the same list, or
 * printed as a comma-separated string, which is also its default evaluation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DEiospec : DEobject
    {
        /// <summary>
        /// The constructor that takes a list keeps the caller's list itself, not a copy, so later
        /// changes to that list show up here.
        /// </summary>
        List<IOSpec> _iospec;

        public DEiospec(IOSpec iospec)
        {
            _iospec = new List<IOSpec>();
            _iospec.Add(iospec);
        }

        public DEiospec(string iospec)
        {
            _iospec = new List<IOSpec>();
            _iospec.Add(new IOSpec(iospec));
        }

        public DEiospec(List<IOSpec> iospec)
        {
            _iospec = iospec;
        }


        /// <summary>
        /// Each valid index yields a new one-spec DEiospec, so ds[1] on the specs "a, b" gives a
        /// DEiospec that prints "b". An index outside 0..Count-1 gives null instead of throwing.
        /// </summary>
        public override DEobject this[int idx] { 
            get 
            {
                if (idx >= 0 && idx < _iospec.Count)
                    return new DEiospec(_iospec[idx]);
                else
                    return null;
            } 
        }
        
        /// <summary>
        /// Because the indexer returns null when out of range, this returns null too rather than an
        /// empty spec.
        /// </summary>
        public override DEiospec GetIOSpec(int idx)
        {
            return (DEiospec)this[idx];
        }

        public override DEioname GetIOName() // converts an iospec to an ioname
        {
            return new DEioname(_iospec);
        }

        public override DEresource GetResource() // gets the resource from an iospec
        {
            return new DEresource(_iospec);
        }
        public override string ToString()
        {
            string returnString = "";

            // Specs are joined with ", ", so two specs print as "a, b" and an empty list prints as
            // "".
            foreach (IOSpec io in _iospec)
            {
                if (returnString.Length > 0)
                    returnString = returnString + ", ";
                returnString = returnString + io.ToString();
            }
            return returnString;
        }

        public override string Resource
        {
            get { return new DEresource(_iospec).ToString(); }
        }

        public override string IOName
        {
            get { return new DEioname(_iospec).ToString(); }
        }

        public override string IOSpec
        {
            get { return ToString(); }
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
