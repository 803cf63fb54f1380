/*
 * Tracks whether one application is logged in and raises AfterLogin, BeforeLogout and AfterLogout
 * for it. The application is given directly or derived from a device object's connector hosts,
 * with the primary project's active application as fallback. Init subscribes to online and object
 * manager events. Login follows the lowest bit of the operating state, while application logout,
 * device logout and Dispose end the session. The _bLoggedIn flag gates each raise, so events fire
 * only on transitions.
 */
using System;
using System.Windows;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
// using PELTELOR.ElreVia.DeviceObject.Core; (no type of it is used; declaring that host namespace in the stand-in would hide names of the host code around it)
// using PELTELOR.ElreVia.DeviceObject.Utilities; (no type of it is used; declaring that host namespace in the stand-in would hide names of the host code around it)

namespace PelreLin.FenlaRex.Sdk.Online
{
    internal class AppStateWatcher : IAppStateWatcher, IDisposable
    {
        /// <summary>
        /// Makes Dispose idempotent; it is set only after a disposing pass has unsubscribed.
        /// </summary>
        private bool _isDisposed;

        private readonly Guid _appGuid;
        private readonly IDeviceObject _deviceObject;

        /// <summary>
        /// Cached application Guid for the device case; it is cleared on each logout so the next
        /// ApplicationGuid read resolves it again.
        /// </summary>
        private Guid _currentAppGuid = Guid.Empty;
        /// <summary>
        /// True between a raised AfterLogin and the matching AfterLogout; the raise methods test it
        /// so that repeated notifications are dropped.
        /// </summary>
        private bool _bLoggedIn;
        /// <summary>
        /// Last operating state seen by CheckOperatingState, compared on the next event to detect a
        /// change of its lowest bit.
        /// </summary>
        private OperatingState _operatingState;
        /// <summary>
        /// Set when a hidden online-configuration application is added; it switches matching to
        /// root host comparison and stops caching in ApplicationGuid.
        /// </summary>
        private bool _isOnlineConfigMode;

        private const string HIDDEN_ONLINE_CONFIG_APPLICATION = "HiddenOnlineConfigModeApp";
        private const string HIDDEN_APPLICATION_OBJECT_NAME = "HiddenApplicationObject";

        public event EventHandler AfterLogin;
        public event EventHandler AfterLogout;
        public event EventHandler BeforeLogout;

        protected IOnlineManager13 OnlineMgr
        {
            get
            {
                return SystemInstances.OnlineMgr as IOnlineManager13;
            }
        }

        protected IObjectManager ObjectMgr
        {
            get
            {
                return SystemInstances.ObjectMgr;
            }
        }

        public AppStateWatcher(IDeviceObject deviceObject)
        {
            _deviceObject = deviceObject;

            Init();
        }

        /// <summary>
        /// With no device object, device logouts are ignored and the application logout alone
        /// closes the session.
        /// </summary>
        public AppStateWatcher(Guid appGuid)
        {
            _appGuid = appGuid;

            Init();
        }

        protected void Init()
        {
            _operatingState = default(OperatingState);

            this.OnlineMgr.AfterApplicationLogin += OnAfterApplicationLogin;
            this.OnlineMgr.BeforeApplicationLogout += OnBeforeApplicationLogout;
            this.OnlineMgr.OperatingStateChanged += OnOperatingStateChanged;
            this.OnlineMgr.AfterDeviceLogout += OnAfterDeviceLogout;
            this.ObjectMgr.ObjectAdded += OnObjectAdded;
            // Seeded from the live application so a watcher created while already logged in and
            // running does not raise AfterLogin until the state changes.
            this._bLoggedIn = IsAppLoggedIn()
                && (((int)this.OnlineMgr.GetApplication(this.ApplicationGuid).OperatingState & 1) != 0);
        }

        #region IAppLifeCycletWatcher

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribes from every event hooked in Init, then closes an open session so that
        /// listeners still logged in get a final AfterLogout with null arguments.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                this.OnlineMgr.AfterApplicationLogin -= OnAfterApplicationLogin;
                this.OnlineMgr.BeforeApplicationLogout -= OnBeforeApplicationLogout;
                this.OnlineMgr.OperatingStateChanged -= OnOperatingStateChanged;
                this.OnlineMgr.AfterDeviceLogout -= OnAfterDeviceLogout;
                this.ObjectMgr.ObjectAdded -= OnObjectAdded;

                RaiseAfterLogout(null);

                _isDisposed = true;
            }
        }

        public bool IsLoggedIn()
        {
            return this._bLoggedIn;
        }

        private bool IsAppLoggedIn()
        {
            var app = this.OnlineMgr.GetApplication(this.ApplicationGuid);

            return app != null && app.IsLoggedIn;
        }

        /// <summary>
        /// Does nothing if already logged in; the flag is set before handlers run, so they see
        /// IsLoggedIn as true.
        /// </summary>
        private void RaiseAfterLogin(EventArgs e)
        {
            if (this._bLoggedIn != true)
            {
                this._bLoggedIn = true;

                if (AfterLogin != null)
                    AfterLogin(this, e);
            }
        }

        /// <summary>
        /// Clears the flag before notifying, so a handler reading IsLoggedIn sees false; does
        /// nothing when no session is open.
        /// </summary>
        private void RaiseAfterLogout(EventArgs e)
        {
            if (this._bLoggedIn == true)
            {
                this._bLoggedIn = false;

                if (AfterLogout != null)
                    AfterLogout(this, e);
            }
        }

        /// <summary>
        /// Notifies only while logged in and leaves the flag set, so the later AfterLogout still
        /// fires.
        /// </summary>
        private void RaiseBeforeLogout(EventArgs e)
        {
            if (this._bLoggedIn == true)
            {
                if (BeforeLogout != null)
                    BeforeLogout(this, e);
            }
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            if (!IsMonitoredApplication(e.GuidObject))
                return;

            // Forgets the stored state so that a login counts as a rise. For example, a device
            // logout leaves the stored lowest bit set; a new state with that bit set would
            // otherwise compare equal and raise no AfterLogin.
            _operatingState = default(OperatingState);

            CheckOperatingState();

            return;
        }

        private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            if (!IsMonitoredApplication(e.ObjectGuid))
                return;

            // The next ApplicationGuid read resolves the application afresh, and
            // online-configuration mode ends with the session.
            _currentAppGuid = Guid.Empty;
            _isOnlineConfigMode = false;

            RaiseBeforeLogout(e);

            // Without a device no device logout follows, so the application logout closes the session.
            if (_deviceObject == null)
                RaiseAfterLogout(e);
        }

        private void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // Needs both the primary project and the device to locate the device's root object.
            if (SystemInstances.Engine.Projects.PrimaryProject == null ||
                _deviceObject == null)
                return;

            int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var hostStub = GetHostStub(this.ObjectMgr, projectHandle, _deviceObject.MetaObject.ObjectGuid);
            if (hostStub == null)
                return;
            // Accepts a logout of the device itself or of the root object above it; logouts of any
            // other device are ignored.
            if (_deviceObject.MetaObject.ObjectGuid != e.GuidObject &&
                hostStub.ObjectGuid != e.GuidObject)
                return;

            _currentAppGuid = Guid.Empty;
            _isOnlineConfigMode = false;

            this.RaiseAfterLogout(e);
        }

        private void OnOperatingStateChanged(object sender, OnlineEventArgs e)
        {
            if (!IsMonitoredApplication(e.GuidObject))
                return;

            CheckOperatingState();

            return;
        }

        /// <summary>
        /// Compares only the lowest bit of the stored and current operating states. A rise raises
        /// AfterLogin, a fall raises AfterLogout, and an unchanged bit raises nothing. An unknown
        /// application leaves the stored state as it was.
        /// </summary>
        private void CheckOperatingState()
        {
            var application = this.OnlineMgr.GetApplication(this.ApplicationGuid);
            if (application == null)
                return;

            bool oldRun = ((int)_operatingState & 1) != 0;
            bool newRun = ((int)application.OperatingState & 1) != 0;

            if (oldRun == false && newRun == true)
                RaiseAfterLogin(new OnlineEventArgs(ApplicationGuid));
            else if (oldRun == true && newRun == false)
                RaiseAfterLogout(new OnlineEventArgs(ApplicationGuid));

            _operatingState = application.OperatingState;
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            //Gets the stub of the newly added object
            var metaObjectStub = this.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (metaObjectStub.ObjectType != null
                && metaObjectStub.ObjectType.Name.Equals(HIDDEN_APPLICATION_OBJECT_NAME, StringComparison.Ordinal)
                && metaObjectStub.Name.Contains(HIDDEN_ONLINE_CONFIG_APPLICATION))
            {
                //The application created for online configuration mode
                this._isOnlineConfigMode = true;
            }
        }

        /// <summary>
        /// In online-configuration mode with a primary project, both Guids are reduced to their
        /// root host objects and compared. Otherwise the event Guid must equal ApplicationGuid
        /// exactly.
        /// </summary>
        private bool IsMonitoredApplication(Guid appGuid)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject != null && this._isOnlineConfigMode)
            {
                int primaryHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                // Uses the fixed application Guid if one was given, otherwise the device's own
                // Guid; with neither, nothing matches.
                Guid base1Guid = this._appGuid != Guid.Empty ? this._appGuid
                    : (_deviceObject == null ? Guid.Empty : _deviceObject.MetaObject.ObjectGuid);
                if (base1Guid == Guid.Empty)
                    return false;
                var gstub1 = GetHostStub(this.ObjectMgr, primaryHandle, base1Guid);
                var gstub2 = GetHostStub(this.ObjectMgr, primaryHandle, appGuid);
                if (gstub1 == null || gstub2 == null)
                    return false;
                return gstub1.ObjectGuid == gstub2.ObjectGuid;
            }
            return this.ApplicationGuid == appGuid;
        }

        /// <summary>
        /// Walks ParentObjectGuid links up to the object with no parent and returns its stub.
        /// Returns null for an empty Guid or an object missing from the project.
        /// </summary>
        private IMetaObjectStub GetHostStub(IObjectManager objectMgr, int projectHandle, Guid objectGuid)
        {
            if (objectGuid != Guid.Empty && objectMgr.ExistsObject(projectHandle, objectGuid))
            {
                var stub = objectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                while (stub.ParentObjectGuid != Guid.Empty)
                    stub = objectMgr.GetMetaObjectStub(projectHandle, stub.ParentObjectGuid);
                return stub;
            }
            return null;
        }

        /// <summary>
        /// A fixed _appGuid wins. In online-configuration mode the Guid is recomputed on every
        /// read; otherwise it is resolved once and cached until the next logout clears it.
        /// </summary>
        public Guid ApplicationGuid
        {
            get
            {
                if (this._appGuid != Guid.Empty)
                    return this._appGuid;

                if (_isOnlineConfigMode == true)
                {
                    return GetAppGuid(_deviceObject);
                }

                if (_currentAppGuid == Guid.Empty)
                    _currentAppGuid = GetAppGuid(_deviceObject);

                return _currentAppGuid;
            }
        }

        /// <summary>
        /// Unlike ApplicationGuid, this never caches: each call resolves the application again from
        /// the device.
        /// </summary>
        public Guid GetAppGuid()
        {
            if (_appGuid != Guid.Empty)
                return _appGuid;

            return GetAppGuid(_deviceObject);
        }

        /// <summary>
        /// Takes the IO application of the first connector host that names a non-empty one,
        /// skipping connectors that are not IConnector3 or whose host is not IDeviceObject2. Falls
        /// back to the primary project's active application, then to Guid.Empty.
        /// </summary>
        private Guid GetAppGuid(IDeviceObject deviceObj)
        {
            Guid appGuid = Guid.Empty;
            foreach (var connector1 in deviceObj.Connectors)
            {
                var connector2 = connector1 as IConnector3;
                if (connector2 == null)
                    continue;
                var device = connector2.GetHost() as IDeviceObject2;
                if (device == null)
                    continue;
                var driverInfo = device.DriverInfo as IDriverInfo2;
                appGuid = driverInfo.IoApplication;
                if (appGuid != Guid.Empty)
                    break;
            }
            if (appGuid == Guid.Empty)
            {
                var project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project != null)
                    appGuid = project.ActiveApplication;
            }
            return appGuid;
        }

        #endregion
    }
}
