// Stand-in of the host (IDE core) type ExpressionProperties: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>What the code adapter can tell about an expression.</summary>
    public enum ExpressionProperties
    {
        /// <summary>The value is one the generator computed (its register may hold bits above its type's width).</summary>
        IsIntermediateResult
    }
}
