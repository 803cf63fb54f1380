/*
 * Tracks the online state of one device as observable properties. A desired state is set from
 * outside, the base device and the operator each have a monitored state, and a combined state is
 * recomputed whenever either monitored state is set. Setting the desired state resets or
 * tentatively marks the monitored states at once, and an FTP connection forces the base state to
 * Access. Online and active configuration IDs are kept alongside, with -1 as their initial and
 * reset value.
 */
using System;
using Aldario.Common.NotifyPropertyChanged;

namespace ALDARIO.Combivis.Base.OnlineStatus
{
  public class DeviceStatusInfo : NPCBase, IDeviceStatusInfo
  {
    private DeviceOnlineStatus _desiredOnlineStatus = DeviceOnlineStatus.Offline;
    private DeviceOnlineStatus _baseDeviceOnlineStatus = DeviceOnlineStatus.Offline;
    private DeviceOnlineStatus _operatorOnlineStatus = DeviceOnlineStatus.Offline;
    private DeviceOnlineStatus _combinedOnlineStatus = DeviceOnlineStatus.Offline;
    private int _onlineDeviceConfigID = -1;
    private int _onlineOperatorConfigID = -1;
    private int _activeOperatorConfigID = -1;
    private int _activeOperatorDeviceConfigID = -1;
    private bool _ftpStatus = false;

    public DeviceStatusInfo(ushort deviceReference, Guid deviceObjectGuid)
    {
      DeviceReference = deviceReference;
      DeviceObjectGuid = deviceObjectGuid;
    }

    /// <summary>
    /// Picks the highest-ranked state: Access if either side has it, then Online if either has it,
    /// then Unknown if either has it. Error results only when both are Error, and anything else
    /// gives Offline. So base Error with operator Offline gives Offline, and base Error with
    /// operator Online gives Online.
    /// </summary>
    private static DeviceOnlineStatus getCombinedStatus(DeviceOnlineStatus baseDeviceOnlineStatus, DeviceOnlineStatus operatorOnlineStatus)
    {
      if (baseDeviceOnlineStatus == DeviceOnlineStatus.Access || operatorOnlineStatus == DeviceOnlineStatus.Access)
      {
        return DeviceOnlineStatus.Access;
      }
      else if (baseDeviceOnlineStatus == DeviceOnlineStatus.Online || operatorOnlineStatus == DeviceOnlineStatus.Online)
      {
        return DeviceOnlineStatus.Online;
      }
      else if (operatorOnlineStatus == DeviceOnlineStatus.Unknown || baseDeviceOnlineStatus == DeviceOnlineStatus.Unknown)
      {
        return DeviceOnlineStatus.Unknown;
      }
      else if (baseDeviceOnlineStatus == DeviceOnlineStatus.Error && operatorOnlineStatus == DeviceOnlineStatus.Error)
      {
        return DeviceOnlineStatus.Error;
      }
      else
      {
        return DeviceOnlineStatus.Offline;
      }
    }

    public ushort DeviceReference { get; private set; }

    public Guid DeviceObjectGuid { get; private set; }

    public DeviceOnlineStatus DesiredOnlineStatus
    {
      get { return _desiredOnlineStatus; }
      set
      {
        //Only Online and Offline are allowed as desired states.
        switch (value)
        {
          case DeviceOnlineStatus.Online:
          case DeviceOnlineStatus.Offline:
            // Setting the current value again does nothing, so no monitored state is reset.
            if (value != _desiredOnlineStatus)
            {
              // The desired state is stored before the monitored states follow, so listeners see
              // this change first.
              SetProperty(ref _desiredOnlineStatus, value);
              if (value == DeviceOnlineStatus.Offline)
              {
                //Reset the monitored state already now, not waiting for the response (which may never come in error cases!)
                this.BaseDeviceOnlineStatus = DeviceOnlineStatus.Offline;
                this.OperatorOnlineStatus = DeviceOnlineStatus.Offline;
                this.OnlineDeviceConfigID = -1;
                this.OnlineOperatorConfigID = -1;
              }
              else
              {
                //Set tentative monitored state already now, not waiting for the response (which may be lost!)
                this.BaseDeviceOnlineStatus = DeviceOnlineStatus.Unknown;
                this.OperatorOnlineStatus = DeviceOnlineStatus.Unknown;
              }
            }
            break;
          default:
            // Access, Error and Unknown are rejected with an exception before anything changes.
            throw new ArgumentException("Only 'Online' and 'Offline' are valid for 'DesiredOnlineStatus'", "value");
        }
      }
    }

    public DeviceOnlineStatus CombinedStatus
    {
      get { return _combinedOnlineStatus; }
      // Only the two monitored-state setters below write the combined state.
      private set { SetProperty(ref _combinedOnlineStatus, value); }
    }

    public DeviceOnlineStatus BaseDeviceOnlineStatus
    {
      get { return _baseDeviceOnlineStatus; }
      set
      {
        SetProperty(ref _baseDeviceOnlineStatus, value);
        // Recomputed on every set, even when the value did not change; both properties are read,
        // so the newly stored value is used.
        this.CombinedStatus = getCombinedStatus(this.BaseDeviceOnlineStatus, this.OperatorOnlineStatus);
      }
    }

    public DeviceOnlineStatus OperatorOnlineStatus
    {
      get { return _operatorOnlineStatus; }
      set
      {
        SetProperty(ref _operatorOnlineStatus, value);
        this.CombinedStatus = getCombinedStatus(this.BaseDeviceOnlineStatus, this.OperatorOnlineStatus);
      }
    }

    public int OnlineDeviceConfigID
    {
      get { return _onlineDeviceConfigID; }
      set { SetProperty(ref _onlineDeviceConfigID, value); }
    }

    public int OnlineOperatorConfigID
    {
      get { return _onlineOperatorConfigID; }
      set { SetProperty(ref _onlineOperatorConfigID, value); }
    }

    /// <summary>
    /// Backed by _activeOperatorDeviceConfigID, not by _activeOperatorConfigID, which belongs to
    /// ActiveOperatorConfigID.
    /// </summary>
    public int ActiveDeviceConfigID
    {
      get { return _activeOperatorDeviceConfigID; }
      set { SetProperty(ref _activeOperatorDeviceConfigID, value); }
    }

    public int ActiveOperatorConfigID
    {
      get { return _activeOperatorConfigID; }
      set { SetProperty(ref _activeOperatorConfigID, value); }
    }

    public bool FtpStatus
    {
      get { return _ftpStatus; }
      set
      {
        // Assigned directly without SetProperty. Setting true forces the base status to Access and
        // so makes the combined status Access. Setting false leaves the base status as it is until
        // the next monitored update.
        _ftpStatus = value;
        if (value)
        {
          BaseDeviceOnlineStatus = DeviceOnlineStatus.Access;
        }
      }
    }
  }
}
