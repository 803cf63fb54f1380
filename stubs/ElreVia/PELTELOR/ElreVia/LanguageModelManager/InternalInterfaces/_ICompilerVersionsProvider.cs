// Stand-in of the host (IDE core) type _ICompilerVersionsProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>Implemented by the compiler plug-ins (a profile takes one of them). (Members are added as parts need them.)</summary>
    public interface _ICompilerVersionsProvider
    {
    }
}
