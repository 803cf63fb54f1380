// Stand-in of the host (IDE core) type ILanguageModelProvider2: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A language model provider, face 2 (implemented by part 180's LibManObject).</summary>
    public interface ILanguageModelProvider2 : ILanguageModelProvider
    {
        /// <summary>Whether the object's full content is needed to provide its language model (else an empty object stands for it in a compiled library).</summary>
        bool NeedsContextForLanguageModelProvision { get; }
    }
}
