using System;
using System.Collections;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Base GPI address of every GPI port, per TSI unit: TSIMap maps a TSI name to a Hashtable
    /// that maps the port index (as a string) to that port's base address. GPI device and output
    /// addresses are sent to a unit relative to these bases, and the map itself is sent with
    /// the parallel port address message.
    /// </summary>
    public class PortAddressMapper
    {
        private readonly Hashtable _tsiMap = new Hashtable();

        /// <summary>
        /// Builds the map from the GPI ports that are assigned to a TSI unit and have a numeric
        /// GPI base address. Ports of one unit sharing a port index keep the lowest base.
        /// </summary>
        public PortAddressMapper()
        {
            foreach (PortDevice port in PortDeviceList.gpiPortDeviceList)
            {
                if (port.TSISystem != null && !String.IsNullOrEmpty(port.TSIName) && Utils.IsNumeric(port.GPIBaseAddress))
                {
                    SetBaseAddress(port.TSIName, port.PrimaryPortIdx, Convert.ToInt32(port.GPIBaseAddress));
                }
            }
        }

        public Hashtable TSIMap
        {
            get { return _tsiMap; }
        }

        /// <summary>
        /// Records a port's base address, keeping the lower one if the port index already has one.
        /// </summary>
        public void SetBaseAddress(string tsiName, int portIdx, int baseAddress)
        {
            Hashtable ports = (Hashtable)_tsiMap[tsiName];
            if (ports == null)
            {
                ports = new Hashtable();
                _tsiMap[tsiName] = ports;
            }
            string key = portIdx.ToString();
            if (ports[key] == null || (int)ports[key] > baseAddress)
            {
                ports[key] = baseAddress;
            }
        }

        /// <summary>
        /// The base address of a unit's port; 0 when the unit or the port is not mapped.
        /// </summary>
        public int GetBaseAddress(string tsiName, int portIdx)
        {
            if (tsiName != null)
            {
                Hashtable ports = (Hashtable)_tsiMap[tsiName];
                if (ports != null && ports[portIdx.ToString()] != null)
                {
                    return (int)ports[portIdx.ToString()];
                }
            }
            return 0;
        }
    }
}
