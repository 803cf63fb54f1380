// Stand-in of the host (IDE core) type IProjectArchiveCategory4: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>A project archive category, face 4. (Members are added as parts need them.)</summary>
    public interface IProjectArchiveCategory4 : IProjectArchiveCategory3
    {
    }
}
