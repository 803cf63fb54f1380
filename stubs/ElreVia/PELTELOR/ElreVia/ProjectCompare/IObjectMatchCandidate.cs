// Stand-in of the host (IDE core) type IObjectMatchCandidate: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>An object of a project, as the project compare offers it to object matchers. (Members are added as parts need them.)</summary>
    public interface IObjectMatchCandidate
    {
    }
}
