// Stand-in of the host (IDE core) type IUserList: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>The users of a project.</summary>
    public interface IUserList
    {
        /// <summary>The user of the id; null when there is none (e.g. for the id of no user logged on).</summary>
        IUser this[int nUserId] { get; }

        IUser[] GetAll();
    }
}
