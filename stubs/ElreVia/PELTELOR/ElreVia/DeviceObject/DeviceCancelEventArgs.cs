// Stand-in of the host (IDE core) type DeviceCancelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A device is about to change (e.g. updated to another device description); setting Cancel stops it.</summary>
    public class DeviceCancelEventArgs : EventArgs
    {
        public DeviceCancelEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public bool Cancel { get; set; }
    }
}
