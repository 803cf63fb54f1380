/*
 * Lists the controllers that support resource monitoring, each with its applications, and shows
 * memory areas, variables and CPU usage for the selected controller. Changes to application
 * selection come back through AppSelectChangedEvent into CheckIsLatestMemoryData, which checks
 * each selected application's compile context and then either fills the memory data from
 * ResourceMonitorConfig or clears it. The compile command generates code first and sets
 * _isCompileByResMonitor so that OnAfterGenerateCode skips its own check. While an application of
 * the selected controller is logged in on real hardware, a one-second timer reads CPU usage on a
 * worker thread and hands it to the UI dispatcher. Closing the view stops polling and saves
 * per-device choices in ProjectControllerOptionsHelper.DeviceStorageList, which initialization
 * reads back.
 */
namespace PelreLin.FenlaRex.ResourceMonitor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Timers;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;
    using System.Windows.Forms;
    using System.Text.RegularExpressions;
    using PelreLin.FenlaRex.ControlLib;
    using System.Windows.Threading;
    using System.Threading;
    using PelreLin.FenlaRex.ResourceMonitor.ConfigData;
    using PelreLin.FenlaRex.ControlLib.Utility;
    using PelreLin.FenlaRex.ResourceMonitor.Interface;
    using PelreLin.FenlaRex.ResourceMonitor.Models;
    using PelreLin.FenlaRex.CommonUtilities;
    using RALLAVIK.CommonUtilities; // (this build: ObservableCollectionAdv is declared there, in 042)
    using System.Globalization;
    using PelreLin.FenlaRex.ResourceMonitor.Online;
    using PELTELOR.ElreVia.Core.MetaObject;
    // (this build: the online manager's older login events, the project's active-application event and the frame's ViewClosed
    // are reached through the stand-in host's declaring interfaces: IOnlineManager, ActiveApplicationChangedEventHandler, IFrame2)

    /// <summary>
    /// ViewModel of class ResourceMonitorView.
    /// Contains all necessary informations of ResourceMonitorListView.
    /// </summary>
    internal class ResourceMonitorViewModel : ViewModelBase, IDisposable
    {
        #region Constants
        /// <summary>
        /// Applications whose name contains this text are left out of every device's application
        /// list, both at initialization and when they are added later.
        /// </summary>
        private const string ONLINE_CONFIG_MODE_APP_NAME = "HiddenOnlineConfigModeApp";
        /// <summary>
        /// Polling interval of the CPU usage timer, in milliseconds, so one read per second.
        /// </summary>
        private const int DEPARTURE_INTERVAL = 1000;
        #endregion

        #region Field
        /// <summary>
        /// Current selected controller.
        /// </summary>
        private DeviceItem _selectedDevice;

        /// <summary>
        /// True when the shown memory data matches the current compiled state of the selected
        /// applications. The setter also recomputes IsCompileButtonEnabled.
        /// </summary>
        private bool _isLatestData = false;

        private bool _isSelectedAllApplication = false;

        private bool _isUnSelectedAllApplication = false;

        private string _applicationStatusText;

        private bool _isHideChart = false;

        private bool _isCompileButtonEnabled = false;

        /// <summary>
        /// A new timer is created by GetOnlinePlcCpuUsage on each login refresh. It is stopped by
        /// UpdateSelectedDeviceOnlineDialog and OnClosedView.
        /// </summary>
        private System.Timers.Timer _timer;

        /// <summary>
        /// Set before each GenerateCode call from the compile command so that OnAfterGenerateCode
        /// does not run a second freshness check. That handler clears it after each generation, and
        /// a failed check clears it too.
        /// </summary>
        private bool _isCompileByResMonitor = false;

        /// <summary>
        /// Serializes GetCpuUsage, because timer ticks can arrive on different thread-pool threads
        /// and may overlap.
        /// </summary>
        private readonly object _obj = new object();
        #endregion

        #region Ctor
        /// <summary>
        /// Assumes at least one supported controller, because it reads the first list element.
        /// Setting SelectedDevice already runs the freshness check and the login refresh.
        /// </summary>
        public ResourceMonitorViewModel()
        {
            ResourceMonitorConfig = new ResourceMonitorModel();
            InitializeDevices();
            RegisterEvents();
            SelectedDevice = AllDeviceList[0];
            // Repeats the login refresh. It stops the timer from the previous call before it may
            // start a new one, so only one timer polls.
            UpdateSelectedDeviceOnlineDialog();
        }
        #endregion

        #region Property
        public ResourceMonitorModel ResourceMonitorConfig { get; set; }

        public ObservableCollectionAdv<CoreItem> CpuUsageList { get; set; }

        public ObservableCollectionAdv<MemoryAreaItem> MemoryItemList { get; set; }

        /// <summary>
        /// All multiple controller list.
        /// </summary>
        public ObservableCollectionAdv<DeviceItem> AllDeviceList { get; set; } = new ObservableCollectionAdv<DeviceItem>();

        /// <summary>
        /// With a non-null value the setter runs CheckIsLatestMemoryData, which dereferences
        /// SelectedDevice, and then refreshes the login and CPU state. With null it only raises the
        /// notification.
        /// </summary>
        public DeviceItem SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }

            set
            {
                _selectedDevice = value;
                if (_selectedDevice != null)
                {
                    CheckIsLatestMemoryData(null, null);
                    UpdateSelectedDeviceOnlineDialog();
                }
                RaisePropertyChanged("SelectedDevice");
            }
        }

        /// <summary>
        /// Looked up again on every read. It is null when no device is selected or the object is
        /// not an IDeviceObject5.
        /// </summary>
        public IDeviceObject5 SelectedDeviceObject
        {
            get
            {
                if (SelectedDevice != null)
                {
                    return APEnvironment.DeviceObjectHelper.GetDeviceObject(SelectedDevice.DeviceGuid)
                        as IDeviceObject5;
                }
                return null;
            }
        }

        public bool IsLatestData
        {
            get
            {
                return _isLatestData;
            }

            set
            {
                _isLatestData = value;
                // Example: when data is stale (false) and some application is selected, the button
                // is enabled. When data is current (true), it is disabled.
                IsCompileButtonEnabled = !value && !IsUnSelectedAllApplication;
                RaisePropertyChanged("IsLatestData");
            }
        }

        /// <summary>
        /// Setting this to true selects every unselected application. Each change raises
        /// AppSelectChangedEvent and so runs CheckIsLatestMemoryData. That check sets this property
        /// to true only when all applications are already selected, so the loop finds nothing to
        /// change and does not recurse. Setting it to false changes nothing else.
        /// </summary>
        public bool IsSelectedAllApplication
        {
            get
            {
                return _isSelectedAllApplication;
            }

            set
            {
                _isSelectedAllApplication = value;
                if (_isSelectedAllApplication)
                {
                    IsUnSelectedAllApplication = false;
                    SelectedDevice.MultiApplicationList.ToList().ForEach(a =>
                    {
                        if (!a.IsSelected)
                        {
                            a.IsSelected = true;
                        }
                    });
                }
                RaisePropertyChanged("IsSelectedAllApplication");
            }
        }

        /// <summary>
        /// Setting this to true deselects every selected application. Each deselection re-enters
        /// CheckIsLatestMemoryData, which may reset both flags along the way. The last deselection
        /// leaves zero selected, so that call sets this flag back to true.
        /// </summary>
        public bool IsUnSelectedAllApplication
        {
            get
            {
                return _isUnSelectedAllApplication;
            }

            set
            {
                _isUnSelectedAllApplication = value;
                IsCompileButtonEnabled = !value && !IsLatestData;
                if (_isUnSelectedAllApplication)
                {
                    IsSelectedAllApplication = false;
                    SelectedDevice.MultiApplicationList.ToList().ForEach(a =>
                    {
                        if (a.IsSelected)
                        {
                            a.IsSelected = false;
                        }
                    });
                    IsLatestData = false;
                    ApplicationStatusText = Resources.Resource.SELECT_APPLICATION;
                }
                RaisePropertyChanged("IsUnSelectedAllApplication");
            }
        }

        public string ApplicationStatusText
        {
            get
            {
                return _applicationStatusText;
            }

            set
            {
                _applicationStatusText = value;
                RaisePropertyChanged("ApplicationStatusText");
            }
        }

        public bool IsHideChart
        {
            get
            {
                return _isHideChart;
            }

            set
            {
                _isHideChart = value;
                RaisePropertyChanged("IsHideChart");
            }
        }

        public bool IsCompileButtonEnabled
        {
            get
            {
                return _isCompileButtonEnabled;
            }

            set
            {
                _isCompileButtonEnabled = value;
                RaisePropertyChanged("IsCompileButtonEnabled");
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// Each read of this property returns a new RelayCommand.
        /// </summary>
        public RelayCommand CompileBtnClickCommand
        {
            get
            {
                return new RelayCommand(OnCompileBtnClick);
            }
        }
        #endregion

        #region Function
        /// <summary>
        /// Compiles the selected applications and updates the memory data.
        /// </summary>
        private void OnCompileBtnClick()
        {
            // Any exception from code generation or from the context checks is shown in a message
            // box. The memory lists are not cleared on this path.
            try
            {
                var selectedAppGuid = SelectedDevice.MultiApplicationList.AsEnumerable().Where(a => a.IsSelected).Select(a => a.AppGuid).ToList();
                // With nothing selected, the click behaves like deselecting everything and clears
                // the shown memory data.
                if (!selectedAppGuid.Any())
                {
                    IsUnSelectedAllApplication = true;
                    ClearMemoryData();
                }
                else
                {
                    foreach (var appguid in selectedAppGuid)
                    {
                        // Set again for every application because OnAfterGenerateCode clears it
                        // after each generation.
                        _isCompileByResMonitor = true;
                        bool onlinechange = false;
                        // Reads whether the existing compile context contains online change code
                        // and passes that flag to GenerateCode as its second argument. Without a
                        // context, false is passed.
                        var currentRefGuid = APEnvironment.LanguageModelMgr.GetCompileContext(appguid)
                        as ICompileContext14;
                        if (currentRefGuid != null)
                        {
                            onlinechange = currentRefGuid.ContainsOnlineChangeCode;
                        }

                        APEnvironment.LanguageModelMgr.GenerateCode(appguid, onlinechange, false);
                        var context = GetCompileOrRefContext(appguid, out var isRefContext);
                        var isUpToDate = true;
                        // An application passes if it has a compile context. If only a reference
                        // context exists, that context must also report itself up to date. The
                        // loop stops at the first application that fails and clears the shown
                        // data.
                        if (context == null || (isRefContext && !context.IsUpToDate(out isUpToDate)))
                        {
                            _isCompileByResMonitor = false;
                            IsLatestData = false;
                            ApplicationStatusText = Resources.Resource.SELECTED_APPLICATION_COMPILE_ERROR;
                            ClearMemoryData();
                            return;
                        }
                    }
                    // Reached only when every selected application passed, so the memory data is
                    // built from all of them together.
                    IsLatestData = true;
                    UpdateMemoryData(selectedAppGuid);
                }
            }
            catch (Exception exc)
            {
                IsLatestData = false;
                ApplicationStatusText = Resources.Resource.SELECTED_APPLICATION_COMPILE_ERROR;
                MessageBox.Show(exc.Message, Resources.Resource.RESOURCE_MONITOR_PROMPT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void RegisterEvents()
        {
            // Each subscription has a matching removal in Dispose. Removal with a new delegate
            // works because delegates with the same target and method compare equal.
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
            APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);
            APEnvironment.LanguageModelMgr.AfterClearAll += new EventHandler(OnAfterClearAll);
            APEnvironment.LanguageModelMgr.AfterGenerateCode += new CompileEventHandler(OnAfterGenerateCode);
            APEnvironment.LanguageModelMgr.SignatureChanged += new SignatureChangedEventHandler(OnCompiledChanged);
            APEnvironment.LanguageModelMgr.SignatureInserted += new SignatureChangedEventHandler(OnCompiledChanged);
            APEnvironment.LanguageModelMgr.SignatureDeleted += new SignatureChangedEventHandler(OnCompiledChanged);
            ((IOnlineManager)APEnvironment.OnlineManager).AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnAfterAppLogin);
            ((IOnlineManager)APEnvironment.OnlineManager).AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnAfterAppLogout);
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
            // Bound to the project that is primary at this moment, not to any project that becomes
            // primary later.
            APEnvironment.Engine.Projects.PrimaryProject.ActiveApplicationChanged += new ActiveApplicationChangedEventHandler(OnActiveApplicationChanged);
            ((IFrame2)APEnvironment.Engine.Frame).ViewClosed += new ViewEventHandler(OnClosedView);
            APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);
        }

        /// <summary>
        /// Occurs after an object is added.
        /// </summary>
        /// <param name="sender">The event issuer.</param>
        /// <param name="e">Stores information about objects added.</param>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            // Objects that are not found, have no controller, or sit under a controller without
            // resource monitoring support are ignored.
            var childMetaNode = APEnvironment.PSHelper.FindNode(e.ObjectGuid, e.ProjectHandle);
            var parentControllerNode = APEnvironment.PSHelper.GetControllerNode(childMetaNode);
            if (parentControllerNode == null || !Utilities.IsSupportResourceMonitor(parentControllerNode))
            {
                return;
            }

            // A node without a parent counts as a controller, so a new root node becomes a new
            // device with its applications.
            if (IsControllerNode(childMetaNode))
            {
                // New Controller object.
                var device = new DeviceItem(childMetaNode.GetFullName(), childMetaNode.ObjectGuid);
                InitializeApplications(device);
                AllDeviceList.Add(device);
            }
            else if (IsApplicationNode(childMetaNode)
                && !childMetaNode.GetFullName().Contains(ONLINE_CONFIG_MODE_APP_NAME))
            {
                // New application object.
                var newAppObject = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid);
                var appItem = new ApplicationItem(newAppObject.Name, newAppObject.ObjectGuid);
                appItem.IsSelected = true;
                appItem.AppSelectChangedEvent += CheckIsLatestMemoryData;
                AllDeviceList.First(d => d.DeviceGuid == parentControllerNode.ObjectGuid).MultiApplicationList
                    .Add(appItem);
                CheckIsLatestMemoryData(null, null);
            }

            RaisePropertyChanged("AllDeviceList");
            RaisePropertyChanged("SelectedDevice");
        }

        /// <summary>
        /// Occurs after an object is removed.
        /// </summary>
        /// <param name="sender">The event issuer.</param>
        /// <param name="e">Stores informations about removed objects.</param>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // The removed identifier is first matched against listed devices. If it is not a
            // device, it is treated as a possible application.
            if (IsSelectedControllerNode(e.MetaObject.ObjectGuid))
            {
                // Remove device object.
                AllDeviceList.Remove(
                   AllDeviceList.FirstOrDefault(d => d.DeviceGuid == e.MetaObject.ObjectGuid));

                // This method does not clear SelectedDevice itself, so this branch runs only if
                // something else has set it to null.
                if (SelectedDevice == null)
                {
                    // Before closing ResourceMonitorView, select exactly one controller.
                    if (AllDeviceList.Any())
                    {
                        SelectedDevice = AllDeviceList[0];
                    }
                    else
                    {
                        // Close ResourceMonitorView, because there is no any controller.
                        CloseView();
                    }
                }
            }
            else
            {
                // Remove application objects.
                foreach (var item in AllDeviceList)
                {
                    // Every device holding the identifier loses one entry, and each removal runs
                    // the freshness check again.
                    var removeAppData = item.MultiApplicationList.Any(a => a.AppGuid == e.MetaObject.ObjectGuid);
                    if (removeAppData)
                    {
                        item.MultiApplicationList.Remove(item.MultiApplicationList.FirstOrDefault(a => a.AppGuid == e.MetaObject.ObjectGuid));
                        CheckIsLatestMemoryData(null, null);
                    }
                }
            }

            RaisePropertyChanged("AllDeviceList");
            RaisePropertyChanged("SelectedDevice");
        }

        /// <summary>
        /// Occurs after an object is renamed.
        /// </summary>
        /// <param name="sender">The event issuer.</param>
        /// <param name="e">Stores informations about the renamed object.</param>
        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            // The node is looked up without a project handle, while the stub comes from the
            // primary project. Objects that are neither controllers nor applications only cause
            // the notifications.
            var node = APEnvironment.PSHelper.FindNode(e.ObjectGuid);
            var stubChild = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid);
            if (IsControllerNode(node))
            {
                var device = AllDeviceList.FirstOrDefault(d => d.DeviceGuid == e.ObjectGuid);
                if (device != null)
                {
                    device.DeviceName = stubChild.Name;
                }
            }
            else if (IsApplicationNode(node))
            {
                foreach (var item in AllDeviceList)
                {
                    var appItem = item.MultiApplicationList.FirstOrDefault(a => a.AppGuid == e.ObjectGuid);
                    if (appItem != null)
                    {
                        appItem.AppName = stubChild.Name;
                    }
                }
            }

            RaisePropertyChanged("AllDeviceList");
            RaisePropertyChanged("SelectedDevice");
        }

        /// <summary>
        /// Occurs after the signature changed.
        /// </summary>
        /// <param name="sender">The event issuer.</param>
        /// <param name="e">Stores informations about compiled changed event.</param>
        private void OnCompiledChanged(object sender, SignatureChangedEventArgs e)
        {
            // Any signature insert, change or delete marks the data stale without clearing the
            // lists. The status text depends on whether anything is selected.
            IsLatestData = false;
            ApplicationStatusText = IsUnSelectedAllApplication ? Resources.Resource.SELECT_APPLICATION : Resources.Resource.GET_LATEST_DATA_LABEL;
        }

        /// <summary>
        /// Occurs after the primary project switch.
        /// </summary>
        /// <param name="oldProject">The old project.</param>
        /// <param name="newProject">The new project.</param>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Closes the view only when a project is closed with no new one opened. Switching from
            // one project to another does nothing here.
            if (oldProject != null && newProject == null)
            {
                CloseView();
            }
        }

        /// <summary>
        /// Occurs after all objects were cleared.
        /// </summary>
        /// <param name="sender">The event issuer.</param>
        /// <param name="e">Stores information about the event issuer.</param>
        private void OnAfterClearAll(object sender, EventArgs e)
        {
            ClearMemoryData();
            IsLatestData = false;
            ApplicationStatusText = Resources.Resource.GET_LATEST_DATA_LABEL;
        }

        /// <summary>
        /// Occurs after code generation.
        /// </summary>
        /// <param name="sender">The event issuer.</param>
        /// <param name="e">Stores information about the application compile flags.</param>
        private void OnAfterGenerateCode(object sender, CompileEventArgs e)
        {
            // Generation started elsewhere triggers a freshness check, because the compile command
            // checks its own results. The flag is cleared in both cases.
            if (!_isCompileByResMonitor)
            {
                CheckIsLatestMemoryData(null, null);
            }
            _isCompileByResMonitor = false;
        }

        /// <summary>
        /// Occurs after the view was closed.
        /// </summary>
        /// <param name="sender">The event issuer.</param>
        /// <param name="e">Stores information about the closed view.</param>
        private void OnClosedView(object sender, ViewEventArgs e)
        {
            // Reacts only to this view type. It stops polling and saves the current selections,
            // but it does not dispose this object.
            if (e.View is ResourceMonitorView)
            {
                _timer?.Stop();
                StorageSelectedItem();
            }
        }

        /// <summary>
        /// Occurs after the device has been updated.
        /// </summary>
        /// <param name="sender">The event issuer.</param>
        /// <param name="e">Stores information of device that had been updated.</param>
        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            // Devices which should be displayed are those that support Resource Monitor.
            InitializeDevices();
            if (AllDeviceList.Any())
            {
                SelectedDevice = AllDeviceList[0];
            }
            else
            {
                CloseView();
            }
        }

        /// <summary>
        /// Judges the PS node is controller node.
        /// </summary>
        /// <param name="node">The node of project structure.</param>
        /// <returns>If node is controller node, return true.</returns>
        private bool IsControllerNode(IPSNode node)
        {
            // Any node without a parent counts as a controller. A null node counts as none.
            return node != null && node.ParentNode == null;
        }

        /// <summary>
        /// Judges the PS node is controller node.
        /// </summary>
        /// <param name="guid">The node object's guid.</param>
        /// <returns>If node is controller node, return true.</returns>
        private bool IsSelectedControllerNode(Guid guid)
        {
            // Despite its name, this checks whether the identifier belongs to any listed device,
            // not only the selected one.
            foreach (var item in AllDeviceList)
            {
                if (item.DeviceGuid == guid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Judges the PS node has application object.
        /// </summary>
        /// <param name="node">The node of project structure.</param>
        /// <returns>Contains application object, return true.</returns>
        private bool IsApplicationNode(IPSNode node)
        {
            // True when the node's object type implements IApplicationObject, so derived
            // application types also count.
            return node != null && typeof(IApplicationObject).IsAssignableFrom(node.ObjectType);
        }

        private void InitializeDevices()
        {
            // Clears the list first, so devices that have disappeared or lost support drop out.
            AllDeviceList.Clear();
            var allDeviceNodes = APEnvironment.PSHelper.GetAllControllerNodes();
            foreach (var node in allDeviceNodes)
            {
                if (Utilities.IsSupportResourceMonitor(node))
                {
                    var device = new DeviceItem(node.GetFullName(), node.ObjectGuid);
                    InitializeApplications(device);
                    AllDeviceList.Add(device);
                }
            }

            // A second pass restores the filter settings saved for each device. Stored integers
            // are cast back to the enums, and with no saved list nothing is restored.
            foreach (var deviceItem in AllDeviceList)
            {
                var deviceStorage = ProjectControllerOptionsHelper.DeviceStorageList?.FirstOrDefault(d => d.DeviceGuid.Equals(deviceItem.DeviceGuid));
                if (deviceStorage != null)
                {
                    deviceItem.SelectedArea = (MemoryNameTypes)deviceStorage.SelectedArea;
                    deviceItem.SelectedStatus = (VariableStatus)deviceStorage.SelectedStatus;
                    deviceItem.SearchText = deviceStorage.SearchText;
                    deviceItem.IsOnlyShowUserVariable = deviceStorage.IsOnlyShowUserVariable;
                }
            }

            RaisePropertyChanged("AllDeviceList");
        }

        /// <summary>
        /// Scans all application stubs of the primary project and keeps those whose root controller
        /// is this device. A project with N devices is therefore scanned N times.
        /// </summary>
        private void InitializeApplications(DeviceItem deviceItem)
        {
            var proHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            var appObjects = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(proHandle, typeof(IApplicationObject));
            foreach (var appObject in appObjects)
            {
                // Find the be selected application object.
                if (!appObject.Name.Contains(ONLINE_CONFIG_MODE_APP_NAME)
                    && APEnvironment.PSHelper.GetRootControllerGuid(appObject.ObjectGuid, proHandle) == deviceItem.DeviceGuid)
                {
                    var deviceStorage = ProjectControllerOptionsHelper.DeviceStorageList?.FirstOrDefault(d => d.DeviceGuid.Equals(deviceItem.DeviceGuid));
                    var appItem = new ApplicationItem(appObject.Name, appObject.ObjectGuid);
                    // With no saved entry for this device every application starts selected. With
                    // a saved entry only the saved identifiers do, so an application added since
                    // the save starts unselected.
                    appItem.IsSelected = deviceStorage == null || deviceStorage.SelectedApplicationGuid.Any(g => g.Equals(appObject.ObjectGuid));
                    // Attached after the initial selection, so building the list runs no freshness
                    // checks.
                    appItem.AppSelectChangedEvent += CheckIsLatestMemoryData;
                    deviceItem.MultiApplicationList.Add(appItem);
                }
            }
        }

        /// <summary>
        /// Checks whether the compiled data of the selected applications is up to date and updates the memory data.
        /// </summary>
        private void CheckIsLatestMemoryData(object sender, EventArgs e)
        {
            // The sender and the arguments are ignored, so direct calls pass null. Example: with 3
            // applications and 3 selected, the select-all flag becomes true. With 2 selected, both
            // flags become false. Then the same context rule as the compile command decides
            // between loading data and clearing it.
            var selectedAppGuid = SelectedDevice.MultiApplicationList.AsEnumerable().Where(a => a.IsSelected).Select(a => a.AppGuid).ToList();
            if (selectedAppGuid.Any())
            {
                if (selectedAppGuid.Count() == SelectedDevice.MultiApplicationList.Count())
                {
                    IsSelectedAllApplication = true;
                }
                else
                {
                    IsSelectedAllApplication = false;
                    IsUnSelectedAllApplication = false;
                }
                foreach (var appguid in selectedAppGuid)
                {
                    var context = GetCompileOrRefContext(appguid, out var isRefContext);
                    var isUpToDate = true;
                    if (context == null || (isRefContext && !context.IsUpToDate(out isUpToDate)))
                    {
                        IsLatestData = false;
                        ApplicationStatusText = Resources.Resource.GET_LATEST_DATA_LABEL;
                        ClearMemoryData();
                        return;
                    }
                }
                IsLatestData = true;
                UpdateMemoryData(selectedAppGuid);
            }
            else
            {
                IsUnSelectedAllApplication = true;
                ClearMemoryData();
            }
        }

        private ICompileContext12 GetCompileOrRefContext(Guid appguid, out bool isRefContext)
        {
            // Null is returned for an empty identifier. Otherwise the real compile context is
            // preferred, and isRefContext is true only when the reference context was used
            // instead.
            isRefContext = false;
            if (appguid == Guid.Empty)
            {
                return null;
            }

            var context = APEnvironment.LanguageModelMgr.GetCompileContext(appguid) as ICompileContext12;
            if (context == null)
            {
                context = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(appguid) as ICompileContext12;
                isRefContext = context != null;
            }
            return context;
        }

        /// <summary>
        /// Update the memory infomaton.
        /// </summary>
        private void UpdateMemoryData(IList<Guid> selectedAppGuid)
        {
            // Cleared before the update, so a failure leaves the variable list empty. Errors are
            // logged, not shown, and MemoryItemList keeps its previous content.
            SelectedDevice.AllVariableItemList.Clear();
            try
            {
                ResourceMonitorConfig.UpdateMemoryAreaInfo(selectedAppGuid);
                RefreshUI();
            }
            catch (Exception exc)
            {
                IsLatestData = false;
                ApplicationStatusText = Resources.Resource.GET_LATEST_DATA_LABEL;
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), exc.Message, null);
            }
        }

        private void RefreshUI()
        {
            // Three guards run in order: any area with a maximum size of 0, then any area whose
            // used size exceeds its maximum, then a model count other than six. Each guard returns
            // before MemoryItemList is rebuilt. The button is disabled after IsLatestData because
            // that setter would otherwise re-enable it.
            var unknownMemoryModel = ResourceMonitorConfig.MemoryModelList.FirstOrDefault(m => m.MaxSize == 0);
            if (unknownMemoryModel != null)
            {
                IsLatestData = false;
                IsCompileButtonEnabled = false;
                ApplicationStatusText = Resources.Resource.UPDATE_CONTROLLER_VERSION;
                return;
            }
            // When Used Size beyond Max Size, MemoryAreaItems don't to be displayed.
            IMemoryArea beyondMaxSizeModel = ResourceMonitorConfig.MemoryModelList.FirstOrDefault(m => m.UsedSize > m.MaxSize);
            if (beyondMaxSizeModel != null)
            {
                IsLatestData = false;
                IsCompileButtonEnabled = false;
                ApplicationStatusText = string.Format(CultureInfo.InvariantCulture, Resources.Resource.USED_SIZE_EXCEED_MAX_SIZE, Enum.GetName(typeof(MemoryNameTypes), beyondMaxSizeModel.MemoryName));
                return;
            }
            if (ResourceMonitorConfig.MemoryModelList.Count != 6)
            {
                IsLatestData = false;
                IsCompileButtonEnabled = false;
                ApplicationStatusText = Resources.Resource.GET_LATEST_DATA_LABEL;
                return;
            }

            MemoryItemList = new ObservableCollectionAdv<MemoryAreaItem>();
            foreach (var model in ResourceMonitorConfig.MemoryModelList)
            {
                var areaItem = new MemoryAreaItem();
                areaItem.MemoryName = EnumHelper.GetEnumDescription(model.MemoryName);
                areaItem.MaxSize = model.MaxSize;
                areaItem.UsedSize = model.UsedSize;
                MemoryItemList.Add(areaItem);

                UpdateVariableList(model);
            }
            //按地址排序
            SelectedDevice.AllVariableItemList.Sort((x, y) => string.Compare(x.AddressRange, y.AddressRange, StringComparison.InvariantCulture));
            SelectedDevice.AllVariableItemList.Reverse();
            // Runs only after the full list is built and ordered.
            SelectedDevice.DoFilter();
            RaisePropertyChanged("MemoryItemList");
        }

        private void UpdateVariableList(IMemoryArea model)
        {
            // A null model or a null variable list adds nothing.
            if (model?.VariableModelList != null)
            {
                foreach (var item in model.VariableModelList)
                {
                    var variableItem = new VariableItem(item);
                    if (variableItem.Status == VariableStatus.Conflict)
                    {
                        // Conflicting variable names are joined with commas, for example "a,b",
                        // into the tooltip text.
                        var conflictString = string.Join(",", item.ConflictVariable.ToArray());
                        variableItem.ConflictVariableToolTip = 
                            string.Format(CultureInfo.InvariantCulture, Resources.Resource.CONFLICT_VARIABLE, conflictString);
                    }
                    SelectedDevice.AllVariableItemList.Add(variableItem);
                }
            }
        }

        /// <summary>
        /// Replaces the memory area list and empties only SpecificVariableItemList.
        /// AllVariableItemList is left as it is.
        /// </summary>
        private void ClearMemoryData()
        {
            MemoryItemList = new ObservableCollectionAdv<MemoryAreaItem>();
            SelectedDevice.SpecificVariableItemList.Clear();
            RaisePropertyChanged("SelectedDevice");
            RaisePropertyChanged("MemoryItemList");
        }

        private void CloseView()
        {
            // Closes the first open view of this type. When none is open, nothing happens.
            IView resMonitorView = APEnvironment.Engine.Frame.GetViews().FirstOrDefault(v => v is ResourceMonitorView);
            if (resMonitorView == null)
            {
                return;
            }

            APEnvironment.Engine.Frame.CloseView(resMonitorView);
        }

        private void StorageSelectedItem()
        {
            try
            {
                // Builds a fresh snapshot of every listed device and replaces the whole stored
                // list, so devices no longer listed lose their saved entries. Failures are logged
                // and leave the old list in place.
                var deviceStorageList = new List<DeviceItemStorage>();
                foreach (var item in AllDeviceList)
                {
                    if (!ProjectControllerOptionsHelper.AlarmValueDic.ContainsKey(item.DeviceGuid))
                    {
                        ProjectControllerOptionsHelper.AlarmValueDic.Remove(item.DeviceGuid);
                    }
                    DeviceItemStorage deviceStorage = new DeviceItemStorage
                    {
                        DeviceGuid = item.DeviceGuid,
                        DeviceName = item.DeviceName,
                        SelectedArea = (int)item.SelectedArea,
                        SelectedStatus = (int)item.SelectedStatus,
                        SearchText = item.SearchText,
                        IsOnlyShowUserVariable = item.IsOnlyShowUserVariable,
                        SelectedApplicationGuid = item.MultiApplicationList.Where(a => a.IsSelected).Select(a => a.AppGuid).ToList()
                    };
                    deviceStorageList.Add(deviceStorage);
                }
                ProjectControllerOptionsHelper.DeviceStorageList = deviceStorageList;
            }
            catch (Exception e)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message, null);
            }
        }

        private void OnAfterAppLogin(object sender, OnlineEventArgs e)
        {
            UpdateSelectedDeviceOnlineDialog();
        }

        private void OnAfterAppLogout(object sender, OnlineEventArgs e)
        {
            UpdateSelectedDeviceOnlineDialog();
        }

        private void OnActiveApplicationChanged(IProject project)
        {
            UpdateSelectedDeviceOnlineDialog();
        }

        /// <summary>
        /// Any running timer is stopped first. Polling restarts only if an application of the
        /// selected controller is still logged in.
        /// </summary>
        private void UpdateSelectedDeviceOnlineDialog()
        {
            _timer?.Stop();

            if (IsControllerAppLoggedIn())
            {
                SelectedDevice.IsLoggedIn = true;
                GetOnlinePlcCpuUsage();
            }
            else
            {
                SelectedDevice.IsLoggedIn = false;
            }
        }

        private bool IsControllerAppLoggedIn()
        {
            // True as soon as any application under the selected controller reports a logged-in
            // online application.
            var allAppNodes = APEnvironment.PSHelper.GetAllChildren<IApplicationObject>(-1, SelectedDevice.DeviceGuid);
            foreach (var item in allAppNodes)
            {
                IOnlineApplication app = APEnvironment.OnlineManager.GetApplication(item.ObjectGuid);
                if (app != null && app.IsLoggedIn)
                {
                    return true;
                }
            }
            return false;
        }

        private void GetOnlinePlcCpuUsage()
        {
            // In simulation mode no timer is started, so CPU usage is not polled and the old timer
            // stays stopped.
            if (SelectedDeviceObject.SimulationMode)
            {
                SelectedDevice.IsSimulationMode = true;
            }
            else
            {
                SelectedDevice.IsSimulationMode = false;
                // Setting Enabled to true already starts the timer, so the Start call that follows
                // does not change its state. Elapsed is raised on thread-pool threads because no
                // synchronizing object is set.
                _timer = new System.Timers.Timer
                {
                    Interval = DEPARTURE_INTERVAL,
                    Enabled = true
                };
                _timer.Elapsed += new ElapsedEventHandler(GetCpuUsage);
                _timer.Start();
            }
        }

        private void GetCpuUsage(object sender, ElapsedEventArgs e)
        {
            lock (_obj)
            {
                // Yields null when the service has no list or no entry for the selected device.
                // SelectedDevice is read here on the timer thread.
                var cpu = CpuUsageService.Instance.LoggedInDeviceStatusList?.FirstOrDefault(d => d.DeviceGuid == SelectedDevice.DeviceGuid)?.CpuUsageInfo;
                // Hands the value to the UI thread at background priority.
                // ParameterizedThreadStart only supplies a delegate that takes one object.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.BeginInvoke(
                    DispatcherPriority.Background, new ParameterizedThreadStart(UpdateCpuUsage), cpu);
            }
        }

        private void UpdateCpuUsage(object cpu)
        {
            if (SelectedDevice == null)
            {
                return;
            }
            // A new list is created on every tick, and the notification is raised even when no
            // data arrived.
            CpuUsageList = new ObservableCollectionAdv<CoreItem>();
            if (cpu != null)
            {
                // The value is expected to be a MatchCollection. Element 0 is the average and the
                // rest are cores numbered from 1. Example: matches "35", "20" and "50" give
                // average "35", core "1" at "20" and core "2" at "50".
                var sourceCpu = (MatchCollection)cpu;
                SelectedDevice.CpuAverageUsage = sourceCpu.Count > 0 ? sourceCpu[0].ToString() : string.Empty;
                for (int i = 1; i < sourceCpu.Count; i++)
                {
                    var coreItem = new CoreItem()
                    {
                        CoreId = i.ToString(CultureInfo.InvariantCulture),
                        CoreUsage = sourceCpu[i]?.ToString()
                    };

                    CpuUsageList.Add(coreItem);
                }
            }
            else
            {
                SelectedDevice.CpuAverageUsage = string.Empty;
            }
            RaisePropertyChanged("CpuUsageList");
        }
        #endregion

        #region IDisposable Implement
        /// <summary>
        /// Makes repeated Dispose calls return early after the first one.
        /// </summary>
        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Dispose managed resources.
                APEnvironment.ObjectMgr.ObjectAdded -= new ObjectEventHandler(OnObjectAdded);
                APEnvironment.ObjectMgr.ObjectRemoved -= new ObjectRemovedEventHandler(OnObjectRemoved);
                APEnvironment.ObjectMgr.ObjectRenamed -= new ObjectRenamedEventHandler(OnObjectRenamed);
                APEnvironment.LanguageModelMgr.SignatureChanged -= new SignatureChangedEventHandler(OnCompiledChanged);
                APEnvironment.LanguageModelMgr.SignatureInserted -= new SignatureChangedEventHandler(OnCompiledChanged);
                APEnvironment.LanguageModelMgr.SignatureDeleted -= new SignatureChangedEventHandler(OnCompiledChanged);
                APEnvironment.LanguageModelMgr.AfterClearAll -= new EventHandler(OnAfterClearAll);
                APEnvironment.LanguageModelMgr.AfterGenerateCode -= new CompileEventHandler(OnAfterGenerateCode);
                ((IOnlineManager)APEnvironment.OnlineManager).AfterApplicationLogin -= new AfterApplicationLoginEventHandler(OnAfterAppLogin);
                ((IOnlineManager)APEnvironment.OnlineManager).AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(OnAfterAppLogout);
                APEnvironment.Engine.Projects.PrimaryProjectSwitched -= new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
                APEnvironment.DeviceMgr.DeviceUpdated -= new DeviceEventHandler(OnDeviceUpdated);

                // Checked because no primary project may be open when the view model is disposed.
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    APEnvironment.Engine.Projects.PrimaryProject.ActiveApplicationChanged -= new ActiveApplicationChangedEventHandler(OnActiveApplicationChanged);
                }
                ((IFrame2)APEnvironment.Engine.Frame).ViewClosed -= new ViewEventHandler(OnClosedView);
            }

            _disposed = true;
        }
        #endregion
    }
}
