// Stand-in of the host (IDE core) type ISymbolConfigObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>The symbol configuration object of an application (which variables are published). (Members are added as parts need them.)</summary>
    public interface ISymbolConfigObject : IObject
    {
    }
}
