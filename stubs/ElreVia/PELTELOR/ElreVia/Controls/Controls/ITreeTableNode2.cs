// Stand-in of the host (IDE core) type ITreeTableNode2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A tree table node with a tooltip per cell.</summary>
    public interface ITreeTableNode2 : ITreeTableNode
    {
        string GetToolTipText(int nColumnIndex);
    }
}
