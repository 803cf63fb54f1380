// Stand-in of the host (IDE core) type DeviceUserManagementFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The configuration flags of a user, a group or the user management of a controller (bits of the runtime).</summary>
    [Flags]
    public enum DeviceUserManagementFlags : uint
    {
    }
}
