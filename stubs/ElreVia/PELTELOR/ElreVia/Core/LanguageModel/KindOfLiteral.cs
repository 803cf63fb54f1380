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
        LT_STRING,
        Bool = LT_BOOL,
        SInt = LT_SIGNED_INT,
        UInt = LT_UNSIGNED_INT,
        Float = LT_FLOAT,
        String = LT_STRING,
        // The names the RISC front end (186) uses for the kinds above.
        Signed = LT_SIGNED_INT,
        Unsigned = LT_UNSIGNED_INT,
        // Names 010 uses (added for this build).
        Int = LT_SIGNED_INT
    }
}
