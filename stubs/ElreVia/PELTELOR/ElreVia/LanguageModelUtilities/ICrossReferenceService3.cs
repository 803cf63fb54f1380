// Stand-in of the host (IDE core) type ICrossReferenceService3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Newest face of the cross-reference service.</summary>
    public interface ICrossReferenceService3 : ICrossReferenceService2
    {
    }
}
