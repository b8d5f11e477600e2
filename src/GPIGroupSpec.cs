using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A group of GPI inputs dropped into an expression as one parameter, named
    /// "device::inputs" where inputs are input numbers or alias names joined by '|' (for example
    /// "Desk GPI::1|2|Cam 3 Tally"). The expression evaluates it to the inputs' physical
    /// addresses.
    /// </summary>
    public class GPIGroupSpec
    {
        private readonly string _name;
        private readonly List<GPISpec> _inputs = new List<GPISpec>();

        /// <summary>
        /// Resolves the inputs on the named interface device (or virtual GPI output unit): input
        /// n has the physical address MinAddressRange + n - 1. Inputs that do not resolve are
        /// left out and logged.
        /// </summary>
        public GPIGroupSpec(string name)
        {
            _name = name;
            int separatorPos = name == null ? -1 : name.IndexOf("::");
            if (separatorPos < 0)
            {
                Trace.LogError("GPI input reference without device: " + name);
                return;
            }
            string deviceName = name.Substring(0, separatorPos);
            ParallelInterfaceDevice device = Tables.GetFirstInterfaceDevice(deviceName);
            if (device == null)
            {
                GPIOutputUnit unit = Tables.GetGPIOutputUnit(deviceName);
                device = unit != null ? unit.InterfaceUnit : null;
            }
            if (device == null)
            {
                Trace.LogError("GPI input reference to unknown device: " + name);
                return;
            }
            foreach (string input in name.Substring(separatorPos + 2).Split('|'))
            {
                string number = input.Trim();
                if (!Utils.IsNumeric(number))
                {
                    number = null;
                    foreach (GPIInputDefinition alias in device.GPIInputDefTable)
                    {
                        if (alias.Name == input.Trim())
                        {
                            number = alias.Value;
                            break;
                        }
                    }
                }
                if (Utils.IsNumeric(number))
                {
                    _inputs.Add(new GPISpec(device.MinAddressRange + Convert.ToInt32(number) - 1));
                }
                else if (input.Length > 0)
                {
                    Trace.LogError("Unknown GPI input '" + input + "' in " + name);
                }
            }
        }

        /// <summary>
        /// The reference text the group was made from; it is what a session saves.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        public int InputCount
        {
            get { return _inputs.Count; }
        }

        public List<GPISpec> Input
        {
            get { return _inputs; }
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
