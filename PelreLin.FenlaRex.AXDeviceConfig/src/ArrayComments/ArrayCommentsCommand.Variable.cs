// Written for this build: the missing piece of 034's partial ArrayCommentsCommand: the variable the command works on, the
// one focused in the active declaration editor (its name from the editor's row, the variable from the application's
// precompiled signature of the edited object).
using System;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    internal partial class ArrayCommentsCommand
    {
        /// <summary>
        /// The active editor view and the parameters of the variable focused in it; false when there is no editor, no
        /// focused variable row, or the variable is not found in the precompiled signature of the edited object.
        /// </summary>
        private bool GetVariable(out IEditorView view, out IArrayCommentsParam param)
        {
            view = null;
            param = null;
            if (APEnvironment.Engine.Frame == null)
            {
                return false;
            }

            view = APEnvironment.Engine.Frame.ActiveView as IEditorView;
            IMetaObjectStub metaObjectStub = Utility.GetMetaObjectStub();
            if (view == null || metaObjectStub == null)
            {
                return false;
            }

            TreeTableViewNode focusedNode = TabularDecEditorProxy.GetFocusedVariableNode(metaObjectStub);
            object variableNode = focusedNode?.View?.GetModelNode(focusedNode);
            if (variableNode == null || !VariableNodeProxy.GetName(variableNode, out string name) || string.IsNullOrEmpty(name))
            {
                return false;
            }

            Guid applicationGuid = Utility.GetAncestorApplicationGuid(metaObjectStub);
            IPreCompileContext compileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);
            ISignature signature = compileContext?.GetSignature(metaObjectStub.ObjectGuid);
            IVariable variable = signature?.All?.FirstOrDefault(v => string.Equals(v.OrgName, name, StringComparison.OrdinalIgnoreCase));
            if (variable == null)
            {
                return false;
            }

            param = new ArrayCommentsParam(variable, metaObjectStub, compileContext, variableNode);
            return true;
        }
    }
}
