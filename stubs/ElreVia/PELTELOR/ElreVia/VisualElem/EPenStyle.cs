// Stand-in of the host (IDE core) type EPenStyle: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>The style of a line of a visual element (e.g. of a trend variable's graph).</summary>
    public enum EPenStyle
    {
        /// <summary>Not set (drawn solid).</summary>
        eElmNull,
        eElmSolid,
        eElmDash,
        eElmDot,
    }
}
