// Stand-in of the host (IDE core) type IExitStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An EXIT statement.</summary>
    public interface IExitStatement : IStatement
    {
    }
}
