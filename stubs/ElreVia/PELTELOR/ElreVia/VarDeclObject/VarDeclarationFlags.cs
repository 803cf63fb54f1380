// Stand-in of the host (IDE core) type VarDeclarationFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>Flags of a variable declaration (CONSTANT, RETAIN, ...); only "none" is used by the parts so far.</summary>
    [Flags]
    public enum VarDeclarationFlags
    {
        None = 0,
    }
}
