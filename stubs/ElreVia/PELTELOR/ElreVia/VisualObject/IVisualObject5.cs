// Stand-in of the host (IDE core) type IVisualObject5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>A visualization object, fifth version.</summary>
    public interface IVisualObject5 : IVisualObject4
    {
    }
}
