/*
 * JSON-mapped description of one SDO entry: its index and subindex as strings, a display name, and
 * its size held in a byte.
 */
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.SoftMotionAxis.ConfigData
{
    internal class SDOIDentifier
    { 
        [JsonProperty(PropertyName = "index")]
        public string Index { get; set; }

        [JsonProperty(PropertyName = "subindex")]
        public string SubIndex { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "size")]
        public byte Size { get; set; }
    }
}
