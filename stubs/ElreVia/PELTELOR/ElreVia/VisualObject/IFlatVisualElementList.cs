// Stand-in of the host (IDE core) type IFlatVisualElementList: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The elements of a visualization with those of its groups, as one list. (Members are added as parts need them.)</summary>
    public interface IFlatVisualElementList
    {
    }
}
