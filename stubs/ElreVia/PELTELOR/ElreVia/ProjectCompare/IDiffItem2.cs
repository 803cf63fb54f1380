// Stand-in of the host (IDE core) type IDiffItem2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>An item of a comparison that may stand for skipped unchanged items. (Members are added as parts need them.)</summary>
    public interface IDiffItem2 : IDiffItem
    {
    }
}
