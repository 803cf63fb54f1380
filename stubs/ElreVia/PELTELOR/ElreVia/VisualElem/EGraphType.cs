// Stand-in of the host (IDE core) type EGraphType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>How the graph of a trend (trace) variable is drawn.</summary>
    public enum EGraphType
    {
        /// <summary>Not set (drawn as a line chart).</summary>
        eElmNone,
        eElmLineChart,
        eElmStepChart,
        eElmPointChart,
    }
}
