// Stand-in of the host (IDE core) type IPrecompileCrossReferenceService2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPrecompileCrossReferenceService2 : IPrecompileCrossReferenceService
    {
    }
}
