using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Archive
{
    /// <summary>
    /// Serializable object: Configuration Exchange Channel Archive
    /// </summary>
    [TypeGuid("{C50FAAD1-D36A-42E0-A15F-3A2589257490}")]
    class ConfigExchangeChannelArchive : GenericObject2
    {
        /// <summary>
        /// Gets or sets the channel items.
        /// </summary>
        /// <value>
        /// The channel items.
        /// </value>
        public List<IModbusExchangeItem> ChannelItems
        {
            get
            {
                // The list starts empty, never null, unless a caller assigns null through the
                // setter.
                return this._channelItems;
            }
            set
            {
                this._channelItems = value;
            }
        }

        /// <summary>
        /// The "CopiedExchangeItems" key names this field in the archive, so renaming it stops
        /// older archives from loading. Deep duplication keeps a copied list separate from the
        /// source items.
        /// </summary>
        [DefaultSerialization("CopiedExchangeItems")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private List<IModbusExchangeItem> _channelItems = new List<IModbusExchangeItem>();
    }
}
