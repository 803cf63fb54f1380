// Stand-in of the host (IDE core) type TreeTableColumn: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A column of a tree table: header text, alignment, how its cells are drawn and edited.</summary>
    /// <summary>A column of a tree table model: its header text, alignment, renderer and editor (the data sits in <see cref="TreeTableViewColumn"/>, its base).</summary>
    public class TreeTableColumn : TreeTableViewColumn
    {
        internal TreeTableColumn(string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
            : base(stText, alignment, renderer, editor, bResizable)
        {
        }
    }
}
