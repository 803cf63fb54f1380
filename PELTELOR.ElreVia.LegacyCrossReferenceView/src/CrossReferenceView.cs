// Written for this build: the legacy cross-reference list view, which the part's legacy factory creates and its model, nodes, painter and commands use (not shipped with the part).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
    /// <summary>
    /// The legacy cross-reference view: a flat list of every place that names a symbol, as the symbol is known where it was
    /// selected (the object it was read from). The places also go to the message store under the cross-reference category,
    /// followed by their count. A double click opens the editor of a place and selects it.
    /// </summary>
    public class CrossReferenceView : UserControl, IView
    {
        private static readonly CrossRefMessageCategory s_category = new CrossRefMessageCategory();

        private readonly TreeTableView _treeTableView;
        private readonly CrossRefModel _model;
        private string _stName = string.Empty;

        public CrossReferenceView()
        {
            _treeTableView = new TreeTableView();
            _treeTableView.Name = "_treeTableView";
            _treeTableView.Dock = DockStyle.Fill;
            _treeTableView.MultiSelect = true;
            _treeTableView.ReadOnly = true;
            _model = new CrossRefModel(_treeTableView, this);
            _treeTableView.Model = _model;
            _treeTableView.DoubleClick += (sender, e) => ShowSourcePosition();
            Controls.Add(_treeTableView);
        }

        /// <summary>The text of the key in the legacy string table.</summary>
        internal static string I18N(string stKey)
        {
            return APEnvironment.Engine.ResourceManager.GetString(typeof(LegacyStrings), stKey);
        }

        /// <summary>
        /// Lists the places that name the symbol as it is known in the object it was read from: a variable (its declaration
        /// and every read, write or call of it) or a POU. An unknown name lists nothing.
        /// </summary>
        internal void ShowCrossReferences(string stName, IMetaObject objectToRead)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
            _stName = stName.Trim();
            var nodes = new List<ICrossReferenceNode>();
            if (objectToRead != null && _stName.Length > 0)
            {
                foreach (IPreCompileContext12 context in APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false).OfType<IPreCompileContext12>())
                {
                    IIdentifierInfo[] infos = context.GetIdentifierInfoFast(objectToRead.ObjectGuid, _stName);
                    if (infos == null)
                        continue;
                    foreach (IIdentifierInfo info in infos.Where(i => i != null && i.Signature is ISignature6).Distinct())
                    {
                        var signature = (ISignature6)info.Signature;
                        var variable = info.Variable as IVariable4;
                        nodes.AddRange(variable == null
                            ? APEnvironment.PrecompileCrossReferenceService.GetSignatureCrossReferences(signature.PrecompileId)
                            : APEnvironment.PrecompileCrossReferenceService.GetVariableCrossReferences(signature.PrecompileId, variable.PrecompileId));
                    }
                }
            }
            CrossRefNode[] rows = nodes.Distinct().Select((node, i) => new CrossRefNode(node, i + 1)).ToArray();
            _model.SetRootNodes(rows);
            APEnvironment.MessageStorage.ClearMessages(s_category);
            foreach (CrossRefNode row in rows)
                APEnvironment.MessageStorage.AddMessage(s_category, row);
            APEnvironment.MessageStorage.AddMessage(s_category, new CountMessage(rows.Length, _stName));
        }

        /// <summary>Opens the editor of the focused place and selects the place in it.</summary>
        internal void ShowSourcePosition()
        {
            TreeTableViewNode viewNode = _treeTableView.FocusedNode;
            CrossRefNode node = viewNode != null ? _treeTableView.GetModelNode(viewNode) as CrossRefNode : null;
            ISourcePosition position = node != null ? node.SourcePosition : null;
            if (position == null || !APEnvironment.ObjectMgr.ExistsObject(position.ProjectHandle, node.ObjectGuid))
                return;
            _model.ActivateNode(node);
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(position.ProjectHandle, node.ObjectGuid);
            Guid viewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, stub.EmbeddedObjectTypes);
            IEditorView editorView = APEnvironment.Engine.Frame.OpenEditorView(stub, viewFactory, null) as IEditorView;
            if (editorView != null)
                editorView.Select(position.PositionCombination, position.Length);
        }

        /// <summary>Prints the list under the symbol's name.</summary>
        internal void Print()
        {
            _model.Print(_stName);
        }
    }
}
