using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    // Proxy for ParameterEditor in _3S.ElreVia.TabularDeclarationEditor.Editor.
    internal interface IParameterEditorProxy : IReflectionProxy
    {
        /// <summary>
        /// Both methods take the editor page to query.
        /// </summary>
        DefaultTreeTableModel GetTreeTableModel(IEditorPage page);

        int GetIndexOfColumn(IEditorPage page, int columnId);
    }
}
