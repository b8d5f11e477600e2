/*
 * Lists just the resource-device part of one or more IOSpec values. The indexer narrows it to a
 * single spec, and both ToString and the default evaluation join the devices with ", ".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallyConsoleApplication
{
    public class DEresource : DEobject
    {
        List<IOSpec> _iospec;

        public DEresource(List<IOSpec> iospec)
        {
            _iospec = iospec;
        }

        public DEresource(IOSpec iospec)
        {
            _iospec = new List<IOSpec>();
            _iospec.Add(iospec);
        }


        /// <summary>
        /// Unlike DEiospec, a null list is also checked here, so indexing one built from a null
        /// list gives null rather than throwing.
        /// </summary>
        public override DEobject this[int idx]
        {
            get
            {
                if (_iospec != null && idx >= 0 && idx < _iospec.Count)
                    return (DEresource)new DEresource(_iospec[idx]);
                else
                    return null;
            }
        }

        public override string ToString()
        {
            string returnString = "";

            // Only ResourceDevice is printed for each spec, so two specs on devices "R1" and "R2"
            // print as "R1, R2".
            foreach (IOSpec io in _iospec)
            {
                if (returnString.Length > 0)
                    returnString = returnString + ", ";
                returnString = returnString + io.ResourceDevice;
            }
            return returnString;
        }

        // for resource, the default evaluation must return a string which is the resource of the object
        public override string DefaultEvaluation
        {
            get { return this.ToString(); }
        }


    }
}
