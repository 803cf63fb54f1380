// Stand-in of the host (IDE core) type WhatToFind: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>What a browse command looks for at the selection.</summary>
    public enum WhatToFind
    {
        Declaration,
        Definition,
        eOperand,
        Outermost,
        /// <summary>Whatever is at the selection.</summary>
        eAll,
        // Names 034 uses (added for this build).
        POU,
        /// <summary>The expression enclosing the position (the name 202 uses).</summary>
        Enclosing,
        // Names 059 uses (added for this build).
        Expression,
        Variable,
        // Names 173 uses (added for this build; explicit values, 173 combines them with '|'): an expression or statement, a label.
        Exprement = 0x10,
        Label = 0x20,
        // Other names of the kinds above. Keep them last: a member added after them would take an existing value.
        /// <summary>The statement at the position (the name the ARM code generator, 174, uses for its listing).</summary>
        UInt = Outermost
    }
}
