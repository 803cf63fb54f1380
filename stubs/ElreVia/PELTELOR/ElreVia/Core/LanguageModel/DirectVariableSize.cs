// Stand-in of the host (IDE core) type DirectVariableSize: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The size of the element a direct address names: bit (X), byte (B), word (W), double word (D), long word (L).</summary>
    public enum DirectVariableSize
    {
        Bit,
        Byte,
        Word,
        DWord,
        LWord,
        /// <summary>No size given (e.g. "%I*"): the variable's type decides (a name 062 uses, added for this build).</summary>
        Default,
        // Other names of the members above (names 062 uses, added for this build). Keep them last.
        DIRVARSIZE_BIT = Bit,
        DIRVARSIZE_BYTE = Byte,
        DIRVARSIZE_WORD = Word,
        DIRVARSIZE_DWORD = DWord,
        DIRVARSIZE_LWORD = LWord,
        DIRVARSIZE_DEFAULT = Default
    }
}
