/*
 * Newtonsoft.Json model for the hide-sub-command configuration: the root "params" array lists
 * entries, each with controllers, a selected node type and item maps.
 */
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class HideSubCommandConfigData : IHideSubCommandConfigData
    {
        [JsonProperty("params")]
        public List<HideSubCommandParam> ParamSetList;
    }

    internal class HideSubCommandParam
    {
        /// <summary>
        /// Starts as an empty list, so it is never null when the JSON does not supply it.
        /// </summary>
        public List<string> HideItemList = new List<string>();

        [JsonProperty("controllers")]
        public IList<DeviceObjectInfo> Controllers { get; set; }

        [JsonProperty("selected_node_type")]
        public string SelectedNodeType { get; set; }

        /// <summary>
        /// Each item is a string-to-string dictionary.
        /// </summary>
        [JsonProperty("items")]
        public List<Dictionary<string, string>> ItemGuidList { get; set; }

        public IDictionary<string, string> NotSupportObjects { get; set; } = new Dictionary<string, string>();
    }
}
