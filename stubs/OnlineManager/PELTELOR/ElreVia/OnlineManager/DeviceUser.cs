// Stand-in half of the host's online manager plug-in (type DeviceUser): compiled into part 084 beside its
// user management files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>A user of the controller's user management.</summary>
    internal class DeviceUser : IDeviceUser
    {
            public DeviceUser(DeviceUserManagement management, DeviceUserManagementFlags flags, string stName)
        {
                Flags = flags;
            Name = stName;
        }

        public string Name { get; }

        public DeviceUserManagementFlags Flags { get; }

        /// <summary>The hash of the password as the controller keeps it (null: none).</summary>
        public string PasswordHash { get; private set; }

        /// <summary>Takes the hash as it is (as read from the controller or a file).</summary>
        internal void SetPasswordHashNoCheck(string stPasswordHash)
        {
            PasswordHash = stPasswordHash;
        }
    }
}
