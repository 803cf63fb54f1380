// Stand-in of the host (IDE core) type IMetaObject3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A meta object, face 3. (Members are added as parts need them.)</summary>
    public interface IMetaObject3 : IMetaObject2
    {
    }
}
