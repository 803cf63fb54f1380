// Stand-in of the host (IDE core) type IIndexAccessExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An index access (e.g. a[i, 2]).</summary>
    public interface IIndexAccessExpression : IExpression
    {
        /// <summary>The indexed expression.</summary>
        IExpression Var { get; }

        /// <summary>The index expressions.</summary>
        IExpression[] Accesses { get; }
    }
}
