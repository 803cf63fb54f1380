// Stand-in of the host (IDE core) type IObjectMerger: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Merges two versions of an object. (Members are added as parts need them.)</summary>
    public interface IObjectMerger
    {
    }
}
