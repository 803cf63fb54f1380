// Stand-in of the host (IDE core) type IExprement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A node of the language model: an expression or a statement.</summary>
    public interface IExprement
    {
    }
}
