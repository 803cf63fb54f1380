// Stand-in of the host (IDE core) type IGVLObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>A global variable list: its declaration part.</summary>
    public interface IGVLObject : IObject
    {
        /// <summary>The declaration part (a textual declaration, an ITextVarDeclObject).</summary>
        IVarDeclObject Interface { get; }
    }
}
