// Stand-in of the host (IDE core) type IPrecompileScope6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Sixth version of a precompile scope; callers hand it on to the alias resolution.</summary>
    public interface IPrecompileScope6 : IPrecompileScope3
    {
    }
}
