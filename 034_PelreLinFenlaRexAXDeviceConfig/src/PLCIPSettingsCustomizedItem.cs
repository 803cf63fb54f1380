using System.Collections.Generic;

using Newtonsoft.Json;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// JSON PLC IP settings customized data item.
    /// </summary>
    class PLCIPSettingsCustomizedItem
    {
        #region Properties
        /// <summary>
        /// Gets or sets the device object infos
        /// </summary>
        [JsonProperty("devices")]
        public List<ConfigData.DeviceObjectInfo> Devices { get; set; }

        /// <summary>
        /// Gets or sets the connector id
        /// </summary>
        [JsonProperty("conn_id")]
        public int ConnectorId { get; set; }

        /// <summary>
        /// Gets or sets the adjust OS parameter id
        /// </summary>
        [JsonProperty("adjust_para_id")]
        public long AdjustOSParameterId { get; set; }

        /// <summary>
        /// Gets or sets the interface parameter id
        /// </summary>
        [JsonProperty("interface_para_id")]
        public long InterfaceParameterId { get; set; }

        /// <summary>
        /// Gets or sets the transform items
        /// </summary>
        [JsonProperty("trans_items")]
        public List<string> TransformItems { get; set; }
        #endregion
    }
}
