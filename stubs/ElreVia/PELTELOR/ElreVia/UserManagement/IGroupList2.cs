// Stand-in of the host (IDE core) type IGroupList2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>A later version of the group list (part 161 asks the project's groups for it). (Members are added as callers need them.)</summary>
    public interface IGroupList2 : IGroupList
    {
    }
}
