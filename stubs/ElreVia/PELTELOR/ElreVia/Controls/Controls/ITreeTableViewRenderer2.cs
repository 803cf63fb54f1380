// Stand-in of the host (IDE core) type ITreeTableViewRenderer2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A renderer that says when a cell's text needs a tool tip (it doesn't fit).</summary>
    public interface ITreeTableViewRenderer2 : ITreeTableViewRenderer
    {
        bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex);
    }
}
