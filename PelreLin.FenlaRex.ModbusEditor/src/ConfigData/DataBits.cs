// Missing code of part 058, written for this build from its callers: a data bit count a serial adapter supports and the
// parities it allows with it (from the adapter's matching in EditorConfig.json).
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.ModbusEditor.ConfigData
{
    public class DataBits
    {
        [JsonProperty("value")]
        public int Value { get; set; }

        /// <summary>The parities' visible names (none: any parity).</summary>
        [JsonProperty("parity")]
        public List<string> SupportedParity { get; set; } = new List<string>();
    }
}
