// Stand-in half of the host's online manager plug-in (type DeviceGroup): compiled into part 084 beside its
// user management files, a plain replacement so the part compiles and runs; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>A user group of the controller's user management, with its member users and groups.</summary>
    internal class DeviceGroup : IDeviceGroup
    {
            public DeviceGroup(DeviceUserManagement management, DeviceUserManagementFlags flags, string stName, LList<string> userMembers, LList<string> groupMembers)
        {
                Flags = flags;
            Name = stName;
            UserMembers = userMembers;
            GroupMembers = groupMembers;
        }

        public string Name { get; }

        public DeviceUserManagementFlags Flags { get; }

        public IList<string> UserMembers { get; }

        public IList<string> GroupMembers { get; }
    }
}
