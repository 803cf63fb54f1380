/*
 * Binds an editor dialog for one Modbus exchange channel to a ModbusExchangeModel that wraps the
 * edited item, and writes each valid user change back to that model. Choosing a device type
 * rebuilds, in order, the read and write access type lists, the register lists for each side, and
 * the displayed offset and length texts. Choosing an access type or a register resets that side's
 * offset and length to defaults. Device types and the station ID range come from the type
 * definitions of the device behind the parent config view model, while access types, register
 * types, address conversion and limits come from its exchange service and remote device
 * repository. The PropertyValidate validators check input, and the indexer enables the OK button
 * only while no error is recorded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using DeviceType = PelreLin.FenlaRex.DeviceEditor.ASModules.Models.DeviceType;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel
{
    /// <summary>
    /// View model for one channel. Setters both store the displayed value and push it into
    /// ModbusChannelModel, so the model always holds the last value that passed validation.
    /// </summary>
    internal class ModbusChannelNodeVM:ValidatableViewModelBase
    {
        /// <summary>
        /// False for the whole constructor and true afterwards. The setters check it so that
        /// loading an existing channel does not switch IsNewItem on or reset saved offsets and
        /// lengths to defaults.
        /// </summary>
        private bool _isInited;

        /// <summary>
        /// Shows offsets as upper-case hex with a 0x prefix, for example 16 becomes "0x10" and 255
        /// becomes "0xFF".
        /// </summary>
        private const string OFFSET_TEXT_FORMAT = "0x{0:X}";
        /// <summary>
        /// Parent view model; ConnectorContext, RemoteDevRepository and ModbusExchangeService are
        /// all read through it, so it must be set before any of them is used.
        /// </summary>
        private FModbusConfigVM _fmodbusConfigVM;
        private ModbusExchangeModel _modbusChannelModel;

        /// <summary>
        /// When true, lists select their first entry and the displayed offsets are recomputed from
        /// the model's remote offsets; when false, lists select the values saved in the model.
        /// </summary>
        private bool _isNewItem;

        private string _stationId;

        /// <summary>
        /// Length and offset texts a side is reset to whenever its access type or register changes
        /// after construction.
        /// </summary>
        private const string DEFAULT_LENGTH = "1";
        private const string DEFAULT_OFFSET = "0x0";

        /// <summary>
        /// Re-entry guard: true while the read access type setter is changing the write side, so
        /// the write setter's attempt to pair the read side back is ignored.
        /// </summary>
        private bool _selAccessTypeReadUpdating;
        private IModbusChannelAccessTypeItem _selectedAccessTypeRead;

        /// <summary>
        /// Same guard for the write setter, which blocks the read setter from pairing the write
        /// side back while it runs.
        /// </summary>
        private bool _selAccessTypeWriteUpdating;
        private IModbusChannelAccessTypeItem _selectedAccessTypeWrite;

        private bool _canWriteLengthModify;
        private IModbusChannelRegisterItem _selectedReadRegister;
        private IModbusChannelRegisterItem _selectedWriteRegister;

        private bool _isEnabled;
        private string _channelName;

        private bool _isButtonOKEnabled = true;
        private string _selectDeviceType = string.Empty;
        private string _readOffsetText = DEFAULT_OFFSET;
        private string _writeOffset = DEFAULT_OFFSET;
        private string _readLengthText = DEFAULT_LENGTH;
        private string _writeLengthText = DEFAULT_LENGTH;

        /// <summary>
        /// Holds the device types parsed from the type definitions; DeviceTypeItems holds their
        /// names in the same order for the combo box.
        /// </summary>
        public IList<DeviceType> RemoteDeviceTypeItems { get; set; }=new List<DeviceType>();
        public ObservableCollection<string> DeviceTypeItems { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// The order matters: the parent view model must be set before InitDeviceTypes reads the
        /// connector context, and the four collections must exist before SelectedDeviceType is
        /// assigned, because its setter fills them.
        /// </summary>
        public ModbusChannelNodeVM(FModbusConfigVM fModbusConfigVM,IModbusExchangeItem modbusChannelItem, EditStyle editStyle)
        {
            FModbusConfigVM = fModbusConfigVM;
            IsNewItem = editStyle == EditStyle.New;
            ModbusChannelModel = new ModbusExchangeModel(modbusChannelItem);
            AccessTypeReadItems = new ObservableCollection<IModbusChannelAccessTypeItem>();
            AccessTypeWriteItems = new ObservableCollection<IModbusChannelAccessTypeItem>();
            ReadRegisterItems = new ObservableCollection<IModbusChannelRegisterItem>();
            WriteRegisterItems = new ObservableCollection<IModbusChannelRegisterItem>();
      
            // These setters also write the values back to the model, which at this point are the
            // same values.
            IsEnabled = ModbusChannelModel.IsEnabled;
            ChannelName = ModbusChannelModel.ChannelName;
            // Must run before the device type is selected, since a new item takes
            // DeviceTypeItems[0]; that indexing needs at least one device type in the definitions.
            InitDeviceTypes();

            // _selectDeviceType starts empty, so either branch goes through the full setter and
            // builds the access type lists, register lists and display texts.
            if (IsNewItem)
            {
                SelectedDeviceType = DeviceTypeItems[0];
            }
            else
            {
                SelectedDeviceType = ModbusChannelModel.RemoteDeviceType;
            }

            // When the chosen access types offer no register types, the register selections are
            // set to null explicitly.
            if (WriteRegisterItems.Count == 0)
            {
                SelectedWriteRegister = null;
            }

            if (ReadRegisterItems.Count == 0)
            {
                SelectedReadRegister = null;
            }

            // Shown as invariant decimal text; the StationId setter parses it back into the model.
            StationId = ModbusChannelModel.StationId.ToString(CultureInfo.InvariantCulture);

            // From here on, selection changes by the user run their cascades.
            _isInited = true;
        }

        /// <summary>
        /// Reads the remote device type enum and the station ID range from the type definitions of
        /// the device returned by the connector context. If there are no types, it returns early,
        /// so both lists stay empty and StationIdMinVal and StationIdMaxVal stay 0.
        /// </summary>
        private void InitDeviceTypes()
        {
            var typeDefinitions =(ConnectorContext.GetDevice(false) as IDeviceObject15).TypeDefinitions;
            if(typeDefinitions.Types == null || typeDefinitions.Types.Count == 0)
            {
                return;
            }
            ITypeEnum remoteDeviceEnums = typeDefinitions.Types["local:RemoteDevType"] as ITypeEnum;
            foreach (ITypeEnumComponent typeEnumComponent in remoteDeviceEnums.TypeComponents)
            {
                // Each enum component's Value text is parsed as an invariant integer and kept as
                // DDFValue beside its Name.
                int ddfValue = int.Parse(typeEnumComponent.Value, CultureInfo.InvariantCulture);
                DeviceType deviceType=new DeviceType() { DevType = typeEnumComponent.Name.ToString() ,DDFValue=ddfValue };
                RemoteDeviceTypeItems.Add(deviceType);
                DeviceTypeItems.Add(deviceType.DevType);
            }
            // The range's Min and Max strings are parsed as integers and used as inclusive bounds
            // by ValidateStationId.
            ITypeRange stationIdRange = typeDefinitions.Types["local:Range_StationID"] as ITypeRange;
            StationIdMinVal = int.Parse(stationIdRange.Min, CultureInfo.InvariantCulture);
            StationIdMaxVal = int.Parse(stationIdRange.Max, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Fills the four offset and length texts from the model. For a new item it first converts
        /// the model's raw remote read and write offsets, through the repository, into a register
        /// type and a register-relative offset for the selected access types. It therefore needs
        /// both selected access types to be non-null when IsNewItem is true.
        /// </summary>
        private void InitDisplayValues()
        {
            if (IsNewItem)
            {
                RegisterType regType;
                uint offset;
                RemoteDevRepository.ConvertOffsetToRegister(SelectedDeviceType, SelectedAccessTypeRead.AccessType, ModbusChannelModel.ReadRemoteOffset, out regType, out offset);
                ModbusChannelModel.ReadRegisterType = regType;
                ModbusChannelModel.ReadOffsetForUI = offset;

                RemoteDevRepository.ConvertOffsetToRegister(SelectedDeviceType, SelectedAccessTypeWrite.AccessType, ModbusChannelModel.WriteRemoteOffset, out regType, out offset);
                ModbusChannelModel.WriteRegisterType = regType;
                ModbusChannelModel.WriteOffsetForUI = offset;
            }

            // Lengths are shown as decimal and offsets as hex, and each assignment runs the
            // matching setter, which stores the parsed value back into the model.
            ReadLengthText=ModbusChannelModel.ReadLength.ToString(CultureInfo.InvariantCulture);
            WriteLengthText = ModbusChannelModel.WriteLength.ToString(CultureInfo.InvariantCulture);
            WriteOffsetText = string.Format(OFFSET_TEXT_FORMAT, ModbusChannelModel.WriteOffsetForUI);
            ReadOffsetText = string.Format(OFFSET_TEXT_FORMAT, ModbusChannelModel.ReadOffsetForUI);
        }

        /// <summary>
        /// Each error lookup by the binding also refreshes IsButtonOKEnabled, so the button turns
        /// on only once _errorMaps holds no entries for any property.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string error = base[columnName];

                IsButtonOKEnabled = _errorMaps.Count == 0;

                return error;
            }
        }

        public bool IsButtonOKEnabled
        {
            get { return _isButtonOKEnabled;}
            set { Set(ref _isButtonOKEnabled, value); }
        }

        /// <summary>
        /// Used by InitDeviceTypes to reach the device and its type definitions.
        /// </summary>
        protected IConnectorContext ConnectorContext
        {
            get { return FModbusConfigVM.ConnectorContext; }
        }

        /// <summary>
        /// Changing the device type rebuilds all dependent lists and texts. A value that differs
        /// only in letter case, for example "abc" to "ABC", is written to the model but returns
        /// before _selectDeviceType changes or anything is rebuilt.
        /// </summary>
        public string SelectedDeviceType
        {
            get { return _selectDeviceType; }
            set
            {
                if (_selectDeviceType == value)
                {
                    return;
                }
                ModbusChannelModel.RemoteDeviceType = value;

                if (_selectDeviceType.Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                Set(ref _selectDeviceType, value);
                // After construction, a new device type invalidates the saved selections, so the
                // item is treated as new and every list takes its first entry.
                if (_isInited)
                {
                    IsNewItem = true;
                }

                // Order matters: the access type lists must be filled first, because the register
                // lists and InitDisplayValues read SelectedAccessTypeRead and
                // SelectedAccessTypeWrite.
                InitAccessTypeReadList();
                InitAccessTypeWriteList();

                UpdateReadRegisterItems();
                UpdateWriteRegisterItems();
                InitDisplayValues();

                // These three getters depend on the device type and are not raised by Set, so the
                // view is told to read them again here.
                RaisePropertyChanged("RemoteDeviceType");
                RaisePropertyChanged("ShowRegister");
                RaisePropertyChanged("OnlyShowOffset");
            }
        }

        /// <summary>
        /// Looks up the device type object whose name matches the selection, ignoring case; First
        /// throws if SelectedDeviceType is not among RemoteDeviceTypeItems.
        /// </summary>
        public IDeviceType RemoteDeviceType
        {
            get { return RemoteDeviceTypeItems.First(item => item.DevType.Equals(SelectedDeviceType, StringComparison.OrdinalIgnoreCase)); }
        }
        private FModbusConfigVM FModbusConfigVM
        {
            get { return _fmodbusConfigVM; }
            set { Set(ref _fmodbusConfigVM, value); }
        }

        /// <summary>
        /// Gives the conversions between register offsets and device addresses, plus the offset,
        /// length and maximum address limits, for each device type name.
        /// </summary>
        public IRemoteDevRepository RemoteDevRepository
        {
            get { return FModbusConfigVM.ModbusExchangeService.RemoteDevRepository; }
        }

        public IModbusExchangeService ModbusExchangeService
        {
            get { return FModbusConfigVM.ModbusExchangeService; }
        }
        public ModbusExchangeModel ModbusChannelModel
        {
            get
            {
                return _modbusChannelModel;
            }
            set { Set(ref _modbusChannelModel, value); }
        }

        public bool IsNewItem
        {
            get { return _isNewItem; }
            set
            {
                Set(ref _isNewItem, value);
            }
        }

        /// <summary>
        /// Keeps the raw text for the view and copies it into the model as an integer only while
        /// _errorMaps has no StationId entry, so while the text is invalid the model keeps its last
        /// valid station ID.
        /// </summary>
        public string StationId
        {
            get { return _stationId; }
            set
            {
                Set(ref _stationId, value);
                if(!_errorMaps.ContainsKey("StationId"))
                {
                    var stationId = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    ModbusChannelModel.StationId = stationId;
                }
            }
        }

        /// <summary>
        /// Range hint built from the bounds that InitDeviceTypes read from the station ID range
        /// definition.
        /// </summary>
        public string  StationIdTooltip
        {
            get 
            {
                return string.Format(CultureInfo.InvariantCulture, Resources.Resource.VALUE_RANGE, StationIdMinVal, StationIdMaxVal, CultureInfo.InvariantCulture);
            }
        }
        public int StationIdMaxVal
        {
            get;set;
        }
        public int StationIdMinVal { get; set; }

        /// <summary>
        /// Rejects text that does not parse as an integer, then checks the inclusive range; with
        /// bounds 1 and 10, "10" passes and "11" gets the out-of-range message.
        /// </summary>
        [PropertyValidate("StationId")]
        public string ValidateStationId(string newValue)
        {
            var error = string.Empty;
            int val;
            if (!int.TryParse(newValue, out val))
            {
                error = Resources.Resource.CHANNEL_INVALID_VALUE;
                return error;
            }
            
            if (val<StationIdMinVal || val>StationIdMaxVal)
            {
                error = string.Format(CultureInfo.InvariantCulture,Resources.Resource.LENGTH_OUT_OF_RANGE,
                    StationIdMinVal,StationIdMaxVal);
            }

            return error;
        }

        /// <summary>
        /// Shows the register picker only for device types that the repository says have a device
        /// series; OnlyShowOffset is always its opposite.
        /// </summary>
        public Visibility ShowRegister
        {
            get
            {
                if (!RemoteDevRepository.HasDevSeries(SelectedDeviceType))//standard modbus devices
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Visibility OnlyShowOffset
        {
            get
            {
                if (RemoteDevRepository.HasDevSeries(SelectedDeviceType))//standard modbus devices
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Stores the read access type in the model, then, on a real change after construction,
        /// marks the item as new, pairs the write side for the combined read/write types, resets
        /// read offset and length to defaults and rebuilds the read register list.
        /// </summary>
        public IModbusChannelAccessTypeItem SelectedAccessTypeRead
        {
            get { return _selectedAccessTypeRead; }
            set
            {
                if(_selAccessTypeReadUpdating)
                {
                    return;
                }

                // A null selection is stored without touching the model, so
                // ValidateSelectedAccessTypeRead can report it.
                if(value==null)
                {
                    Set(ref _selectedAccessTypeRead, value);
                    return;
                }

                //save to model
                ModbusChannelModel.ReadAccessType = value.AccessType;

                // Picking an entry with the same access type is saved to the model but does not
                // reset the offset, length or registers.
                if (_selectedAccessTypeRead!=null && _selectedAccessTypeRead.AccessType == value.AccessType)
                {
                    return;
                }

                var oldItem = _selectedAccessTypeRead;

                if (!Set(ref _selectedAccessTypeRead, value))
                {
                    return;
                }

                // During construction the selection is only recorded; InitDisplayValues and the
                // register lists set the rest.
                if (!_isInited)
                {
                    return;
                }

                IsNewItem = true;

                _selAccessTypeReadUpdating = true;

                // Leaving a combined read/write type moves the write side back to its first entry.
                // Choosing one selects the last write entry, which InitAccessTypeWriteList always
                // makes the combined type when one exists. The guard flag stops the write setter
                // from changing this side in return.
                if (oldItem!=null &&IsReadWriteRegisters(oldItem.AccessType))
                {
                    SelectedAccessTypeWrite = AccessTypeWriteItems[0];
                }
                else if (IsReadWriteRegisters(value.AccessType))
                {
                    SelectedAccessTypeWrite = AccessTypeWriteItems[AccessTypeWriteItems.Count - 1];
                }
                _selAccessTypeReadUpdating = false;

                // Each assignment runs its setter, which pushes the default length 1 and offset 0
                // into the model.
                ReadLengthText = DEFAULT_LENGTH;
                ReadOffsetText = DEFAULT_OFFSET;

                // With IsNewItem now true, the rebuilt list selects its first register, and that
                // register's setter resets the offset and length again for the new register.
                UpdateReadRegisterItems();

                RaisePropertyChanged("ReadOffsetText");
                RaisePropertyChanged("ReadLengthText");
                RaisePropertyChanged("SelectedReadRegister");
                RaisePropertyChanged("ReadGroupBoxHeader");
            }
        }

        /// <summary>
        /// A missing read access type is reported as an invalid value; any selected item passes.
        /// </summary>
        [PropertyValidate("SelectedAccessTypeRead")]
        public string ValidateSelectedAccessTypeRead(IModbusChannelAccessTypeItem value)
        {
            if (value != null)
            {
                return string.Empty;
            }
            return Resources.Resource.CHANNEL_INVALID_VALUE;
        }

        /// <summary>
        /// Mirror of SelectedAccessTypeRead for the write side. It stores the type in the model
        /// and, on a real change after construction, pairs the read side for combined read/write
        /// types, resets write offset and length and rebuilds the write register list.
        /// </summary>
        public IModbusChannelAccessTypeItem SelectedAccessTypeWrite
        {
            get { return _selectedAccessTypeWrite; }
            set
            {
                if (_selAccessTypeWriteUpdating)
                {
                    return;
                }

                if (value == null)
                {
                    Set(ref _selectedAccessTypeWrite, value);
                    return;
                }

                //save to model
                ModbusChannelModel.WriteAccessType = value.AccessType;

                if (_selectedAccessTypeWrite!=null && _selectedAccessTypeWrite.AccessType == value.AccessType)
                {
                    return;
                }

                var oldItem = _selectedAccessTypeWrite;

                if (!Set(ref _selectedAccessTypeWrite, value))
                {
                    return;
                }

                if (!_isInited)
                {
                    return;
                }

                IsNewItem = true;

                _selAccessTypeWriteUpdating = true;

                // Leaving a combined type moves the read side to its first entry, and choosing one
                // selects the last read entry, where InitAccessTypeReadList places the combined
                // type.
                if (oldItem != null && IsReadWriteRegisters(oldItem.AccessType))
                {
                    SelectedAccessTypeRead = AccessTypeReadItems[0];
                }
                else if (IsReadWriteRegisters(value.AccessType))
                {
                    SelectedAccessTypeRead = AccessTypeReadItems[AccessTypeReadItems.Count - 1];
                }
                _selAccessTypeWriteUpdating = false;

                WriteLengthText = DEFAULT_LENGTH;
                WriteOffsetText = DEFAULT_OFFSET;

                UpdateWriteRegisterItems();

                RaisePropertyChanged("WriteOffsetText");
                RaisePropertyChanged("WriteLengthText");
                RaisePropertyChanged("SelectedWriteRegister");
                RaisePropertyChanged("WriteGroupBoxHeader");

            }
        }

        [PropertyValidate("SelectedAccessTypeWrite")]
        public string ValidateSelectedAccessTypeWrite(IModbusChannelAccessTypeItem value)
        {
            if (value != null)
            {
                return string.Empty;
            }
            return Resources.Resource.CHANNEL_INVALID_VALUE;
        }


        public bool CanWriteLengthModify
        {
            get { return _canWriteLengthModify; }
            set { Set(ref _canWriteLengthModify, value); }
        }

        /// <summary>
        /// When the selection changes to a non-null register, its type goes to the model. After
        /// construction the read offset and length are also reset, and because the offset setter
        /// now sees the new register, it converts the offset against it.
        /// </summary>
        public IModbusChannelRegisterItem SelectedReadRegister
        {
            get { return _selectedReadRegister; }
            set
            {
                if (Set(ref _selectedReadRegister, value))
                {
                    if (value == null)
                    {
                        return;
                    }

                    ModbusChannelModel.ReadRegisterType = value.RegisterType;

                    if (!_isInited)
                    {
                        return;
                    }

                    ReadOffsetText = DEFAULT_OFFSET;
                    ReadLengthText = DEFAULT_LENGTH;

                    RaisePropertyChanged("ReadOffsetText");
                    RaisePropertyChanged("ReadLengthText");
                }
            }
        }

        /// <summary>
        /// Same as SelectedReadRegister, for the write register and the write offset and length.
        /// </summary>
        public IModbusChannelRegisterItem SelectedWriteRegister
        {
            get { return _selectedWriteRegister; }
            set
            {
                if (Set(ref _selectedWriteRegister, value))
                {
                    if (value == null)
                    {
                        return;
                    }
                    ModbusChannelModel.WriteRegisterType = SelectedWriteRegister.RegisterType;

                    if (!_isInited)
                    {
                        return;
                    }

                    WriteOffsetText = DEFAULT_OFFSET;
                    WriteLengthText = DEFAULT_LENGTH;

                    RaisePropertyChanged("WriteOffsetText");
                    RaisePropertyChanged("WriteLengthText");
                }
            }
        }

        /// <summary>
        /// The switch is stored in the model at the same time as it is shown.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
              Set(ref _isEnabled, value);
                ModbusChannelModel.IsEnabled = value;
            }
        }

        public string ChannelName
        {
            get { return _channelName; }
            set
            {
                Set(ref _channelName, value);
                ModbusChannelModel.ChannelName = value;
            }
        }

        /// <summary>
        /// Stores the text and, while no ReadOffsetText error is recorded, parses it with the
        /// service's uint parser into ReadOffsetForUI. The remote offset is then computed by the
        /// repository from the register name and that offset when a register is selected, or taken
        /// as the raw number when none is.
        /// </summary>
        public string ReadOffsetText
        {
            get { return _readOffsetText; }
            set
            {
                Set(ref _readOffsetText, value);
                if (!_errorMaps.ContainsKey("ReadOffsetText"))
                {
                    uint readOffsetText;
                    if (ModbusExchangeService.UtilitiesInstance.TryParseUint(value, out readOffsetText))
                    {
                        ModbusChannelModel.ReadOffsetForUI = readOffsetText;
                        if (SelectedReadRegister != null)
                        {
                            ModbusChannelModel.ReadRemoteOffset = RemoteDevRepository.GetDevAddressFromRegister(SelectedDeviceType, SelectedReadRegister.RegisterType.GetEnumDescription(), readOffsetText);
                        }
                        else
                        {
                            ModbusChannelModel.ReadRemoteOffset = readOffsetText;
                        }
                    }
                   
                    // Reassigning the length to itself runs the length setter again, and the
                    // raised change makes the view re-check ReadLengthText, because ValidateLength
                    // uses this offset to test the device's maximum address.
                    ReadLengthText = ReadLengthText;
                    RaisePropertyChanged("ReadLengthText");
                }
            }
        }

        /// <summary>
        /// Write-side twin of ReadOffsetText: it updates WriteOffsetForUI and WriteRemoteOffset,
        /// then re-runs WriteLengthText so the length is checked against the new offset.
        /// </summary>
        public string WriteOffsetText
        {
            get { return _writeOffset; }
            set
            {
                Set(ref _writeOffset, value);

                if (!_errorMaps.ContainsKey("WriteOffsetText"))
                {
                    uint writeOffsetText;
                    if (ModbusExchangeService.UtilitiesInstance.TryParseUint(value, out writeOffsetText))
                    {
                        ModbusChannelModel.WriteOffsetForUI = writeOffsetText;

                        if (SelectedWriteRegister != null)
                        {
                            ModbusChannelModel.WriteRemoteOffset = RemoteDevRepository.GetDevAddressFromRegister(SelectedDeviceType, SelectedWriteRegister.RegisterType.GetEnumDescription(), writeOffsetText);
                        }
                        else
                        {
                            ModbusChannelModel.WriteRemoteOffset = writeOffsetText;
                        }
                    }
                    WriteLengthText = WriteLengthText;
                    RaisePropertyChanged("WriteLengthText");
                }
            }
        }

        /// <summary>
        /// Parses both the old and the new text before storing the new one, so the setter can tell
        /// whether the length crossed zero. Read and write lengths may not both be zero, so that
        /// crossing re-runs validation of the write length.
        /// </summary>
        public string ReadLengthText
        {
            get { return _readLengthText; }
            set
            {
                var length = _readLengthText;
                int intLength;
                bool isLengthParsed = int.TryParse(length, out intLength);

                int intNewLength;
                bool isNewLengthParsed = int.TryParse(value, out intNewLength);

                Set(ref _readLengthText, value);

                // True when exactly one of the old and new values is zero, or when unparsable old
                // text becomes a number. For example, 0 to 5 gives product 0 and sum 5, so it
                // fires; 5 to 3 does not; "abc" to "0" fires through the second clause, because a
                // failed parse yields 0.
                if ((intLength * intNewLength == 0 && intLength + intNewLength != 0) || (!isLengthParsed & isNewLengthParsed))
                {
                   ValidateProperty("WriteLengthText", WriteLengthText);
                    RaisePropertyChanged("WriteLengthText");
                }

                // int.Parse runs only while validation has recorded no error for the read length,
                // so only checked text reaches the model.
                if(!_errorMaps.ContainsKey("ReadLengthText"))
                {
                    ModbusChannelModel.ReadLength = int.Parse(value, CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Write-side twin of ReadLengthText: crossing zero re-runs validation of the read length,
        /// and valid text is parsed into the model's WriteLength.
        /// </summary>
        public string WriteLengthText
        {
            get { return _writeLengthText; }
            set
            {
                var length = _writeLengthText;
                int intLength;
                bool isLengthParsed = int.TryParse(length, out intLength);

                int intNewLength;
                bool isNewLengthParsed = int.TryParse(value, out intNewLength);
                Set(ref _writeLengthText, value);

                if ((intLength * intNewLength == 0 && intLength + intNewLength != 0) || (!isLengthParsed & isNewLengthParsed))
                {
                    ValidateProperty("ReadLengthText", ReadLengthText);
                    RaisePropertyChanged("ReadLengthText");
                }

                if(!_errorMaps.ContainsKey("WriteLengthText"))
                {
                    ModbusChannelModel.WriteLength = int.Parse(value, CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Picks the read group title from the selected access type: coil reads get the coils
        /// title, the listed register and input reads get the register title, and null or any other
        /// type gives an empty title.
        /// </summary>
        public string ReadGroupBoxHeader
        {
            get
            {

                if (SelectedAccessTypeRead == null)
                {
                    return string.Empty;
                }
                switch (SelectedAccessTypeRead.AccessType)
                {
                    case FCAccessType.ReadCoils:
                    case FCAccessType.CustomizeReadCoils:
                        return Resources.Resource.READ_COILS;
                    case FCAccessType.ReadDiscreteInputs:
                    case FCAccessType.ReadHoldingRegisters:
                    case FCAccessType.ReadInputRegisters:
                    case FCAccessType.ReadWriteMultipleRegisters:
                    case FCAccessType.CustomizeReadRegisters:
                    case FCAccessType.CustomizeReadWriteRegisters:
                        return Resources.Resource.READ_REGISTER;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same mapping for the write side: single, multiple and custom coil writes get the coils
        /// title, and register writes, including both combined read/write types, get the register
        /// title.
        /// </summary>
        public string WriteGroupBoxHeader
        {
            get
            {
                if (SelectedAccessTypeWrite == null)
                {
                    return string.Empty;
                }

                switch (SelectedAccessTypeWrite.AccessType)
                {
                    case FCAccessType.WriteSingleCoil:
                    case FCAccessType.WriteMultipleCoils:
                    case FCAccessType.CustomizeWriteCoils:
                        return Resources.Resource.WRITE_COILS;
                    case FCAccessType.WriteSingleRegister:
                    case FCAccessType.WriteMultipleRegisters:
                    case FCAccessType.ReadWriteMultipleRegisters:
                    case FCAccessType.CustomizeWriteRegisters:
                    case FCAccessType.CustomizeReadWriteRegisters:
                        return Resources.Resource.WRITE_REGISTER;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Filled by UpdateReadRegisterItems with the register types the repository allows for the
        /// selected device and read access type.
        /// </summary>
        public ObservableCollection<IModbusChannelRegisterItem> ReadRegisterItems { get; }

        public ObservableCollection<IModbusChannelRegisterItem> WriteRegisterItems { get; }

        public ObservableCollection<IModbusChannelAccessTypeItem> AccessTypeReadItems { get; }

        public ObservableCollection<IModbusChannelAccessTypeItem> AccessTypeWriteItems { get; }

        /// <summary>
        /// Rebuilds the read access type list from the repository's types for the selected device,
        /// keeping only those the exchange service accepts for reading. A combined read/write type
        /// is held back and added last, and if several appear, only the last one seen is kept. A
        /// new item then selects the first entry, and an existing one selects the entry matching
        /// the model's read access type, or null if none matches.
        /// </summary>
        private void InitAccessTypeReadList()
        {
            AccessTypeReadItems.Clear();
            IList<FCAccessType> accessTypeList = RemoteDevRepository.GetFCAccessTypes(SelectedDeviceType);
           FCAccessType readWriteRegister=FCAccessType.Unknown;

            foreach (var accessType in accessTypeList)
            {
                if (!ModbusExchangeService.FCAccessInstance.CheckReadAccess(accessType))
                {
                    continue ;
                }

                if (IsReadWriteRegisters(accessType))
                {
                    readWriteRegister =accessType;
                    continue;
                }

                AccessTypeReadItems.Add(ModbusExchangeService.CreateModbusChannelAccessTypeItem(accessType));
            }

            if (readWriteRegister!=FCAccessType.Unknown)
            {
                AccessTypeReadItems.Add(ModbusExchangeService.CreateModbusChannelAccessTypeItem(readWriteRegister));
            }

            if (IsNewItem)
            {
                if (AccessTypeReadItems.Any())
                {
                    SelectedAccessTypeRead = AccessTypeReadItems[0];
                }
                return;
            }

            SelectedAccessTypeRead = AccessTypeReadItems.FirstOrDefault(accessType => accessType.AccessType == ModbusChannelModel.ReadAccessType);
        }

        /// <summary>
        /// Same as InitAccessTypeReadList, using the write access check and the model's write
        /// access type, so a combined type also ends up last in the write list.
        /// </summary>
        private void InitAccessTypeWriteList()
        {
            AccessTypeWriteItems.Clear();

            IList<FCAccessType> accessTypeList = RemoteDevRepository.GetFCAccessTypes(SelectedDeviceType);
           FCAccessType readWriteRegister=FCAccessType.Unknown;

            foreach (var accessType in accessTypeList)
            {
                if (!ModbusExchangeService.FCAccessInstance.CheckWriteAccess(accessType))
                {
                    continue;
                }

                if (IsReadWriteRegisters(accessType))
                {
                    readWriteRegister = accessType; 
                    continue;
                }

                AccessTypeWriteItems.Add(ModbusExchangeService.CreateModbusChannelAccessTypeItem(accessType));
            }

            if (readWriteRegister != FCAccessType.Unknown)
            {
                AccessTypeWriteItems.Add(ModbusExchangeService.CreateModbusChannelAccessTypeItem(readWriteRegister));
            }

            if (IsNewItem)
            {
                if (AccessTypeWriteItems.Any())
                {
                    SelectedAccessTypeWrite = AccessTypeWriteItems[0];
                }
                return;
            }

            SelectedAccessTypeWrite =
                AccessTypeWriteItems.FirstOrDefault(
                    accessType => accessType.AccessType == ModbusChannelModel.WriteAccessType);
        }

        /// <summary>
        /// Asks the repository for the register types of the selected device and read access type;
        /// the call returns separate read and write lists, and only the read list is used here.
        /// Without a read access type it does nothing.
        /// </summary>
        private void UpdateReadRegisterItems()
        {
            if (SelectedAccessTypeRead == null)
            {
                return;
            }
            IList<RegisterType> allRegisterTypeReadList,allRegisterTypeWriteList;
            RemoteDevRepository.GetRegisterTypes(SelectedDeviceType, SelectedAccessTypeRead.AccessType, out allRegisterTypeReadList, out allRegisterTypeWriteList);
            UpdateReadRegisterItems(allRegisterTypeReadList);
        }

        /// <summary>
        /// Replaces the read register list. A new item selects its first register, or null when the
        /// list is empty; an existing item selects the register matching the model's saved read
        /// register type, or null.
        /// </summary>
        private void UpdateReadRegisterItems(IList<RegisterType> registers)
        {
            ReadRegisterItems.Clear();

            foreach (var registerType in registers)
            {
                ReadRegisterItems.Add(ModbusExchangeService.CreateModbusChannelRegisterItem(registerType));
            }

            if (IsNewItem)
            {
                SelectedReadRegister = ReadRegisterItems.Any() ? ReadRegisterItems[0] : null;
            }
            else
            {
                SelectedReadRegister =
                    ReadRegisterItems.FirstOrDefault(register => register.RegisterType == ModbusChannelModel.ReadRegisterType);
            }

        }
        /// <summary>
        /// Same as UpdateReadRegisterItems for the write side, taking the write list from the
        /// repository call.
        /// </summary>
        private void UpdateWriteRegisterItems()
        {
            if (SelectedAccessTypeWrite == null)
            {
                return;
            }
            IList<RegisterType> allRegisterTypeReadList,allRegisterTypeWriteList;
            RemoteDevRepository.GetRegisterTypes(SelectedDeviceType, SelectedAccessTypeWrite.AccessType,out allRegisterTypeReadList,out allRegisterTypeWriteList);
                        
            UpdateWriteRegisterItems(allRegisterTypeWriteList);
        }

        private void UpdateWriteRegisterItems(IList<RegisterType> registers)
        {
            WriteRegisterItems.Clear();

            foreach (var registerType in registers)
            {
                WriteRegisterItems.Add(ModbusExchangeService.CreateModbusChannelRegisterItem(registerType));
            }

            if (IsNewItem)
            {
                SelectedWriteRegister = WriteRegisterItems.Any() ? WriteRegisterItems[0] : null;
            }
            else
            {
                SelectedWriteRegister =
                    WriteRegisterItems.FirstOrDefault(register => register.RegisterType == ModbusChannelModel.WriteRegisterType);
            }
        }

        /// <summary>
        /// Checks the write offset text in stages. It first requires the text to parse as uint.
        /// Devices without a series must then stay below STANDARD_MAX_DEVICE_ADDRESS. When a
        /// register is selected and the repository lists offset ranges for it, the offset must also
        /// fall inside one of them, and that range error replaces the earlier error.
        /// </summary>
        [PropertyValidate("WriteOffsetText")]
        public string ValidateWriteOffset(string newValue)
        {
            string error = string.Empty;
            uint value;

            if (!ModbusExchangeService.UtilitiesInstance.TryParseUint(newValue, out value))
            {
                error = Resources.Resource.CHANNEL_INVALID_VALUE;
                return error;
            }
            if (!RemoteDevRepository.HasDevSeries(SelectedDeviceType))// standard modbus device
            {
                // The limit message shows each bound both in hex and in decimal; the highest
                // allowed offset is one less than the constant.
                var min = string.Format(OFFSET_TEXT_FORMAT, 0);
                 var max = string.Format(OFFSET_TEXT_FORMAT, (ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS - 1));
                if (value >= ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS)
                {
                    error = string.Format(
                        Resources.Resource.CHANNEL_OUT_OF_RANGE,
                        min,
                        0,
                        max,
                        ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS - 1);
                }
            }
            // Without a register, such as for devices without a series, only the checks above
            // apply.
            if (SelectedWriteRegister == null)
            {
                return error;
            }
            IList<OffsetLimitation> offsetLimitations =
                RemoteDevRepository.GetOffsetLimitations(
                    SelectedDeviceType,
                    SelectedWriteRegister.RegisterType.GetEnumDescription());

            // No ranges for the register means no range check.
            if (!offsetLimitations.Any())
            {
                return error;
            }
            bool isMatched = false;
            foreach (var offsetLimitation in offsetLimitations)
            {
                // Each range is half open, from DevBegIndex up to DevBegIndex + DevMaxAmt - 1.
                if (value >= offsetLimitation.DevBegIndex && value < offsetLimitation.DevBegIndex + offsetLimitation.DevMaxAmt)
                {
                    isMatched = true;
                    break;
                }
            }

            if (!isMatched)
            {
                // The message spans from the first range's start to the last range's end. For
                // example, ranges {0, 100} and {200, 50} reject 150 with bounds 0x0 and 0xF9,
                // which is 249.
                var min = string.Format(CultureInfo.InvariantCulture,OFFSET_TEXT_FORMAT, offsetLimitations.First().DevBegIndex);
                var max = string.Format(CultureInfo.InvariantCulture,OFFSET_TEXT_FORMAT,
                    offsetLimitations.Last().DevBegIndex + offsetLimitations.Last().DevMaxAmt - 1);
                error = string.Format(CultureInfo.InvariantCulture,Resources.Resource.CHANNEL_OUT_OF_RANGE,
                    min,
                    offsetLimitations.First().DevBegIndex,
                    max,
                    offsetLimitations.Last().DevBegIndex + offsetLimitations.Last().DevMaxAmt - 1);
            }

            return error;
        }

        /// <summary>
        /// Read-side twin of ValidateWriteOffset, using the read register's offset ranges.
        /// </summary>
        [PropertyValidate("ReadOffsetText")]
        public string ValidateReadOffset(string newValue)
        {
            string error = string.Empty;
            uint value;
            if (!ModbusExchangeService.UtilitiesInstance.TryParseUint(newValue, out value))
            {
                error = Resources.Resource.CHANNEL_INVALID_VALUE;
                return error;
            }

            if (!RemoteDevRepository.HasDevSeries(SelectedDeviceType))// standard modbus device
            {
               var  min = string.Format(CultureInfo.InvariantCulture, OFFSET_TEXT_FORMAT, 0);
                var max = string.Format(CultureInfo.InvariantCulture, OFFSET_TEXT_FORMAT, (ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS - 1));
                if (value >= ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS)
                {
                    error = string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Resource.CHANNEL_OUT_OF_RANGE,
                        min,
                        0,
                        max,
                        ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS - 1);
                }
            }

            if (SelectedReadRegister == null)
            {
                return error;
            }

            IList<OffsetLimitation> offsetLimitations =
                RemoteDevRepository.GetOffsetLimitations(
                    SelectedDeviceType,
                    SelectedReadRegister.RegisterType.GetEnumDescription());

            if (!offsetLimitations.Any())
            {
                return error;
            }

            bool isMatched = false;
            foreach (var offsetLimitation in offsetLimitations)
            {
                if (value >= offsetLimitation.DevBegIndex && value < offsetLimitation.DevBegIndex + offsetLimitation.DevMaxAmt)
                {
                    isMatched = true;
                    break;
                }
            }
            if (!isMatched)
            {
                var min = string.Format(CultureInfo.InvariantCulture,OFFSET_TEXT_FORMAT, offsetLimitations.First().DevBegIndex);
                var max = string.Format(CultureInfo.InvariantCulture,OFFSET_TEXT_FORMAT,
                    offsetLimitations.Last().DevBegIndex + offsetLimitations.Last().DevMaxAmt - 1);
                error = string.Format(CultureInfo.InvariantCulture,Resources.Resource.CHANNEL_OUT_OF_RANGE,
                    min,
                    offsetLimitations.First().DevBegIndex,
                    max,
                    offsetLimitations.Last().DevBegIndex + offsetLimitations.Last().DevMaxAmt - 1);
            }

            return error;
        }

        /// <summary>
        /// Requires an integer. Once a read access type is chosen, a combined read/write type must
        /// meet the repository's minimum length, while other types must not leave both lengths at
        /// zero. Only if that passes is the length checked against the maximum and against the
        /// device's maximum address in ValidateLength.
        /// </summary>
        [PropertyValidate("ReadLengthText")]
        public string ValidateReadLength(string newValue)
        {
            string error = string.Empty;
            int value;
            if (!int.TryParse(newValue, out value))
            {
                error = Resources.Resource.CHANNEL_INVALID_VALUE;
                return error;
            }

            if (SelectedAccessTypeRead != null)
            {
                int writeLength;
                bool isParsedWriteLengthOK = int.TryParse(WriteLengthText, out writeLength);
                
                // A combined read/write function always transfers data in both directions, so it
                // gets a minimum length instead of the both-zero check.
                if (IsReadWriteRegisters(SelectedAccessTypeRead.AccessType))
                {
                    error = ValidateMinLength(SelectedAccessTypeRead, value);
                }
                else if (isParsedWriteLengthOK)
                {
                    error = ValidateReadLengthAndWriteLength(value, writeLength);
                }
                if (!string.IsNullOrEmpty(error))
                {
                    return error;
                }
                error = ValidateLength(SelectedAccessTypeRead, ReadOffsetText,SelectedReadRegister,value);
            }
            return error;
        }

        /// <summary>
        /// Fails only when both lengths are zero; one side may be zero while the other carries
        /// data.
        /// </summary>
        private string ValidateReadLengthAndWriteLength(int readLength, int writeLength)
        {
            string error = string.Empty;
            if (readLength == 0 && writeLength == 0)
            {
                error = string.Format(CultureInfo.InvariantCulture, Resources.Resource.All_LENGTH_ZERO);
            }
            return error;
        }

        /// <summary>
        /// Checks only the lower bound from the repository for the device and access type. A value
        /// of -1 for either bound means no limit, and the message shows both bounds.
        /// </summary>
        private string ValidateMinLength(IModbusChannelAccessTypeItem selectedAccessType, int readLength)
        {
            string error = string.Empty;
            int minLength;
            int maxLength;
            RemoteDevRepository.GetLengthLimitation(SelectedDeviceType, selectedAccessType.AccessType, out minLength, out maxLength);

            if (minLength == -1 || maxLength == -1)
            {
                return error;
            }

            if (readLength < minLength)
            {
                error = string.Format(CultureInfo.InvariantCulture, Resources.Resource.LENGTH_OUT_OF_RANGE, minLength, maxLength);
            }

            return error;
        }

        /// <summary>
        /// Checks a length against the repository's maximum for the access type and then checks
        /// that the block offset..offset+length-1 ends below the device's maximum address. A
        /// maximum of -1 skips every check, and a maximum address of 0 skips the address check.
        /// </summary>
        private string ValidateLength(IModbusChannelAccessTypeItem selectedAccessType,string offsetText, IModbusChannelRegisterItem selectedRegister, int value)
        {
            string error = string.Empty;
            int minLength;
            int maxLength;
            RemoteDevRepository.GetLengthLimitation(SelectedDeviceType, selectedAccessType.AccessType, out minLength, out maxLength);

            if (maxLength == -1)
            {
                return error;
            }

            // The minimum only affects the message text: combined read/write types show the
            // repository minimum, and other types show 0, since zero-length sides are allowed for
            // them.
            minLength = IsReadWriteRegisters(selectedAccessType.AccessType) ? minLength : 0;

            if (value > maxLength)
            {
                error = string.Format(CultureInfo.InvariantCulture, Resources.Resource.LENGTH_OUT_OF_RANGE, minLength, maxLength);
                return error;
            }

            uint offset;

            // An offset that does not parse skips the address check; ValidateReadOffset or
            // ValidateWriteOffset reports it instead.
            if (ModbusExchangeService.UtilitiesInstance.TryParseUint(offsetText, out offset))
            {
                RegisterType registerType = RegisterType.None;

                // Devices with a series need a selected register to find their maximum address.
                // Other devices query with RegisterType.None.
                if (RemoteDevRepository.HasDevSeries(SelectedDeviceType))
                {
                    if (selectedRegister == null)
                    {
                        return error;
                    }

                    registerType = selectedRegister.RegisterType;
                }

                uint devMaxAddress = RemoteDevRepository.GetDeviceMaxAddress(SelectedDeviceType, registerType);
                if(devMaxAddress == 0)
                {
                    return error;
                }
                string devMaxAddressStr = string.Format(CultureInfo.InvariantCulture, OFFSET_TEXT_FORMAT, (devMaxAddress - 1));
                // Summed in long so a large uint offset cannot wrap. For example, with a maximum
                // of 65536, offset 0xFFF0 (65520) and length 20, the last address is 65539, so the
                // check fails and the message names 0xFFFF. Length 0 at offset 0 gives -1 and
                // passes.
                if (value + (long)offset - 1 >= devMaxAddress)
                {
                    error = string.Format(CultureInfo.InvariantCulture, Resources.Resource.ERROR_MAX_DEVICE_ADDRESS, devMaxAddressStr, (devMaxAddress - 1), CultureInfo.InvariantCulture);
                }
            }

            return error;
        }

        /// <summary>
        /// Write-side twin of ValidateReadLength. It checks the combined type's minimum or the
        /// both-zero rule against the read length, then checks the maximum and the address limit
        /// against the write offset and register.
        /// </summary>
        [PropertyValidate("WriteLengthText")]
        public string ValidateWriteLength(string newValue)
        {
            string error = string.Empty;
            int value;
            if (!int.TryParse(newValue, out value))
            {
                error = Resources.Resource.CHANNEL_INVALID_VALUE;
                return error;
            }
            
            if (SelectedAccessTypeWrite != null)
            {
                int readLength;
                bool isParsedReadLengthOK = int.TryParse(ReadLengthText, out readLength);

                if (SelectedAccessTypeWrite != null && IsReadWriteRegisters(SelectedAccessTypeWrite.AccessType))
                {
                    error = ValidateMinLength(SelectedAccessTypeWrite, value);
                }
                else if(isParsedReadLengthOK)
                {
                    error = ValidateReadLengthAndWriteLength(readLength, value);
                }

                if (!string.IsNullOrEmpty(error))
                {
                    return error;
                }
                error = ValidateLength(SelectedAccessTypeWrite, WriteOffsetText, SelectedWriteRegister, value);
            }
            return error;
        }

        /// <summary>
        /// Reports the invalid access type message when given no item.
        /// </summary>
        [PropertyValidate("SelectedAccessType")]
        public string ValidateSelectedAccessType(IModbusChannelRegisterItem value)
        {
            string error = string.Empty;
            if (value == null)
            {
                error = Resources.Resource.CHANNEL_INVALID_ACCESSTYPE;
            }

            return error;
        }

        /// <summary>
        /// Read registers follow the same rule as write registers.
        /// </summary>
        [PropertyValidate("SelectedReadRegister")]
        public string ValidateSelectedReadRegister(IModbusChannelRegisterItem value)
        {

            return ValidateSelectedWriteRegister(value);
        }

        /// <summary>
        /// A missing register is an error unless the selected device type is exactly one of the two
        /// listed names. The comparison is case-sensitive.
        /// </summary>
        [PropertyValidate("SelectedWriteRegister")]
        public string ValidateSelectedWriteRegister(IModbusChannelRegisterItem value)
        {
            if (value == null && SelectedDeviceType != "Standard Modbus Devices" && SelectedDeviceType != "Delta Robot Series")
            {
                return Resources.Resource.CHANNEL_INVALID_VALUE;
            }

            return string.Empty;
        }

        /// <summary>
        /// The two combined read/write function types. The access type lists put them last, the
        /// selection setters pair both sides on them, and length validation uses a minimum length
        /// for them.
        /// </summary>
        private bool IsReadWriteRegisters(FCAccessType accessType)
        {
            return accessType == FCAccessType.ReadWriteMultipleRegisters || accessType== FCAccessType.CustomizeReadWriteRegisters;
        }
    }
}
