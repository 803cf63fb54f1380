// Stand-in of the host (IDE core) type IGVLObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>A global variable list: its declaration part.</summary>
    public interface IGVLObject : IObject
    {
        IObject Interface { get; }
    }
}
