// Stand-in of the host (IDE core) type IIfStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An IF statement.</summary>
    public interface IIfStatement : IStatement
    {
    }
}
