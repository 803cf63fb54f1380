using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TabularDeclarationEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    // Proxy for _3S.ElreVia.TabularDeclarationEditor.TabularDeclarationEditor.
    internal interface ITabularDecEditorProxy : IReflectionProxy
    {
        /// <summary>
        /// Each member looks up the open tabular declaration editor for the given object.
        /// </summary>
        ITabularDeclarationEditor2 GetEditor(IMetaObjectStub metaObject);

        TreeTableViewNode GetFocusedVariableNode(IMetaObjectStub metaObject);

        /// <summary>
        /// Returns the variable node as a plain object, meant for IVariableNodeProxy.
        /// </summary>
        object GetVariableNode(IMetaObjectStub metaObject, string variableName);
    }
}
