// Stand-in of the host (IDE core) type IVisualElem3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>An element of a visualisation, third version.</summary>
    public interface IVisualElem3 : IVisualElem
    {
    }
}
