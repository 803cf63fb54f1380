// Stand-in of the host (IDE core) type DeviceEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Event args of a device object.</summary>
    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }
    
        public int ProjectHandle { get; }
    
        public Guid ObjectGuid { get; }
    }
}
