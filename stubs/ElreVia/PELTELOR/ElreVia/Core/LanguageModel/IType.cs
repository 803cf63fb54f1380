// Stand-in of the host (IDE core) type IType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A type of the language model.</summary>
    public interface IType
    {
        TypeClass Class { get; }
    }
}
