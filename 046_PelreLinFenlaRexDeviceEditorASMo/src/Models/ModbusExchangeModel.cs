/*
 * A bindable copy of one Modbus exchange line: channel, station, read and write blocks with access
 * type, offsets and length, plus timing. It can be filled from any IModbusExchangeItem. The
 * register types and UI offsets are copied only when the source also implements
 * IModbusExchangeModel.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using System;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models
{
    public class ModbusExchangeModel : ValidatableObservableObject, IModbusExchangeModel, IModbusExchangeItem
    {
        #region Private Variables
        private string _channelName;
        private int _lineId;
        private bool _isEnabled;
        /// <summary>
        /// A new line starts at station 1, with a length of 1 on both the read and the write side.
        /// </summary>
        private int _stationId = 1;
        private FCAccessType _readAccessType;
        private uint _readRemoteOffset;
        private uint _readLocalOffset;
        private int _readLength = 1;
        private FCAccessType _writeAccessType;
        private uint _writeRemoteOffset;
        private uint _writeLocalOffset;
        private int _writeLength = 1;
        #endregion

        #region Constructor(s)
        public ModbusExchangeModel() { }
        public ModbusExchangeModel(IModbusExchangeItem item)
        {
            LoadNewData(item);
        }
        #endregion

        #region Override Members

        #endregion

        #region Public Properties
        public string ChannelName
        {
            get => _channelName;
            set => Set(ref _channelName, value);
        }

        /// <summary>
        /// ParamID, RemoteDeviceType, CycleTime, Timeout, and the UI offset and register type
        /// properties are plain auto-properties, so changing them raises no notification.
        /// </summary>
        public uint ParamID { get; set; }

        public int LineId
        {
            get => _lineId;
            set => Set(ref _lineId, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // Returns before Set when the value is unchanged, so no notification is raised.
                if (_isEnabled.Equals(value)) return;
                Set(ref _isEnabled, value);
            }
        }

        public int StationId
        {
            get => _stationId;
            set
            {
                if (_stationId.Equals(value)) return;
                Set(ref _stationId, value);
            }
        }

        public string RemoteDeviceType { get; set; }

        public FCAccessType ReadAccessType
        {
            get => _readAccessType;
            set => Set(ref _readAccessType, value);
        }

        public uint ReadRemoteOffset
        {
            get => _readRemoteOffset;
            set => Set(ref _readRemoteOffset, value);
        }

        public uint ReadLocalOffset
        {
            get => _readLocalOffset;
            set => Set(ref _readLocalOffset, value);
        }

        public int ReadLength
        {
            get => _readLength;
            set => Set(ref _readLength, value);
        }

        public FCAccessType WriteAccessType
        {
            get => _writeAccessType;
            set => Set(ref _writeAccessType, value);
        }

        public uint WriteRemoteOffset
        {
            get => _writeRemoteOffset;
            set => Set(ref _writeRemoteOffset, value);
        }

        public uint WriteLocalOffset
        {
            get => _writeLocalOffset;
            set => Set(ref _writeLocalOffset, value);
        }

        public int WriteLength
        {
            get => _writeLength;
            set => Set(ref _writeLength, value);
        }

        public uint CycleTime { get; set; }

        public uint Timeout { get; set; }

        public uint ReadOffsetForUI { get; set; }

        public RegisterType ReadRegisterType { get; set; }

        public uint WriteOffsetForUI { get; set; }

        public RegisterType WriteRegisterType { get; set; }

        #endregion 

        #region Public Methods

        /// <summary>
        /// A null item leaves every value as it is. Properties backed by Set raise their
        /// notifications one at a time in this order; the auto-properties change silently.
        /// </summary>
        public void LoadNewData(IModbusExchangeItem item)
        {
            if (item == null) return;

            ChannelName = item.ChannelName;
            StationId = item.StationId;
            ParamID = item.ParamID;
            LineId = item.LineId;
            IsEnabled = item.IsEnabled;
            RemoteDeviceType = item.RemoteDeviceType;
            ReadAccessType = item.ReadAccessType;
            ReadRemoteOffset = item.ReadRemoteOffset;
            ReadLength = item.ReadLength;
            ReadLocalOffset = item.ReadLocalOffset;
            WriteAccessType = item.WriteAccessType;
            WriteRemoteOffset = item.WriteRemoteOffset;
            WriteLength = item.WriteLength;
            WriteLocalOffset = item.WriteLocalOffset;
            CycleTime = item.CycleTime;
            Timeout = item.Timeout;

            // A plain IModbusExchangeItem carries no register types or UI offsets. In that case
            // these four keep their previous values, which are the type defaults in a new object.
            IModbusExchangeModel exchageModel = item as IModbusExchangeModel;
            if (exchageModel == null) return;

            ReadRegisterType = exchageModel.ReadRegisterType;
            WriteRegisterType = exchageModel.WriteRegisterType;
            ReadOffsetForUI = exchageModel.ReadOffsetForUI;
            WriteOffsetForUI = exchageModel.WriteOffsetForUI;

        }
        #endregion

        #region Protected Methods
        #endregion

        #region Other Members (Events,...)
        #endregion
    }
}
