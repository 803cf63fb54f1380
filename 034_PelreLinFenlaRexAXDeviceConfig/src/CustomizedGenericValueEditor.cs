/*
 * Wraps a value column's original editor and chooses, on each edit, which editor handles the node.
 * Nodes without a model node, which are filtered parameters, go straight to the raw editor.
 * Otherwise the per-node editor comes from the raw editor through the proxy. It is replaced by a
 * CustomizedEnumValueEditor when the conditional value handler reports an enumeration for that
 * parameter. OneClickEdit is always left to the raw editor.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.Core.Interface;
using IConditionalValueHandler = PelreLin.FenlaRex.AXDeviceConfig.IConditionalValueHandler;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class CustomizedGenericValueEditor : ITreeTableViewEditor
    {
        private readonly ITreeTableViewEditor _rawEditor;
        private readonly IConditionalValueHandler _handler;

        private ITreeTableViewEditorProxy _treeTableViewEditorProxy;
        private ITreeTableNodeProxy _treeTableNodeProxy;

        public CustomizedGenericValueEditor(ITreeTableViewEditor rawEditor, IConditionalValueHandler hander, ITreeTableNodeProxy nodeProxy = null, ITreeTableViewEditorProxy editorProxy = null)
        {
            _rawEditor = rawEditor;
            _handler = hander;
            _treeTableNodeProxy = nodeProxy;
            _treeTableViewEditorProxy = editorProxy;
        }

        protected virtual ITreeTableViewEditorProxy treeTableViewEditorProxy
        {
            get
            {
                if (_treeTableViewEditorProxy == null)
                {
                    _treeTableViewEditorProxy = new TreeTableViewEditorProxy();
                }

                return _treeTableViewEditorProxy;
            }
        }

        protected virtual ITreeTableNodeProxy treeTableNodeProxy
        {
            get
            {
                if (_treeTableNodeProxy == null)
                {
                    _treeTableNodeProxy = new TreeTableNodeProxy();
                }

                return _treeTableNodeProxy;
            }
        }

        /// <summary>
        /// The editor is resolved again here rather than reused from BeginEdit, so the current
        /// conditional value decides which editor reads the control.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            var editor = GetEditor(node);
            return editor != null ? editor.AcceptEdit(node, control) : _rawEditor.AcceptEdit(node, control);
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            var editor = GetEditor(node);
            return editor != null ? editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete) : _rawEditor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return _rawEditor.OneClickEdit(node, nColumnIndex);
        }

        private ITreeTableViewEditor GetEditor(TreeTableViewNode viewNode)
        {
            if (viewNode == null)
            {
                throw new System.ArgumentNullException("viewNode");
            }
            
            var view = viewNode.View;
            if (view == null)
            {
                throw new System.ArgumentException("This node is not associated with a view.");
            }
            if (view.GetModelNode(viewNode) == null)
            {
                // Filtered parameter
                return null;
            }

            // The editor is fetched before the parameter check, so a node with no parameter still
            // gets its node-specific editor.
            var editor = treeTableViewEditorProxy.GetEditor(_rawEditor, viewNode);
            var parameterNode = GetParameter(viewNode);
    
            if (parameterNode == null)
            {
                return editor;
            }

            // Looked up by device, connector, parameter id and component path of the edited
            // parameter.
            var elementValue = _handler.GetConditionalValue(parameterNode.DeviceObject, parameterNode.ConnectorId, parameterNode.ParameterId, parameterNode.ComponentPath);

            if (elementValue != null && elementValue.IsEnumeration)
            {
                int nDefind = 0;
                // TryParse leaves 0 on failure, so a missing or non-numeric default makes index 0
                // the fallback.
                int.TryParse(elementValue.DefaultValue, out nDefind);

                // The backing field is passed rather than the lazy getter; the getter above has
                // already set it, so the enum editors of this column share one proxy.
                return new CustomizedEnumValueEditor(editor, elementValue.EnumerationValue.Items, nDefind, _treeTableViewEditorProxy, null);

            }
            return editor;
        }

        /// <summary>
        /// Repeats GetEditor's checks and returns null for a filtered node, which has no model
        /// node.
        /// </summary>
        private IDeviceParameter GetParameter(TreeTableViewNode viewNode)
        {
            if (viewNode == null)
            {
                throw new System.ArgumentNullException("viewNode");
            }

            var view = viewNode.View;
            if (view == null)
            {
                throw new System.ArgumentException("This node is not associated with a view.");
            }

            ITreeTableNode modelNode = view.GetModelNode(viewNode);
            if (modelNode == null)
            {
                return null;
            }

            return treeTableNodeProxy.GetParameter(modelNode);
        }
    }
}
