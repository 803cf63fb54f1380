// Stand-in of the host (IDE core) type IExpression5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Fifth version of an expression (016's empty expression implements it): the faces of versions 2 and 3.</summary>
    public interface IExpression5 : IExpression2, IExpression3
    {
    }
}
