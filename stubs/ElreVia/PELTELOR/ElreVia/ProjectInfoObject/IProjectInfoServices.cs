// Stand-in of the host (IDE core) type IProjectInfoServices: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    public interface IProjectInfoServices
    {
    }
}
