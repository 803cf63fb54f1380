// Stand-in of the host (IDE core) type IExpressionInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An expression text as a precompile context reads it: the parsed expression and its type.</summary>
    public interface IExpressionInfo
    {
        IExpression Expression { get; }

        /// <summary>The type of the expression (a literal: its constant type); null when not known.</summary>
        ICompiledType Type { get; }
    }
}
