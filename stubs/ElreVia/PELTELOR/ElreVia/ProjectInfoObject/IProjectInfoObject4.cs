// Stand-in of the host (IDE core) type IProjectInfoObject4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>Fourth face of the project information object. (Members are added as parts need them.)</summary>
    public interface IProjectInfoObject4 : IProjectInfoObject
    {
    }
}
