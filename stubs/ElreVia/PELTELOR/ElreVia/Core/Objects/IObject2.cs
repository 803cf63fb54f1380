// Stand-in of the host (IDE core) type IObject2: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object, face 2. (Members are added as parts need them.)</summary>
    public interface IObject2 : IObject
    {
    }
}
