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
        LWord
    }
}
