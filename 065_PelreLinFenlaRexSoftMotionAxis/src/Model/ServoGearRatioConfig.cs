/*
 * Describes one entry of the servo gear ratio JSON. The "ids" key gives the axis ids the entry
 * applies to. The "params" key maps a name to a parameter described by text, index and subindex
 * strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.SoftMotionAxis.Model
{
    internal class ServoGearRatioConfig
    {
        [JsonProperty("ids", Required = Required.Default)]
        public List<string> AxisIds { set; get; }

        [JsonProperty("params", Required = Required.Default)]
        public Dictionary<string, ServoGearRatio> RatioParamters { set; get; }
    }

    internal class ServoGearRatio
    {
        [JsonProperty("text", Required = Required.Default)]
        public string Text { set; get; }

        [JsonProperty("index", Required = Required.Default)]
        public string Index { set; get; }

        [JsonProperty("subindex", Required = Required.Default)]
        public string Subindex { set; get; }
    }
}
