// Stand-in of the host (IDE core) type ISymbolDefinition: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StaticAnalysis
{
    /// <summary>A place where a variable gets a value.</summary>
    public interface ISymbolDefinition
    {
        /// <summary>The expression that writes the variable; null for the value it has when the POU starts.</summary>
        IExpression DefExpr { get; }

        IAnalysedSymbol DefinedSymbol { get; }

        /// <summary>The uses the value can reach.</summary>
        ISymbolUse[] Uses { get; }
    }
}
