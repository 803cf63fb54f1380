// Stand-in of the host (IDE core) type ILMCreatorService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The language model's creator service (here only its facts about types).</summary>
    public interface ILMCreatorService
    {
        ITypeInfo TypeInfo { get; }
    }
}
