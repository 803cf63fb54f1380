/*
 * Decides for a tree table node whether its row counts as active.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    using PELTELOR.ElreVia.Controls.Controls;

    delegate bool IsRowActive(TreeTableViewNode node);
}
