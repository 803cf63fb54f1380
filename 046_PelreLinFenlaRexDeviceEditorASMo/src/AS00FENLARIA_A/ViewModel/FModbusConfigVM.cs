/*
 * Backs the serial Modbus settings page of a connector. Each bound setting property mirrors a
 * value on ConfigModel and writes through to it when changed. The channel half manages the list of
 * exchange channels that are stored as parameters on the connector through IModbusExchangeService.
 * Initialize must run before any channel command, because it captures the service, the editor
 * frame and the connector id those commands use, and it fills the choice lists and the first
 * channel list. Each new, edit, delete, move or paste writes to the service first and then
 * rebuilds ModbusChannelItems from LoadChannels, so the grid shows what the connector stores
 * rather than local edits. Copy and paste carry channels through the clipboard as a serialized
 * archive under a private format name, and SetButtonStatus recomputes which buttons are enabled
 * after each change.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Archive;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;
using PelreLin.FenlaRex.DeviceEditor.ASModules.ViewModels;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Views;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using ModbusChannelPage = PelreLin.FenlaRex.DeviceEditor.ASModules.Views.ModbusChannelPage;
using GalaSoft.MvvmLight.CommandWpf;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

#endregion

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel
{
    /// <summary>
    /// Set, RaisePropertyChanged, SetPropertyUpdate, Validate, IsEditable, ConfigModel and
    /// ConnectorContext are not declared here; they come from the inherited base chain and are used
    /// as given.
    /// </summary>
    internal class FModbusConfigVM : BaseConfigVM<FModbusConfigModel, FModbusConfigParser>
    {
        /// <summary>
        /// Clipboard format name shared by OnCopyClick, OnPasteClick and OnItemRightClick. Paste
        /// and the paste-menu check only find copied data when all three use this same string.
        /// </summary>
        public static readonly string CONFIG_COPY_FORMAT_EXCHANGE_CHANNEL_ITEM = "CONFIG_COPY_FORMAT_EXCHANGE_CHANNEL_ITEM";
        /// <summary>
        /// Set once in Initialize. Move, delete, edit and paste pass it to
        /// _connectorEditorFrame.GetConnector(_connectorId, true) to fetch the connector they
        /// modify.
        /// </summary>
        private int _connectorId;
        private IConnectorEditorFrame _connectorEditorFrame;
        private IModbusExchangeService _modbusExchangeService;
        /// <summary>
        /// Starts true only until the first SetButtonStatus call, which recomputes it from
        /// IsEditable and the channel count.
        /// </summary>
        private bool _isButtonAddEnabled = true;

        /// <summary>
        /// Signature shared by MoveUpParameter and MoveDownParameter, so SwitchParam can run either
        /// one over a sorted selection.
        /// </summary>
        private delegate void MoveParameter(ModbusExchangeModel selectItem, List<uint> selectedIdList, List<ModbusExchangeModel> moveItems);

        /// <summary>
        /// Only the model is built here. The choice lists, the service reference and the channel
        /// list stay null until Initialize runs.
        /// </summary>
        internal FModbusConfigVM(IConnectorContext connectorContext) : base(connectorContext)
        {
            ConfigModel = new FModbusConfigModel(ConnectorContext);
        }

        /// <summary>
        /// Copies the model's choice lists into bindable collections, then caches the exchange
        /// service, editor frame and connector id. It loads the channel list last, because
        /// LoadChannels reads ModbusExchangeService, which is the cached field.
        /// </summary>
        public override void Initialize()
        {
            BaudRateItems = new ObservableCollection<string>(ConfigModel.BaudRateItems);
            ParityItems = new ObservableCollection<ParityType>(ConfigModel.ParityItems);
            DataBitsItems = new ObservableCollection<string>(ConfigModel.DataBitsItems);
            StopBitsItems = new ObservableCollection<string>(ConfigModel.StopBitsItems);
            OPModeItems = new ObservableCollection<string>(ConfigModel.OPModeItems);
            TransModeItems = new ObservableCollection<TransMode>(ConfigModel.TransModeItems);
            _modbusExchangeService = ConfigModel.DataExchangeService;
            // Read-only paths such as this one and LoadChannels call GetConnector(false), while
            // paths that modify channels call GetConnector(true).
            IConnector connector = ConnectorContext.GetConnector(false);
            _connectorEditorFrame = ConnectorContext.GetConnectorEditorFrame();
            _connectorId = connector.ConnectorId;

            // Each loaded model is subscribed to OnChannelPropertyChanged inside LoadChannels, so
            // an enable toggle in the grid is saved at once.
            ModbusChannelItems = new ObservableCollection<IModbusExchangeModel>(LoadChannels());
            // With no selection, at most the Add button can end up enabled.
            SetButtonStatus(null);
        }

        /// <summary>
        /// Pushes the model's stored values through the public setters. The setters' equality
        /// checks keep model writes and channel updates to a minimum here. Order matters:
        /// SelectTransMode is assigned after SelectDataBits, and its setter replaces the data bits
        /// with ConfigModel.GetDefaultRTUDataBits() whenever the loaded mode is RTU.
        /// </summary>
        protected override void InitializeData()
        {
            SelectBaudRate = ConfigModel.SelectBaudRate;
            DelayTime = ConfigModel.DelayTime;
            StationId = ConfigModel.StationId;
            SelectParity = ConfigModel.SelectParity;
            SelectDataBits = ConfigModel.SelectDataBits;
            SelectStopBits = ConfigModel.SelectStopBits;
            SelectTransMode = ConfigModel.SelectTransMode;
            SelectOPMode = ConfigModel.SelectOPMode;
            CycleTime = ConfigModel.CycleTime;
            RretryCount = ConfigModel.RretryCount;
            ConnectionTimeOut = ConfigModel.ConnectionTimeOut;
            AlarmEnabled = ConfigModel.AlarmEnabled;
            AutoScanEnabled = ConfigModel.AutoScanEnabled;
            // The backing field is written directly, so the setter's confirmation prompt is not
            // shown while loading. The change notification is then raised by hand so the view
            // still picks up the value.
            _dataExchangeEnable = ConfigModel.DataExchangeEnable;
            this.RaisePropertyChanged("DataExchangeEnable");
        }

        #region bind to the fieldbus model

        public IModbusExchangeService ModbusExchangeService
        {
            get => _modbusExchangeService;
        }

        private string _selectBaudRate;
        public string SelectBaudRate
        {
            get => _selectBaudRate;
            set
            {
                // Same pattern as the other setting properties: an unchanged value is ignored;
                // otherwise Set updates the field and notifies the view, and the value is copied
                // into ConfigModel.
                if (_selectBaudRate != value)
                {
                    Set(ref _selectBaudRate, value);
                    ConfigModel.SelectBaudRate = value;
                }
            }
        }

        /// <summary>
        /// Filled once in Initialize from ConfigModel.BaudRateItems; the setter is private, so the
        /// view cannot replace the list.
        /// </summary>
        public ObservableCollection<string> BaudRateItems { get; private set; }

        private uint _delayTime;
        public uint DelayTime
        {
            get => _delayTime;
            set
            {
                if (_delayTime != value)
                {
                    Set(ref _delayTime, value);
                    ConfigModel.DelayTime = value;
                }
            }
        }

        /// <summary>
        /// Builds the range text from the model's bounds with the invariant culture. The same text
        /// is passed to Validate as the message for out-of-range input.
        /// </summary>
        public string DelayTimeTooltip
        {
            get => string.Format(CultureInfo.InvariantCulture, Resource.VALUE_RANGE, DelayTimeMinVal, DelayTimeMaxVal);
        }

        public uint DelayTimeMaxVal
        {
            get => ConfigModel.DelayTimeMaxVal;
        }

        public uint DelayTimeMinVal
        {
            get => ConfigModel.DelayTimeMinVal;
        }

        /// <summary>
        /// Picked up through the PropertyValidate attribute for DelayTime. It hands the value, the
        /// model's bounds and the tooltip text to the inherited Validate.
        /// </summary>
        [PropertyValidate(nameof(DelayTime))]
        public string ValidateDelayTime(uint value)
        {
            return Validate(value, DelayTimeMinVal, DelayTimeMaxVal, DelayTimeTooltip);
        }

        private bool _alarmEnabled;
        public bool AlarmEnabled
        {
            get => _alarmEnabled;
            set
            {
                if (_alarmEnabled != value)
                {
                    Set(ref _alarmEnabled, value);
                    ConfigModel.AlarmEnabled = value;
                    // Alarm and auto-scan changes re-announce DataExchangeEnable without changing
                    // it, so the view re-reads that property after either toggle.
                    this.RaisePropertyChanged("DataExchangeEnable");
                }
            }
        }

        private bool _dataExchangeEnable;
        /// <summary>
        /// Each real change asks the user first, because switching data exchange can drop the I/O
        /// mapping. Only a Yes answer commits to the field and the model. The notification is
        /// raised either way, so after a No the bound control re-reads the old value and snaps
        /// back.
        /// </summary>
        public bool DataExchangeEnable
        {
            get => _dataExchangeEnable;
            set
            {
                if (_dataExchangeEnable != value)
                {
                    if (PromptIOMappingLost() == PromptResult.Yes)
                    {
                        Set(ref _dataExchangeEnable, value);
                        ConfigModel.DataExchangeEnable = value;
                    }

                    this.RaisePropertyChanged("DataExchangeEnable");
                }
            }
        }

        /// <summary>
        /// Prompt user whether tp discard the I/O data mapping or not.
        /// </summary>
        /// <returns><see cref="PromptResult.Yes"/> if I/O data mapping is discard</returns>
        private PromptResult PromptIOMappingLost()
        {
            return MsgService.Prompt(Resource.MODBUS_DATA_EXCHANGE_SWITCH_MSG, PromptChoice.YesNo, PromptResult.Yes);
        }

        /// <summary>
        /// Looked up from the engine on each access rather than cached, and cast with as to the
        /// interface that offers Prompt.
        /// </summary>
        protected IMessageService6 MsgService => APEnvironment.Engine.MessageService as IMessageService6;

        /// <summary>
        /// True for every mode other than RTU, including TransMode.None.
        /// </summary>
        public bool IsTransModeASCII
        {
            get => !TransMode.RTU.Equals(_selectTransMode);
        }

        private TransMode _selectTransMode;
        /// <summary>
        /// Unlike the other setters, there is no equality check: each assignment notifies, writes
        /// the model and, for RTU, resets data bits. That reset goes through the SelectDataBits
        /// setter, so it also updates ConfigModel.SelectDataBits. The IsTransModeASCII notification
        /// lets controls that depend on the mode refresh.
        /// </summary>
        public TransMode SelectTransMode
        {
            get => _selectTransMode;
            set
            {
                SetPropertyUpdate(ref _selectTransMode, value, nameof(SelectTransMode));
                ConfigModel.SelectTransMode = value;
                if (TransMode.RTU.Equals(value))
                {
                    SelectDataBits = ConfigModel.GetDefaultRTUDataBits();
                }

                this.RaisePropertyChanged("IsTransModeASCII");
            }
        }

        /// <summary>
        /// Returns an empty string for any real mode and the "should not be empty" message only for
        /// TransMode.None.
        /// </summary>
        [PropertyValidate(nameof(SelectTransMode))]
        public virtual string ValidateSelectTransMode(TransMode newValue)
        {
            string Err = TransMode.None != newValue
                ? string.Empty
                : ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            return Err;
        }

        private int _stationId;
        public int StationId
        {
            get => _stationId;
            set
            {
                if (_stationId != value)
                {
                    Set(ref _stationId, value);

                    ConfigModel.StationId = value;
                }
            }
        }

        /// <summary>
        /// Range text for the station id, also used as the validation message in ValidateStationId.
        /// </summary>
        public string StationIdTooltip
        {
            get => string.Format(Resource.VALUE_RANGE,
                StationIdMinVal, StationIdMaxVal, CultureInfo.InvariantCulture);
        }

        public int StationIdMaxVal
        {
            get => ConfigModel.StationIdMaxVal;
        }

        public int StationIdMinVal
        {
            get => ConfigModel.StationIdMinVal;
        }

        /// <summary>
        /// Checks StationId against the model's minimum and maximum through the inherited Validate.
        /// </summary>
        [PropertyValidate(nameof(StationId))]
        public string ValidateStationId(int value)
        {
            return Validate(value, StationIdMinVal, StationIdMaxVal, StationIdTooltip);
        }

        /// <summary>
        /// The inner comparison skips the model write when the model already holds the value, as it
        /// does while InitializeData copies it back.
        /// </summary>
        private string _selectOPMode;
        public string SelectOPMode
        {
            get => _selectOPMode;
            set
            {
                if (_selectOPMode != value)
                {
                    Set(ref _selectOPMode, value);
                    if (ConfigModel.SelectOPMode != value)
                    {
                        ConfigModel.SelectOPMode = value;
                    }
                }
            }
        }

        private bool _autoScanEnabled;
        /// <summary>
        /// Same write-through as AlarmEnabled, including the extra DataExchangeEnable notification.
        /// </summary>
        public bool AutoScanEnabled
        {
            get => _autoScanEnabled;
            set
            {
                if (_autoScanEnabled != value)
                {
                    Set(ref _autoScanEnabled, value);
                    ConfigModel.AutoScanEnabled = value;
                    this.RaisePropertyChanged("DataExchangeEnable");
                }
            }
        }
        /// <summary>
        /// These lists are filled in Initialize from the model's matching lists.
        /// </summary>
        public ObservableCollection<ParityType> ParityItems { get; private set; }
        public ObservableCollection<string> DataBitsItems { get; private set; }
        public ObservableCollection<string> StopBitsItems { get; private set; }
        public ObservableCollection<string> OPModeItems { get; private set; }
        public ObservableCollection<TransMode> TransModeItems { get; private set; }

        private ParityType _selectParity;
        public ParityType SelectParity
        {
            get => _selectParity;
            set
            {
                if (_selectParity != value)
                {
                    Set(ref _selectParity, value);
                    ConfigModel.SelectParity = value;
                }
            }
        }

        private string _selectDataBits;
        public string SelectDataBits
        {
            get => _selectDataBits;
            set
            {
                if (_selectDataBits != value)
                {
                    Set(ref _selectDataBits, value);
                    ConfigModel.SelectDataBits = value;
                }
            }
        }

        private string _selectStopBits;
        public string SelectStopBits
        {
            get => _selectStopBits;
            set
            {
                if (_selectStopBits != value)
                {
                    Set(ref _selectStopBits, value);
                    ConfigModel.SelectStopBits = value;
                }
            }
        }

        /// <summary>
        /// Backs RretryCount; the property keeps the spelling used by ConfigModel.RretryCount.
        /// </summary>
        private uint _retryCount;
        public uint RretryCount
        {
            get => _retryCount;
            set
            {
                if (_retryCount != value)
                {
                    Set(ref _retryCount, value);
                    ConfigModel.RretryCount = value;
                }
            }
        }

        public string RretryCountTooltip
        {
            get => string.Format(Resource.VALUE_RANGE, RretryCountMinVal,
                RretryCountMaxVal, CultureInfo.InvariantCulture);
        }

        public uint RretryCountMaxVal
        {
            get => ConfigModel.RretryCountMaxVal;
        }

        public uint RretryCountMinVal
        {
            get => ConfigModel.RretryCountMinVal;
        }

        /// <summary>
        /// Range check for the retry count through the inherited Validate, using the model's bounds
        /// and the tooltip text.
        /// </summary>
        [PropertyValidate(nameof(RretryCount))]
        public string ValidateRretryCount(uint value)
        {
            return Validate(value, RretryCountMinVal, RretryCountMaxVal, RretryCountTooltip);
        }

        private uint _cycleTime;
        /// <summary>
        /// When a new value differs from the model, every channel receives it and is saved through
        /// UpdateSlaveChannel. The inner check means InitializeData, which assigns the model's own
        /// value, does not rewrite the channels.
        /// </summary>
        public uint CycleTime
        {
            get => _cycleTime;
            set
            {
                if (_cycleTime != value)
                {
                    Set(ref _cycleTime, value);
                    if (ConfigModel.CycleTime != value)
                    {
                        ConfigModel.CycleTime = value;
                        UpdateChannelCycleTime(value);
                    }
                }
            }
        }

        public string CycleTimeTooltip
        {
            get => string.Format(Resource.VALUE_RANGE, CycleTimeMinVal, CycleTimeMaxVal, CultureInfo.InvariantCulture);
        }

        public uint CycleTimeMaxVal
        {
            get => ConfigModel.CycleTimeMaxVal;
        }

        public uint CycleTimeMinVal
        {
            get => ConfigModel.CycleTimeMinVal;
        }

        /// <summary>
        /// Validates CycleTime against ConfigModel.CycleTimeMinVal and CycleTimeMaxVal.
        /// </summary>
        [PropertyValidate(nameof(CycleTime))]
        public string ValidateCycleTime(uint value)
        {
            return Validate(value, CycleTimeMinVal, CycleTimeMaxVal, CycleTimeTooltip);
        }

        private uint _connectionTimeOut;
        /// <summary>
        /// Mirrors CycleTime: a real change is stored in the model and copied into each channel's
        /// Timeout through UpdateChannelTimeOut, while reloading the model's own value does not
        /// touch the channels.
        /// </summary>
        public uint ConnectionTimeOut
        {
            get => _connectionTimeOut;
            set
            {
                if (_connectionTimeOut != value)
                {
                    Set(ref _connectionTimeOut, value);
                    if (ConfigModel.ConnectionTimeOut != value)
                    {
                        ConfigModel.ConnectionTimeOut = value;
                        UpdateChannelTimeOut(value);
                    }
                }
            }
        }

        public string ConnectionTimeOutTooltip
        {
            get => string.Format(Resource.VALUE_RANGE, ConnectionTimeOutMinVal,
                ConnectionTimeOutMaxVal, CultureInfo.InvariantCulture);
        }

        public uint ConnectionTimeOutMaxVal
        {
            get => ConfigModel.ConnectionTimeOutMaxVal;
        }

        public uint ConnectionTimeOutMinVal
        {
            get => ConfigModel.ConnectionTimeOutMinVal;
        }

        /// <summary>
        /// Validates ConnectionTimeOut against the model's bounds, with the tooltip as the message.
        /// </summary>
        [PropertyValidate(nameof(ConnectionTimeOut))]
        public string ValidateConnectionTimeOut(uint value)
        {
            return Validate(value, ConnectionTimeOutMinVal, ConnectionTimeOutMaxVal, ConnectionTimeOutTooltip);
        }

        #endregion

        #region move up function for Modbus I/O Channel List

        /// <summary>
        /// A new RelayCommand is built on every get, unlike the cached commands below. The false
        /// argument is MvvmLight's keepTargetAlive, so the command holds its handler weakly.
        /// </summary>
        public RelayCommand<IList> MoveUpButtonClickCommand
        {
            get => new RelayCommand<IList>((selectedItems) => OnMoveUpButtonClick(selectedItems), false);
        }

        /// <summary>
        /// Selected rows are sorted by ascending LineId so the row nearest the top moves first.
        /// selectedIdList gathers the ParamIDs the moved rows end up on. After the reload, the new
        /// model objects with those ids are appended to the caller's selection list so the
        /// highlight follows the moved rows.
        /// </summary>
        private void OnMoveUpButtonClick(IList selectedItems)
        {
            var selectedIdList = new List<uint>();

            var moveUpItems = new List<ModbusExchangeModel>();
            if (selectedItems != null)
            {
                foreach (var item in selectedItems)
                {
                    if (item is ModbusExchangeModel)
                    {
                        moveUpItems.Add(item as ModbusExchangeModel);
                    }
                }

                var moveUpLists = moveUpItems.OrderBy(item => item.LineId).ToList();
                SwitchParam(moveUpLists, selectedIdList, MoveUpParameter);

                // Reloading is required because MoveChannel changes the connector's parameters;
                // the old model objects no longer match the stored order.
                ModbusChannelItems = new ObservableCollection<IModbusExchangeModel>(LoadChannels());

                foreach (var item in ModbusChannelItems)
                {
                    if (selectedIdList.Contains(item.ParamID))
                    {
                        selectedItems.Add(item);
                    }
                }
            }
        }

        #endregion

        #region move down function for Modbus I/O Channel List

        /// <summary>
        /// Built anew on each get with keepTargetAlive false, like MoveUpButtonClickCommand.
        /// </summary>
        public RelayCommand<IList> MoveDownButtonClickCommand
        {
            get => new RelayCommand<IList>((selectedItems) => OnMoveDownButtonClick(selectedItems), false);
        }

        /// <summary>
        /// Same flow as OnMoveUpButtonClick, but sorted by descending LineId so the row nearest the
        /// bottom moves first.
        /// </summary>
        private void OnMoveDownButtonClick(IList selectedItems)
        {
            var selectedIdList = new List<uint>();

            var moveDownItems = new List<ModbusExchangeModel>();
            if (selectedItems != null)
            {
                foreach (var item in selectedItems)
                {
                    if (item is ModbusExchangeModel)
                    {
                        moveDownItems.Add(item as ModbusExchangeModel);
                    }
                }

                var moveDownLists = moveDownItems.OrderByDescending(item => item.LineId).ToList();
                SwitchParam(moveDownLists, selectedIdList, MoveDownParameter);

                ModbusChannelItems = new ObservableCollection<IModbusExchangeModel>(LoadChannels());

                foreach (var item in ModbusChannelItems)
                {
                    if (selectedIdList.Contains(item.ParamID))
                    {
                        selectedItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the given move delegate once per item, in the list's sorted order, and passes the
        /// whole list so the delegate can tell a single-row selection from a multi-row one.
        /// </summary>
        private void SwitchParam(List<ModbusExchangeModel> moveLists, List<uint> selectedIdList, MoveParameter moveParameter)
        {
            var instanceParaSet = _connectorEditorFrame.GetConnector(_connectorId, true).HostParameterSet;

            for (int i = 0; i < moveLists.Count; i++)
            {
                var selectItem = moveLists[i];
                moveParameter(selectItem, selectedIdList, moveLists);
            }
        }

        /// <summary>
        /// For any row below the top, the loop looks for the nearest ParamID above it that still
        /// has a parameter in the host set, skipping gaps left by deleted channels. For example,
        /// with channels on ParamIDs 5, 7 and 8, moving 7 tries 6 (no parameter), then 5 (found).
        /// It calls MoveChannel(connector, 5, 7) and records 5 as the new selection.
        /// </summary>
        private void MoveUpParameter(ModbusExchangeModel selectItem, List<uint> selectedIdList, List<ModbusExchangeModel> moveUpItems)
        {
            if (selectItem.LineId > 0)
            {
                IParameterSet2 paramSet =
                        _connectorEditorFrame.GetConnector(_connectorId, true).HostParameterSet as
                        IParameterSet2;

                var replaceId = selectItem.ParamID;
                var selectId = selectItem.ParamID - 1;
                for (; selectId >= ModbusChannelItems.FirstOrDefault().ParamID; selectId--)
                {
                    if (paramSet.GetParameter(selectId) == null)
                        continue;
                    else
                        break;
                }

                selectedIdList.Add(selectId);
                ModbusExchangeService.MoveChannel(_connectorEditorFrame.GetConnector(_connectorId, true), selectId,
                    replaceId);
            }
            else
            {
                // A top row cannot move. It stays selected only when it is the only selected row;
                // in a multi-row move it is not re-added.
                if (moveUpItems.Count == 1)
                {
                    selectedIdList.Add(selectItem.ParamID);
                }
            }
        }


        /// <summary>
        /// Mirror of MoveUpParameter: it searches upward from ParamID + 1 to the last channel's
        /// ParamID for the nearest id that has a parameter.
        /// </summary>
        private void MoveDownParameter(ModbusExchangeModel selectItem, List<uint> selectedIdList, List<ModbusExchangeModel> moveDownItems)
        {
            // LineId is the row index, so Count - 1 is the last row, which cannot move down.
            if (selectItem.LineId < ModbusChannelItems.Count - 1)
            {
                IParameterSet2 paramSet =
                        _connectorEditorFrame.GetConnector(_connectorId, true).HostParameterSet as
                        IParameterSet2;

                var replaceId = selectItem.ParamID;
                var selectId = selectItem.ParamID + 1;
                for (; selectId <= ModbusChannelItems.LastOrDefault().ParamID; selectId++)
                {
                    if (paramSet.GetParameter(selectId) == null)
                        continue;
                    else
                        break;
                }

                selectedIdList.Add(selectId);
                // In both directions the smaller ParamID is passed to MoveChannel first. Here that
                // is the selected row's own id, whereas MoveUpParameter passes the neighbour's id
                // first.
                ModbusExchangeService.MoveChannel(_connectorEditorFrame.GetConnector(_connectorId, true), replaceId,
                    selectId);
            }
            else
            {
                // A bottom row stays selected only when it is the sole selected row.
                if (moveDownItems.Count == 1)
                {
                    selectedIdList.Add(selectItem.ParamID);
                }
            }
        }

        #endregion

        #region Modbus Channel

        // 新建客户端配置项
        RelayCommand _newButtonClickCommand;
        /// <summary>
        /// Created on first access and then cached, so the view binds to one instance.
        /// </summary>
        public RelayCommand NewButtonClickCommand
        {
            get
            {
                return _newButtonClickCommand ?? (_newButtonClickCommand =
                           new RelayCommand(() => OnNewButtonClick()));
            }
        }

        private ObservableCollection<IModbusExchangeModel> _modbusChannelItems;
        /// <summary>
        /// The collection is replaced as a whole after each change rather than edited in place; Set
        /// raises the notification that makes the grid rebind.
        /// </summary>
        public ObservableCollection<IModbusExchangeModel> ModbusChannelItems
        {
            get => _modbusChannelItems;
            set => Set(ref _modbusChannelItems, value);
        }

        /// <summary>
        /// Update all channels cycle time
        /// </summary>
        /// <param name="cycleTime">the new cycle time value to update to all channels</param>
        private void UpdateChannelCycleTime(uint cycleTime)
        {
            foreach (var channel in ModbusChannelItems)
            {
                channel.CycleTime = cycleTime;
                ModbusExchangeService.UpdateSlaveChannel(ConnectorContext.GetConnector(true), channel);
            }
        }

        /// <summary>
        /// Update all channels timeout value
        /// </summary>
        /// <param name="timeout">the new timeout value to update to all channels</param>
        private void UpdateChannelTimeOut(uint timeout)
        {
            foreach (var channel in ModbusChannelItems)
            {
                channel.Timeout = timeout;
                ModbusExchangeService.UpdateSlaveChannel(ConnectorContext.GetConnector(true), channel);
            }
        }

        /// <summary>
        /// Does nothing when the list is already at the service's maximum. Otherwise it prepares a
        /// default channel appended after the last row, with a fresh name and the connector's cycle
        /// time and timeout, and edits it in a modal dialog. Only an OK result creates the channel.
        /// </summary>
        private void OnNewButtonClick()
        {
            if (ModbusChannelItems.Count >= ModbusExchangeService.MaxChannelNumber)
            {
                return;
            }

            var modbusChannelModel = new ModbusExchangeModel();
            modbusChannelModel.LineId = ModbusChannelItems.Count;
            modbusChannelModel.ChannelName = GetUnusedChannelUniqueName(ModbusChannelItems.ToList());
            modbusChannelModel.CycleTime = CycleTime;
            modbusChannelModel.Timeout = ConnectionTimeOut;

            var window = new ModbusChannelPage();
            // Gives the WPF dialog the host's main form as its Win32 owner, so it stays in front
            // of that form while it is modal.
            new WindowInteropHelper(window).Owner = SystemInstances.FrameForm.Handle;

            var modbusChannelNodeVM = new ModbusChannelNodeVM(this, modbusChannelModel, EditStyle.New);
            window.DataContext = modbusChannelNodeVM;
            window.ShowInTaskbar = false;

            bool? dialogResult = window.ShowDialog();

            // ShowDialog returns a nullable bool, so both HasValue and true are required; closing
            // the window any other way discards the new channel.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                var channel = new ModbusExchangeModel(modbusChannelNodeVM.ModbusChannelModel);
                // The ParamID is taken from the current list just before creation, so it cannot
                // collide with a loaded channel.
                channel.ParamID = GetAvailableParamID(ModbusChannelItems);
                try
                {
                    ModbusExchangeService.CreateSlaveChannel(
                    ConnectorContext.GetConnector(true),                                     channel);
                }
                catch (ArgumentException)
                {
                    APEnvironment.Engine.MessageService.Information(Resource.ERROR_INVALID_PARAMETER);
                }

                ModbusChannelItems =
                    new ObservableCollection<IModbusExchangeModel>(LoadChannels());

                SetButtonStatus(null);
            }
        }

        /// <summary>
        /// Create new exchange channel model
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private ModbusExchangeModel CreateNewChannelModel(IModbusExchangeItem item)
        {
            ModbusExchangeModel newChannel = new ModbusExchangeModel(item);

            RegisterType registerType;
            uint offsetOnRegister = 0;

            ModbusExchangeService.RemoteDevRepository.ConvertOffsetToRegister(item.RemoteDeviceType, item.ReadAccessType,
                item.ReadRemoteOffset, out registerType, out offsetOnRegister);
            newChannel.ReadRegisterType = registerType;
            newChannel.ReadOffsetForUI = offsetOnRegister;

            ModbusExchangeService.RemoteDevRepository.ConvertOffsetToRegister(item.RemoteDeviceType,
                item.WriteAccessType,
                item.WriteRemoteOffset, out registerType, out offsetOnRegister);
            newChannel.WriteRegisterType = registerType;
            newChannel.WriteOffsetForUI = offsetOnRegister;
            return newChannel;
        }

        /// <summary>
        /// Scans ids from PARAM_EXCHAGE_ITEM_START_ID up to, but not including, start +
        /// MaxChannelNumber and returns the first one no channel uses; null entries are ignored.
        /// For example, if channels hold start and start + 2, it returns start + 1. It throws
        /// InvalidOperationException when every id in that range is taken.
        /// </summary>
        private uint GetAvailableParamID(ObservableCollection<IModbusExchangeModel> channels)
        {
            if (channels == null)
                throw new ArgumentNullException(nameof(channels));

            uint paramID = ChannelConstants.PARAM_EXCHAGE_ITEM_START_ID;
            uint endID = ChannelConstants.PARAM_EXCHAGE_ITEM_START_ID + ModbusExchangeService.MaxChannelNumber;
            while (paramID < endID)
            {
                if (channels.FindIndex(
                    channel => channel != null && channel.ParamID == paramID) == -1)
                    return paramID;

                paramID++;
            }

            throw new InvalidOperationException("No valid parameter ID for Modbus channel");
        }

        /// <summary>
        /// Load Modbus Slave channels
        /// </summary>
        /// <returns></returns>
        private IList<IModbusExchangeModel> LoadChannels()
        {
            List<IModbusExchangeModel> modbusChannels = new List<IModbusExchangeModel>();

            IList<IModbusExchangeItem> exchangeChannels =
                ModbusExchangeService.LoadSlaveChannels(ConnectorContext.GetConnector(false));

            foreach (var item in exchangeChannels)
            {
                var modbusExchangeModel = CreateNewChannelModel(item);
                modbusExchangeModel.PropertyChanged += OnChannelPropertyChanged;
                modbusChannels.Add(modbusExchangeModel);
            }

            return modbusChannels;
        }

        /// <summary>
        /// Only IsEnabled changes are saved immediately. Other channel fields reach the connector
        /// through the edit dialog or the cycle time and timeout setters.
        /// </summary>
        private void OnChannelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                IModbusExchangeModel item = sender as IModbusExchangeModel;
                ModbusExchangeService.UpdateSlaveChannel(ConnectorContext.GetConnector(true), item);
            }
        }

        // 删除Modbus IO模块通道列表
        RelayCommand<IList> _deleteButtonClickCommand;
        public RelayCommand<IList> DeleteButtonClickCommand
        {
            get
            {
                return _deleteButtonClickCommand ?? (_deleteButtonClickCommand =
                           new RelayCommand<IList>((selectedItems) =>
                               OnDeleteButtonClick(
                                   selectedItems)));
            }
        }

        /// <summary>
        /// An empty or null selection returns without asking. After a Yes in the confirmation box,
        /// each selected channel's parameters are removed from the connector. The list is then
        /// reloaded, which supersedes the local Remove calls.
        /// </summary>
        private void OnDeleteButtonClick(IList selectedItems)
        {
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return;
            }

            var deleteList = new List<ModbusExchangeModel>();
            foreach (var item in selectedItems)
            {
                if (item is ModbusExchangeModel)
                {
                    deleteList.Add(item as ModbusExchangeModel);
                }
            }

            // Uses a WinForms message box, so the answer is compared with
            // System.Windows.Forms.DialogResult.Yes.
            var result = System.Windows.Forms.MessageBox.Show(Resource.CONFIRMATION_MEG_TO_DELETE_CHANNEL_DATA,
                Resource.PRODUCT_NAME,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                foreach (var channel in deleteList)
                {
                    ModbusChannelItems.Remove(channel);
                    ModbusExchangeService.RemoveChannelParameters(
                        _connectorEditorFrame.GetConnector(_connectorId, true),                    channel);
                }

                ModbusChannelItems =
                    new ObservableCollection<IModbusExchangeModel>(LoadChannels());

                SetButtonStatus(null);
            }
        }

        RelayCommand<IList> _editButtonClickCommand;
        public RelayCommand<IList> EditButtonClickCommand
        {
            get
            {
                return _editButtonClickCommand ?? (_editButtonClickCommand =
                           new RelayCommand<IList>((selectedItems) =>
                               OnEditButtonClick(
                                   selectedItems)));
            }
        }

        /// <summary>
        /// Edits only the first ModbusExchangeModel found in the selection; the rest are ignored.
        /// </summary>
        private void OnEditButtonClick(IList selectedItems)
        {
            foreach (var item in selectedItems)
            {
                if (item is ModbusExchangeModel)
                {
                    EditChannelItem(item as ModbusExchangeModel);
                    break;
                }
            }
        }

        RelayCommand<ModbusExchangeModel> _itemDoubleClickCommand;
        /// <summary>
        /// keepTargetAlive is false here as well, so the command refers to this view model weakly.
        /// </summary>
        public RelayCommand<ModbusExchangeModel> ItemDoubleClickCommand
        {
            get
            {
                return _itemDoubleClickCommand ?? (_itemDoubleClickCommand =
                           new RelayCommand<ModbusExchangeModel>(selectedItem => OnItemDoubleClick(selectedItem),
                               false));
            }
        }

        private void OnItemDoubleClick(ModbusExchangeModel selectedItem)
        {
            if (selectedItem != null)
            {
                EditChannelItem(selectedItem);
            }
        }

        /// <summary>
        /// Edit current channel
        /// </summary>
        /// <param name="item"></param>
        private void EditChannelItem(ModbusExchangeModel item)
        {
            ModbusChannelNodeVM modbusChannelNodeVM = new ModbusChannelNodeVM(this, item, EditStyle.Edit);

            var window = new ModbusChannelPage();
            new WindowInteropHelper(window).Owner = SystemInstances.FrameForm.Handle;

            window.DataContext = modbusChannelNodeVM;
            window.ShowInTaskbar = false;

            bool? dialogResult = window.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
                item.LoadNewData(modbusChannelNodeVM.ModbusChannelModel);
                ModbusExchangeService.UpdateSlaveChannel(
                    _connectorEditorFrame.GetConnector(_connectorId, true),                    item);
                ModbusChannelItems =
                    new ObservableCollection<IModbusExchangeModel>(LoadChannels());

                SetButtonStatus(null);
            }
        }

        // 复制I/O模块通道列表
        RelayCommand<IList> _itemCopyCommand;
        public RelayCommand<IList> ItemCopyCommand
        {
            get
            {
                return _itemCopyCommand ?? (_itemCopyCommand =
                           new RelayCommand<IList>((selectedItems) => OnCopyClick(selectedItems)));
            }
        }

        /// <summary>
        /// Only ModbusExchangeModel rows are copied, each into a fresh ModbusExchangeItem. If
        /// IsLegalChannel rejects the set, an error is shown and nothing reaches the clipboard.
        /// Otherwise the items are saved as a ConfigExchangeChannelArchive into a Unicode memory
        /// stream, and the raw bytes go to the clipboard under the private format.
        /// </summary>
        private void OnCopyClick(IList selectedItems)
        {
            if (selectedItems.Count == 0)
            {
                return;
            }

            MemoryStream stream = null;
            var itemsForCopy = new List<IModbusExchangeItem>();
            foreach (var item in selectedItems)
            {
                if (item is ModbusExchangeModel)
                {
                    var channel = new ModbusExchangeItem(item as IModbusExchangeItem);
                    itemsForCopy.Add(channel);
                }
            }

            if (!ModbusExchangeService.IsLegalChannel(itemsForCopy))
            {
                APEnvironment.Engine.MessageService.Error(Resource.ERROR_MSG_CONTAIN_INVALID_CHANNEL);
                return;
            }

            try
            {
                // The archive writer is created through the component manager from a fixed class
                // id; OnPasteClick creates the matching reader the same way.
                IArchiveWriter writer = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(new Guid("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}"));

                ConfigExchangeChannelArchive archive = new ConfigExchangeChannelArchive();
                archive.ChannelItems = itemsForCopy;

                stream = new MemoryStream();
                writer.Initialize(stream, System.Text.Encoding.Unicode);
                writer.Save(archive);

                //Clear Clipboard, new format data to clipboard
                Clipboard.Clear();

                DataObject clipData = new DataObject();

                string fmt = CONFIG_COPY_FORMAT_EXCHANGE_CHANNEL_ITEM;

                // autoConvert is false, so the bytes are offered only under this private format
                // name.
                clipData.SetData(fmt, false, stream.ToArray());
                // The true argument keeps the data on the clipboard after the application exits.
                Clipboard.SetDataObject(clipData, true);
            }
            catch (Exception e)
            {
                // Any failure during serialization or the clipboard calls is shown as an error
                // message; the finally block still closes the stream.
                APEnvironment.Engine.MessageService.Error(e.Message);
            }
            finally
            {
                stream?.Close();
            }
        }

        // 粘贴I/O模块通道列表
        RelayCommand<IList> _itemPasteCommand;
        public RelayCommand<IList> ItemPasteCommand
        {
            get
            {
                return _itemPasteCommand ?? (_itemPasteCommand =
                           new RelayCommand<IList>((selectedItems) =>
                               OnPasteClick(
                                   selectedItems)));
            }
        }

        /// <summary>
        /// Returns quietly when the clipboard is empty or lacks the private format. Errors while
        /// reading are shown and leave pasteItems empty, so DoPaste then creates nothing. Otherwise
        /// the archive's channel items are pasted, provided the total stays within the maximum.
        /// </summary>
        private void OnPasteClick(IList selectedItems)
        {
            List<IModbusExchangeItem> pasteItems = new List<IModbusExchangeItem>();

            MemoryStream memoryStream = null;
            IDataObject clipboardObj = Clipboard.GetDataObject();
            try
            {
                if (clipboardObj == null)
                {
                    return;
                }

                string fmt = CONFIG_COPY_FORMAT_EXCHANGE_CHANNEL_ITEM;
                if (!clipboardObj.GetDataPresent(fmt))
                {
                    return;
                }

                // If the data is not a byte array, the cast yields null and the MemoryStream
                // constructor throws, which is reported by the catch below.
                byte[] data = clipboardObj.GetData(fmt) as byte[];
                IArchiveReader reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}"));
                memoryStream = new MemoryStream(data, false);
                reader.Initialize(memoryStream);
                var archive = reader.Load() as ConfigExchangeChannelArchive;
                pasteItems = archive.ChannelItems;
            }
            catch (Exception e)
            {
                APEnvironment.Engine.MessageService.Error(e.Message);
            }
            finally
            {
                memoryStream?.Close();
            }

            // The whole paste is refused if the result would exceed the maximum. With a maximum of
            // 16 and 14 channels, pasting 3 (total 17) is refused, while pasting 2 (total 16)
            // proceeds.
            if (pasteItems.Count + ModbusChannelItems.Count > ModbusExchangeService.MaxChannelNumber)
            {
                APEnvironment.Engine.MessageService.Information(string.Format(Resource.CHANNEL_INFO_EXCEED_MAXIMUM_QUANTITY,
                    ModbusExchangeService.MaxChannelNumber));
                return;
            }

            DoPaste(pasteItems, selectedItems);
        }

        /// <summary>
        /// Sorting by the copied LineId keeps pasted channels in their original relative order, and
        /// null entries are skipped. Each item then gets the first free ParamID, is appended as the
        /// last row and is created on the connector. The list is reloaded after each creation so
        /// the next GetAvailableParamID and Count include the channel just added.
        /// </summary>
        private void DoPaste(List<IModbusExchangeItem> originalPasteItems, IList selectedItems)
        {
            List<uint> PasteIds = new List<uint>();

            List<IModbusExchangeModel> pasteItems = new List<IModbusExchangeModel>();

            originalPasteItems = originalPasteItems.OrderBy(item => item.LineId).ToList();

            foreach (var item in originalPasteItems)
            {
                if (item == null)
                {
                    continue;
                }

                pasteItems.Add(CreateNewChannelModel(item));
            }

            try
            {
                foreach (var item in pasteItems)
                {
                    item.ParamID = GetAvailableParamID(ModbusChannelItems);
                    item.LineId = ModbusChannelItems.Count;
                    ModbusExchangeService.CreateSlaveChannel(_connectorEditorFrame.GetConnector(_connectorId, true),
                         item);
                    PasteIds.Add(item.ParamID);

                    ModbusChannelItems =
                        new ObservableCollection<IModbusExchangeModel>(LoadChannels());
                }
            }
            catch (ArgumentException)
            {
                APEnvironment.Engine.MessageService.Information(Resource.ERROR_INVALID_PARAMETER);
            }

            // Appends the reloaded models of the pasted channels to the caller's selection list,
            // and then bases the button state on that list.
            foreach (var item in ModbusChannelItems)
            {
                if (PasteIds.Contains(item.ParamID))
                {
                    selectedItems.Add(item);
                }
            }

            SetButtonStatus(selectedItems);
        }

        #endregion

        #region IsEnabled Property

        /// <summary>
        /// These flags are recomputed by SetButtonStatus; the setters only store the value and
        /// notify the view.
        /// </summary>
        public bool IsButtonAddEnabled
        {
            get => _isButtonAddEnabled;
            set => Set(ref _isButtonAddEnabled, value);
        }

        private bool _isButtonDeleteEnabled;
        public bool IsButtonDeleteEnabled
        {
            get => _isButtonDeleteEnabled;
            set => Set(ref _isButtonDeleteEnabled, value);
        }

        private bool _isButtonEditEnabled;
        public bool IsButtonEditEnabled
        {
            get => _isButtonEditEnabled;
            set => Set(ref _isButtonEditEnabled, value);
        }

        private bool _isButtonMoveUpEnabled;
        public bool IsButtonMoveUpEnabled
        {
            get => _isButtonMoveUpEnabled;
            set => Set(ref _isButtonMoveUpEnabled, value);
        }

        private bool _isButtonMoveDownEnabled;
        public bool IsButtonMoveDownEnabled
        {
            get => _isButtonMoveDownEnabled;
            set => Set(ref _isButtonMoveDownEnabled, value);
        }

        /// <summary>
        /// Starts by disabling every button, so a non-editable page leaves all of them off. When
        /// editable, Add depends on the channel count being below the maximum. Any selection
        /// enables Delete, Move Up and Move Down, and exactly one selected item also enables Edit.
        /// </summary>
        public void SetButtonStatus(IList SelectedItems)
        {
            IsButtonEditEnabled = false;
            IsButtonDeleteEnabled = false;

            IsButtonMoveUpEnabled = false;
            IsButtonMoveDownEnabled = false;

            IsButtonAddEnabled = false;

            if (IsEditable)
            {
                IsButtonAddEnabled = ModbusChannelItems.Count < ModbusExchangeService.MaxChannelNumber;

                if (SelectedItems != null && SelectedItems.Count > 0)
                {
                    if (SelectedItems.Count > 0)
                    {
                        IsButtonDeleteEnabled = true;
                        IsButtonMoveUpEnabled = true;
                        IsButtonMoveDownEnabled = true;
                    }

                    if (SelectedItems.Count == 1)
                    {
                        IsButtonEditEnabled = true;
                    }
                }
            }
        }

        //get Unique Channel Name
        private string GetUnusedChannelUniqueName(List<IModbusExchangeModel> containChannelList)
        {
            int index = 0;

            while (true)
            {
                var channelUniqueName =
                    string.Format(CultureInfo.InvariantCulture, "{0} {1}", ChannelConstants.PARAM_NAME_EXCHANGE_ITEM,
                        index);
                if (containChannelList.Count == 0)
                    return channelUniqueName;

                if (containChannelList.FindIndex(match => match.ChannelName == channelUniqueName) == -1)
                    return channelUniqueName;

                index++;
            }
        }

        /// <summary>
        /// Set only by OnItemRightClick, and reset there on each right-click.
        /// </summary>
        private bool _isPasteEnabled;
        public bool IsPasteEnabled
        {
            get => _isPasteEnabled;
            set => Set(ref _isPasteEnabled, value);
        }

        RelayCommand _itemRightClickCommand;
        public RelayCommand ItemRightClickCommand
        {
            get
            {
                return _itemRightClickCommand ?? (_itemRightClickCommand =
                           new RelayCommand(() => OnItemRightClick(), false));
            }
        }

        /// <summary>
        /// Runs on each right-click, so the paste entry reflects the current clipboard. Paste is
        /// offered only when the private format is present and at least one more channel fits.
        /// Whether the whole clipboard content fits is checked later, in OnPasteClick.
        /// </summary>
        private void OnItemRightClick()
        {
            IsPasteEnabled = false;

            IDataObject clipboardObj = Clipboard.GetDataObject();
            if (clipboardObj != null)
            {
                string fmt = CONFIG_COPY_FORMAT_EXCHANGE_CHANNEL_ITEM;
                if (clipboardObj.GetDataPresent(fmt) &&
                    ModbusChannelItems.Count < ModbusExchangeService.MaxChannelNumber)
                {
                    IsPasteEnabled = true;
                }
            }
        }

        #endregion
    }
}
