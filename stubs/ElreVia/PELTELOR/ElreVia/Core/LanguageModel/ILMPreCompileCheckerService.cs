// Stand-in of the host (IDE core) type ILMPreCompileCheckerService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The checks run on the precompiled state of the applications.</summary>
    public interface ILMPreCompileCheckerService
    {
        /// <summary>Runs the checks that were held back while libraries were loading.</summary>
        void FinishPrecompileChecks();
    }
}
