/*
 * Keeps the view state of a project diff tree across rebuilds, keyed by the Id of each
 * ProjectDiffViewNode model node rather than by the view nodes themselves. Store records the
 * focused node, the top node, the selected nodes and the expanded nodes as Ids. Restore later maps
 * those Ids back onto whichever view nodes carry the same Ids, and skips Ids that no longer exist.
 * Restore does nothing but reset the view if Store was never called.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProjectCompare
{
    class ProjectDiffViewNodeStateCache
    {
        /// <summary>
        /// Guid.Empty means that no focused node was recorded.
        /// </summary>
        private Guid _focusedNodeId;
        private Guid _topNodeId;
        private IList<Guid> _selectedNodeIds;
        private IList<Guid> _expandedNodeIds;

        internal void Store(TreeTableView view)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            // Flattens the whole tree, so every view node whose model is a ProjectDiffViewNode can
            // be looked up by Id.
            LDictionary<Guid, TreeTableViewNode> dict = new LDictionary<Guid, TreeTableViewNode>();

            FillNodeDictionary(view, view.Nodes, dict);

            this._focusedNodeId = Guid.Empty;
            if (view.FocusedNode != null)
            {
                ProjectDiffViewNode pdvn = view.GetModelNode(view.FocusedNode) as ProjectDiffViewNode;
                if (pdvn != null)
                {
                    this._focusedNodeId = pdvn.Id;
                }
            }
            
            this._topNodeId = Guid.Empty;
            if (view.TopNode != null)
            {
                ProjectDiffViewNode pdvn = view.GetModelNode(view.TopNode) as ProjectDiffViewNode;
                if (pdvn != null)
                {
                    this._topNodeId = pdvn.Id;
                }
            }
            this._selectedNodeIds = new LList<Guid>();
            this._expandedNodeIds = new LList<Guid>();
            foreach (KeyValuePair<Guid, TreeTableViewNode> kvp in dict)
            {
                if (kvp.Value.Selected)
                {
                    this._selectedNodeIds.Add(kvp.Key);
                }
                // Only nodes that have children are recorded as expanded; leaves are left out even
                // when flagged expanded.
                if (kvp.Value.Expanded && kvp.Value.Nodes.Count > 0)
                {
                    this._expandedNodeIds.Add(kvp.Key);
                }
            }
        }


        internal void Restore(TreeTableView view)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            // The tree is fully expanded before the nodes are collected and then collapsed again,
            // so the dictionary is built over the expanded tree and the stored expansion is
            // reapplied from a collapsed start.
            view.ExpandAll();
            LDictionary<Guid, TreeTableViewNode> dict = new LDictionary<Guid, TreeTableViewNode>();
            FillNodeDictionary(view, view.Nodes, dict);

            view.CollapseAll();

            if (this._expandedNodeIds != null)
            {
                foreach (Guid id in this._expandedNodeIds)
                {
                    TreeTableViewNode tvn;
                    dict.TryGetValue(id, out tvn);
                    if (tvn != null)
                    {
                        tvn.Expand();
                    }
                }
            }

            // The current selection is cleared first, so only the stored Ids end up selected.
            view.DeselectAll();
            if (this._selectedNodeIds != null)
            {
                foreach (Guid id in this._selectedNodeIds)
                {
                    TreeTableViewNode tvn;
                    dict.TryGetValue(id, out tvn);
                    if (tvn != null)
                    {
                        tvn.Selected = true;
                    }
                }
            }
            if (this._focusedNodeId != Guid.Empty)
            {
                TreeTableViewNode tvn;
                dict.TryGetValue(this._focusedNodeId, out tvn);
                if (tvn != null)
                {
                    tvn.Focus(0);
                }
            }

            // The top node is set last, after expansion and selection have settled the final
            // layout of the tree.
            if (this._topNodeId != Guid.Empty)
            {
                TreeTableViewNode tvn;
                dict.TryGetValue(this._topNodeId, out tvn);
                if (tvn != null)
                {
                    view.TopNode = tvn;
                }
            }

        }

        /// <summary>
        /// Walks the tree depth-first. A view node without a ProjectDiffViewNode model is not
        /// added, but its children still are. A later node with the same Id overwrites an earlier
        /// one. Any null argument adds nothing.
        /// </summary>
        private void FillNodeDictionary(TreeTableView view, TreeTableViewNodeCollection coll, IDictionary<Guid, TreeTableViewNode> nodeDictionary)
        {
            if (view == null || coll == null || nodeDictionary == null)
                return;

            foreach (TreeTableViewNode node in coll)
            {
                ProjectDiffViewNode pdvn = view.GetModelNode(node) as ProjectDiffViewNode;
                if (pdvn != null)
                {
                    nodeDictionary[pdvn.Id] = node;
                }
                FillNodeDictionary(view, node.Nodes, nodeDictionary);
            }
        }
    }
}
