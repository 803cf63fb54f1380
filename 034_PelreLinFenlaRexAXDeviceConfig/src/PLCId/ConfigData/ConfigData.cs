/*
 * Deserializes a JSON document into a list of matchings, each holding controller entries with an
 * integer type, a string id and a version-range string kept unparsed. FromJson is the only entry
 * point and returns the Json.NET result directly.
 */
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.CommonUtilities.Utilities.Version;
using PelreLin.FenlaRex.Devices.Identification;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ConfigData
{
    public class ConfigData
    {
        /// <summary>
        /// The private setter is still filled during deserialization because the property carries a
        /// JsonProperty attribute.
        /// </summary>
        [JsonProperty("matchings")]
        public List<MatchingInfo> MatchingList { get; private set; }

        public static ConfigData FromJson(string json)
        {
            return JsonConvert.DeserializeObject<ConfigData>(json);
        }
    }

    public class MatchingInfo
    {
        [JsonProperty(PropertyName = "controllers")]
        public List<DeviceObjectInfo> Controllers { get; set; }
    }

    public class DeviceObjectInfo
    {
        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "ver_range")]
        public string CompatibleVersion { get; set; }
    }
}
