// Stand-in of the host (IDE core) type DefaultTreeTableModel: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The tree table model that plug-ins derive from: columns and root rows.</summary>
    public class DefaultTreeTableModel : TreeTableModel
    {
        /// <summary>The header text of the column.</summary>
        public string GetColumnName(int nColumnIndex)
        {
            return GetColumn(nColumnIndex).Text;
        }
    }
}
