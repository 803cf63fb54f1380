// Missing code of part 058, written for this build from its callers: which element names a master's remote device
// parameters use, by the master's identification (the embedded ElementNameConfig.json: entries with the devices they are
// for; an entry for no device is the default).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.ModbusEditor.ConfigData
{
    public class ElementNameConfigData
    {
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.ModbusEditor.ConfigData.ElementNameConfig.json";

        private static readonly Lazy<ElementNameConfigData> s_instance = new Lazy<ElementNameConfigData>(() => new ElementNameConfigData());

        private readonly List<Entry> _entries;

        public static ElementNameConfigData Instance => s_instance.Value;

        private ElementNameConfigData()
        {
            using (Stream stream = typeof(ElementNameConfigData).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
            using (var reader = new StreamReader(stream))
            {
                _entries = JsonConvert.DeserializeObject<List<Entry>>(reader.ReadToEnd());
            }
        }

        /// <summary>The names for the device: of the entry that lists its type and id, else of the default entry.</summary>
        public ElementNameList GetElementName(IDeviceIdentification deviceId)
        {
            Entry entry = null;
            if (deviceId != null)
            {
                entry = _entries.FirstOrDefault(e => e.Devices.Any(d => d.Type == deviceId.Type && string.Equals(d.Id, deviceId.Id, StringComparison.OrdinalIgnoreCase)));
            }
            entry = entry ?? _entries.First(e => !e.Devices.Any());
            return entry.Names;
        }

        private class Entry
        {
            [JsonProperty("devices")]
            public List<Device> Devices { get; set; } = new List<Device>();

            [JsonProperty("names")]
            public ElementNameList Names { get; set; }
        }

        private class Device
        {
            [JsonProperty("type")]
            public int Type { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }
        }
    }
}
