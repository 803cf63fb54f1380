/*
 * Keeps the list of Modbus slave init channels for one connector and lets the user add, edit,
 * delete, reorder, copy and paste them. Channels are loaded through the init channel service, and
 * each one has its stored write offset converted into a register type and address for display.
 * Every change goes to the service, using the connector that the editor frame returns for the
 * stored connector id. After a change the whole list is reloaded from the service, not patched in
 * place, and the button enable flags are worked out again from the online state. Initialize,
 * called from the parameterized constructor or Reload, must run before any command or property
 * that reads the service. Copy and paste use the Windows Forms clipboard with a format name that
 * ends in the device type, so copied channels are only offered to an editor with the same device
 * type.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.CommonUtilities;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;


namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public class ModbusChannelInitConfigVM : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Prefix of the clipboard format name. Copy, right-click and paste each append "_" and
        /// DeviceType.DevType, so data copied for one device type is not recognized under another.
        /// </summary>
        public static readonly string CONFIG_COPY_FORMAT_CHANNEL_INIT_ITEM = "CONFIG_COPY_FORMAT_CHANNEL_INIT_ITEM";

        #region R a p i d M e m b e r s

        /// <summary>
        /// Source of the channel list and target of every create, update, move and remove call. It
        /// is null before Initialize and is set to null again by Dispose.
        /// </summary>
        private IInitChannelService _channelService;
        private IConnectorEditorFrame _connectorEditorFrame;
        /// <summary>
        /// Passed to GetConnector on each access. Write paths pass true as the second argument, and
        /// LoadChannels passes false.
        /// </summary>
        private int _connectorId;
        private ObservableCollection<IModbusChannelInitModel> _modbusChannelInitItems;
        private bool _isButtonDeleteEnabled;
        private bool _isButtonEditEnabled;
        private bool _isButtonMoveUpEnabled;
        private bool _isButtonMoveDownEnabled;
        private bool _isInitChannelEnabled;
        private bool _isPasteEnabled;

        /// <summary>
        /// Created on first access and then cached, so bindings always get the same instance. The
        /// button command properties build a new RelayCommand on every get instead.
        /// </summary>
        private RelayCommand<ModbusChannelInitModel> _itemRightClickCommand;
        private RelayCommand<IList> _itemCopyCommand;
        private RelayCommand<IList> _itemPasteCommand;

        /// <summary>
        /// Set at the end of Dispose(bool) so that later Dispose calls return at once.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Starts as true so Add is enabled before SetButtonStatus has run for the first time.
        /// </summary>
        private bool _isButtonAddEnabled = true;
        #endregion

        #region C o n s t r u c t o r

        /// <summary>
        /// Leaves the service, frame and list unset, so Reload must be called before any command or
        /// property that uses them.
        /// </summary>
        public ModbusChannelInitConfigVM()
        {
        }

        public ModbusChannelInitConfigVM(IInitChannelService channelService, IConnectorEditorFrame connectorEditorFram, int connectorId, DeviceType deviceType)
        {
            // Same setup path as Reload.
            Initialize(channelService, connectorEditorFram, connectorId, deviceType);
        }

        #endregion

        #region C o m m o n   M o d u l e s

        /// <summary>
        /// Points the view model at a service, connector and device type, which may differ from
        /// before, and rebuilds the list. No selection is passed, so Edit, Delete and the move
        /// buttons end up disabled.
        /// </summary>
        public void Reload(IInitChannelService channelService, IConnectorEditorFrame connectorEditorFrame, int connectorId, DeviceType deviceType)
        {
            Initialize(channelService, connectorEditorFrame, connectorId, deviceType);
        }

        protected void Initialize(IInitChannelService channelService, IConnectorEditorFrame connectorEditorFrame, int connectorId, DeviceType deviceType)
        {
            // The service, connector id, frame and DeviceType must all be set before LoadChannels
            // runs, because it and CreateNewChannelInitModel read them. SetButtonStatus reads the
            // item count, so it runs last.
            _channelService = channelService;

            _connectorId = connectorId;
            _connectorEditorFrame = connectorEditorFrame;
            DeviceType = deviceType;

            ModbusChannelInitItems = new ObservableCollection<IModbusChannelInitModel>(LoadChannels());

            SetButtonStatus(Utilities.Instance.IsOnline(_connectorEditorFrame), null);

        }

        #endregion

        #region P r o p e r t i e s

        /// <summary>
        /// DevType picks the offset-to-register conversion in CreateNewChannelInitModel and the
        /// suffix of the clipboard format name.
        /// </summary>
        public DeviceType DeviceType
        {
            get;
            set;
        }

        public IRemoteDevRepository RemoteDevRepository
        {
            get
            {
                // Reads through the service, so it throws a NullReferenceException before
                // Initialize or after Dispose.
                return _channelService.RemoteDevRepository;
            }
        }

        public ObservableCollection<IModbusChannelInitModel> ModbusChannelInitItems
        {
            get { return _modbusChannelInitItems; }
            // The collection is replaced as a whole after each change. Set raises the property
            // change so bindings switch to the new instance.
            set { Set("ModbusChannelInitItems", ref _modbusChannelInitItems, value); }
        }   

        #endregion

        #region B u t t o n   F u n c t i o n s

        public RelayCommand NewButtonClickCommand
        {
            get
            {
                return new RelayCommand(OnNewButtonClick);
            }
        }

        /// <summary>
        /// Opens a modal dialog for a new channel and, if the user confirms, creates the channel
        /// through the service with the lowest free init parameter ID.
        /// </summary>
        private void OnNewButtonClick()
        {
            // If the list already holds MaxInitChannelNumber items, nothing happens.
            // SetButtonStatus normally disables Add in this state as well.
            if (ModbusChannelInitItems.Count == _channelService.MaxInitChannelNumber)
            {
                return;
            }

            // The blank item goes through the offset conversion so the dialog starts with a
            // register type and display address derived from its default offset.
            ModbusChannelInitModel modbusChannelInitItems = CreateNewChannelInitModel(new ModbusChannelInitItem { });

            modbusChannelInitItems.Line = ModbusChannelInitItems.Count;

            ModbusChannelInitNodeVM vm = new ModbusChannelInitNodeVM(modbusChannelInitItems, EditStyle.New, this);
            ModbusSlaveChannelInitPage page = new ModbusSlaveChannelInitPage();
            // Makes the host frame form the owner of the WPF dialog so the dialog stays modal over
            // it.
            new System.Windows.Interop.WindowInteropHelper(page).Owner = SystemInstances.FrameForm.Handle;
            page.DataContext = vm;
            page.ShowInTaskbar = false;
            bool? isOk = page.ShowDialog();
            // ShowDialog gives null or false when the dialog is cancelled, and only an explicit
            // true continues.
            if (isOk != null && (bool)isOk)
            {
                var item = new ModbusChannelInitModel(vm.ModbusChannelInitItem);
                //update initParamID from available when add operation ok
                item.InitParamID = GetAvailableInitParamID(ModbusChannelInitItems);
                // An ArgumentException from the service is shown as an information message, and
                // any other exception propagates. The list is reloaded in either case, so it
                // always shows what the service holds.
                try
                {
                    _channelService.CreateSlaveInitChannel(_connectorEditorFrame.GetConnector(_connectorId, true), item);
                }
                catch (ArgumentException)
                {
                    APEnvironment.Engine.MessageService.Information(Resources.ERROR_INVALID_PARAMETER);
                }

                ModbusChannelInitItems = new ObservableCollection<IModbusChannelInitModel>(LoadChannels());

                SetButtonStatus(Utilities.Instance.IsOnline(_connectorEditorFrame), null);

            }
        }


        public RelayCommand<IList> EditButtonClickCommand
        {
            get
            {
                return new RelayCommand<IList>(OnEditButtonClick);
            }
        }

        /// <summary>
        /// Only the first ModbusChannelInitModel in the selection is edited, and any further
        /// selected rows are ignored.
        /// </summary>
        private void OnEditButtonClick(IList selectedItems)
        {
            foreach (var item in selectedItems)
            {
                if (item is ModbusChannelInitModel)
                {
                    EditChannelInitItem(item as ModbusChannelInitModel);

                    break;
                }
            }
        }

        public RelayCommand<ModbusChannelInitModel> ItemDoubleClickCommand
        {
            get
            {
                return new RelayCommand<ModbusChannelInitModel>(OnItemDoubleClick);
            }
        }

        private void OnItemDoubleClick(ModbusChannelInitModel item)
        {
            // The command parameter is null when the double click lands outside a row, and that
            // case is ignored.
            if (item != null)
            {
                EditChannelInitItem(item);
            }
        }

        /// <summary>
        /// Opens the edit dialog on an existing model. On OK, item.Clone is called with the
        /// dialog's item before the update is sent to the service and the list is reloaded. On
        /// cancel, the service is not called and the list is not reloaded.
        /// </summary>
        private void EditChannelInitItem(ModbusChannelInitModel item)
        {
            ModbusChannelInitNodeVM vm = new ModbusChannelInitNodeVM(item, EditStyle.Edit, this);

            ModbusSlaveChannelInitPage slavePage = new ModbusSlaveChannelInitPage();
            new System.Windows.Interop.WindowInteropHelper(slavePage).Owner = SystemInstances.FrameForm.Handle;
            slavePage.DataContext = vm;
            slavePage.ShowInTaskbar = false;

            bool? isOk = slavePage.ShowDialog();

            if (isOk != null && (bool)isOk)
            {
                item.Clone(vm.ModbusChannelInitItem);
                _channelService.UpdateSlaveInitChannel(_connectorEditorFrame.GetConnector(_connectorId, true), item);
                ModbusChannelInitItems = new ObservableCollection<IModbusChannelInitModel>(LoadChannels());
                SetButtonStatus(Utilities.Instance.IsOnline(_connectorEditorFrame), null);
            }

        }

        public RelayCommand<IList> DeleteButtonClickCommand
        {
            get
            {
                return new RelayCommand<IList>(OnDeleteButtonClick);
            }

        }

        /// <summary>
        /// Collects the selected models, asks for confirmation, then removes each model from the
        /// local list and from the service one at a time. A final reload replaces the local
        /// collection anyway.
        /// </summary>
        private void OnDeleteButtonClick(IList selectedItems)
        {
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return;
            }

            List<ModbusChannelInitModel> selectedModels = new List<ModbusChannelInitModel>();
            // Entries that are not ModbusChannelInitModel are skipped.
            foreach (var item in selectedItems)
            {
                if (item is ModbusChannelInitModel)
                {
                    selectedModels.Add(item as ModbusChannelInitModel);
                }
            }
            // Uses a Windows Forms message box. Any answer other than Yes leaves both the list and
            // the service unchanged.
            var dialogResult = MessageBox.Show(Resources.CONFIRMATION_MEG_TO_DELETE_CHANNEL_DATA, Resources.PRODUCT_NAME, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dialogResult == DialogResult.Yes)
            {
                foreach (var item in selectedModels)
                {
                    ModbusChannelInitItems.Remove(item);
                    _channelService.RemoveSingleInitChannelParameter(_connectorEditorFrame.GetConnector(_connectorId, true), item);
                }

                ModbusChannelInitItems = new ObservableCollection<IModbusChannelInitModel>(LoadChannels());
                SetButtonStatus(Utilities.Instance.IsOnline(_connectorEditorFrame), null);

            }

        }

        public RelayCommand<IList> MoveUpButtonClickCommand
        {
            get
            {
                return new RelayCommand<IList>(OnMoveUpButtonClick);
            }
        }

        private void OnMoveUpButtonClick(IList selectedItems)
        {
            List<uint> ids = new List<uint>();

            List<ModbusChannelInitModel> selectedModels = new List<ModbusChannelInitModel>();

            // Used to test which init parameter IDs exist on the connector, because IDs need not
            // be consecutive.
            IParameterSet2 set = _connectorEditorFrame.GetConnector(_connectorId, true).HostParameterSet as IParameterSet2;
            if (selectedItems != null)
            {
                foreach (var item in selectedItems)
                {
                    if (item is ModbusChannelInitModel)
                    {
                        selectedModels.Add(item as ModbusChannelInitModel);
                    }
                }
                List<ModbusChannelInitModel> orders = selectedModels.OrderBy(item => item.Line).ToList();
                int blockedLine = -1;
                for (int i = 0; i < orders.Count; i++)
                {
                    ModbusChannelInitModel item = orders[i];

                    if (item.Line > blockedLine + 1)
                    {
                        uint lastId = item.InitParamID;

                        // Searches downward from the ID just below the item's own for the nearest
                        // ID that has a parameter, stopping at the first listed item's ID.
                        // Example: with IDs 10, 11 and 13 and no parameter at 12, moving ID 13
                        // finds 11 and calls MoveChannel with 11 and 13.
                        uint l = item.InitParamID - 1;
                        for (; l >= ModbusChannelInitItems.FirstOrDefault().InitParamID; l--)
                        {
                            if (set.GetParameter(l) != null)
                            {
                                break;
                            }
                        }

                        // ids collects the IDs to reselect after the reload: the target ID for a
                        // moved item, and the unchanged ID for a blocked one.
                        ids.Add(l);
                        _channelService.MoveChannel(_connectorEditorFrame.GetConnector(_connectorId, true), l, lastId);

                    }
                    else
                    {
                        blockedLine = item.Line;
                        //add here to prevent deselect when common channel cannot be moved up
                        ids.Add(item.InitParamID);
                    }
                }

                // Reloads after all moves so the local list reflects the order the service now
                // holds.
                ModbusChannelInitItems = new ObservableCollection<IModbusChannelInitModel>(LoadChannels());


                // Matching rows from the reloaded list are added to the passed selection list so
                // the same rows stay selected after the move.
                foreach (IModbusChannelInitModel originItem in ModbusChannelInitItems)
                {
                    if (ids.Contains(originItem.InitParamID))
                    {
                        //only add the item when selecting the float item
                        selectedItems.Add(originItem);
                    }
                }

                // Only the two move buttons are updated here, and the other enable flags keep
                // their values.
                if (selectedItems.Count > 0)
                {
                    IsButtonMoveUpEnabled = true;
                    IsButtonMoveDownEnabled = true;
                }
                else
                {
                    IsButtonMoveUpEnabled = false;
                    IsButtonMoveDownEnabled = false;
                }
            }
        }

        public RelayCommand<IList> MoveDownButtonClickCommand
        {
            get
            {
                return new RelayCommand<IList>(OnMoveDownButtonClick);
            }
        }

        /// <summary>
        /// Mirror of the move up handler. The selection is sorted by Line in descending order, and
        /// blockedLine starts at Count, so the last line (Count - 1) cannot move down. An item
        /// directly above a blocked line becomes blocked too.
        /// </summary>
        private void OnMoveDownButtonClick(IList selectedItems)
        {
            List<uint> ids = new List<uint>();

            List<ModbusChannelInitModel> selectedModels = new List<ModbusChannelInitModel>();

            IParameterSet2 set = _connectorEditorFrame.GetConnector(_connectorId, true).HostParameterSet as IParameterSet2;
            if (selectedItems != null)
            {
                foreach (var item in selectedItems)
                {
                    if (item is ModbusChannelInitModel)
                    {
                        selectedModels.Add(item as ModbusChannelInitModel);
                    }
                }
                List<ModbusChannelInitModel> orders = selectedModels.OrderByDescending(item => item.Line).ToList();
                int blockedLine = ModbusChannelInitItems.Count;
                for (int i = 0; i < orders.Count; i++)
                {
                    ModbusChannelInitModel item = orders[i];

                    if (item.Line < blockedLine - 1)
                    {
                        uint lastId = item.InitParamID;

                        // Searches upward from the ID just above the item's own for the next ID
                        // that has a parameter, stopping at the last listed item's ID. MoveChannel
                        // is then called with the item's ID first and the found ID second.
                        uint l = item.InitParamID + 1;
                        for (; l <= ModbusChannelInitItems.LastOrDefault().InitParamID; l++)
                        {
                            if (set.GetParameter(l) != null)
                            {
                                break;
                            }
                        }

                        ids.Add(l);
                        _channelService.MoveChannel(_connectorEditorFrame.GetConnector(_connectorId, true), lastId, l);
                    }
                    else
                    {
                        blockedLine = item.Line;
                        //add here to prevent deselect when common channel cannot be moved down
                        ids.Add(item.InitParamID);
                    }
                }

                // As in move up, the list is reloaded and the moved or blocked rows are added back
                // to the selection through their recorded IDs.
                ModbusChannelInitItems = new ObservableCollection<IModbusChannelInitModel>(LoadChannels());

                foreach (IModbusChannelInitModel originItem in ModbusChannelInitItems)
                {
                    if (ids.Contains(originItem.InitParamID))
                    {
                        selectedItems.Add(originItem);
                    }
                }

                if (selectedItems.Count > 0)
                {
                    IsButtonMoveUpEnabled = true;
                    IsButtonMoveDownEnabled = true;
                }
                else
                {
                    IsButtonMoveUpEnabled = false;
                    IsButtonMoveDownEnabled = false;
                }
            }
        }

        /// <summary>
        /// Scans MaxInitChannelNumber IDs upward from PARAM_ID_FIRST_INIT_ITEM_ID and returns the
        /// first one that no listed channel uses. It returns 0 when every ID in that range is
        /// taken. Example: if the first two IDs are used and the third is free, it returns the
        /// first ID + 2.
        /// </summary>
        private uint GetAvailableInitParamID(ObservableCollection<IModbusChannelInitModel> channels)
        {
            uint paramID = ChannelConstants.PARAM_ID_FIRST_INIT_ITEM_ID;

            while (paramID < ChannelConstants.PARAM_ID_FIRST_INIT_ITEM_ID + _channelService.MaxInitChannelNumber)
            {
                int index = channels.FindIndex(match => match.InitParamID == paramID);
                if (index == -1)
                {
                    return paramID;
                }
                paramID++;
            }

            return 0;
        }

        private IList<IModbusChannelInitModel> LoadChannels()
        {
            List<IModbusChannelInitModel> modbusChannelInitItems = new List<IModbusChannelInitModel>();
            // Items are returned in the order the service yields them, and each is run through the
            // offset conversion.
            foreach (var item in _channelService.LoadSlaveInitChannels(_connectorEditorFrame.GetConnector(_connectorId, false)))
            {
                ModbusChannelInitModel channelInitItems = CreateNewChannelInitModel(item);

                modbusChannelInitItems.Add(channelInitItems);
            }
            return modbusChannelInitItems;
        }

        /// <summary>
        /// change offset to register address for UI display.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private ModbusChannelInitModel CreateNewChannelInitModel(IModbusChannelInitItem item)
        {
            // ConvertOffsetToRegister uses the device type and the item's access type to map
            // WriteOffset to a register type and address, which go into the model's display
            // fields.
            ModbusChannelInitModel channelInitItems = new ModbusChannelInitModel(item);

            RegisterType registerType;
            uint registerAddress = 0;

            RemoteDevRepository.ConvertOffsetToRegister(DeviceType.DevType, item.AccessType, item.WriteOffset, out registerType, out registerAddress);
            channelInitItems.WriteRegisterType = registerType;
            channelInitItems.WriteOffsetForUI = registerAddress;

            return channelInitItems;
        }

        #endregion

        /// <summary>
        /// The enable flags below are bound by the view and are set by SetButtonStatus and by the
        /// move handlers.
        /// </summary>
        public bool IsButtonAddEnabled
        {
            get
            {
                return _isButtonAddEnabled;
            }
            set { Set("IsButtonAddEnabled", ref _isButtonAddEnabled, value); }
        }

        public bool IsButtonDeleteEnabled
        {
            get
            {
                return _isButtonDeleteEnabled;
            }
            set { Set("IsButtonDeleteEnabled", ref _isButtonDeleteEnabled, value); }
        }

        public bool IsButtonEditEnabled
        {
            get
            {
                return _isButtonEditEnabled;
            }
            set { Set("IsButtonEditEnabled", ref _isButtonEditEnabled, value); }
        }

        public bool IsButtonMoveUpEnabled
        {
            get
            {
                return _isButtonMoveUpEnabled;
            }
            set { Set("IsButtonMoveUpEnabled", ref _isButtonMoveUpEnabled, value); }
        }

        public bool IsButtonMoveDownEnabled
        {
            get
            {
                return _isButtonMoveDownEnabled;
            }
            set { Set("IsButtonMoveDownEnabled", ref _isButtonMoveDownEnabled, value); }
        }

        public bool IsInitChannelEnabled
        {
            get
            {
                return _isInitChannelEnabled;
            }
            set { Set("IsInitChannelEnabled", ref _isInitChannelEnabled, value); }
        }


        /// <summary>
        /// set button enabled status according to current Online status
        /// </summary>
        /// <param name="isOnline">TRUE: online mode; FALSE: DesignMode or SimulateMode</param>
        public void SetButtonStatus(bool isOnline, IList SelectedItems)
        {
            // Every flag is cleared first, so in online mode everything stays disabled. Offline,
            // the init channel area is enabled, Add depends on the count, and the
            // selection-dependent buttons need a non-empty selection. Callers that pass null leave
            // those buttons disabled.
            IsInitChannelEnabled = false;
            IsButtonEditEnabled = false;
            IsButtonDeleteEnabled = false;
            IsButtonMoveUpEnabled = false;
            IsButtonMoveDownEnabled = false;
            IsButtonAddEnabled = false;

            if (!isOnline)
            {
                IsInitChannelEnabled = true;
                // Example: with a maximum of 8 and 8 items listed, Add is disabled, and it is
                // enabled again once the count drops to 7.
                IsButtonAddEnabled = ModbusChannelInitItems.Count < _channelService.MaxInitChannelNumber;

                if (SelectedItems != null && SelectedItems.Count > 0)
                {
                    IsButtonEditEnabled = true;
                    IsButtonDeleteEnabled = true;
                    IsButtonMoveUpEnabled = true;
                    IsButtonMoveDownEnabled = true;
                }
            }
        }

        public bool IsPasteEnabled
        {
            get
            {
                return _isPasteEnabled;
            }
            set { Set("IsPasteEnabled", ref _isPasteEnabled, value); }
        }

        public RelayCommand<ModbusChannelInitModel> ItemRightClickCommand
        {
            get
            {
                return _itemRightClickCommand ?? (_itemRightClickCommand = new RelayCommand<ModbusChannelInitModel>(OnItemRightClick));
            }
        }

        /// <summary>
        /// Works out paste availability again each time the context menu opens. Paste is enabled
        /// only if the clipboard holds data in this device type's format and the list is below the
        /// maximum.
        /// </summary>
        private void OnItemRightClick(ModbusChannelInitModel selectedItem)
        {
            IsPasteEnabled = false;
            IDataObject cpData = Clipboard.GetDataObject();
            if (cpData == null)
            {
                return;
            }

            string copyFormat = string.Format("{0}_{1}", CONFIG_COPY_FORMAT_CHANNEL_INIT_ITEM, DeviceType.DevType);

            if (cpData.GetDataPresent(copyFormat))
            {
                if (ModbusChannelInitItems.Count < _channelService.MaxInitChannelNumber)
                {
                    IsPasteEnabled = true;
                }
            }
        }

        public RelayCommand<IList> ItemCopyCommand
        {
            get
            {
                return _itemCopyCommand ?? (_itemCopyCommand = new RelayCommand<IList>(OnCopyClick));
            }
        }

        /// <summary>
        /// Copies each selected model into a new ModbusChannelInitItem, checks the whole set with
        /// IsLegalInitChannel for the current device type, and if any item fails, shows an error
        /// and copies nothing.
        /// </summary>
        private void OnCopyClick(IList selectedItems)
        {
            if (selectedItems.Count == 0)
            {
                return;
            }

            MemoryStream archiveStream = null;
            List<IModbusChannelInitItem> copyChannelInitItems = new List<IModbusChannelInitItem>();

            foreach (var item in selectedItems)
            {
                if (item is ModbusChannelInitModel)
                {
                    ModbusChannelInitItem initItem = new ModbusChannelInitItem(item as IModbusChannelInitItem);
                    copyChannelInitItems.Add(initItem);
                }
            }

            if (!_channelService.IsLegalInitChannel(copyChannelInitItems, DeviceType))
            {
                APEnvironment.Engine.MessageService.Error(Resources.ERROR_MSG_CONTAIN_INVALID_CHANNEL);
                return;
            }

            try
            {
                // The writer is created through the component manager by GUID. It serializes the
                // archive object holding the copied items into the memory stream using Unicode
                // encoding.
                IArchiveWriter aw = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(new Guid("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}"));
                ConfigInitChannelArchive initChannelArchivier = new ConfigInitChannelArchive();

                initChannelArchivier.ChannelInitItems = copyChannelInitItems;

                archiveStream = new MemoryStream();
                aw.Initialize(archiveStream, System.Text.Encoding.Unicode);
                aw.Save(initChannelArchivier);

                Clipboard.Clear();

                DataObject cpData = new DataObject();
                string copyFormat = string.Format("{0}_{1}", CONFIG_COPY_FORMAT_CHANNEL_INIT_ITEM, DeviceType.DevType);
                // The serialized bytes are stored under the device-specific format name. Passing
                // false for autoConvert stops them from being offered in other formats.
                cpData.SetData(copyFormat, false, archiveStream.ToArray());

                // Passing true keeps the data on the clipboard after the application exits.
                Clipboard.SetDataObject(cpData, true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
                return;
            }
            finally
            {
                // The stream is closed on every path, and ToArray has already copied the bytes out
                // of it.
                if (archiveStream != null)
                {
                    archiveStream.Close();
                }
            }
        }

        public RelayCommand<IList> ItemPasteCommand
        {
            get
            {
                return _itemPasteCommand ?? (_itemPasteCommand = new RelayCommand<IList>(OnPasteClick));
            }
        }

        /// <summary>
        /// Reads the archive bytes from the clipboard, loads the archive back into init items,
        /// checks the capacity limit and hands the items to DoPaste.
        /// </summary>
        private void OnPasteClick(IList selectedItems)
        {
            List<IModbusChannelInitItem> originalPasteItems = new List<IModbusChannelInitItem>();

            MemoryStream archiveStream = null;

            IDataObject cppData = System.Windows.Forms.Clipboard.GetDataObject();
            try
            {
                if (cppData == null)
                {
                    return;
                }

                string copyFormat = string.Format("{0}_{1}", CONFIG_COPY_FORMAT_CHANNEL_INIT_ITEM, DeviceType.DevType);

                if (!cppData.GetDataPresent(copyFormat))
                {
                    return;
                }

                byte[] data = cppData.GetData(copyFormat) as byte[];

                IArchiveReader archiveReader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}"));
                archiveStream = new MemoryStream(data, false);
                archiveReader.Initialize(archiveStream);
                ConfigInitChannelArchive initChannelItems = archiveReader.Load() as ConfigInitChannelArchive;
                // If any step throws, including a Load result that is not a
                // ConfigInitChannelArchive, the error is shown and execution continues with
                // whatever originalPasteItems holds at that point.
                originalPasteItems = initChannelItems.ChannelInitItems;
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                if (archiveStream != null)
                {
                    archiveStream.Close();
                }
            }
            // Example: with a maximum of 16 and 10 channels present, pasting 7 is rejected as a
            // whole, while pasting 6 fills the list to exactly 16.
            if (originalPasteItems.Count + ModbusChannelInitItems.Count > _channelService.MaxInitChannelNumber)
            {
                APEnvironment.Engine.MessageService.Information(string.Format(Resources.CHANNEL_INFO_EXCEED_MAXIMUM_QUANTITY, _channelService.MaxInitChannelNumber));
                return;
            }

            DoPaste(originalPasteItems, selectedItems);
        }

        /// <summary>
        /// Sorts the pasted items by their original Line so their relative order is kept, skips
        /// null entries, and appends each item in turn, reloading the list after every item.
        /// </summary>
        private void DoPaste(List<IModbusChannelInitItem> originalPasteItems, IList selectedItems)
        {
            List<uint> initParamIDs = new List<uint>();

            List<IModbusChannelInitModel> pasteItems = new List<IModbusChannelInitModel>();

            originalPasteItems = originalPasteItems.OrderBy(item => item.Line).ToList();

            foreach (IModbusChannelInitItem initItem in originalPasteItems)
            {
                if (initItem != null)
                {
                    pasteItems.Add(CreateNewChannelInitModel(initItem));
                }
            }

            try
            {
                foreach (IModbusChannelInitModel initItem in pasteItems)
                {
                    // Each item gets the lowest free ID and the next Line. Because the list is
                    // reloaded after every create, the next item sees the IDs already taken.
                    // Example: with the first and third IDs in use, two pasted items get the
                    // second and then the fourth.
                    initItem.InitParamID = GetAvailableInitParamID(ModbusChannelInitItems);
                    initItem.Line = ModbusChannelInitItems.Count;
                    _channelService.CreateSlaveInitChannel(_connectorEditorFrame.GetConnector(_connectorId, true), initItem);

                    initParamIDs.Add(initItem.InitParamID);

                    ModbusChannelInitItems = new ObservableCollection<IModbusChannelInitModel>(LoadChannels());
                }
            }
            catch (ArgumentException)
            {
                APEnvironment.Engine.MessageService.Information(Resources.ERROR_INVALID_PARAMETER);
            }

            // The newly created rows are added to the selection, so SetButtonStatus can enable
            // Edit, Delete and the move buttons when offline.
            foreach (IModbusChannelInitModel channel in ModbusChannelInitItems)
            {
                if (initParamIDs.Contains(channel.InitParamID))
                {
                    selectedItems.Add(channel);
                }
            }

            SetButtonStatus(Utilities.Instance.IsOnline(_connectorEditorFrame), selectedItems);

        }
        #region D i s p o s e

        /// <summary>
        /// Clears the list, sets RemoteDevRepository to null on the service instance passed to
        /// Initialize, and drops the reference to the service. After this, properties that go
        /// through the service throw.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                _modbusChannelInitItems.Clear();
                _channelService.RemoteDevRepository = null;
                _channelService = null;
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Follows the standard dispose pattern, so the runtime skips any finalizer for this
            // object.
            GC.SuppressFinalize(this);
        }

        #endregion //D i s p o s e
    }
}
