using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The named inputs and outputs of resource devices whose IO are not plain numbers, loaded
    /// from DeviceIOList.dev: &lt;device id="..."&gt; elements holding &lt;io name="..."/&gt;
    /// elements, keyed by the device ID of ResourceDevices.dev.
    /// </summary>
    public class ResourceIO
    {
        private readonly Hashtable _deviceIOTable = new Hashtable();

        /// <summary>
        /// Replaces the lists with those of the file; the lists stay empty when the file is
        /// missing or cannot be read.
        /// </summary>
        public LoadDefinitionResult LoadXMLDefinition(string path)
        {
            _deviceIOTable.Clear();
            XmlDocument doc;
            LoadDefinitionResult result = ResourceDeviceTemplate.LoadDocument(path, out doc);
            if (result != LoadDefinitionResult.SUCCESS)
            {
                return result;
            }
            foreach (XmlElement device in doc.DocumentElement.SelectNodes("device"))
            {
                string id = device.GetAttribute("id");
                if (id.Length == 0)
                {
                    Trace.LogError("Device without id in IO list " + path);
                    _deviceIOTable.Clear();
                    return LoadDefinitionResult.PARSE_ERROR;
                }
                List<string> ioNames = new List<string>();
                foreach (XmlElement io in device.SelectNodes("io"))
                {
                    ioNames.Add(io.GetAttribute("name"));
                }
                _deviceIOTable[id] = ioNames;
            }
            return LoadDefinitionResult.SUCCESS;
        }
    }
}
