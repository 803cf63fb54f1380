// Stand-in of the host (IDE core) type DisplayMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The radix in which values are shown.</summary>
    public enum DisplayMode
    {
        Binary,
        Decimal,
        Hexadecimal,
        /// <summary>The literal styles 256 asks the converter for (declaration, classic and plain text).</summary>
        Declaration,
        Classic,
        TXT
    }
}
