// Stand-in of the host (IDE core) type IReturnStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A RETURN statement.</summary>
    public interface IReturnStatement : IStatement
    {
    }
}
