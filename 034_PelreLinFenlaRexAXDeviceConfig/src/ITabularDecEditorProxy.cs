/*
 * Looks up, through the declaration editor for a given object stub, three things: the editor
 * itself as ITabularDeclarationEditor2, its focused variable's tree-table node, and the untyped
 * node of a variable found by name.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TabularDeclarationEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    // Proxy for PELTELOR.ElreVia.TabularDeclarationEditor.TabularDeclarationEditor.
    internal interface ITabularDecEditorProxy : IReflectionProxy
    {
        ITabularDeclarationEditor2 GetEditor(IMetaObjectStub metaObject);

        TreeTableViewNode GetFocusedVariableNode(IMetaObjectStub metaObject);

        object GetVariableNode(IMetaObjectStub metaObject, string variableName);
    }
}
