using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.MVVM;
using GalaSoft.MvvmLight;
using System;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// This class is defined for UI to avoid the update data is wrong.
    /// </summary>
    public class ModbusChannelModel : ValidatableObservableObject, IModbusChannelModel
    {
        #region Properties
        /// <summary>
        /// The defaults below match the ModbusChannelItem initializers. The exception is the
        /// lengths: they start at 0 here but at 1 in the item.
        /// </summary>
        UInt32 _paramID = ChannelConstants.PARAM_ID_FIRST_ITEM_ID;

        int _lineId;

        bool _isChannelEnabled;

        FCAccessType _accessType = FCAccessType.ReadHoldingRegisters;

        string _channelName = "Channel 1";

        string _comment = "";

        int _cycleTime = 100;

        RegisterType _readRegisterType;

        RegisterType _writeRegisterType;

        TriggerType _triggerType = TriggerType.CYCLIC;

        ErrorHandling _errorHandling;

        /// <summary>
        /// Both lengths default to 0. They only get real values through LoadNewData, which both
        /// constructors always call.
        /// </summary>
        int _readLength;

        UInt32 _readOffset;

        /// <summary>
        /// The ForUI offsets and the register types are not part of IModbusChannelItem. They are
        /// filled only by the IModbusChannelModel overload of LoadNewData, so loading from a plain
        /// item leaves them at their defaults.
        /// </summary>
        UInt32 _readOffsetForUI;

        int _writeLength;

        UInt32 _writeOffset;

        UInt32 _writeOffsetForUI;

        /// <summary>
        /// These three flags are derived state. They are recomputed by the AccessType and
        /// TriggerType setters and are not copied from the source.
        /// </summary>
        bool _isReadAccess;

        bool _isWriteAccess;

        bool _isTimeAccess;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channelItem"></param>
        public ModbusChannelModel(IModbusChannelItem channelItem)
        {
            // Loads the stored fields only. The register types and the ForUI offsets stay at their
            // default values.
            LoadNewData(channelItem);
        }

        public ModbusChannelModel(IModbusChannelModel channelModel)
        {
            // Copies every field, including the UI-only ones, so the editor can work on a detached
            // copy of another model.
            LoadNewData(channelModel);
        }
        #endregion

        #region Public method

        /// <summary>
        /// The modbus register need to read
        /// </summary>
        public RegisterType ReadRegisterType
        {
            get
            {
                return _readRegisterType;
            }

            set
            {
                Set(ref _readRegisterType, value);
            }
        }

        /// <summary>
        /// The modbus register need to write
        /// </summary>
        public RegisterType WriteRegisterType
        {
            get
            {
                return _writeRegisterType;
            }

            set
            {
                Set(ref _writeRegisterType, value);
            }
        }

        /// <summary>
        /// This is unique id to identify the channel
        /// </summary>
        public UInt32 ParamID
        {
            get
            {
                return _paramID;
            }

            set
            {
                Set(ref _paramID, value);
            }
        }

        /// <summary>
        /// The id of the channel,display in UI
        /// </summary>
        public int LineId
        {
            get
            {
                return _lineId;
            }

            set
            {
                Set(ref _lineId, value);
            }
        }

        /// <summary>
        /// This is the setting to enable or disable the specific channel
        /// </summary>
        public bool IsChannelEnabled
        {
            get
            {
                return _isChannelEnabled;
            }

            set
            {
                // The early return skips both notifications when the value is unchanged.
                if (_isChannelEnabled.Equals(value))
                {
                    return;
                }
                // When the value does change, Set already raises PropertyChanged. The explicit
                // call below then raises it a second time for the same property.
                Set(ref _isChannelEnabled, value);
                RaisePropertyChanged("IsChannelEnabled");
            }
        }

        /// <summary>
        /// The access type of the channel Read,write,read/write
        /// </summary>
        public FCAccessType AccessType
        {
            get
            {
                return _accessType;
            }

            set
            {
                // The derived flags are recomputed even when Set reports no change. Because of
                // this, loading always refreshes IsReadAccess and IsWriteAccess, including when
                // the value equals the field's initial value.
                Set(ref _accessType, value);
                // The read property is used here rather than the parameter, so the check sees the
                // value just stored by Set.
                IsReadAccess = FCAccess.Instance.CheckReadAccess(AccessType);
                IsWriteAccess = FCAccess.Instance.CheckWriteAccess(AccessType);
            }
        }

        /// <summary>
        /// The name of the channel
        /// </summary>
        public string ChannelName
        {
            get
            {
                return _channelName;
            }

            set
            {
                Set(ref _channelName, value);
            }
        }

        /// <summary>
        /// The comment of the channel
        /// </summary>
        public string Comment
        {
            get
            {
                return _comment;
            }

            set
            {
                Set(ref _comment, value);
            }
        }

        /// <summary>
        /// Polling time
        /// </summary>
        public int CycleTime
        {
            get
            {
                return _cycleTime;
            }

            set
            {
                Set(ref _cycleTime, value);
            }
        }

        /// <summary>
        /// The statu of modbusslave/server receive unconfigured function code slave
        /// will response disconnected or ignore,this setting make modbusslave/server to support
        /// user defined FC,and then return illegal exception response to modbusmaster/client.
        /// </summary>
        public ErrorHandling ErrorHandling
        {
            get
            {
                return _errorHandling;
            }

            set
            {
                Set(ref _errorHandling, value);
            }
        }

        /// <summary>
        /// The length of the read registers
        /// </summary>
        public int ReadLength
        {
            get
            {
                return _readLength;
            }

            set
            {
                Set(ref _readLength, value);
            }
        }

        /// <summary>
        /// Read register offset
        /// </summary>
        public UInt32 ReadOffset
        {
            get
            {
                return _readOffset;
            }

            set
            {
                Set(ref _readOffset, value);
            }
        }

        /// <summary>
        /// This Property is created only for UI,offset for modbusEditor is always start at 0
        /// </summary>
        public UInt32 ReadOffsetForUI
        {
            get
            {
                return _readOffsetForUI;
            }

            set
            {
                Set(ref _readOffsetForUI, value);
            }
        }

        /// <summary>
        /// The channel trigger type,cyclic,Rising edge
        /// </summary>
        public TriggerType TriggerType
        {
            get
            {
                return _triggerType;
            }

            set
            {
                Set(ref _triggerType, value);
                // This keeps IsTimeAccess in step with the trigger, including when the assignment
                // leaves TriggerType unchanged.
                IsTimeAccess = FCAccess.Instance.CheckTimeAccess(TriggerType);
            }
        }

        /// <summary>
        /// The length of the write registers
        /// </summary>
        public int WriteLength
        {
            get
            {
                return _writeLength;
            }

            set
            {
                Set(ref _writeLength, value);
            }
        }

        /// <summary>
        /// Write register offset
        /// </summary>
        public UInt32 WriteOffset
        {
            get
            {
                return _writeOffset;
            }

            set
            {
                Set(ref _writeOffset, value);
            }
        }

        /// <summary>
        /// This Property is created only for UI,offset for modbusEditor is always start at 0
        /// </summary>
        public UInt32 WriteOffsetForUI
        {
            get
            {
                return _writeOffsetForUI;
            }

            set
            {
                Set(ref _writeOffsetForUI, value);
            }
        }

        /// <summary>
        /// This property will check whether text is Read
        /// </summary>
        public bool IsReadAccess
        {
            get
            {
                return _isReadAccess;
            }
            set
            {
                Set(ref _isReadAccess, value);
            }
        }

        /// <summary>
        /// This property will check whether text is Write
        /// </summary>
        public bool IsWriteAccess
        {
            get
            {
                return _isWriteAccess;
            }
            set
            {
                Set(ref _isWriteAccess, value);
            }
        }

        /// <summary>
        /// If Trigger Type is "Cyclictime",please enable polling time.
        /// </summary>
        public bool IsTimeAccess
        {
            get
            {
                return _isTimeAccess;
            }
            set
            {
                Set(ref _isTimeAccess, value);
            }
        }

        #endregion

        #region Public Function

        public void LoadNewData(IModbusChannelItem item)
        {
            ParamID = item.ParamID;
            LineId = item.LineId;
            IsChannelEnabled = item.IsChannelEnabled;
            ChannelName = item.ChannelName;
            // TriggerType and AccessType must be assigned through their setters, not their fields,
            // so that IsTimeAccess, IsReadAccess and IsWriteAccess get derived here.
            TriggerType = item.TriggerType;
            AccessType = item.AccessType;
            CycleTime = item.CycleTime;
            ReadOffset = item.ReadOffset;
            ReadLength = item.ReadLength;
            ErrorHandling = item.ErrorHandling;
            WriteOffset = item.WriteOffset;
            WriteLength = item.WriteLength;
            Comment = item.Comment;
        }

        public void LoadNewData(IModbusChannelModel item)
        {
            // The cast picks the item overload, which handles the shared fields. The four
            // model-only properties are then copied after it.
            LoadNewData((IModbusChannelItem)item);
            // A null argument throws on the cast call's first member access, before any of these
            // lines are reached.
            ReadRegisterType = item.ReadRegisterType;
            WriteRegisterType = item.WriteRegisterType;
            ReadOffsetForUI = item.ReadOffsetForUI;
            WriteOffsetForUI = item.WriteOffsetForUI;
        }
        #endregion

    }
}
