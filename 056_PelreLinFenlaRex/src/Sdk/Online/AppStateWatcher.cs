using System;
using System.Linq;
using System.Windows;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.Sdk.Online
{
    /// <summary>
    /// Watches online logins and logouts of the current active application for the given device object. If you want to watch the
    /// login/logout states of an application that does not belong to the device object, pass the app guid as additional parameter in 
    /// the constructor.
    /// </summary>
    internal class AppStateWatcher : IAppStateWatcher, IDisposable
    {
        private const string HIDDEN_ONLINE_CONFIG_APPLICATION = "HiddenOnlineConfigModeApp";
        private const string HIDDEN_APPLICATION_OBJECT_NAME = "HiddenApplicationObject";
        /// <summary>
        /// Bit 0 of OperatingState is taken as the running flag; entering or leaving it is reported
        /// as a login or logout.
        /// </summary>
        private const int RUNNING_STATE_FLAG = 1;

        /// <summary>
        /// Logged-in state here follows both the login/logout events and the running flag, and the
        /// Raise methods fire each event only when this flag actually changes.
        /// </summary>
        private bool _isDisposed = false;
        private readonly Guid _appGuid;
        private readonly IDeviceObject _deviceObject;
        private bool _bLoggedIn;
        private OperatingState _operatingState;
        private bool _isOnlineConfigMode;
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
        private Guid _currentAppGuid = Guid.Empty;

        /// <summary>
        /// Creates a new instance of this class. Watches login/ logout of current active application of given device object.
        /// </summary>
        /// <param name="deviceObject">Device object of app which should be watched.</param>
        public AppStateWatcher(IDeviceObject deviceObject)
        {
            _deviceObject = deviceObject;
            Init();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="AppStateWatcher"/> class.
        /// </summary>
        /// <param name="appGuid">The guid of the app whose state should be watched.</param>
        public AppStateWatcher(Guid appGuid)
        {
            _appGuid = appGuid;
            Init();
        }

        protected void Init()
        {
            // Start from zero; the state is taken from the app below when it is already logged in.
            _operatingState = default(OperatingState);
            OnlineMgr.AfterApplicationLogin += OnAfterApplicationLogin;
            OnlineMgr.BeforeApplicationLogout += OnBeforeApplicationLogout;
            OnlineMgr.OperatingStateChanged += OnOperatingStateChanged;
            OnlineMgr.AfterDeviceLogout += OnAfterDeviceLogout;
            ObjectMgr.ObjectAdded += OnObjectAdded;
            // Takes the current state so IsLoggedIn is right before any event arrives. Login is
            // raised from CheckOperatingState, not from the login event itself.
            _bLoggedIn = IsAppLoggedIn();
            if (_bLoggedIn)
            {
                _operatingState = OnlineMgr.GetApplication(this.ApplicationGuid).OperatingState;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                OnlineMgr.AfterApplicationLogin -= OnAfterApplicationLogin;
                OnlineMgr.BeforeApplicationLogout -= OnBeforeApplicationLogout;
                OnlineMgr.OperatingStateChanged -= OnOperatingStateChanged;
                OnlineMgr.AfterDeviceLogout -= OnAfterDeviceLogout;
                ObjectMgr.ObjectAdded -= OnObjectAdded;
                // Dispose reports a logout to subscribers if the app is still counted as logged
                // in.
                RaiseAfterLogout(null);
                _isDisposed = true;
            }
        }

        public bool IsLoggedIn()
        {
            return _bLoggedIn;
        }

        private bool IsAppLoggedIn()
        {
            IOnlineApplication onlineApp = OnlineMgr.GetApplication(this.ApplicationGuid);
            return (onlineApp != null) && (onlineApp.IsLoggedIn);
        }

        private void RaiseAfterLogin(EventArgs e)
        {
            if (!_bLoggedIn)
            {
                _bLoggedIn = true;
                if (AfterLogin != null) { AfterLogin(this, e); }
            }
        }

        private void RaiseAfterLogout(EventArgs e)
        {
            if (_bLoggedIn)
            {
                _bLoggedIn = false;
                if (AfterLogout != null) { AfterLogout(this, e); }
            }
        }

        private void RaiseBeforeLogout(EventArgs e)
        {
            if (_bLoggedIn)
            {
                if (BeforeLogout != null) { BeforeLogout(this, e); }
            }
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            if (!IsMonitoredApplication(e.GuidObject)) { return; }
            // Clearing the stored state makes a running app after login always count as a
            // transition to running.
            _operatingState = default(OperatingState);
            CheckOperatingState();
        }

        private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            if (!IsMonitoredApplication(e.ObjectGuid)) { return; }
            // Clears the cached app guid so the next read looks up the device's application again.
            _currentAppGuid = Guid.Empty;
            this._isOnlineConfigMode = false;
            RaiseBeforeLogout(e);
            // Without a device no device logout follows, so the application logout closes the session.
            if (_deviceObject == null) { RaiseAfterLogout(e); }
        }

        private void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // Device logout applies only to watchers built from a device object; a watcher built
            // from a guid alone ignores it.
            if (SystemInstances.Engine.Projects.PrimaryProject == null || _deviceObject == null)
                return;

            int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub hostStub = GetHostStub(this.ObjectMgr, projectHandle, this._deviceObject.MetaObject.ObjectGuid);

            if (hostStub == null)
                return;

            // Matches when the logged-out guid is the device itself or its root host object.
            if (_deviceObject.MetaObject.ObjectGuid != e.GuidObject && hostStub.ObjectGuid != e.GuidObject)
                return;

            _currentAppGuid = Guid.Empty;
            this._isOnlineConfigMode = false;
            RaiseAfterLogout(e);
        }

        private void OnOperatingStateChanged(object sender, OnlineEventArgs e)
        {
            if (!IsMonitoredApplication(e.GuidObject)) { return; }
            CheckOperatingState();
        }

        private void CheckOperatingState()
        {
            IOnlineApplication app = OnlineMgr.GetApplication(this.ApplicationGuid);
            if (app == null) { return; }
            bool wasRunning = (((int)_operatingState & RUNNING_STATE_FLAG) != 0);
            bool isRunning = (((int)app.OperatingState & RUNNING_STATE_FLAG) != 0);
            if (!wasRunning && isRunning)
            {
                RaiseAfterLogin(new OnlineEventArgs(this.ApplicationGuid));
            }
            else if (wasRunning && !isRunning)
            {
                RaiseAfterLogout(new OnlineEventArgs(this.ApplicationGuid));
            }
            // Stored after comparing, so the next change is judged against this state.
            _operatingState = app.OperatingState;
        }

        /// <summary>
        /// ObjectAdded is used only to spot online configuration mode; the flag stays set until a
        /// logout clears it.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            // the framework creates an application ("HiddenOnlineConfigModeApp..") for the hidden application during online configuration
            IMetaObjectStub stub = this.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Both the type name and the object name must match; the name check is a substring
            // test because the object name carries the prefix HiddenOnlineConfigModeApp.
            if (stub.ObjectType != null && stub.ObjectType.Name.Equals(HIDDEN_APPLICATION_OBJECT_NAME, StringComparison.Ordinal) &&
                 stub.Name.Contains(HIDDEN_ONLINE_CONFIG_APPLICATION))
            {
                this._isOnlineConfigMode = true;
            }
        }

        private bool IsMonitoredApplication(Guid appGuid)
        {
            // In online configuration mode the hidden app guid differs from the device's app, so
            // two guids match when they share the same root host object.
            if (SystemInstances.Engine.Projects.PrimaryProject != null && this._isOnlineConfigMode)
            {
                int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

                Guid deviceGuid;
                if (_appGuid != Guid.Empty)
                {
                    deviceGuid = _appGuid;
                }
                else
                {
                    deviceGuid = (this._deviceObject == null) ? Guid.Empty : this._deviceObject.MetaObject.ObjectGuid;
                }

                if (deviceGuid == Guid.Empty)
                {
                    return false;
                }
                IMetaObjectStub deviceStub = GetHostStub(this.ObjectMgr, projectHandle, deviceGuid);
                IMetaObjectStub stubForGuid = GetHostStub(this.ObjectMgr, projectHandle, appGuid);
                if (deviceStub == null || stubForGuid == null)
                {
                    return false;
                }
                return deviceStub.ObjectGuid == stubForGuid.ObjectGuid;
            }
            // Outside online configuration mode only an exact guid match counts.
            return this.ApplicationGuid == appGuid;
        }

        // we need this method, because of High speed io devices
        // high speed io devices do not belong to an application, they are aggregates of two Ax3 devices (Left/Right)
        // and therefore we would not get the objectguid of an Ax3 device as an app guid in the LogoutCompleted event
        // but in this special high speed io context the guid of any Ax3 device of a high speed io device
        // is "equal=similar" to the one of the high speed io device


        /// <summary>
        /// The root object guid of the given object
        /// </summary>
        /// <param name="objectGuid">The guid of the object, which is not root itself</param>
        /// <param name="projectHandle">Handle of the project</param>
        /// <param name="objectMgr">The ObjectManager instance</param>
        private IMetaObjectStub GetHostStub(IObjectManager objectMgr, int projectHandle, Guid objectGuid)
        {
            if (objectGuid != Guid.Empty && objectMgr.ExistsObject(projectHandle, objectGuid))
            {
                IMetaObjectStub current = objectMgr.GetMetaObjectStub(projectHandle, objectGuid);

                while (current.ParentObjectGuid != Guid.Empty)
                {
                    current = objectMgr.GetMetaObjectStub(projectHandle, current.ParentObjectGuid);
                }

                return current;
            }

            return null;
        }


        /// <summary>
        /// Guid of watched application.
        /// </summary>
        public Guid ApplicationGuid
        {
            get
            {
                // An explicit guid always wins. In online configuration mode the guid is looked up
                // on every read; otherwise it is cached until a logout clears it.
                if (_appGuid != Guid.Empty)
                {
                    return _appGuid;
                }
                else
                {
                    if (this._isOnlineConfigMode)
                    {
                        return GetAppGuid(_deviceObject);
                    }
                    else
                    {
                        if (_currentAppGuid == Guid.Empty)
                        {
                            _currentAppGuid = GetAppGuid(_deviceObject);
                        }

                        return _currentAppGuid;
                    }
                }

            }
        }

        /// <summary>
        /// Get the guid of assigned application for given device
        /// </summary>
        /// <returns>Guid of current assigned application</returns>
        public Guid GetAppGuid()
        {
            if (_appGuid != Guid.Empty)
            {
                return _appGuid;
            }
            return GetAppGuid(_deviceObject);
        }

        /// <summary>
        /// Takes the first non-empty IoApplication of a connector host, falling back to the primary
        /// project's active application; returns empty if neither is set.
        /// </summary>
        private Guid GetAppGuid(IDeviceObject deviceObj)
        {
            Guid appGuid = Guid.Empty;
            // Use device driver info directly, always up to date even without DD2 wrapper (which causes problems with full change mode
            // and it is not used for DIO in AX-like io interface mode for instance)
            foreach (object obj in deviceObj.Connectors)
            {
                IConnector3 connector = obj as IConnector3;
                if (connector == null) { continue; }
                IDeviceObject2 host = connector.GetHost() as IDeviceObject2;
                if (host == null) { continue; }
                // This cast assumes every IDeviceObject2 host's DriverInfo implements
                // IDriverInfo2.
                appGuid = (host.DriverInfo as IDriverInfo2).IoApplication;
                if (appGuid != Guid.Empty) { break; }
            }

            if (appGuid == Guid.Empty)
            {
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    appGuid = project.ActiveApplication;
                }
            }
            return appGuid;
        }
    }
}
