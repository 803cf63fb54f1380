// Stand-in of the host (IDE core) type IUserManagement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>The user management of the projects.</summary>
    public interface IUserManagement
    {
        /// <summary>The user groups of the project (also an <see cref="IGroupList2"/>).</summary>
        IGroupList GetGroups(int nProjectHandle);

        IUserList GetUsers(int nProjectHandle);

        /// <summary>The groups the user is a member of.</summary>
        IGroup[] GetGroupsOfUser(int nProjectHandle, int nUserId);

        /// <summary>Who is logged on to the project.</summary>
        ISession GetSession(int nProjectHandle);
    }
}
