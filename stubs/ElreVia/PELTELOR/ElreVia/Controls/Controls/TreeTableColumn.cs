// Stand-in of the host (IDE core) type TreeTableColumn: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A column of a tree table: header text, alignment, how its cells are drawn and edited.</summary>
    public class TreeTableColumn
    {
        internal TreeTableColumn(string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
        {
            Text = stText;
            Alignment = alignment;
            Renderer = renderer;
            Editor = editor;
            Resizable = bResizable;
        }

        public string Text { get; }

        public HorizontalAlignment Alignment { get; }

        public ITreeTableViewRenderer Renderer { get; }

        public ITreeTableViewEditor Editor { get; }

        public bool Resizable { get; }

        /// <summary>The width of the column's cells in the view, in pixels.</summary>
        public int Width { get; set; } = 100;
    }
}
