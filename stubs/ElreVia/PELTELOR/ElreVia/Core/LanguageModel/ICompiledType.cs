// Stand-in of the host (IDE core) type ICompiledType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A data type of the language model.</summary>
    public interface ICompiledType
    {
        TypeClass Class { get; }
    }
}
