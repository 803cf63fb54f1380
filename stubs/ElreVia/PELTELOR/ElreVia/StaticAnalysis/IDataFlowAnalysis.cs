// Stand-in of the host (IDE core) type IDataFlowAnalysis: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.StaticAnalysis
{
    /// <summary>The data-flow analysis of the static analysis: which definitions of a POU's variables reach which uses.</summary>
    public interface IDataFlowAnalysis
    {
        /// <summary>The uses and definitions of the variables of the POU of that signature (its precompile id) and how they are linked.</summary>
        ISymbolUseDefData CreateUseDefData(int nPrecompileId);
    }
}
