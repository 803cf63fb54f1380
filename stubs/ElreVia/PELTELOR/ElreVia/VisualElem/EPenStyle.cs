// Stand-in of the host (IDE core) type EPenStyle: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>The style of a line of a visual element (e.g. of a trend variable's graph).</summary>
    [Core.Components.TypeGuid("{DE6B4C1C-DDAC-4D28-8B18-B44FAD4C7F59}")]
    public enum EPenStyle
    {
        /// <summary>Not set (drawn solid).</summary>
        eElmNull,
        eElmSolid,
        eElmDash,
        eElmDot,
    }
}
