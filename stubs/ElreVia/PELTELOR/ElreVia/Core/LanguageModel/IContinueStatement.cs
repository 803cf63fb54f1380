// Stand-in of the host (IDE core) type IContinueStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A CONTINUE statement.</summary>
    public interface IContinueStatement : IStatement
    {
    }
}
