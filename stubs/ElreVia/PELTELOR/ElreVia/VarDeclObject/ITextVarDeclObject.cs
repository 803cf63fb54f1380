// Stand-in of the host (IDE core) type ITextVarDeclObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>A declaration held as text.</summary>
    public interface ITextVarDeclObject : IVarDeclObject
    {
        ITextDocument TextDocument { get; }
    }
}
