// Stand-in of the host (IDE core) type IVarDeclaration2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>One variable declaration, second version. Implemented by parts (001, 003, and 033's IDiaVarDeclaration): a member added here must be in every implementer. (Members are added as parts need them.)</summary>
    public interface IVarDeclaration2 : IVarDeclaration
    {
    }
}
