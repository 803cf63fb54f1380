// Missing vendor code (ALDARIO.Combivis.Base.OnlineStatus), written for part 086: the online status monitor.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace ALDARIO.Combivis.Base.OnlineStatus
{
    /// <summary>Polls the devices that are wanted online and tells their state (part 086, OnlineStatusMonitorImplementation).</summary>
    public interface IOnlineStatusMonitor
    {
        event EventHandler<DeviceOnlineStatusChangedEventArgs> DeviceOnlineStatusChanged;

        event EventHandler<ConfigIDChangedEventArgs> OnlineConfigIDChanged;

        event EventHandler<ConfigIDChangedEventArgs> ActiveConfigIDChanged;

        event EventHandler<DeviceReferenceEventArgs> DeviceAdded;

        event EventHandler<DeviceReferenceEventArgs> DeviceRemoved;

        void AddDeviceToMonitor(ushort deviceReference, Guid deviceObjectGuid);

        void RemoveDeviceFromMonitor(ushort deviceReference);

        /// <summary>The state of the device (it is added to the monitor when the project has it); null when the project has no such device.</summary>
        IDeviceStatusInfo GetDeviceStatusInfo(ushort deviceReference);

        IDeviceStatusInfo GetDeviceStatusInfo(IDeviceObject deviceObject);

        /// <summary>Tells whether the device is reached over a file transfer connection.</summary>
        void SetFtpConnectionState(ushort deviceReference, bool online);
    }
}
