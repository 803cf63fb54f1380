// Stand-in of the host (IDE core) type IStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A statement of the language model.</summary>
    public interface IStatement : IExprement
    {
    }
}
