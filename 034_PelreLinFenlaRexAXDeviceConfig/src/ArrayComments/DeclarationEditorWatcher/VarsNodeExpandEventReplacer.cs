/*
 * Fills in comments for array elements when a variable node is expanded in a tree table view of an
 * online application. ReplaceEvent attaches a private event, whose handler is NewEventHandler, to
 * the control's AfterExpand event by reflection. On expand, the handler resolves the current
 * object, checks that its application is online, and finds the root variable name and the node's
 * object guid. It then asks ArrayCommentsModel for the sub-comments of the expanded node.
 * SetComments writes each comment it finds into the matching child's private comment field and
 * raises a change on the model for that row.
 */
using PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    class VarsNodeExpandEventReplacer : BaseEventReplacer, IViewEventReplacer
    {
        /// <summary>
        /// Proxy that reaches the tabular editor and the variable node for the current object.
        /// </summary>
        private readonly ITabularDecEditorProxy _tabularDecEditorProxy = new SwitchableDeclarationEditorProxy();

        /// <summary>
        /// Gives NewEventHandler the TreeTableViewEventHandler type that AfterExpand needs. The
        /// delegate held by this event is what gets added to and removed from the control.
        /// </summary>
        private event TreeTableViewEventHandler AfterExpandEventHandler;

        public VarsNodeExpandEventReplacer()
        {
            AfterExpandEventHandler += NewEventHandler;
        }

        protected override string SourceControlName { get { return "_treeTableView"; } }

        protected override string SourceEventName { get { return "AfterExpand"; } }

        private ITabularDecEditorProxy TabularDecEditorProxy { get { return _tabularDecEditorProxy; } }

        protected override void ReplaceEvent<T>(T control, string eventName, Delegate dNew)
        {
            if (control == null) return;

            if (!(control is TreeTableView)) return;
            if (String.IsNullOrEmpty(eventName)) return;

            try
            {
                // The event is matched by exact name among the control's public events; if none
                // matches, nothing is hooked.
                var sourceEvent = control.GetType().GetEvents().FirstOrDefault(f => f.Name.Equals(eventName, StringComparison.InvariantCulture));
                if (sourceEvent == null) return;

                // Removing before adding keeps a single subscription when the same tree is hooked
                // again.
                sourceEvent.RemoveEventHandler(control, AfterExpandEventHandler);
                sourceEvent.AddEventHandler(control, AfterExpandEventHandler);
            }
            catch (Exception exception)
            {
                APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), exception.Message);
            }
        }

        protected override void NewEventHandler(object sender, EventArgs e)
        {
            try
            {
                var treeTableView = sender as TreeTableView;
                if (treeTableView == null) return;

                var eventArg = e as TreeTableViewEventArgs;
                if (eventArg == null) return;
                // Only expand actions that carry a node are handled; other actions arriving
                // through this event are ignored.
                if (eventArg.Action != TreeTableViewAction.Expand || eventArg.Node == null) return;

                string rootVariableName;
                Dictionary<string, string> subComments;
                if (!TryGetSubComments(eventArg.Node, out rootVariableName, out subComments)) return;

                SetComments(treeTableView, eventArg.Node, subComments);
            }
            catch (Exception exception)
            {
                APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), exception.Message);
            }
        }

        /// <summary>
        /// For each direct child of the expanded node, the display expression with every space
        /// removed is the key into subComments. For example, a child shown as "arr[ 1 ]" looks up
        /// "arr[1]". A comment is written only when the child's current comment is blank or
        /// different, so unchanged rows raise no change.
        /// </summary>
        private void SetComments(TreeTableView treeTableView, TreeTableViewNode expandNode, Dictionary<string, string> subComments)
        {
            var model = treeTableView.Model;

            foreach (TreeTableViewNode node in expandNode.Nodes)
            {
                var modelNode = treeTableView.GetModelNode(node);
                var displayExpressionResult = Reflection.InvokePrivateMethod(modelNode, "GetValueExpression");
                if (displayExpressionResult != null)
                {
                    var displayExpression = Reflection.GetPrivateProperty(displayExpressionResult, "DisplayExpression").ToString().Replace(" ", "");

                    string comment;
                    if (subComments.TryGetValue(displayExpression, out comment))
                    {
                        var nodeComment = Reflection.GetPrivateFieldValue(modelNode, "_stComment").ToString();
                        if (String.IsNullOrWhiteSpace(nodeComment) || !nodeComment.Equals(comment, StringComparison.InvariantCulture))
                        {
                            SetNodeComment(model, modelNode, comment);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the comment into the node's private field. It then finds the node's position in
        /// the parent's private child array by comparing display expressions ignoring case, and
        /// raises a change for that index. A failure is swallowed, which can leave the field set
        /// without a change being raised.
        /// </summary>
        private void SetNodeComment(ITreeTableModel model, ITreeTableNode node, string comment)
        {
            try
            {
                Reflection.SetPrivateFieldValue(node, "_stComment", comment);

                var parentNode = node.Parent;
                var index = (Reflection.GetPrivateFieldValue(parentNode, "_childNodes") as ITreeTableNode2[])
                    .FindIndex(c => Reflection.GetPrivateFieldValue(c, "_stDisplayExpression") != null && Reflection.GetPrivateFieldValue(c, "_stDisplayExpression").ToString().Equals(Reflection.GetPrivateFieldValue(node, "_stDisplayExpression").ToString(), StringComparison.OrdinalIgnoreCase));

                model.RaiseChanged(new TreeTableModelEventArgs(parentNode, index, node));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs the checks in order: current object, online application, root variable with editor
        /// and variable node, node guid, then child comments. When any step fails, the result is
        /// false and subComments is empty.
        /// </summary>
        private bool TryGetSubComments(TreeTableViewNode node, out string rootVariableName, out Dictionary<string, string> subComments)
        {
            subComments = new Dictionary<string, string>();
            rootVariableName = String.Empty;
            var metaObjectStub = Utility.GetMetaObjectStub();
            if (metaObjectStub == null) return false;

            var appGuid = Utility.GetAncestorApplicationGuid(metaObjectStub);
            // Same fallback as the toolbar handler: with no ancestor application, the primary
            // project's active application is checked.
            if (appGuid == Guid.Empty)
            {
                appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            }
            // Element comments are filled only while the application is online.
            if (!Utility.IsApplicationOnline(appGuid)) return false;

            TreeTableViewNode rootNode;
            if (!TryGetRootVariableName(metaObjectStub, node, out rootNode, out rootVariableName)) return false;

            Guid nodeGuid;
            if (!TryGetNodeGuid(node, out nodeGuid)) return false;

            return TryGetChildComments(metaObjectStub, rootVariableName, nodeGuid, node, out subComments);
        }

        /// <summary>
        /// Climbs to the top-level tree node, whose display expression names the root variable, so
        /// a node two levels down still resolves to the name on its top node. Returns true only
        /// when both the tabular editor and that variable's node can be obtained.
        /// </summary>
        private bool TryGetRootVariableName(IMetaObjectStub metaObjectStub, TreeTableViewNode node, out TreeTableViewNode rootNode, out string rootVariableName)
        {
            rootNode = node;
            while (rootNode.Parent != null)
            {
                rootNode = rootNode.Parent;
            }

            rootVariableName = Utility.GetDisplayExpression(rootNode);

            System.Windows.Forms.UserControl editor;
            object variableNode;
            return TryGetEditor(metaObjectStub, out editor) && TryGetVariableNode(metaObjectStub, rootVariableName, out variableNode);
        }

        private bool TryGetEditor(IMetaObjectStub metaObjectStub, out System.Windows.Forms.UserControl editor)
        {
            editor = null;
            var tabularEditor = TabularDecEditorProxy.GetEditor(metaObjectStub);
            if (tabularEditor == null) return false;

            editor = tabularEditor as System.Windows.Forms.UserControl;
            return editor != null;
        }

        private bool TryGetVariableNode(IMetaObjectStub metaObjectStub, string variableName, out object variableNode)
        {
            variableNode = TabularDecEditorProxy.GetVariableNode(metaObjectStub, variableName);
            return variableNode != null;
        }

        /// <summary>
        /// Takes the first cell value whose Node property holds a Guid in its private _guidObject
        /// field. The result is false when that guid is empty or when no cell has one.
        /// </summary>
        private bool TryGetNodeGuid(TreeTableViewNode node, out Guid guidObject)
        {
            guidObject = Guid.Empty;
            foreach (var cellValue in node.CellValues)
            {
                var nodeProperty = Reflection.GetProperty(cellValue, "Node");

                if (nodeProperty != null)
                {
                    var guidObjectProperty = Reflection.GetPrivateFieldValue(nodeProperty, "_guidObject");
                    if (guidObjectProperty is Guid)
                    {
                        guidObject = new Guid(guidObjectProperty.ToString());
                        return !guidObject.Equals(Guid.Empty);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the signature for the node's guid to get a precompile context, and resolves the
        /// root variable in the current object using only the first identifier info entry. Only
        /// when the comment utility supports the variable's type does it build an
        /// ArrayCommentsModel, whose sub-comments are keyed by the expressions SetComments matches.
        /// Any exception gives false.
        /// </summary>
        private bool TryGetChildComments(IMetaObjectStub metaObjectStub, string rootVariableName, Guid nodeGuid, TreeTableViewNode node, out Dictionary<string, string> comments)
        {
            comments = new Dictionary<string, string>();
            try
            {
                object variableNode;
                if (!TryGetVariableNode(metaObjectStub, rootVariableName, out variableNode)) return false;

                IPreCompileContext context;
                var signature = APEnvironment.LanguageModelMgr.FindSignature(nodeGuid, out context);

                if (signature == null || context == null) return false;
                var identifierInfo = context.GetIdentifierInfo(metaObjectStub.ObjectGuid, rootVariableName);
                if (identifierInfo == null || identifierInfo.Length == 0) return false;

                var variable = identifierInfo[0].Variable;
                if (!APEnvironment.IECCommentUtility.IsSupportType(variable, identifierInfo[0].Signature, context)) return false;

                var arrayCommentsModel = new ArrayCommentsModel(new ArrayCommentsParam(variable, metaObjectStub, context, variableNode));
                comments = arrayCommentsModel.GetSubComments(node);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes NewEventHandler from the private event before base disposal; controls already
        /// hooked keep the delegate they were given.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (AfterExpandEventHandler != null)
                {
                    AfterExpandEventHandler -= NewEventHandler;
                }
            }

            base.Dispose(disposing);
        }
    }
}
