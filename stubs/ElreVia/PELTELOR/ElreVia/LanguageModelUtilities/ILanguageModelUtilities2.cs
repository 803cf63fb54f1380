// Stand-in of the host (IDE core) type ILanguageModelUtilities2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ILanguageModelUtilities2 : ILanguageModelUtilities
    {
        ICompileUtilities CompileUtils { get; }
    }
}
