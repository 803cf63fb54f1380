/*
 * Shows two compared node hierarchies in a tree table, either side by side or in a single column,
 * and lets the user step through differences and accept changes. Initialize must run before use:
 * it stores the content provider, registers this view as that provider's parent viewer and builds
 * the model. The tree binds to the model only once the model has nodes and a window handle exists.
 * Accept operations ask the provider responsible for a node, apply the per-node results it returns
 * to the model's accept states and raise change events so rows repaint. DiffGenericNodePair wraps
 * a model node's left and right sides for callers and providers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls.Static;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// View for displaying the contents of two <see cref="IDiffGenericNode"/> hierarchies.
	/// By delegating various tasks to appropriate <see cref="IDiffGenericContentProvider"/> objects, it should be generically usable.
	/// </summary>
	[TypeGuid("{4AB31B8F-5888-43B3-AE11-04940ADFB1AA}")]
	public partial class GenericDiffView : UserControl, IDiffGenericViewer, IEmbeddedDiffViewer3, IEmbeddedDiffViewer2, IEmbeddedDiffViewer
	{
		#region Data
		private string _stLeftLabel;
		private string _stRightLabel;

		/// <summary>
		/// Created in Initialize and null until then, which is why OnLoad and
		/// CheckModelForNodeExpand test it before binding the tree.
		/// </summary>
		private GenericDiffViewModel _model;

		/// <summary>
		/// Default provider for nodes whose first side does not carry its own provider; see
		/// GetEffectiveProvider.
		/// </summary>
		private IDiffGenericContentProvider _contentProvider;

		/// <summary>
		/// Stored and exposed through IgnoreWhitespace and IgnoreComments, while the CanHandle
		/// properties report false.
		/// </summary>
		private bool _ignoreWhitespace;
		private bool _ignoreComments;

		/// <summary>
		/// Fixed in Initialize from the provider's type; while set, CanAcceptBlock and
		/// CanAcceptSingle return false.
		/// </summary>
		private bool _readOnly; 
		#endregion

		#region Constructors and Initialization

		public GenericDiffView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Separate Initialize function because we sometimes need to create this view as part of a "portal"
		/// </summary>
		public void Initialize(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			// Only the provider is checked; null labels are stored as given.
			if (contentProvider == null)
				throw new ArgumentNullException("contentProvider");

			_contentProvider = contentProvider;
			// The provider gets its reference back to this view before the model is built from it.
			_contentProvider.ParentViewer = this;

			_ignoreWhitespace = bIgnoreWhitespace;
			_ignoreComments = bIgnoreComments;

			_stLeftLabel = stLeftLabel;
			_stRightLabel = stRightLabel;
			// A repeated call replaces the model, but the tree picks up a model only when
			// ExpandNodesAndSelectFirst assigns it.
			_model = new GenericDiffViewModel(_contentProvider);

			// Read-only depends solely on whether the provider also implements the read-only
			// provider interface.
			_readOnly = contentProvider is IDiffGenericReadOnlyContentProvider;
		}
		#endregion

		#region IDiffGenericViewer Members

		public IEnumerable<IDiffGenericNodePair> SelectedNodes
		{
			get
			{
				// Each selected tree row is mapped back to its model node and wrapped in a pair
				// holding that node's left and right sides.
				return Fun.Map(
					ttvNode => new DiffGenericNodePair((GenericDiffViewNode)_diffView.GetModelNode(ttvNode)),
					_diffView.SelectedNodes);
			}
		}

		/// <summary>Get the parent of a node</summary>
		public IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			// A node the model does not know is rejected with an exception rather than answered
			// with null.
			GenericDiffViewNode relatedNode = _model.GetNode(node);
			if (relatedNode == null)
				throw new ArgumentException("Parent of unknown node requested", "node");

			// Null here means the model node has no parent, which is distinct from the exception
			// raised for an unknown node.
			if (relatedNode.Parent == null)
				return null;

			return new DiffGenericNodePair((GenericDiffViewNode)relatedNode.Parent);
		}

		public IDiffGenericNodePair GetParentNode(IDiffGenericNodePair nodePair)
		{
			if (nodePair == null)
				throw new ArgumentNullException("node");

			// The left side is preferred and the right is consulted only when the pair has no left
			// node, the same order GetRelatedNode uses.
			if (nodePair.Left != null)
				return GetParentNode(nodePair.Left);

			if (nodePair.Right != null)
				return GetParentNode(nodePair.Right);

			throw new ArgumentException("No node assigned to pair", "nodePair");
		}

		/// <summary>Find the nodes matching an attribute</summary>
		public IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute)
		{
			return _model.FindNodes(stAttribute);
		}

		/// <summary>Get the child nodes of a node</summary>
		public IEnumerable<IDiffGenericNodePair> GetChildren(IDiffGenericNodePair parent)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");

			// Resolved through the left node first, then the right; a pair with neither side
			// throws inside GetRelatedNode.
			GenericDiffViewNode parentRelatedNode = GetRelatedNode(parent);
			if (parentRelatedNode == null)
				throw new ArgumentException("Children of unknown parent requested", "parent");

			return Fun.Map(child => new DiffGenericNodePair(child), parentRelatedNode.ChildNodes);
		}

		public void UpdateContents(bool bOpposeChanges)
		{
			try
			{
				// On any failure the tree is left with no root nodes and the message is shown,
				// instead of keeping a partially rebuilt model or letting the exception reach the
				// caller.
				_model.UpdateContents();
			}
			catch (Exception ex)
			{
				_model.ClearRootNodes();
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		public void Finish(bool bCommit)
		{
			// The commit flag is forwarded unchanged; the provider decides what finishing means.
			_contentProvider.Finish(bCommit);
		}

		#endregion

		#region IEmbeddedDiffViewer3 Members

		public Control EmbeddedControl
		{
			get
			{
				// The control itself is the embedded surface, and Panes returns null, so no
				// separate panes are offered.
				return this;
			}
		}

		public Control[] Panes
		{
			get
			{
				return null;
			}
		}

		#endregion

		#region IDiffGenericViewer Properties

		public bool IgnoreWhitespace { get { return _ignoreWhitespace; } }
		public bool IgnoreComments { get { return _ignoreComments; } }

		#endregion

		#region IDiffGenericViewer Members

		/// --------------------
		/// Operations on  diffs
		/// --------------------

		public bool CanNextDiff
		{
			get
			{
				// Navigation needs exactly one selected node; with none or several, both
				// CanNextDiff and CanPreviousDiff are false.
				GenericDiffViewNode node = SingleSelectedNode;
				return node != null && _model.GetNextDiff(node) != null;
			}
		}

		public void NextDiff()
		{
			// The model searches forward from the current node. If it returns null, the setter
			// ignores that and the selection stays where it is.
			SingleSelectedNode = _model.GetNextDiff(SingleSelectedNode);
		}


		public bool CanPreviousDiff
		{
			get
			{
				GenericDiffViewNode node = SingleSelectedNode;
				return node != null && _model.GetPreviousDiff(node) != null;
			}
		}

		public void PreviousDiff()
		{
			// Same pattern as NextDiff, searching backwards. Callers check CanPreviousDiff first,
			// since the current selection is handed straight to the model.
			SingleSelectedNode = _model.GetPreviousDiff(SingleSelectedNode);
		}


		/// ---------------------------
		/// Operations on single nodes
		/// ---------------------------

		/// <summary>
		/// Can accept the currently selected node if it is accept-able (see AcceptProvider type) and it is different in the two contents
		/// or if it itsef or one of its child nodes in different (so there is something to accept in the whole subtree) AND if the view 
		/// is not read-only
		/// </summary>
		public bool CanAcceptBlock
		{
			get
			{
				if (ReadOnly)
					return false;

				GenericDiffViewNode node = SingleSelectedNode;
				// A node whose DiffState is None is identical on both sides and never offers an
				// accept.
				if (node == null || node.DiffState == DiffState.None)
					return false;

				IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
				Debug.Assert(effectiveProvider != null, "effectiveProvider != null");

				// Block accept is optional: a provider without the block interface makes this
				// false, and CanAcceptSingle then decides.
				IDiffGenericContentProviderBlockAccept blockAcceptProvider = effectiveProvider as IDiffGenericContentProviderBlockAccept;
				if (blockAcceptProvider == null)
					return false;

				return blockAcceptProvider.CanAcceptBlock(new DiffGenericNodePair(node));
			}
		}

		public void AcceptBlock()
		{
			GenericDiffViewNode node = SingleSelectedNode;
			Debug.Assert(node != null, "node != null");

			IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
			Debug.Assert(effectiveProvider != null, "effectiveProvider != null");

			IDiffGenericContentProviderBlockAccept blockAcceptProvider = effectiveProvider as IDiffGenericContentProviderBlockAccept;
			Debug.Assert(blockAcceptProvider != null, "blockAcceptProvider != null");

			// The action toggles. The target is the opposite of the selected node's current
			// content-accepted flag, and every node the provider reports gets that same target.
			bool bAccept = !node.AcceptState.IsContentAccepted();

			try
			{
				// BeginUpdate pairs with EndUpdate in the finally block, so the tree redraws once
				// after all nodes change, even when the provider throws.
				_diffView.BeginUpdate();
				// The provider returns the nodes it changed, each with a flag telling whether the
				// new state should also be pushed down to all descendants of that node.
				foreach (KeyValuePair<IDiffGenericNodePair, bool> pair in blockAcceptProvider.AcceptBlock(new DiffGenericNodePair(node)))
				{
					// Each returned pair is located in the model through its left node, or through
					// its right node when left is null.
					IDiffGenericNode diffNode = pair.Key.Left ?? pair.Key.Right;
					Debug.Assert(diffNode != null, "diffNode != null");
					GenericDiffViewNode dataNode = _model.GetNode(diffNode);
					SetNodeAcceptState(dataNode, dataNode.AcceptState.SetContentAccepted(bAccept), pair.Value);
				}
			}
			catch (Exception ex)
			{
				// The error is shown to the user, and nodes updated before the failure keep their
				// new state.
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				_diffView.EndUpdate();
			}
		}


		/// <summary>
		/// Can accept a single node if it is accept-able (see AcceptProvider type) and it is different in the two contents
		/// or if it itsef or one of its child nodes in different (so there is something to accept in the whole subtree) AND if the view is not read-only
		/// </summary>
		public bool CanAcceptSingle
		{
			get
			{
				if (ReadOnly)
					return false;

				GenericDiffViewNode node = SingleSelectedNode;
				if (node == null || node.DiffState == DiffState.None)
					return false;

				// Block and single accept exclude each other: whenever a block accept is possible,
				// single accept reports false.
				if (CanAcceptBlock)
					return false;

				IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
				Debug.Assert(effectiveProvider != null, "effectiveProvider != null");
				return effectiveProvider.CanAcceptSingle(new DiffGenericNodePair(node));
			}
		}

		public void AcceptSingle()
		{
			GenericDiffViewNode node = SingleSelectedNode;
			Debug.Assert(node != null, "node != null");

			IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
			Debug.Assert(effectiveProvider != null, "effectiveProvider != null");

			try
			{
				// The provider acts first. The accept state toggles only if the provider returns
				// without throwing, and its return value decides whether descendants follow.
				bool bTakenOver = effectiveProvider.AcceptSingle(new DiffGenericNodePair(node));
				bool bAccept = !node.AcceptState.IsContentAccepted();
				SetNodeAcceptState(node, node.AcceptState.SetContentAccepted(bAccept), bTakenOver);
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// ---------------------------
		/// Operations on all opposed changes
		/// ---------------------------

		public bool CanAcceptProperties { get { return false; } }
		public void AcceptProperties() { }
		public bool CanOpposeChanges { get { return false; } }

		/// ---------------------------
		/// Getting information
		/// ---------------------------

		public string LeftLabel
		{
			get { return _stLeftLabel; }
		}

		public string RightLabel
		{
			get { return _stRightLabel; }
		}

		public bool CanHandleIgnoreWhitespace
		{
			get { return false; }
		}

		public bool CanHandleIgnoreComments
		{
			get { return false; }
		}

		public bool CanHandleIgnoreProperties
		{
			get { return false; }
		}

		public int AdditionsCount
		{
			get
			{
				return _model.AdditionsCount;
			}
		}

		public int DeletionsCount
		{
			get
			{
				return _model.DeletionsCount;
			}
		}

		public int ChangesCount
		{
			get
			{
				return _model.ChangesCount;
			}
		}

		public bool IsDirty()
		{
			// The view keeps no dirty flag of its own and asks the provider instead.
			return _contentProvider.IsDirty();
		}
		#endregion

		/// <summary>
		/// this override is used to handle the delay-loading of the tree. The tree must be handled as soon as it's handle is created
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Filling the tree needs both model nodes and a handle. If either is missing now,
			// CheckModelForNodeExpand retries on every idle cycle.
			if (_model != null && _model.Sentinel.HasChildren && IsHandleCreated)
				ExpandNodesAndSelectFirst();
			else
				Application.Idle += new EventHandler(CheckModelForNodeExpand);
		}

		/// <summary>
		/// Depending on the state of a node (new, modified or deleted), it may be the responsibility of a different provider to trigger operations
		/// on that node than the one that generated the tree <n> The task of this function is to provide that correct provider which should
		/// be the provider, that generated the first (see LeftNode,RightNode) node in the node pair.
		/// </summary>
		private IDiffGenericContentProviderBase GetEffectiveProvider(GenericDiffViewNode node)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(node.LeftNode != null || node.RightNode != null, "node.LeftNode != null || node.RightNode != null");

			// The left node wins when both sides exist, so a modified node uses the left side's
			// provider; an added or deleted node with one side uses that side.
			IDiffGenericNode firstNode = node.LeftNode ?? node.RightNode;
			Debug.Assert(firstNode != null, "firstNode != null");

			// Nodes that carry no provider fall back to the provider given to Initialize.
			IDiffGenericNodeWithProvider nodeWithProvider = firstNode as IDiffGenericNodeWithProvider;
			if (nodeWithProvider == null)
				return _contentProvider;
			else
				return nodeWithProvider.Provider;
		}

		/// <summary>Recursive Function to adjust a state with all dependent children</summary>
		private void SetNodeAcceptState(GenericDiffViewNode node, AcceptState state, bool recursive)
		{
			Debug.Assert(node != null, "node != null");

			// The node is set before its children but raises its change event after them, so with
			// recursion a parent's event comes after all of its descendants' events.
			node.AcceptState = state;
			// Without recursion only this node changes, even if it has children.
			if (recursive)
				for (int i = 0; i < node.ChildCount; i++)
					SetNodeAcceptState((GenericDiffViewNode)node.GetChild(i), state, true);
			// The event carries the parent and the node's index in it, so the tree can refresh
			// just that row.
			_model.RaiseChanged(new TreeTableModelEventArgs(node.Parent, node.IndexInParent, node));
		}

		/// <summary>Expands the tree once the model has nodes and the handle is created</summary>
		private void CheckModelForNodeExpand(object sender, EventArgs e)
		{
			// Same readiness test as OnLoad. Once it passes, the handler unsubscribes, so the tree
			// is filled only once.
			if (_model != null && _model.Sentinel.HasChildren && IsHandleCreated)
			{
				ExpandNodesAndSelectFirst();
				// Removing with a new delegate works because delegates for the same method on the
				// same instance compare equal.
				Application.Idle -= new EventHandler(CheckModelForNodeExpand);
			}
			else if (IsDisposed)
			{
				// A disposed view drops the handler too, so Application.Idle stops referencing it.
				Application.Idle -= new EventHandler(CheckModelForNodeExpand);
			}
		}

		/// <summary>Expand the first level</summary>
		private void ExpandNodesAndSelectFirst()
		{
			Debug.Assert(_model != null);
			// This is the only place where the tree is bound to the model.
			_diffView.Model = _model;

			// Expansion covers every top-level node, not just the first.
			for (int i = 0; i < _model.Sentinel.ChildCount; i++)
			{
				GenericDiffViewNode nodeToExpand = (GenericDiffViewNode)_model.Sentinel.GetChild(i);
				ExpandIfModifiedRecursively(nodeToExpand);
			}

			// Callers have already confirmed that the sentinel has children, so child zero exists;
			// its view node may still be null, which is checked.
			TreeTableViewNode firstNode = _diffView.GetViewNode(_model.Sentinel.GetChild(0));
			if (firstNode != null)
			{
				firstNode.Selected = true;

				// A differing first node is selected directly. Otherwise selection moves to the
				// next difference if one exists, or stays on the first node when there is none.
				if (IsDifferent(firstNode))
					SingleSelectedNode = (GenericDiffViewNode)_diffView.GetModelNode(firstNode);
				else if (CanNextDiff)
					NextDiff();
			}

			AdjustColumnWidths();
		}

		/// <summary>check whether the contents of the single node is different</summary>
		private bool IsDifferent(TreeTableViewNode node)
		{
			Debug.Assert(node != null, "node != null");

			GenericDiffViewNode data = (GenericDiffViewNode)_diffView.GetModelNode(node);
			return !data.DiffState.IsEqual();
		}

		/// <summary>Iterates recursively and expands modified nodes</summary>
		private bool ExpandIfModifiedRecursively(GenericDiffViewNode dataNode)
		{
			// Post-order walk. Because the compound OR does not short-circuit, every child is
			// visited and all changed branches open. Example: A holds B, which holds a changed C;
			// C expands, then B because C returned true, then A.
			bool bExpand = false;
			foreach (GenericDiffViewNode dataChildNode in dataNode.ChildNodes)
				bExpand |= ExpandIfModifiedRecursively(dataChildNode);

			// A node with unchanged content but a changed descendant still expands, so the change
			// is visible.
			bExpand |= dataNode.DiffState.IsAnythingChanged();

			if (bExpand)
			{
				TreeTableViewNode viewNode = _diffView.GetViewNode(dataNode);
				viewNode.Expand();
			}
			return bExpand;
		}

		/// <summary>Calculate the column widths</summary>
		private void AdjustColumnWidths()
		{
			// Nothing is sized before a handle exists or before any columns exist; OnSizeChanged
			// and SetDisplayMode call this again later.
			if (!IsHandleCreated || _diffView.Columns.Count == 0)
				return;

			// Example with a 600-pixel tree, a 17-pixel scrollbar and a 2-pixel 3D border: the
			// single column gets 600 - 17 - 4 = 579.
			if (_model.SingleColumnDisplay)
			{
				Trace.Assert(_diffView.Columns.Count == 1, "ColumnCount");
				// remove border width and the width of the vscrollbar (space is reserved already)
				_diffView.Columns[0].Width = _diffView.Width
					- SystemInformation.VerticalScrollBarWidth
					- 2 * SystemInformation.Border3DSize.Width;
			}
			else
			{
				Trace.Assert(_diffView.Columns.Count == 2, "ColumnCount");
				// With the same numbers in split mode, the first column gets 300 and the second
				// 300 - 17 - 4 = 279. An odd width such as 601 still gives 300 each through
				// integer division, leaving one pixel unassigned.
				int nTreeWidth = _diffView.Width;
				// divide evenly
				_diffView.Columns[0].Width = nTreeWidth / 2;
				// use remaining part including scrollbar for second column
				_diffView.Columns[1].Width = nTreeWidth / 2
					- SystemInformation.VerticalScrollBarWidth
					- 2 * SystemInformation.Border3DSize.Width;
			}
		}

		/// <summary>recalculates the column widths</summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Columns are re-fitted on every resize; the method returns early while no handle
			// exists.
			AdjustColumnWidths();
		}

		/// <summary>
		/// Return the currently selected node, or null, if no node is selected (<see cref="GenericDiffViewNode"/> )
		/// </summary>
		private GenericDiffViewNode SingleSelectedNode
		{
			get
			{
				// Exactly one selected row is required; zero or several selections give null,
				// which disables the single-node operations.
				if (_diffView.SelectedNodes.Count == 1)
					return _diffView.GetModelNode(_diffView.SelectedNodes[0]) as GenericDiffViewNode;
				else
					return null;
			}
			set
			{
				// Null, and nodes without a view row, are ignored, so the current selection is
				// kept.
				if (value != null)
				{
					TreeTableViewNode viewNode = _diffView.GetViewNode(value);
					if (viewNode != null)
					{
						// Clearing first leaves a single selection, so the getter returns this
						// node afterwards.
						_diffView.DeselectAll();
						viewNode.Selected = true;
						viewNode.Focus(0);
						viewNode.EnsureVisible(0);
					}
				}
			}
		}

		/// <summary>Helper function to get the node related to a nodepair (if nodepair.left != null go on with left etc.)</summary>
		private GenericDiffViewNode GetRelatedNode(IDiffGenericNodePair nodePair)
		{
			Debug.Assert(nodePair != null, "nodePair != null");

			if (nodePair.Left != null)
				return _model.GetNode(nodePair.Left);

			if (nodePair.Right != null)
				return _model.GetNode(nodePair.Right);

			throw new ArgumentException("No node assigned to pair", "nodePair");
		}

		/// <summary>Tree needs to be cleared explicitly before being destroyed</summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// The tree is emptied before the base handler runs, while its handle still exists.
			_diffView.Clear();
			base.OnHandleDestroyed(e);
		}

		#region Operations on everything

		public void SetAllAcceptStates(AcceptState desiredState)
		{
			// One target state is applied to all root nodes and their subtrees within a single
			// update. An error stops the walk, keeps the nodes changed so far and is shown to the
			// user.
			try
			{
				_diffView.BeginUpdate();
				foreach (GenericDiffViewNode rootNode in _model.RootNodes)
					SetAllAcceptStatesRecursively(rootNode, desiredState);
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				_diffView.EndUpdate();
			}
		}

		private void SetAllAcceptStatesRecursively(GenericDiffViewNode node, AcceptState desiredState)
		{
			// Nodes whose DiffState is None are skipped, but their children are still visited.
			if (node.DiffState != DiffState.None)
			{
				bool bIsAccepted = node.AcceptState.IsContentAccepted();
				bool bDesiredAccepted = desiredState.IsContentAccepted();
				// Only nodes whose flag differs from the target are touched. This also skips
				// descendants already set by an earlier block accept in the same walk.
				if (bIsAccepted != bDesiredAccepted)
				{
					IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
					Debug.Assert(effectiveProvider != null, "effectiveProvider != null");
					DiffGenericNodePair pair = new DiffGenericNodePair(node);
					IDiffGenericContentProviderBlockAccept blockAcceptProvider = effectiveProvider as IDiffGenericContentProviderBlockAccept;

					// Block accept is preferred when available and single accept is the fallback;
					// a node that allows neither keeps its state.
					if (blockAcceptProvider != null && blockAcceptProvider.CanAcceptBlock(pair))
					{
						foreach (KeyValuePair<IDiffGenericNodePair, bool> entry in blockAcceptProvider.AcceptBlock(pair))
						{
							IDiffGenericNode diffNode = entry.Key.Left ?? entry.Key.Right;
							Debug.Assert(diffNode != null, "diffNode != null");
							GenericDiffViewNode dataNode = _model.GetNode(diffNode);
							SetNodeAcceptState(dataNode, dataNode.AcceptState.SetContentAccepted(bDesiredAccepted), entry.Value);
						}
					}
					else if (effectiveProvider.CanAcceptSingle(pair))
					{
						bool bTakenOver = effectiveProvider.AcceptSingle(pair);
						SetNodeAcceptState(node, node.AcceptState.SetContentAccepted(bDesiredAccepted), bTakenOver);
					}
				}
			}

			// Children are walked even after a block accept, so the state check above is what
			// prevents the same change from being applied twice.
			foreach (GenericDiffViewNode child in node.ChildNodes)
				SetAllAcceptStatesRecursively(child, desiredState);
		}
		#endregion

		#region Embedded Diff Viewer 2 Members

		/// <summary>
		/// Unlike AcceptBlock, this applies an explicit target instead of toggling, and returns
		/// early when the selected node already matches it.
		/// </summary>
		public void SetBlockAcceptState(AcceptState desiredState)
		{
			GenericDiffViewNode node = SingleSelectedNode;
			Debug.Assert(node != null, "node != null");

			bool bIsAccepted = node.AcceptState.IsContentAccepted();
			bool bDesiredAccepted = desiredState.IsContentAccepted();
			if (bIsAccepted == bDesiredAccepted)
				return;

			IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
			Debug.Assert(effectiveProvider != null, "effectiveProvider != null");

			IDiffGenericContentProviderBlockAccept blockAcceptProvider = effectiveProvider as IDiffGenericContentProviderBlockAccept;
			// Precondition: the effective provider implements block accept, which callers confirm
			// through CanAcceptBlock.
			Debug.Assert(blockAcceptProvider != null, "blockAcceptProvider != null");

			try
			{
				_diffView.BeginUpdate();
				foreach (KeyValuePair<IDiffGenericNodePair, bool> pair in blockAcceptProvider.AcceptBlock(new DiffGenericNodePair(node)))
				{
					IDiffGenericNode diffNode = pair.Key.Left ?? pair.Key.Right;
					Debug.Assert(diffNode != null, "diffNode != null");
					GenericDiffViewNode dataNode = _model.GetNode(diffNode);
					SetNodeAcceptState(dataNode, dataNode.AcceptState.SetContentAccepted(bDesiredAccepted), pair.Value);
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				_diffView.EndUpdate();
			}
		}

		/// <summary>
		/// Single-node counterpart of SetBlockAcceptState: explicit target, early return when the
		/// node already matches, and the provider's result decides whether descendants follow.
		/// </summary>
		public void SetSingleAcceptState(AcceptState desiredState)
		{
			GenericDiffViewNode node = SingleSelectedNode;
			Debug.Assert(node != null, "node != null");

			bool bIsAccepted = node.AcceptState.IsContentAccepted();
			bool bDesiredAccepted = desiredState.IsContentAccepted();
			if (bIsAccepted == bDesiredAccepted)
				return;

			IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
			Debug.Assert(effectiveProvider != null, "effectiveProvider != null");

			try
			{
				bool bTakenOver = effectiveProvider.AcceptSingle(new DiffGenericNodePair(node));
				SetNodeAcceptState(node, node.AcceptState.SetContentAccepted(bDesiredAccepted), bTakenOver);
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		public DiffDisplayMode CurrentDisplayMode
		{
			get
			{
				if (_model.SingleColumnDisplay)
					return DiffDisplayMode.SingleColumnView;
				else
					return DiffDisplayMode.SplitView;
			}
		}

		public DiffDisplayMode SupportedDisplayModes
		{
			get { return DiffDisplayMode.SplitView | DiffDisplayMode.SingleColumnView; }
		}

		public void SetDisplayMode(DiffDisplayMode mode)
		{
			_diffView.BeginUpdate();
			try
			{
				// If both flags are set, single-column wins. With neither, the model is left
				// unchanged and InvalidOperationException is raised, though EndUpdate still runs.
				if (mode.HasFlag(DiffDisplayMode.SingleColumnView))
					_model.SingleColumnDisplay = true;
				else if (mode.HasFlag(DiffDisplayMode.SplitView))
					_model.SingleColumnDisplay = false;
				else
					throw new InvalidOperationException();
				// AdjustColumnWidths expects exactly one column in single-column mode and two in
				// split mode.
				AdjustColumnWidths();
			}
			finally
			{
				_diffView.EndUpdate();
			}
		}

		public AcceptState? CurrentAcceptState
		{
			get
			{
				GenericDiffViewNode node = SingleSelectedNode;
				// Null signals that there is no single selection, as opposed to any real accept
				// state.
				if (node == null)
					return null;
				return node.AcceptState;
			}
		}

		public DiffState? CurrentDiffState
		{
			get
			{
				GenericDiffViewNode node = SingleSelectedNode;
				if (node == null)
					return null;
				return node.DiffState;
			}
		}

		#endregion

		#region Embedded Diff Viewer 3 Members

		public int? GetAcceptionCount(DiffState state = DiffState.All)
		{
			return _model.GetAcceptionCount(state);
		}

		public bool IsEverythingAccepted()
		{
			return _model.IsEverythingAccepted();
		}

		#endregion

		public bool ReadOnly
		{
			get { return _readOnly; }
		}
	}

	/// <summary>
	/// Captures a model node's two sides when constructed; later changes to that model node's sides
	/// are not reflected in the pair.
	/// </summary>
	class DiffGenericNodePair : IDiffGenericNodePair
	{
		private IDiffGenericNode _left;
		private IDiffGenericNode _right;

		internal DiffGenericNodePair(GenericDiffViewNode node)
		{
			Debug.Assert(node != null, "node != null");
			_left = node.LeftNode;
			_right = node.RightNode;
		}

		public IDiffGenericNode Left
		{
			get { return _left; }
		}

		public IDiffGenericNode Right
		{
			get { return _right; }
		}
	}
}
