// Stand-in of the host (IDE core) type IDeviceUserManagement3: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A user management that changes single groups and user flags on the controller.</summary>
    public interface IDeviceUserManagement3 : IDeviceUserManagement2
    {
        void SetPropertyUser(string stUserName, DeviceUserManagementFlags flags);

        void AddGroup(string stGroupName, IList<string> groupMembers, IList<string> userMembers);

        void SetGroupConfig(string stGroupName, IList<string> groupMembers, IList<string> userMembers);

        void RemoveGroup(string stGroupName);
    }
}
