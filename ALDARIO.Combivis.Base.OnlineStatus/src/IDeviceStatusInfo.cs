// Missing vendor code (ALDARIO.Combivis.Base.OnlineStatus), written for part 086: the online state of one device.
using System;
using System.ComponentModel;

namespace ALDARIO.Combivis.Base.OnlineStatus
{
    /// <summary>The monitored state of one device: wanted and monitored online state, the configurations online and in the project.</summary>
    public interface IDeviceStatusInfo : INotifyPropertyChanged
    {
        ushort DeviceReference { get; }

        Guid DeviceObjectGuid { get; }

        /// <summary>Whether the device is wanted online; only Online and Offline.</summary>
        DeviceOnlineStatus DesiredOnlineStatus { get; set; }

        /// <summary>The state of the device from those of its base device and operator.</summary>
        DeviceOnlineStatus CombinedStatus { get; }

        DeviceOnlineStatus BaseDeviceOnlineStatus { get; }

        DeviceOnlineStatus OperatorOnlineStatus { get; }

        /// <summary>The configuration id the device reports (-1: none read).</summary>
        int OnlineDeviceConfigID { get; }

        int OnlineOperatorConfigID { get; }

        /// <summary>The configuration id of the device in the project.</summary>
        int ActiveDeviceConfigID { get; }

        int ActiveOperatorConfigID { get; }

        bool FtpStatus { get; }
    }
}
