using System.Collections.Generic;

using Newtonsoft.Json;

using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// PLC IP settings Config data class.
    /// </summary>
    internal class PLCIPSettingsConfigData : NativePageCustomizationParam, IPLCIPSettingsConfigData
    {
        #region Members
        /// <summary>
        /// Stores the customized item.
        /// </summary>
        private readonly PLCIPSettingsCustomizedItem customizedItem;
        #endregion

        #region Constructor(s)/Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PLCIPSettingsConfigData"/> class.
        /// </summary>
        public PLCIPSettingsConfigData(NativePageCustomizationParam configData)
            : base(configData)
        {
            // Only the first entry of CustomizedItemList is read, so the list must hold at least
            // one element or this throws. That entry's ToString output must be the JSON object
            // carrying devices, conn_id, adjust_para_id, interface_para_id and trans_items.
            // Deserialization can yield null (for example when the text is the JSON literal null),
            // which is why the properties below guard against a null customizedItem.
            // EthernetAdapterInfo still indexes Devices[0], so a non-null item needs a non-empty
            // devices array. When customizedItem is null, ConnectorId falls back to -1 and
            // TransformItems to a new empty list. If trans_items is missing from the JSON,
            // TransformItems returns null rather than an empty list.
            this.customizedItem = JsonConvert.DeserializeObject<PLCIPSettingsCustomizedItem>(
                this.CustomizedItemList[0].ToString());
        }
        #endregion
        
        #region IPLCIPSettingsConfigData Members
        /// <summary>
        /// Gets the controller list.
        /// </summary>
        public IEnumerable<IDeviceObjectInfo> ControllerList => this.Controllers.AsReadOnly();

        /// <summary>
        /// Gets the connector id.
        /// </summary>
        public int ConnectorId => this.customizedItem == null ? -1 : this.customizedItem.ConnectorId;

        /// <summary>
        /// Gets the ethernet adapter info.
        /// </summary>
        public IDeviceObjectInfo EthernetAdapterInfo => this.customizedItem == null ? null :
            this.customizedItem.Devices[0];

        /// <summary>
        /// Gets the item name to transform.
        /// </summary>
        public IList<string> TransformItems =>
            this.customizedItem == null ? new List<string>() : this.customizedItem.TransformItems;
        #endregion
    }
}
