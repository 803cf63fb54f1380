// Stand-in of the host (IDE core) type IDefineStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A {define} pragma.</summary>
    public interface IDefineStatement : IStatement
    {
    }
}
