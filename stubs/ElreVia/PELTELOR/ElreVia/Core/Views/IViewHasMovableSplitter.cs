// Stand-in of the host (IDE core) type IViewHasMovableSplitter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A view of two panes whose splitter the frame can move (maximize one pane, restore).</summary>
    public interface IViewHasMovableSplitter
    {
        MovableSplitterPosition MovableSplitterPosition { get; set; }
    }
}
