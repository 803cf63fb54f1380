// Missing vendor code (ALDARIO.Combivis.Base.OnlineStatus), written for part 086: a device of the monitor.
using System;

namespace ALDARIO.Combivis.Base.OnlineStatus
{
    /// <summary>A device (by its reference) was added to or removed from the monitor.</summary>
    public class DeviceReferenceEventArgs : EventArgs
    {
        public DeviceReferenceEventArgs(ushort deviceReference)
        {
            DeviceReference = deviceReference;
        }

        public ushort DeviceReference { get; }
    }
}
