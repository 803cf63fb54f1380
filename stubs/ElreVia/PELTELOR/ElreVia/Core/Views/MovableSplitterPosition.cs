// Stand-in of the host (IDE core) type MovableSplitterPosition: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Where the splitter of a two-pane view stands: one pane maximized, or both shown.</summary>
    public enum MovableSplitterPosition
    {
        Restored,
        Panel1,
        Panel2
    }
}
