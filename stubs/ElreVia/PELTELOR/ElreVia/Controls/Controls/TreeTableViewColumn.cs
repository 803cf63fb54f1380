// Stand-in of the host (IDE core) type TreeTableViewColumn: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A column of a tree table: a column header (text, alignment, width) with the cells' renderer and editor.</summary>
    public class TreeTableViewColumn : ColumnHeader
    {
        ITreeTableViewEditor _editor;

        protected TreeTableViewColumn(string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
        {
            Text = stText;
            Name = stText;
            TextAlign = alignment;
            Width = 100;
            Renderer = renderer;
            _editor = editor;
            Resizable = bResizable;
        }

        public HorizontalAlignment Alignment => TextAlign;

        public ITreeTableViewRenderer Renderer { get; internal set; }

        public ITreeTableViewEditor Editor => _editor;

        public bool Resizable { get; }

        /// <summary>Whether the cells of the column may be edited (with its editor); switched off with <see cref="TreeTableView.SetColumnEditable"/>.</summary>
        public bool Editable { get; internal set; } = true;

        internal void SetEditor(ITreeTableViewEditor editor)
        {
            _editor = editor;
        }
    }
}
