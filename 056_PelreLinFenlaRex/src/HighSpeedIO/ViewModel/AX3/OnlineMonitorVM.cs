/*
 * Shows live axis values for one device object while its application is logged in. An
 * AppStateWatcher reports login and logout. On login the view model reads the device object again
 * and creates online watches for a fixed set of variables under the device's function-block
 * instance name; each watch callback stores its converted value in a bound property. After each
 * monitoring cycle, if any watch is write-only or invalid, the whole set is created again. Logout
 * releases the watches, and Dispose releases them and removes every subscription. With a null
 * device object the view model stays inert and shows only its default texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using PELTELOR.ElreVia.DeviceObject;
using EventArgs = System.EventArgs;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.Sdk.Online;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class OnlineMonitorVM : ViewModelBase, IDisposable
    {
        #region field
        private AppStateWatcher _appWatcher;

        private IDeviceObject _deviceObject;
        private IOnlineApplication22 _onlineApplication;

        private bool _isOnline;
        /// <summary>
        /// These are the display texts shown before the first watched value arrives, and again when
        /// no application is logged in.
        /// </summary>
        private string _onlineStatus = "SMC_AXIS_STATE.power_off";
        private string _communication = "not started (65535)";
        private string _axisError = "0 [16#0000000]";
        private string _fbError = "SMC_ERROR.SMC_NO_ERROR";
        private string _driveInterfaceError = "0";
        private string _driveInterfaceErrorStr = "";

        private double _positionSetValue = 0;
        private double _positionActualValue = 0;
        private double _velocitySetValue = 0;
        private double _velocityActualValue = 0;
        private double _accelerationSetValue = 0;
        private double _accelerationActualValue = 0;
        private double _torqueSetValue = 0;
        private double _torqueActualValue = 0;

        /// <summary>
        /// This list holds the live watch references. CreateWatches fills it, ReleaseWatches
        /// empties it, and the cycle check scans it.
        /// </summary>
        private List<IOnlineVarRef> _onlineVars = new List<IOnlineVarRef>();

        public event EventHandler<EventArgs> AfterLogin;
        public event EventHandler<EventArgs> AfterLogout;

        private bool _isDisposed = false;
        #endregion field

        public OnlineMonitorVM(IDeviceObject deviceObject)
        {
            _deviceObject = deviceObject;
            // Without a device object no watcher or online application is set up, so login events
            // and watches never occur.
            if (_deviceObject == null)
            {
                return;
            }

            _appWatcher = new AppStateWatcher(_deviceObject);
            // The handlers are attached before checking the login state, and a login that already
            // happened is replayed by hand below.
            _appWatcher.AfterLogin += OnAfterLogin;
            _appWatcher.AfterLogout += OnAfterLogout;
            IsOnline = _appWatcher.IsLoggedIn();
            if (IsOnline)
            {
                // The AppStateWatcher will not raise AfterLogin for a session that is already
                // active, so this call sets up the watches directly. No outside subscriber can be
                // attached to this view model's AfterLogin yet.
                OnAfterLogin(this, EventArgs.Empty);
            }

            // If the application cannot be found as IOnlineApplication22, invalid watches are not
            // recreated after monitoring cycles. Values still come from the watches made at login.
            _onlineApplication = SystemInstances.OnlineMgr.GetApplication(_appWatcher.ApplicationGuid) as IOnlineApplication22;
            if (_onlineApplication != null)
            {
                ((IOnlineApplication15)_onlineApplication).AfterMonitoringCycleFinished += OnAfterMonitoringCycleFinished;
            }
        }

        #region property
        public bool IsOnline
        {
            get { return _isOnline; }
            set { Set(ref _isOnline, value); }
        }

        public string OnlineStatus
        {
            get { return _onlineStatus; }
            set { Set(ref _onlineStatus, value); }
        }

        public string Communication
        {
            get { return _communication; }
            set { Set(ref _communication, value); }
        }

        public string AxisError
        {
            get { return _axisError; }
            set { Set(ref _axisError, value); }
        }

        public string FBError
        {
            get { return _fbError; }
            set { Set(ref _fbError, value); }
        }

        public string DriveInterfaceError
        {
            get { return _driveInterfaceError; }
            set { Set(ref _driveInterfaceError, value); }
        }

        public string DriveInterfaceErrorStr
        {
            get { return _driveInterfaceErrorStr; }
            set { Set(ref _driveInterfaceErrorStr, value); }
        }

        public double PositionSetValue
        {
            get { return _positionSetValue; }
            set { Set(ref _positionSetValue, value); }
        }

        public double PositionActualValue
        {
            get { return _positionActualValue; }
            set { Set(ref _positionActualValue, value); }
        }

        public double VelocitySetValue
        {
            get { return _velocitySetValue; }
            set { Set(ref _velocitySetValue, value); }
        }

        public double VelocityActualValue
        {
            get { return _velocityActualValue; }
            set { Set(ref _velocityActualValue, value); }
        }

        public double AccelerationSetValue
        {
            get { return _accelerationSetValue; }
            set { Set(ref _accelerationSetValue, value); }
        }

        public double AccelerationActualValue
        {
            get { return _accelerationActualValue; }
            set { Set(ref _accelerationActualValue, value); }
        }

        public double TorqueSetValue
        {
            get { return _torqueSetValue; }
            set { Set(ref _torqueSetValue, value); }
        }

        public double TorqueActualValue
        {
            get { return _torqueActualValue; }
            set { Set(ref _torqueActualValue, value); }
        }
        #endregion

        #region event handler
        protected void OnAfterLogin(object sender, EventArgs e)
        {
            // The device object is fetched again by project handle and object GUID, so the name
            // and connectors used for the variable name are read from the current object.
            _deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(_deviceObject.MetaObject.ProjectHandle, _deviceObject.MetaObject.ObjectGuid).Object as IDeviceObject;
            // IsOnline is set and the watches are created before the public AfterLogin is raised,
            // so subscribers see the online state and live watches.
            IsOnline = true;
            CreateWatches();
            AfterLogin?.Invoke(this, e);
        }

        protected void OnAfterLogout(object sender, EventArgs e)
        {
            IsOnline = false;
            ReleaseWatches();
            AfterLogout?.Invoke(this, e);
        }

        protected void OnAfterMonitoringCycleFinished(object sender, OnlineEventArgs e)
        {
            // If any reference is write-only or invalid, every watch is rebuilt, not just the
            // failing one. With an empty list, as after logout, nothing happens.
            bool anyInvalid = _onlineVars.Any(
                i => i.State == VarRefState.WriteOnly || i.State == VarRefState.Invalid
                );

            if (anyInvalid)
            {
                CreateWatches();
            }
        }
        #endregion

        #region method

        private void CreateWatches()
        {
            // _appWatcher is null after Dispose or when there was no device object. The
            // application GUID is not available then, so no watches are made.
            if (_appWatcher == null)
            {
                return;
            }

            // Any existing watches are released first, so that login or a cycle-triggered rebuild
            // never leaves the same variable watched twice.
            ReleaseWatches();

            // Each variable name is given relative to the function-block instance and paired with
            // the handler that updates its property.
            List<Tuple<string, OnlineVarRefEventHandler>> varList = new List<Tuple<string, OnlineVarRefEventHandler>>()
            {
                Tuple.Create("fSetPosition", new OnlineVarRefEventHandler(OnSetPosChanged)),
                Tuple.Create("fActPosition", new OnlineVarRefEventHandler(OnActPosChanged)),
                Tuple.Create("fSetVelocity", new OnlineVarRefEventHandler(OnSetVelChanged)),
                Tuple.Create("fActVelocity", new OnlineVarRefEventHandler(OnActVelChanged)),
                Tuple.Create("fSetAcceleration", new OnlineVarRefEventHandler(OnSetAccChanged)),
                Tuple.Create("fActAcceleration", new OnlineVarRefEventHandler(OnActAccChanged)),
                Tuple.Create("fSetTorque", new OnlineVarRefEventHandler(OnSetTorqueChanged)),
                Tuple.Create("fActTorque", new OnlineVarRefEventHandler(OnActTorqueChanged)),
                Tuple.Create("nAxisState", new OnlineVarRefEventHandler(OnAxisStateChanged)),
                Tuple.Create("wCommunicationState", new OnlineVarRefEventHandler(OnComStateChanged)),
                Tuple.Create("dwErrorID", new OnlineVarRefEventHandler(OnErrorIDChanged)),
                Tuple.Create("fbeFBError[0].wID", new OnlineVarRefEventHandler(OnFBErrorChanged)),
                Tuple.Create("uiDriveInterfaceError", new OnlineVarRefEventHandler(OnDriveInterfaceErrorChanged)),
                Tuple.Create("strDriveInterfaceError", new OnlineVarRefEventHandler(OnDriveInterfaceErrorStrChanged)),
            };

            // The instance name found here is the prefix under which all fourteen variables are
            // resolved.
            string varFbName = GetVariableName();

            _onlineVars.AddRange(
                OnlineVarWatcher.CreateWatches(varList, _appWatcher.ApplicationGuid, varFbName)
            );
        }

        private string GetVariableName()
        {
            // The device's own name is the fallback when any step of the connector, driver and
            // library chain below is missing or empty.
            string instanceName = _deviceObject.MetaObject.Name;
            if (_deviceObject.Connectors == null || _deviceObject.Connectors.Count < 1)
            {
                return instanceName;
            }

            // Only the first connector, its first required library and that library's first FB
            // instance are looked at.
            IConnector2 conn = _deviceObject.Connectors[0] as IConnector2;
            if (conn == null)
            {
                return instanceName;
            }

            IRequiredLibsList rqLibs = conn.DriverInfo?.RequiredLibs;
            if (rqLibs == null || rqLibs.Count < 1)
            {
                return instanceName;
            }

            IRequiredLib lib = rqLibs[0];
            if (lib == null)
            {
                return instanceName;
            }

            string fbInstanceName;
            bool success = GetFirstFBInstanceName(lib.FbInstances, out fbInstanceName);
            if (success)
            {
                return fbInstanceName;
            }

            return instanceName;
        }

        private bool GetFirstFBInstanceName(IFbInstanceList fbInstances, out string instanceName)
        {
            instanceName = null;
            if (fbInstances == null || fbInstances.Count < 1)
            {
                return false;
            }

            IFbInstance5 fbInstance = fbInstances[0] as IFbInstance5;
            if (fbInstance != null)
            {
                // The "$(DeviceName)" placeholder is compared without regard to case and replaced
                // by the device's name. For example, a BaseName of "$(devicename)" on a device
                // named "Counter0" yields "Counter0", while any other BaseName is used as it is.
                if (string.Compare(fbInstance.BaseName, "$(DeviceName)", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    instanceName = _deviceObject.MetaObject.Name;
                    return true;
                }

                instanceName = fbInstance.BaseName;
                return true;
            }

            // A first entry that is not IFbInstance5 counts as not found, so the caller uses the
            // device name instead.
            return false;
        }

        private void ReleaseWatches()
        {
            if (_onlineVars.Any())
            {
                // The list is cleared after release, so the next Any check is false and release is
                // not repeated.
                OnlineVarWatcher.ReleaseWatches(_onlineVars);
                _onlineVars.Clear();
            }
        }

        #region watch handler
        private void OnSetPosChanged(IOnlineVarRef varRef)
        {
            // The numeric handlers all convert through VarRefValToDouble and assign to the
            // matching property, which notifies the view.
            PositionSetValue = OnlineVarWatcher.VarRefValToDouble(varRef);
        }

        private void OnActPosChanged(IOnlineVarRef varRef)
        {
            PositionActualValue = OnlineVarWatcher.VarRefValToDouble(varRef);
        }

        private void OnSetVelChanged(IOnlineVarRef varRef)
        {
            VelocitySetValue = OnlineVarWatcher.VarRefValToDouble(varRef);
        }

        private void OnActVelChanged(IOnlineVarRef varRef)
        {
            VelocityActualValue = OnlineVarWatcher.VarRefValToDouble(varRef);
        }

        private void OnSetAccChanged(IOnlineVarRef varRef)
        {
            AccelerationSetValue = OnlineVarWatcher.VarRefValToDouble(varRef);
        }

        private void OnActAccChanged(IOnlineVarRef varRef)
        {
            AccelerationActualValue = OnlineVarWatcher.VarRefValToDouble(varRef);
        }

        private void OnSetTorqueChanged(IOnlineVarRef varRef)
        {
            TorqueSetValue = OnlineVarWatcher.VarRefValToDouble(varRef);
        }

        private void OnActTorqueChanged(IOnlineVarRef varRef)
        {
            TorqueActualValue = OnlineVarWatcher.VarRefValToDouble(varRef);
        }

        private void OnAxisStateChanged(IOnlineVarRef varRef)
        {
            // The string handlers pass their converter through StateFilter and apply the function
            // it returns to the reference.
            OnlineStatus = OnlineVarWatcher.StateFilter(OnlineVarWatcher.TranslateAxisState)(varRef);
        }

        private void OnComStateChanged(IOnlineVarRef varRef)
        {
            Communication = OnlineVarWatcher.StateFilter(OnlineVarWatcher.TranslateCommunicationState)(varRef);
        }

        private void OnErrorIDChanged(IOnlineVarRef varRef)
        {
            AxisError = OnlineVarWatcher.StateFilter(OnlineVarWatcher.VarRefValToStrAndHex)(varRef);
        }

        private void OnFBErrorChanged(IOnlineVarRef varRef)
        {
            FBError = OnlineVarWatcher.StateFilter(OnlineVarWatcher.VarRefValToStr)(varRef);
        }

        private void OnDriveInterfaceErrorChanged(IOnlineVarRef varRef)
        {
            DriveInterfaceError = OnlineVarWatcher.StateFilter(OnlineVarWatcher.VarRefValToStr)(varRef);
        }

        private void OnDriveInterfaceErrorStrChanged(IOnlineVarRef varRef)
        {
            DriveInterfaceErrorStr = OnlineVarWatcher.StateFilter(OnlineVarWatcher.VarRefValToStr)(varRef);
        }

        #endregion

        #endregion

        #region IDisposable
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
                // The watches are released while _onlineVars still holds them; the list is set to
                // null only at the end.
                ReleaseWatches();
                if (_appWatcher != null)
                {
                    // The handlers are detached before the watcher is disposed, so no login or
                    // logout callback reaches this object afterward.
                    _appWatcher.AfterLogin -= OnAfterLogin;
                    _appWatcher.AfterLogout -= OnAfterLogout;
                    _appWatcher.Dispose();
                    _appWatcher = null;
                }

                if (_onlineApplication != null)
                {
                    ((IOnlineApplication15)_onlineApplication).AfterMonitoringCycleFinished -= OnAfterMonitoringCycleFinished;
                    _onlineApplication = null;
                }

                _deviceObject = null;
                _onlineVars = null;
            }

            _isDisposed = true;
        }
        #endregion
    }
}
