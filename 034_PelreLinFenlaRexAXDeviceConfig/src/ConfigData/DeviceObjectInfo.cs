/*
 * Identifies a device or controller in association JSON by type and id, with an optional module id
 * and version range.
 */
using Newtonsoft.Json;
using IDeviceObjectInfo = PelreLin.FenlaRex.AXDeviceConfig.Itf.IDeviceObjectInfo;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    internal class DeviceObjectInfo : IDeviceObjectInfo
    {
        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "module_id", Required = Required.Default)]
        public string ModuleId { get; set; } = string.Empty;

        /// <summary>
        /// An empty range makes IsMatchDevice use plain device matching instead of the version
        /// check.
        /// </summary>
        [JsonProperty(PropertyName = "ver_range", Required = Required.Default)]
        public string CompatibleVersion { get; set; } = string.Empty;
    }
}
