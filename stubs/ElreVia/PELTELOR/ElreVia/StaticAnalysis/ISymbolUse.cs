// Stand-in of the host (IDE core) type ISymbolUse: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StaticAnalysis
{
    /// <summary>A place where the value of a variable is read.</summary>
    public interface ISymbolUse
    {
        /// <summary>The expression that reads the variable; null for the value it keeps when the POU ends.</summary>
        IExpression UseExpr { get; }

        IAnalysedSymbol UsedSymbol { get; }

        /// <summary>The definitions whose value can reach the use.</summary>
        ISymbolDefinition[] Defines { get; }
    }
}
