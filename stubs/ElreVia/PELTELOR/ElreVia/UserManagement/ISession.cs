// Stand-in of the host (IDE core) type ISession: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>Who is logged on to a project.</summary>
    public interface ISession
    {
        /// <summary>The id of the user logged on; -1 when nobody is.</summary>
        int LoggedOnUserId { get; }

        event UserEventHandler LoggedIn;

        event UserEventHandler LoggedOut;
    }
}
