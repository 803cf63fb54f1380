// Stand-in of the host (IDE core) type ICaseLabelStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A label of a CASE statement with its values.</summary>
    public interface ICaseLabelStatement : IStatement
    {
        /// <summary>The values and ranges of the label.</summary>
        IExpression[] cases { get; }
    }
}
