/*
 * Tracks one application's online state and reports it through AfterLogin, BeforeLogout and
 * AfterLogout. The application is either fixed by GUID or resolved from a device object through
 * ApplicationGuid. Init subscribes to online and object manager events, and the login, logout and
 * state handlers first check that an event concerns the watched application. AfterLogin fires when
 * the operating state gains the Run bit; AfterLogout fires when it loses that bit, on a matching
 * device logout, or on Dispose. _bLoggedIn limits each event to a real change, and adding a hidden
 * online-config application object switches on a root-based matching mode.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.Online
{
    internal class AppStateWatcher : IAppStateWatcher, IDisposable
    {
        private bool _isDisposed = false;
        /// <summary>
        /// Set only by the GUID constructor; when non-empty it overrides every device-based lookup.
        /// </summary>
        private readonly Guid _appGuid
            = Guid.Empty;
        private readonly IDeviceObject _deviceObject;
        /// <summary>
        /// Cache for ApplicationGuid in normal mode; logout clears it, so the next read looks the
        /// GUID up again.
        /// </summary>
        private Guid _currentAppGuid = Guid.Empty;
        private bool _bLoggedIn = false;
        /// <summary>
        /// Last seen operating state; CheckOperatingState compares only its Run bit.
        /// </summary>
        private OperatingState _operatingState = OperatingState.None;
        /// <summary>
        /// Set when a hidden online-config application object is added, and cleared on any
        /// monitored logout.
        /// </summary>
        private bool _isOnlineConfigMode = false;

        private const string HIDDEN_ONLINE_CONFIG_APPLICATION = "HiddenOnlineConfigModeApp";
        private const string HIDDEN_APPLICATION_OBJECT_NAME = "HiddenApplicationObject";

        public event EventHandler AfterLogin;
        public event EventHandler AfterLogout;
        public event EventHandler BeforeLogout;

        protected IOnlineManager13 OnlineMgr
            => SystemInstances.OnlineMgr as IOnlineManager13;

        protected IObjectManager ObjectMgr
            => SystemInstances.ObjectMgr;

        public AppStateWatcher(IDeviceObject deviceObject)
        {
            _deviceObject = deviceObject;
            Init();
        }

        public AppStateWatcher(Guid appGuid)
        {
            _appGuid = appGuid;
            Init();
        }

        protected void Init()
        {
            _operatingState = OperatingState.None;
            OnlineMgr.AfterApplicationLogin += OnAfterApplicationLogin;
            OnlineMgr.BeforeApplicationLogout += OnBeforeApplicationLogout;
            OnlineMgr.OperatingStateChanged += OnOperatingStateChanged;
            OnlineMgr.AfterDeviceLogout += OnAfterDeviceLogout;
            ObjectMgr.ObjectAdded += OnObjectAdded;

            // Starts from the application's current login state, so a watcher created while logged
            // in raises no AfterLogin until a later logout resets the flag.
            _bLoggedIn = IsAppLoggedIn();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    OnlineMgr.AfterApplicationLogin -= OnAfterApplicationLogin;
                    OnlineMgr.BeforeApplicationLogout -= OnBeforeApplicationLogout;
                    OnlineMgr.OperatingStateChanged -= OnOperatingStateChanged;
                    OnlineMgr.AfterDeviceLogout -= OnAfterDeviceLogout;
                    ObjectMgr.ObjectAdded -= OnObjectAdded;

                    // Raised after unsubscribing and only while still logged in, so listeners see
                    // one closing AfterLogout; a second Dispose does nothing.
                    RaiseAfterLogout(null);
                    _isDisposed = true;
                }
            }
        }

        public bool IsLoggedIn()
        {
            return _bLoggedIn;
        }

        private bool IsAppLoggedIn()
        {
            IOnlineApplication online = OnlineMgr.GetApplication(ApplicationGuid);
            return online != null && online.IsLoggedIn;
        }

        private void RaiseAfterLogin(EventArgs e)
        {
            if (!_bLoggedIn)
            {
                _bLoggedIn = true;
                AfterLogin?.Invoke(this, e);
            }
        }

        private void RaiseAfterLogout(EventArgs e)
        {
            if (_bLoggedIn)
            {
                _bLoggedIn = false;
                AfterLogout?.Invoke(this, e);
            }
        }

        private void RaiseBeforeLogout(EventArgs e)
        {
            // Unlike the other two raisers, this leaves _bLoggedIn unchanged.
            if (_bLoggedIn)
            {

                BeforeLogout?.Invoke(this, e);
            }
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            if (!IsMonitoredApplication(e.GuidObject))
            {
                return;
            }

            // Resetting to None makes CheckOperatingState treat the application as previously
            // stopped, so an application already running at login raises AfterLogin.
            _operatingState = OperatingState.None;
            CheckOperatingState();
        }

        private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            if (!IsMonitoredApplication(e.ObjectGuid))
            {
                return;
            }

            // Clearing the cache forces ApplicationGuid to be resolved again on its next read, and
            // this also ends online config mode.
            _currentAppGuid = Guid.Empty;
            _isOnlineConfigMode = false;
            RaiseBeforeLogout(e);
        }

        private void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // Only device-based watchers react; a GUID-only watcher has no device object to
            // compare.
            if (SystemInstances.Engine.Projects.PrimaryProject == null || _deviceObject == null)
            {
                return;
            }

            var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var metaObjStub = GetHostStub(ObjectMgr, projectHandle, _deviceObject.MetaObject.ObjectGuid);
            if (metaObjStub == null)
            {
                return;
            }

            // The event matches when its GUID is either the device itself or the root object above
            // the device.
            if (_deviceObject.MetaObject.ObjectGuid != e.GuidObject && metaObjStub.ObjectGuid != e.GuidObject)
            {
                return;
            }

            _currentAppGuid = Guid.Empty;
            _isOnlineConfigMode = false;
            RaiseAfterLogout(e);
        }

        private void OnOperatingStateChanged(object sender, OnlineEventArgs e)
        {
            if (!IsMonitoredApplication(e.GuidObject))
            {
                return;
            }

            CheckOperatingState();
        }

        private void CheckOperatingState()
        {
            IOnlineApplication online = OnlineMgr.GetApplication(ApplicationGuid);
            if (online == null)
            {
                return;
            }

            // Example: a stored None with an online Run state gives oldRun false and newRun true,
            // raising AfterLogin; a later state without Run then raises AfterLogout.
            bool oldRun = (_operatingState & OperatingState.Run) != OperatingState.None;
            bool newRun = (online.OperatingState & OperatingState.Run) != OperatingState.None;

            if (!oldRun && newRun)
            {
                RaiseAfterLogin(new OnlineEventArgs(ApplicationGuid));
            }
            else if (oldRun && !newRun)
            {
                RaiseAfterLogout(new OnlineEventArgs(ApplicationGuid));
            }

            // Stored after the comparison, so the next change is measured against this state.
            _operatingState = online.OperatingState;
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            var stub = ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // The type name must match exactly (ordinal), while the object name only has to
            // contain the hidden config application string.
            if (stub.ObjectType != null && stub.ObjectType.Name.Equals(HIDDEN_APPLICATION_OBJECT_NAME, StringComparison.Ordinal) && stub.Name.Contains(HIDDEN_ONLINE_CONFIG_APPLICATION))
            {
                _isOnlineConfigMode = true;
            }
        }

        private bool IsMonitoredApplication(Guid appGuid)
        {
            // In online config mode, two objects match when walking up their parents reaches the
            // same root, so an event for any object under the watched object's root counts.
            if (SystemInstances.Engine.Projects.PrimaryProject != null && _isOnlineConfigMode)
            {
                int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                // Uses the fixed GUID if one is set, else the device object's own GUID, not the
                // resolved application GUID.
                var guidObjA = (_appGuid != Guid.Empty) ? _appGuid : ((_deviceObject == null) ? Guid.Empty : _deviceObject.MetaObject.ObjectGuid);
                if (guidObjA == Guid.Empty)
                {
                    return false;
                }
                var stubA = GetHostStub(ObjectMgr, projectHandle, guidObjA);
                var stubB = GetHostStub(ObjectMgr, projectHandle, appGuid);
                if (stubA == null || stubB == null)
                {
                    return false;
                }
                return stubA.ObjectGuid == stubB.ObjectGuid;
            }
            else
            {
                // Outside online config mode, only an exact match with ApplicationGuid counts.
                return ApplicationGuid == appGuid;
            }
        }

        /// <summary>
        /// Walks ParentObjectGuid links up to the object whose parent is empty and returns it;
        /// returns null for an empty or unknown GUID.
        /// </summary>
        private IMetaObjectStub GetHostStub(IObjectManager objectMgr, int projectHandle, Guid objectGuid)
        {
            if (objectGuid != Guid.Empty && objectMgr.ExistsObject(projectHandle, objectGuid))
            {
                var root = objectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                while (root.ParentObjectGuid != Guid.Empty)
                {
                    root = objectMgr.GetMetaObjectStub(projectHandle, root.ParentObjectGuid);
                }
                return root;
            }
            return null;
        }

        public Guid ApplicationGuid
        {
            get
            {
                if (_appGuid != Guid.Empty)
                {
                    return _appGuid;
                }

                // In online config mode, always return the actual application GUID
                if (_isOnlineConfigMode)
                {
                    return GetAppGuid(_deviceObject);
                }

                // An empty lookup result is not cached, so the lookup is retried on every read
                // until it finds a GUID.
                if (_currentAppGuid == Guid.Empty)
                {
                    _currentAppGuid = GetAppGuid(_deviceObject);
                }
                return _currentAppGuid;
            }
        }

        /// <summary>
        /// Works like ApplicationGuid but never reads or fills the cache.
        /// </summary>
        public Guid GetAppGuid()
        {
            if (_appGuid != Guid.Empty)
            {
                return _appGuid;
            }
            return GetAppGuid(_deviceObject);
        }

        private Guid GetAppGuid(IDeviceObject deviceObj)
        {
            Guid appGuid = Guid.Empty;
            // The first connector whose host is an IDeviceObject2 with a non-empty IoApplication
            // decides the result.
            foreach (var connector in deviceObj.Connectors)
            {
                if (!(connector is IConnector3 conn3))
                {
                    continue;
                }

                if (!(conn3.GetHost() is IDeviceObject2 di2))
                {
                    continue;
                }

                appGuid = (di2.DriverInfo as IDriverInfo2).IoApplication;
                if (appGuid != Guid.Empty)
                {
                    break;
                }
            }

            // Falls back to the primary project's active application, or stays Guid.Empty when no
            // project is open.
            if (appGuid == Guid.Empty)
            {
                IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
                if (primaryProject != null)
                {
                    appGuid = primaryProject.ActiveApplication;
                }
            }
            return appGuid;
        }
    }
}
