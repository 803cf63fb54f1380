// Stand-in of the host (IDE core) type VarDeclarationFlagsOf: a plain replacement so the parts compile and run; not the real host.
using System.Reflection;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>The flags of a declaration as the parts read them, as an extension member (the interface has implementers without it).</summary>
    public static class VarDeclarationFlagsOf
    {
        extension(IVarDeclaration declaration)
        {
            /// <summary>The declaration's own Flags (CONSTANT, RETAIN, PERSISTENT) when it has them; else none.</summary>
            public VarDeclarationFlags Flags
            {
                get { return declaration?.GetType().GetProperty("Flags", BindingFlags.Public | BindingFlags.Instance)?.GetValue(declaration) as VarDeclarationFlags? ?? VarDeclarationFlags.None; }
            }
        }
    }
}
