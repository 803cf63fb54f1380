// Stand-in of the host (IDE core) type ILanguageModelManager29: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of the language model manager. (Members are added as parts need them.)</summary>
    public interface ILanguageModelManager29 : ILanguageModelManager26, ILanguageModelManager24
    {
        /// <summary>Brings the precompiled model up to date (the host waits for its background precompile).</summary>
        new void FinishPrecompileChecks();

        /// <summary>The signature of the precompiled model with that number, or null.</summary>
        new ISignature6 GetSignatureForPrecompileID(int nPrecompileId);
    }
}
