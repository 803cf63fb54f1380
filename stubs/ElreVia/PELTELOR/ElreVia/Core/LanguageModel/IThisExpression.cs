// Stand-in of the host (IDE core) type IThisExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>THIS (the function block instance).</summary>
    public interface IThisExpression : IExpression
    {
    }
}
