// Stand-in of the host (IDE core) type IEmptyStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An empty statement.</summary>
    public interface IEmptyStatement : IStatement
    {
    }
}
