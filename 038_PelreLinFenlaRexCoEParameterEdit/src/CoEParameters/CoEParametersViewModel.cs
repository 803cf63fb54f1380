/*
 * Drives a connector editor page that lists device parameters under three root categories
 * (favorites, startup and all), each served by its own child view model created in the
 * constructor. The category tree is built from `_odManager.RootCategory`. Selecting a node
 * rewrites the breadcrumb text, derives `CurrentRootCatetory` from the node's top ancestor and
 * refreshes only the matching child view model. Toolbar commands dispatch to whichever child view
 * model matches `CurrentRootCatetory`. Each enable flag and its paired opacity is recomputed from
 * the online state, the current selection and a customization setting. Login, logout, option and
 * project-structure events keep this state current until `Dispose` detaches them.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    class CoEParametersViewModel : ValidatableObservableObject, IDisposable
    {
        #region fields
        private readonly IODManager _odManager;
        private readonly IConnectorEditorFrame2 _connectorEditorFrame;
        private readonly int _connectorId;
        private readonly ICoEOnlineService _coEOnlineService;
        /// <summary>
        /// `OnOptionChanged` compares changed option names against this key and ignores every other
        /// option.
        /// </summary>
        private const string DISPLAY_MODE_KEY = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}"; //Sorted by Index / Specify Transfer Sequence
        private string _currentCategory;
        private CategoryTreeItem _selectedItem;
        private string _searchText;
        /// <summary>
        /// Every enable flag has a paired opacity: 1 draws the button as active, 0.3 dims it.
        /// </summary>
        private const double ENABLE_BTN_OPACITY = 1d;
        private const double DISABLE_BTN_OPACITY = 0.3;
        /// <summary>
        /// Startup is the initial root; `UpdateParameters` later derives the value from the
        /// selected node's position in `RootCategories`.
        /// </summary>
        private RootCatetory _rootCatetory = RootCatetory.StartupParameters;
        private bool _uploadSelectedEnable;
        private bool _downloadSelectedEnable;
        /// <summary>
        /// Holds the last selection received through the messenger, or null. It is kept so that a
        /// change of `IsOnline` can re-evaluate the button states against the same selection.
        /// </summary>
        private List<BaseConfigGridItem> _currentSelectedNodes;
        private bool _deleteBtnEnable;
        private bool _moveBtnEnable;
        private bool _syncSelectionBtnEnable;
        private bool _syncAllBtnEnable;
        private double _deleteBtnOpacity = DISABLE_BTN_OPACITY;
        private double _moveBtnOpacity = DISABLE_BTN_OPACITY;
        private double _syncSelectionBtnOpacity = DISABLE_BTN_OPACITY;
        private double _syncAllBtnOpacity = ENABLE_BTN_OPACITY;
        private bool _isOnline = false;
        private bool _isOnlineEnable;
        private double _downloadSelectedBtnOpacity;
        private double _uploadSelectedBtnOpacity;
        private double _onlineBtnOpacity;
        private bool _disposed = false;

        /// <summary>
        /// Key and section used by `GetCustomizationValue` when reading the customization setting
        /// behind `SlaveShowOnlineMode`.
        /// </summary>
        private readonly string SLAVE_SHOW_ONLINE_MODE = "SlaveShowOnlineMode";
        private readonly string ETHERCAT_SECTION = "ETHERCAT";
        #endregion

        #region properties
        public AllParametersViewModel AllParamsVM
        {
            get; set;
        }

        public StartupParametersViewModel StartParamsVM
        {
            get; set;
        }

        public FavoritesParamsViewModel FavParamsVM
        {
            get; set;
        }

        public string CategoryContent
        {
            get
            {
                return _currentCategory;
            }
            set
            {
                Set(nameof(CategoryContent), ref _currentCategory, value);
            }
        }

        public CategoryTreeItem SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                Set(nameof(SelectedItem), ref _selectedItem, value);
            }
        }

        /// <summary>
        /// Holds three roots added in the constructor in the order favorites, startup, all.
        /// `UpdateParameters` casts a root's index in this collection to `RootCatetory`, so this
        /// order must match the enum values: 0 favorites, 1 startup, 2 all.
        /// </summary>
        public ObservableCollection<CategoryTreeItem> RootCategories { get; private set; } = new ObservableCollection<CategoryTreeItem>();
        #endregion

        #region construction and destruction
        public CoEParametersViewModel(IODManager odManager, IConnectorEditorFrame2 connectorEditorFrame, int connectorId)
        {
            _odManager = odManager;
            _connectorEditorFrame = connectorEditorFrame;
            _connectorId = connectorId;

            // Login and logout are also wired to `OnOnlineStateChange` through
            // `AttachEventHandlers`, so each login or logout runs both handlers. `Dispose` removes
            // both sets.
            APEnvironment.OnlineMgr.AfterApplicationLogin += ApplicationStateChangedEventHandler;
            APEnvironment.OnlineMgr.AfterApplicationLogout += ApplicationStateChangedEventHandler;
            APEnvironment.OnlineMgr.ApplicationStateChanged += ApplicationStateChangedEventHandler;
            AttachEventHandlers();

            // The roots use ids -2, 0 and -3. `SetSelectedCategory` matches a stored id against
            // the roots first, so a stored 0 resolves to the startup root even though
            // `FillAllParameters` also gives id 0 to the miscellaneous subcategory.
            CategoryTreeItem favoritingParameterCategory = new CategoryTreeItem(-2, Resource.FAVORITES_PARAMETERS);
            CategoryTreeItem startupParmCategory = new CategoryTreeItem(0, Resource.STARTUP_PARAMETERS);
            CategoryTreeItem allParmCategory = new CategoryTreeItem(-3, Resource.All_PARAMETERS);
            // This service instance serves compare, upload and download for the all and favorites
            // views. `UpdateOnlineBtnStatus` initializes or closes it, and `Dispose` closes it.
            _coEOnlineService = ComponentManager.Singleton.CreateInstance<ICoEOnlineService>(new Guid("8C13F469-E670-456C-B90C-D3A0BC1C26D8"));

            // `AllParamsVM` must exist before `FillAllParameters` runs, because that method asks
            // it for parameter counts to decide which categories appear in the tree.
            AllParamsVM = new AllParametersViewModel(_odManager, _connectorEditorFrame, _connectorId);
            AllParamsVM.SelectedParamters.CollectionChanged += CollectionChangedEventHandler;

            FavParamsVM = new FavoritesParamsViewModel(_odManager, _connectorEditorFrame, _connectorId);
            FavParamsVM.SelectedParamters.CollectionChanged += CollectionChangedEventHandler;

            StartParamsVM = new StartupParametersViewModel(_odManager, _connectorEditorFrame, _connectorId);
            StartParamsVM.RegisterMessage();

            // The all-parameters root is filled before the roots are added, so the tree is
            // complete when `SetSelectedCategory` searches its subcategories.
            FillAllParameters(allParmCategory, _odManager.RootCategory);
            RootCategories.Add(favoritingParameterCategory);
            RootCategories.Add(startupParmCategory);
            RootCategories.Add(allParmCategory);

            // Restores the earlier selection. This goes through `OnSelectedItemChanged`, which
            // runs `UpdateParameters` and `UpdateOnlineStatus` for the chosen node.
            SetSelectedCategory(odManager, startupParmCategory, allParmCategory);

            // Computes the initial online, upload and download button state once the selection and
            // child view models are in place.
            UpdateOnlineBtnsStatus();
            APEnvironment.EventMgr.AddEventHandler<PSChangedEventArgs>(EventNameConstants.PROJTREE_PS_TRANSACTION_COMPLETED_EVENT_NAME, OnProjectStructureTransactionCompleted);
        }

        public void RegisterMessage()
        {
            // The token joins the constant with this editor's device object GUID, so
            // `UpdateBtnStatus` only receives selections sent with that same device-specific
            // token.
            Messenger.Default.Register<List<BaseConfigGridItem>>(this, Constants.SELECTED_PARAMS_CHANGED + _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid.ToString(), UpdateBtnStatus);
        }

        public void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Nothing is refreshed when no primary project is open or when a different option
            // changed.
            if ((APEnvironment.Engine.Projects.PrimaryProject == null) || (e.OptionKey.Name != DISPLAY_MODE_KEY))
            {
                return;
            }

            Update();
        }

        /// <summary>
        /// Refreshes the shown parameters first and then the online flag. It is shared by option
        /// changes and by login and logout.
        /// </summary>
        private void Update()
        {
            UpdateParameters();
            UpdateOnlineStatus();
        }

        /// <summary>
        /// Subscribes to an event that is used to maintain the settings.
        /// </summary>
        public void AttachEventHandlers()
        {
            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
            APEnvironment.OnlineMgr.AfterApplicationLogin += OnOnlineStateChange;
            APEnvironment.OnlineMgr.AfterApplicationLogout += OnOnlineStateChange;
        }

        private void OnOnlineStateChange(object sender, OnlineEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Removes from the event update settings of event handlers.
        /// </summary>
        public void DetachEventHandlers()
        {
            APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;
            APEnvironment.OnlineMgr.AfterApplicationLogin -= OnOnlineStateChange;
            APEnvironment.OnlineMgr.AfterApplicationLogout -= OnOnlineStateChange;
        }

        public void OnProjectStructureTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            // Keeps the affected nodes of added, updated or moved changes only. The
            // null-conditional access lets null change entries and changes without a node drop
            // out.
            var addOrUpdateNodes = e.Changes
                .Select(change => new { change, affectedNode = change?.AffectedNode })
                .Where(c => c.affectedNode != null && (c.change.Action == PSChangeAction.Added || c.change.Action == PSChangeAction.Updated || c.change.Action == PSChangeAction.Moved))
                .Select(c => c.affectedNode);

            if (!addOrUpdateNodes.Any())
            {
                return;
            }

            // The filtered query is materialized once here, so the index access below does not
            // re-run it.
            var changedNodes = addOrUpdateNodes.ToList();
            var currentView = _connectorEditorFrame.GetAssociatedDeviceObject(false);
            // Only editors whose device identification type equals `ETC_MODULE_K_BUS` react. A
            // missing device or any other type returns here.
            if (currentView == null || currentView.DeviceIdentification.Type != Constants.ETC_MODULE_K_BUS)
            {
                return;
            }

            // Only the first changed node is compared. When it is not this editor's own device,
            // the startup handler is notified with null, then the object dictionary, the startup
            // list and the current view are reloaded in that order. A change whose first node is
            // this device skips the reload.
            if (!currentView.MetaObject.ObjectGuid.Equals(changedNodes[0].ObjectGuid))
            {
                StartParamsVM?.ItemChangedHandler(null);
                _odManager?.Reload();
                StartParamsVM?.Reload();
                UpdateParameters();
            }
        }

        /// <summary>
        /// Restores the category chosen earlier from `SelectedCategoryID`: with no value the
        /// startup root is selected. Otherwise the roots are searched, then the direct
        /// subcategories of the all-parameters root. An id found at neither level, for example one
        /// belonging to a deeper category, leaves `SelectedItem` unset.
        /// </summary>
        private void SetSelectedCategory(IODManager odManager, CategoryTreeItem startup, CategoryTreeItem allParameter)
        {
            if (!odManager.SelectedCategoryID.HasValue)
            {
                OnSelectedItemChanged(startup);
                return;
            }

            var item = RootCategories.FirstOrDefault(c => c.Id.Equals(odManager.SelectedCategoryID.Value));
            if (item != null)
            {
                OnSelectedItemChanged(item);
                return;
            }

            item = allParameter.SubCategories.Find(c => c.Id.Equals(odManager.SelectedCategoryID.Value));
            if (item != null)
            {
                OnSelectedItemChanged(item);
            }
        }

        public void Save()
        {
            // Nothing is saved without an associated device or when its identification id equals
            // the empty-slot constant.
            var targetObject = _connectorEditorFrame.GetAssociatedDeviceObject(true);
            if (targetObject == null || targetObject.DeviceIdentification.Id == Constants.ETC_SLOT_EMPTY_ID)
            {
                return;
            }

            // Each child view model writes its own part to the same target object, in the order
            // startup, all, favorites.
            StartParamsVM?.Save(targetObject);
            AllParamsVM?.Save(targetObject);
            FavParamsVM?.Save(targetObject);
        }

        #endregion

        /// <summary>
        /// Builds the node for the subcategory with id 0 and appends it after every other sibling,
        /// so it always sorts last. Unlike the other subcategories, it is added without checking
        /// for parameters.
        /// </summary>
        private void FillMiscellaneousCategory(IODCategory miscellaneousCategory, CategoryTreeItem parentCategoryItem)
        {
            if (miscellaneousCategory != null)
            {
                CategoryTreeItem categoryTreeItem = new CategoryTreeItem(miscellaneousCategory.Id, ResorveCategoryName(miscellaneousCategory.Names));
                parentCategoryItem.Add(categoryTreeItem);
                FillAllParameters(categoryTreeItem, miscellaneousCategory);
            }
        }

        /// <summary>
        /// Recursively mirrors an object dictionary category into tree items. Subcategories with id
        /// -1 are skipped and the one with id 0 is deferred to the end. Every other subcategory is
        /// filled with its own children first and is then kept only if `AllParamsVM` counts
        /// parameters in it or in one of its direct children. For example, a category whose own
        /// count is 0 still appears when one direct child reports 3.
        /// </summary>
        private void FillAllParameters(CategoryTreeItem parentCategoryItem, IODCategory oDCategory)
        {
            if (oDCategory?.SubCategories == null)
            {
                return;
            }

            IODCategory miscellaneousCategory = null;
            foreach (var subcategory in oDCategory.SubCategories)
            {
                if (subcategory.Id == -1)
                {
                    continue;
                }
                if (subcategory.Id == 0)
                {
                    miscellaneousCategory = subcategory;
                    continue;
                }
                CategoryTreeItem categoryTreeItem = new CategoryTreeItem(subcategory.Id, ResorveCategoryName(subcategory.Names), subcategory.IsModuleCategory);
                FillAllParameters(categoryTreeItem, subcategory);
                // If `AllParamsVM` is null, the lifted comparison with 0 is false, so no category
                // is added.
                if ((AllParamsVM?.GetParametersCountByCategory(categoryTreeItem) > 0) || subcategory.SubCategories.Any(c =>
                {
                    // This temporary item is never attached to the tree; it exists only so its
                    // parameter count can be queried.
                    CategoryTreeItem tr = new CategoryTreeItem(c.Id, ResorveCategoryName(c.Names), c.IsModuleCategory);
                    return AllParamsVM?.GetParametersCountByCategory(tr) > 0;
                }))
                {
                    parentCategoryItem.Add(categoryTreeItem);
                }//<module> are not displayed if there are no child nodes
            }
            FillMiscellaneousCategory(miscellaneousCategory, parentCategoryItem);
        }

        private void UpdateParameters()
        {
            // Returns early when a child view model or the selection is missing, for example
            // before the first selection or after `Dispose` has nulled the children.
            if ((AllParamsVM == null) || (FavParamsVM == null) || (FavParamsVM == null) || (SelectedItem == null))
            {
                return;
            }

            // Builds the breadcrumb by walking up and prepending each ancestor's name with ">". A
            // node "Sub" under "Cat" under root "R" yields "R>Cat>Sub".
            String currentCategory = SelectedItem.Name;
            CategoryTreeItem parentItem = SelectedItem;
            while (parentItem.Parent != null)
            {
                parentItem = parentItem.Parent;
                currentCategory = parentItem.Name + ">" + currentCategory;
            }
            CategoryContent = currentCategory;
            // The top ancestor's index in `RootCategories` becomes the root category enum value.
            CurrentRootCatetory = (RootCatetory)RootCategories.IndexOf(GetTopCategoryItem(SelectedItem));

            if (CurrentRootCatetory == RootCatetory.AllParameters)
            {
                AllParamsVM?.Refresh(SelectedItem);
            }

            if (CurrentRootCatetory == RootCatetory.FavoritesParameters)
            {
                // Switching to favorites or startup clears the search, because the search text
                // only filters `AllParamsVM`'s view.
                SearchText = string.Empty;
                FavParamsVM?.Refresh(SelectedItem);
            }

            if (CurrentRootCatetory == RootCatetory.StartupParameters)
            {
                SearchText = string.Empty;
                StartParamsVM?.Refresh();
            }

            // The order matters: upload-selected reads `IsOnlineBtnEnable`, and download-selected
            // reads `UploadSelectedEnable`. Passing null to `UpdateBtnStatus` also drops the
            // cached selection.
            UpdateOnlineBtnStatus();
            UpdateUploadSelectedStatus();
            UpdateDownloadSelectedStatus();
            UpdateBtnStatus(null);
        }

        private void OnSelectedItemChanged(CategoryTreeItem item)
        {
            // The reference check keeps the refresh from re-running when the tree reports the same
            // node again.
            if (SelectedItem == item)
            {
                return;
            }

            this.SelectedItem = item;
            if (SelectedItem == null)
            {
                return;
            }

            UpdateParameters();
            UpdateOnlineStatus();
        }

        /// <summary>
        /// A new command object is created each time this property is read, as with the other
        /// command properties.
        /// </summary>
        public RelayCommand<CategoryTreeItem> SelectedItemChangedCommand
        {
            get
            {
                return new RelayCommand<CategoryTreeItem>(OnSelectedItemChanged);
            }
        }

        /// <summary>
        /// Download-selected is only possible while upload-selected is enabled, which implies the
        /// online button is enabled and the selection is non-empty. On top of that, at least one
        /// selected parameter must be writable. Callers skip the startup root, so
        /// `selectedParamters` is assigned whenever it is reached.
        /// </summary>
        private bool GetDownloadSelectedStatus()
        {
            if (!UploadSelectedEnable)
            {
                return false;
            }

            ObservableCollection<ConfigGridItem> selectedParamters = default;
            if (CurrentRootCatetory == RootCatetory.AllParameters)
            {
                selectedParamters = AllParamsVM.SelectedParamters;
            }
            else if (CurrentRootCatetory == RootCatetory.FavoritesParameters)
            {
                selectedParamters = FavParamsVM.SelectedParamters;
            }

            return selectedParamters.Any(param => param.ODItem.IsWritable);
        }

        /// <summary>
        /// Under the startup root the download flag and its opacity keep their previous values.
        /// </summary>
        private void UpdateDownloadSelectedStatus()
        {
            if (CurrentRootCatetory == RootCatetory.StartupParameters)
            {
                return;
            }

            bool canDownLoadSelected = GetDownloadSelectedStatus();
            DownloadSelectedEnable = canDownLoadSelected;
            DownloadSelectedBtnOpacity = canDownLoadSelected ? ENABLE_BTN_OPACITY : DISABLE_BTN_OPACITY;
        }

        /// <summary>
        /// Climbs parent links to the root node; a root item returns itself.
        /// </summary>
        private CategoryTreeItem GetTopCategoryItem(CategoryTreeItem currentItem)
        {
            while (currentItem.Parent != null)
            {
                currentItem = currentItem.Parent;
            }

            return currentItem;
        }

        public RelayCommand DeleteBtnClickCommand
        {
            get
            {
                return new RelayCommand(DeleteBtnClick);
            }
        }

        /// <summary>
        /// Delete acts under the startup and favorites roots; under the all-parameters root it does
        /// nothing.
        /// </summary>
        private void DeleteBtnClick()
        {
            if (CurrentRootCatetory == RootCatetory.StartupParameters)
            {
                StartParamsVM.DeleteSelectedNode();
            }

            if (CurrentRootCatetory == RootCatetory.FavoritesParameters)
            {
                FavParamsVM.DeleteFavoritesParaClick();
            }
        }

        public RelayCommand MoveUpBtnClickCommand
        {
            get
            {
                return new RelayCommand(MoveUpBtnClick);
            }
        }

        /// <summary>
        /// Reordering only applies to the startup list, which is the transfer sequence the move
        /// buttons edit.
        /// </summary>
        private void MoveUpBtnClick()
        {
            if (CurrentRootCatetory == RootCatetory.StartupParameters)
            {
                StartParamsVM.MoveUpSelectedNode();
            }
        }

        public RelayCommand MoveDownBtnClickCommand
        {
            get
            {
                return new RelayCommand(MoveDownBtnClick);
            }
        }

        private void MoveDownBtnClick()
        {
            if (CurrentRootCatetory == RootCatetory.StartupParameters)
            {
                StartParamsVM.MoveDownSelectedNode();
            }
        }

        public RelayCommand CompareBtnClickCommand
        {
            get
            {
                return new RelayCommand(CompareBtnClick);
            }
        }

        /// <summary>
        /// Compares against the device through the shared online service. Only the all-parameters
        /// view clears its search first.
        /// </summary>
        private void CompareBtnClick()
        {
            if (CurrentRootCatetory == RootCatetory.AllParameters)
            {
                SearchText = string.Empty;
                AllParamsVM.Compare(_coEOnlineService);
            }

            if (CurrentRootCatetory == RootCatetory.FavoritesParameters)
            {
                FavParamsVM.Compare(_coEOnlineService);
            }
        }

        public RelayCommand UploadSelectedBtnClickCommand
        {
            get
            {
                return new RelayCommand(UploadSelectedBtnClick);
            }
        }

        /// <summary>
        /// Upload, download and compare each forward the shared online service to the child view
        /// model of the current root; under the startup root they do nothing.
        /// </summary>
        private void UploadSelectedBtnClick()
        {
            if (CurrentRootCatetory == RootCatetory.AllParameters)
            {
                AllParamsVM.UploadSelectedfromDevice(_coEOnlineService);
            }

            if (CurrentRootCatetory == RootCatetory.FavoritesParameters)
            {
                FavParamsVM.UploadSelectedfromDevice(_coEOnlineService);
            }
        }

        public RelayCommand UploadAllBtnClickCommand
        {
            get
            {
                return new RelayCommand(UploadAllBtnClick);
            }
        }

        private void UploadAllBtnClick()
        {
            if (CurrentRootCatetory == RootCatetory.AllParameters)
            {
                AllParamsVM.UploadAllfromDevice(_coEOnlineService);
            }

            if (CurrentRootCatetory == RootCatetory.FavoritesParameters)
            {
                FavParamsVM.UploadAllfromDevice(_coEOnlineService);
            }
        }

        public RelayCommand DownSelectedBtnClickCommand
        {
            get
            {
                return new RelayCommand(DownloadSelectedBtnClick);
            }
        }

        private void DownloadSelectedBtnClick()
        {
            if (CurrentRootCatetory == RootCatetory.AllParameters)
            {
                AllParamsVM.DownloadSelectedtoDevice(_coEOnlineService);
            }

            if (CurrentRootCatetory == RootCatetory.FavoritesParameters)
            {
                FavParamsVM.DownloadSelectedtoDevice(_coEOnlineService);
            }
        }

        public RelayCommand DownAllBtnClickCommand
        {
            get
            {
                return new RelayCommand(DownloadAllBtnClick);
            }
        }

        private void DownloadAllBtnClick()
        {
            if (CurrentRootCatetory == RootCatetory.AllParameters)
            {
                AllParamsVM.DownloadAlltoDevice(_coEOnlineService);
            }

            if (CurrentRootCatetory == RootCatetory.FavoritesParameters)
            {
                FavParamsVM.DownloadAlltoDevice(_coEOnlineService);
            }
        }

        public RelayCommand SyncSelectionBtnClickCommand
        {
            get
            {
                return new RelayCommand(SyncSelectionBtnClick);
            }
        }

        /// <summary>
        /// Publishes the current root's selection with a token built like the one in
        /// `RegisterMessage`, but from the sync constant, so only receivers for this device get it.
        /// </summary>
        private void SyncSelectionBtnClick()
        {
            if (CurrentRootCatetory == RootCatetory.AllParameters)
            {
                Messenger.Default.Send(AllParamsVM.SelectedParamters, Constants.SYNC_SELECTED_PARAMS + _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid.ToString());
            }

            if (CurrentRootCatetory == RootCatetory.FavoritesParameters)
            {
                Messenger.Default.Send(FavParamsVM.SelectedParamters, Constants.SYNC_SELECTED_PARAMS + _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid.ToString());
            }
        }

        public RelayCommand SyncAllParamsBtnClickCommand
        {
            get
            {
                return new RelayCommand(SyncAllParamsBtnClick);
            }
        }

        private void SyncAllParamsBtnClick()
        {
            // A fresh item with the all-parameters id -3 asks `AllParamsVM` for every parameter.
            // The result is sent whatever root is currently shown.
            Messenger.Default.Send(AllParamsVM.GetAllParameters(new CategoryTreeItem(-3, Resource.All_PARAMETERS)), Constants.SYNC_ALL_PARAMS + _connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid.ToString());
        }

        public RelayCommand ClearSearchBtnClickCommand
        {
            get
            {
                return new RelayCommand(ClearSearchBtnClick);
            }
        }

        private void ClearSearchBtnClick()
        {
            SearchText = string.Empty;
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // Every new value is forwarded to `AllParamsVM`'s view, even while another root is
                // displayed.
                Set(nameof(SearchText), ref _searchText, value);
                AllParamsVM?.View?.SetSearchText(_searchText);
            }
        }

        public string SearchTextBoxTooltip
        {
            get
            {
                // The tooltip text is the resource format filled with the index/subindex and name
                // column captions.
                return String.Format(CultureInfo.InvariantCulture, Resource.SEARCH_TEXTBOX_TOOLTIP, Resource.COLUMN_NAME_INDEX_SUBINDEX, Resource.COLUMN_NAME_NAME);
            }
        }

        public RootCatetory CurrentRootCatetory
        {
            get
            {
                return _rootCatetory;
            }
            set
            {
                Set(nameof(CurrentRootCatetory), ref _rootCatetory, value);
            }
        }

        public bool UploadSelectedEnable
        {
            get
            {
                return _uploadSelectedEnable;
            }
            set
            {
                Set(nameof(UploadSelectedEnable), ref _uploadSelectedEnable, value);
            }
        }

        /// <summary>
        /// Upload-selected needs an enabled online button and at least one selected parameter in
        /// the current root's view. Under the startup root it is false.
        /// </summary>
        private bool GetUploadSelectedStatus()
        {
            if (!IsOnlineBtnEnable)
            {
                return false;
            }

            ObservableCollection<ConfigGridItem> selectedParamters = default;
            if (CurrentRootCatetory == RootCatetory.AllParameters)
            {
                selectedParamters = AllParamsVM.SelectedParamters;
            }
            else if (CurrentRootCatetory == RootCatetory.FavoritesParameters)
            {
                selectedParamters = FavParamsVM.SelectedParamters;
            }
            else
            {
                return false;
            }

            return selectedParamters.Count > 0;
        }

        private void UpdateUploadSelectedStatus()
        {
            if (CurrentRootCatetory == RootCatetory.StartupParameters)
            {
                return;
            }

            bool canUpLoadSelected = GetUploadSelectedStatus();
            UploadSelectedEnable = canUpLoadSelected;
            UploadSelectedBtnOpacity = canUpLoadSelected ? ENABLE_BTN_OPACITY : DISABLE_BTN_OPACITY;
        }

        public bool DownloadSelectedEnable
        {
            get
            {
                return _downloadSelectedEnable;
            }
            set
            {
                Set(nameof(DownloadSelectedEnable), ref _downloadSelectedEnable, value);
            }
        }

        /// <summary>
        /// Attached to both the all and favorites selection collections. Upload is evaluated before
        /// download because download reads the upload flag.
        /// </summary>
        public void CollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateUploadSelectedStatus();
            UpdateDownloadSelectedStatus();
        }

        /// <summary>
        /// Runs the full chain in dependency order: online flag, online button, then upload and
        /// download flags.
        /// </summary>
        public void UpdateOnlineBtnsStatus()
        {
            UpdateOnlineStatus();
            UpdateOnlineBtnStatus();
            UpdateUploadSelectedStatus();
            UpdateDownloadSelectedStatus();
        }

        private void UpdateBtnStatusStartupParameters()
        {
            // Under the startup root, delete needs a non-empty selection, offline mode and at
            // least one node that is not read-only, while move needs only a non-empty selection
            // and offline mode. Two selected read-only nodes therefore enable move but not delete.
            DeleteBtnEnable = _currentSelectedNodes != null && _currentSelectedNodes.Count != 0 && !IsOnline && _currentSelectedNodes.Exists(s => !s.IsReadonly);
            MoveBtnEnable = _currentSelectedNodes != null && _currentSelectedNodes.Count != 0 && !IsOnline;
        }

        /// <summary>
        /// Called by the messenger with a new selection, by the `IsOnline` setter with the cached
        /// one, and by `UpdateParameters` with null. Under the all-parameters root it sets sync-all
        /// (startup list non-empty and offline); under other roots it sets delete. Sync-selection
        /// then needs offline mode and at least one selected node whose `IndexAndSubIndex` also
        /// appears in the startup list. Selecting two nodes where only one is in the startup list
        /// enables it.
        /// </summary>
        private void UpdateBtnStatus(List<BaseConfigGridItem> selectedNodes)
        {
            _currentSelectedNodes = selectedNodes;
            if (CurrentRootCatetory == RootCatetory.StartupParameters)
            {
                UpdateBtnStatusStartupParameters();
                return;
            }

            if (CurrentRootCatetory == RootCatetory.AllParameters)
            {
                SyncAllBtnEnable = StartParamsVM.StartupParameters.Count != 0 && !IsOnline;
            }
            else
            {
                DeleteBtnEnable = _currentSelectedNodes != null && CurrentRootCatetory == RootCatetory.FavoritesParameters && _currentSelectedNodes.Count != 0;
            }

            SyncSelectionBtnEnable = _currentSelectedNodes != null && _currentSelectedNodes.Count != 0 && !IsOnline && _currentSelectedNodes.Exists(s => StartParamsVM.StartupParameters.Any(p => p.IndexAndSubIndex == s.IndexAndSubIndex));
        }

        public bool DeleteBtnEnable
        {
            get { return _deleteBtnEnable; }
            set
            {
                // Each enable setter also sets the paired opacity, so the two always agree after
                // an assignment.
                Set(nameof(DeleteBtnEnable), ref _deleteBtnEnable, value);
                if (value)
                {
                    DeleteBtnOpacity = ENABLE_BTN_OPACITY;
                }
                else
                {
                    DeleteBtnOpacity = DISABLE_BTN_OPACITY;
                }
            }
        }

        public bool MoveBtnEnable
        {
            get { return _moveBtnEnable; }
            set
            {
                Set(nameof(MoveBtnEnable), ref _moveBtnEnable, value);
                if (value)
                {
                    MoveBtnOpacity = ENABLE_BTN_OPACITY;
                }
                else
                {
                    MoveBtnOpacity = DISABLE_BTN_OPACITY;
                }
            }
        }

        public bool SyncSelectionBtnEnable
        {
            get { return _syncSelectionBtnEnable; }
            set
            {
                Set(nameof(SyncSelectionBtnEnable), ref _syncSelectionBtnEnable, value);
                if (value)
                {
                    SyncSelectionBtnOpacity = ENABLE_BTN_OPACITY;
                }
                else
                {
                    SyncSelectionBtnOpacity = DISABLE_BTN_OPACITY;
                }
            }
        }

        public bool SyncAllBtnEnable
        {
            get { return _syncAllBtnEnable; }
            set
            {
                Set(nameof(SyncAllBtnEnable), ref _syncAllBtnEnable, value);
                if (value)
                {
                    SyncAllBtnOpacity = ENABLE_BTN_OPACITY;
                }
                else
                {
                    SyncAllBtnOpacity = DISABLE_BTN_OPACITY;
                }
            }
        }

        public double DeleteBtnOpacity
        {
            get { return _deleteBtnOpacity; }
            set { Set(nameof(DeleteBtnOpacity), ref _deleteBtnOpacity, value); }
        }

        public double MoveBtnOpacity
        {
            get { return _moveBtnOpacity; }
            set { Set(nameof(MoveBtnOpacity), ref _moveBtnOpacity, value); }
        }

        public double SyncSelectionBtnOpacity
        {
            get { return _syncSelectionBtnOpacity; }
            set { Set(nameof(SyncSelectionBtnOpacity), ref _syncSelectionBtnOpacity, value); }
        }

        public double SyncAllBtnOpacity
        {
            get { return _syncAllBtnOpacity; }
            set { Set(nameof(SyncAllBtnOpacity), ref _syncAllBtnOpacity, value); }
        }

        /// <summary>
        /// The editor counts as online when a logged-in application is found under the host device.
        /// The flag is pushed to all three child view models and to `UtilityViewModel`.
        /// </summary>
        private void UpdateOnlineStatus()
        {
            if (OnlineApplicationGuid != Guid.Empty)
            {
                IsOnline = true;
            }
            else
            {
                IsOnline = false;
            }

            AllParamsVM.IsOnline = IsOnline;
            FavParamsVM.IsOnline = IsOnline;
            StartParamsVM.IsOnline = IsOnline;
            UtilityViewModel.IsOnline = IsOnline;
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                // `UpdateBtnStatus` runs on every assignment, changed or not, using the cached
                // selection, so the delete, move and sync flags follow the online state.
                Set(nameof(IsOnline), ref _isOnline, value);
                UpdateBtnStatus(_currentSelectedNodes);
            }
        }

        public bool IsOnlineBtnEnable
        {
            get { return _isOnlineEnable; }
            set { Set(nameof(IsOnlineBtnEnable), ref _isOnlineEnable, value); }
        }

        /// <summary>
        /// The online button needs the slave online mode setting, a logged-in application and a
        /// non-empty parameter list in the current root. When enabled, the online service is
        /// initialized for this connector; otherwise it is closed. Under the startup root nothing
        /// changes.
        /// </summary>
        private void UpdateOnlineBtnStatus()
        {
            if (CurrentRootCatetory == RootCatetory.StartupParameters)
            {
                return;
            }

            // Short-circuiting ensures `GetApplication` is only called with a non-empty GUID.
            // `OnlineApplicationGuid` repeats its object search on each read, so it runs twice
            // here when the setting is on.
            bool isAppConnected = SlaveShowOnlineMode && OnlineApplicationGuid != Guid.Empty && APEnvironment.OnlineMgr.GetApplication(OnlineApplicationGuid).ApplicationState == ApplicationState.LoggedIn;
            bool isParamsNoEmpty = CurrentRootCatetory == RootCatetory.AllParameters ? AllParamsVM.Parameters.Any() : FavParamsVM.Parameters.Any();

            // Both operands are already computed, so the non-short-circuit `&` gives the same
            // result as `&&`.
            IsOnlineBtnEnable = isAppConnected & isParamsNoEmpty;

            if (IsOnlineBtnEnable)
            {
                OnlineBtnOpacity = ENABLE_BTN_OPACITY;
                _coEOnlineService.InitService(_connectorEditorFrame, _connectorId);
            }
            else
            {
                OnlineBtnOpacity = DISABLE_BTN_OPACITY;
                _coEOnlineService.CloseService();
            }
        }

        public double DownloadSelectedBtnOpacity
        {
            get { return _downloadSelectedBtnOpacity; }
            set { Set(nameof(DownloadSelectedBtnOpacity), ref _downloadSelectedBtnOpacity, value); }
        }

        public double UploadSelectedBtnOpacity
        {
            get { return _uploadSelectedBtnOpacity; }
            set { Set(nameof(UploadSelectedBtnOpacity), ref _uploadSelectedBtnOpacity, value); }
        }

        public double OnlineBtnOpacity
        {
            get { return _onlineBtnOpacity; }
            set { Set(nameof(OnlineBtnOpacity), ref _onlineBtnOpacity, value); }
        }

        /// <summary>
        /// Flag whether slave online mode displayed
        /// </summary>
        private bool SlaveShowOnlineMode
        {
            get
            {
                var slaveShowOnlineModeValue = GetCustomizationValue(SLAVE_SHOW_ONLINE_MODE);
                // A missing key or a non-bool value counts as true; only an explicit false hides
                // the online mode.
                return !(slaveShowOnlineModeValue is bool) || (bool)slaveShowOnlineModeValue;
            }
        }

        /// <summary>
        /// Reads a value from the "ETHERCAT" customization section. It returns null when the key is
        /// absent or the lookup throws; a throw is logged as a warning instead of propagating.
        /// </summary>
        internal object GetCustomizationValue(string stKey)
        {
            try
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue(ETHERCAT_SECTION, stKey))
                {
                    return APEnvironment.Engine.OEMCustomization.GetValue(ETHERCAT_SECTION, stKey);
                }
            }
            catch (Exception e) when (e != null)
            {
                APEnvironment.LogWrapper.Warn(this.ToTypeFullName(), e.Message);
            }
            return null;
        }

        /// <summary>
        /// Resolves the meta object of the device that hosts this editor's connector. It returns
        /// null at the first failing step: no frame, a connector that is not `IConnector3`, a host
        /// that is not a device, or a host without a meta object.
        /// </summary>
        private IMetaObject GetHost()
        {
            if (_connectorEditorFrame == null)
            {
                return null;
            }

            if (!(_connectorEditorFrame.GetConnector(_connectorId, false) is IConnector3 childConnector))
            {
                return null;
            }

            IDeviceObject host = childConnector.GetHost() as IDeviceObject;
            if (host == null || host.MetaObject == null)
            {
                return null;
            }

            return host.MetaObject;
        }

        /// <summary>
        /// Searches two levels below the host device: each sub-object's own sub-objects are
        /// checked. The first whose type implements `IApplicationObject` and whose online
        /// application is logged in wins. Empty is returned when none qualifies, when there is no
        /// host, or when an exception occurs (logged as a warning).
        /// </summary>
        private Guid OnlineApplicationGuid
        {
            get
            {
                try
                {
                    IMetaObject host = GetHost();
                    if (host == null)
                    {
                        return Guid.Empty;
                    }

                    IObject targetObj = host.Object;
                    IDeviceObject deviceObject = targetObj as IDeviceObject;
                    if (deviceObject == null || deviceObject.MetaObject == null)
                    {
                        return Guid.Empty;
                    }

                    // retrieval of configured application
                    foreach (Guid appTemplateGuid in deviceObject.MetaObject.SubObjectGuids)
                    {
                        IMetaObjectStub goAppTemplateStub = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, appTemplateGuid);
                        if (goAppTemplateStub == null)
                        {
                            continue;
                        }

                        foreach (Guid appObjGuid in goAppTemplateStub.SubObjectGuids)
                        {
                            IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, appObjGuid);
                            if (appStub == null)
                            {
                                continue;
                            }

                            if (typeof(IApplicationObject).IsAssignableFrom(appStub.ObjectType))
                            {
                                IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(appObjGuid);
                                if (onlineApp != null && onlineApp.IsLoggedIn)
                                {
                                    return appObjGuid;
                                }
                            }
                        }
                    }
                }
                catch (Exception e) when (e != null)
                {
                    APEnvironment.LogWrapper.Warn(this.ToTypeFullName(), e.Message);
                }

                return Guid.Empty;
            }
        }

        private void ApplicationStateChangedEventHandler(object sender, OnlineEventArgs e)
        {
            UpdateOnlineBtnsStatus();
        }

        /// <summary>
        /// Picks the name whose culture matches the current UI culture, falling back to the first
        /// entry. With names for two cultures and a UI culture matching neither, the first name is
        /// returned; a null or empty array gives an empty string.
        /// </summary>
        private string ResorveCategoryName(ICategoryName[] names)
        {
            if (names == null || names.Length == 0)
            {
                return string.Empty;
            }

            var culture = Thread.CurrentThread.CurrentUICulture;
            foreach (var name in names)
            {
                if (Utility.IsSameCulture(culture, name.LcId))
                {
                    return name.Name;
                }
            }
            return names[0].Name;
        }

        #region IDisposable
        /// <summary>
        /// Cleanup runs once, guarded by `_disposed`. It closes the online service, unregisters
        /// from the messenger and removes the handlers added in the constructor and in
        /// `AttachEventHandlers`. It then disposes the child view models and nulls them, which
        /// makes a later `UpdateParameters` return early. With `disposing` false, only the flag is
        /// set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _coEOnlineService.CloseService();
                Messenger.Default.Unregister<List<BaseConfigGridItem>>(this, UpdateBtnStatus);

                APEnvironment.OnlineMgr.AfterApplicationLogin -= ApplicationStateChangedEventHandler;
                APEnvironment.OnlineMgr.AfterApplicationLogout -= ApplicationStateChangedEventHandler;
                APEnvironment.OnlineMgr.ApplicationStateChanged -= ApplicationStateChangedEventHandler;
                APEnvironment.EventMgr.RemoveEventHandler<PSChangedEventArgs>(EventNameConstants.PROJTREE_PS_TRANSACTION_COMPLETED_EVENT_NAME, OnProjectStructureTransactionCompleted);
                DetachEventHandlers();

                AllParamsVM?.Dispose();
                FavParamsVM?.Dispose();
                StartParamsVM?.Dispose();

                FavParamsVM = null;
                AllParamsVM = null;
                StartParamsVM = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
