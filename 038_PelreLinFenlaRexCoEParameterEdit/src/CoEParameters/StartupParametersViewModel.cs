/*
 * Keeps the startup SDO list of one connector as an editable grid. StartupParametersModel owns the
 * ordered list of SDOItem entries, and UpdateSDOGridItemList rebuilds StartupParameters from it,
 * wrapping each entry that the object dictionary and model filter show, or that the device
 * description lists as a default. Edits, deletes, moves and imports change the model list first,
 * then mark the project dirty through ItemChangedHandler and rebuild the grid; Save writes the
 * model only while that flag is set. RegisterMessage subscribes to added-parameter and sync
 * messages keyed by the device object's GUID, and selection changes go back out under a matching
 * key. Export writes the shown rows as InitCmd XML, and import reads them back, remapping indexes
 * and replacing the model list.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CoEParameterEditor.CoEParameters;
using PelreLin.FenlaRex.CoEParameterEditor.ESIParser;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.Core.Interface;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    /// <summary>
    /// View model of the startup parameters (SDO list) of a connector.
    /// Supports editing, deleting and reordering the entries, syncing them with the parameter grid
    /// and importing or exporting them as XML.
    /// </summary>
    internal partial class StartupParametersViewModel : ValidatableObservableObject, IDisposable
    {
        #region Constant

        private const uint ONE_BYTE_BIT_LEN = 8;
        private const uint FOUR_BYTE_BIT_LEN = 32;
        /// <summary>
        /// Id of the host parameter that holds how many default startup entries the connector
        /// defines.
        /// </summary>
        private const long STARTUP_PARAMETERS_COUNT_GUID = 0x61000000L;
        /// <summary>
        /// Base id of the default startup entries; entry i is stored at this value plus i, so entry
        /// 2 is read from 0x61001002.
        /// </summary>
        private const long STARTUP_PARAMETERS_GUID = 0x61001000L;

        #endregion Constant

        #region Field

        private readonly IConnectorEditorFrame _connectorEditorFrame;
        /// <summary>
        /// Key passed to the message service with the import confirmation prompt.
        /// </summary>
        private readonly string MSG_KEY = "QueryImportXml";
        /// <summary>
        /// Value given to an entry that is added to the list with an empty value.
        /// </summary>
        private readonly string SDO_ITEM_DEFAULT_VALUE = "0";
        /// <summary>
        /// Together with EX_SDO_INDEX_END this bounds the range 0x1400 up to but not including
        /// 0x2000 that ImportSdoItem checks each imported index against.
        /// </summary>
        private readonly uint EX_SDO_INDEX_START = 0x1400;
        private readonly uint EX_SDO_INDEX_END = 0x2000;
        /// <summary>
        /// Start folder of the import and export dialogs; it begins as the user's personal folder
        /// and is replaced by the folder of each confirmed file.
        /// </summary>
        private string BrowserFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private readonly StartupParametersModel _startupParametersConfig;
        private readonly IODManager _odManager;
        /// <summary>
        /// Grid positions filled during a move, so the moved rows can be selected again once the
        /// grid has been rebuilt.
        /// </summary>
        private readonly List<int> _startupNodeIndexList = new List<int>();
        /// <summary>
        /// Indexes of the device description's default startup entries; an entry with no object
        /// dictionary item is kept or imported only if its default index is listed here.
        /// </summary>
        private readonly List<uint> _defaultSDOIndexList = new List<uint>();
        private ObservableCollection<SDOConfigGridItem> _selectedNodes = new ObservableCollection<SDOConfigGridItem>();

        /// <summary>
        /// Scratch store that the SelectedNodesDic getter clears and refills on every read.
        /// </summary>
        private readonly Dictionary<int, SDOConfigGridItem> _selectedNodesDic = new Dictionary<int, SDOConfigGridItem>();

        private bool _isOnline = false;

        /// <summary>
        /// Indicates whether the device is online; online all startup parameters are read-only.
        /// </summary>
        public bool IsOnline
        {
            get { return _isOnline; }
            set 
            {
                _isOnline = value;
                if (value)
                {
                    // ToList takes a snapshot, so every row present now is set read-only; rows
                    // added by a later rebuild are not touched by this setter.
                    this.StartupParameters.ToList().ForEach(p => p.IsReadonly = true);
                }
                else
                {
                    // Going offline clears the read-only flag on every current row, including any
                    // that were read-only before.
                    this.StartupParameters.ToList().ForEach(p => p.IsReadonly = false);
                }
            }
        }

        #endregion Field

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="StartupParametersViewModel"/> class.
        /// </summary>
        /// <param name="odManager">The data manager.</param>
        /// <param name="connectorEditor">The connector editor.</param>
        /// <param name="connectorId">The connector id.</param>
        public StartupParametersViewModel(IODManager odManager, IConnectorEditorFrame connectorEditor, int connectorId)
        {
            _odManager = odManager;
            _connectorEditorFrame = connectorEditor;
            // The model must exist before the two calls below, since both read or fill its entry
            // list.
            _startupParametersConfig = new StartupParametersModel(_odManager, _connectorEditorFrame, connectorId);
            StartupParameters = new ObservableCollection<SDOConfigGridItem>();
            // Each change to the selection is forwarded to other views through the messenger.
            SelectedNodes.CollectionChanged += SelectedNodesCollectionChanged;
            // Defaults are read before the first rebuild; otherwise UpdateSDOGridItemList would
            // find the default list empty and drop entries that have no object dictionary item.
            ReadDefaultStartupParameters(_connectorEditorFrame, connectorId);
            UpdateSDOGridItemList();
        }

        #endregion Ctor

        #region Method

        /// <summary>
        /// Not called by the constructor; the three subscriptions made here are removed again in
        /// Dispose.
        /// </summary>
        public void RegisterMessage()
        {
            // Each token ends with the device object's GUID, so this instance only receives
            // messages meant for its own device.
            Messenger.Default.Register<ObservableCollection<ConfigGridItem>>(this,
                                                                            Constants.ADDED_PARAMS + _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid.ToString(),
                                                                            SaveAddedParameters);

            Messenger.Default.Register<ObservableCollection<ConfigGridItem>>(this,
                                                                            Constants.SYNC_SELECTED_PARAMS + _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid.ToString(),
                                                                            SyncSelectedParameters);

            Messenger.Default.Register<ObservableCollection<ConfigGridItem>>(this,
                                                                            Constants.SYNC_ALL_PARAMS + _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid.ToString(),
                                                                            SyncAllParameters);
        }

        #region StartupParameters

        /// <summary>
        /// Read default sdo configurations from the device description
        /// </summary>
        /// <param name="connectorEditorFrame"></param>
        /// <param name="connectorId"></param>
        private void ReadDefaultStartupParameters(IConnectorEditorFrame connectorEditorFrame, int connectorId)
        {
            IDeviceObject devObj = connectorEditorFrame.GetAssociatedDeviceObject(false);
            // When the repository knows the device, its description's connectors are used;
            // otherwise the device object's own connectors are searched.
            IDeviceDescription devDesc = APEnvironment.ElreViaDevRepo.GetDevice(devObj.DeviceIdentification);
            IConnectorCollection connectors = devObj.Connectors;
            if (devDesc != null)
            {
                connectors = devDesc.Connectors;
            }

            // Cleared first so that calling this again does not add the same indexes twice.
            _defaultSDOIndexList.Clear();
            foreach (IConnector connector in connectors)
            {
                if (connector.ConnectorId.Equals(connectorId))
                {
                    // The return leaves the whole method, so no further connector is checked once
                    // the matching one has been found.
                    if (!connector.HostParameterSet.Contains(STARTUP_PARAMETERS_GUID)) // no default sdo config
                        return; 

                    IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    int parametersCount = 0;
                    // With no count parameter, an empty one or text that does not parse as an int,
                    // the count stays 0 and no default entry is read.
                    if (connector.HostParameterSet.Contains(STARTUP_PARAMETERS_COUNT_GUID))
                    {
                        string countStr = connector.HostParameterSet.GetParameter(STARTUP_PARAMETERS_COUNT_GUID).Value;
                        if (!string.IsNullOrEmpty(countStr))
                            int.TryParse(countStr, out parametersCount);
                    }

                    for (int i = 0; i < parametersCount; ++i)
                    {
                        ReadDefaultStartupParameter(connector, i, converterFromIEC);
                    }
                }
            }
        }

        private void ReadDefaultStartupParameter(IConnector con, int sdoIndex, IConverterFromIEC converterFromIEC)
        {
            // Entry ids follow the base id one by one, as described at STARTUP_PARAMETERS_GUID.
            long guid = STARTUP_PARAMETERS_GUID + sdoIndex;
            IParameter parameter = con.HostParameterSet.GetParameter(guid);
            try
            {
                // Only entries whose access right shares a bit with ReadWrite are taken; a missing
                // entry is skipped.
                if ((parameter != null) && ((parameter.GetAccessRight(false) & AccessRight.ReadWrite) > 0))
                {
                    string indexString = parameter.SubElements["Index"].Value;
                    if (!string.IsNullOrEmpty(indexString))
                    {
                        uint sdoIndexValue;
                        // The index text is converted with the IEC converter, and the resulting
                        // value is added to the default list.
                        ConvertHelper.TryConvertToUInt32(converterFromIEC, indexString, out sdoIndexValue);
                        _defaultSDOIndexList.Add(sdoIndexValue);
                    }
                }
            }
            catch (Exception ex) when (ex != null)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);            
            }
        }

        private void SelectedNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Sends the whole current selection, not just the change, under a token ending with
            // the device object's GUID.
            Messenger.Default.Send<List<BaseConfigGridItem>>(SelectedNodes.Cast<BaseConfigGridItem>().ToList(), Constants.SELECTED_PARAMS_CHANGED + _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid.ToString());
        }

        public void Save(IDeviceObject devObj)
        {
            // Nothing is written unless an edit has marked the project dirty since the last save;
            // the flag is cleared after a write.
            if (_startupParametersConfig == null || !IsProjectDirty) return;
            
            _startupParametersConfig.Save(devObj);
            IsProjectDirty = false;
        }

        public void Reload()
        {
            IDeviceObject devObj = _connectorEditorFrame.GetAssociatedDeviceObject(false);
            // Reloads the model from the device's configuration but does not rebuild the grid;
            // Refresh does that.
            _startupParametersConfig.LoadSDOFromConfig(devObj, true);
        }

        public void Refresh()
        {
            UpdateSDOGridItemList();
        }

        public void UpdateSDOGridItemList()
        {
            List<SDOItem> removedItemList = new List<SDOItem>();
            // The same collection instance is emptied and refilled rather than replaced, so
            // anything bound to it keeps working.
            StartupParameters.Clear();
            IDeviceObject devObj = _connectorEditorFrame.GetAssociatedDeviceObject(false);
            ICoEParametersModelFilter filter = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(devObj);
            uint index = 1;
            foreach (SDOItem sdoItem in _startupParametersConfig._sdoItemList)
            {
                IODTreeItemObject item = _odManager.FindItemObject(sdoItem.Index, sdoItem.SubIndex);
                if (item != null)
                {
                    if (filter.ParameterIsShown(devObj, item.Item))
                    {
                        sdoItem.Line = index++;
                        sdoItem.MinValue = item.Item.MinValue;
                        sdoItem.MaxValue = (_odManager.FindItemObject(sdoItem.Index, sdoItem.SubIndex)).Item.MaxValue;

                        // Each row reports edits through ItemChangedHandler, which marks the
                        // project dirty.
                        SDOConfigGridItem gridItem = new SDOConfigGridItem(sdoItem, item.Item) { OnItemChanged = ItemChangedHandler };
                        StartupParameters.Add(gridItem);
                    }
                }
                else if (_defaultSDOIndexList.Exists(defaultIndex => defaultIndex == sdoItem.DefaultIndex))
                {
                    sdoItem.Line = index++;
                    SDOConfigGridItem gridItem = new SDOConfigGridItem(sdoItem, null) { OnItemChanged = ItemChangedHandler };
                    StartupParameters.Add(gridItem);
                }
                else
                {
                    removedItemList.Add(sdoItem);
                }
            }
            // Removal happens after the loop, because removing from a List while enumerating it
            // with foreach throws.
            removedItemList.ForEach(s => _startupParametersConfig._sdoItemList.Remove(s));
        }

        public void DeleteSelectedNode()
        {
            // Nothing is deleted unless the user answers Yes.
            if (SystemInstances.MessageService.Prompt(Resource.DELETE_STARTUP_PARAMETER, PromptChoice.YesNo, PromptResult.Yes, Resource.BRIBELOR_AX) != PromptResult.Yes)
            {
                return;
            }

            foreach (var item in this.SelectedNodes)
            {
                foreach (var child in StartupParameters)
                {
                    // Matches by reference; read-only rows are skipped, so they survive a delete
                    // even when selected.
                    if (item != child)
                        continue;
                    else if (item.IsReadonly)
                        continue;

                    // Only the model entry is removed here; the grid is rebuilt after the loop, so
                    // the collection being enumerated is not changed inside it.
                    _startupParametersConfig._sdoItemList.Remove(child.SDOItem);
                }
            }

            ItemChangedHandler(null);
            UpdateSDOGridItemList();
        }

        public void MoveUpSelectedNode()
        {
            if (this.SelectedNodes == null || !this.SelectedNodes.Any())
                return;

            // Cleared so that only rows moved by this call are selected again afterwards.
            _startupNodeIndexList.Clear();

            #region multi-selection
            int index = 0;
            // StartupParameters is rebuilt only after this loop, so every position read here is
            // the position before any move. Each item is moved past its shown neighbour in the
            // model list, so entries hidden by the filter keep the moves in line. For example,
            // selected rows 1 and 2 move to 0 and 1.
            while (index < SelectedNodesDic.Count)
            {
                // SelectedNodesDic is rebuilt on each read and ordered by grid position, so index
                // walks the selection from the top row down.
                var gridItem = SelectedNodesDic.ToList()[index].Value;
                int gridIndexInCollection = this.StartupParameters.IndexOf(gridItem);
                //0
                if (gridIndexInCollection == 0)
                {
                    //Continuous selection of the top multiple items
                    int topSelectedCount = IsContinuousTopSelectedNodesCount();
                    // A block of selected rows starting at row 0 cannot move up. Rows 0 up to the
                    // block's last row are recorded for reselection, and index jumps past the
                    // block so its other rows are not handled again.
                    if (topSelectedCount > 1)
                    {
                        _startupParametersConfig._sdoItemList.Remove(gridItem.SDOItem);
                        _startupParametersConfig._sdoItemList.Insert(_startupParametersConfig._sdoItemList.IndexOf(this.StartupParameters[topSelectedCount - 1].SDOItem) + 1, gridItem.SDOItem);

                        for (int i = 0; i < topSelectedCount; i++)
                        {
                            _startupNodeIndexList.Add(i);
                        }
                        //jump out of selected multiple top items
                        index = topSelectedCount;
                    }
                    else
                    {
                        // A single selected top row stays where it is and is only recorded for
                        // reselection.
                        index++;
                        _startupNodeIndexList.Add(gridIndexInCollection);
                    }
                }
                else
                {
                    // The item is put just before the nearest shown entry above it in the model
                    // list, and its new grid position is one less.
                    SDOItem aboveItem = FindShownNeighbour(gridItem.SDOItem, -1);
                    _startupParametersConfig._sdoItemList.Remove(gridItem.SDOItem);
                    _startupParametersConfig._sdoItemList.Insert(_startupParametersConfig._sdoItemList.IndexOf(aboveItem), gridItem.SDOItem);
                    _startupNodeIndexList.Add(gridIndexInCollection - 1);
                    index++;
                }
            }
            #endregion
            // Marks the project dirty, rebuilds the rows, then selects them again at the recorded
            // positions.
            this.ItemChangedHandler(null);
            this.UpdateSDOGridItemList();
            UpdateSelectedNodeStatus();
        }

        public void MoveDownSelectedNode()
        {
            if (this.SelectedNodes == null || !this.SelectedNodes.Any())
                return;
            
            _startupNodeIndexList.Clear();

            #region multi-selection
            // Walks the selection from the bottom row up, so each move goes past a row that has
            // not yet been handled; selected rows 3 and 4 of 6 end up at 4 and 5.
            int index = SelectedNodesDic.Count - 1;
            while (index >= 0)
            {
                var gridItem = SelectedNodesDic.ToList()[index].Value;
                int gridIndexInCollection = this.StartupParameters.IndexOf(gridItem);
                //finally one
                if (gridIndexInCollection == this.StartupParameters.Count - 1) 
                {
                    //Continuous selection of the many last items
                    int bottomSelectedCount = IsContinuousDownSelectedNodesCount();
                    // A block of selected rows ending at the last row cannot move down. Its
                    // positions are recorded for reselection, and index jumps to the selection
                    // entry just above the block.
                    if (bottomSelectedCount > 1)
                    {
                        _startupParametersConfig._sdoItemList.Remove(gridItem.SDOItem);
                        _startupParametersConfig._sdoItemList.Insert(_startupParametersConfig._sdoItemList.IndexOf(StartupParameters[StartupParameters.Count - bottomSelectedCount].SDOItem), gridItem.SDOItem);
                        for (int i = StartupParameters.Count - bottomSelectedCount; i < StartupParameters.Count; i++)
                        {
                            _startupNodeIndexList.Add(i);
                        }
                        //jump out of selected multiple buttom items
                        index = SelectedNodes.Count - bottomSelectedCount - 1;
                    }
                    else
                    {
                        // A single selected last row stays where it is and is only recorded.
                        index--;
                        _startupNodeIndexList.Add(gridIndexInCollection);
                    }
                }
                else
                {
                    // The item is put just after the nearest shown entry below it in the model
                    // list, and its new grid position is one more.
                    SDOItem belowItem = FindShownNeighbour(gridItem.SDOItem, 1);
                    _startupParametersConfig._sdoItemList.Remove(gridItem.SDOItem);
                    _startupParametersConfig._sdoItemList.Insert(_startupParametersConfig._sdoItemList.IndexOf(belowItem) + 1, gridItem.SDOItem);
                    _startupNodeIndexList.Add(gridIndexInCollection + 1);
                    index--;
                }
            }
            #endregion
            // Same closing steps as MoveUpSelectedNode: mark dirty, rebuild, reselect.
            this.ItemChangedHandler(null);
            this.UpdateSDOGridItemList();
            UpdateSelectedNodeStatus();
        }

        /// <summary>
        /// Counts how many selected grid positions run without a gap from 0, relying on
        /// SelectedNodesDic being ordered by key; selection {0, 1, 3} gives 2, and a selection
        /// without row 0 gives 0.
        /// </summary>
        private int IsContinuousTopSelectedNodesCount()
        {
            int index = 0;

            foreach (var item in SelectedNodesDic)
            {
                if (item.Key != index)
                    break;

                index++;
            }
            return index;
        }

        /// <summary>
        /// Counts selected rows backwards from the last grid row until one is not selected; with 6
        /// rows and {3, 4, 5} selected the result is 3. When all rows are selected, i reaches -1,
        /// which is never a key, and the loop stops.
        /// </summary>
        private int IsContinuousDownSelectedNodesCount()
        {
            int index = 0;
            int i = this.StartupParameters.Count - 1;

            while (true)
            {
                if (!SelectedNodesDic.ContainsKey(i))
                    break;
                else
                    i--;

                index++;
            }
            return index;
        }

        /// <summary>
        /// Finds the nearest model entry in the given direction that is shown in the grid.
        /// </summary>
        private SDOItem FindShownNeighbour(SDOItem sdoItem, int step)
        {
            var list = _startupParametersConfig._sdoItemList;
            for (int i = list.IndexOf(sdoItem) + step; i >= 0 && i < list.Count; i += step)
            {
                // Checks against the grid as it stood before the move, since it is only rebuilt
                // once all selected rows are moved.
                if (this.StartupParameters.Any(p => p.SDOItem == list[i]))
                    return list[i];
            }
            return null;
        }

        /// <summary>
        /// Gets the selected nodes dictionary.
        /// </summary>
        public Dictionary<int, SDOConfigGridItem> SelectedNodesDic
        {
            // Keys are the rows' positions in StartupParameters, and the result is a new
            // dictionary built in key order.
            get
            {
                _selectedNodesDic.Clear();

                foreach (var node in this.SelectedNodes)
                {
                    _selectedNodesDic.Add(this.StartupParameters.IndexOf(node), node);
                }
                //sort
                return _selectedNodesDic.OrderBy(o => o.Key).ToDictionary(p => p.Key, p => p.Value);
            }
        }

        private void UpdateSelectedNodeStatus()
        {
            // Uses the positions recorded during the move on the rebuilt grid, so it expects the
            // rebuild to produce the same number of rows.
            this._startupNodeIndexList.ForEach(index => this.StartupParameters[index].IsSelected = true);
        }

        /// <summary>
        /// Adds a grid parameter to the startup list or updates it. If an entry with the same index
        /// and subindex exists, only the last such entry gets the new value; otherwise a new entry
        /// is built from the object dictionary data and appended.
        /// </summary>
        private void SetSDOItemValue(ConfigGridItem item)
        {
            SDOItem sdo;
            if (_startupParametersConfig._sdoItemList.Exists(s => s.Index == item.ODItem.Index && s.SubIndex == item.ODItem.SubIndex))
            {
                sdo = _startupParametersConfig._sdoItemList.FindLast(s => s.Index == item.ODItem.Index && s.SubIndex == item.ODItem.SubIndex);
                sdo.Value = item.Value;
            }
            else
            {
                // Line is set to the next number here, but the grid rebuild renumbers all shown
                // entries anyway.
                sdo = new SDOItem
                {
                    Line = (uint)(_startupParametersConfig._sdoItemList.Count + 1),
                    Index = item.ODItem.Index,
                    DefaultIndex = item.ODItem.DefaultIndex,
                    SubIndex = item.ODItem.SubIndex,
                    Name = item.Name,
                    Value = item.Value,
                    MinValue = item.ODItem.MinValue,
                    MaxValue = item.ODItem.MaxValue,
                    DataType = item.DataType,
                    Size = item.ODItem.Size,
                    DependsOnSlot = item.ODItem.DependsOnSlot,
                    DependsOnSlotGroup = item.ODItem.DependsOnSlotGroup,
                    DeviceObjectGuid = item.ODItem.DeviceObjectGuid
                };
                //Only ODItem need enumTextList
                if (item.ODItem as ODItem is ODItem odItem)
                {
                    sdo.EnumTextList = odItem.EnumTextList;
                    sdo.EnumIndex = odItem.EnumIndex;
                }
                _startupParametersConfig._sdoItemList.Add(sdo);
            }
            // An empty value is replaced by the default value, for updated and new entries alike.
            if (string.IsNullOrEmpty(item.Value))
            {
                sdo.Value = SDO_ITEM_DEFAULT_VALUE;
            }
        }

        /// <summary>
        /// Starts to saving Added Parameter
        /// </summary>
        private void SaveAddedParameters(ObservableCollection<ConfigGridItem> addedParameter)
        {
            foreach (ConfigGridItem item in addedParameter)
            {
                // Parameters that Utility rejects are not added; an information message is logged
                // instead.
                if (Utility.IsCanAddedToStartupParameter(item))
                {
                    SetSDOItemValue(item);
                }
                else
                {                    
                    // Read-only parameters get one message text and the others get the PDO text;
                    // both carry the parameter's name and index and subindex.
                    string message = item.IsReadonly ? string.Format(CultureInfo.InvariantCulture, Resource.INFORMATION_NOT_ADD_PARA_TO_STARTUP, item.Name, item.IndexAndSubIndex) : string.Format(CultureInfo.InvariantCulture, Resource.INFORMATION_PDO_NOT_ADD_PARA_TO_STARTUP, item.Name, item.IndexAndSubIndex);
                    var msg = APEnvironment.MessageFactory.Create(Severity.Information, message, _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid);
                    APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory, msg);
                }
            }           
            // The grid is rebuilt once after the whole batch, then the project is marked dirty.
            UpdateSDOGridItemList();
            ItemChangedHandler(null);
        }

        private void SyncSelectedParameters(ObservableCollection<ConfigGridItem> selectedParameter)
        {
            SyncParameters(selectedParameter, Resource.SYNC_SELECTED_SUCCESSFULLY);
        }

        private void SyncAllParameters(ObservableCollection<ConfigGridItem> allParameters)
        {
            SyncParameters(allParameters, Resource.SYNC_ALL_SUCCESSFULLY);
        }

        /// <summary>
        /// Copies grid values onto startup entries that already exist; parameters with no entry are
        /// not added. An empty grid value never overwrites an entry. When the list holds several
        /// entries with the same index and subindex, only the last gets the value and an
        /// information message names the parameter.
        /// </summary>
        private void SyncParameters(ObservableCollection<ConfigGridItem> parameters, string information)
        {
            IMessage warningMsg = null;
            foreach (ConfigGridItem item in parameters)
            {
                if (_startupParametersConfig._sdoItemList.Exists(s => s.Index == item.ODItem.Index && s.SubIndex == item.ODItem.SubIndex))
                {
                    SDOItem sdo = _startupParametersConfig._sdoItemList.FindLast(s => s.Index == item.ODItem.Index && s.SubIndex == item.ODItem.SubIndex);
                    if (!string.IsNullOrEmpty(item.Value)) 
                    {
                        sdo.Value = item.Value;
                    }

                    if (_startupParametersConfig._sdoItemList.FindAll(s => s.Index == item.ODItem.Index && s.SubIndex == item.ODItem.SubIndex).Count > 1)
                    {
                        // The name is read from the object dictionary item of that index and
                        // subindex.
                        warningMsg = APEnvironment.MessageFactory.Create(Severity.Information, string.Format(CultureInfo.InvariantCulture, Resource.MULTIPLE_SDO_SYNC,
                                                                              _odManager.FindItemObject(sdo.Index, sdo.SubIndex).Item.Name, Utility.BuildIndexAndSubIndex(sdo.Index, sdo.SubIndex)),
                                                                              _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid);

                        APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory, warningMsg);
                    }
                }
            }

            // One closing message with the given text is logged for the whole batch, whether or
            // not any entry was updated.
            var info = APEnvironment.MessageFactory.Create(Severity.Information, information, _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid);
            APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory, info);
            // The project is marked dirty, but the grid is not rebuilt here.
            ItemChangedHandler(null);
        }

        public RelayCommand ExportSdoCommand
        {
            get
            {
                // A new command object is made on every read of the property.
                return new RelayCommand(ExportSdoClick);
            }
        }

        private void ExportSdoClick()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = BrowserFolder;
            // The suggested file name is the device object's name.
            saveFileDialog.FileName = _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.Name;
            saveFileDialog.Filter = Resource.XML_FILE_FILTER + "|*.xml";
            // Old messages are cleared before the dialog opens, even if the user then cancels.
            Utility.ClearMessages();
            ValidationResult result = new ValidationResult();
            bool? dialog = saveFileDialog.ShowDialog();
            if (dialog.HasValue && dialog.Value == true)
            {
                // The chosen folder is remembered as the start folder for both dialogs.
                BrowserFolder = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);
                // Messages are displayed only when the export fails.
                if (!Export(saveFileDialog.FileName, result))
                {
                    Utility.DisplayMessage(result);
                }
            }            
        }

        /// <summary>
        /// Returns true once the file is written; any exception is turned into a warning in result
        /// and false is returned.
        /// </summary>
        private bool Export(string filePath, IValidationResult result)
        {
            try
            {
                XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
                XElement root = new XElement("InitCmds");
                doc.Add(root);
                
                if (File.Exists(filePath))
                    File.Delete(filePath);

                // Only rows in the grid are written, in grid order; entries hidden by the filter
                // are left out of the file.
                foreach (SDOConfigGridItem item in StartupParameters)
                {
                    root.Add(ExportSdoItem(item));
                }                
                doc.Save(filePath);

                return true;
            }
            catch (Exception ex) when (ex != null)
            {
                Utility.AddWarningMessage(result, Resource.OD_EXPORT_FAILURE + Environment.NewLine + ex.Message);
            }
            return false;
        }
        
        /// <summary>
        /// Builds one InitCmd element. Timeout, opcode and CCS are written with the same fixed
        /// values for every entry.
        /// </summary>
        private XElement ExportSdoItem(SDOConfigGridItem sdo)
        {
            XElement xSdoNode = new XElement(Constants.XML_ELEMENT_INITCMD);

            xSdoNode.Add(new XElement(Constants.XML_ELEMENT_TRANSITION, sdo.SDOItem.Transition));
            xSdoNode.Add(new XElement(Constants.XML_ELEMENT_TIMEOUT, 0));
            xSdoNode.Add(new XElement(Constants.XML_ELEMENT_OPCODE, 3));
            xSdoNode.Add(new XElement(Constants.XML_ELEMENT_CCS, 1));

            // The default index is written, taken from the OD item when there is one and from the
            // SDO item otherwise; on import it is mapped to the device's current index again.
            xSdoNode.Add(new XElement(Constants.XML_ELEMENT_INDEX, sdo.ODItem == null ? sdo.SDOItem.DefaultIndex : sdo.ODItem.DefaultIndex));
            xSdoNode.Add(new XElement(Constants.XML_ELEMENT_SUBINDEX, sdo.ODItem == null ? sdo.SDOItem.SubIndex : sdo.ODItem.SubIndex));

            xSdoNode.Add(new XElement(Constants.XML_ELEMENT_RO, sdo.IsReadonly));
            xSdoNode.Add(new XElement(Constants.XML_ELEMENT_NAME, sdo.Name));

            // With no comment, the name is written in its place, so the element is never left out.
            if (!string.IsNullOrEmpty(sdo.Comment))
                xSdoNode.Add(new XElement(Constants.XML_ELEMENT_COMMENT, sdo.Comment));
            else
                xSdoNode.Add(new XElement(Constants.XML_ELEMENT_COMMENT, sdo.Name));

            // An empty value gives an empty Data element; otherwise the raw bytes of the value are
            // written as hex text.
            string dataElement = string.IsNullOrEmpty(sdo.Value) ? string.Empty : Utility.ConvertToHexString(Utility.GetRawData(sdo.SDOItem, sdo.Value, sdo.IsArray));
            XElement dataNode = new XElement(Constants.XML_ELEMENT_DATA, dataElement);
            // The IsList attribute is only written for arrays, and TryParseIsList reads it back.
            if (sdo.IsArray) dataNode.Add(new XAttribute(Constants.XML_ATTRIBUTE_IS_LIST, sdo.IsArray));
            xSdoNode.Add(dataNode); 

            return xSdoNode;
        }

        public RelayCommand ImportSdoCommand
        {
            get
            {
                return new RelayCommand(ImportSdoClick);
            }
        }

        private void ImportSdoClick()
        {
            // Confirmation is asked for only when rows exist, since the import replaces the whole
            // list.
            if (StartupParameters.Count > 0 && APEnvironment.MessageService.Prompt(Resource.IMPORT_SDO, PromptChoice.OKCancel, PromptResult.OK, MSG_KEY) != PromptResult.OK)
            {
                return;
            }

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.ShowReadOnly = true;
            openFileDialog.InitialDirectory = BrowserFolder;
            openFileDialog.Filter = Resource.XML_FILE_FILTER + "|*.xml";
            bool? dialog = openFileDialog.ShowDialog();
            if (dialog.HasValue && dialog.Value == true)
            {
                BrowserFolder = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
                Utility.ClearMessages();
                ValidationResult result = new ValidationResult();
                Import(_connectorEditorFrame.GetAssociatedDeviceObject(false), openFileDialog.FileName, result);
                // Messages are displayed after every import attempt, whether or not warnings were
                // added.
                Utility.DisplayMessage(result);
            }
            // The grid is rebuilt even when the dialog is cancelled.
            this.Refresh();
        }

        private void Import(IDeviceObject devObject, string filePath, IValidationResult result)
        {
            try
            {
                XDocument doc = XDocument.Load(filePath);
                // InitCmd elements are found at any depth of the document.
                IEnumerable<XElement> sdoElementList = doc.Descendants("InitCmd");
                if (!sdoElementList.Any())
                {
                    // A file with no InitCmd element leaves the current list untouched.
                    Utility.AddWarningMessage(result, Resource.INVALID_ARCHIVE_FILE_MSG);
                    return;
                }
                // The list is cleared only once entries are known to exist, so the import replaces
                // rather than merges; an exception later on leaves the entries read so far.
                _startupParametersConfig._sdoItemList.Clear();
                foreach (XElement elem in sdoElementList)
                {
                    ImportSdoItem(devObject, elem, result);
                }
                ItemChangedHandler(null);
            }
            catch (XmlException)
            {
                Utility.AddWarningMessage(result, Resource.INVALID_ARCHIVE_FILE_MSG);
            }
            catch (Exception ex)
            {
                Utility.AddWarningMessage(result, Resource.OD_IMPORT_FAILURE + Environment.NewLine + ex.Message);
            }
        }
        
        /// <summary>
        /// Turns one InitCmd element into an entry. The index and subindex are mapped to this
        /// device's layout, name, type and slot links come from the object dictionary, the size
        /// comes from the data length, and a later entry for the same index and subindex replaces
        /// an earlier one with a warning.
        /// </summary>
        private void ImportSdoItem(IDeviceObject devObject, XContainer sdoElement, IValidationResult result)
        {
            bool indexOutofSdoRange = false;
            bool isList = false;
            SDOItem sdoItem = new SDOItem();
            // The device's node in the project structure supplies the node index used to map
            // indexes and subindexes.
            IPSNode ipsNode = APEnvironment.PSHelper.FindNode(devObject.MetaObject.ObjectGuid);
            ICoEParametersModelFilter parameterModelFilter = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(devObject);
            byte[] data;
            LoadObjectFromXml(sdoElement, ref indexOutofSdoRange, ref isList, sdoItem, out data);
            // Entries are kept only when the Index element put the index outside 0x1400 to 0x1FFF
            // and the Data element produced bytes; an element without an Index element is skipped
            // as well.
            if (!indexOutofSdoRange || data.Length == 0) return;
            UpdateSdoIndex(devObject, sdoItem, ipsNode, parameterModelFilter);
            UpdateSdotSubIndex(devObject, sdoItem, ipsNode, parameterModelFilter);
            UpdateSdoDependOnSlot(sdoItem);
            // An entry with no object dictionary item is imported only if its default index
            // belongs to the device description's defaults; otherwise a warning names it by its
            // comment.
            if (!UpdateSdoNameType(sdoItem) && !_defaultSDOIndexList.Exists(index => index == sdoItem.DefaultIndex))
            {
                Utility.AddWarningMessage(result, string.Format(CultureInfo.InvariantCulture, Resource.DONT_IMPORT_UNKNOWN_PARAM, sdoItem.Comment, Utility.BuildIndexAndSubIndex(sdoItem.Index, sdoItem.SubIndex)));
                return;
            }
            // Size is the data length in bits; 4 bytes of data give 32.
            sdoItem.Size = (uint)(data.Length * ONE_BYTE_BIT_LEN);
            LoadSdoValue(isList, sdoItem, data);
            SDOItem existSDOItem = _startupParametersConfig._sdoItemList.Find(p => p.Index == sdoItem.Index && p.SubIndex == sdoItem.SubIndex);
            if (existSDOItem != null)
            {
                _startupParametersConfig._sdoItemList.Remove(existSDOItem);
                // The earlier entry is removed and reported, and the new one is appended at the
                // end of the list.
                Utility.AddWarningMessage(result, string.Format(CultureInfo.InvariantCulture, Resource.MULTIPLE_STARTUP_PARAMETER, existSDOItem.Name, Utility.BuildIndexAndSubIndex(existSDOItem.Index, existSDOItem.SubIndex)));
            }
            _startupParametersConfig._sdoItemList.Add(sdoItem);
        }

        private void UpdateSdoDependOnSlot(ODItem sdoItem)
        {
            // Slot links are copied only when the object dictionary has the item; otherwise the
            // values read from XML stay.
            var odItem = _odManager.FindItemObject(sdoItem.Index, sdoItem.SubIndex);
            if (odItem != null)
            {
                sdoItem.DependsOnSlot = odItem.Item.DependsOnSlot;
                sdoItem.DependsOnSlotGroup = odItem.Item.DependsOnSlotGroup;
            }
        }

        /// <summary>
        /// Returns false when the object dictionary has no item for the entry, leaving name and
        /// type unchanged.
        /// </summary>
        private bool UpdateSdoNameType(ODItem sdoItem)
        {            
            var odItem = _odManager.FindItemObject(sdoItem.Index, sdoItem.SubIndex);
            if (odItem == null) return false;
            // A name read from the XML wins; the object dictionary name is used only when it is
            // empty.
            sdoItem.Name = string.IsNullOrEmpty(sdoItem.Name) ? odItem.Item.Name : sdoItem.Name;
            // The data type always comes from the object dictionary, with USINT when that type is
            // empty.
            sdoItem.DataType = !string.IsNullOrEmpty(odItem.Item.DataType) ? odItem.Item.DataType : "USINT";
            SetEnumTextList(sdoItem, odItem);
            return true;
        }

        /// <summary>
        /// Returns true for SInt, Int, DInt and LInt, and false for every other type class.
        /// </summary>
        private static bool IsSignedType(TypeClass @class)
        {
            switch (@class)
            {
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                    return true;
            };

            switch (@class)
            {
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.ULInt:
                    return false;
            };

            return false;
        }

        /// <summary>
        /// Update sub-index for sdo items
        /// </summary>
        /// <param name="devObject">The device object.</param>
        /// <param name="sdoItem">The item.</param>
        /// <param name="ipsNode">The node.</param>
        /// <param name="parameterModelFilter">The model filter.</param>
        private static void UpdateSdotSubIndex(IDeviceObject devObject, ODItem sdoItem, IPSNode ipsNode, ICoEParametersModelFilter parameterModelFilter)
        {
            // The filter maps the subindex for the device's node index, and the entry takes the
            // mapped value.
            ushort subValue = parameterModelFilter.GetParameterSubIndex(devObject, (uint)ipsNode.Index, sdoItem.Index, sdoItem.SubIndex);
            if (subValue != sdoItem.SubIndex)
                sdoItem.SubIndex = subValue;
        }

        /// <summary>
        /// Update index for sdo items
        /// </summary>
        /// <param name="devObject">The device object.</param>
        /// <param name="sdoItem">The item.</param>
        /// <param name="ipsNode">The node.</param>
        /// <param name="parameterModelFilter">The model filter.</param>
        private void UpdateSdoIndex(IDeviceObject devObject, IODItem sdoItem, IPSNode ipsNode, ICoEParametersModelFilter parameterModelFilter)
        {
          // The index is mapped using the node index and the OD manager's slot index and PDO
          // increments; the entry's own index is the input.
          uint value = parameterModelFilter.GetParameterIndex(devObject, (uint)ipsNode.Index, _odManager.SlotIndexIncrement, _odManager.SlotPdoIncrement, sdoItem.Index);
            if (value != sdoItem.Index)
                sdoItem.Index = value;
        }

        private void LoadObjectFromXml(XContainer sdoElement, ref bool indexOutofSdoRange, ref bool isList, SDOItem sdoItem, out byte[] data)
        {
            // Starts empty so the caller can test Length even when the element has no Data child.
            data = new byte[0];
            // Child elements are read in document order, and unknown names are ignored.
            foreach (XElement property in sdoElement.Elements())
            {
                string elementLocalName = property.Name.LocalName;
                if (elementLocalName == Constants.XML_ELEMENT_COMMENT)
                {
                    sdoItem.Comment = property.Value;
                }
                else if (elementLocalName == Constants.XML_ELEMENT_DATA)
                {
                    if(TryParseIsList(property, out bool list))
                    {
                        isList = list;
                    }
                    // The Data text is converted to bytes by the Utility helper.
                    Utility.TryReversedHexStringToByteArray(property.Value, out data);
                }
                else if (elementLocalName == Constants.XML_ELEMENT_SUBINDEX)
                {
                    ushort subVale;
                    // Text that does not parse leaves the subindex 0.
                    ushort.TryParse(property.Value, out subVale);
                    sdoItem.SubIndex = subVale;
                }
                else if (elementLocalName == Constants.XML_ELEMENT_INDEX)
                {
                    uint indexValue;
                    // Text that does not parse gives 0, which lies below 0x1400 and so sets the
                    // out-of-range flag.
                    uint.TryParse(property.Value, out indexValue);
                    sdoItem.DefaultIndex = indexValue;
                    // The Index element sets both index and default index; a DefaultIndex element
                    // after it overrides only the default.
                    sdoItem.Index = indexValue;
                    if (sdoItem.Index < EX_SDO_INDEX_START || sdoItem.Index >= EX_SDO_INDEX_END)
                    {
                        indexOutofSdoRange = true;
                    }
                }
                else if (elementLocalName == Constants.XML_ELEMENT_DEFAULT_INDEX)
                {
                    uint idefaulVale;
                    uint.TryParse(property.Value, out idefaulVale);
                    sdoItem.DefaultIndex = idefaulVale;
                }
                else if (elementLocalName == Constants.XML_ELEMENT_TRANSITION)
                {
                    sdoItem.Transition = property.Value;
                }
                else if (elementLocalName == Constants.XML_ELEMENT_RO)
                {
                    // Only the exact text "true" counts; that is the lowercase form the export
                    // writes for a bool.
                    sdoItem.ReadOnly = property.Value == "true";
                }
                else if (elementLocalName == Constants.XML_ELEMENT_NAME)
                {
                    sdoItem.Name = property.Value;
                }
            }
        }
        /// <summary>
        /// IF Data tag has IsList attribute, get its value.
        /// </summary>
        /// <param name="propertyElement"></param>
        /// <param name="isList"></param>
        /// <returns></returns>
        private static bool TryParseIsList(XElement propertyElement, out bool isList)
        {
            // Returns false when the attribute is missing or empty; otherwise bool.TryParse
            // decides, and it accepts "true" and "True" alike.
            isList = false;
           if(propertyElement.Attributes() == null)
            {
                return false;
            }
            string result = propertyElement.Attribute("IsList")?.Value;
            if (string.IsNullOrEmpty(result))
            {
                return false;
            }
            return bool.TryParse(result, out  isList);
        }

        /// <summary>
        /// Turns raw bytes into the entry's value text, always in invariant culture. Real reads a
        /// float and LReal a double from the start of the array; String also sets the type, so 5
        /// bytes give ARRAY [0..4] OF BYTE; every other class is read as an integer of sdoItem.Size
        /// bits with the given sign.
        /// </summary>
        private void SetNonArraySDOItemValue(ODItem sdoItem, byte[] array, bool bIsSigned, TypeClass @class)
        {
            switch (@class)
            {
                case TypeClass.Real:
                    sdoItem.Value = BitConverter.ToSingle(array, 0).ToString(CultureInfo.InvariantCulture);
                    break;
                case TypeClass.LReal:
                    sdoItem.Value = BitConverter.ToDouble(array, 0).ToString(CultureInfo.InvariantCulture);
                    break;
                case TypeClass.String:
                    sdoItem.Value = ConvertHelper.ConvertArrayToString(array);
                    sdoItem.DataType = string.Format(CultureInfo.InvariantCulture, "ARRAY [0..{0}] OF BYTE", array.Length - 1);
                    break;
                default:
                    sdoItem.Value = ConvertHelper.ConvertArrayToLong(array, bIsSigned, (int)sdoItem.Size).ToString(CultureInfo.InvariantCulture);
                    break;
            }
        }

        /// <summary>
        /// Copies the enum texts of the object dictionary item if the sdo item has none yet
        /// </summary>
        private void SetEnumTextList(ODItem sdoItem, IODItemObject odItemObject)
        {
            // Texts are copied only when the entry has none, so texts already on the entry are not
            // replaced.
            if (!sdoItem.EnumTextList.Any())
            {
                if (odItemObject.Item.EnumTexts.Any())
                {
                    foreach (var item in odItemObject.Item.EnumTexts)
                    {
                        sdoItem.EnumTextList.Add(item.Key, item.Value);
                    }
                }
            }
        }

        #endregion StartupParameters

        #endregion Method

        #region Property

        /// <summary>
        /// Set only in the constructor; afterwards it is emptied and refilled in place.
        /// </summary>
        public ObservableCollection<SDOConfigGridItem> StartupParameters { get; private set; }

        /// <summary>
        /// Gets or sets the selected sdo configs.
        /// </summary>
        public ObservableCollection<SDOConfigGridItem> SelectedNodes
        {
            get { return _selectedNodes; }
            set { Set(ref _selectedNodes, value); }
        }

        /// <summary>
        /// Set by ItemChangedHandler and cleared by Save; Save does nothing while it is false.
        /// </summary>
        protected bool IsProjectDirty { get; set; }

        #endregion Property

        #region NotifyOperation
        /// <summary>
        /// The item argument is not read, so callers here pass null. The device object is fetched
        /// with true, while every other call passes false, and its result is discarded.
        /// </summary>
        public void ItemChangedHandler(BaseConfigGridItem item)
        {
            _connectorEditorFrame.GetAssociatedDeviceObject(true);
            IsProjectDirty = true;
        }
        #endregion

        #region IDisposable Members
        //Track whether Dispose has been called.
        private bool _disposed = false;

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing. Only the disposing path removes the
        /// messenger subscriptions and the selection handler.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    Messenger.Default.Unregister<ObservableCollection<ConfigGridItem>>(this, SaveAddedParameters);
                    Messenger.Default.Unregister<ObservableCollection<ConfigGridItem>>(this, SyncSelectedParameters);
                    Messenger.Default.Unregister<ObservableCollection<ConfigGridItem>>(this, SyncAllParameters);
                    SelectedNodes.CollectionChanged -= SelectedNodesCollectionChanged;
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members
    }
}
