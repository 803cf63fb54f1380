// Stand-in of the host (IDE core) type UserEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>A user logged on to or off from a project.</summary>
    public delegate void UserEventHandler(object sender, UserEventArgs e);
}
