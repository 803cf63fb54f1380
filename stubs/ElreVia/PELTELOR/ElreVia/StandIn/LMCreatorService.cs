// Stand-in of the host (IDE core) creator service of the language model: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The creator service of the stand-in language model: the type facts of its elementary types (no variable-length arrays).</summary>
    internal class LMCreatorService : ILMCreatorService
    {
        public ITypeInfo TypeInfo { get; } = new TypeInfo();
    }
}
