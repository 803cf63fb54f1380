// Stand-in of the host (IDE core) type ExpressionInfo: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An expression text as the precompile context read it: the parsed expression and its type.</summary>
    internal sealed class ExpressionInfo : IExpressionInfo
    {
        public ExpressionInfo(IExpression expression, ICompiledType type)
        {
            Expression = expression;
            Type = type;
        }

        public IExpression Expression { get; }

        public ICompiledType Type { get; }
    }
}
