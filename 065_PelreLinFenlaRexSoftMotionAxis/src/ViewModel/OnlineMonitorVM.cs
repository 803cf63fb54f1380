/*
 * Turns live axis variables from a running application into bindable properties for a view. The
 * constructor attaches an AppStateWatcher to the device object. On login, CreateWatches asks
 * OnlineVarWatcher for one watch per variable name, each paired with a handler that converts the
 * watched value and assigns a property; ViewModelBase.Set raises the change notification. On
 * logout the watches are released. After each monitoring cycle of the found application, any
 * invalid watch causes the whole set to be rebuilt, and Dispose undoes the subscriptions once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Sdk.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.ViewModel
{

  public class OnlineMonitorVM : GalaSoft.MvvmLight.ViewModelBase, IDisposable
  {
    /// <summary>
    /// Raised after this class has handled the watcher's login or logout, with this instance as
    /// sender and the watcher's event arguments passed through, so listeners see IsOnline and the
    /// watches already updated.
    /// </summary>
    public delegate void AppStateEventHandler(object sender, EventArgs e);
    public event AppStateEventHandler AfterLogin;
    public event AppStateEventHandler AfterLogout;
    
    /// <summary>
    /// Stays null when the constructor gets a null device object; CreateWatches checks it and then
    /// creates nothing.
    /// </summary>
    private readonly AppStateWatcher _appWatcher;
    private readonly IDeviceObject _deviceObject;
    /// <summary>
    /// Null when the online manager returns no application for the watcher's guid or one not of
    /// this type; then no monitoring-cycle subscription exists and Dispose skips the unsubscribe.
    /// </summary>
    private IOnlineApplication22 _onlineApplication;
    private bool _isOnline;
    

    /// <summary>
    /// Holds the watches made by CreateWatches; ReleaseWatches empties it and Dispose sets it to
    /// null.
    /// </summary>
    private List<IOnlineVarRef> _onlineVars = new List<IOnlineVarRef>();
    /// <summary>
    /// These starting strings are what the view shows until the first watch delivers a value, and
    /// again whenever no watch is active.
    /// </summary>
    private string _onlineStatus = "SMC_AXIS_STATE.power_off";
    private string _communication = "not started (65535)";
    private string _axisError = "0 [16#0000000]";
    private string _fbError = "SMC_ERROR.SMC_NO_ERROR";
    private double _positionSetValue;
    private double _positionActualValue;
    private double _velocitySetValue;
    private double _velocityActualValue;
    private double _accelerationSetValue;
    private double _accelerationActualValue;
    private double _torqueSetValue;
    private double _torqueActualValue;
    private string _driveInterfaceError = "0";
    private string _driveInterfaceErrorStr = "";


    public OnlineMonitorVM(IDeviceObject deviceObject)
    {
      _deviceObject = deviceObject;
      // With a null device object the instance does nothing: no watcher, no watches, IsOnline
      // false, every property at its initial value.
      if (_deviceObject == null)
        return;

      // application login/logout watcher
      _appWatcher = new AppStateWatcher(_deviceObject);
      _appWatcher.AfterLogin += OnAfterLogin;
      _appWatcher.AfterLogout += OnAfterLogout;
      // If the application is already logged in, no login event will fire for that session, so the
      // handler is called directly to create the watches now; nobody outside can have subscribed
      // to AfterLogin yet.
      IsOnline = _appWatcher.IsLoggedIn(); 
      if (IsOnline)
        OnAfterLogin(this, EventArgs.Empty);

      // monitor
      _onlineApplication = SystemInstances.OnlineMgr.GetApplication(_appWatcher.ApplicationGuid) as IOnlineApplication22;
      // The cycle event is the only route by which invalid watches get recreated while staying
      // logged in.
      if (_onlineApplication != null)
        ((IOnlineApplication15)_onlineApplication).AfterMonitoringCycleFinished += OnAfterMonitoringCycleFinished;
    }


    #region Properties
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


    #region Online

    protected void OnAfterLogin(object sender, EventArgs e)
    {
      // IsOnline is set before the watches and before the outward event, so listeners reacting to
      // either see the new state.
      IsOnline = true;
      CreateWatches();
      AfterLogin?.Invoke(this, e);
    }

    protected void OnAfterLogout(object sender, EventArgs e)
    {
      // Release happens before AfterLogout so listeners never see watches from the ended session.
      IsOnline = false;
      ReleaseWatches();
      AfterLogout?.Invoke(this, e);
    }

    /// <summary>
    /// If any single watch is invalid, all of them are recreated, not just the invalid one; with an
    /// empty list Any is false and nothing happens.
    /// </summary>
    protected void OnAfterMonitoringCycleFinished(object sender, OnlineEventArgs e)
    {
      // watches invalided -> repeat
      if (_onlineVars.Any(i => i.State == VarRefState.Invalid))
      {
        CreateWatches();
      }
    }

    private void CreateWatches()
    {
      // discard old
      if (_appWatcher == null)
        return;
      // Releasing first matters because AddRange appends; without it each repeated login or
      // rebuild would add a second set of watches and handlers.
      ReleaseWatches();

      // Each entry pairs a variable name with the handler that receives its updates;
      // OnlineVarWatcher gets the names together with the application guid and the device object's
      // name. Adding a displayed value means adding an entry, a handler and a property.
      var sVariables = new List<Tuple<string, OnlineVarRefEventHandler>>
      {
        Tuple.Create<string, OnlineVarRefEventHandler>("fSetPosition", OnSetPosChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("fActPosition", OnActPosChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("fSetVelocity", OnSetVelChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("fActVelocity", OnActVelChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("fSetAcceleration", OnSetAccChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("fActAcceleration", OnActAccChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("fSetTorque", OnSetTorqueChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("fActTorque", OnActTorqueChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("nAxisState", OnAxisStateChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("wCommunicationState", OnComStateChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("dwErrorID", OnErrorIDChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("fbeFBError[0].wID", OnFBErrorChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("uiDriveInterfaceError", OnDriveInterfaceErrorChanged),
        Tuple.Create<string, OnlineVarRefEventHandler>("strDriveInterfaceError", OnDriveInterfaceErrorStrChanged)
      };

      // create new watch variables
      _onlineVars.AddRange(OnlineVarWatcher.CreateWatches(sVariables, _appWatcher.ApplicationGuid, _deviceObject.MetaObject.Name));
    }

    /// <summary>
    /// Does nothing when no watches exist, so it is harmless to call on logout or dispose without a
    /// prior login.
    /// </summary>
    private void ReleaseWatches()
    {
      // release watches
      if (_onlineVars.Any())
      {
        // unregister
        OnlineVarWatcher.ReleaseWatches(_onlineVars);
        _onlineVars.Clear();
      }
    }

    private void SuspendWatches()
    {
      // suspend watches
      OnlineVarWatcher.SuspendWatches(_onlineVars);
    }

    private void ResumeWatches()
    {
      // resume watches
      OnlineVarWatcher.ResumeWatches(_onlineVars);
    }
    #endregion

    #region Watches

    /// <summary>
    /// The numeric handlers all convert through VarRefValToDouble and assign the value straight to
    /// the matching property.
    /// </summary>
    private void OnSetPosChanged(IOnlineVarRef varRef)
    {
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
      // StateFilter takes a conversion function and returns a function that is applied to the
      // watch here; the string it produces becomes the displayed status.
      OnlineStatus = OnlineVarWatcher.StateFilter(OnlineVarWatcher.TranslateAxisState)(varRef);
    }

    private void OnComStateChanged(IOnlineVarRef varRef)
    {
      Communication = OnlineVarWatcher.StateFilter(OnlineVarWatcher.TranslateCommunicationState)(varRef);
    }

    private void OnErrorIDChanged(IOnlineVarRef varRef)
    {
      // Uses the combined string-and-hex conversion, unlike the other error handlers, which use
      // VarRefValToStr.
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

    #region Dispose
    /// <summary>
    /// Guards Dispose so a second call returns at once instead of releasing again.
    /// </summary>
    private bool _isDisposed = false;
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected void Dispose(bool disposing)
    {
      if (_isDisposed)
        return;

      if (disposing)
      {
        // Watches are released before the app watcher is disposed and before _onlineVars is set to
        // null, since ReleaseWatches reads that list.
        ReleaseWatches();
        _appWatcher?.Dispose();
        if (_onlineApplication != null)
        {
          ((IOnlineApplication15)_onlineApplication).AfterMonitoringCycleFinished -= OnAfterMonitoringCycleFinished;
          _onlineApplication = null;
        }
        _onlineVars = null;
      }
      _isDisposed = true;
    }
    #endregion
  }
}
