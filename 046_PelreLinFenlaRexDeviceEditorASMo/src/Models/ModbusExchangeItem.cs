using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models
{
    /// <summary>
    /// Class for Modbus Data Exchange Item
    /// </summary>
    [TypeGuid("{C22C7BB7-49A1-40A9-B7FE-E92E55B2A49A}")]
    [StorageVersion("1.0.4.0")]
    public class ModbusExchangeItem : GenericObject2, IModbusExchangeItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusExchangeItem"/> class.
        /// </summary>
        public ModbusExchangeItem()
        {
            
        }

        /// <summary>
        /// Copy constructor; a null source leaves every property at its default value.
        /// </summary>
        public ModbusExchangeItem(IModbusExchangeItem item)
        {
            LoadData(item);
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        /// <param name="item">The item.</param>
        public void LoadData(IModbusExchangeItem item)
        {
            // Null input is ignored so that the existing values are kept.
            if (item == null)
            {
                return;
            }

            // Copies every exchange field one by one; a field added to IModbusExchangeItem must
            // also be added here or its value is not copied.
            this.ParamID = item.ParamID;
            this.LineId = item.LineId;
            this.IsEnabled = item.IsEnabled;
            this.ChannelName = item.ChannelName;
            this.StationId = item.StationId;
            this.RemoteDeviceType = item.RemoteDeviceType;
            this.ReadAccessType = item.ReadAccessType;
            this.ReadRemoteOffset = item.ReadRemoteOffset;
            this.ReadLength = item.ReadLength;
            this.ReadLocalOffset = item.ReadLocalOffset;
            this.WriteAccessType = item.WriteAccessType;
            this.WriteRemoteOffset = item.WriteRemoteOffset;
            this.WriteLength = item.WriteLength;
            this.WriteLocalOffset = item.WriteLocalOffset;
            this.CycleTime = item.CycleTime;
            this.Timeout = item.Timeout;
        }

        #region Properties
        /// <summary>
        /// Gets or sets the name of the channel.
        /// </summary>
        /// <value>
        /// The name of the channel.
        /// </value>
        [DefaultSerialization("ChannelName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public string ChannelName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the identifier of the parameter.
        /// </summary>
        /// <value>
        /// The identifier of the parameter.
        /// </value>
        [DefaultSerialization("ParamID")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public uint ParamID { get; set; }

        /// <summary>
        /// Gets or sets the line identifier.
        /// </summary>
        /// <value>
        /// The line identifier.
        /// </value>
        [DefaultSerialization("LineId")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public int LineId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        [DefaultSerialization("IsEnabeld")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public bool IsEnabled {
            // The serialized key is "IsEnabeld"; renaming it would stop stored projects from
            // loading this value.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the station identifier.
        /// </summary>
        /// <value>
        /// The station identifier.
        /// </value>
        [DefaultSerialization("StationId")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public int StationId { get; set; }

        /// <summary>
        /// Gets or sets the type of the remote device.
        /// </summary>
        /// <value>
        /// The type of the remote device.
        /// </value>
        [DefaultSerialization("RemoteDeviceType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public string RemoteDeviceType { get; set; }

        /// <summary>
        /// Gets or sets the type of the read access.
        /// </summary>
        /// <value>
        /// The type of the read access.
        /// </value>
        [DefaultSerialization("ReadAccessType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public FCAccessType ReadAccessType { get; set; }

        /// <summary>
        /// Gets or sets the read remote offset.
        /// </summary>
        /// <value>
        /// The read remote offset.
        /// </value>
        [DefaultSerialization("ReadRemoteOffset")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public uint ReadRemoteOffset { get; set; }

        /// <summary>
        /// Gets or sets the read local offset.
        /// </summary>
        /// <value>
        /// The read local offset.
        /// </value>
        [DefaultSerialization("ReadLocalOffset")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public uint ReadLocalOffset { get; set; }

        /// <summary>
        /// Gets or sets the length of the read.
        /// </summary>
        /// <value>
        /// The length of the read.
        /// </value>
        [DefaultSerialization("ReadLength")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public int ReadLength { get; set; }

        /// <summary>
        /// Gets or sets the type of the write access.
        /// </summary>
        /// <value>
        /// The type of the write access.
        /// </value>
        [DefaultSerialization("WriteAccessType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public FCAccessType WriteAccessType { get; set; }

        /// <summary>
        /// Gets or sets the write remote offset.
        /// </summary>
        /// <value>
        /// The write remote offset.
        /// </value>
        [DefaultSerialization("WriteRemoteOffset")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public uint WriteRemoteOffset { get; set; }

        /// <summary>
        /// Gets or sets the write local offset.
        /// </summary>
        /// <value>
        /// The write local offset.
        /// </value>
        [DefaultSerialization("WriteLocalOffset")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public uint WriteLocalOffset { get; set; }

        /// <summary>
        /// Gets or sets the length of the write.
        /// </summary>
        /// <value>
        /// The length of the write.
        /// </value>
        [DefaultSerialization("WriteLength")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public int WriteLength { get; set; }

        /// <summary>
        /// Gets or sets the cycle time.
        /// </summary>
        /// <value>
        /// The cycle time.
        /// </value>
        [DefaultSerialization("CycleTime")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public uint CycleTime { get; set; }

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        /// <value>
        /// The timeout.
        /// </value>
        [DefaultSerialization("Timeout")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.4.0")]
        public uint Timeout { get; set; }

        #endregion
    }
}
