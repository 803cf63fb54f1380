// Stand-in of the host (IDE core) type SymbolConfigSignatureFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>Flags of a symbol configuration signature (the language model's flags of the signature, by their value).</summary>
    [Flags]
    public enum SymbolConfigSignatureFlags : long
    {
        None = 0,
        /// <summary>The signature is hidden from the symbol configuration.</summary>
        Hidden = 35184372088832
    }
}
