// Stand-in of the host (IDE core) type VarDeclarationFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>Flags of a variable declaration (CONSTANT, RETAIN, ...); only "none" is used by the parts so far.</summary>
    [Flags]
    public enum VarDeclarationFlags
    {
        None = 0,
        // Names 034 uses (added for this build).
        Constant = 0x1,
        Retain = 0x2,
        Persistent = 0x4
    }
}
