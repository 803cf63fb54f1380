/*
 * Drives a diagnosis page for one controller object. The constructor builds diagnosis entries for
 * the controller's project node, wraps each in an item view model, loads the categories, sorts the
 * items and starts one refresh. _diagnosisList is the master set, and DiagnosisList is the visible
 * projection that DoFilter rebuilds from it whenever the category, the search text or the
 * error-only flag changes. Login and logout reset the updater and blank all messages, project add
 * and remove events update the master set only while offline, and Dispose unhooks the
 * subscriptions.
 */
namespace PelreLin.FenlaRex.Diagnosis
{
    using PelreLin.FenlaRex.Core.Utilities;
    using PelreLin.FenlaRex.Diagnosis.ConfigData;
    using PelreLin.FenlaRex.Sdk.Online;
    using DevExpress.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;

    internal class DiagnosisPageViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// OnUpdate runs this command through CmdMgr to log in, passing the application guid string
        /// as its only argument.
        /// </summary>
        protected readonly Guid LoginCommandGuid = new Guid("{D796BF41-64F2-400d-BFF7-6AC496BA2FFC}");

        public ObservableCollection<string> CategoryList { get; } = new ObservableCollection<string>();

        public ObservableCollection<DiagnosisItemViewModel> DiagnosisList { get; } = new ObservableCollection<DiagnosisItemViewModel>();

        /// <summary>
        /// The constructor and OnObjectAdded both use this builder to produce IDiagnosis entries
        /// for a project node.
        /// </summary>
        private readonly DiagnosisBuilder _diagnosisBuilder;
        /// <summary>
        /// Guid of the page's controller object, used to detect its removal, to accept additions
        /// under this controller and to find the open view to close.
        /// </summary>
        private readonly Guid _objectGuid;
        private AppStateWatcher _appWatcher;
        private IDiagnosisDB _diagnosisDb;
        // DB used to store diagnosis informations
        private readonly DiagnosisDbProvider _diagnosisDbProvider = new DiagnosisDbProvider();

        // Diagnosis message parser
        private readonly IDiagnosisMessageParser _messageParser = new DiagnosisMessageParserMgr();

        // Dummy diagnosis instance
        private readonly IDiagnosis dummyDiagnosis = new DummyDiagnosis();
        private IObjectManager20 _objMgr;
        private IProjectStructureHelper _psHelper;

        /// <summary>
        /// Master set of diagnoses. OnObjectAdded appends to it, OnObjectRemoved removes from it,
        /// and DoFilter always rebuilds the visible list from it.
        /// </summary>
        private readonly List<IDiagnosis> _diagnosisList = new List<IDiagnosis>(); // this will assigned then never change
        /// <summary>
        /// Guid.Empty when GetApplicationGuid finds no application, and it is still passed to the
        /// login command.
        /// </summary>
        private readonly Guid _applicationGuid;
        /// <summary>
        /// Set by UpdateCategoryList in the constructor. SortByCategory and
        /// FilterBySelectedCategory read it, so it must be loaded before the first sort.
        /// </summary>
        private DiagnosisCategories _categories;
        private DiagnosisUpdater _diagnosisUpdater;

        /// <summary>
        /// objMgr and psHelper may be null, in which case the ObjMgr and PSHelper properties fall
        /// back to APEnvironment.
        /// </summary>
        public DiagnosisPageViewModel(Guid objectGuid, IObjectManager20 objMgr = null, IProjectStructureHelper psHelper = null)
        {
            _objMgr = objMgr;
            _psHelper = psHelper;

            _objectGuid = objectGuid;

            var node = PSHelper.FindNode(objectGuid);
            _diagnosisBuilder = new DiagnosisBuilder(null);
            // GetDiagnosis receives _diagnosisList for this node, and whatever it holds afterwards
            // becomes both the item list and the updater's set.
            _diagnosisBuilder.GetDiagnosis(node, _diagnosisList);
            _applicationGuid = GetApplicationGuid(node);

            // A node whose object is not an IDeviceObject yields null here, and that null is
            // passed to both the watcher and UpdateCategoryList.
            var deviceObject = node.GetObject(false) as IDeviceObject;
            _appWatcher = new AppStateWatcher(deviceObject);
            _appWatcher.AfterLogin += OnAfterLogin;
            _appWatcher.AfterLogout += OnAfterLogout;
            ControllerName = node.GetFullName();

			// Items are created before the detail view model, which starts on the dummy diagnosis
			// until something is selected.
			_diagnosisList.ForEach(diag => DiagnosisList.Add(new DiagnosisItemViewModel(this, diag, _messageParser, _appWatcher)));
            DiagnosisDetail = new DiagnosisDetailViewModel(dummyDiagnosis, _messageParser, DiagnosisDB, _appWatcher);
            // Categories must be loaded here, before SortByCategory reads _categories.
            UpdateCategoryList(deviceObject);
           
            SortByCategory(DiagnosisList);

            RefreshDiagsnosis(_diagnosisList);

            // Subscriptions are made last. Only Dispose removes them, so the page keeps receiving
            // these events until it is disposed.
            ObjMgr.ObjectAdded += OnObjectAdded;
            ObjMgr.ObjectRemoved += OnObjectRemoved;
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }


        #region Properties

        public string ControllerName
        {
            get { return GetProperty(() => ControllerName); }
            set { SetProperty(() => ControllerName, value); }
        }

        public string CurrentSelectedCategory
        {
            get { return GetProperty(() => CurrentSelectedCategory); }
            set { SetProperty(() => CurrentSelectedCategory, value); }
        }

        /// <summary>
        /// Every change re-runs DoFilter, which rebuilds all item view models.
        /// </summary>
        public String SearchedText
        {
            get { return GetProperty(() => SearchedText); }
            set
            {
                SetProperty(() => SearchedText, value); 
                DoFilter();
            }
        }

        /// <summary>
        /// Setting true starts the updater with Update(true), and setting false stops it. Logout
        /// forces this back to false.
        /// </summary>
        public bool AutoUpdate
        {
            get { return GetProperty(() => AutoUpdate); }

            set
            {
                SetProperty(() => AutoUpdate, value);

                if (value)
                {
                    OnlineUpdater.Update(true);
                }
                else
                {
                    OnlineUpdater.Stop();
                }
            }
        }

        /// <summary>
        /// This flag reaches each visible item through FilterDiagnosisByError. Setting it does not
        /// remove items from DiagnosisList by itself.
        /// </summary>
        public bool OnlyShowDeviceWithError
        {
            get { return GetProperty(() => OnlyShowDeviceWithError); }

            set
            {


                SetProperty(() => OnlyShowDeviceWithError, value);
                DoFilter();
            }
        }

        /// <summary>
        /// Returns false once Dispose has cleared the watcher.
        /// </summary>
        public bool IsOnline
        {
            get { return _appWatcher == null ? false : _appWatcher.IsLoggedIn(); }
        }

        public DiagnosisItemViewModel SelectedDiagnosis
        {
            get { return GetProperty(() => SelectedDiagnosis); }
            set
            {
                // Because of this early return, re-assigning the same item does not rebuild the
                // detail. OnDiagnosisItemUpdated gets around this by going through null.
                if (SelectedDiagnosis == value)
                {
                    return;
                }
                SetProperty(() => SelectedDiagnosis, value);
                // The previous detail is disposed before its replacement is made. A null selection
                // falls back to the dummy diagnosis, so a detail object is always present.
                DiagnosisDetail?.Dispose();
                if (value != null)
                {
                    DiagnosisDetail = new DiagnosisDetailViewModel(value.Diagnosis, _messageParser, DiagnosisDB, _appWatcher);
                }
                else
                {
                    DiagnosisDetail = new DiagnosisDetailViewModel(dummyDiagnosis, _messageParser, DiagnosisDB, _appWatcher);
                }
            }
        }

        public DiagnosisDetailViewModel DiagnosisDetail
        {
            get { return GetProperty(() => DiagnosisDetail); }
            private set { SetProperty(() => DiagnosisDetail, value); }
        }

        #endregion Properties

        #region Commands

        public DelegateCommand UpdateCommand
        {
            get { return _updateCommand ?? (_updateCommand = new DelegateCommand(OnUpdate)); }
        }
        private DelegateCommand _updateCommand;

        public DelegateCommand<string> SelectCategoryCommand
        {
            get { return _selectCategoryCommand ?? (_selectCategoryCommand = new DelegateCommand<string>(SelectCategoryClick)); }
        }
        private DelegateCommand<string> _selectCategoryCommand;

        #endregion Commands

        #region Private funcs
        /// <summary>
        /// Created on first use. The same updater then serves RefreshDiagsnosis, OnUpdate and
        /// AutoUpdate until Dispose nulls it.
        /// </summary>
        private DiagnosisUpdater OnlineUpdater => _diagnosisUpdater ?? (_diagnosisUpdater = new DiagnosisUpdater(null));

        protected ICommandManager12 CmdMgr => SystemInstances.Engine.CommandManager as ICommandManager12;

        /// <summary>
        /// Fetched once from the provider and shared by every detail view model created here.
        /// </summary>
        IDiagnosisDB DiagnosisDB => _diagnosisDb ?? (_diagnosisDb = _diagnosisDbProvider.GetDiagnosisDB());

        IObjectManager20 ObjMgr => _objMgr ?? (_objMgr = APEnvironment.ObjectMgr);
        IProjectStructureHelper PSHelper => _psHelper ?? (_psHelper = APEnvironment.PSHelper);

        /// <summary>
        /// Clearing the selection first swaps the detail to the dummy diagnosis. Then the updater's
        /// set is replaced, all messages are blanked, and a single Update(false) is issued.
        /// </summary>
        private void RefreshDiagsnosis(IList<IDiagnosis> diagnosisList)
        {
            SelectedDiagnosis = null;
            OnlineUpdater.Clear();
            OnlineUpdater.AddRange(diagnosisList);

            ClearDiagnosisMessage();
            OnlineUpdater.Update(false);
        }

        private void ClearDiagnosisMessage()
        {
            foreach (var item in this._diagnosisList)
            {
                // Each entry gets an empty raw message stamped with the current time, so old
                // online text does not carry across login or logout.
                item.SetRawMessage(string.Empty, DateTime.Now);
            }
        }

        /// <summary>
        /// Appends display names ordered by Order, without clearing first. For example, "IO" with
        /// Order 2 and "Bus" with Order 1 appear as Bus, IO.
        /// </summary>
        private void UpdateCategoryList(IDeviceObject devObj)
        {
            DiagnosisCategoryProvider categoryProvider = new DiagnosisCategoryProvider();
            _categories = categoryProvider.GetDiagnosisCategories(devObj);

            var categList = from c in _categories.CategoryList
                                orderby c.Order
                                select c;

            foreach (var item in categList)
            {
                CategoryList.Add(item.DisplayName);
            }
        }

        /// <summary>
        /// Returns Guid.Empty when any link is missing: a null node, an object that is not an
        /// IIoProvider, or no application.
        /// </summary>
        private Guid GetApplicationGuid(IPSNode targetDevice)
        {
            if (targetDevice == null)
            {
                return Guid.Empty;
            }

            IIoProvider ioProvider = targetDevice.GetObject(false) as IIoProvider;
            if (ioProvider == null)
            {
                return Guid.Empty;
            }

            IMetaObject plcConfig = ioProvider.GetApplication();
            if (plcConfig == null)
            {
                return Guid.Empty;
            }

            return plcConfig.ObjectGuid;
        }

        private void OnAfterLogin(object sender, EventArgs e)
        {
            this.RefreshDiagsnosis(this._diagnosisList);
            RaisePropertyChanged(nameof(IsOnline));
        }

        /// <summary>
        /// Resetting AutoUpdate stops the updater, and resetting the error flag re-runs DoFilter.
        /// </summary>
        private void OnAfterLogout(object sender, EventArgs e)
        {
            this.RefreshDiagsnosis(this._diagnosisList);
            RaisePropertyChanged(nameof(IsOnline));
            AutoUpdate = false;
            OnlyShowDeviceWithError = false;
        }

        /// <summary>
        /// When offline, this requests a login, and the refresh then comes from OnAfterLogin. When
        /// online, it runs a single Update(false).
        /// </summary>
        private void OnUpdate()
        {
            if (!IsOnline)
            {
                try
                {
                    string[] strArray = new string[] { _applicationGuid.ToString() };
                    CmdMgr.ExecuteCommand(LoginCommandGuid, strArray);
                }
                catch
                {
                    SystemInstances.Engine.Frame.MessageService.Error(Resources.ERROR_FAILED_LOGIN);
                    return;
                }
            }
            else
            {
                OnlineUpdater.Update(false);
            }
        }

        /// <summary>
        /// Ignored while online. Removing the controller itself closes the page, and removing an
        /// object with no diagnosis here changes nothing.
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (IsOnline)
            {
                return;
            }

            if (e.MetaObject.ObjectGuid.Equals(this._objectGuid))
            {
                CloseView();
                return;
            }

            if (!_diagnosisList.Any(diag => diag.MetaObjeStub.ObjectGuid.Equals(e.MetaObject.ObjectGuid)))
            {
                return;
            }

            _diagnosisList.RemoveAll(diag => diag.MetaObjeStub.ObjectGuid.Equals(e.MetaObject.ObjectGuid));

            // Walks backwards so RemoveAt does not shift items still to be checked. Items whose
            // diagnosis left the master set are dropped, and the selection is cleared first if it
            // is one of them.
            for (int i = DiagnosisList.Count - 1; i >= 0; i--)
            {
                var item = DiagnosisList[i];

                if (_diagnosisList.Contains(item.Diagnosis))
                {
                    continue;
                }

                if (SelectedDiagnosis != null && SelectedDiagnosis.Diagnosis.Equals(item.Diagnosis))
                {
                    SelectedDiagnosis = null;
                }
                DiagnosisList.RemoveAt(i);
            }

            // Re-initialises the detail after the set has changed.
            if (DiagnosisDetail != null)
            {
                DiagnosisDetail.Initialize();
            }
        }

        /// <summary>
        /// Ignored while online. Only nodes whose controller guid equals this page's object are
        /// accepted, and a node that yields no diagnoses adds nothing.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            if (IsOnline)
            {
                return;
            }

            IPSNode node = APEnvironment.PSHelper.FindNode(e.ObjectGuid);
            if (node == null)
            {
                return;
            }

            if (!_objectGuid.Equals(APEnvironment.PSHelper.GetControllerGuid(node)))
            {
                return;
            }

            List<IDiagnosis> diagnosisList = new List<IDiagnosis>();
            _diagnosisBuilder.GetDiagnosis(node, diagnosisList);
            if (!diagnosisList.Any())
            {
                return;
            }

            // New entries go into both lists and the visible list is then re-sorted. The current
            // category, text and error filters are not applied to them here.
            diagnosisList.ForEach(diag =>
            {
                this._diagnosisList.Add(diag);
                this.DiagnosisList.Add(new DiagnosisItemViewModel(this, diag, _messageParser, _appWatcher));
            }
            );

            SortByCategory(DiagnosisList);
        }

        /// <summary>
        /// Orders items by their sort index, placing items without one last via int.MaxValue.
        /// OrderBy is stable, so ties keep their order: indices 3, none, 1 become 1, 3, none. The
        /// passed collection is reordered in place and returned.
        /// </summary>
        private ObservableCollection<DiagnosisItemViewModel> SortByIndex(ObservableCollection<DiagnosisItemViewModel> diagnosisList)
        {
            var sorted = new List<DiagnosisItemViewModel>();
            sorted = diagnosisList.OrderBy(diag =>
            {
                int order = 0;
                if (!diag.Diagnosis.GetSortIndex(out order))
                {
                    return int.MaxValue;
                }
                else
                {
                    return order;
                }
            }
            ).ToList();

            // Moving sorted[i] into slot i works because slots 0 to i-1 already hold sorted[0] to
            // sorted[i-1], so the item is always found at i or later.
            for (int i = 0; i < sorted.Count; i++)
            {
                diagnosisList.Move(diagnosisList.IndexOf(sorted[i]), i);
            }

            return diagnosisList;
        }

        /// <summary>
        /// Groups items by walking _categories.CategoryList in its stored order and sorts each
        /// group by index. Because of the sorted.Contains check, an item matching several
        /// categories lands only in the first one. Items matching no category keep their relative
        /// order at the end.
        /// </summary>
        private void SortByCategory(ObservableCollection<DiagnosisItemViewModel> diagnosisList)
        {
            var sorted = new List<DiagnosisItemViewModel>();

            //process Group item
            ObservableCollection<DiagnosisItemViewModel> diagnosisListbyCategory = new ObservableCollection<DiagnosisItemViewModel>();

            foreach (var category in _categories.CategoryList)
            {
                // This buffer is reused. It is cleared for each category because SortByIndex
                // reorders it in place and its items are copied into sorted right away.
                diagnosisListbyCategory.Clear();
                var categoryList = from diag in diagnosisList
                                   where diag.Diagnosis.Category.Contains(category.Name) && !sorted.Contains(diag)
                                   select diag;
                categoryList.ToList().ForEach(diag => diagnosisListbyCategory.Add(diag));
                sorted.AddRange(SortByIndex(diagnosisListbyCategory));
            }

            var others = from diag in diagnosisList
                         where !sorted.Contains(diag)
                         select diag;

            others.ToList().ForEach(diag => sorted.Add(diag));

            // Uses the same in-place move pattern as SortByIndex, so the observable collection
            // ends in the order of sorted.
            for (int i = 0; i < sorted.Count; i++)
            {
                diagnosisList.Move(diagnosisList.IndexOf(sorted[i]), i);
            }
        }

        private void SelectCategoryClick(string categorySelected)
        {
            CurrentSelectedCategory = categorySelected;
            DoFilter();
        }

        /// <summary>
        /// Rebuilds the visible list from the master set with new item view models. The steps run
        /// in this order: category filter, text filter, error flags, then sort.
        /// </summary>
        private void DoFilter()
        {
            DiagnosisList.Clear();

            var result = FilterBySelectedCategory(_diagnosisList, CurrentSelectedCategory);

            result = FilterBySearchedText(result, SearchedText);

            result.ForEach(diag => DiagnosisList.Add(new DiagnosisItemViewModel(this, diag, _messageParser, _appWatcher)));

            FilterDiagnosisByError(DiagnosisList, OnlyShowDeviceWithError);

            SortByCategory(DiagnosisList);
        }

        /// <summary>
        /// Matches the display name with an invariant-culture comparison but filters on the
        /// internal Name. A null or unknown selection leaves the list unfiltered.
        /// </summary>
        private List<IDiagnosis> FilterBySelectedCategory(List<IDiagnosis> diagnosisList, string category)
        {
            var categoryInfo = _categories.CategoryList.FirstOrDefault(c => c.DisplayName.Equals(category, StringComparison.InvariantCulture));
            if (categoryInfo != null)
            {
                return _diagnosisList.Where(diagnosis => diagnosis.Category.Contains(categoryInfo.Name)).ToList();
            }

            return diagnosisList;
        }

        /// <summary>
        /// Uses a case-insensitive substring match on DeviceName via ToUpperInvariant, so "mod"
        /// matches "Module1". Null or whitespace text returns the input list.
        /// </summary>
        private List<IDiagnosis> FilterBySearchedText(List<IDiagnosis> diagnosisList, String searchedTest)
        {
            if (diagnosisList== null)
            {
                throw new ArgumentNullException(nameof(diagnosisList));
            }

            if (String.IsNullOrWhiteSpace(searchedTest))
            {
                return diagnosisList;
            }

            return diagnosisList.Where(diagnosis => diagnosis.DeviceName.ToUpperInvariant().Contains(searchedTest.ToUpperInvariant())).ToList();
        }

        private void FilterDiagnosisByError(ObservableCollection<DiagnosisItemViewModel> diagnosisList, bool isError)
        {
            foreach (var item in diagnosisList)
            {
                item.OnlyShowDeviceWithError = isError;

                // Set to true exactly when the item's ErrorId is non-empty.
                item.DeviceWithErrorId = string.IsNullOrEmpty(item.ErrorId) ? false : true;
            }
        }

        /// <summary>
        /// Closes the page when a project is closed and no new project takes its place.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null && newProject == null)
            {
                CloseView();
            }
        }

        /// <summary>
        /// Finds the open DiagnosisView for this object. If none is open, nothing is closed and
        /// nothing is disposed here.
        /// </summary>
        private void CloseView()
        {
            IView view = APEnvironment.Engine.Frame.GetViews().FirstOrDefault(v => v is DiagnosisView && (v as DiagnosisView).ObjectGuid.Equals(this._objectGuid));
            if (view == null)
            {
                return;
            }

            APEnvironment.Engine.Frame.CloseView(view);
            Dispose();
        }

        #endregion Private funcs

        #region IDisposable Support

        private bool _disposed;

        /// <summary>
        /// Managed cleanup runs only through Dispose(), and the finalizer path just sets the flag.
        /// _disposed turns repeat calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
                APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
                APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;

                if (_appWatcher != null)
                {
                    _appWatcher.AfterLogin -= OnAfterLogin;
                    _appWatcher.AfterLogout -= OnAfterLogout;
                    _appWatcher.Dispose();
                    _appWatcher = null;
                }

                _diagnosisUpdater.Dispose();
                _diagnosisUpdater = null;
            }

            _disposed = true;
        }

        ~DiagnosisPageViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support

        /// <summary>
        /// Setting null and then the item again forces the setter past its equality check, so the
        /// detail is disposed and rebuilt with fresh data.
        /// </summary>
        public void OnDiagnosisItemUpdated(DiagnosisItemViewModel diagItemVm)
        {
            if (SelectedDiagnosis == diagItemVm)
            {
                //this is equal to RaisePropertyChanged event; it is simple way to let DiagnosisDetail update
                SelectedDiagnosis = null;
                SelectedDiagnosis = diagItemVm;
            }
        }
    }
}
