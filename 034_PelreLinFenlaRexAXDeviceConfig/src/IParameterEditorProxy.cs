/*
 * Gives, for an editor page, its tree-table model and the index of the column with a given column
 * id.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    // Proxy for ParameterEditor in PELTELOR.ElreVia.TabularDeclarationEditor.Editor.
    internal interface IParameterEditorProxy : IReflectionProxy
    {
        DefaultTreeTableModel GetTreeTableModel(IEditorPage page);

        int GetIndexOfColumn(IEditorPage page, int columnId);
    }
}
