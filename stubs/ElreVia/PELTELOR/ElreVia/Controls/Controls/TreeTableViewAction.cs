// Stand-in of the host (IDE core) type TreeTableViewAction: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public enum TreeTableViewAction
    {
        /// <summary>Nothing (a selection, an edit).</summary>
        Unknown,
        Collapse,
        Expand
    }
}
