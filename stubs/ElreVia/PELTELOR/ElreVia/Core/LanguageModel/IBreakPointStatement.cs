// Stand-in of the host (IDE core) type IBreakPointStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A breakpoint position.</summary>
    public interface IBreakPointStatement : IStatement
    {
    }
}
