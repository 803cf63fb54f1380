// Stand-in of the host (IDE core) type IGroup: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>A user group of a project.</summary>
    public interface IGroup
    {
        Guid Id { get; }

        string Name { get; }

        string Description { get; set; }

        /// <summary>Whether the group is the owners' group of the project (its members may do everything).</summary>
        bool IsOwnerGroup { get; }

        /// <summary>The users of the group (with those of the groups in it, when asked).</summary>
        IUser[] GetAllUserMembers(bool bRecursive);
    }
}
