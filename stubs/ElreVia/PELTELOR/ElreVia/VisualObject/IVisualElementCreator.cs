// Stand-in of the host (IDE core) type IVisualElementCreator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Creates visual elements by their type identifier. (Members are added as parts need them.)</summary>
    public interface IVisualElementCreator
    {
    }
}
