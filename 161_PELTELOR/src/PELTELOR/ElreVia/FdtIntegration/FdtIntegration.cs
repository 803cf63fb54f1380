/*
 * Connects the application's project, command and online events to an FDT runtime frame that hosts
 * DTMs. Initialize builds its parts in order: access control for the primary project,
 * device-description factories, the runtime frame from a patched configuration along with the list
 * of installed DTM ProgIds, the communication manager and the undo manager. Each part is built
 * only while it is still null, and the RuntimeFrame getter calls Initialize on every access.
 * Online handlers use _frameProjects and _dtmIdToObjectGuid to find running DTMs and take them
 * offline after a logout, or to download edited DTM parameters before a login. Rename and add
 * handlers keep DTM tags and instance limits in step with device objects.
 */
#region usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
#endregion

namespace PELTELOR.ElreVia.FdtIntegration
{
    public partial class FdtIntegration : IFdtIntegration7, IFdtIntegration6, IFdtIntegration5, IFdtIntegration4,
        IFdtIntegration3, IFdtIntegration2, IFdtIntegration,
        OEMFDTContainer.Runtime.Callbacks.IEnvironment,
        OEMFDTContainer.Runtime.Callbacks.IEnvironmentGui,
        OEMFDTContainer.Runtime.Callbacks.ILogEventListener,
        OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDBAdapter,
        OEMFDTContainer.Runtime.Callbacks.IDBAdapter2,
        IDtmImportExport,
        Fdt.Frame.Ui.IProgressUi,
        IDisposable
    {
        #region Fields

        private Dictionary<Guid, IProjectRecord2> _projectRecords = new Dictionary<Guid,IProjectRecord2>();
        private Dictionary<Guid, IFrameProject> _frameProjects = new Dictionary<Guid,IFrameProject>();
        /// <summary>
        /// Maps a DTM ID to the device object guid that owns it. The online handlers index this
        /// with IDTMListItem.DTMID before calling GetDtmState and GoOffline, so an ID missing here
        /// throws inside their per-item catch blocks.
        /// </summary>
        private Dictionary<string,Guid> _dtmIdToObjectGuid = new Dictionary<string,Guid>();
        private IProgressCallback _progress;
        private IRuntimeFrame _runtimeFrame;
        private IFdtCommunicationManager _commMgr;
        private AccessControl _accessControl;
        private FdtCatalogRecord2 _dtmCatalogRecord = new FdtCatalogRecord2();
        private MessedUpTopologyResolver _topologyResolver;
        /// <summary>
        /// Holds the guid of the command between OnCommandExecuting and OnCommandExecuted, and is
        /// Guid.Empty at any other time.
        /// </summary>
        private Guid _executingCommand = Guid.Empty;
        private IUndoManager4 _undoManager;

        /// <summary>
        /// Pending values for work that continues across several callbacks. Each starts out empty.
        /// </summary>
        private Guid _pendingDeviceObjectGuid = Guid.Empty;
        private Guid _pendingCommDtmObjectGuid = Guid.Empty;
        private Guid _pendingFrameProjectConversionGuid = Guid.Empty;
        private string _pendingDtmID = string.Empty;

        /// <summary>
        /// Object guids collected for DTM copy and paste operations.
        /// </summary>
        private LList<Guid> _dtmGuidsToCopy = new LList<Guid>();
        private LList<Guid> _dtmGuidsToPaste = new LList<Guid>();

        private List<string> _installedDtms = new List<string>();
        /// <summary>
        /// DTM IDs whose parameters were edited. OnBeforeApplicationLogin offers to download only
        /// the DTMs listed here.
        /// </summary>
        private LList<string> _editedDtms = new LList<string>();
        private LList<Guid> _pendingFrameProjectGuids = new LList<Guid>();
        private LList<Guid> _pendingOldFrameProjectGuids = new LList<Guid>();

        /// <summary>
        /// Cached option flags. Most of them are refreshed in OnOptionChanged. _bSuppressDialogs is
        /// also switched by OnApplicationStateChanged and during the pre-login download.
        /// </summary>
        private bool _bSuppressDialogs;
        private bool _bCloseDtmFunctionsWithEditor;
        private bool _bCreateTempDevdescFiles;
        private bool _bUseFdtUserManagement;
        private bool _bDownloadDtmsBeforeLogin;
        private bool _bSetDtmsOfflineAfterLogout;
        private bool _bEnableDtmErrorPopups;
        private bool _bDtmImportIsInProgress;
        private bool _bDownloadSuccess;

        private MovableDtmsStorage _movableDtmsStorage = new MovableDtmsStorage();
        private DtmFunctionStorage _dtmFunctionStorage = new DtmFunctionStorage();

        /// <summary>
        /// Handle of the project that holds the FDT data. A value of -1 means no such project, and
        /// every online handler returns early unless it is 0 or higher.
        /// </summary>
        private int _nFdtProjectHandle = -1;
        private bool _bInProjectClosing;
        private bool _bIsDirtyProject;

        private LList<Guid> _removingDtmObjectGuids = new LList<Guid>();
        private LList<Guid> _pastingDtmObjectGuids = new LList<Guid>();

        private bool _bIsVerboseMode = true;
        private bool _bOpenDefaultDtmFuncWithEditor = true;

        /// <summary>
        /// Markers for DTMs that are being changed right now. _guidDtmIsInRenaming is set only
        /// while RenameDtm runs and is cleared in its finally block.
        /// </summary>
        private string _stDtmIsInParameterChanging = string.Empty;
        private Guid _guidDtmIsInRenaming = Guid.Empty;

        #endregion
        #region singleton

        /// <summary>
        /// Static reference set by both constructors. When more than one instance is created, the
        /// last one wins.
        /// </summary>
        internal static FdtIntegration Singleton;

        #endregion

        #region Constructors

        /// <summary>
        /// Loads the FDT options and registers event handlers, but does not call Initialize. The
        /// runtime frame is then started on the first RuntimeFrame access.
        /// </summary>
        public FdtIntegration()
        {
            Singleton = this;
            LoadFdtOptions();
            RegisterEvents();
        }

        /// <summary>
        /// Silent mode turns off dialogs and verbose logging before Initialize runs, so messages
        /// raised while the runtime frame starts are already muted. This constructor does not call
        /// LoadFdtOptions.
        /// </summary>
        public FdtIntegration(bool bSilent)
        {
            if (bSilent)
            {
                _bSuppressDialogs = true;
                _bIsVerboseMode = false;
            }

            Initialize();
            Singleton = this;
            RegisterEvents();
        }

        #endregion

        #region event handling

        private void OnCommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            _executingCommand = e.CommandGuid;
        }

        /// <summary>
        /// Deleting objects leaves the undo history cleared. Resetting _executingCommand afterwards
        /// keeps the next command from being seen as a delete.
        /// </summary>
        private void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            if (_executingCommand == FdtConstants.GUID_CMD_EDIT_DELETE && _undoManager != null)
            {
                _undoManager.Clear();
            }
            _executingCommand = Guid.Empty;
        }

        /// <summary>
        /// Moves the dirty-state and project-closing subscriptions from the old project to the new
        /// one, so each handler is attached only once. Access control is rebuilt for the new
        /// project's handle. The incompatible-topology warning is enabled again for every switch,
        /// including a switch to no project.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null)
            {
                oldProject.DirtyChanged -= OnPrimaryProjectDirtyChanged;
                APEnvironment.ObjectMgr.ProjectClosing -= OnProjectClosing;
            }

            if (newProject != null)
            {
                InitializeAccessControl(newProject.Handle);

                // Dirty state restarts as clean for the new project and is then tracked only
                // through DirtyChanged.
                _bIsDirtyProject = false;
                newProject.DirtyChanged += OnPrimaryProjectDirtyChanged;
                APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
            }

            FdtHelper.WarnUserOfIncompatibleTopology = true;
        }

        private void OnPrimaryProjectDirtyChanged(IProject project)
        {
            _bIsDirtyProject = project.Dirty;
        }

        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Only the FDT option key is handled; changes to other options leave the cached flags
            // as they are.
            if (e.OptionKey.Name != null && e.OptionKey.Name == FdtOptionHelper.FDT_KEY)
            {
                _bCloseDtmFunctionsWithEditor = FdtOptionHelper.CloseDtmFunctionsWithEditor;
                _bCreateTempDevdescFiles = FdtOptionHelper.CreateTempDevdescFiles;
                _bIsVerboseMode = FdtOptionHelper.VerboseMode;
                _bUseFdtUserManagement = FdtOptionHelper.UseFdtUserManagement;
                _bDownloadDtmsBeforeLogin = FdtOptionHelper.DownloadDtmsBeforeLogin;
                _bSetDtmsOfflineAfterLogout = FdtOptionHelper.SetDtmsOfflineAfterLogout;
                _bEnableDtmErrorPopups = FdtOptionHelper.EnableDtmErrorPopups;
                _bOpenDefaultDtmFuncWithEditor = FdtOptionHelper.OpenDefaultDtmFuncWithEditor;

                // DTM instance limits are applied only while no primary project is open, so
                // running DTM instances never see their limits change.
                if (APEnvironment.Engine != null && APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    DtmInstanceController.RestrictDtmInstanceCount = FdtOptionHelper.RestrictDtmInstanceCount;
                    DtmInstanceController.NumberOfDtmInstancesAllowed = FdtOptionHelper.MaxNumberOfDtms;
                    DtmInstanceController.MinimumFreeMemory = FdtOptionHelper.MinMemory;
                }

                // Group data is reloaded only when FDT user management is turned on.
                if (_accessControl != null && _bUseFdtUserManagement)
                {
                    _accessControl.UpdateGroups();
                }
            }
        }

        private void ChangeUser(UserInformation newUser)
        {
            // The frame is null while the container has not started (or failed to start).
            if (_runtimeFrame != null)
                _runtimeFrame.UserInfo = newUser;
        }

        /// <summary>
        /// Replaces the access control when it belongs to a different project handle. A negative
        /// handle leaves it null, so access control exists only for a real project. A new instance
        /// forwards user changes to the runtime frame through ChangeUser.
        /// </summary>
        private void InitializeAccessControl(int projectHandle)
        {
            if (_accessControl != null && _accessControl.ProjectHandle != projectHandle)
            {
                _accessControl.Dispose();
                _accessControl = null;
            }

            if (_accessControl == null && projectHandle >= 0)
            {
                _accessControl = new AccessControl(this);
                _accessControl.Init(projectHandle);
                _accessControl.UserChanged += ChangeUser;
            }
        }

        #endregion

        #region internals

        /// <summary>
        /// Rewrites three sections of the runtime frame configuration XML: the schema directory
        /// under the FDT install directory, the running-DTM limit and a fixed bulk-data root path.
        /// The input is parsed before the try block, so malformed XML throws to the caller. Any
        /// error after parsing returns the input unchanged.
        /// </summary>
        internal static string ConfigureRuntimeFrame(string stExistingConfig)
        {
            string stConfigFile = string.Empty;
            string stFdtDir = FdtSystemInstance.FdtDirectory;
            string stFdtBulkDataFolder = FdtHelper.GetBulkDataDirectory();

            XmlDocument xmlDocRuntimeFrameConfig = new XmlDocument();
            // A null XmlResolver stops the parser from fetching external resources that the
            // configuration refers to.
            xmlDocRuntimeFrameConfig.XmlResolver = null;
            xmlDocRuntimeFrameConfig.LoadXml(stExistingConfig);
            try
            {
                // adapt the FDT schema directory to be installation relative instead of an absolute path
                XmlNodeList dirPaths = xmlDocRuntimeFrameConfig.GetElementsByTagName("directorypaths");
                if (dirPaths != null && dirPaths.Count > 0)
                {
                    // Only the first directorypaths element is rewritten, and its whole content is
                    // replaced by a single FDTXMLSchemas entry.
                    dirPaths[0].InnerXml = @"<add key=""FDTXMLSchemas"" value=""" + stFdtDir + @"\FDT XML Schemas"" />";
                }


                dirPaths = xmlDocRuntimeFrameConfig.GetElementsByTagName("settings");
                if (dirPaths != null && dirPaths.Count > 0)
                {
                    string stServerName = "RunningDTMLimit\" value=\"";
                    // If the marker is missing, IndexOf returns -1 and the sum is one less than
                    // the marker length. The guard below therefore skips both a missing marker and
                    // a marker at position 0. The value is read up to the next double quote.
                    int idxServerName = dirPaths[0].InnerXml.IndexOf(stServerName) + stServerName.Length;
                    if (idxServerName > stServerName.Length)
                    {
                        stServerName = dirPaths[0].InnerXml.Substring(idxServerName);
                        stServerName = stServerName.Substring(0, stServerName.IndexOf("\""));
                        int iValue;
                        if (int.TryParse(stServerName, out iValue))
                        {
                            // The configurable maximum is kept one below the configured limit; a
                            // value of 10 gives 9. A value that cannot be parsed leaves the
                            // current maximum unchanged.
                            DtmInstanceController.MaxNumberOfDtmInstancesConfigurable = iValue - 1;
                        }

                    }
                }

                // replace bulkdata-path
                dirPaths = xmlDocRuntimeFrameConfig.GetElementsByTagName("dtmBulkData");
                if (dirPaths != null && dirPaths.Count > 0)
                {
                    // The dtmBulkData content is replaced as a whole. It sets UseFixRootPath to 1
                    // and RootPath to the bulk-data directory.
                    dirPaths[0].InnerXml = @"<add key=""UseFixRootPath"" value=""1""/>" + @"<add key=""RootPath"" value=""" + stFdtBulkDataFolder + @""" />";
                }

                stConfigFile = xmlDocRuntimeFrameConfig.InnerXml;
            }
            catch
            {
                return stExistingConfig;
            }

            return stConfigFile;

        }

        /// <summary>
        /// Can be called many times. Each block runs only while its field is still null, so a later
        /// call retries only the parts that failed or were not yet available, such as when no
        /// primary project was open earlier.
        /// </summary>
        internal void Initialize()
        {

            if (_accessControl == null)
            {
                try
                {
                    if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    {
                        InitializeAccessControl(APEnvironment.Engine.Projects.PrimaryProject.Handle);

                        // InitializeAccessControl may already have attached ChangeUser. Removing
                        // it before adding it again leaves exactly one subscription.
                        _accessControl.UserChanged -= ChangeUser;
                        _accessControl.UserChanged += ChangeUser;
                    }
                }
                catch (Exception ex)
                {
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.FDT_LOGGING_LEVEL_ERROR, this.ToString(), 
                        Strings.ErrorInitializingUserAccess+" " + ex.Message);
                }
            }

            if (_runtimeFrame == null)
            {
                // The device-description factories are loaded before the runtime frame starts.
                LoadDevDescFactories();

                string stConfigFile = string.Empty;

                try
                {

                    // If the configuration file next to the FDT installation cannot be read, the
                    // copy embedded in the resources is used instead.
                    stConfigFile = PELTELOR.ElreVia.Utilities.AuthFile.ReadAllText(System.IO.Path.Combine(FdtSystemInstance.FdtDirectory, "RuntimeFrame.dll.config"), System.Text.Encoding.UTF8);
                }
                catch
                {
                    stConfigFile = Properties.Resources.RuntimeFrame_dll;
                }

                try
                {
                    stConfigFile = ConfigureRuntimeFrame(stConfigFile);

                    _runtimeFrame = RuntimeFactory.CreateRuntimeFrame(stConfigFile);

                    // The frame starts with the current access-control user when there is one, and
                    // with a default user otherwise.
                    UserInformation ui = null;
                    if (_accessControl != null && _accessControl.CurrentUserInfo != null)
                    {
                        ui = _accessControl.CurrentUserInfo;
                    }
                    else
                    {
                        ui = FdtHelper.CreateDefaultUserInfo(null);
                    }

                    _runtimeFrame.Start(this, ui, this);

                    // The catalog is opened read-only and disposed by the using block. An outdated
                    // catalog is logged as a warning and does not stop startup.
                    using (IDTMCatalog cat = _runtimeFrame.GetDTMCatalog(DataAccessModeEnum.FDT_READ_ONLY, ui, this))
                    {
                        if (cat != null)
                        {
                            if (cat.DTMInstallationChanged)
                            {
                                FdtHelper.LogFdtMessage(LogEventTypeEnum.FDT_LOGGING_LEVEL_WARNING, this.ToString(), 
                                    Strings.CatalogOutdated);
                            }

                            // read the DTM catalog only for the beginning and not every time NewOrOpenProject is called
                             DTMCatalogData.DtmInfoEntry[] entries = cat.DTMInfoQuery(string.Empty, string.Empty);
                             if (entries != null && entries.Length > 0)
                             {
                                 foreach (DTMCatalogData.DtmInfoEntry ent in entries)
                                 {
                                     // The ProgId of each returned catalog entry is added to
                                     // _installedDtms. This list is filled here and not on each
                                     // project open.
                                     _installedDtms.Add(ent.ProgId);
                                 }
                             }
                        }
                    }

                    // Listeners are notified even when the catalog was null or empty.
                    RaiseInstalledDtmsChanged();

                }
                catch (Exception ex)
                {
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.FDT_LOGGING_LEVEL_ERROR, this.ToString(), 
                        Strings.ErrorInitializingFdtIntegration + " " + ex.Message);
                    // If anything in the startup sequence fails, the frame is left null. The next
                    // Initialize call, for example through the RuntimeFrame getter, tries to start
                    // it again.
                    _runtimeFrame = null;
                }
            }

            if (_commMgr == null)
            {
                _commMgr = APEnvironment.TryCreateFdtCommunicationMgr();
            }

            if (_undoManager == null)
            {
                // The undo manager can be obtained only while a primary project is open. The
                // as-cast gives null if the manager is not an IUndoManager4.
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    _undoManager = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle) as IUndoManager4;

                if (_undoManager != null)
                {
                    _undoManager.AfterEndCompoundAction2 += AfterEndCompoundAction;
                }
            }
        }

        /// <summary>
        /// Every read calls Initialize, so the getter can start the frame on demand. It still
        /// returns null if startup failed.
        /// </summary>
        internal IRuntimeFrame RuntimeFrame
        {
            get 
            { 
                Initialize();
                
                return _runtimeFrame; 
            }
        }

        private void LoadDevDescFactories()
        {
            // Factories are keyed by bus category. LINQ ToDictionary throws if two factories
            // report the same category.
            FdtHelper.DevDescFactories =
                new Dictionary<Guid, IFdtCreateDevDescFactory3>(APEnvironment.CreateFdtCreateDevDescFactories().ToDictionary(f => f.GetBusCategory));
        }

        #endregion
        #region online behavior

        /// <summary>
        /// After a device logout, every running DTM of that device's frame project that is not
        /// already offline or stopped is taken offline. Errors are swallowed per item so that one
        /// failing DTM does not stop the others.
        /// </summary>
        private void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            if (_nFdtProjectHandle >= 0 && _frameProjects.ContainsKey(e.GuidObject))
            {
                foreach (IDTMListItem item in _frameProjects[e.GuidObject].DTMs.GetRunningItems())
                {
                    try
                    {
                        DTMStateEnum state = GetDtmState(_nFdtProjectHandle, _dtmIdToObjectGuid[item.DTMID]);
                        if (state != DTMStateEnum.FDT_DTM_OFFLINE &&
                            state != DTMStateEnum.FDT_DTM_STOPPED)
                        {
                            GoOffline(_nFdtProjectHandle, _dtmIdToObjectGuid[item.DTMID], true);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the option to set DTMs offline after logout is on. The logged-out
        /// application must be the IoApplication of its top-level device before that device's
        /// running DTMs are taken offline.
        /// </summary>
        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (_nFdtProjectHandle >= 0 && _bSetDtmsOfflineAfterLogout)
            {
                Guid projectDeviceGuid = FdtHelper.GetTopLevelDeviceObjectGuid(_nFdtProjectHandle, e.GuidObject);
                if (projectDeviceGuid != Guid.Empty)
                {
                    IDeviceObject2 deviceObj2 =
                        APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle, projectDeviceGuid).Object as IDeviceObject2;

                    if (deviceObj2 != null && deviceObj2.DriverInfo is IDriverInfo2 &&
                        ((IDriverInfo2)deviceObj2.DriverInfo).IoApplication == e.GuidObject &&
                        _frameProjects.ContainsKey(projectDeviceGuid))
                    {
                        foreach (IDTMListItem item in _frameProjects[projectDeviceGuid].DTMs.GetRunningItems())
                        {
                            try
                            {
                                DTMStateEnum state = GetDtmState(_nFdtProjectHandle, _dtmIdToObjectGuid[item.DTMID]);
                                if (state != DTMStateEnum.FDT_DTM_OFFLINE &&
                                    state != DTMStateEnum.FDT_DTM_STOPPED)
                                {
                                    GoOffline(_nFdtProjectHandle, _dtmIdToObjectGuid[item.DTMID], true);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Before a login, offers to download the parameters of edited DTMs under the top-level
        /// device whose IoApplication is logging in. It returns early if the PLC check fails, and
        /// no prompt is shown without a frame window.
        /// </summary>
        private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            if (_nFdtProjectHandle >= 0 && _bDownloadDtmsBeforeLogin)
            {
                if (!CheckPlcAvailability(e.ObjectGuid)) return;

                Guid projectDeviceGuid = FdtHelper.GetTopLevelDeviceObjectGuid(_nFdtProjectHandle, e.ObjectGuid);
                if (projectDeviceGuid != Guid.Empty)
                {
                    IDeviceObject2 deviceObj2 =
                        APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle, projectDeviceGuid).Object as IDeviceObject2;

                    if (deviceObj2 != null && deviceObj2.DriverInfo is IDriverInfo2 &&
                        ((IDriverInfo2)deviceObj2.DriverInfo).IoApplication == e.ObjectGuid &&
                        _frameProjects.ContainsKey(projectDeviceGuid))
                    {
                        int nCount = 0;
                        List<string> dtmsToDownload = new List<string>();
                        // All DTMs of the frame project are checked, not only the running ones,
                        // and a DTM is kept only if its ID is in _editedDtms.
                        foreach (IDTMListItem item in _frameProjects[projectDeviceGuid].DTMs)
                        {
                            if (_editedDtms.Contains(item.DTMID))
                            {
                                dtmsToDownload.Add(item.DTMID);
                            }
                        }
                        if (APEnvironment.Engine.Frame != null && dtmsToDownload.Count > 0 &&
                            APEnvironment.MessageService.Prompt(Strings.PromptDownloadChangedDtms,
                            PromptChoice.YesNo, PromptResult.No, "PromptDownloadChangedDtms") == PromptResult.Yes)
                        {
                            IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
                            progressCallback.NextTask(Strings.DownloadingParameters, dtmsToDownload.Count, Strings.UnitDevices);
                            progressCallback.Abortable = true;
                            try
                            {
                            // Walking the list backwards lets RemoveAt drop a finished DTM without
                            // shifting the entries still to be handled. Every DTM that downloads
                            // successfully is removed, so the count reported afterwards is the
                            // number that failed or were skipped. For example, with 3 DTMs where
                            // only the middle one succeeds, 2 are reported.
                            for (int i = dtmsToDownload.Count - 1; i >= 0; i--)
                            {
                                // Dialogs stay suppressed during the synchronous downloads. The
                                // finally block turns them back on and closes the progress
                                // display, even when a download throws.
                                _bSuppressDialogs = true;
                                progressCallback.TaskProgress(GetDtmDeviceTreeName(dtmsToDownload[i], false));
                                if (ParameterDownloadSyncronously(_nFdtProjectHandle, _dtmIdToObjectGuid[dtmsToDownload[i]]))
                                {
                                    dtmsToDownload.RemoveAt(i);
                                }
                                nCount++;
                                // Aborting stops after the current DTM. Entries not yet reached
                                // stay in the list and are counted in the final report.
                                if (progressCallback.Aborting)
                                {
                                    break;
                                }
                            }
                            progressCallback.TaskProgress(Strings.OpModeFinished, dtmsToDownload.Count);
                            }
                            finally
                            {
                            progressCallback.Finish();
                            _bSuppressDialogs = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dialogs are suppressed while the application is starting, loading or unloading, and
        /// allowed again in every other state.
        /// </summary>
        private void OnApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            if (_nFdtProjectHandle >= 0)
            {
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
                if (app != null)
                {
                    if (app.ApplicationState == ApplicationState.Starting ||
                        app.ApplicationState == ApplicationState.Loading ||
                        app.ApplicationState == ApplicationState.Unloading)
                    {
                        _bSuppressDialogs = true;
                    }
                    else
                    {
                        _bSuppressDialogs = false;
                    }

                    // An application that is still marked as logged in but reports Logout with an
                    // Unknown state is treated as logged out. The running DTMs of its top-level
                    // device are then taken offline in the same way as after an explicit logout.
                    if (app.IsLoggedIn && app.OperatingState == OperatingState.Logout && app.ApplicationState == ApplicationState.Unknown)
                    {
                        Guid projectDeviceGuid = FdtHelper.GetTopLevelDeviceObjectGuid(_nFdtProjectHandle, e.GuidObject);
                        if (projectDeviceGuid != Guid.Empty)
                        {
                            if (_frameProjects.ContainsKey(projectDeviceGuid))
                            {
                                foreach (IDTMListItem item in _frameProjects[projectDeviceGuid].DTMs.GetRunningItems())
                                {
                                    try
                                    {
                                        DTMStateEnum state = GetDtmState(_nFdtProjectHandle, _dtmIdToObjectGuid[item.DTMID]);
                                        if (state != DTMStateEnum.FDT_DTM_OFFLINE &&
                                            state != DTMStateEnum.FDT_DTM_STOPPED)
                                        {
                                            GoOffline(_nFdtProjectHandle, _dtmIdToObjectGuid[item.DTMID], true);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Pushes a device object's new name into its DTM as the tag while holding a lock on the
        /// DTM instance. The lock is released, and any proxy created here disposed, in the finally
        /// block.
        /// </summary>
        private void RenameDtm(Guid objectGuidForDtmEnabledDevice)
        {
            bool bLocked = false;
            IDTMProxy proxy = null;

            try
            {
                _guidDtmIsInRenaming = objectGuidForDtmEnabledDevice;

                IDeviceObject dev = APEnvironment.ObjectMgr.GetObjectToRead(FdtProjectHandle, objectGuidForDtmEnabledDevice).Object as IDeviceObject;
                bool bAllowRename = true;
                // A missing dtmAllowRename attribute allows the rename. Text that cannot be parsed
                // as a boolean also allows it, because TryParse sets the flag to false and the
                // flag is then set back to true. Only a parsable false value, such as "False",
                // blocks the rename.
                if (dev != null && dev.Attributes["dtmAllowRename"] != null && !bool.TryParse(dev.Attributes["dtmAllowRename"], out bAllowRename))
                {
                    bAllowRename = true;
                }

                if (bAllowRename && DtmInstanceController.LockDtmInstance(objectGuidForDtmEnabledDevice, false, false, true, true, false))
                {
                    bLocked = true;

                    // Devices that carry dtmAllowRename get the new name written into the fdt:tag
                    // attribute of their parameter XML. This happens only when exactly one
                    // DtmDevice node exists. Other devices get the tag set and saved through a DTM
                    // proxy.
                    if (dev != null && dev.Attributes["dtmAllowRename"] != null)
                    {

                        XmlDocument xmlDoc = GetDtmParameterXml(objectGuidForDtmEnabledDevice);
                        if (xmlDoc != null)
                        {
                            XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("DtmDevice");
                            if (xmlNodes != null && xmlNodes.Count == 1)
                            {
                                foreach (XmlNode xmlNode in xmlNodes)
                                {
                                    xmlNode.Attributes["fdt:tag"].Value = dev.MetaObject.Name;
                                    SetDtmParameterXml(objectGuidForDtmEnabledDevice, xmlDoc);
                                }
                            }
                        }
                    }
                    else
                    {
                        proxy = GetDtmProxy(_nFdtProjectHandle, objectGuidForDtmEnabledDevice);
                        if (proxy != null)
                        {
                            proxy.TAG = APEnvironment.ObjectMgr.GetMetaObjectStub(_nFdtProjectHandle, objectGuidForDtmEnabledDevice).Name;
                            proxy.Save();
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.FDT_LOGGING_LEVEL_ERROR, "ObjectRenamed", ex.Message);
            }
            finally
            {
                if (bLocked)
                {
                    // The unlock flags differ from the ones used for the lock. Only a proxy
                    // created in this method is disposed together with its instance.
                    DtmInstanceController.UnlockDtmInstance(objectGuidForDtmEnabledDevice, false, false, true, false, false);
                    if (proxy != null)
                    {
                        DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuidForDtmEnabledDevice);
                    }

                }
                // The renaming marker is cleared on every path, including after an error or a
                // refused rename.
                _guidDtmIsInRenaming = Guid.Empty;
            }

        }

        /// <summary>
        /// Only renames in the FDT project are handled, and only for device objects that have a
        /// DTM. Errors are logged and not rethrown, so the rename itself goes ahead.
        /// </summary>
        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            try
            {
                if (e.ProjectHandle == _nFdtProjectHandle)
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                    if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType) && IsObjectDtmEnabled(e.ProjectHandle, e.ObjectGuid))
                    {
                        RenameDtm(e.ObjectGuid);                       
                    }
                }
            }
            catch (Exception ex)
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.FDT_LOGGING_LEVEL_ERROR, "ObjectRenamed", ex.Message);
            }
        }
        /// <summary>
        /// When the DTM instance count is restricted, adding a device that names a DTM is cancelled
        /// if every instance is permanently locked. Devices whose dtmAllowLazyAddingRemoving
        /// attribute is exactly "TRUE" are exempt.
        /// </summary>
        private void OnObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            if (e.Object is IDeviceObject && DtmInstanceController.RestrictDtmInstanceCount
                && ((IDeviceObject)e.Object).Attributes["dtmName"] != null
                && ((IDeviceObject)e.Object).Attributes["dtmAllowLazyAddingRemoving"] != "TRUE")
            {
                string stRes = DtmInstanceController.AllInstancesLockedPermanently();
                // A non-empty result carries the message. That text is logged and also passed as
                // the FdtException that cancels the add.
                if (stRes != string.Empty)
                {
                    LogEvent(LogEventTypeEnum.FDT_LOGGING_LEVEL_WARNING + 1, this.ToString(), stRes);
                    e.Cancel(new FdtException(stRes));
                }
            }
        }
    }
}
