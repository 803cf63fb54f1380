// Stand-in of the host (IDE core) type IUser: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>A user of a project.</summary>
    public interface IUser
    {
        int Id { get; }

        string Name { get; }
    }
}
