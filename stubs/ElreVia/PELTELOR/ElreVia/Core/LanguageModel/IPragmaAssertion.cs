// Stand-in of the host (IDE core) type IPragmaAssertion: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An assertion of a pragma.</summary>
    public interface IPragmaAssertion : IStatement
    {
    }
}
