/*
 * Supplies the current width of a tree table column by its index.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    interface IColumnWidthPreservingTreeTable
    {
        int GetColumnWidth(int nColumnIndex);
    }
}
