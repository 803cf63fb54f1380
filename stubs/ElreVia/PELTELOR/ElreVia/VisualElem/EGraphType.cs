// Stand-in of the host (IDE core) type EGraphType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>How the graph of a trend (trace) variable is drawn.</summary>
    [Core.Components.TypeGuid("{26944964-FA49-4E0B-90FD-AB3DA8782338}")]
    public enum EGraphType
    {
        /// <summary>Not set (drawn as a line chart).</summary>
        eElmNone,
        eElmLineChart,
        eElmStepChart,
        eElmPointChart,
    }
}
