/*
 * Shows and edits the Modbus channels of one connector. It loads channels from a channel service,
 * wraps each in a model that carries register types and UI offsets, and exposes commands to add,
 * edit, delete, move, copy and paste. Each change is written through the service against the
 * connector fetched from the editor frame, and the whole list is then reloaded from the service
 * instead of being patched in place. SetButtonStatus recomputes the button flags after changes and
 * enables editing only while offline. Initialize, reached through the constructor or Reload, must
 * run before any command, because every command relies on the service, frame and connector id it
 * stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Forms;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// The parameterless constructor leaves every field unset, so Reload must run before the list,
    /// the commands or SetButtonStatus are used.
    /// </summary>
    public class ModbusChannelConfigVM : ViewModelBase, IDisposable
    {
        private IChannelService _channelService;
        private IConnectorEditorFrame _connectorEditorFrame;
        /// <summary>
        /// Passed to GetConnector on every service call. Each modifying path passes true as the
        /// second argument, and only LoadChannels passes false.
        /// </summary>
        private int _connectorId;
        private ObservableCollection<IModbusChannelModel> _modbusChannelItems;
        private RelayCommand _newButtonClickCommand;
        private RelayCommand<IList> _deleteButtonClickCommand;
        private RelayCommand<IList> _editButtonClickCommand;
        private RelayCommand<ModbusChannelModel> _itemDoubleClickCommand;
        /// <summary>
        /// Add is the only flag that starts enabled. The others stay false until SetButtonStatus
        /// runs.
        /// </summary>
        private bool _isButtonAddEnabled = true;
        private bool _isButtonDeleteEnabled;
        private bool _isButtonEditEnabled;
        private bool _isButtonMoveUpEnabled;
        private bool _isButtonMoveDownEnabled;
        private bool _isChannelEnabled;
        private bool _isPasteEnabled;

        private RelayCommand<ModbusChannelModel> _itemRightClickCommand;
        /// <summary>
        /// The base name of the clipboard format. Copy, paste and the right-click check all append
        /// "_" and DeviceType.DevType, so data copied for one device type is not found when the
        /// list shows another device type.
        /// </summary>
        public static readonly string CONFIG_COPY_FORMAT_CHANNEL_ITEM = "CONFIG_COPY_FORMAT_CHANNEL_ITEM";
        private RelayCommand<IList> _itemCopyCommand;
        private RelayCommand<IList> _itemPasteCommand;
        private bool _disposed;

        public ModbusChannelConfigVM()
        {
        }

        public ModbusChannelConfigVM(IChannelService channelService, IConnectorEditorFrame connectorEditorFrame, int connectorId, DeviceType deviceType)
        {
            Initialize(channelService, connectorEditorFrame, connectorId, deviceType);
        }

        /// <summary>
        /// Replaces the service, frame, connector and device type, then rebuilds the list and
        /// button state exactly as the constructor does.
        /// </summary>
        public void Reload(IChannelService channelService, IConnectorEditorFrame connectorEditorFrame, int connectorId, DeviceType deviceType)
        {
            Initialize(channelService, connectorEditorFrame, connectorId, deviceType);
        }

        /// <summary>
        /// The fields must be stored before LoadChannels runs, because loading uses the service,
        /// the frame, the connector id and DeviceType. SetButtonStatus comes last because it reads
        /// the count of the loaded list. A null selection leaves edit, delete and move disabled.
        /// </summary>
        protected void Initialize(IChannelService channelService, IConnectorEditorFrame connectorEditorFrame, int connectorId, DeviceType deviceType)
        {
            this._channelService = channelService;
            this._connectorId = connectorId;
            this.DeviceType = deviceType;
            this._connectorEditorFrame = connectorEditorFrame;
            this.ModbusChannelItems = new ObservableCollection<IModbusChannelModel>(this.LoadChannels());
            this.SetButtonStatus(Utilities.Instance.IsOnline(_connectorEditorFrame), null);
        }

        public IChannelService ChannelService
        {
            get { return _channelService; }
        }

        public int ConnectorId
        {
            get { return _connectorId; }
        }

        /// <summary>
        /// Read from the service on each access. CreateNewChannelModel uses it to turn stored
        /// offsets into a register type and register number.
        /// </summary>
        public IRemoteDevRepository RemoteDevRepository
        {
            get { return _channelService.RemoteDevRepository; }
        }

        /// <summary>
        /// Supplies DevType for register conversion and for the clipboard format name, and is
        /// passed to the service on every create and update.
        /// </summary>
        public DeviceType DeviceType { get; set; }


        /// <summary>
        /// Every change replaces this collection with a freshly loaded one. A new instance always
        /// differs from the old reference, so Set raises PropertyChanged and the view rebinds.
        /// </summary>
        public ObservableCollection<IModbusChannelModel> ModbusChannelItems
        {
            get
            {
                return _modbusChannelItems;
            }

            set
            {
                Set(ref _modbusChannelItems, value);     
            }
        }

        #region AddButtonEvent
        public RelayCommand NewButtonClickCommand
        {
            get
            {
                // Created on first access and cached, so the view always binds to the same command
                // instance.
                return _newButtonClickCommand
                       ?? (_newButtonClickCommand = new RelayCommand(OnNewButtonClick));
            }
        }
        
        private void OnNewButtonClick()
        {
            // Adding stops once the list has reached the service's channel limit. SetButtonStatus
            // also disables Add at this count.
            if (this.ModbusChannelItems.Count == this.ChannelService.MaxChannelNumber)
            {
                return;
            }

            // The dialog starts from a blank item. Its name is the first free "Channel n". Its
            // LineId equals the current count, which places it after the last row: with three
            // channels the new LineId is 3.
            ModbusChannelModel newChannelModel = CreateNewChannelModel(new ModbusChannelItem());
            List<IModbusChannelModel> containChannelList = this.GetContainChannelList(this.ModbusChannelItems);
            newChannelModel.ChannelName = this.GetUnusedChannelUniqueName(containChannelList);
            newChannelModel.LineId = this.ModbusChannelItems.Count;

            ModbusChannelNodeVM newChannelVM = new ModbusChannelNodeVM(newChannelModel, EditStyle.New, this);
            ModbusChannelPage channelPage = new ModbusChannelPage();

            // Makes the host frame's window the owner, so the WPF dialog stays modal above it and
            // does not appear in the taskbar.
            new WindowInteropHelper(channelPage).Owner = SystemInstances.FrameForm.Handle;
            channelPage.DataContext = newChannelVM;
            channelPage.ShowInTaskbar = false;
            bool? dialogResult = channelPage.ShowDialog();

            // ShowDialog returns a nullable value. Only an explicit true saves anything, so
            // cancelling or closing the dialog changes nothing.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // The saved channel is built from the dialog's item. It gets the lowest free
                // parameter ID, and SetDefaultValue clears the offsets of the access direction it
                // lacks before creation.
                ModbusChannelModel newChannel = new ModbusChannelModel(newChannelVM.ModbusChannelItem);
                newChannel.ParamID = GetAvailableParamID(this.ModbusChannelItems);

                //Reset Read/Write setting and newChannelVM read/write setting
                SetDefaultValue(newChannel);

                // If the service rejects the channel with an ArgumentException, an
                // invalid-parameter message is shown. The list is still reloaded afterwards, so
                // the view matches what the service holds.
                try
                {
                    this.ChannelService.CreateSlaveChannel(this._connectorEditorFrame.GetConnector(this._connectorId, true), newChannel, this.DeviceType);
                }
                catch (ArgumentException)
                {
                    APEnvironment.Engine.MessageService.Information(Resources.ERROR_INVALID_PARAMETER);
                }
				
                this.ModbusChannelItems = new ObservableCollection<IModbusChannelModel>(this.LoadChannels());
                this.SetButtonStatus(Utilities.Instance.IsOnline(_connectorEditorFrame), null);
            }
        }
        #endregion

        #region GetUniqueChannelName
        /// <summary>
        /// Keeps only channels whose name contains "Channel" anywhere, matched case-sensitively.
        /// "My Channel" is kept and "channel 1" is not. Generated names always contain this text,
        /// so these are the only names that can collide.
        /// </summary>
        private List<IModbusChannelModel> GetContainChannelList(ObservableCollection<IModbusChannelModel> ModbusChannelItems)
        {
            List<IModbusChannelModel> containChannelList = new List<IModbusChannelModel>();
            foreach (IModbusChannelModel channel in ModbusChannelItems)
            {
                if (channel.ChannelName.Contains("Channel"))
                {
                    containChannelList.Add(channel);
                }

            }
            return containChannelList;
        }

        /// <summary>
        /// Tries "Channel 0", "Channel 1" and so on, and returns the first name that no listed
        /// channel uses. With "Channel 0" and "Channel 2" taken it returns "Channel 1". An empty
        /// list returns "Channel 0". The loop ends because the list is finite.
        /// </summary>
        private string GetUnusedChannelUniqueName(List<IModbusChannelModel> containChannelList)
        {
            int index = 0;
            while (true)
            {
                string channelUniqueName = "Channel " + index;
                if (containChannelList.Count == 0)
                {
                    return channelUniqueName;
                }
                if (containChannelList.FindIndex(match => match.ChannelName == channelUniqueName) == -1)
                {
                    return channelUniqueName;
                }
                index++;
            }
        }
        #endregion

        #region DeleteButtonEvent
        public RelayCommand<IList> DeleteButtonClickCommand
        {
            get
            {
                return _deleteButtonClickCommand
                       ?? (_deleteButtonClickCommand = new RelayCommand<IList>(OnDeleteButtonClick));
            }
        }

        private void OnDeleteButtonClick(IList selectedItems)
        {
            // A null or empty selection does nothing. Entries that are not ModbusChannelModel are
            // skipped when the selection is copied.
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return;
            }

            List<ModbusChannelModel> selectedObjects = new List<ModbusChannelModel>();
            foreach (object obj in selectedItems)
            {
                if (obj is ModbusChannelModel)
                {
                    selectedObjects.Add(obj as ModbusChannelModel);
                }
            }

            // Nothing is removed unless the user answers Yes in the confirmation box.
            if (MessageBox.Show(Resources.CONFIRMATION_MEG_TO_DELETE_CHANNEL_DATA, Resources.PRODUCT_NAME,
                                       MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                       DialogResult.Yes)
            {
                // The loop walks the separate selectedObjects list, so removing items from the
                // collection or changing selectedItems does not disturb it. Each channel's
                // parameters are removed through the service, and the list is then reloaded from
                // the service.
                foreach (ModbusChannelModel item in selectedObjects)
                {
                    this.ModbusChannelItems.Remove(item);
                    this.ChannelService.RemoveChannelParameters(this._connectorEditorFrame.GetConnector(this._connectorId, true), item);
                }

                this.ModbusChannelItems = new ObservableCollection<IModbusChannelModel>(this.LoadChannels());
                this.SetButtonStatus(Utilities.Instance.IsOnline(_connectorEditorFrame), null);
            }
        }

        #endregion

        #region EditButtonEvent
        public RelayCommand<IList> EditButtonClickCommand
        {
            get
            {
                return _editButtonClickCommand
                       ?? (_editButtonClickCommand = new RelayCommand<IList>(OnEditButtonClick));
            }
        }

        /// <summary>
        /// edit button click event handler
        /// </summary>
        /// <param name="selectedItems">selected items </param>
        private void OnEditButtonClick(IList selectedItems)
        {
            // Only the first ModbusChannelModel in the selection is opened for editing, and any
            // other selected items are ignored.
            foreach (object obj in selectedItems)
            {
                if (obj is ModbusChannelModel)
                {
                    this.EditChannelItem(obj as ModbusChannelModel);
                    break;
                }
            }
        }
        #endregion

        #region SetButtonStatus
        public RelayCommand<ModbusChannelModel> ItemDoubleClickCommand
        {
            get
            {
                return _itemDoubleClickCommand
                       ?? (_itemDoubleClickCommand = new RelayCommand<ModbusChannelModel>(OnItemDoubleClick));
            }
        }

        /// <summary>
        /// selected item double click event handler
        /// </summary>
        /// <param name="selectedItem">selected item </param>
        private void OnItemDoubleClick(ModbusChannelModel selectedItem)
        {
            // A double-click that yields no item does nothing.
            if (selectedItem != null)
            {
                this.EditChannelItem(selectedItem);
            }
        }

        /// <summary>
        /// Opens the channel dialog in edit mode over the host frame. On OK the item takes the
        /// dialog's data through LoadNewData, its unused direction is cleared, and the service
        /// updates it before the list reloads. On cancel nothing is written.
        /// </summary>
        private void EditChannelItem(ModbusChannelModel item)
        {
            ModbusChannelNodeVM editChannelVM = new ModbusChannelNodeVM(item, EditStyle.Edit, this);
            ModbusChannelPage channelPage = new ModbusChannelPage();

            new WindowInteropHelper(channelPage).Owner = SystemInstances.FrameForm.Handle;
            channelPage.DataContext = editChannelVM;
            channelPage.ShowInTaskbar = false;
            bool? dialogResult = channelPage.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
                item.LoadNewData(editChannelVM.ModbusChannelItem);

                //Reset Read/Write setting and  editChannelVM.ModbusChannelItem Read/Write setting
                SetDefaultValue(item);

                this.ChannelService.UpdateSlaveChannel(this._connectorEditorFrame.GetConnector(this._connectorId, true), item, this.DeviceType);

                this.ModbusChannelItems = new ObservableCollection<IModbusChannelModel>(this.LoadChannels());
                this.SetButtonStatus(Utilities.Instance.IsOnline(_connectorEditorFrame), null);
            }
        }

        /// <summary>
        /// A read-only channel gets a write length and offset of zero. A write-only channel gets a
        /// read length and offset of zero. A read-write channel, or one with neither access, keeps
        /// all four values.
        /// </summary>
        private void SetDefaultValue(ModbusChannelModel item)
        {
            if (FCAccess.Instance.CheckReadAccess(item.AccessType) && !FCAccess.Instance.CheckWriteAccess(item.AccessType))
            {
                item.WriteLength = 0;
                item.WriteOffset = 0;
            }
            else if (!FCAccess.Instance.CheckReadAccess(item.AccessType) && FCAccess.Instance.CheckWriteAccess(item.AccessType))
            {
                item.ReadLength = 0;
                item.ReadOffset = 0;
            }
        }
        #endregion

        /// <summary>
        /// Scans parameter IDs from the first item ID upward and returns the lowest one not used by
        /// any non-null channel. With first ID F and IDs F and F+1 taken, it returns F+2. The range
        /// holds exactly MaxChannelNumber IDs, so it throws only when every slot is taken.
        /// </summary>
        private uint GetAvailableParamID(ObservableCollection<IModbusChannelModel> channels)
        {
            if (channels == null)
            {
                throw new ArgumentNullException("channels");
            }

            // The upper bound is exclusive: with a limit of 16 the IDs tried run from F to F+15.
            for (uint paramID = ChannelConstants.PARAM_ID_FIRST_ITEM_ID ;paramID < ChannelConstants.PARAM_ID_FIRST_ITEM_ID + ChannelService.MaxChannelNumber; paramID++)
            {
                if(channels.FindIndex(channel => channel != null && channel.ParamID == paramID) == -1)
                {
                    return paramID;
                }
            }
            throw new InvalidOperationException("No valid parameter ID for Modbus channel");
        }

        /// <summary>
        /// Reads the stored channels with GetConnector(..., false) and keeps the service's order.
        /// Each model is subscribed to OnChannelPropertyChanged, so an enable toggle in the list is
        /// saved at once. Models from earlier loads keep their own subscription.
        /// </summary>
        private IList<IModbusChannelModel> LoadChannels()
        {
            List<IModbusChannelModel> modbusChannelItems = new List<IModbusChannelModel>();
            foreach (IModbusChannelItem modbusChannelItem in this.ChannelService.LoadSlaveChannels(this._connectorEditorFrame.GetConnector(this._connectorId, false)))
            {
                ModbusChannelModel newChannelModel = CreateNewChannelModel(modbusChannelItem);
                newChannelModel.PropertyChanged += new PropertyChangedEventHandler(this.OnChannelPropertyChanged);
                modbusChannelItems.Add(newChannelModel);
            }
            return modbusChannelItems;
        }
		
        /// <summary>
        /// Only a change to IsChannelEnabled triggers a service update. Other property changes are
        /// saved only by the edit dialog path.
        /// </summary>
        private void OnChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChannelEnabled")
            {
                ModbusChannelModel channelModel = sender as ModbusChannelModel;
                this.ChannelService.UpdateSlaveChannel(this._connectorEditorFrame.GetConnector(this._connectorId, true), channelModel, this.DeviceType);
            }
        }

        /// <summary>
        /// Builds a model from a stored item and fills in register types and offsets for the UI by
        /// converting the stored offsets, with the choice depending on which access directions the
        /// item has.
        /// </summary>
        private ModbusChannelModel CreateNewChannelModel(IModbusChannelItem item)
        {
            ModbusChannelModel newChannelModel = new ModbusChannelModel(item);
            RegisterType readType;
            uint readRegister;
            // For read-only access, only ReadOffset is converted and the write side defaults to
            // None and 0.
            if (FCAccess.Instance.CheckReadAccess(item.AccessType) && !FCAccess.Instance.CheckWriteAccess(item.AccessType))
            {
                this.RemoteDevRepository.ConvertOffsetToRegister(DeviceType.DevType, item.AccessType, item.ReadOffset, out readType, out readRegister);
                newChannelModel.ReadRegisterType = readType;
                newChannelModel.ReadOffsetForUI = readRegister;
                newChannelModel.WriteRegisterType = RegisterType.None;/*Default*/
                newChannelModel.WriteOffsetForUI = 0;/*Default*/
            }
            else if (!FCAccess.Instance.CheckReadAccess(item.AccessType) && FCAccess.Instance.CheckWriteAccess(item.AccessType))
            {
                this.RemoteDevRepository.ConvertOffsetToRegister(DeviceType.DevType, item.AccessType, item.WriteOffset, out readType, out readRegister);
                newChannelModel.ReadRegisterType = RegisterType.None;/*Default*/
                newChannelModel.ReadOffsetForUI = 0;/*Default*/
                newChannelModel.WriteRegisterType = readType;
                newChannelModel.WriteOffsetForUI = readRegister;
            }
            else if (FCAccess.Instance.CheckReadAccess(item.AccessType) && FCAccess.Instance.CheckWriteAccess(item.AccessType))
            {
                this.RemoteDevRepository.ConvertOffsetToRegister(DeviceType.DevType, item.AccessType, item.ReadOffset, out readType, out readRegister);
                newChannelModel.ReadRegisterType = readType;
                newChannelModel.ReadOffsetForUI = readRegister;
                this.RemoteDevRepository.ConvertOffsetToRegister(DeviceType.DevType, item.AccessType, item.WriteOffset, out readType, out readRegister);
                newChannelModel.WriteRegisterType = readType;
                newChannelModel.WriteOffsetForUI = readRegister;
            }
            else
            {
                newChannelModel.ReadRegisterType = RegisterType.None;/*Default*/
                newChannelModel.ReadOffsetForUI = 0;/*Default*/
                newChannelModel.WriteRegisterType = RegisterType.None;/*Default*/
                newChannelModel.WriteOffsetForUI = 0;/*Default*/
            }

            return newChannelModel;
        }

        #region MoveUpButtonClickCommand
        public RelayCommand<IList> MoveUpButtonClickCommand
        {
            get
            {
                // Builds a new command on every access, unlike the cached commands above.
                return new RelayCommand<IList>(OnMoveUpButtonClick);
            }
        }

        /// <summary>
        /// Moves each selected channel one row up by asking the service to move parameters, then
        /// reloads the list and reselects by parameter ID through the caller's list.
        /// </summary>
        private void OnMoveUpButtonClick(IList selectedItems)
        {
            List<uint> selectedItemsParamId = new List<uint>();
            var selectedModels = new List<ModbusChannelModel>();
            IParameterSet2 ps = this._connectorEditorFrame.GetConnector(ConnectorId, true).HostParameterSet as IParameterSet2;
            if (selectedItems != null)
            {
                foreach (object obj in selectedItems)
                {
                    if (obj is ModbusChannelModel)
                    {
                        selectedModels.Add(obj as ModbusChannelModel);
                    }
                }

                // The selection is sorted by LineId. The i-th item moves only if LineId > i,
                // meaning it is not part of a block already packed against the top. For selected
                // rows 0, 1 and 3, rows 0 and 1 stay and row 3 moves, because 3 > 2.
                var objs = selectedModels.OrderBy(item => item.LineId).ToList();
                for (var i = 0; i < objs.Count; i++)
                {
                    ModbusChannelModel objway = objs[i];
                    if (objway.LineId > i)
                    {
                        uint selectedItemParamId = objway.ParamID;
                        // Searches downward from the ID just below, skipping IDs that have no
                        // parameter in the connector's set, and stops at the first channel's ID.
                        // The ID found is the neighbour passed to MoveChannel, lower ID first.
                        uint currentAboveChannelParamId = objway.ParamID - 1;
                        for (; currentAboveChannelParamId >= 
                            ModbusChannelItems.FirstOrDefault().ParamID; 
                            currentAboveChannelParamId--)
                        {
                            if (ps.GetParameter(currentAboveChannelParamId) != null)
                            {
                                break;
                            }
                        }
                        // The neighbour's ID is recorded so that the channel at that ID after the
                        // reload is reselected.
                        selectedItemsParamId.Add(currentAboveChannelParamId);
                        _channelService.MoveChannel(this._connectorEditorFrame.GetConnector(ConnectorId, true), currentAboveChannelParamId, selectedItemParamId);

                    }
                    else //first one couldn't be moved
                    {
                        // A channel of the selected block at the top stays in place and selected.
                        selectedItemsParamId.Add(objway.ParamID);
                    }
                }
                // Reloads once after all moves, then adds each model whose ID was recorded to the
                // caller's selectedItems.
                ModbusChannelItems = new ObservableCollection<IModbusChannelModel>(LoadChannels());

                foreach (IModbusChannelModel item in ModbusChannelItems)
                {
                    if (selectedItemsParamId.Contains(item.ParamID))
                    {
                        selectedItems.Add(item);
                    }
                }
            }
        }
        #endregion

        #region MoveDownButtonClickCommand
        public RelayCommand<IList> MoveDownButtonClickCommand
        {
            get
            {
                // Like move up, a new command is built on each access.
                return new RelayCommand<IList>(OnMoveDownButtonClick);
            }
        }

        /// <summary>
        /// Mirrors move up for the opposite direction and reselects the moved channels by parameter
        /// ID after a single reload.
        /// </summary>
        private void OnMoveDownButtonClick(IList selectedItems)
        {
            List<uint> selectedItemsParamId = new List<uint>();
            var selectedModels = new List<ModbusChannelModel>();
            IParameterSet2 ps = this._connectorEditorFrame.GetConnector(ConnectorId, true).HostParameterSet as IParameterSet2;
            if (selectedItems != null)
            {
                foreach (object obj in selectedItems)
                {
                    if (obj is ModbusChannelModel)
                    {
                        selectedModels.Add(obj as ModbusChannelModel);
                    }
                }

                // Sorted by LineId from the bottom. The i-th item moves only if LineId < Count - 1
                // - i. With five rows and rows 4 and 2 selected, row 4 stays (4 < 4 is false) and
                // row 2 moves (2 < 3).
                var objs = selectedModels.OrderByDescending(item => item.LineId).ToList();
                for (var i = 0; i < objs.Count; i++)
                {
                    ModbusChannelModel objway = objs[i];
                    if (objway.LineId < ModbusChannelItems.Count - 1 - i)
                    {
                        uint selectedItemParamId = objway.ParamID;
                        // Searches upward from the next ID, skipping IDs with no parameter, up to
                        // the last channel's ID. MoveChannel receives the selected ID first here,
                        // so in both directions the service gets the lower ID first.
                        uint currentBelowChannelParamId = objway.ParamID + 1;

                        for (;
                            currentBelowChannelParamId <=
                            ModbusChannelItems.LastOrDefault().ParamID;
                            currentBelowChannelParamId++)
                        {
                            if (ps.GetParameter(currentBelowChannelParamId) != null)
                            {
                                break;
                            }
                        }
                        selectedItemsParamId.Add(currentBelowChannelParamId);
                        _channelService.MoveChannel(this._connectorEditorFrame.GetConnector(ConnectorId, true), selectedItemParamId, currentBelowChannelParamId);
                    }
                    else //last one couldn't be moved
                    {
                        // A channel of the selected block at the bottom stays in place and selected.
                        selectedItemsParamId.Add(objway.ParamID);
                    }
                }
                ModbusChannelItems = new ObservableCollection<IModbusChannelModel>(LoadChannels());

                foreach (IModbusChannelModel item in ModbusChannelItems)
                {
                    if (selectedItemsParamId.Contains(item.ParamID))
                    {
                        selectedItems.Add(item);
                    }
                }
            }
        }
        #endregion

        #region IsButtonEnabled
        public bool IsButtonAddEnabled
        {
            get
            {
                return _isButtonAddEnabled;
            }

            set
            {
                Set(ref _isButtonAddEnabled, value);
            }
        }

        public bool IsButtonDeleteEnabled
        {
            get
            {
                return _isButtonDeleteEnabled;
            }

            set
            {
                Set(ref _isButtonDeleteEnabled, value);
            }
        }

        public bool IsButtonEditEnabled
        {
            get
            {
                return _isButtonEditEnabled;
            }

            set
            {
                Set(ref _isButtonEditEnabled, value);
            }
        }

        public bool IsButtonMoveUpEnabled
        {
            get
            {
                return _isButtonMoveUpEnabled;
            }

            set
            {
                Set(ref _isButtonMoveUpEnabled, value);
            }
        }

        public bool IsButtonMoveDownEnabled
        {
            get
            {
                return _isButtonMoveDownEnabled;
            }

            set
            {
                Set(ref _isButtonMoveDownEnabled, value);
            }
        }

        public bool IsChannelEnabled
        {
            get
            {
                return _isChannelEnabled;
            }

            set
            {
                Set(ref _isChannelEnabled, value);
            }
        }

        /// <summary>
        /// All flags are cleared first, so while online every button, including Add and the channel
        /// toggle, stays disabled. Offline, Add depends on the channel limit, and edit, delete and
        /// move need a non-empty selection. The move flags ignore row position, because the move
        /// handlers skip items that are already at the edge.
        /// </summary>
        public void SetButtonStatus(bool isOnline, IList SelectedItems)
        {
            this.IsChannelEnabled = false;
            this.IsButtonEditEnabled = false;
            this.IsButtonDeleteEnabled = false;
            this.IsButtonMoveUpEnabled = false;
            this.IsButtonMoveDownEnabled = false;
            this.IsButtonAddEnabled = false;

            if (!isOnline)
            {
                this.IsChannelEnabled = true;
                this.IsButtonAddEnabled = (this.ModbusChannelItems.Count < this.ChannelService.MaxChannelNumber);

                if (SelectedItems != null && SelectedItems.Count > 0)
                {
                    this.IsButtonEditEnabled = true;
                    this.IsButtonDeleteEnabled = true;
                    this.IsButtonMoveUpEnabled = true;
                    this.IsButtonMoveDownEnabled = true;
                }
            }
        }
        #endregion

        #region IsPasteEnabled
        public bool IsPasteEnabled
        {
            get
            {
                return _isPasteEnabled;
            }

            set
            {
                Set(ref _isPasteEnabled, value);
            }
        }
        #endregion

        public RelayCommand<ModbusChannelModel> ItemRightClickCommand
        {
            get
            {
                return _itemRightClickCommand
                       ?? (_itemRightClickCommand = new RelayCommand<ModbusChannelModel>(OnItemRightClick));
            }
        }

        /// <summary>
        /// Runs before the context menu opens. Paste is enabled only if the clipboard holds data in
        /// this device type's format and the list is below the limit. How many items the clipboard
        /// holds is checked later in OnPasteClick.
        /// </summary>
        private void OnItemRightClick(ModbusChannelModel selectedItem)
        {
            this.IsPasteEnabled = false;
            IDataObject originalClipboardData = Clipboard.GetDataObject();
            if (null != originalClipboardData)
            {
                string entryCopyFormatInfo = string.Format("{0}_{1}", CONFIG_COPY_FORMAT_CHANNEL_ITEM, this.DeviceType.DevType);
                if (originalClipboardData.GetDataPresent(entryCopyFormatInfo)
                    && this.ModbusChannelItems.Count < this.ChannelService.MaxChannelNumber)
                {
                    this.IsPasteEnabled = true;
                }
            }
        }

        #region MenuItemClickCommand
        public RelayCommand<IList> ItemCopyCommand
        {
            get
            {
                return _itemCopyCommand ??
                       (_itemCopyCommand = new RelayCommand<IList>(OnCopyClick));
            }
        }

        private void OnCopyClick(IList selectedItems)
        {
            // An empty selection copies nothing.
            if (selectedItems.Count == 0)
            {
                return;
            }

            MemoryStream ms = null;
            List<IModbusChannelItem> originalListItems = new List<IModbusChannelItem>();
            // Each selected model is copied into a new ModbusChannelItem, so the archive is built
            // from those copies.
            foreach (object o in selectedItems)
            {
                if (o is ModbusChannelModel)
                {
                    ModbusChannelItem newChannel = new ModbusChannelItem(o as IModbusChannelItem);
                    originalListItems.Add(newChannel);
                }
            }

            // If the service rejects the copied list for this device type, an error is shown and
            // the clipboard is left untouched.
            if (!_channelService.IsLegalChannel(originalListItems, this.DeviceType))
            {
                APEnvironment.Engine.MessageService.Error(Resources.ERROR_MSG_CONTAIN_INVALID_CHANNEL);
                return;
            }

            try
            {
                // The archive writer is created through the component manager from a fixed GUID
                // and serializes the list into the memory stream as Unicode.
                IArchiveWriter archiveWriter = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(new Guid("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}"));
                ConfigChannelArchive config = new ConfigChannelArchive();
                config.ChannelItems = originalListItems;
                ms = new MemoryStream();
                archiveWriter.Initialize(ms, System.Text.Encoding.Unicode);
                archiveWriter.Save(config);

                Clipboard.Clear();

                DataObject copyData = new DataObject();
                string entryCopyFormatInfo = string.Format("{0}_{1}", CONFIG_COPY_FORMAT_CHANNEL_ITEM, this.DeviceType.DevType);
                // The bytes are stored only under the device-specific format name, with
                // autoConvert false. Passing true to SetDataObject keeps the data on the clipboard
                // after the application exits.
                copyData.SetData(entryCopyFormatInfo, false, ms.ToArray());
                Clipboard.SetDataObject(copyData, true);
            }
            catch (Exception ex)
            {
                // Any failure during serializing or clipboard access shows its message. The
                // finally block closes the stream, and ToArray has already been read by then.
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                }
            }
        }
        #endregion

        public RelayCommand<IList> ItemPasteCommand
        {
            get
            {
                return _itemPasteCommand ??
                       (_itemPasteCommand = new RelayCommand<IList>(OnPasteClick));
            }
        }

        /// <summary>
        /// Reads channels from the clipboard, checks them against the channel limit and hands them
        /// to DoPaste along with the caller's selection list.
        /// </summary>
        private void OnPasteClick(IList selectedItems)
        {
            List<IModbusChannelItem> originalPasteItems = new List<IModbusChannelItem>();
            MemoryStream ms = null;
            IDataObject clipboardData = Clipboard.GetDataObject();

            try
            {
                // An empty clipboard or a missing device format returns early, and the finally
                // block still runs with no stream to close.
                if (null == clipboardData)
                {
                    return;
                }

                string entryCopyFormatInfo = string.Format("{0}_{1}", CONFIG_COPY_FORMAT_CHANNEL_ITEM, this.DeviceType.DevType);
                if (!clipboardData.GetDataPresent(entryCopyFormatInfo))
                {
                    return;
                }

                byte[] rB = clipboardData.GetData(entryCopyFormatInfo) as byte[];
                // The reader is created from a fixed GUID and restores the archive written by
                // OnCopyClick. A missing byte array or an unexpected archive throws, which is
                // caught below.
                IArchiveReader reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}"));
                ms = new MemoryStream(rB, false);
                reader.Initialize(ms);
                originalPasteItems = (reader.Load() as ConfigChannelArchive).ChannelItems;

            }
            catch (Exception ex)
            {
                // After a read failure the error is shown and execution continues with the empty
                // list, so DoPaste creates nothing and only refreshes the button state.
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                if (null != ms)
                {
                    ms.Close();
                }
            }

            // Rejects the whole paste if the total would exceed the limit. With a limit of 10 and
            // 8 channels, pasting 3 is refused (11 > 10) and pasting 2 is allowed.
            if ( ( originalPasteItems.Count + this.ModbusChannelItems.Count) > this.ChannelService.MaxChannelNumber)
            {
                APEnvironment.Engine.MessageService.Information(string.Format(Resources.CHANNEL_INFO_EXCEED_MAXIMUM_QUANTITY, this.ChannelService.MaxChannelNumber));
                return;
            }

            this.DoPaste(originalPasteItems, selectedItems);
        }

        /// <summary>
        /// Creates the pasted channels in their copied LineId order and appends each one at the end
        /// of the list. The new channels are then selected through the caller's list and the
        /// buttons refreshed.
        /// </summary>
        private void DoPaste(List<IModbusChannelItem> originalPasteItems, IList selectedItems)
        {
            List<uint> pastedChannelParamIDList = new List<uint>();
            List<IModbusChannelModel> newPastedChannels = new List<IModbusChannelModel>();
            originalPasteItems = originalPasteItems.OrderBy(item => item.LineId).ToList();
            foreach (IModbusChannelItem item in originalPasteItems)
            {
                if (item != null)
                {
                    // Null entries are skipped, and each item gets UI register data through
                    // CreateNewChannelModel.
                    newPastedChannels.Add(CreateNewChannelModel(item));
                }
            }

            try
            {
                foreach (IModbusChannelModel item in newPastedChannels)
                {
                    // The list is reloaded after each creation, so the next GetAvailableParamID
                    // call and the next Count see the channel just added. Without this, every
                    // pasted channel would receive the same ID and LineId.
                    item.ParamID = GetAvailableParamID(ModbusChannelItems);
                    item.LineId = ModbusChannelItems.Count;
                    this.ChannelService.CreateSlaveChannel(this._connectorEditorFrame.GetConnector(this._connectorId, true), item, this.DeviceType);
                    pastedChannelParamIDList.Add(item.ParamID);
                    ModbusChannelItems = new ObservableCollection<IModbusChannelModel>(LoadChannels());
                }
            }
            catch (ArgumentException)
            {
                // An ArgumentException stops the loop. Channels created before it remain and are
                // still selected below.
                APEnvironment.Engine.MessageService.Information(Resources.ERROR_INVALID_PARAMETER);
            }

            foreach (IModbusChannelModel item in ModbusChannelItems)
            {
                if (pastedChannelParamIDList.Contains(item.ParamID))
                {
                    selectedItems.Add(item);
                }
            }

            // Passing the new selection enables edit, delete and move when offline and something
            // was pasted.
            SetButtonStatus(Utilities.Instance.IsOnline(_connectorEditorFrame), selectedItems);
        }

        /// <summary>
        /// Disposing a second time does nothing. Disposing sets RemoteDevRepository to null on the
        /// service object itself, not only on this instance's reference, and then drops the service
        /// and clears the list.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _modbusChannelItems.Clear();
                _channelService.RemoteDevRepository = null;
                _channelService = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            // Calls Dispose(true) and then GC.SuppressFinalize, so the GC skips finalization for
            // this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
