/*
 * Finds the tabular declaration editor open for an object and reads its internals by reflection.
 * GetEditor takes the frame's first editor view for the object, reads its private
 * _interfaceEditorView and returns that view's first pane as the editor. Both node lookups start
 * from GetEditor, which a subclass may override. GetFocusedVariableNode follows _declarationTable
 * to its _focusedNode, and GetVariableNode asks the private _variableListModel for a node by name.
 * Each step returns null when a link in the chain is absent. A MissingFieldException, and in
 * GetVariableNode also a MissingMethodException, is logged and turned into null.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    using System;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core;
    using System.Reflection;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.TabularDeclarationEditor;
    using PelreLin.FenlaRex.CommonUtilities;

    internal class TabularDecEditorProxy : ITabularDecEditorProxy, IReflectionProxy
    {
        public virtual ITabularDeclarationEditor2 GetEditor(IMetaObjectStub metaObject)
        {
            try
            {
                var frame = APEnvironment.Engine.Frame;
                if (frame == null)
                {
                    return null;
                }

                // Only the first editor view is used when several are open for the object.
                var editorViews = frame.GetEditorViews(metaObject);
                if (editorViews == null || editorViews.Length == 0)
                {
                    return null;
                }

                var interfaceEditorView = editorViews[0].GetPrivateFieldValue("_interfaceEditorView") as PELTELOR.ElreVia.Core.Views.IEditorView;
                if (interfaceEditorView == null || interfaceEditorView.Panes == null || interfaceEditorView.Panes.Length == 0)
                {
                    return null;
                }

                // A first pane that is not an ITabularDeclarationEditor2 also yields null.
                return interfaceEditorView.Panes[0] as ITabularDeclarationEditor2;
            }
            catch (MissingFieldException e)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
                return null;
            }
        }

        public TreeTableViewNode GetFocusedVariableNode(IMetaObjectStub metaObject)
        {
            try
            {
                var tabularDecEditor = GetEditor(metaObject);
                if (tabularDecEditor == null)
                {
                    return null;
                }

                // !!! pay attention that the field "_declarationTable" belongs to TabularDeclarationEditor
                var declarationTable = ReflectionUtility.GetField(
                    "_declarationTable",
                    tabularDecEditor,
                    BindingFlags.NonPublic | BindingFlags.Instance);
                if (declarationTable == null)
                {
                    return null;
                }

                // !!! pay attention that the field "_focusedNode" belongs to BasicTreeTableContext
                var focusedNode = ReflectionUtility.GetField(
                    "_focusedNode",
                    declarationTable,
                    BindingFlags.NonPublic | BindingFlags.Instance);
                if (focusedNode == null)
                {
                    return null;
                }

                // The field's value is returned only if it is a TreeTableViewNode; otherwise the
                // result is null.
                return focusedNode as TreeTableViewNode;
            }
            catch (MissingFieldException e)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
                return null;
            }
        }

        public object GetVariableNode(IMetaObjectStub metaObject, string variableName)
        {
            try
            {
                var tabularDecEditor = this.GetEditor(metaObject);
                if (tabularDecEditor == null)
                {
                    return null;
                }

                // !!! pay attention that the field _variableListModel belongs to TabularDeclarationEditor
                var variableListModel = ReflectionUtility.GetField(
                    "_variableListModel",
                    tabularDecEditor,
                    BindingFlags.NonPublic | BindingFlags.Instance);
                if (variableListModel == null)
                {
                    return null;
                }

                // !!! pay attention that the method GetNode belongs to VariableListModel
                return ReflectionUtility.InvokeMethod(
                    "GetNode",
                    variableListModel,
                    variableListModel.GetType(),
                    BindingFlags.Instance | BindingFlags.NonPublic,
                    new object[] { variableName });
            }
            catch (Exception e) when (e is MissingFieldException || e is MissingMethodException)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
                return null;
            }
        }
    }
}
