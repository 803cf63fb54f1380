using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    #region ModbusChannelItem
    /// <summary>
    /// This class is used to serialize of modbuschannel
    /// </summary>
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{1357FF77-8A9B-4439-B422-4815D669473C}")]
    public class ModbusChannelItem : GenericObject2, IModbusChannelItem
    {
        /// <summary>
        /// This is unique id to identify the channel
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("ParamID")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public UInt32 ParamID { get; set; } = ChannelConstants.PARAM_ID_FIRST_ITEM_ID;

        /// <summary>
        /// The id of the channel,display in UI
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("LineId")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int LineId { get; set; }

        /// <summary>
        /// This is the setting to enable or disable the specific channel
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("IsChannelEnabled")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool IsChannelEnabled { get; set; }

        /// <summary>
        /// The access type of the channel Read,write,read/write
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("AccessType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public FCAccessType AccessType { get; set; } = FCAccessType.ReadHoldingRegisters;

        /// <summary>
        /// The name of the channel
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("ChannelName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string ChannelName { get; set; } = "Channel 1";

        /// <summary>
        /// The channel trigger type,cyclic,Rising edge
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("TriggerType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public TriggerType TriggerType { get; set; } = TriggerType.CYCLIC;

        /// <summary>
        /// Polling time
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("CycleTime")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int CycleTime { get; set; } = 100;

        /// <summary>
        /// The statu of modbusslave/server receive unconfigured function code slave
        /// will response disconnected or ignore,this setting make modbusslave/server to support
        /// user defined FC,and then return illegal exception response to modbusmaster/client.
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("ErrorHandling")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public ErrorHandling ErrorHandling { get; set; }

        /// <summary>
        /// Read register offset
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("ReadOffset")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public UInt32 ReadOffset { get; set; }

        /// <summary>
        /// The length of the read registers
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("ReadLength")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int ReadLength { get; set; } = 1;

        /// <summary>
        /// Write register offset
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("WriteOffset")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public UInt32 WriteOffset { get; set; }

        /// <summary>
        /// The length of the write registers
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("WriteLength")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int WriteLength { get; set; } = 1;

        /// <summary>
        /// The comment of the channel
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("Comment")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Comment { get; set; } = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public ModbusChannelItem()
        {
        }

        /// <summary>
        /// Constructor,to loads crafted modbus channel object
        /// </summary>
        /// <param name="channelItem"></param>
        public ModbusChannelItem(IModbusChannelItem channelItem)
        {
            // The copy goes through LoadNewData, so every field listed there is taken from the
            // source and the property initializers above are overwritten. A field added to this
            // class keeps its initializer unless it is also added to LoadNewData.
            LoadNewData(channelItem);
        }

        /// <summary>
        /// load new data from other channelitem
        /// </summary>
        /// <param name="item"></param>
        public void LoadNewData(IModbusChannelItem item)
        {
            // Copies the stored channel fields one by one from any IModbusChannelItem, including a
            // ModbusChannelModel. The source must not be null, because its members are read
            // without a check.
            ParamID = item.ParamID;
            // The order here has no side effects, because these are plain auto-properties. The
            // model's LoadNewData uses the same list, and there the order does matter.
            LineId = item.LineId;
            IsChannelEnabled = item.IsChannelEnabled;
            // Strings are assigned by reference. Since strings are immutable, later edits on the
            // source do not reach this item.
            ChannelName = item.ChannelName;
            TriggerType = item.TriggerType;
            AccessType = item.AccessType;
            CycleTime = item.CycleTime;
            // ReadOffset and WriteOffset are unsigned and the lengths are signed ints. No range
            // check is made here, so a zero or negative length is stored as given.
            ReadOffset = item.ReadOffset;
            ReadLength = item.ReadLength;
            // A new field added to the class and its attributes also has to be added here.
            // Otherwise it silently keeps its default when a channel is loaded from another item.
            ErrorHandling = item.ErrorHandling;
            WriteOffset = item.WriteOffset;
            WriteLength = item.WriteLength;
            Comment = item.Comment;
        }
    }
    #endregion
}
