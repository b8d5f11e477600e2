using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Evaluator view of a dropped group of GPI inputs; "number[n]" gives one input's address.
    /// </summary>
    public class DEgpi : DEobject
    {
        List<GPISpec> _gpiList;

        public DEgpi(List<GPISpec> gpiList)
        {
            _gpiList = gpiList;
        }

        public override DEobject GetGPINumber()
        {
            return new DEgpinumber(_gpiList);
        }

        /// <summary>
        /// The physical addresses joined with commas, for example "3,7".
        /// </summary>
        public override string GPI
        {
            get { return new DEgpinumber(_gpiList).ToString(); }
        }

        public override string Number
        {
            get { return GPI; }
        }

        public override string DefaultEvaluation
        {
            get { return GPI; }
        }
    }
}
