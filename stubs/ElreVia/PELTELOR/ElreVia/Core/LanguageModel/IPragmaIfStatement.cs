// Stand-in of the host (IDE core) type IPragmaIfStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A conditional pragma ({IF} ... {END_IF}).</summary>
    public interface IPragmaIfStatement : IStatement
    {
    }
}
