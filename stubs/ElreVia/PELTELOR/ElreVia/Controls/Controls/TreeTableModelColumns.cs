// Stand-in of the host (IDE core) type TreeTableModelColumns: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Column members of a tree table model as the parts call them, as extension members (the model interface has many
    /// implementers): read from the model's columns.
    /// </summary>
    public static class TreeTableModelColumns
    {
        extension(ITreeTableModel model)
        {
            /// <summary>The editor of the column; null without one.</summary>
            public ITreeTableViewEditor GetColumnEditor(int nColumnIndex)
            {
                return nColumnIndex < 0 || nColumnIndex >= model.ColumnCount ? null : model.GetColumn(nColumnIndex)?.Editor;
            }

            /// <summary>The renderer of the column; null without one.</summary>
            public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
            {
                return nColumnIndex < 0 || nColumnIndex >= model.ColumnCount ? null : model.GetColumn(nColumnIndex)?.Renderer;
            }

            /// <summary>The name (header text) of the column.</summary>
            public string GetColumnName(int nColumnIndex)
            {
                return nColumnIndex < 0 || nColumnIndex >= model.ColumnCount ? null : model.GetColumn(nColumnIndex)?.Text;
            }

            /// <summary>Whether the column has an editor.</summary>
            public bool IsColumnEditable(int nColumnIndex)
            {
                return model.GetColumnEditor(nColumnIndex) != null && model.GetColumn(nColumnIndex).Editable;
            }
        }
    }
}
