using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Xml;
using System.Linq;
using System.Xml.XPath;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// DeviceCommunicationEditor
    /// </summary>
    public class DeviceCommunicationEditor : ICommunicationEditor, IBaseDeviceEditor, IConnectorEditor
    {
        /// <summary>
        /// Longest accepted node address text, in characters.
        /// </summary>
        internal const int MAX_NODEADDR_LEN = 15;
        /// <summary>
        /// Port constants for the gateway connection. TCP_PORT is the default port in
        /// GetDeviceAddress when the identifier parses to no port.
        /// </summary>
        internal const ushort UDP_PORT = 1740;
        internal const ushort TCP_PORT = 11740;

        #region IConnectorEditor Members

        /// <summary>
        /// the base frame
        /// </summary>
        IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// property for ConnectorEditorFrame
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                _ParentFrame = value;
            }

        }

        int _ConnectorId;

        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        #endregion

        #region IConnectorEditor Members

        /// <summary>
        /// get the parameter monitor filter
        /// </summary>
        public HideParameterDelegate GetParameterFilter()
        {
            // Always null, so this editor applies no filter to the parameter monitor.
            return null;
        }
        #endregion

        #region page managment
        /// <summary>
        /// The page instances
        /// </summary>
        ApplicationsPage _applicationsPage;
        /// <summary>
        /// property for the ApplicationManagement
        /// </summary>
        public ApplicationsPage ApplicationsPage
        {
            get
            {
                return _applicationsPage;
            }
            set
            {
                _applicationsPage = value;
            }
        }

        /// <summary>
        /// The Download page instance
        /// </summary>
        UpDownloadPage _upDownloadPage;
        /// <summary>
        /// property for the UpDownloadPage
        /// </summary>
        public UpDownloadPage UpDownloadPage
        {
            get
            {
                return _upDownloadPage;
            }
            set
            {
                _upDownloadPage = value;
            }
        }

        /// <summary>
        /// The PLC options page instance
        /// </summary>
        PLCOptionsPage _PLCoptionsPage;
        /// <summary>
        /// property for the PLCOptionsPage
        /// </summary>
        public PLCOptionsPage PlcOptionsPage
        {
            get
            {
                return _PLCoptionsPage;
            }
            set
            {
                _PLCoptionsPage = value;
            }
        }

        /// <summary>
        /// The UserManagementPage instance
        /// </summary>
        UserManagementPage _userManagementPage;
        /// <summary>
        /// property for the UserManagementPage
        /// </summary>
        public UserManagementPage UserManagementPage
        {
            get
            {
                return _userManagementPage;
            }
            set
            {
                _userManagementPage = value;
            }
        }

        /// <summary>
        /// The Rights getter page instance
        /// </summary>
        RightsManagementPage _rightsManagementPage;
        /// <summary>
        /// property for the RightsEditorPage
        /// </summary>
        public RightsManagementPage RightsManagementPage
        {
            get
            {
                return _rightsManagementPage;
            }
            set
            {
                _rightsManagementPage = value;
            }
        }

        /// <summary>
        /// The Project Rights page for symbol sets instance
        /// </summary>
        readonly SymbolSetAuthorization _symbolSetAuthorizationPage;

        /// <summary>
        /// The optional page instances
        /// </summary>
        readonly List<IOptionalEditorPage> _lstOptionalEditorPages;

        /// <summary>
        /// The page for licensed software metrics
        /// </summary>
        readonly IEditorPage _licensedSoftwareMetricsPage;

        /// <summary>
        /// The SimpleICom page instance
        /// </summary>
        SimpleComPage _simpleComPage;
        /// <summary>
        /// property for the SimpleComPage
        /// </summary>
        public SimpleComPage SimpleComPage
        {
            get
            {
                return _simpleComPage;
            }
            set
            {
                _simpleComPage = value;
            }
        }

        /// <summary>
        /// The ClassicICom page instance
        /// </summary>
        CommunicationPage _classicComPage;
        /// <summary>
        /// property for the ClassicComPage
        /// </summary>
        public CommunicationPage ClassicComPage
        {
            get
            {
                return _classicComPage;
            }
            set
            {
                _classicComPage = value;
            }
        }

        /// <summary>
        /// The page containing general PLC things
        /// </summary>
        readonly PLCShellPage _plcShellPage;

        /// <summary>
        /// The page containing the sync file list
        /// </summary>
        readonly SyncFilesPage _syncFilesPage;

        /// <summary>
        /// The page containing the backup and restore functionality
        /// </summary>
        readonly BackupAndRestorePage _backupAndRestorePage;

        /// <summary>
        /// The DeviceEditorFrame
        /// </summary>
        IDeviceEditorFrame _editorFrame;
        #endregion

        private readonly bool _bOnlyLoggerPage;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceObject">the device</param>
        /// <param name="bOnlyLoggerPage">just create logger page</param>
        /// <param name="filterInstance">optional logger filter</param>
        /// <param name="deviceEditorFrame">the frame, if not null</param>
        public DeviceCommunicationEditor(IDeviceObject deviceObject, bool bOnlyLoggerPage = false, ILoggerPageFilter filterInstance = null, IDeviceEditorFrame deviceEditorFrame = null)
        {
            // The logger-only flag must be stored before the early return, because Pages checks it
            // and returns only the logger page.
            _bOnlyLoggerPage = bOnlyLoggerPage;
            var comMode = OptionsHelper.ComPageMode;
            // The frame is set before any page is built, because the symbol set and optional pages
            // below are only created when a frame is present.
            this.DeviceEditorFrame = deviceEditorFrame;
            // In logger-only mode no other page is created. Every other page field stays null, and
            // Reload and Save skip them through their null checks.
            if (bOnlyLoggerPage)
            {
                _loggerEntries.Initialize(this);
                _loggerEntries.LoggerFilter = filterInstance;
                return;
            }
            IDeviceCommunicationEditor communicationEditor = null;
            // Communication page choice: settings of type ICommunicationSettings5 get the simple
            // page, unless the option asks for the classic one. When the mode is neither Simple
            // nor Classic, no communication page is built and communicationEditor stays null.
            if (deviceObject.CommunicationSettings is ICommunicationSettings5 && comMode != AvailableComPageModez.Classic)
            {
                if (comMode == AvailableComPageModez.Simple)
                {
                    _simpleComPage = new SimpleComPage(this);
                    communicationEditor = _simpleComPage;
                }
            }
            else
            {
                _classicComPage = new CommunicationPage(this);
                communicationEditor = _classicComPage;
            }

            _applicationsPage = new ApplicationsPage();
            _userManagementPage = new UserManagementPage();
            _upDownloadPage = new UpDownloadPage();
            _PLCoptionsPage = new PLCOptionsPage();

            // The pages are initialized only after all of them exist. The logger page is a field
            // initializer, so it exists already.
            _applicationsPage.Initialize(this);
            _upDownloadPage.Initialize(this);
            _loggerEntries.Initialize(this);
            _PLCoptionsPage.Initialize(this);
            _userManagementPage.Initialize(this);
            
            // The rights page is created only when the helper allows it for this device. It is
            // linked to the user page both ways, so both must exist first.
            if (DeviceCommunicationHelper.ShowAccessRightsPage(deviceObject))
            {
                this._rightsManagementPage = new RightsManagementPage();
                _userManagementPage.SetRightsManagementPage(this._rightsManagementPage);

                this._rightsManagementPage.Initialize(this, this._userManagementPage);
            }
            
            // Symbol set rights and optional pages need the device editor frame for Initialize.
            // Without a frame, both fields stay null and GetPlcEditorPages leaves them out.
            if (DeviceEditorFrame != null)
            {
                _symbolSetAuthorizationPage = new SymbolSetAuthorization();
                _symbolSetAuthorizationPage.Initialize(DeviceEditorFrame, _userManagementPage);
                _lstOptionalEditorPages = new List<IOptionalEditorPage>();
                _lstOptionalEditorPages.AddRange(APEnvironment.CreateOptionalEditorPages());
                foreach (var optEdPage in _lstOptionalEditorPages)
                    optEdPage.Initialize(DeviceEditorFrame, _userManagementPage);
                // Matching is by Control.Name. Optional pages that are not Controls are ignored by
                // this check.
                if (_lstOptionalEditorPages.OfType<Control>().Any(optEdPage => optEdPage.Name.Equals(_symbolSetAuthorizationPage.Name)))
                {
                    // don't show sym-set-rights-page, when already shown as an optional page
                    _symbolSetAuthorizationPage = null;
                }
            }

            // The metrics page is kept only if the created object is also an IEditorPage. It is
            // initialized with whichever communication page exists, which may be null.
            var licensedSoftwareMetric = APEnvironment.CreateLicensedSoftwareMetrics();
            _licensedSoftwareMetricsPage = licensedSoftwareMetric as IEditorPage;
            if (_licensedSoftwareMetricsPage != null && licensedSoftwareMetric != null)
            {
                licensedSoftwareMetric.Initialize(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid,
                    communicationEditor);
            }

            _plcShellPage = new PLCShellPage();

            _plcShellPage.Initialize(this);

            // Sync file and backup pages exist only when the device supports them. Later code
            // treats a null field as "not supported".
            if (DeviceCommunicationHelper.SupportsSyncFiles(deviceObject))
            {
                _syncFilesPage = new SyncFilesPage();
                _syncFilesPage.Initialize(this);
            }

            if (DeviceCommunicationHelper.SupportsBackupAndRestore(deviceObject))
            {
                _backupAndRestorePage = new BackupAndRestorePage(this);
            }
        }
        #region implementation IBaseDeviceEditor
        /// <summary>
        /// Initialize the editor
        /// </summary>
        /// <param name="firstCall">true if this is the first time</param>
        public void Initialize(bool firstCall)
        {
        }

        /// <summary>
        /// The editor Frame
        /// </summary>
        public IDeviceEditorFrame DeviceEditorFrame
        {
            get { return _editorFrame; }
            set { _editorFrame = value; }
        }
        /// <summary>
        /// Don't show generic parameter tab?
        /// </summary>
        public bool HideGenericEditor { get { return false; } }

        /// <summary>
        /// Get all editor pages
        /// </summary>
        public IEditorPage[] Pages
        {
            get
            {
                // Logger-only mode bypasses the rest, so the null page fields are never returned.
                if (_bOnlyLoggerPage)
                    return new IEditorPage[] { _loggerEntries };

                var comMode = OptionsHelper.ComPageMode;
                // Settings without a simple page (not ICommunicationSettings5) fall back to the
                // classic page.
                if (comMode == AvailableComPageModez.Simple && this._simpleComPage == null)
                    comMode = AvailableComPageModez.Classic;

                // HasPlc reads _editorFrame without a null check, so this path needs a frame.
                if (HasPlc)
                {
                    return GetPlcEditorPages(comMode);
                }

                // Without a PLC, only the communication page is shown. An unknown mode shows no
                // pages.
                if (comMode == AvailableComPageModez.Classic)
                    return new IEditorPage[] { this._classicComPage };

                if (comMode == AvailableComPageModez.Simple)
                    return new IEditorPage[] { this._simpleComPage };

                return new IEditorPage[0];
            }
        }

        /// <summary>
        /// The pages for editing plc settings
        /// </summary>
        /// <param name="currentMode">The com mode that is currently active</param>
        /// <returns>the list of pages for setting the options</returns>
        IEditorPage[] GetPlcEditorPages(AvailableComPageModez currentMode)
        {
            var pages = new List<IEditorPage>();
            // The tab order follows the order of the adds: communication, applications, backup,
            // sync, then the fixed block, then the optional extras.
            if (currentMode == AvailableComPageModez.Classic)
            {
                pages.Add(_classicComPage);
            }
            else if (currentMode == AvailableComPageModez.Simple)
            {
                pages.Add(this._simpleComPage);
            }
            pages.Add(this._applicationsPage);
            if (_backupAndRestorePage != null)
            {
                pages.Add(_backupAndRestorePage);
            }
            if (_syncFilesPage != null)
            {
                pages.Add(_syncFilesPage);
            }

            // The rights page goes right after user management, and only when it was created.
            if (this._rightsManagementPage != null)
            {
                pages.AddRange(new IEditorPage[] { this._upDownloadPage,
                        this._loggerEntries,
                        this._PLCoptionsPage,
                        this._plcShellPage,
                        this._userManagementPage,
                        this._rightsManagementPage });
            }
            else
            {
                pages.AddRange(new IEditorPage[] { this._upDownloadPage,
                        this._loggerEntries,
                        this._PLCoptionsPage,
                        this._plcShellPage,
                        this._userManagementPage }); 
            }

            if (_symbolSetAuthorizationPage != null)
            {
                pages.Add(_symbolSetAuthorizationPage);
            }
            if (_lstOptionalEditorPages != null)
            {
                pages.AddRange(_lstOptionalEditorPages);
            }
            if (_licensedSoftwareMetricsPage != null) pages.Add(_licensedSoftwareMetricsPage);

            return pages.ToArray();
        }
        /// <summary>
        /// Reload data into the editor
        /// </summary>
        public void Reload()
        {
            // Only one communication page is reloaded. The simple page wins if both exist.
            if (this._simpleComPage != null)
            {
                this._simpleComPage.Reload();
            }
            else if (this._classicComPage != null)
            {
                this._classicComPage.Reload();
            }

            if (this._userManagementPage != null)
            {
                this._userManagementPage.Reload();
            }

            if (this._rightsManagementPage != null)
            {
                this._rightsManagementPage.Reload();
            }

            if (this._PLCoptionsPage != null)
            {
                // The frame is pushed to the options page again before reload, since
                // DeviceEditorFrame can be reassigned after construction.
                this._PLCoptionsPage.DeviceEditorFrame = this._editorFrame;
                this._PLCoptionsPage.Reload();
            }
        }
        /// <summary>
        /// Save data to Device-Object
        /// </summary>
        /// <param name="bCommit">the commit flag</param>
        public void Save(bool bCommit)
        {
            // Only the user, rights and simple communication pages store data here. The classic
            // page and the others are not saved by this method.
            if (_userManagementPage != null)
            {
                _userManagementPage.Save(bCommit);
            }
            if (this._rightsManagementPage != null)
            {
                this._rightsManagementPage.Save(bCommit);
            }
            if (this._simpleComPage != null)
            {
                this._simpleComPage.Save(bCommit);
            }
        }
        #endregion

        /// <summary>
        /// Does the device have a plc child?
        /// </summary>
        bool HasPlc
        {
            get
            {
                // Any device object returned by the frame counts as having a PLC.
                IDeviceObject hostDevice = _editorFrame.GetDeviceObject(false);
                if (hostDevice == null)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// Returns null when there is no frame or when the frame throws. Every failure becomes
        /// null.
        /// </summary>
        internal IDeviceObject GetDeviceObject(bool bToModify)
        {
            IDeviceObject dev = null;
            if (_editorFrame != null)
            {
                try
                {
                    dev = _editorFrame.GetDeviceObject(bToModify);
                }
                catch { }
            }
            return dev;
        }

        /// <summary>
        /// Window after which a tracked gateway scan counts as expired. See IsScanExpired.
        /// </summary>
        internal readonly TimeSpan SCAN_TIME = new TimeSpan(0, 0, 0, 10); // 10 seconds
        LoggerPage _loggerEntries = new LoggerPage();

        /// <summary>
        /// DateTime(1,1,1) is older than any start time, so marking a gateway with it makes the
        /// scan expired at once.
        /// </summary>
        DateTime _dtExpired = new DateTime(1, 1, 1);
        /// <summary>
        /// The devices-found count per gateway. Int32.MaxValue marks a network scan with no result
        /// yet. See TrackGatewayStartScan and TrackGatewayDeviceFound.
        /// </summary>
        Dictionary<Guid, int> _dictNumDevicesFound = new Dictionary<Guid, int>();
        Dictionary<Guid, DateTime> _dictScanningGateways = new Dictionary<Guid, DateTime>();

        /// <summary>
        /// requests the device address for the given gateway and sets it active
        /// </summary>
        /// <param name="guidGateway">the gateway</param>
        /// <param name="stIdentifier">the device name</param>
        /// <param name="trackingMode">the device tracking mode</param>
        /// <param name="bStoreCommunicationSettingInProject">write the address in the device?</param>
        /// <param name="stVolatileNodeName">optional: a volatile node name</param>
        /// <param name="volatileAddress">apply this volatile address instead of retrieving one</param>
        /// <param name="exception">the occurred exception</param>
        /// <returns>an ok flag</returns>
        internal bool SetActivePath(Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode, bool bStoreCommunicationSettingInProject, string stVolatileNodeName, IDeviceAddress2 volatileAddress, out Exception exception)
        {
            exception = null;
            try
            {
                var gw = APEnvironment.OnlineMgr.GetGateway(guidGateway);
                if (gw != null)
                {
                    if (gw is IGateway3)
                    {
                        // Remembered so that FinishResolveOperation, which may run on another
                        // thread, can cancel this resolve. It is cleared after GetDeviceAddress
                        // returns.
                        _gwCurrentScan = gw as IGateway3;
                    }
                    string stNodeName = string.Empty;
                    IDeviceObject dev = GetDeviceObject(false);
                    // Only settings of type ICommunicationSettings5 are handled. Otherwise nothing
                    // is written, and the method returns true.
                    if (dev != null && dev.CommunicationSettings is ICommunicationSettings5)
                    {
                        bool bIsOverriddenDevID = false;
                        LocalScanInfo scaninfo = null;
                        IDeviceIdentification locDevIdentFound = null;

                        // An overridden identification is preferred. The flag also makes
                        // GetDeviceAddress always create a new online device instead of reusing
                        // the existing one.
                        IDeviceIdentification deviceIdToFind = DeviceCommunicationHelper.GetOverridenDeviceIdentification(dev);

                        if (deviceIdToFind == null)
                            deviceIdToFind = dev.DeviceIdentification;
                        else
                            bIsOverriddenDevID = true;
                        string stUser;
                        string stCurrentUserPassword = string.Empty;
                        IDeviceAddress foundDeviceAddress = null;

                        // Reset before resolving, because FinishResolveOperation sets it when the
                        // user cancels during GetDeviceAddress.
                        _bCancelledByUser = false;
                        foundDeviceAddress = GetDeviceAddress(gw, stIdentifier, trackingMode, bIsOverriddenDevID, deviceIdToFind, stVolatileNodeName, volatileAddress, out scaninfo, out stNodeName, out locDevIdentFound, out exception, out stUser, out stCurrentUserPassword);

                        // On cancel, any resolve error is replaced by a silent cancellation. The
                        // gateway scan is marked done and pruned.
                        if (this._bCancelledByUser)
                        {
                            exception = new SilentOperationCancelledException();
                            GatewayScanFinished(gw.GatewayGuid);
                            RefreshScanningGateways();
                        }
                        _gwCurrentScan = null;

                        if (exception != null)
                        {
                            // Error code 387 is reported to the user once here, then turned silent
                            // so callers do not report it again.
                            if (exception is OnlineManager2Exception && ((OnlineManager2Exception)exception).ErrorCode == 387)
                            {
                                APEnvironment.MessageService.Error(exception.Message, "Err_UnencryptedCommNotSupported");
                                exception = new SilentOperationCancelledException();
                            }
                            return false;
                        }

                        string stOutMsg = string.Empty;
                        // An identity mismatch is only checked when the device could be read. With
                        // no identity found, the address is still accepted.
                        if (locDevIdentFound != null && !DeviceCommunicationHelper.CheckDeviceIdent(deviceIdToFind, locDevIdentFound, true, out stOutMsg))
                        {
                            if (!string.IsNullOrEmpty(stOutMsg))
                                APEnvironment.MessageService.Error(stOutMsg, "Prompt_WrongTargetID");
                            else
                                APEnvironment.MessageService.Error(Strings.ErrorWrongTargetID, "Prompt_WrongTargetID");
                            exception = new SilentOperationCancelledException();
                            return false;
                        }
                        if (foundDeviceAddress != null)
                        {
                            // The stored settings already match gateway, name, address (ignoring
                            // case), tracking mode and all scan info fields. In that case nothing
                            // is written, so the project is not changed. With
                            // ICommunicationSettings6, the encryption flag must match as well.
                            if (dev.CommunicationSettings.Address != null && dev.CommunicationSettings.Gateway == guidGateway && ((ICommunicationSettings2)dev.CommunicationSettings).Name == stNodeName && 
                                dev.CommunicationSettings.Address.ToString().ToUpperInvariant() == foundDeviceAddress.ToString().ToUpperInvariant() && ((ICommunicationSettings5)dev.CommunicationSettings).TrackingMode == trackingMode &&
                                ((ICommunicationSettings5)dev.CommunicationSettings).ScanInformation != null && scaninfo != null && ((ICommunicationSettings5)dev.CommunicationSettings).ScanInformation.TargetVersion == scaninfo.TargetVersion &&
                                ((ICommunicationSettings5)dev.CommunicationSettings).ScanInformation.TargetVendor == scaninfo.TargetVendor && ((ICommunicationSettings5)dev.CommunicationSettings).ScanInformation.TargetType == scaninfo.TargetType && ((ICommunicationSettings5)dev.CommunicationSettings).ScanInformation.TargetID == scaninfo.TargetID)
                            {
                                if (dev.CommunicationSettings is ICommunicationSettings6)
                                {
                                    if (((ICommunicationSettings6)dev.CommunicationSettings).IsCommunicationEncrypted == scaninfo.TryEncryptedCommunication)
                                        return true;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            // The OEM safety dialog can cancel the write. A cancel falls through
                            // to return true without storing anything.
                            if (EnsureSafeOperation())
                            {
                                // Writing to the project needs the device object in modify mode.
                                // Otherwise the read-only copy is changed.
                                if (bStoreCommunicationSettingInProject)
                                    dev = GetDeviceObject(true);

                                if (dev == null)
                                    return false;
                                Guid objectGuid = dev.MetaObject.ObjectGuid;
                                dev.CommunicationSettings.Address = foundDeviceAddress;
                                dev.CommunicationSettings.Gateway = guidGateway;
                                ((ICommunicationSettings2)dev.CommunicationSettings).Name = stNodeName;

                                DeviceCommunicationHelper.UpdateScanInfoAndTrackingMode(scaninfo, dev, trackingMode, true);
                                if (dev.CommunicationSettings is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)dev.CommunicationSettings).IsFunctionAvailable("SetName"))
                                {
                                    var doc = new System.Xml.XmlDocument();
                                    doc.AppendChild(doc.CreateElement("Input"));
                                    doc.DocumentElement.AppendChild(doc.CreateElement("value"));
                                    doc.DocumentElement["value"].InnerText = stNodeName;
                                    ((IGenericInterfaceExtensionProvider)dev.CommunicationSettings).CallFunction("SetName", doc);
                                }
                                if (dev.CommunicationSettings is ICommunicationSettings6 && scaninfo != null)
                                {
                                    ((ICommunicationSettings6)dev.CommunicationSettings).IsCommunicationEncrypted |= scaninfo.TryEncryptedCommunication;
                                }
                                // Editors are saved before connecting, so the online device sees
                                // the new address.
                                APEnvironment.Engine.EditorManager.SaveAllEditors(true);

                                if (scaninfo != null)
                                {
                                    IOnlineDevice3 onlineDevice = null;
                                    // The same handle object must be passed to SharedConnect and
                                    // SharedDisconnect to pair them.
                                    Object parentHandle = new object();
                                    try
                                    {
                                        onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(objectGuid) as IOnlineDevice3;

                                        // set the logged on user that performed the scan on the online device already.
                                        if (onlineDevice is IOnlineDevice19)
                                        {
                                            // The user is passed on only with a name and a
                                            // non-null password. Otherwise any earlier logged-on
                                            // user is cleared.
                                            if (!string.IsNullOrEmpty(stUser) && stCurrentUserPassword != null)
                                            {
                                                ((IOnlineDevice19)onlineDevice).SetLoggedOnUser(stUser, stCurrentUserPassword);
                                            }
                                            else
                                                ((IOnlineDevice19)onlineDevice).ResetLoggedOnUser();
                                        }
                                        if (onlineDevice != null)
                                        {
                                            onlineDevice.SharedConnect(parentHandle);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Only non-silent interactive login failures are shown.
                                        // Any other connect error is ignored, because the path is
                                        // already stored.
                                        if (ex is InteractiveLoginFailedException && !((InteractiveLoginFailedException)ex).ShouldBeHandledSilently)
                                            APEnvironment.MessageService.Error(ex.Message, "InteractiveLoginFailed_ActivPathChanged");
                                    }
                                    finally
                                    {
                                        if (onlineDevice != null && onlineDevice.IsConnected)
                                        {
                                            try
                                            {
                                                onlineDevice.SharedDisconnect(parentHandle);
                                            }
                                            catch { } 
                                        }
                                    }
                                }
                            }
                        }
                        else
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }

            // Also reached when the gateway is not found, or when the device is not
            // ICommunicationSettings5.
            return true;
        }

        /// <summary>
        /// request a device address for the given gateway and device name
        /// </summary>
        /// <param name="gateway">the gateway to use</param>
        /// <param name="stIdentifier">the device identifier</param>
        /// <param name="addDeviceMode">the tracking mode</param>
        /// <param name="bIsOverriddenDeviceID">device ID overriden?</param>
        /// <param name="deviceIdentToFind">the device ident to use</param>
        /// <param name="stVolatileNodeName">the volatile node name</param>
        /// <param name="volatileAddress">An optionally provided volatile address. If != null, topo scan will not be executed.</param>
        /// <param name="scaninfo">the scan information</param>
        /// <param name="stNodeName">the node name</param>
        /// <param name="deviceIdentFound">the device identification found</param>
        /// <param name="exception">occurring exceptions</param>
        /// <param name="stUser">the logged in user's username</param>
        /// <param name="stPassword">the logged in user's password</param>
        /// <returns>the IDeviceAddress that identifies the device. Returns null if device address could not be determined.</returns>
        internal IDeviceAddress GetDeviceAddress(IGateway gateway, string stIdentifier, DeviceTrackingMode addDeviceMode, bool bIsOverriddenDeviceID, IDeviceIdentification deviceIdentToFind, string stVolatileNodeName, IDeviceAddress2 volatileAddress, out LocalScanInfo scaninfo, out string stNodeName, out IDeviceIdentification deviceIdentFound, out Exception exception, out string stUser, out string stPassword)
        {
            IDeviceAddress deviceAddress = null;
            IPAddress ip = null;
            // Default port if neither the IP check nor DNS supplies one. The out calls may
            // overwrite it.
            ushort usPort = TCP_PORT;
            stNodeName = string.Empty;
            bool bIsIP = false;
            scaninfo = null;
            deviceIdentFound = null;
            exception = null;
            stUser = string.Empty;
            stPassword = string.Empty;
            IOnlineUtility2 onlineUtil = APEnvironment.TryCreateOnlineUtility2();

            if (gateway != null)
            {
                // The identifier is checked in this order: system address (volatile mode only), IP
                // literal, DNS name, then device name. The first match wins.
                if (DeviceCommunicationHelper.IsValidSystemAddress(stIdentifier) && addDeviceMode == DeviceTrackingMode.Volatile)
                {
                    // Note: For system path support no DTM error message for the following issue:
                    // When using the topo scan result dialog you can do a rescan and select the same device with different tracking modes.
                    // Since this bug by default uniqueness checking of 'DeviceTrackingMode.Volatile' devices is done by the gateway.
                    // If you choose a 'DeviceTrackingMode.Volatile' twice, because you did a rescan you will see the DTM error message.

                    // remove leading and trailing braces
                    if (stIdentifier.StartsWith("[") && stIdentifier.EndsWith("]"))
                        stIdentifier = stIdentifier.Substring(1, stIdentifier.Length - 2);
                    // A system address is taken as given, with no scan and no gateway tracking.
                    deviceAddress = gateway.Driver.CreateDeviceAddress(stIdentifier);
                    if (deviceAddress is IDeviceAddress2 && stVolatileNodeName != null)
                    {
                        ((IDeviceAddress2)deviceAddress).VolatileNodeName = stVolatileNodeName;
                    }
                }
                else if (DeviceCommunicationHelper.IsValidIPAddress(stIdentifier, out ip, out usPort))
                {
                    deviceAddress = this.GetDeviceAddressForIpAddressString(gateway, ip, usPort);
                    if (deviceAddress is IDeviceAddress2)
                    {
                        stVolatileNodeName = ((IDeviceAddress2)deviceAddress).VolatileNodeName;
                    }
                    // IP and DNS lookups end any tracked scan on this gateway, whether or not an
                    // address was found.
                    this.GatewayScanFinished(gateway.GatewayGuid);
                    bIsIP = true;
                }
                else if (onlineUtil != null &&
                    onlineUtil.TryGetIpFromDns(stIdentifier, out ip, out usPort) == true)
                {
                    deviceAddress = this.GetDeviceAddressForIpAddressString(gateway, ip, usPort);
                    if (deviceAddress is IDeviceAddress2)
                    {
                        stVolatileNodeName = ((IDeviceAddress2)deviceAddress).VolatileNodeName;
                    }
                    this.GatewayScanFinished(gateway.GatewayGuid);
                    bIsIP = true;
                }
                else if (DeviceCommunicationHelper.IsValidName(stIdentifier))
                {
                    try
                    {
                        // A given volatile address skips the name scan, so no gateway scan is
                        // tracked.
                        if (volatileAddress != null)
                        {
                            // the GetDeviceAddressForName takes up to 10 seconds, but for our sms graphic loggers, we got the address already from the
                            // topo scan result. so we can spare this step.
                            // all gateways have to stay as they are, when the application has committed its already online changes.
                            deviceAddress = volatileAddress;
                        }
                        else
                        {
                            // do the address scan, since we don't know the address yet. 
                            this.TrackGatewayStartScan(gateway.GatewayGuid, false);

                            deviceAddress = GetDeviceAddressForName(gateway, stIdentifier);
                            if (deviceAddress is IDeviceAddress2)
                            {
                                stVolatileNodeName = ((IDeviceAddress2)deviceAddress).VolatileNodeName;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                        deviceAddress = null;
                    }
                }

                if (deviceAddress != null)
                {
                    IOnlineDevice16 onlineDevice = null;
                    IDeviceObject dev = GetDeviceObject(false);
                    // The existing online device is reused only when gateway and address match
                    // exactly (case-sensitive) and the ID is not overridden. Otherwise a fresh one
                    // is built with the identification to find.
                    if (!bIsOverriddenDeviceID && dev != null && dev.CommunicationSettings.Gateway == gateway.GatewayGuid && dev.CommunicationSettings.Address != null && dev.CommunicationSettings.Address.ToString() == deviceAddress.ToString())
                    {
                        onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(dev.MetaObject.ObjectGuid) as IOnlineDevice16;
                        if (onlineDevice == null)
                        {
                            onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, deviceAddress) as IOnlineDevice16;
                            if (onlineDevice != null && deviceIdentToFind != null)
                            {
                                ((IOnlineDevice3)onlineDevice).SetDeviceIdentification(deviceIdentToFind);
                            }
                        }
                    }
                    else
                    {
                        onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, deviceAddress) as IOnlineDevice16;
                        if (onlineDevice != null && deviceIdentToFind != null)
                        {
                            ((IOnlineDevice3)onlineDevice).SetDeviceIdentification(deviceIdentToFind);
                        }
                    }
                    if (onlineDevice != null)
                    {
                        try
                        {
                            bool bUseEncryptedCommunication = false;
                            try
                            {
                                onlineDevice.Connect();
                            }
                            catch (OnlineManager2Exception ex)
                            {
                                // Error 387 is retried once with encryption, but only when a
                                // volatile node name is known. A second failure propagates.
                                if (ex.ErrorCode == 387
                                    && onlineDevice is IOnlineDeviceSecurity && !string.IsNullOrEmpty(stVolatileNodeName))
                                {
                                    bUseEncryptedCommunication = true;
                                    ((IOnlineDeviceSecurity)onlineDevice).TryEncryptedCommunication = true;
                                    onlineDevice.Connect();
                                }
                                else
                                    throw;
                            }
                            stUser = ((IOnlineDevice6)onlineDevice).LoggedOnUsername;
                            stPassword = ((IOnlineDevice6)onlineDevice).LoggedOnPassword;

                            string targetVendor, targetVer;
                            // stNodeName comes from the device itself. It stays empty if the
                            // connect fails.
                            deviceIdentFound = ((IOnlineDevice11)onlineDevice).GetTargetIdent(out targetVendor, out targetVer, out stNodeName);
                            onlineDevice.Disconnect();

                            if (deviceIdentFound != null)
                            {
                                string stIPAddr = string.Empty;
                                // The raw identifier is recorded as the IP text only when it was
                                // parsed as an IP or DNS name.
                                if (bIsIP)
                                    stIPAddr = stIdentifier;
                                scaninfo = new LocalScanInfo(stNodeName, stIPAddr, deviceIdentFound.Id, targetVendor, deviceIdentFound.Type.ToString(), targetVer, deviceIdentFound.Version);
                                scaninfo.TryEncryptedCommunication = bUseEncryptedCommunication;
                            }
                        }
                        catch (Exception ex)
                        {
                            // In volatile mode, a TLS failure still keeps the address and uses the
                            // volatile name, so the path can be set without identity data.
                            // scaninfo stays null.
                            if (ex is TlsCommunicationException &&
                                addDeviceMode == DeviceTrackingMode.Volatile &&  // Trusted mode is excluded here because: Trusted mode provides a name 100% sure to be correct! (The device must be reachable to add trusted mode!)
                                !string.IsNullOrEmpty(stVolatileNodeName))
                            {
                                stNodeName = stVolatileNodeName;
                            }
                            else
                            {
                                exception = ex;
                                deviceAddress = null;
                            }
                        }
                    }
                }
            }

            return deviceAddress;
        }

        /// <summary>
        /// requests the device address for name
        /// </summary>
        /// <param name="gateway">the gateway to use</param>
        /// <param name="stIdentifier">the device identifier</param>
        /// <returns>the address</returns>
        private IDeviceAddress GetDeviceAddressForName(IGateway gateway, string stIdentifier)
        {
            IDeviceAddress deviceAddress = null;
            DeviceAddressHandler daHandler = new DeviceAddressHandler();
            IDeviceObject dev = GetDeviceObject(false);
            if (dev != null && gateway is IGateway2)
            {
                var sdnsSingleDeviceCommunicationSettings = dev.CommunicationSettings as ICommunicationSettings5;
                if (sdnsSingleDeviceCommunicationSettings.Address != null)
                {
                    // Checks the stored address first, with one ping. It is accepted only when the
                    // device there reports the same name, so a scan cannot return another device
                    // with that name.
                    var devTargetDescription = daHandler.PingDeviceAddress(sdnsSingleDeviceCommunicationSettings.Address, (IGateway2)gateway, 1);
                    if (devTargetDescription != null && devTargetDescription.Name == stIdentifier)
                    {
                        deviceAddress = devTargetDescription.Address; // Thats not correct: The address that has to bet used to request device name is not the same that is used for connecting.
                        // Anyway we need to be sure that the device with that address has the right name, cause we don't want the scan for the name to return the address of
                        // a device with the same name even if its this device's previously set address!
                    }
                }
            }

            // Falls back to the full name scan on the gateway.
            if (deviceAddress == null)
                deviceAddress = daHandler.GetDeviceAddressForName(stIdentifier, gateway);

            if (deviceAddress != null)
            {
                this.GatewayScanFinished(gateway.GatewayGuid);
            }
            return deviceAddress;
        }

        /// <summary>
        /// requests the device address for ip address and port
        /// </summary>
        /// <param name="gateway">the gateway to use</param>
        /// <param name="ip">the ip string</param>
        /// <param name="usPort">the port</param>
        /// <returns>the address</returns>
        private IDeviceAddress GetDeviceAddressForIpAddressString(IGateway gateway, IPAddress ip, ushort usPort)
        {
            IDeviceAddress deviceAddress = null;
            try
            {
                DeviceAddressHandler daHandler = new DeviceAddressHandler();
                deviceAddress = daHandler.GetDeviceAddressForIPAddress(ip, usPort, gateway);
                if (deviceAddress != null)
                {
                    this.GatewayScanFinished(gateway.GatewayGuid);
                }
            }
            catch (GWNumRequestsException)
            {
                APEnvironment.MessageService.Error(Strings.ErrorScanAlreadyInProgress, "Error_ScanAlreadyInProgress");
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "Error_GettingDeviceAddressFailed");
            }
            return deviceAddress;
        }

        /// <summary>
        /// update scan information
        /// </summary>
        /// <param name="scaninfo">the scan information, could be null</param>
        /// <param name="devid">the device identification, could be null</param>
        /// <param name="stVendor">the vendor</param>
        /// <param name="stDeviceName">the device name</param>
        /// <param name="stTargetName">the target name</param>
        /// <param name="stIPAddressAndPort">the target's IP address</param>
        internal void UpdateScanInformation(IScanInformation scaninfo, IDeviceIdentification devid, string stVendor, string stDeviceName, string stTargetName, string stIPAddressAndPort)
        {
            if (scaninfo != null && devid != null)
            {
                try
                {
                    string stDevId = devid.Id;
                    // Turns an 11-character "16#" ID into its 8 hex digits with a space after the
                    // fourth. Example: "16#1234ABCD" becomes "1234 ABCD".
                    if (stDevId.Length == 11 && stDevId.StartsWith("16#"))
                    {
                        stDevId = stDevId.Substring(3);
                        stDevId = stDevId.Insert(4, " ");
                    }
                    scaninfo.DeviceName = stDeviceName;
                    scaninfo.IPAddressAndPort = stIPAddressAndPort;
                    scaninfo.TargetType = devid.Type.ToString();
                    scaninfo.TargetID = stDevId;
                    scaninfo.TargetName = stTargetName;
                    scaninfo.TargetVendor = stVendor;//target vendor
                    scaninfo.TargetVersion = devid.Version;
                }
                catch { }
            }
        }

        /// <summary>
        /// Execute additional safetypopup
        /// </summary>
        /// <returns>false when user canceled</returns>
        private bool EnsureSafeOperation()
        {
            // The OEM customization may supply a modal form. With none, or if showing it throws,
            // the operation goes ahead.
            Form saftyform = APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") as Form;
            if (saftyform != null)
            {
                try
                {
                    if (saftyform.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                }
                catch { }
            }
            return true;
        }

        /// <summary>
        /// Removes the gateway from the list of scanning gateways.
        /// </summary>
        /// <param name="gwGuid">gateway guid</param>
        internal void GatewayScanFinished(Guid gwGuid)
        {
            try
            {
                // The entry is not removed here, only marked expired with _dtExpired.
                // RefreshScanningGateways removes it later.
                if (this._dictScanningGateways.ContainsKey(gwGuid))
                {
                    this._dictScanningGateways[gwGuid] = this._dtExpired;
                }
            }
            catch { }
        }

        /// <summary>
        /// Track start of one Network Scan at given gateway.
        /// If already one Network Scan was active for the same gateway its scan time starts again.
        /// </summary>
        /// <param name="gwGuid">gateway guid</param>
        /// <param name="bIsNetworkScan">bool</param>
        internal void TrackGatewayStartScan(Guid gwGuid, bool bIsNetworkScan)
        {
            int nDevFound = 0;
            // Int32.MaxValue marks a network scan with no device found yet. A name resolve starts
            // at 0.
            if (bIsNetworkScan == true)
                nDevFound = Int32.MaxValue;
            else
                nDevFound = 0;

            if (this._dictNumDevicesFound.ContainsKey(gwGuid))
                this._dictNumDevicesFound[gwGuid] = nDevFound;
            else
                this._dictNumDevicesFound.Add(gwGuid, nDevFound);

            // A repeated start resets the 10-second window.
            if (!this._dictScanningGateways.ContainsKey(gwGuid))
                this._dictScanningGateways.Add(gwGuid, DateTime.UtcNow);
            else
                this._dictScanningGateways[gwGuid] = DateTime.UtcNow;
        }

        /// <summary>
        /// Adjusts gateway dict by removing not any longer scanning Gateways.
        /// </summary>
        internal void RefreshScanningGateways()
        {
            // Keys are collected first because the dictionary cannot be changed while it is being
            // enumerated.
            List<Guid> expiredKeys = new List<Guid>();
            foreach (var pair in this._dictScanningGateways)
            {
                if (IsScanExpired(pair.Value))
                {
                    expiredKeys.Add(pair.Key);
                }
            }

            foreach (Guid key in expiredKeys)
            {
                this._dictScanningGateways.Remove(key);
            }
        }

        /// <summary>
        /// Tests if gateway is in list of scanning gateways and if the scan is not expired.
        /// </summary>
        /// <param name="gwGuid">gateway guid</param>
        /// <returns>bool</returns>
        internal bool IsGatewayScanning(Guid gwGuid)
        {
            if (!this._dictScanningGateways.ContainsKey(gwGuid))
                return false;

            return !IsScanExpired(this._dictScanningGateways[gwGuid]);
        }

        /// <summary>
        /// Check if Network Scanning started more than SCAN_TIME ago
        /// </summary>
        private bool IsScanExpired(DateTime dtScanStart)
        {
            // Strictly greater, so a scan exactly SCAN_TIME old still counts as running.
            if ((DateTime.UtcNow - dtScanStart) > this.SCAN_TIME)
                return true;

            return false;
        }

        internal void TrackGatewayDeviceFound(Guid gwGuid)
        {
            Debug.Assert(this._dictNumDevicesFound.ContainsKey(gwGuid), "Received a scan result for unknown gateway guid!");
            if (this._dictNumDevicesFound.ContainsKey(gwGuid))
            {
                // The first device in a network scan replaces the MaxValue marker with 1. Later
                // devices count up from there.
                if (this._dictNumDevicesFound[gwGuid] == Int32.MaxValue)
                {
                    this._dictNumDevicesFound[gwGuid] = 1;
                }
                else
                {
                    this._dictNumDevicesFound[gwGuid]++;
                }
            }
        }

        /// <summary>
        /// -1 means no scan has been tracked on this gateway. MaxValue means a network scan with no
        /// device yet.
        /// </summary>
        internal int TrackGatewayGetDevicesFound(Guid gwGuid)
        {
            if (this._dictNumDevicesFound.ContainsKey(gwGuid))
                return this._dictNumDevicesFound[gwGuid];
            else
                return -1;
        }

        IGateway3 _gwCurrentScan = null;
        bool _bCancelledByUser = false;
        /// <summary>
        /// Cancels a resolve that is still running on the gateway currently scanned in
        /// SetActivePath. A different gateway guid does nothing. The 50u timeout is passed through
        /// unchanged.
        /// </summary>
        internal void FinishResolveOperation(Guid gwGuid, DeviceTrackingMode mode)
        {
            IGateway3 gwCurrent = this._gwCurrentScan; // use copy of the member, due to other Thread may set it to null
            if (gwCurrent != null && gwCurrent.GatewayGuid == gwGuid)
            {
                // check in _gwCurrentScan
                GwClient.AdjustTimeoutUseCase useCase = GwClient.AdjustTimeoutUseCase.LongOperationNotNetScan;
                if (mode == DeviceTrackingMode.IPAddress)
                    useCase = GwClient.AdjustTimeoutUseCase.VolatileAddress;
                else if (mode == DeviceTrackingMode.Trusted)
                {
                    // Checks the member field, not the local copy, so another thread clearing it
                    // makes this fall back to LongOperationNotNetScan.
                    if (this._gwCurrentScan is IGateway4)
                        useCase = GwClient.AdjustTimeoutUseCase.SwitchDevice;
                    else
                        useCase = GwClient.AdjustTimeoutUseCase.LongOperationNotNetScan;
                }

                // Set before the gateway call, so SetActivePath sees the cancel even if the
                // resolve returns at once.
                this._bCancelledByUser = true;
                gwCurrent.FinishResolveOperation(50u, useCase);
            }
        }
    }
}
