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
        eAll
    }
}
