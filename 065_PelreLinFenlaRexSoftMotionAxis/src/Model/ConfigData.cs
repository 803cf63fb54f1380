/*
 * Holds the servo gear ratio configuration. FromJson deserializes the whole JSON text with
 * Json.NET and fills ConfigList from its "ServoGearRatioConfig" array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.SoftMotionAxis.Model
{
    internal class ConfigData
    {
        [JsonProperty("ServoGearRatioConfig", Required = Required.Default)]
        public List<ServoGearRatioConfig> ConfigList { set; get; }

        public static ConfigData FromJson(string json) =>
            JsonConvert.DeserializeObject<ConfigData>(json);
    }
}
