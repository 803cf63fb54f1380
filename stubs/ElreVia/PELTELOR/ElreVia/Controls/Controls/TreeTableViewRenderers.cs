// Stand-in of the host (IDE core) type TreeTableViewRenderers: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Reflection;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The drawing of a renderer as the parts call it, as an extension member (the renderer interface has many implementers).</summary>
    public static class TreeTableViewRenderers
    {
        extension(ITreeTableViewRenderer renderer)
        {
            /// <summary>Draws the cell with the renderer's own public DrawCell; a renderer without one draws nothing.</summary>
            public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
            {
                renderer?.GetType().GetMethod("DrawCell", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(TreeTableViewNode), typeof(int), typeof(Graphics) }, null)
                    ?.Invoke(renderer, new object[] { node, nColumnIndex, g });
            }
        }
    }
}
