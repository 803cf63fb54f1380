// Stand-in of the host (IDE core) type IString3WayMerger: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Three-way merger of texts. (Members are added as parts need them.)</summary>
    public interface IString3WayMerger
    {
    }
}
