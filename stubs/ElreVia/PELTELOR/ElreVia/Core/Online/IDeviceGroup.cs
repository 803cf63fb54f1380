// Stand-in of the host (IDE core) type IDeviceGroup: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A group of users of a controller.</summary>
    public interface IDeviceGroup
    {
        string Name { get; }

        DeviceUserManagementFlags Flags { get; }

        IList<string> UserMembers { get; }

        IList<string> GroupMembers { get; }
    }
}
