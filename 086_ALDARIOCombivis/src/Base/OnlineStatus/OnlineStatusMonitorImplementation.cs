/*
 * Polls the online state of monitored devices and publishes changes as events. A timer queues two
 * parameter reads for each device whose desired state is Online and that has no FTP connection. It
 * then registers this object with the communication scheduler, which pulls requests through
 * GetNextRequest and delivers results to HandleResponse. Responses update the device's
 * DeviceStatusInfo, whose property changes become this class's events. The device list and queue
 * are shared across threads under _syncRoot, and the scheduler registration is dropped once queued
 * requests and expected responses are used up.
 */
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using PELTELOR.ElreVia.Core.Objects;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ALDARIO.Combivis.Base.OnlineStatus
{
  [TypeGuid("{95EF6D69-7085-4C9B-8A9D-58368D460CA6}")]
  class OnlineStatusMonitorImplementation : IKEBCommClient, IOnlineStatusMonitor
  {
    #region Constructor / Destructor
    /// <summary>
    /// Polling starts at construction, and the project-switch subscription clears the monitored
    /// devices when a project is closed.
    /// </summary>
    public OnlineStatusMonitorImplementation()
    {
      initUpdateTimer();
      ALDARIOUtilities.SystemEvents.Engine_Event_PrimaryProjectSwitched += SystemEvents_Engine_Event_PrimaryProjectSwitched;
    }

    /// <summary>
    /// If the object is finalized while still registered, the scheduler registration is released;
    /// any exception there is ignored.
    /// </summary>
    ~OnlineStatusMonitorImplementation()
    {
      if (_commClientIndex >= 0)
      {
        try
        {
          ALDARIOCommScheduler.SINGLETON.UnRegisterClient(_commClientIndex);
          _commClientIndex = -1;
        }
        catch (Exception)
        {
        }
      }
    }
    #endregion

    #region Initialization
    private void initUpdateTimer()
    {
      try
      {
        _updateTimer = new Timer();
        _updateTimer.Interval = OptionAccess.BaseOptions.CheckConnectionPause;
        _updateTimer.AutoReset = true;
        _updateTimer.Elapsed += updateTimer_Elapsed;
        _updateTimer.Start();
      }
      catch (Exception)
      {
      }
    }
    #endregion


    #region Event Helper
    private void OnDeviceOnlineStatusChanged(Guid objGuid, ushort deviceReference)
    {
      if (DeviceOnlineStatusChanged != null)
      {
        DeviceOnlineStatusChanged.Invoke(this, new DeviceOnlineStatusChangedEventArgs(objGuid, deviceReference));
      }
    }

    private void OnOnlineConfigIDChanged(ushort deviceReference, DeviceComponent component, int newValue)
    {
      if (OnlineConfigIDChanged != null)
      {
        OnlineConfigIDChanged.Invoke(this, new ConfigIDChangedEventArgs(deviceReference, component, newValue));
      }
    }

    private void OnActiveConfigIDChanged(ushort deviceReference, DeviceComponent component, int newValue)
    {
      if (ActiveConfigIDChanged!=null)
      {
        ActiveConfigIDChanged.Invoke(this, new ConfigIDChangedEventArgs(deviceReference, component, newValue));
      }
    }
    private void OnDeviceAdded(DeviceReferenceEventArgs deviceReferenceEventArgs)
    {
      if (DeviceAdded != null)
      {
        DeviceAdded.Invoke(this, deviceReferenceEventArgs);
      }
    }

    private void OnDeviceRemoved(DeviceReferenceEventArgs deviceReferenceEventArgs)
    {
      if (DeviceRemoved != null)
      {
        DeviceRemoved.Invoke(this, deviceReferenceEventArgs);
      }
    }
    #endregion

    #region Methods for Device checks
    /// <summary>
    /// Builds one batch of requests. Stopping the timer first keeps a tick from firing while the
    /// queue is filled, and the final Start restarts the full interval.
    /// </summary>
    private void checkDevicesOnlineState()
    {
      _updateTimer.Stop();

      if (((IKEBCommScheduler2)ALDARIOCommScheduler.SINGLETON).IsCommunicationSuspended)
      {
        // While communication is suspended no requests are queued; the timer keeps running so
        // polling continues once communication resumes.
        _updateTimer.Start();
        return;
      }

      lock (_syncRoot)
      {
        // Devices with an FTP connection are skipped, since FtpStatus holds their base state at
        // Access.
        foreach (DeviceStatusInfo deviceStatus in _deviceStates.Where(d => d.DesiredOnlineStatus == DeviceOnlineStatus.Online && !d.FtpStatus))
        {
          enqueueRequestsForDevice(deviceStatus.DeviceReference);
        }

        // The count is overwritten, not added to: for example, three eligible devices give six
        // requests and six expected responses.
        _pendingResponses = _pendingRequests.Count;
      }
      if (_commClientIndex < 0 && _pendingRequests.Count > 0)
      {
        _commClientIndex = ALDARIOCommScheduler.SINGLETON.RegisterClient(this);
      }

      _updateTimer.Start();
    }

    private void enqueueRequestsForDevice(ushort devRef)
    {
      // Each device gets a read of the device configuration ID and then one of the operator
      // configuration ID; HandleResponse tells them apart by parameter address.
      IKEBCommRequest getDeviceConfigCmd = ALDARIOCommScheduler.CommRequestFactory2.CreateIndirectSetReadRequest(devRef, ONLINE_DEVICE_CFGID_ADDRESS);
      _pendingRequests.Enqueue(getDeviceConfigCmd);

      IKEBCommRequest getOperatorConfigCmd = ALDARIOCommScheduler.CommRequestFactory2.CreateIndirectSetReadRequest(devRef, ONLINE_OPERATOR_CFGID_ADDRESS);
      _pendingRequests.Enqueue(getOperatorConfigCmd);
    }
    #endregion

    #region Event Handler
    private void updateTimer_Elapsed(object sender, ElapsedEventArgs ea)
    {
      // Re-reading the option lets a changed pause take effect from the next interval.
      _updateTimer.Interval = OptionAccess.BaseOptions.CheckConnectionPause;
      // A new batch is only built once the scheduler has taken every queued request, so slow
      // communication does not pile up duplicate reads.
      if (_pendingRequests.Count == 0)
      {
        checkDevicesOnlineState();
      }
    }

    private void unregisterIfNoRequestsPending()
    {
      // Unregisters only when the queue and the expected-response count are both used up and a
      // registration exists.
      if (_pendingResponses <= 0 && _pendingRequests.Count <= 0 && _commClientIndex >= 0)
      {
        ALDARIOCommScheduler.SINGLETON.UnRegisterClient(_commClientIndex);
        _commClientIndex = -1;
      }
    }

    private void handleProjectClosed()
    {
      List<ushort> deviceReferences;
      lock (_syncRoot)
      {
        // A snapshot is taken because removing entries while enumerating _deviceStates would
        // throw. Devices are removed here without raising DeviceRemoved.
        deviceReferences = _deviceStates.Select(d => d.DeviceReference).ToList();
      }
      foreach (ushort devRef in deviceReferences)
      {
        removeDeviceFromMonitorInternally(devRef);
      }
    }

    private void DeviceStatusInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      DeviceStatusInfo deviceStatus = (DeviceStatusInfo)sender;
      switch (e.PropertyName)
      {
        case ("DesiredOnlineStatus"):
          // Switching a device to Online drops the queued batch and polls all eligible devices at
          // once instead of waiting for the timer; switching to Offline sends no request.
          if (deviceStatus.DesiredOnlineStatus == DeviceOnlineStatus.Online)
          {
            lock (_syncRoot)
            {
              _pendingRequests.Clear();
            }
            checkDevicesOnlineState();
          }
          break;
        // CombinedStatus and the config-ID properties are forwarded as events carrying the device
        // reference and the matching component.
        case ("CombinedStatus"):
          OnDeviceOnlineStatusChanged(deviceStatus.DeviceObjectGuid, deviceStatus.DeviceReference);
          break;
        case ("OnlineDeviceConfigID"):
          OnOnlineConfigIDChanged(deviceStatus.DeviceReference, DeviceComponent.Device, deviceStatus.OnlineDeviceConfigID);
          break;
        case ("OnlineOperatorConfigID"):
          OnOnlineConfigIDChanged(deviceStatus.DeviceReference, DeviceComponent.Operator, deviceStatus.OnlineOperatorConfigID);
          break;
        case ("ActiveDeviceConfigID"):
          OnActiveConfigIDChanged(deviceStatus.DeviceReference, DeviceComponent.Device, deviceStatus.ActiveDeviceConfigID);
          break;
        case ("ActiveOperatorConfigID"):
          OnActiveConfigIDChanged(deviceStatus.DeviceReference, DeviceComponent.Operator, deviceStatus.ActiveOperatorConfigID);
          break;
      }
    }

    private void SystemEvents_Engine_Event_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
    {
      // Only the closing of an existing project clears the device list; opening the first project
      // does nothing.
      if (oldProject != null)
      {
        handleProjectClosed();
      }
    }
    #endregion

    #region IOnlineStatusMonitor Implementation
    public void AddDeviceToMonitor(ushort deviceReference, Guid deviceObjectGuid)
    {
      // Duplicate references are ignored, so DeviceAdded fires only for a new entry.
      if (findDeviceStatus(deviceReference) == null)
      {
        DeviceStatusInfo deviceStatusInfo = new DeviceStatusInfo(deviceReference, deviceObjectGuid);
        // The active config IDs are read from the device tree before the handler is attached, so
        // these initial values raise no ActiveConfigIDChanged.
        deviceStatusInfo.ActiveDeviceConfigID = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(deviceReference, -1);
        deviceStatusInfo.ActiveOperatorConfigID = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetOperatorCfgIdForDeviceReference(deviceReference, -1);
        deviceStatusInfo.PropertyChanged += DeviceStatusInfo_PropertyChanged;
        lock (_syncRoot)
        {
          _deviceStates.Add(deviceStatusInfo);
        }
        if (deviceStatusInfo.DesiredOnlineStatus == DeviceOnlineStatus.Online)
        {
          lock (_syncRoot)
          {
            _pendingRequests.Clear();
          }
          checkDevicesOnlineState();
        }
        OnDeviceAdded(new DeviceReferenceEventArgs(deviceReference));
      }
    }

    public void RemoveDeviceFromMonitor(ushort deviceReference)
    {
      removeDeviceFromMonitorInternally(deviceReference);

      // DeviceRemoved is raised even when the reference was not monitored.
      OnDeviceRemoved(new DeviceReferenceEventArgs(deviceReference));
    }

    private void removeDeviceFromMonitorInternally(ushort deviceReference)
    {
      // GetDeviceStatusInfo adds a reference that exists in the device tree but is not yet
      // monitored, so such a device is added and then removed here.
      DeviceStatusInfo deviceStatusToRemove = (DeviceStatusInfo)GetDeviceStatusInfo(deviceReference);
      if (deviceStatusToRemove != null)
      {
        // Setting Offline while still subscribed resets the monitored states, so listeners may
        // still get a final combined-status change before the handler is detached.
        deviceStatusToRemove.DesiredOnlineStatus = DeviceOnlineStatus.Offline;
        deviceStatusToRemove.PropertyChanged -= DeviceStatusInfo_PropertyChanged;
      }

      lock (_syncRoot)
      {
        // Removing null (an unknown reference) is a no-op. The queue is cleared for all devices,
        // and the next timer tick builds a fresh batch.
        _deviceStates.Remove(deviceStatusToRemove);

        //Clear list of device requests to post. These should not occur anymore after the device was removed (this is used in the "Active Configuration Editor")
        _pendingRequests.Clear();
      }
    }

    public IDeviceStatusInfo GetDeviceStatusInfo(ushort deviceReference)
    {
      // Unknown references are looked up in the device tree and added on the fly; null is returned
      // only when the tree has no device object for them.
      IDeviceStatusInfo deviceStatusInfo = findDeviceStatus(deviceReference);
      if (deviceStatusInfo == null)
      {
        IDeviceObject devObj = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetDeviceObjectForDeviceReference(deviceReference, -1);
        if (devObj != null)
        {
          AddDeviceToMonitor(deviceReference, devObj.MetaObject.ObjectGuid);
          deviceStatusInfo = findDeviceStatus(deviceReference);
        }
      }
      return deviceStatusInfo;
    }

    private DeviceStatusInfo findDeviceStatus(ushort deviceReference)
    {
      lock (_syncRoot)
      {
        return _deviceStates.FirstOrDefault(d => d.DeviceReference == deviceReference);
      }
    }

    public IDeviceStatusInfo GetDeviceStatusInfo(IDeviceObject deviceObject)
    {
      return GetDeviceStatusInfo(ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(deviceObject));
    }

    /// <summary>
    /// Raised whenever the combined online status of any registered device changes
    /// </summary>
    public event EventHandler<DeviceOnlineStatusChangedEventArgs> DeviceOnlineStatusChanged;

    /// <summary>
    /// Raised when a configuration ID read from the device or its operator changes, including the
    /// reset to -1 when the device is set Offline.
    /// </summary>
    public event EventHandler<ConfigIDChangedEventArgs> OnlineConfigIDChanged;

    /// <summary>
    /// Raised whenever the ActiveConfigID for any registered device changes
    /// </summary>
    public event EventHandler<ConfigIDChangedEventArgs> ActiveConfigIDChanged;

    public event EventHandler<DeviceReferenceEventArgs> DeviceAdded;

    public event EventHandler<DeviceReferenceEventArgs> DeviceRemoved;

    #endregion

    #region IKEBCommClient implementation
    public IKEBCommRequest GetNextRequest()
    {
      lock (_syncRoot)
      {
        return _pendingRequests.Count > 0 ? _pendingRequests.Dequeue() : null;
      }
    }

    public void HandleResponse(IKEBCommResponse response)
    {
      // Only responses to the two configuration-ID reads are processed.
      if (response.Request.ParameterAddress != ONLINE_DEVICE_CFGID_ADDRESS && response.Request.ParameterAddress != ONLINE_OPERATOR_CFGID_ADDRESS)
      {
        return;
      }

      // While communication is suspended the batch is abandoned. The queue is cleared and the
      // response count zeroed, so the registration is dropped and the next tick can start over.
      if (((IKEBCommScheduler2)ALDARIOCommScheduler.SINGLETON).IsCommunicationSuspended)
      {
        lock (_syncRoot)
        {
          _pendingRequests.Clear();
        }
        _pendingResponses = 0;
        unregisterIfNoRequestsPending();
        return;
      }

      // Each processed response counts down the batch, and the last one releases the registration.
      _pendingResponses--;
      unregisterIfNoRequestsPending();

      // Without a primary project the status is left unchanged and the existence check below,
      // which needs the project handle, is not reached.
      if (APEnvironment.Engine.Projects.PrimaryProject == null)
      {
        return;
      }

      DeviceStatusInfo deviceStatusInfo = (DeviceStatusInfo)GetDeviceStatusInfo(response.Request.DeviceReference);
      // Responses for a device no longer wanted Online are ignored, so a late reply cannot
      // override the Offline reset. A device re-added by the lookup also starts Offline.
      if (deviceStatusInfo == null || deviceStatusInfo.DesiredOnlineStatus != DeviceOnlineStatus.Online)
      {
        return;
      }

      // Result codes 0, -108 and 6 count as Online; any other code marks that side as Error.
      DeviceOnlineStatus monitoredStatus = (response.ResultCode == 0 ||
         response.ResultCode == -108 ||
         response.ResultCode == 6) ? DeviceOnlineStatus.Online : DeviceOnlineStatus.Error;
      if (response.Request.ParameterAddress == ONLINE_DEVICE_CFGID_ADDRESS)
      {
        // The config ID is only taken from result code 0; for example, ReceivedData[0] of 3 sets
        // OnlineDeviceConfigID to 3. With -108 or 6 the old ID is kept while the status becomes
        // Online.
        if (response.ResultCode == 0)
        {
          deviceStatusInfo.OnlineDeviceConfigID = (int)response.ReceivedData[0];
        }
        deviceStatusInfo.BaseDeviceOnlineStatus = monitoredStatus;
      }
      else if (response.Request.ParameterAddress == ONLINE_OPERATOR_CFGID_ADDRESS)
      {
        if (response.ResultCode == 0)
        {
          deviceStatusInfo.OnlineOperatorConfigID = (int)response.ReceivedData[0];
        }
        deviceStatusInfo.OperatorOnlineStatus = monitoredStatus;
      }

      //Check whether to remove DeviceStatusInfo due to deleted device object
      if (response.ResultCode != 0)
      {
        // Any nonzero code, including the ones treated as Online, triggers the existence check. A
        // device whose object is gone is dropped without raising DeviceRemoved.
        IObjectManager objMgr = APEnvironment.ObjectMgr;
        if (!objMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceStatusInfo.DeviceObjectGuid))
        {
          //Device object has been removed from the project tree. So stop monitoring the device status directly
          removeDeviceFromMonitorInternally(response.Request.DeviceReference);
        }
      }
    }

    /// <summary>
    /// Unlike GetDeviceStatusInfo, an unknown reference is ignored rather than added.
    /// </summary>
    public void SetFtpConnectionState(ushort deviceReference, bool online)
    {
      DeviceStatusInfo deviceStatus = findDeviceStatus(deviceReference);
      if (deviceStatus != null)
      {
        deviceStatus.FtpStatus = online;
      }
    }
    #endregion

    #region fields
    /// <summary>
    /// Parameter addresses of the device and operator configuration-ID reads; HandleResponse
    /// filters on them.
    /// </summary>
    private const ushort ONLINE_DEVICE_CFGID_ADDRESS = 5647;
    private const ushort ONLINE_OPERATOR_CFGID_ADDRESS = 384;

    private Timer _updateTimer;
    /// <summary>
    /// Responses still expected from the current batch; checkDevicesOnlineState sets it and
    /// HandleResponse counts it down.
    /// </summary>
    private int _pendingResponses = 0;
    private int _commClientIndex = -1;
    /// <summary>
    /// Guards _pendingRequests and _deviceStates across the timer, scheduler and caller threads.
    /// </summary>
    private readonly object _syncRoot = new object();
    private Queue<IKEBCommRequest> _pendingRequests = new Queue<IKEBCommRequest>();
    private List<DeviceStatusInfo> _deviceStates = new List<DeviceStatusInfo>();
    #endregion
  }
}
