/*
 * Plain Newtonsoft.Json data classes. DeviceObjectInfo maps a device object entry by integer type,
 * id, module id and version range. IncrementInfo maps an index range with an offset for a device
 * id, with every value held as a string.
 */
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.SoftMotionAxis.ConfigData
{
    #region Mapping Config
    internal class DeviceObjectInfo
    {
        [JsonProperty(PropertyName = "type")]
        public int Type { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Required.Default lets this key be left out of the JSON, and the initializer then keeps
        /// an empty string instead of null.
        /// </summary>
        [JsonProperty(PropertyName = "module_id", Required = Required.Default)]
        public string ModuleId { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "ver_range", Required = Required.Default)]
        public string CompatibleVersion { get; set; } = string.Empty;
    }

    internal class IncrementInfo
    {
        [JsonProperty(PropertyName = "min_index")]
        public string Min { get; set; }

        [JsonProperty(PropertyName = "max_index")]
        public string Max { get; set; }

        [JsonProperty(PropertyName = "offset")]
        public string Offset { get; set; }

        [JsonProperty(PropertyName = "device_id")]
        public string Id { get; set; }
    }
    #endregion
}
