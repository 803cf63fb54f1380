// Stand-in of the host (IDE core) type LanguageModelElementExtensions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Helpers on language model elements. Part 027 only names it in a using alias; no member is used yet.</summary>
    public static class LanguageModelElementExtensions
    {
    }
}
