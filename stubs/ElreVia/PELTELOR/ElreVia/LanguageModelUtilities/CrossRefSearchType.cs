// Stand-in of the host (IDE core) type CrossRefSearchType: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>What a cross-reference search looks for (combinable).</summary>
    [Flags]
    public enum CrossRefSearchType
    {
        None = 0,
        /// <summary>Uses of the symbol (calls, reads, writes).</summary>
        Call = 0x1,
        /// <summary>Declarations of the symbol.</summary>
        Declaration = 0x2,
        /// <summary>The symbol itself, not the symbols it is derived from or implements.</summary>
        Direct = 0x4,
        // Names 202 uses (added for this build).
        Token = 0x8,
        AllStatements = 0x10,
        // Names 119 uses (added for this build): the search for a variable, for a symbol (signature) by its name.
        Variable = Call,
        SymbolName = Declaration
    }
}
