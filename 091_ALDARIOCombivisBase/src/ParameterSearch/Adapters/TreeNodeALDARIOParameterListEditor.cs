/*
 * Presents a parameter list editor as a search tree node whose children are
 * TreeNodeIKEBListParameter nodes, one per entry from the model's child nodes. After the first
 * load, the children follow the editor's insert, remove and move events one change at a time
 * instead of being reloaded. Removed nodes are also dropped from the open search results view. The
 * parent starts as null and is set later through the settable Parent property. Selection here
 * means the list's editor is the frame's front editor view.
 */
namespace ALDARIO.Combivis.Base.ParameterSearch.Adapters {
    using ALDARIO.Search.Interfaces;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core.Views; using PELTELOR.ElreVia.Core;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System;
    using ALDARIO.Combivis.Base.ParameterList;
    using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
    using ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo;
    using System.Linq;

    public class TreeNodeALDARIOParameterListEditor : ITreeNodeParentSettable
    {
        private ITreeNode _parent;
        private ALDARIOParameterListModel _aldarioParameterListModel;

        private static readonly Guid GUID_SEARCHRESULTSDISPLAYVIEW = new Guid("{BBD51775-58BD-4114-88DC-BF4BF0043344}");

        private List<ITreeNode> _children = new List<ITreeNode>();

        /// <summary>
        /// Children are loaded before the event handlers are attached, so the first change event
        /// applies to a list that already matches the model.
        /// </summary>
        public TreeNodeALDARIOParameterListEditor(ALDARIOParameterListModel aldarioParameterListModel)
        {
            _parent = null;
            _aldarioParameterListModel = aldarioParameterListModel;

            loadChildren();

            _aldarioParameterListModel.ParameterListEditor.ParametersInserted += ParameterListEditor_ParametersInserted;
            _aldarioParameterListModel.ParameterListEditor.ParametersRemoved += ParameterListEditor_ParametersRemoved;
            _aldarioParameterListModel.ParameterListEditor.ParametersMoved += ParameterListEditor_ParametersMoved;
        }

        /// <summary>
        /// Builds one new node per inserted entry and places it at the matching position in
        /// e.Indices; the two lists are paired by position.
        /// </summary>
        private void ParameterListEditor_ParametersInserted(object sender, ParameterListInsertRemoveEventArgs e)
        {
            insertChildren(e.Entries.Select(entry => new TreeNodeIKEBListParameter(this, entry)).ToList(), e.Indices);
        }

        private void ParameterListEditor_ParametersRemoved(object sender, ParameterListInsertRemoveEventArgs e)
        {
            // Finds the existing child nodes whose Entry is among the removed entries; nodes of
            // other types are ignored by OfType.
            var removedNodes = _children.OfType<TreeNodeIKEBListParameter>().Where(childNode => { return e.Entries.Contains(childNode.Entry); }).ToList();
            // The search results view is updated only when every matched node was found and
            // removed from the children.
            if (removeChildren(removedNodes))
            {
                IView[] views = PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.GetViews(GUID_SEARCHRESULTSDISPLAYVIEW);
                if (views.Length > 0)
                {
                    ((ALDARIO.Combivis.Base.ParameterSearch.Views.SearchResultsDisplayView)views[0]).RemoveNodes(removedNodes.OfType<ITreeNode>().ToList(), true);
                }
            }
        }

        private void ParameterListEditor_ParametersMoved(object sender, ParameterListMoveEventArgs  e)
        {
            // Moves are done by removing the old nodes and inserting new node objects for
            // e.Entries at e.NewIndices. If any removal fails, nothing is inserted.
            var movedNodes = _children.OfType<TreeNodeIKEBListParameter>().Where(childNode => { return e.Entries.Contains(childNode.Entry); }).ToList();
            if (removeChildren(movedNodes))
            {
                insertChildren(e.Entries.Select(o => new TreeNodeIKEBListParameter(this, o)).ToList(), e.NewIndices);
            }
        }

        private void loadChildren()
        {
            _children.Clear();

          
            // Every child node from the model must be an ALDARIOParameterListNode because of the
            // cast in the foreach; the tree keeps only its ParameterListEntry.
            foreach (ALDARIOParameterListNode node in _aldarioParameterListModel.GetChildNodes())
            {
                _children.Add(new TreeNodeIKEBListParameter(this, node.ParameterListEntry));
            }
        }

        #region IConfigurableObjectTreeNode Members

        public ALDARIOParameterListModel ParameterListModel
        {
            get
            {
                return _aldarioParameterListModel;
            }
        }
        
        public string Caption
        {
            get
            {
                
                return _aldarioParameterListModel.ParameterListEditor.Caption;
            }
        }

        public ITreeNode Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                _parent = value;
            }
        }

        public ReadOnlyCollection<ITreeNode> Children
        {
            get
            {
                return new ReadOnlyCollection<ITreeNode>(_children);
            }
        }

        public bool IsCaptionVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Compares the frame's front editor view with this list's editor by reference.
        /// </summary>
        public bool IsSelected()
        {
            return PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.EditorViewInFront == _aldarioParameterListModel.ParameterListEditor;
        }

        public void Select()
        {
        }

        public void Unselect()
        {
        }

        public void Show()
        {
            PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.EditorViewInFront = _aldarioParameterListModel.ParameterListEditor;
        }

        #endregion

        /// <summary>
        /// Inserts in list order, so each index counts the items already inserted. For example,
        /// inserting A, B at indices 0, 2 into X, Y gives A, X, Y and then A, X, B, Y. indices must
        /// have at least as many items as children, and each index must lie within the current
        /// count.
        /// </summary>
        private void insertChildren(IList<TreeNodeIKEBListParameter> children, IList<int> indices)
        {
            for (int i = 0; i < children.Count; i++)
            {
                _children.Insert(indices[i], children[i]);
            }
        }

        /// <summary>
        /// Returns true only if each Remove call reports success; an empty list gives true.
        /// </summary>
        private bool removeChildren(IList<TreeNodeIKEBListParameter> children)
        {
            bool result = true;
            foreach (ITreeNode node in children)
            {
                result = result && _children.Remove(node);
            }

            return result;
        }

    }
}
