// Stand-in of the host (IDE core) type ILMPreCompileSet: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The pre-compiled state of one application.</summary>
    public interface ILMPreCompileSet
    {
    }
}
