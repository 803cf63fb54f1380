// Stand-in of the host (IDE core) type IImplementationObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ImplementationObject
{
    /// <summary>The implementation (body) of a POU. (Members are added as parts need them.)</summary>
    public interface IImplementationObject : IObject
    {
    }
}
