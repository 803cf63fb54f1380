// Stand-in of the host (IDE core) type GetVariablesRequest: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Which variables of a visualization's interface are asked for.</summary>
    public enum GetVariablesRequest
    {
        /// <summary>Those the visualization declares itself.</summary>
        Local,
    }
}
