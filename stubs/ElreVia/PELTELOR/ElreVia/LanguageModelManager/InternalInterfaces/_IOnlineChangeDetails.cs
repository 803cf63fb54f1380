// Stand-in of the host (IDE core) type _IOnlineChangeDetails: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>What the compiler found changed for an online change (a parameter of its copy code generation, which 015 names).</summary>
    public interface _IOnlineChangeDetails
    {
    }
}
