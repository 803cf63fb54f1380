// Stand-in of the host (IDE core) type IExpressionTypifier: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Gives the nodes of an expression their types.</summary>
    public interface IExpressionTypifier
    {
    }
}
