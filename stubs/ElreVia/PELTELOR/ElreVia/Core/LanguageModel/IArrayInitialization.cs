// Stand-in of the host (IDE core) type IArrayInitialization: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The initialisation of an array by element values.</summary>
    public interface IArrayInitialization : IExpression
    {
        /// <summary>The element expressions of the initialisation (273 counts them).</summary>
        IExpression[] InitValues { get; }
    }
}
