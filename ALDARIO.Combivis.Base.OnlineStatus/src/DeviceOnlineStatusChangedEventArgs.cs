// Missing vendor code (ALDARIO.Combivis.Base.OnlineStatus), written for part 086: the online state of a device changed.
using System;

namespace ALDARIO.Combivis.Base.OnlineStatus
{
    /// <summary>The combined online state of the device changed.</summary>
    public class DeviceOnlineStatusChangedEventArgs : EventArgs
    {
        public DeviceOnlineStatusChangedEventArgs(Guid deviceObjectGuid, ushort deviceReference)
        {
            DeviceObjectGuid = deviceObjectGuid;
            DeviceReference = deviceReference;
        }

        public Guid DeviceObjectGuid { get; }

        public ushort DeviceReference { get; }
    }
}
