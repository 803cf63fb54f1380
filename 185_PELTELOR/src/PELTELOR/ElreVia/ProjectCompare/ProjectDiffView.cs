/*
 * Shows a tree-table comparison of two projects and lets the user accept individual differences
 * before committing them. Initialize builds a ProjectDiffViewModel. OnHandleCreated binds it to
 * the tree view, and UpdateContents then either reuses a model cached in a static field or
 * recomputes the current one. Accept commands map the selected view nodes to model nodes and set
 * flags in their AcceptState, optionally propagating up to parents or down to children. Finish
 * applies the accepted changes when committing and saves the tree's node states into a second
 * static cache, which the next UpdateContents restores. Both static caches are shared by every
 * instance of the control, so one view's Finish affects how the next view opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.CommonDialogs;

using _3sc = PELTELOR.ElreVia.Core;
using _3sco = PELTELOR.ElreVia.Core.Objects;
using _3scoo = PELTELOR.ElreVia.Core.OnlineHelp;
using _3sp = PELTELOR.ElreVia.ProjectCompare.Properties;
using _3sctc = PELTELOR.ElreVia.Controls.Controls;
using _3sctcc = PELTELOR.ElreVia.Controls.Collections;
using _3sctcce = PELTELOR.ElreVia.Controls.CommonDialogs.Events;
using TD.SandBar;
using PELTELOR.ElreVia.DeviceObject;
using System.Runtime.Serialization.Formatters.Binary;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [_3scoo.AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_cmd_project_compare.htm")]
    [_3scoo.AssociatedOnlineHelpTopicAttribute("core.FileCommands.File.chm::/project_compare.htm")]
	public partial class ProjectDiffView : UserControl, IEmbeddedDiffViewer2
	{
        /// <summary>
        /// Null until one of the Initialize overloads runs, and most members dereference it without
        /// a check. UpdateContents may replace it with the cached static model, so later calls work
        /// on whichever instance was chosen there.
        /// </summary>
        ProjectDiffViewModel _model;
        /// <summary>
        /// Last tooltip text, title and origin seen in _diffView_MouseMove; comparing against them
        /// means the tooltip is only re-shown when one of the three changes, not on every mouse
        /// move.
        /// </summary>
        string _stToolTip;
        string _stToolTipTitle;
        Point _toolTipOrigin;


        // Cache the last project diff model, so that it can be reused, if the projects to compare
        // did not change in the meantime. This has been implemented to increase performance of the
        // multi project diff, where a project is compared multiple times.
        static ProjectDiffViewModel s_lastModel;
        /// <summary>
        /// Holds the node states captured from the tree view by the last Finish that was not in
        /// explicit-expand mode; UpdateContents restores them into whatever instance opens next.
        /// </summary>
        static ProjectDiffViewNodeStateCache s_lastNodeStates;

        /// <summary>
        /// Owns the tooltip created in InitializeComponent and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Label _infoLabel;
        /// <summary>
        /// Tree table that displays the model; GetModelNode and GetViewNode translate between its
        /// view nodes and the ProjectDiffViewNode objects of the model.
        /// </summary>
        private _3sctc.TreeTableView _diffView;


		/// <summary>
		/// Initialisiert eine neue Instanz der ProjectDiffView-Klasse
		/// </summary>
		public ProjectDiffView()
		{
			// Builds the child controls only; no model exists yet, so Initialize must follow
			// before the control is shown or updated.
			InitializeComponent();
		}

		/// <summary>
		/// Builds the model from three ignore flags, passing true and two nulls for the remaining
		/// constructor parameters. The model reaches the tree view only through OnHandleCreated or
		/// the cache branch of UpdateContents, so calling this before the handle exists is what
		/// gets it displayed.
		/// </summary>
		internal void Initialize(ICompareProject project1, ICompareProject project2, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
            _model = new ProjectDiffViewModel(project1, project2, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, true, null, null);
		}

		/// <summary>
		/// Same as the flag overload, but the comparison options come from an options object.
		/// </summary>
		internal void Initialize(ICompareProject project1, ICompareProject project2, IProjectDiffOptions options)
		{
			_model = new ProjectDiffViewModel(project1, project2, options);
		}

        /// <summary>
        /// Sets whether tree nodes has been expanded during initialization (false), or whether
        /// nodes that contain modifications have been expanded explicitly (true). The latter
        /// is used in the multi project diff in order to not overwrite the expanded state of
        /// nodes during the queries of the dffs, so that the clicked node can be found by the
        /// user.
        /// </summary>
        internal bool ExplicitNodeExpand { get; set; }

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// If Initialize has not run yet, the tree view stays without a model here.
			if (_model != null)
			{
				this._diffView.Model = _model;
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// The tree view is cleared while its handle still exists, before the base class tears
			// the handle down.
			this._diffView.Clear();
			base.OnHandleDestroyed(e);
		}

		public void UpdateContents(bool bOpposeChanges)
		{
            // The cached model is reused only when it compares the same two project handles with
            // the same three ignore flags, and neither project has a last change time earlier than
            // or equal to the model's Timestamp being exceeded; any change at or after the
            // timestamp forces a fresh comparison.
            if (s_lastModel != null && 
                s_lastModel.LeftProject.ProjectHandle == _model.LeftProject.ProjectHandle &&
                s_lastModel.RightProject.ProjectHandle == _model.RightProject.ProjectHandle &&
                s_lastModel.IgnoreWhitespace == _model.IgnoreWhitespace &&
                s_lastModel.IgnoreComments == _model.IgnoreComments &&
                s_lastModel.IgnoreProperties == _model.IgnoreProperties &&
                APEnvironment.ObjectMgr.GetLastChange(s_lastModel.LeftProject.ProjectHandle) < s_lastModel.Timestamp &&
                APEnvironment.ObjectMgr.GetLastChange(s_lastModel.RightProject.ProjectHandle) < s_lastModel.Timestamp)
            {
                // The freshly constructed model is dropped in favour of the cached one, which must
                // be rebound because the tree view still holds the old instance.
                _model = s_lastModel;
                _diffView.Model = _model;
            }
            else
            {
                // Recomputes the diff and makes this model the cache candidate for the next view
                // that compares the same pair.
                _model.UpdateContents();
                s_lastModel = _model;
            }

            // Column widths depend on the SingleColumnDisplay setting of whichever model was just
            // chosen.
            AdjustColumnWidths();

			try
			{
				// All expand, collapse and selection changes below happen inside one update
				// bracket; the finally block guarantees EndUpdate even if restoring fails.
				this._diffView.BeginUpdate();

                // Saved node states are restored only when a previous Finish stored some and this
                // view is not in explicit-expand mode; otherwise the tree starts fully expanded.
                if (s_lastNodeStates != null && !ExplicitNodeExpand)
                {
                    s_lastNodeStates.Restore(_diffView);
                }
                else
                {
                    this._diffView.ExpandAll();

                    this._diffView.Focus();
                    // With an empty comparison there is no first node, so nothing is selected.
                    if (this._diffView.Nodes.Count > 0)
                    {
                        this._diffView.Nodes[0].Selected = true;
                        this._diffView.Nodes[0].Focus(0);
                    }

                    if (ExplicitNodeExpand)
                    {
                        // Runs after ExpandAll so that the following pass only has to collapse
                        // unchanged subtrees, leaving the paths to modified nodes open.
                        ExpandModifiedNodes();
                    }
                }
			}
			finally
			{
				this._diffView.EndUpdate();
            }
        }

        /// <summary>
        /// Collapse all nodes that do not have any changes.
        /// </summary>
        private void ExpandModifiedNodes()
        {
            // The sentinel is the invisible root of the model; only its children correspond to
            // top-level rows.
            for (int iChild = 0; iChild < this._model.Sentinel.ChildCount; ++iChild)
            {
                ProjectDiffViewNode viewNode = this._model.Sentinel.GetChild(iChild) as ProjectDiffViewNode;
                if (viewNode != null)
                {
                    ExpandModifiedNodes(viewNode);
                }
            }
        }

        /// <summary>
        /// Recursively collapse all nodes that do not have any changes.
        /// </summary>
        private bool ExpandModifiedNodes(ProjectDiffViewNode node)
        {
            // A node may collapse only when its own DiffState shows no change and it is not marked
            // as a failure. Example: an unchanged folder with one changed child gets false back
            // from that child, so it stays expanded.
            bool collapse = !Common.IsAnythingChanged(node.DiffState);
            if (node.MarkedAsFailure)
            {
                collapse = false;
            }

            for (int iChild = 0; iChild < node.ChildCount; ++iChild)
            {
                ProjectDiffViewNode viewNode = node.GetChild(iChild) as ProjectDiffViewNode;
                if (viewNode != null)
                {
                    // The compound assignment evaluates the recursive call even when collapse is
                    // already false, so every descendant is visited and collapsed on its own
                    // merits.
                    collapse &= ExpandModifiedNodes(viewNode);
                }
            }

            if (collapse)
            {
                // Model nodes that have no row in the view are skipped.
                TreeTableViewNode viewNode = this._diffView.GetViewNode(node);
                if (viewNode != null)
                {
                    viewNode.Collapse();
                }
            }

            // Tells the caller whether this whole subtree is unchanged, which decides whether the
            // parent may collapse.
            return collapse;
        }

        public void Finish(bool bCommit)
        {
            // No object is treated as already accepted, and errors are not rethrown.
            Finish(bCommit, objectGuid => false, false);
        }

        public void Finish(bool bCommit, Predicate<Guid> alreadyAcceptedPredicate, bool bThrowExceptions = false)
		{
			// Accepted changes are written back only when the caller commits and the model reports
			// unapplied acceptances.
			if (bCommit && this.IsDirty())
			{
                _model.ApplyAcceptions(alreadyAcceptedPredicate, bThrowExceptions);
            }

            // In explicit-expand mode the node states are not saved, so the cache keeps the states
            // from the last normal view.
            if (ExplicitNodeExpand)
            {
                return;         // Concurrent modification of the expanded state.
            }
            
            // A new cache replaces the previous one, so only the most recent Finish determines
            // what the next UpdateContents restores.
            s_lastNodeStates = new ProjectDiffViewNodeStateCache();
            s_lastNodeStates.Store(this._diffView);
        }

		public Control EmbeddedControl
		{
			get
			{
				return this;
			}
		}

		public Control[] Panes
		{
			get
			{
				// This viewer provides no separate panes.
				return null;
			}
		}

		public bool CanForwardToObject
		{
            get
            {
                ProjectDiffViewNode node = SingleSelectedNode;
                // Forwarding requires exactly one selected node that differs in content or name or
                // has been marked as a failure.
                return node != null && (Common.IsContentOrNameDifferent(node.DiffState) || node.MarkedAsFailure);
            }
		}

		public bool CanNextDiff
		{
            get
            {
                ProjectDiffViewNode node = SingleSelectedNode;
                // False when zero or several nodes are selected, or when the model finds no later
                // difference.
                return node != null && _model.GetNextDiff(node) != null;
            }
		}

		public void NextDiff()
		{
            // The SingleSelectedNode setter ignores null, so when no further difference exists the
            // selection stays where it is.
            SingleSelectedNode = _model.GetNextDiff(SingleSelectedNode);
		}

		public bool CanPreviousDiff
		{
			get
			{
                ProjectDiffViewNode node = SingleSelectedNode;
                return node != null && _model.GetPreviousDiff(node) != null;
			}
		}

		public void PreviousDiff()
		{
            SingleSelectedNode = _model.GetPreviousDiff(SingleSelectedNode);
		}
        /// <summary>
        /// True as soon as one selected node differs in content or name or was added or deleted;
        /// other nodes are ignored.
        /// </summary>
        public bool CanAcceptBlock
        {
            get
            {
				foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
				{
					ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
					if (node != null)
					{
                        if (Common.IsContentOrNameDifferent(node.DiffState) || Common.IsAdded(node.DiffState) || Common.IsDeleted(node.DiffState))
						{
							return true;
						}
					}
				}

				return false;
            }
        }

        /// <summary>
        /// Toggles the content acceptance of each eligible selected node based on that node's
        /// current state. For added or deleted nodes the change also spreads to all ancestors and
        /// all descendants, regardless of the parents' own state, because bSingle is false.
        /// Example: accepting an unaccepted added folder with two children marks the folder, both
        /// children and every ancestor as accepted.
        /// </summary>
        public void AcceptBlock()
        {
			foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
			{
				ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
				if (node != null)
				{
                    bool bContentOrNameDiff = Common.IsContentOrNameDifferent(node.DiffState);
                    bool bAdded = Common.IsAdded(node.DiffState);
                    bool bDeleted = Common.IsDeleted(node.DiffState);
                    bool bAccepted = Common.IsContentAccepted(node.AcceptState);

                    if (bContentOrNameDiff || bAdded || bDeleted)
                    {
                        this.SetModelNodeAccepted(node, !bAccepted, bAdded || bDeleted, bAdded || bDeleted, false);
                    }
				}
			}
        }

		public bool CanAcceptSingle
		{
			get
			{
				// Uses the same condition as CanAcceptBlock; the two commands differ only in how
				// far AcceptSingle propagates.
				foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
				{
					ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
					if (node != null)
					{
                        if (Common.IsContentOrNameDifferent(node.DiffState) || Common.IsAdded(node.DiffState) || Common.IsDeleted(node.DiffState))
						{
							return true;
						}
					}
				}

				return false;
			}
		}

        public AcceptState? CurrentAcceptState
        {
            get
            {
                // Reports the accept state of the first selected node that has a content, name,
                // addition or deletion difference, in selection order; null when no such node is
                // selected.
                foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
                {
                    ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
                    if (node != null)
                    {
                        if (Common.IsContentOrNameDifferent(node.DiffState) || Common.IsAdded(node.DiffState) || Common.IsDeleted(node.DiffState))
                        {
                            return node.AcceptState;
                        }
                    }
                }

                return null;
            }
        }

        public DiffState? CurrentDiffState
        {
            get
            {
                // Unlike CurrentAcceptState, the first selected node counts whatever its
                // difference kind.
                foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
                {
                    ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
                    if (node != null)
                    {
                        return node.DiffState;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Content or name differences toggle only the node itself. Accepting an added node, or
        /// un-accepting a deleted one, spreads down to its children. Accepting a deleted node, or
        /// un-accepting an added one, spreads up through its parents. Example: a deleted,
        /// unaccepted node becomes accepted together with its ancestors.
        /// </summary>
        public void AcceptSingle()
        {
			foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
			{
				ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
				if (node != null)
				{
                    bool bContentOrNameDiff = Common.IsContentOrNameDifferent(node.DiffState);
                    bool bAdded = Common.IsAdded(node.DiffState);
                    bool bDeleted = Common.IsDeleted(node.DiffState);
                    bool bAccepted = Common.IsContentAccepted(node.AcceptState);

                    if (bContentOrNameDiff)
                    {
                        this.SetModelNodeAccepted(node, !bAccepted, false, false, true);
                    }
                    else if (bAdded && !bAccepted || bDeleted && bAccepted)
                    {
                        this.SetModelNodeAccepted(node, !bAccepted, false, true, true);
                    }
                    else if (bDeleted && !bAccepted || bAdded && bAccepted)
                    {
                        this.SetModelNodeAccepted(node, !bAccepted, true, false, true);
                    }
				}
			}
        }

        /// <summary>
        /// Recursion runs in one direction per call: the upward branch passes false for children
        /// and the downward branch passes false for parents, so a call never turns back. With
        /// bSingle set, the upward walk stops at the first parent whose DiffState is not exactly
        /// DifferentContent. A workspace object or logical exchange GVL with a content difference
        /// only gets an error message, yet propagation still continues past it.
        /// </summary>
        private void SetModelNodeAccepted(ProjectDiffViewNode node, bool bAccept, bool bApplyToParentNodes, bool bApplyToChildNodes, bool bSingle)
        {   
            Debug.Assert(node != null);
            
            if (Common.IsContentOrNameDifferent(node.DiffState) && this.IsWorkspaceObject(node))
            {
                APEnvironment.Engine.MessageService.Error(_3sp.Resources.ApplyingWorkspaceNotImplemented);
            }
            else if (Common.IsContentOrNameDifferent(node.DiffState) && this.IsLogicalExchangeGVL(node))
            {
                APEnvironment.Engine.MessageService.Error(_3sp.Resources.ApplyingLogicalExchangeGVLImpossible);
            }
            else if (Common.IsContentOrNameDifferent(node.DiffState) || Common.IsAdded(node.DiffState) || Common.IsDeleted(node.DiffState))
            {   
                // SetContentAccepted changes only the content flag and keeps the node's folder,
                // access-rights and property flags.
                node.AcceptState = Common.SetContentAccepted(node.AcceptState, bAccept);
            }

            if (bApplyToParentNodes)
            {
				// Nodes whose parent is the sentinel or another node type end the upward walk.
				if (node.Parent is ProjectDiffViewNode)
				{
				    if (!bSingle || (node.Parent as ProjectDiffViewNode).DiffState == DiffState.DifferentContent)
                    {   
                        this.SetModelNodeAccepted(node.Parent as ProjectDiffViewNode, bAccept, true, false, bSingle);
                    }
				}
            }

            if (bApplyToChildNodes)
            {
				for (int iChild = 0; iChild < node.ChildCount; ++iChild)
				{
                    // Children that are not ProjectDiffViewNode are skipped.
                    ProjectDiffViewNode childNode = node.GetChild(iChild) as ProjectDiffViewNode;
                    if (childNode != null)
                    {   
                        this.SetModelNodeAccepted(childNode, bAccept, false, true, bSingle);
                    }
				}
            }
        }

        /// <summary>
        /// The left object's type is checked when it has a guid; otherwise the right object's type
        /// is checked, and a node with neither guid counts as not matching.
        /// </summary>
        bool IsWorkspaceObject(ProjectDiffViewNode node)
        {
            if (node.LeftObjectGuid != Guid.Empty)
            {
                return typeof(PELTELOR.ElreVia.WorkspaceObject.IWorkspaceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid).ObjectType);
            }
            else
            {
                return node.RightObjectGuid != Guid.Empty && typeof(PELTELOR.ElreVia.WorkspaceObject.IWorkspaceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.RightProject.ProjectHandle, node.RightObjectGuid).ObjectType);
            }
        }

        /// <summary>
        /// Same left-then-right lookup as IsWorkspaceObject, testing against the device object
        /// interface.
        /// </summary>
        bool IsDeviceObject(ProjectDiffViewNode node)
        {
            if (node.LeftObjectGuid != Guid.Empty)
            {
                return typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid).ObjectType);
            }
            else
            {
                return node.RightObjectGuid != Guid.Empty && typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.RightProject.ProjectHandle, node.RightObjectGuid).ObjectType);
            }
        }

        /// <summary>
        /// Same left-then-right lookup, testing against the logical GVL object interface.
        /// </summary>
        bool IsLogicalExchangeGVL(ProjectDiffViewNode node)
        {
            if (node.LeftObjectGuid != Guid.Empty)
            {
                return typeof(PELTELOR.ElreVia.DeviceObject.ILogicalGVLObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid).ObjectType);
            }
            else
            {
                return node.RightObjectGuid != Guid.Empty && typeof(PELTELOR.ElreVia.DeviceObject.ILogicalGVLObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.RightProject.ProjectHandle, node.RightObjectGuid).ObjectType);
            }
        }


		public bool CanAcceptProperties
		{
			get
			{
				foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
				{
					ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
					if (node != null)
					{
                        // Property, folder or access-rights differences are all counted as
                        // property differences by this check.
                        if (Common.IsAnyPropertyDifferent(node.DiffState))
						{
							return true;
						}
					}
				}

				return false;
			}
		}


		public void AcceptProperties()
		{
            //
            // Calculate the set of property diffs in all selected nodes.
            //

            DiffState diffState = (DiffState)0;
            // Both sets start empty and collect the union over the selection, so the dialog offers
            // every property difference present in any selected node.
            AcceptState acceptState = (AcceptState)0;

            foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
            {
                ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
                if (node != null)
                {
                    diffState |= node.DiffState;
                    acceptState |= node.AcceptState;
                }
            }


            //
            // Disply the dialog that let the user choose which property diffs she wants to accept.
            //
			AcceptPropDiffsDialog dialog = new AcceptPropDiffsDialog();
            // Cancelling the dialog returns before any node is modified.
            dialog.Initialize(diffState, acceptState);
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }


            //
            // Now accept the property diffs for the respective nodes.
            //

            // Take the property accept states chosen in the dialog; each node keeps its own content accepted flag below.
            acceptState = dialog.AcceptState;
    

            // Apply the updated set of accept flags to all selected nodes that have property diffs.
            foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
            {
                ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
                // Selected nodes without property differences keep their accept state unchanged.
                if (node != null && Common.IsAnyPropertyDifferent(node.DiffState))
                {
                    // Every selected node with property diffs gets the same property accept flags,
                    // while keeping its own content accepted flag.
                    node.AcceptState = Common.SetContentAccepted(acceptState, Common.IsContentAccepted(node.AcceptState));
                }
            }
		}

		public bool CanOpposeChanges
		{
			get
			{
                // Opposing changes is not offered by this viewer.
                return false;
			}
		}

		public string LeftLabel
		{
			get
			{
				// Label of the left project from the model.
				return this._model.LeftProject.Label;
			}
		}

		public string RightLabel
		{
			get
			{
				// Label of the right project from the model.
				return this._model.RightProject.Label;
			}
		}

		public bool CanHandleIgnoreWhitespace
		{
			get
			{
				// Whitespace ignoring is handled by the model, so the host may offer the option.
				return true;
			}
		}

		public bool CanHandleIgnoreComments
		{
			get
			{
				// Comment ignoring is handled by the model as well.
				return true;
			}
		}

		public bool CanHandleIgnoreProperties
		{
			get
			{
				// Property ignoring is handled by the model as well.
				return true;
			}
		}

		public int AdditionsCount
		{	
			get
			{
                // Counts come directly from the model, so they reflect the last UpdateContents.
                return this._model.AdditionsCount;
            }
		}

		public int DeletionsCount
		{
			get
			{
                // Number of deletions reported by the model.
                return this._model.DeletionsCount;
			}
		}

		public int ChangesCount
		{
			get
			{
                // Number of changes reported by the model.
                return this._model.ChangesCount;
			}
		}

		public bool IsDirty()
		{
			// Finish uses this to decide whether anything has to be applied.
			return _model.IsDirty();
		}

		internal Guid SelectedObjectGuid
		{
			get
			{
                ProjectDiffViewNode node = SingleSelectedNode;
                if (node != null)
                {
                    // The left guid is preferred; a node present only on the right side reports
                    // its right guid.
                    if (node.LeftObjectGuid != Guid.Empty)
                        return node.LeftObjectGuid;
                    return node.RightObjectGuid;
                }
                // Empty when no node or several nodes are selected.
                return Guid.Empty;
			}
			set
			{
                // Nothing can be selected in an empty comparison.
                if (_model.Sentinel.ChildCount == 0)
                    return;

                // The hard cast throws if the first root is not a ProjectDiffViewNode.
                ProjectDiffViewNode currentNode = (ProjectDiffViewNode)_model.Sentinel.GetChild(0);

                // Starting at the first root, follows the chain of GetNextDiff results until a
                // node matches the guid on either side; when the chain ends, currentNode becomes
                // null. Guid.Empty skips the search and selects the first root.
                if (value != Guid.Empty)
                    while (currentNode != null)
                    {
                        if (currentNode.LeftObjectGuid == value || currentNode.RightObjectGuid == value)
                            break;
                        currentNode = _model.GetNextDiff(currentNode);
                    }

                // When no node matches, the first visible row is selected instead.
                if (currentNode != null)
                    SingleSelectedNode = currentNode;
                else if (_diffView.Nodes.Count > 0)
                {
                    _diffView.Nodes[0].Selected = true;
                    _diffView.Nodes[0].Focus(0);
                }

                // Focus goes to the tree so that the selection is shown as active.
                this._diffView.Focus();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // The handle exists by now, so the column widths can be set.
            this.AdjustColumnWidths();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Widths are recomputed on every resize because they are derived from the tree view's
			// width.
			this.AdjustColumnWidths();
		}

        /// <summary>
        /// Without a handle the widths are skipped, which is why OnLoad and UpdateContents call
        /// this again. In three-column mode the middle column is fixed at 80 and the others split
        /// the rest. Example: width 500 gives 210 and 80, and the right column gets 210 minus the
        /// scrollbar width and two 3D borders, 189 if those are 17 and 2.
        /// </summary>
        private void AdjustColumnWidths()
        {
            if (!this.IsHandleCreated)
            {
                return;
            }

            if (this._model.SingleColumnDisplay)
            {
                // The model's display mode must match the number of columns the tree view actually
                // has.
                System.Diagnostics.Trace.Assert(this._diffView.Columns.Count == 1, "ColumnCount");
                this._diffView.Columns[0].Width = this._diffView.Width - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.Border3DSize.Width;
            }
            else
            {
                System.Diagnostics.Trace.Assert(this._diffView.Columns.Count == 3, "ColumnCount");

                const int widthOfAcceptedColumn = 80;

                this._diffView.Columns[0].Width = (this._diffView.Width - widthOfAcceptedColumn) / 2;
                this._diffView.Columns[1].Width = widthOfAcceptedColumn;
                this._diffView.Columns[2].Width = (this._diffView.Width - widthOfAcceptedColumn) / 2 - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.Border3DSize.Width;
            }
        }

        private ProjectDiffViewNode SingleSelectedNode
        {
            get
            {
                // Only an exact single selection yields a node; none or several give null.
                if (_diffView.SelectedNodes.Count == 1)
                    return _diffView.GetModelNode(_diffView.SelectedNodes[0]) as ProjectDiffViewNode;
                return null;
            }
            set
            {
                // A null value leaves the selection unchanged, so callers can pass a failed lookup
                // directly.
                if (value == null)
                    return;

                TreeTableViewNode viewNode = this._diffView.GetViewNode(value);
                if (viewNode != null)
                {
                    // Clearing the selection first matters because the tree allows multiple
                    // selection.
                    this._diffView.DeselectAll();
                    viewNode.Selected = true;
                    viewNode.Focus(0);
                    // Scrolls the node into view so that stepping through differences keeps it
                    // visible.
                    viewNode.EnsureVisible(0);
                }
            }
        }

        /// <summary>
        /// Hit-tests the mouse position and, depending on the column, updates the info label (left
        /// and right columns) or the state tooltip (middle column). Any exception, including a
        /// failed cast of the model node, ends in the catch block, which hides both.
        /// </summary>
        private void _diffView_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                int iSubItem;
                TreeTableViewNode viewNode = _diffView.GetNodeAt(e.X, e.Y, out iSubItem);
                ProjectDiffViewNode node = (ProjectDiffViewNode)_diffView.GetModelNode(viewNode);

                if (node == null)
                {
                    // The tooltip is anchored to the tree view's first child control, both when
                    // showing and hiding it.
                    _toolTip.Hide(_diffView.Controls[0]);
                    _infoLabel.Text = string.Empty;
                    return;
                }

                // The text area of the hovered cell is the basis for the tooltip origin in the
                // left and right columns.
                Rectangle rcViewNode = viewNode.GetBounds(iSubItem, CellBoundsPortion.Text);

                string stToolTipText = string.Empty;
                string stToolTipTitle = string.Empty;
                string stInfoLabelText = string.Empty;
                Point origin = Point.Empty;

                switch (iSubItem)
                {
                    case 0:
                        if (APEnvironment.ObjectMgr.ExistsObject(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid))
                        {
                            IMetaObjectStub obj = APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid);
                            Debug.Assert(obj != null);

                            // For an added node whose addition is accepted, the label shows the
                            // full name together with the folder path; otherwise it shows only the
                            // folder path.
                            if (Common.IsAdded(node.DiffState) && Common.IsContentAccepted(node.AcceptState))
                            {
                                Guid leftFolder;
                                stInfoLabelText = string.Format("{0} {1} ({2})", _3sp.Resources.ToolTipTitleName,
                                    APEnvironment.ObjectMgr.GetFullName(this._model.LeftProject.ProjectHandle, node.LeftObjectGuid),
                                    _model.GetFolderPath(obj, out leftFolder));
                            }
                            else
                            {
                                Guid leftFolder;
                                stInfoLabelText = string.Format("{0} {1}", _3sp.Resources.ToolTipTitleFolder, _model.GetFolderPath(obj, out leftFolder));
                            }
                        }
                        // The outer columns never show a tooltip, so the tooltip is hidden below.
                        stToolTipText = string.Empty;
                        stToolTipTitle = string.Empty;
                        origin = new Point(rcViewNode.X + rcViewNode.Width / 2, rcViewNode.Bottom + 1);
                        break;

                    case 1:
                        {
                            Rectangle rcImage;
                            // The middle column holds several state icons; the index of the one
                            // under the mouse picks the tooltip: 0 content, 1 folder, 2 access
                            // rights, 3 properties. Any other index leaves the text empty.
                            int nImage = ProjectDiffViewNodeDiffRenderer.Singleton.GetImageAt(viewNode, 1, e.X, e.Y, out rcImage);
                            switch (nImage)
                            {
                                case 0:
                                    if (Common.IsContentOrNameDifferent(node.DiffState))
                                    {
                                        stToolTipText = Common.IsContentAccepted(node.AcceptState) ? _3sp.Resources.ContentAccepted : _3sp.Resources.ContentDifferent;
                                    }
                                    else if (Common.IsAdded(node.DiffState) && Common.IsContentAccepted(node.AcceptState))
                                    {
                                        stToolTipText = _3sp.Resources.DeletionAccepted;
                                    }
                                    else if (Common.IsDeleted(node.DiffState) && Common.IsContentAccepted(node.AcceptState))
                                    {
                                        stToolTipText = _3sp.Resources.AdditionAccepted;
                                    }
                                    break;

                                case 1:
                                    if (Common.IsFolderDifferent(node.DiffState))
                                    {
                                        stToolTipText = Common.IsFolderAccepted(node.AcceptState) ? _3sp.Resources.FolderAccepted : _3sp.Resources.FolderDifferent;
                                    }
                                    break;

                                case 2:
                                    if (Common.IsAccessRightsDifferent(node.DiffState))
                                    {
                                        stToolTipText = Common.IsAccessRightsAccepted(node.AcceptState) ? _3sp.Resources.AccessRightsAccepted : _3sp.Resources.AccessRightsDifferent;
                                    }
                                    break;

                                case 3:
                                    if (Common.IsPropertiesDifferent(node.DiffState))
                                    {
                                        stToolTipText = Common.IsPropertiesAccepted(node.AcceptState) ? _3sp.Resources.PropertiesAccepted : _3sp.Resources.PropertiesDifferent;
                                    }
                                    break;
                            }
                            // The title is set even when no text was found; in that case the
                            // tooltip is still hidden because the text decides.
                            stToolTipTitle = _3sp.Resources.ToolTipTitleState;
                            stInfoLabelText = string.Empty;
                            origin = new Point(rcImage.X + rcImage.Width / 2, rcImage.Bottom + 1);
                        }
                        break;

                    case 2:
                        if (APEnvironment.ObjectMgr.ExistsObject(this._model.RightProject.ProjectHandle, node.RightObjectGuid))
                        {
                            IMetaObjectStub obj = APEnvironment.ObjectMgr.GetMetaObjectStub(this._model.RightProject.ProjectHandle, node.RightObjectGuid);
                            Debug.Assert(obj != null);

                            Guid rightFolder;
                            stInfoLabelText = string.Format("{0} {1}", _3sp.Resources.ToolTipTitleFolder, _model.GetFolderPath(obj, out rightFolder));
                        }
                        stToolTipText = string.Empty;
                        stToolTipTitle = string.Empty;
                        origin = new Point(rcViewNode.X + rcViewNode.Width / 2, rcViewNode.Bottom + 1);
                        break;
                }

                // Tool tip
                if (!string.IsNullOrEmpty(stToolTipText))
                {
                    // Showing only on a change avoids restarting the tooltip while the mouse moves
                    // within the same icon.
                    if (stToolTipText != _stToolTip || stToolTipTitle != _stToolTipTitle || origin != _toolTipOrigin)
                    {
                        _toolTip.ToolTipTitle = stToolTipTitle;
                        _toolTip.Show(stToolTipText, _diffView.Controls[0], origin);
                    }
                }
                else
                {
                    _toolTip.Hide(_diffView.Controls[0]);
                }

                // Info label
                if (_infoLabel.Text != stInfoLabelText)
                {
                    _infoLabel.Text = stInfoLabelText;
                }

                // The values are stored even after a hide, so returning to the same icon after
                // leaving it shows the tooltip again.
                _stToolTip = stToolTipText;
                _stToolTipTitle = stToolTipTitle;
                _toolTipOrigin = origin;
            }
            catch
            {
                // Errors from hit-testing or object lookups are swallowed and only clear the
                // tooltip and label.
                _toolTip.Hide(_diffView.Controls[0]);
                _infoLabel.Text = string.Empty;
            }
        }

        private void _diffView_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the tree hides the tooltip and clears the label, because MouseMove no longer
            // fires.
            _toolTip.Hide(_diffView.Controls[0]);
            _infoLabel.Text = string.Empty;
        }

		public event EventHandler TreeDoubleClick
		{
			add
			{
				// Subscriptions go straight to the tree view, so handlers receive the tree view as
				// the sender.
				this._diffView.DoubleClick += value;
			}
			remove
			{
				this._diffView.DoubleClick -= value;
			}
		}

		public event EventHandler TreeClick
		{
			add
			{
				// Same forwarding as TreeDoubleClick, for single clicks.
				this._diffView.Click += value;
			}
			remove
			{
				this._diffView.Click -= value;
			}
		}

        internal void MarkAsFailure(Guid leftObjectGuid, Guid rightObjectGuid, IEnumerable<Exception> exceptions)
        {
            // Marked nodes stay expanded in ExpandModifiedNodes and allow CanForwardToObject even
            // without a content difference.
            this._model.MarkAsFailure(leftObjectGuid, rightObjectGuid, exceptions);
        }

        public void SetAllAcceptStates(AcceptState state)
        {
            // The update bracket lets the tree redraw once after all accept states have changed.
            this._diffView.BeginUpdate();
            try
            {
                this._model.SetAllAccepted(state);
            }
            finally
            {
                this._diffView.EndUpdate();
            }
        }

        internal void SetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid, AcceptState state)
        {
            // The node is identified by its pair of left and right guids.
            this._model.SetAcceptState(leftObjectGuid, rightObjectGuid, state);
        }

        internal AcceptState GetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid)
        {
            // Uses the same guid pair lookup as SetAcceptState.
            return this._model.GetAcceptState(leftObjectGuid, rightObjectGuid);
        }

        public bool IsEverythingAccepted()
        {
            // Delegated to the model.
            return this._model.IsEverythingAccepted();
        }

        /// <summary>
        /// Uses the same propagation as AcceptBlock, but the accept value comes from the
        /// DiffAccepted flag of the given state instead of from each node's current state.
        /// </summary>
        public void SetBlockAcceptState(AcceptState state)
        {
            foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
            {
                ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;
                if (node != null)
                {
                    bool bContentOrNameDiff = Common.IsContentOrNameDifferent(node.DiffState);
                    bool bAdded = Common.IsAdded(node.DiffState);
                    bool bDeleted = Common.IsDeleted(node.DiffState);
                    bool bAccepted = state.HasFlag(AcceptState.DiffAccepted);

                    if (bContentOrNameDiff || bAdded || bDeleted)
                    {
                        this.SetModelNodeAccepted(node, !bAccepted, bAdded || bDeleted, bAdded || bDeleted, false);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same branching as AcceptSingle, but the direction is chosen from the
        /// DiffAccepted flag of the given state instead of from each node's current state.
        /// </summary>
        public void SetSingleAcceptState(AcceptState state)
        {
            foreach (TreeTableViewNode viewNode in this._diffView.SelectedNodes)
            {
                ProjectDiffViewNode node = this._diffView.GetModelNode(viewNode) as ProjectDiffViewNode;

                if (node != null)
                {
                    bool bContentOrNameDiff = Common.IsContentOrNameDifferent(node.DiffState);
                    bool bAdded = Common.IsAdded(node.DiffState);
                    bool bDeleted = Common.IsDeleted(node.DiffState);
                    bool bAccepted = state.HasFlag(AcceptState.DiffAccepted);

                    if (bContentOrNameDiff)
                    {
                        this.SetModelNodeAccepted(node, !bAccepted, false, false, true);
                    }
                    else if (bAdded && !bAccepted || bDeleted && bAccepted)
                    {
                        this.SetModelNodeAccepted(node, !bAccepted, false, true, true);
                    }
                    else if (bDeleted && !bAccepted || bAdded && bAccepted)
                    {
                        this.SetModelNodeAccepted(node, !bAccepted, true, false, true);
                    }
                }
            }
        }

        public DiffDisplayMode CurrentDisplayMode
        {
            get
            {
                // Derived from the model's flag, so it changes only through SetDisplayMode.
                return this._model.SingleColumnDisplay ? DiffDisplayMode.SingleColumn : DiffDisplayMode.Default;
            }
        }

        public DiffDisplayMode SupportedDisplayModes
        {
            get
            {
                // The host may offer both modes.
                return DiffDisplayMode.Default | DiffDisplayMode.SingleColumn;
            }
        }

        public void SetDisplayMode(DiffDisplayMode mode)
        {
            this._diffView.BeginUpdate();
            try
            {
                // SingleColumn takes precedence when both flags are set; a mode with neither flag
                // throws before anything changes.
                if (mode.HasFlag(DiffDisplayMode.SingleColumn))
                    this._model.SingleColumnDisplay = true;
                else if (mode.HasFlag(DiffDisplayMode.Default))
                    this._model.SingleColumnDisplay = false;
                else
                    throw new InvalidOperationException();

                // The column layout differs between the two modes, so the widths must be
                // recomputed.
                AdjustColumnWidths();
            }
            finally
            {
                this._diffView.EndUpdate();
            }
        }

        public int? GetAcceptionCount(DiffState state)
        {
            // Delegated to the model for the given diff state.
            return this._model.GetAcceptionCount(state);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the container also disposes the tooltip that was created with it.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and configures the tooltip, info label and tree view with layout suspended, adds
        /// the tree before the label, and wires the mouse handlers that drive the tooltip and
        /// label.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            TD.SandBar.StatusBarItem statusBarItem3;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectDiffView));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._infoLabel = new System.Windows.Forms.Label();
            this._diffView = new _3sctc.TreeTableView();
            statusBarItem3 = new TD.SandBar.StatusBarItem();
            this.SuspendLayout();
            // 
            // statusBarItem3
            // 
            statusBarItem3.ForeColor = System.Drawing.Color.Green;
            resources.ApplyResources(statusBarItem3, "statusBarItem3");
            // 
            // _toolTip
            // 
            this._toolTip.ToolTipTitle = "Beispieltext.";
            // 
            // _infoLabel
            // 
            this._infoLabel.AutoEllipsis = true;
            resources.ApplyResources(this._infoLabel, "_infoLabel");
            this._infoLabel.Name = "_infoLabel";
            // 
            // _diffView
            // 
            this._diffView.BackColor = System.Drawing.SystemColors.Window;
            this._diffView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._diffView, "_diffView");
            this._diffView.DoNotShrinkColumnsAutomatically = false;
            this._diffView.GridLines = false;
            this._diffView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._diffView.HideSelection = false;
            this._diffView.ImmediateEdit = false;
            this._diffView.Indent = 20;
            this._diffView.KeepColumnWidthsAdjusted = false;
            this._diffView.Model = null;
            this._diffView.MultiSelect = true;
            this._diffView.Name = "_diffView";
            this._diffView.OpenEditOnDblClk = false;
            this._diffView.ReadOnly = false;
            this._diffView.Scrollable = true;
            this._diffView.ShowLines = true;
            this._diffView.ShowPlusMinus = true;
            this._diffView.ShowRootLines = true;
            this._diffView.MouseMove += new System.Windows.Forms.MouseEventHandler(this._diffView_MouseMove);
            this._diffView.MouseLeave += new System.EventHandler(this._diffView_MouseLeave);
            // 
            // ProjectDiffView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._diffView);
            this.Controls.Add(this._infoLabel);
            this.Name = "ProjectDiffView";
            this.ResumeLayout(false);
        }
	}
}
