// Stand-in of the host (IDE core) type IForStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A FOR loop.</summary>
    public interface IForStatement : IStatement
    {
    }
}
