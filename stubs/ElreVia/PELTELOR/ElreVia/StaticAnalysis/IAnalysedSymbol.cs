// Stand-in of the host (IDE core) type IAnalysedSymbol: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.StaticAnalysis
{
    /// <summary>A variable the data-flow analysis follows.</summary>
    public interface IAnalysedSymbol
    {
        /// <summary>The precompile id of the variable.</summary>
        int VariableId { get; }
    }
}
