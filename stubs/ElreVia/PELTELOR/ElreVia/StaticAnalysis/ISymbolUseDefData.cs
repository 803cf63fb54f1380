// Stand-in of the host (IDE core) type ISymbolUseDefData: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.StaticAnalysis
{
    /// <summary>The uses and definitions of the analysed variables of a POU.</summary>
    public interface ISymbolUseDefData
    {
        ISymbolDefinition[] Defs { get; }

        ISymbolUse[] Uses { get; }

        /// <summary>The variables analysed (those of the POU itself).</summary>
        IAnalysedSymbol[] AnalysedSymbols { get; }
    }
}
