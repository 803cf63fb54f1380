// Stand-in of the host (IDE core) type ILanguageModelUtilities: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Helpers of the language model; the callers cast <see cref="PreCompileUtils"/> to the version they need.</summary>
    public interface ILanguageModelUtilities
    {
        object PreCompileUtils { get; }
    }
}
