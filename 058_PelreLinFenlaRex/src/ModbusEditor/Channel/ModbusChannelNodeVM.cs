/*
 * View model behind the dialog that creates or edits one Modbus channel. It holds a working
 * ModbusChannelModel built from the given one and exposes access-type, register, trigger and
 * error-handling choices as observable lists. The constructor fills the access types first,
 * because the selected access type decides which registers UpdateRegisterItems offers; it then
 * loads the display texts and only afterwards sets _isInited. From then on, changing the access
 * type or a register resets the affected offsets and lengths to 0x0 and 1. Text setters push
 * values into the model only while no validation error is recorded for them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.FenlaRex.ModbusEditor.Attributes;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.ModbusEditor.MVVM;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public partial class ModbusChannelNodeVM : ValidatableViewModelBase
    {
        /// <summary>
        /// False while the constructor runs, so the selection setters only record the choice in the
        /// model and skip resetting offsets and lengths.
        /// </summary>
        private readonly bool _isInited;
        /// <summary>
        /// Supplies the device type and the repository behind every list, limit and address
        /// conversion in this view model.
        /// </summary>
        private readonly ModbusChannelConfigVM _channelConfigVM;

        private DeviceType _remoteDeviceType;
        private ModbusChannelModel _modbusChannelItem;
        private bool _isNewItem;

        private bool _isButtonOKEnabled = true;

        private ModbusChannelAccessTypeItem _selectedAccessType;

        private bool _canWriteLengthModify;
        /// <summary>
        /// Offset texts start as hex "0x0" and length texts as "1", the same values the selection
        /// setters reset to.
        /// </summary>
        private string _readOffsetText = "0x0";
        private string _writeOffset = "0x0";
        private string _readLengthText = "1";
        private string _writeLengthText = "1";
        private ModbusChannelRegisterItem _selectedReadRegister;
        private ModbusChannelRegisterItem _selectedWriteRegister;

        
        /// <summary>
        /// Order matters here. The access type must be selected before UpdateRegisterItems, which
        /// returns early without one. InitDisplayValues runs last so the offset setters can convert
        /// through the selected registers. EditStyle.New makes the lists select their first
        /// entries; otherwise they match the values stored in the model.
        /// </summary>
        public ModbusChannelNodeVM(IModbusChannelModel modbusChannelModel, EditStyle editStyle,
            ModbusChannelConfigVM channelConfigVM)
        {
            _channelConfigVM = channelConfigVM;
            IsNewItem = editStyle == EditStyle.New;
            ModbusChannelItem = new ModbusChannelModel(modbusChannelModel);
            RemoteDeviceType = _channelConfigVM.DeviceType;
            AccessTypeItems = new ObservableCollection<ModbusChannelAccessTypeItem>();
            ErrorHandlingItems = new ObservableCollection<ModbusChannelErrorHandlingItem>();
            TriggerItems = new ObservableCollection<ModbusChannelTriggerItem>();
            ReadRegisterItems = new ObservableCollection<ModbusChannelRegisterItem>();
            WriteRegisterItems = new ObservableCollection<ModbusChannelRegisterItem>();

            InitAccessTypeList();

            InitTriggerList();

            InitErrorHandlingList();

            UpdateRegisterItems();

            InitDisplayValues();
            _isInited = true;
        }

        /// <summary>
        /// Offsets are shown in hex from the UI offsets, not the converted device offsets, and
        /// lengths in decimal. Each assignment goes through its setter and so writes back into the
        /// model.
        /// </summary>
        private void InitDisplayValues()
        {
            ReadLengthText = ModbusChannelItem.ReadLength.ToString();
            WriteLengthText = ModbusChannelItem.WriteLength.ToString();
            WriteOffsetText = $"0x{ModbusChannelItem.WriteOffsetForUI:X}";
            ReadOffsetText = $"0x{ModbusChannelItem.ReadOffsetForUI:X}";
        }

        

        /// <summary>
        /// After taking the column's error from the base indexer, OK is enabled only when
        /// _errorMaps holds no entries for any property.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                String errorValue = base[columnName];
                IsButtonOKEnabled = _errorMaps.Count == 0;
                return errorValue;
            }
        }

        public bool IsButtonOKEnabled
        {
            get => _isButtonOKEnabled;
            set => Set(ref _isButtonOKEnabled, value);
        }

        public DeviceType RemoteDeviceType
        {
            get => _remoteDeviceType;
            set => Set(ref _remoteDeviceType, value);
        }

        public ModbusChannelModel ModbusChannelItem
        {
            get => _modbusChannelItem;
            set => Set(ref _modbusChannelItem, value);
        }

        public bool IsNewItem
        {
            get => _isNewItem;
            set => Set(ref _isNewItem, value);
        }

        #region com property
        /// <summary>
        /// targetsetting函数代码
        /// </summary>
        public ModbusChannelAccessTypeItem SelectedAccessType
        {
            get => _selectedAccessType;
            set
            {
                // The block runs only when Set reports a change, so reselecting the same item does
                // nothing.
                if (Set(ref _selectedAccessType, value))
                {
                    if (value != null)
                    {
                        ModbusChannelItem.AccessType = value.AccessType;
                        // CanWriteLengthModify follows FCAccess.CheckWriteLengthAccess for the new
                        // access type.
                        CanWriteLengthModify = FCAccess.Instance.CheckWriteLengthAccess(value.AccessType);
                        if (!_isInited)
                        {
                            return;
                        }
                        // Marking the item as new makes UpdateRegisterItems select the first
                        // register of the rebuilt lists. Without it, the lists would search for
                        // the model's previous register types, which the new access type may not
                        // offer.
                        IsNewItem = true;
                        ReadLengthText = 1.ToString();
                        ReadOffsetText = "0x0";
                        WriteLengthText = 1.ToString();
                        WriteOffsetText = "0x0";
                        UpdateRegisterItems();
                        // Raised explicitly so the view re-reads every field that depends on the
                        // access type, including both group box headers.
                        RaisePropertyChanged(nameof(ReadOffsetText));
                        RaisePropertyChanged(nameof(ReadLengthText));
                        RaisePropertyChanged(nameof(WriteOffsetText));
                        RaisePropertyChanged(nameof(WriteLengthText));
                        RaisePropertyChanged(nameof(SelectedReadRegister));
                        RaisePropertyChanged(nameof(SelectedWriteRegister));
                        RaisePropertyChanged(nameof(CanWriteLengthModify));
                        RaisePropertyChanged(nameof(ReadGroupBoxHeader));
                        RaisePropertyChanged(nameof(WriteGroupBoxHeader));
                    }
                }
            }

        }
        public bool CanWriteLengthModify
        {
            get => _canWriteLengthModify;
            set => Set(ref _canWriteLengthModify, value);
        }

        public ModbusChannelRegisterItem SelectedReadRegister
        {
            get => _selectedReadRegister;
            set
            {
                if (Set(ref _selectedReadRegister, value))
                {
                    if (value != null)
                    {
                        // The register type is stored in the model even during construction; the
                        // offset and length reset happens only after it.
                        ModbusChannelItem.ReadRegisterType = value.RegisterType;

                        if (!_isInited)
                        {
                            return;
                        }
                        // A different read register gets a fresh offset and length of 0x0 and 1.
                        ReadOffsetText = "0x0";
                        ReadLengthText = 1.ToString();
                        RaisePropertyChanged(nameof(ReadOffsetText));
                        RaisePropertyChanged(nameof(ReadLengthText));
                    }
                }

            }
        }

        public ModbusChannelRegisterItem SelectedWriteRegister
        {
            get => _selectedWriteRegister;
            set
            {
                if (Set(ref _selectedWriteRegister, value))
                {
                    if (value!=null)
                    {
                        ModbusChannelItem.WriteRegisterType = SelectedWriteRegister.RegisterType;

                        if (!_isInited)
                        {
                            return;
                        }
                        // Same reset for the write side when the write register changes.
                        WriteOffsetText = "0x0";
                        WriteLengthText = 1.ToString();
                        RaisePropertyChanged(nameof(WriteOffsetText));
                        RaisePropertyChanged(nameof(WriteLengthText));
                    }
                }
                
            }
        }

        public string ReadOffsetText
        {
            get => _readOffsetText;
            set
            {
                // Stored first so the field keeps whatever was typed, even when it is invalid.
                Set(ref _readOffsetText, value);
                // The model's read offsets and the length recheck change only while no error is
                // recorded for ReadOffsetText.
                if (!_errorMaps.ContainsKey(nameof(ReadOffsetText)))
                {
                    uint parsedUint = 0;
                    if (Utilities.Instance.TryParseUint(value, out parsedUint))
                    {
                        // ReadOffsetForUI keeps the number as entered. ReadOffset is the device
                        // address the repository derives from the register type and that number,
                        // or the same number when no register is selected.
                        ModbusChannelItem.ReadOffsetForUI = parsedUint;
                        //excel: address = registeraddress +deviceaddress
                        if (SelectedReadRegister!=null)
                        {
                            ModbusChannelItem.ReadOffset =
                                _channelConfigVM.RemoteDevRepository.GetDevAddressFromRegister(
                                    _channelConfigVM.DeviceType.DevType,
                                    SelectedReadRegister.RegisterType.GetEnumDescription(),
                                    parsedUint);
                        }
                        else
                        {
                            ModbusChannelItem.ReadOffset = parsedUint;
                        }
                        
                    }
                    //revalidate length
                    ReadLengthText = _readLengthText;
                    RaisePropertyChanged(nameof(ReadLengthText));
                }
            }
        }

        public string WriteOffsetText
        {
            get => _writeOffset;
            set
            {
                Set(ref _writeOffset, value);
                if (!_errorMaps.ContainsKey(nameof(WriteOffsetText)))
                {
                    uint parsedUint = 0;
                    if (Utilities.Instance.TryParseUint(value, out parsedUint))
                    {
                        ModbusChannelItem.WriteOffsetForUI = parsedUint;
                        
                        // Same conversion as the read side: through the repository when a write
                        // register is selected, otherwise the entered number as is.
                        if (SelectedWriteRegister != null)
                        {
                            ModbusChannelItem.WriteOffset =
                                _channelConfigVM.RemoteDevRepository.GetDevAddressFromRegister(
                                    _channelConfigVM.DeviceType.DevType, SelectedWriteRegister.RegisterType.GetEnumDescription(),
                                    parsedUint);

                        }
                        else
                        {
                            ModbusChannelItem.WriteOffset = parsedUint;
                        }

                    }
                    //revalidate length
                    WriteLengthText = _writeLengthText;
                    RaisePropertyChanged(nameof(WriteLengthText));
                }
            }
        }

        public string ReadLengthText
        {
            get => _readLengthText;
            set
            {
                Set(ref _readLengthText, value);
                if (!_errorMaps.ContainsKey(nameof(ReadLengthText)))
                {
                    // Runs only when no error is recorded for ReadLengthText. The text is parsed
                    // as a decimal int, as in ValidateReadLength.
                    ModbusChannelItem.ReadLength = int.Parse(value);
                }

            }
        }

        public string WriteLengthText
        {
            get => _writeLengthText;
            set
            {
                Set(ref _writeLengthText, value);
                if (!_errorMaps.ContainsKey(nameof(WriteLengthText)))
                {
                    // Same rule for the write length: the model is updated only while
                    // WriteLengthText has no recorded error.
                    ModbusChannelItem.WriteLength = int.Parse(value);
                }

            }
        }
        /// <summary>
        /// Caption for the read group box. Coil reads show READ_COILS; register reads, including
        /// discrete inputs and the read/write functions, show READ_REGISTER; any other access type
        /// shows an empty string.
        /// </summary>
        public string ReadGroupBoxHeader
        {
            get
            {
                switch (SelectedAccessType.AccessType)
                {
                    case FCAccessType.ReadCoils:
                    case FCAccessType.CustomizeReadCoils:
                        return Resources.READ_COILS;
                    case FCAccessType.ReadDiscreteInputs:
                    case FCAccessType.ReadHoldingRegisters:
                    case FCAccessType.ReadInputRegisters:
                    case FCAccessType.ReadWriteMultipleRegisters:
                    case FCAccessType.CustomizeReadRegisters:
                    case FCAccessType.CustomizeReadWriteRegisters:
                        return Resources.READ_REGISTER;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Write counterpart: coil writes show WRITE_COILS and register writes WRITE_REGISTER. The
        /// read/write functions appear in both headers.
        /// </summary>
        public string WriteGroupBoxHeader
        {
            get
            {
                switch (SelectedAccessType.AccessType)
                {
                    case FCAccessType.WriteSingleCoil:
                    case FCAccessType.WriteMultipleCoils:
                    case FCAccessType.CustomizeWriteCoils:
                        return Resources.WRITE_COILS;
                    case FCAccessType.WriteSingleRegister:
                    case FCAccessType.WriteMultipleRegisters:
                    case FCAccessType.ReadWriteMultipleRegisters:
                    case FCAccessType.CustomizeWriteRegisters:
                    case FCAccessType.CustomizeReadWriteRegisters:
                        return Resources.WRITE_REGISTER;
                }

                return string.Empty;
            }
        }
        public ObservableCollection<ModbusChannelRegisterItem> ReadRegisterItems
        {
            get;
        }
        public ObservableCollection<ModbusChannelRegisterItem> WriteRegisterItems
        {
            get;
        }
        public ObservableCollection<ModbusChannelAccessTypeItem> AccessTypeItems
        {
            get;
        }

        public ObservableCollection<ModbusChannelTriggerItem> TriggerItems
        {
            get;
        }

        public ObservableCollection<ModbusChannelErrorHandlingItem> ErrorHandlingItems
        {
            get;
        }
        #endregion

        #region private method

        /// <summary>
        /// Offers the access types the repository lists for the device type. A new channel takes
        /// the first one. An existing channel takes the one matching its stored access type, or
        /// null if it is not offered, which ValidateSelectedAccessType then reports.
        /// </summary>
        private void InitAccessTypeList()
        {
            IList<FCAccessType> accessTypes = _channelConfigVM.RemoteDevRepository.GetFCAccessTypes(_channelConfigVM.DeviceType.DevType);
            foreach (FCAccessType accessType in accessTypes)
            {
                AccessTypeItems.Add(new ModbusChannelAccessTypeItem(accessType));
            }
            if (IsNewItem)
            {
                if (AccessTypeItems.Any())
                {
                    SelectedAccessType = AccessTypeItems[0];
                }
            }
            else
            {
                SelectedAccessType = AccessTypeItems.FirstOrDefault(
                    accessType => accessType.AccessType == ModbusChannelItem.AccessType);
            }
        }

        /// <summary>
        /// The same three trigger choices are offered for every device type.
        /// </summary>
        private void InitTriggerList()
        {
            TriggerItems.Add(new ModbusChannelTriggerItem(TriggerType.CYCLIC));
            TriggerItems.Add(new ModbusChannelTriggerItem(TriggerType.RISING_EDGE));
            TriggerItems.Add(new ModbusChannelTriggerItem(TriggerType.APPLICATION));
        }

        private void InitErrorHandlingList()
        {
            ErrorHandlingItems.Add(new ModbusChannelErrorHandlingItem(ErrorHandling.KeepLastValue));
            ErrorHandlingItems.Add(new ModbusChannelErrorHandlingItem(ErrorHandling.SetZero));
        }

        #endregion

        /// <summary>
        /// Without an access type the register lists are left as they are. Otherwise the repository
        /// returns the read and write register types for the device and access type.
        /// </summary>
        private void UpdateRegisterItems()
        {
            if (SelectedAccessType == null)
            {
                return;
            }

            _channelConfigVM.RemoteDevRepository.GetRegisterTypes(_channelConfigVM.DeviceType.DevType,
                SelectedAccessType.AccessType, out var readRegisters, out var writeRegisters);

            UpdateReadRegisterItems(readRegisters);
            UpdateWriteRegisterItems(writeRegisters);
        }

        /// <summary>
        /// Rebuilds the list, then picks the selection. A new channel gets the first entry, or null
        /// when the list is empty. An existing channel gets the entry matching its stored write
        /// register type, or null. The assignment goes through SelectedWriteRegister, which after
        /// construction also resets the write offset and length.
        /// </summary>
        private void UpdateWriteRegisterItems(IList<RegisterType> registers)
        {
            WriteRegisterItems.Clear();
            foreach (RegisterType register in registers)
            {
                WriteRegisterItems.Add(new ModbusChannelRegisterItem(register));
            }
            if (IsNewItem)
            {
                if (WriteRegisterItems.Any())
                {
                    SelectedWriteRegister = WriteRegisterItems[0];
                }
                else
                {
                    SelectedWriteRegister = null;
                }
            }
            else
            {
                SelectedWriteRegister =
                    WriteRegisterItems.FirstOrDefault(register => register.RegisterType == ModbusChannelItem.WriteRegisterType);
            }
        }

        /// <summary>
        /// Read counterpart of UpdateWriteRegisterItems, matching the stored read register type.
        /// </summary>
        private void UpdateReadRegisterItems(IList<RegisterType> registers)
        {
            ReadRegisterItems.Clear();
            foreach (RegisterType register in registers)
            {
                ReadRegisterItems.Add(new ModbusChannelRegisterItem(register));
            }
            if (IsNewItem)
            {
                if (ReadRegisterItems.Any())
                {
                    SelectedReadRegister = ReadRegisterItems[0];
                }
                else
                {
                    SelectedReadRegister = null;
                }
            }
            else
            {
                SelectedReadRegister =
                    ReadRegisterItems.FirstOrDefault(register => register.RegisterType == ModbusChannelItem.ReadRegisterType);
            }
        }
        
    }
}
