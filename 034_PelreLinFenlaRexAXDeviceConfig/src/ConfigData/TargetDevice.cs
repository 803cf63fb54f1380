/*
 * One target device entry of an editor definition, read from JSON. It holds a device type, the ids
 * it covers, an optional module id and version range, page GUIDs, a subcategory and free-form
 * customized data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ITargetDevice = PelreLin.FenlaRex.AXDeviceConfig.Itf.ITargetDevice;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    internal class TargetDevice : ITargetDevice
    {
        [JsonProperty(PropertyName = "page_guids", Required = Required.Default)]
        public List<string> PageGuidList { get; private set; } = new List<string>();

        [JsonProperty("subcategory")]
        public string Subcategory { get; private set; }

        [JsonProperty("type")]
        public int Type { get; private set; }

        [JsonProperty("ids")]
        public List<string> Ids { get; private set; }

        [JsonProperty(PropertyName = "module_id", Required = Required.Default)]
        public string ModuleId { get; private set; } = string.Empty;

        [JsonProperty(PropertyName = "ver_range", Required = Required.Default)]
        public string CompatibleVersion { get; private set; } = string.Empty;

        [JsonProperty(PropertyName = "customized", Required = Required.Default)]
        public Dictionary<string, object> CustomizedData{ get; private set; }
    }
}
