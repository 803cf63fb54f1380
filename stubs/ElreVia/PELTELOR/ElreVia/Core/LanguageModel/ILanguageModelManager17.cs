// Stand-in of the host (IDE core) type ILanguageModelManager17: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A face of the language model manager. (Members are added as parts need them.)</summary>
    public interface ILanguageModelManager17 : ILanguageModelManager15
    {
        /// <summary>Whether the object (or an object above it) is excluded from the build.</summary>
        bool IsExcludedFromBuild(int nProjectHandle, System.Guid objectGuid);
    }
}
