// Stand-in of the host (IDE core) type KindOfLiteral: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Which value a literal holds.</summary>
    public enum KindOfLiteral
    {
        LT_BOOL,
        LT_SIGNED_INT,
        LT_UNSIGNED_INT,
        LT_FLOAT,
        LT_STRING
    }
}
