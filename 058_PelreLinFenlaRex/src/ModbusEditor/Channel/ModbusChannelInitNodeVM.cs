/*
 * View model behind an editor for one Modbus channel initialization entry. It exposes text fields
 * for write offset, write length and default value, plus lists of access types and write
 * registers, and writes parsed values back into ModbusChannelInitItem. The owning
 * ModbusChannelInitConfigVM supplies the device type and the RemoteDevRepository, which provides
 * access types, register types, offset windows, length limits and maximum addresses. The
 * constructor fills the access type list, then the register list, then the display texts, and only
 * then sets _isInited, so setters that fire during setup keep the loaded values instead of
 * resetting them. Methods tagged PropertyValidate check each bound property, and the indexer turns
 * the error count into IsButtonOKEnabled.
 */
using PelreLin.FenlaRex.ModbusEditor.Attributes;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.ModbusEditor.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Const = PelreLin.FenlaRex.ModbusEditor.Resources;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public class ModbusChannelInitNodeVM : ValidatableViewModelBase
    {
        private readonly ModbusChannelInitConfigVM _channelInitConfigVM;
        /// <summary>
        /// Stays false until the constructor finishes, so the SelectedAccessType and
        /// SelectedWriteRegister setters skip their reset logic while the initial values are being
        /// loaded.
        /// </summary>
        private readonly bool _isInited;

        private ModbusChannelInitModel _modbusChannelInitItem;
        private DeviceType _remoteDeviceType;
        private ModbusChannelRegisterItem _selectedWriteRegister;
        private bool _isNewItem = false;
        private ModbusChannelAccessTypeItem _selectedAccessType;
        private bool _canWriteLengthModify = false;
        /// <summary>
        /// Backing text for WriteOffsetText; it holds the hexadecimal text form, while the model
        /// keeps the parsed numbers.
        /// </summary>
        private string _writeOffset = "0x0";
        private string _writeLengthText = "1";
        private string _defaultValueText = "1";
        private bool _isButtonOKEnabled = true;

        /// <summary>
        /// The order matters: _channelInitConfigVM must be set before anything reads DeviceType or
        /// RemoteDevRepository, and both collections must exist before InitAccessTypeList and
        /// UpdateRegisterItems fill them.
        /// </summary>
        public ModbusChannelInitNodeVM(IModbusChannelInitModel modbusChannelInitModel, EditStyle editStyle, ModbusChannelInitConfigVM channelInitConfigVM)
        {
            _channelInitConfigVM = channelInitConfigVM;

            IsNewItem = editStyle == EditStyle.New ? true : false;
            
            // Edits go into a ModbusChannelInitModel built from the passed model and held in
            // ModbusChannelInitItem.
            ModbusChannelInitItem = new ModbusChannelInitModel(modbusChannelInitModel);
            RemoteDeviceType = _channelInitConfigVM.DeviceType;

            AccessTypeItems = new ObservableCollection<ModbusChannelAccessTypeItem>();
            WriteRegisterItems = new ObservableCollection<ModbusChannelRegisterItem>();

            InitAccessTypeList();
            // Called explicitly because the SelectedAccessType setter returns before its own
            // UpdateRegisterItems call while _isInited is still false.
            UpdateRegisterItems();
            
            InitDisplayValues();

            _isInited = true;
        }

        /// <summary>
        /// Fills the three text fields from the model through their setters, so each value is
        /// parsed and written back to the model again; for example, a WriteOffsetForUI of 255 is
        /// shown as "0xFF".
        /// </summary>
        private void InitDisplayValues()
        { 
            this.WriteLengthText = ModbusChannelInitItem.Length.ToString();
            this.WriteOffsetText = string.Format("0x{0:X}", ModbusChannelInitItem.WriteOffsetForUI);
            this.DefaultValueText = ModbusChannelInitItem.DefaultValue.ToString();
        }

        #region public properties
        public ModbusChannelInitModel ModbusChannelInitItem
        {
            get
            {
                return _modbusChannelInitItem;
            }
            set
            {
                Set(ref _modbusChannelInitItem, value);
            }
        }

        public DeviceType RemoteDeviceType
        {
            get
            {
                return _remoteDeviceType;
            }
            set
            {
                Set(ref _remoteDeviceType, value);
            }
        }

        /// <summary>
        /// Pushes the chosen register type into the model even during construction. After
        /// construction, a new non-null register resets the offset to "0x0" and the length to "1",
        /// because an offset typed for one register type may not fit another.
        /// </summary>
        public ModbusChannelRegisterItem SelectedWriteRegister
        {
            get
            {
                return _selectedWriteRegister;
            }
            set
            {
                if (Set(ref _selectedWriteRegister, value))
                {
                    if (value != null)
                    {
                        this.ModbusChannelInitItem.WriteRegisterType = this.SelectedWriteRegister.RegisterType;

                        if (!_isInited)
                            return;
                        
                        this.WriteOffsetText = "0x0";
                        this.WriteLengthText = "1";
                        // Raised explicitly so a notification goes out even when the text already
                        // held this value.
                        this.RaisePropertyChanged("WriteOffsetText");
                        this.RaisePropertyChanged("WriteLengthText");
                        
                    }
                    
                }
            }
        }

        public bool IsNewItem
        {
            get
            {
                return _isNewItem;
            }

            set
            {
                Set(ref _isNewItem, value);
            }
        }

        public ModbusChannelAccessTypeItem SelectedAccessType
        {
            get
            {
                return _selectedAccessType;
            }
            set
            {
                // The model's AccessType and CanWriteLengthModify follow every non-null selection.
                // After construction, a change also marks the item as new, resets offset, length
                // and default value, and rebuilds the register list.
                if (Set(ref _selectedAccessType, value) && value != null)
                {
                    this.ModbusChannelInitItem.AccessType = value.AccessType;
                    this.CanWriteLengthModify = FCAccess.Instance.CheckWriteLengthAccess(value.AccessType);

                    if (!_isInited)
                        return;
                    
                    // Setting IsNewItem makes UpdateWriteRegisterItems pick the first register of
                    // the new list instead of searching for the model's previous register type,
                    // which may not exist for this access type.
                    this.IsNewItem = true;
                    this.WriteLengthText = "1";
                    this.WriteOffsetText = "0x0";
                    this.DefaultValueText = "0";

                    UpdateRegisterItems();

                    this.RaisePropertyChanged("WriteOffsetText");
                    this.RaisePropertyChanged("WriteLengthText");
                    this.RaisePropertyChanged("DefaultValueText");
                    this.RaisePropertyChanged("SelectedWriteRegister");
                    this.RaisePropertyChanged("CanWriteLengthModify");
                    

                }
            }
        }

        public bool CanWriteLengthModify
        {
            get
            {
                return _canWriteLengthModify;
            }

            set
            {
                Set(ref _canWriteLengthModify, value);
            }
        }

        /// <summary>
        /// The model is updated only when _errorMaps has no entry for this property and the text
        /// parses as uint. WriteOffsetForUI keeps the typed number, while WriteOffset receives the
        /// device address that the repository derives from the device type, the register
        /// description and that number; with no register selected both fields get the same number.
        /// </summary>
        public string WriteOffsetText
        {
            get 
            {
                return _writeOffset;
            }
            set
            {
                Set(ref _writeOffset, value);

                if(!_errorMaps.ContainsKey("WriteOffsetText"))
                { 
                    uint uValue = 0;
                    if (Utilities.Instance.TryParseUint(value, out uValue))
                    {
                        this.ModbusChannelInitItem.WriteOffsetForUI = uValue;
                        if (this.SelectedWriteRegister != null)
                        {
                            this.ModbusChannelInitItem.WriteOffset = _channelInitConfigVM.RemoteDevRepository.GetDevAddressFromRegister(_channelInitConfigVM.DeviceType.DevType,
                                                                                                                    Utility.GetEnumDescription(this.SelectedWriteRegister.RegisterType, true),
                                                                                                                    uValue);
                        }
                        else
                            this.ModbusChannelInitItem.WriteOffset = uValue;
                    }

                    //WriteOffset changed, then check WriteLengthText
                    this.WriteLengthText = this._writeLengthText;
                    // The length is assigned back to itself and announced because
                    // ValidateWriteLength reads WriteOffsetText; this makes the length check run
                    // again against the new offset.
                    this.RaisePropertyChanged("WriteLengthText");
                }
            }
        }

        public string WriteLengthText
        {
            get
            {
                return _writeLengthText;
            }
            set
            {
                // The model's Length is written only while _errorMaps has no entry for
                // WriteLengthText.
                Set(ref _writeLengthText, value);
                if(!_errorMaps.ContainsKey("WriteLengthText"))
                    this.ModbusChannelInitItem.Length = int.Parse(value);
            }
        }

        public string DefaultValueText
        {
            get
            {
                return _defaultValueText;
            }
            set
            {
                // The model's DefaultValue changes only when there is no recorded error for this
                // property and the text parses as int; otherwise the model keeps its previous
                // value.
                Set(ref _defaultValueText, value);
                if(!_errorMaps.ContainsKey("DefaultValueText"))
                {
                    int result = 0;
                    if (Utilities.Instance.TryParseInt(value, out result))
                        this.ModbusChannelInitItem.DefaultValue = result;
                }
                    
            }
        }

        public ObservableCollection<ModbusChannelAccessTypeItem> AccessTypeItems { get; }
        public ObservableCollection<ModbusChannelRegisterItem> WriteRegisterItems { get; }

        
        #endregion

        #region private methods

        /// <summary>
        /// Lists the access types the repository allows for this device type. A new item selects
        /// the first one; an existing item selects the entry that matches the model's AccessType,
        /// or null if none matches, which ValidateSelectedAccessType then reports.
        /// </summary>
        private void InitAccessTypeList()
        {
            foreach (var accessType in _channelInitConfigVM.RemoteDevRepository.GetInitFCAccessTypes(_channelInitConfigVM.DeviceType.DevType))
            {
                AccessTypeItems.Add(new ModbusChannelAccessTypeItem(accessType));
            }

            if (IsNewItem)
            {
                if (AccessTypeItems.Any())
                    this.SelectedAccessType = AccessTypeItems[0];
            }
            else
            {
                this.SelectedAccessType = AccessTypeItems.FirstOrDefault(accessType => accessType.AccessType == ModbusChannelInitItem.AccessType);
            }
        }


        /// <summary>
        /// Does nothing until an access type is chosen, since the repository's register types
        /// depend on it; only the write register list is rebuilt here.
        /// </summary>
        private void UpdateRegisterItems()
        {
            if (SelectedAccessType == null)
                return;

            IList<RegisterType> readRegisters, writeRegisters;
            _channelInitConfigVM.RemoteDevRepository.GetRegisterTypes(_channelInitConfigVM.DeviceType.DevType, SelectedAccessType.AccessType, out readRegisters, out writeRegisters);
            UpdateWriteRegisterItems(writeRegisters);

        }

        /// <summary>
        /// Clears and refills WriteRegisterItems. A new item takes the first register, or null if
        /// the list is empty. An existing item takes the register that matches the model's
        /// WriteRegisterType, or null when that type is not offered.
        /// </summary>
        private void UpdateWriteRegisterItems(IList<RegisterType> registers)
        {
            this.WriteRegisterItems.Clear();
            foreach (RegisterType registerItem in registers)
            {
                this.WriteRegisterItems.Add(new ModbusChannelRegisterItem(registerItem));
            }
            if (IsNewItem)
            {
                if (WriteRegisterItems.Any())
                {
                    this.SelectedWriteRegister = WriteRegisterItems[0];
                }
                else
                    this.SelectedWriteRegister = null;
            }
            else
            {
                this.SelectedWriteRegister = WriteRegisterItems.FirstOrDefault(register => register.RegisterType == this.ModbusChannelInitItem.WriteRegisterType);
            }
        }

        #endregion private methods

        #region capsule function

        /// <summary>
        /// After the base indexer returns the message for columnName, the OK button is enabled only
        /// while _errorMaps holds no entries at all, so an error on any field keeps it disabled.
        /// </summary>
        public override string this[string columnName] 
        { 
            get
            {
                string result = base[columnName];
                this.IsButtonOKEnabled = this._errorMaps.Count == 0;
                return result;
                
            }
        }
        #endregion capsule function

        #region Validation
        public bool IsButtonOKEnabled
        {
            get
            {
                return _isButtonOKEnabled;
            }

            set
            {
                Set(ref _isButtonOKEnabled, value);
            }
        }

        /// <summary>
        /// Returns an empty string when the offset is acceptable. Step 1 applies only to
        /// standard-address devices and rejects any value at or above STANDARD_MAX_DEVICE_ADDRESS.
        /// Step 2 may replace that message when the value lies outside the register's offset
        /// windows; if the value is inside a window, the step 1 message is still returned.
        /// </summary>
        [PropertyValidate("WriteOffsetText")]
        public string ValidateWriteOffset(string newValue)
        {
            uint uValue = 0;
            string toReturn = string.Empty;
            if (Utilities.Instance.TryParseUint(newValue, out uValue))
            {
                //Step 1: check if value out of range
                if (this._channelInitConfigVM.DeviceType.GetDeviceTypeEnum() == Interface.RemoteDeviceType.StandardModbusAddress)
                {
                    string strMin = string.Format("0x{0:X}", 0);
                    string strMax = string.Format("0x{0:X}", ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS - 1);
                    
                    if (uValue >= ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS)
                    {
                        toReturn = string.Format(Const.CHANNEL_OUT_OF_RANGE, strMin, 0, strMax, ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS - 1);
                    }
                }
                //Step 2: check if value out of range
                if (this.SelectedWriteRegister == null)
                {
                    return toReturn;
                }

                IList<OffsetLimitation> lstOfffsetLimitTation = _channelInitConfigVM.RemoteDevRepository.GetOffsetLimitations(_channelInitConfigVM.DeviceType.DevType, 
                                                                                                                               Utility.GetEnumDescription(this.SelectedWriteRegister.RegisterType, true));

                if (!lstOfffsetLimitTation.Any())
                {
                    return toReturn;
                }

                bool bIsOutOfRange = false;
                foreach(var offsetLimitation in lstOfffsetLimitTation)
                {
                    // A window accepts DevBegIndex up to DevBegIndex + DevMaxAmt - 1; for example,
                    // DevBegIndex 0x100 with DevMaxAmt 0x10 accepts 0x100 through 0x10F. The flag
                    // is set as soon as one window contains the value.
                    if(uValue >= offsetLimitation.DevBegIndex && uValue < (offsetLimitation.DevBegIndex + offsetLimitation.DevMaxAmt))
                    {
                        bIsOutOfRange = true;
                        break;
                    }
                }
                if(!bIsOutOfRange)
                {
                    // The message reports the begin of the first window and the end of the last
                    // one, in both hexadecimal and decimal form, so it presumes the list is
                    // ordered by address.
                    string strMin = string.Format("0x{0:X}", lstOfffsetLimitTation.First().DevBegIndex);
                    string strMax = string.Format("0x{0:X}", lstOfffsetLimitTation.Last().DevBegIndex + lstOfffsetLimitTation.Last().DevMaxAmt - 1);
                    toReturn = string.Format(Const.CHANNEL_OUT_OF_RANGE, strMin,
                        lstOfffsetLimitTation.First().DevBegIndex, strMax,
                        lstOfffsetLimitTation.Last().DevBegIndex + lstOfffsetLimitTation.Last().DevMaxAmt - 1);
                }
            }
            else
            {
                // Text that does not parse as uint gets the generic invalid value message.
                toReturn = Const.CHANNEL_INVALID_VALUE;
            }

            return toReturn;
        }

        /// <summary>
        /// Checks the length against the repository's minimum and maximum for the access type, then
        /// checks that offset plus length stays below the device's maximum address. A limit of -1
        /// from the repository, or a maximum address of 0, skips the remaining checks.
        /// </summary>
        [PropertyValidate("WriteLengthText")]
        public string ValidateWriteLength(string newValue)
        {
            string toReturn = string.Empty;

            int length = 0;
            if (!int.TryParse(newValue, out length))
            {
                toReturn = Const.CHANNEL_INVALID_VALUE;
                
            }
            else if (this.SelectedAccessType != null)
            {
                int minLength, maxLength;

                _channelInitConfigVM.RemoteDevRepository.GetLengthLimitation(
                    _channelInitConfigVM.DeviceType.DevType,
                    this.SelectedAccessType.AccessType,
                    out minLength,
                    out maxLength);

                if (minLength == -1 || maxLength == -1)
                    return toReturn;

                uint iWriteOffset = 0;

                // An out-of-range length is reported before the address check runs; the address
                // check is reached only when the length is in range and WriteOffsetText parses.
                if (length < minLength ||
                    length > maxLength)
                {
                    toReturn = string.Format(Const.LENGTH_OUT_OF_RANGE, minLength, maxLength);
                }
                else if (Utilities.Instance.TryParseUint(this.WriteOffsetText, out iWriteOffset))
                {
                    uint maxDeviceAddress = 0;
                    RegisterType writeRegister = RegisterType.None;

                    // Standard slave devices look up the maximum address with
                    // RegisterType.None; other devices need a selected register, and without
                    // one the check is skipped.
                    if (_channelInitConfigVM.DeviceType.GetDeviceTypeEnum() != Interface.RemoteDeviceType.StandardModbusAddress)
                    {
                        
                        if (this.SelectedWriteRegister == null)
                            return toReturn;
                        writeRegister = this.SelectedWriteRegister.RegisterType;
                    }

                    maxDeviceAddress = _channelInitConfigVM.RemoteDevRepository.GetDeviceMaxAddress(_channelInitConfigVM.DeviceType.DevType, writeRegister);
                    if (maxDeviceAddress == 0)
                        return toReturn;

                    string strMaxAddress = string.Format("0x{0:X}", maxDeviceAddress - 1);
                    // The last written address is offset + length - 1, and int plus uint is
                    // computed as long. For example, length 4 at offset 0xFE with a maximum of
                    // 0x100 gives 257, which is at least 256, so the error reports 0xFF as the
                    // highest allowed address.
                    if (length + iWriteOffset - 1 >= maxDeviceAddress)
                    {
                        toReturn = string.Format(Const.ERROR_MAX_DEVICE_ADDRESS, strMaxAddress, maxDeviceAddress - 1);
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// The default value must parse as int and lie between 0 and the repository's maximum for
        /// the selected access type; the message reuses the length range text. With no access type
        /// selected, only parsing is checked.
        /// </summary>
        [PropertyValidate("DefaultValueText")]
        public string ValidateDefaultValueText(string newValue)
        {
            string toReturn = string.Empty;
            int outValue = 0;
            int minValue = 0;
            int maxValue = 0;
            if (!Utilities.Instance.TryParseInt(newValue, out outValue))
            {
                toReturn = Const.CHANNEL_INVALID_VALUE;
            }
            else if (this.SelectedAccessType != null)
            {
                maxValue = _channelInitConfigVM.RemoteDevRepository.GetInitChannelMaxDefaultValue(
                    this.SelectedAccessType.AccessType);

                if (outValue < minValue ||
                    outValue > maxValue)
                {
                    toReturn = string.Format(Const.LENGTH_OUT_OF_RANGE, minValue, maxValue);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// A missing access type is always an error, since the register list, length limits and
        /// default value limits all depend on it.
        /// </summary>
        [PropertyValidate("SelectedAccessType")]
        public string ValidateSelectedAccessType(ModbusChannelAccessTypeItem value)
        {
            string result = string.Empty;

            if (value == null)
                return Const.CHANNEL_INVALID_ACCESSTYPE;

            return result;
        }

        /// <summary>
        /// Standard-address devices never need a register. Other devices need one only when the
        /// selected access type has write access, as reported by FCAccess.
        /// </summary>
        [PropertyValidate("SelectedWriteRegister")]
        public string ValidateSelectedWriteRegister(ModbusChannelRegisterItem value)
        {
            string result = string.Empty;

            if (_channelInitConfigVM.DeviceType.GetDeviceTypeEnum() == Interface.RemoteDeviceType.StandardModbusAddress)
                return result;

            if (this.SelectedAccessType != null)
            {
                if (FCAccess.Instance.CheckWriteAccess(this.SelectedAccessType.AccessType) && (value == null))
                {
                    result = Const.CHANNEL_INVALID_REGISTER;
                }
            }

            return result;
        }
        #endregion Validation
    }

}
