// Stand-in of the host (IDE core) type ISubElementType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>The type of a sub-element of a visual element. (Members are added as parts need them.)</summary>
    public interface ISubElementType
    {
    }
}
