// Stand-in of the host (IDE core) type IHasAttributeExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>hasattribute(...) in a conditional pragma.</summary>
    public interface IHasAttributeExpression : IExpression
    {
    }
}
