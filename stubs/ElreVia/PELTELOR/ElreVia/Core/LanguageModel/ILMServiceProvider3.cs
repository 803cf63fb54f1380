// Stand-in of the host (IDE core) type ILMServiceProvider3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The language model services. (Members are added as parts need them.)</summary>
    public interface ILMServiceProvider3
    {
        ILMPreCompileCheckerService PreCompileService { get; }
    }
}
