// Stand-in of the host (IDE core) type DisplayMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The radix in which values are shown.</summary>
    public enum DisplayMode
    {
        Binary,
        Decimal,
        Hexadecimal
    }
}
