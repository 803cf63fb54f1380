// Stand-in of the host (IDE core) type ProjectType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>What a project converter makes: a project or a library.</summary>
    public enum ProjectType
    {
        Project,
        Library
    }
}
