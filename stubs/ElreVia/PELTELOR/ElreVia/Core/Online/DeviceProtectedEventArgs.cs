// Stand-in of the host (IDE core) type DeviceProtectedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Tells that a device asks for a login (it is protected by its user management).</summary>
    public class DeviceProtectedEventArgs : EventArgs
    {
        public DeviceProtectedEventArgs(IOnlineDevice device)
        {
            Device = device;
        }

        public IOnlineDevice Device { get; }
    }
}
