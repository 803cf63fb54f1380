// Missing code of part 058, written for this build from its callers: a port type a serial adapter supports and the port
// ids it may take (from the adapter's matching in EditorConfig.json).
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.ModbusEditor.ConfigData
{
    public class SupportedType
    {
        /// <summary>The port type's visible name (as the adapter's port type parameter shows it).</summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("port_ids")]
        public List<ushort> SupportedPortIds { get; set; } = new List<ushort>();
    }
}
