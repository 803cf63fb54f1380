// Stand-in of the host (IDE core) type IDeRefAccessExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A dereference of a pointer (e.g. p^).</summary>
    public interface IDeRefAccessExpression : IExpression
    {
        /// <summary>The dereferenced pointer.</summary>
        IExpression Base { get; }
    }
}
