/*
 * Builds a two-column tree-table of differences between a left tree and a right tree taken from an
 * IDiffGenericContentProvider, and answers navigation and acceptance queries over the result.
 * UpdateContents resets the counters, clears the roots and fetches both trees. CreateDiffTree then
 * chooses, level by level, one of three pairing strategies: positional pairing that recurses into
 * every pair, a sequence diff through DiffEngine, or positional pairing that can hide equal rows.
 * Each strategy creates GenericDiffViewNode rows and attaches them with AddNode, while
 * MarkAndAddSubtree copies whole one-sided subtrees. Navigation walks the parent links and stored
 * child indexes of those rows in pre-order.
 */
namespace PELTELOR.ElreVia.ProjectCompare
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Controls.Controls;

	#endregion

	/// <summary>
	/// Model for comparing the given contents.
	/// </summary>
	internal class GenericDiffViewModel : DefaultTreeTableModel
	{
	    /// <summary>
	    /// Totals of added, deleted and changed rows, reset by UpdateContents; they include
	    /// descendant rows counted in MarkAndAddSubtree, not only the top row of each difference.
	    /// </summary>
	    private int _nAdditionsCount;
	    private int _nDeletionsCount;
	    private int _nChangesCount;
	    private readonly IDiffGenericContentProvider _contentProvider;
	    private bool _bSingleColumn;

	    internal GenericDiffViewModel(IDiffGenericContentProvider contentProvider)
        {
            Debug.Assert(contentProvider != null, "contentProvider != null");

            _contentProvider = contentProvider;

            // The flag starts false, so a new model always ends up with two columns: the first one
            // created here, and the indented second one added by the next branch.
            SynchronizeColumns();
        }

	    private void SynchronizeColumns()
	    {
            // The first column, using the NoIndent renderer, is created only once; the second
            // column, using the Indent renderer, exists only in two-column mode.
            if (ColumnCount == 0)
            {
                AddColumn(String.Empty, HorizontalAlignment.Left, GenericDiffViewNodeRenderer.NoIndent, NoopTreeTableViewEditor.Singleton, false);
            }

            // Removing the last column assumes there are never more than two columns.
            if (SingleColumnDisplay && ColumnCount == 2)
            {
                RemoveColumn(ColumnCount - 1);
            }
            else if (ColumnCount == 1 && !SingleColumnDisplay)
            {
                AddColumn(String.Empty, HorizontalAlignment.Left, GenericDiffViewNodeRenderer.Indent, NoopTreeTableViewEditor.Singleton, false);
            }
	    }

        internal bool SingleColumnDisplay
        {
            get
            {
                return _bSingleColumn;
            }
            set
            {
                // Columns are resynchronized only on a real change, so setting the same value
                // twice does nothing.
                if (value != _bSingleColumn)
                {
                    _bSingleColumn = value;
                    SynchronizeColumns();
                }
            }
        }

	    internal void UpdateContents()
	    {
	        _nAdditionsCount = 0;
	        _nDeletionsCount = 0;
	        _nChangesCount = 0;
	        // Clearing before the rebuild keeps the rows and the counters in step with the new
	        // trees.
	        ClearRootNodes();
		        
            IDiffGenericNode leftTree, rightTree;
            // A provider that implements the combined interface supplies both trees in one call;
            // otherwise left and right are fetched with two separate calls.
            IDiffGenericContentProviderCombinedTreeCall optResultSource = _contentProvider as IDiffGenericContentProviderCombinedTreeCall;
	        if (optResultSource != null)
	        {
                KeyValuePair<IDiffGenericNode, IDiffGenericNode> trees = optResultSource.GetTrees();
                leftTree = trees.Key;
                rightTree = trees.Value;
            }
            else
            {
                leftTree = _contentProvider.GetLeftTree();
                rightTree = _contentProvider.GetRightTree();
            }

            // A null parent makes the top-level rows roots under Sentinel, and a null override
            // lets every row take the state that the comparison finds.
            CreateDiffTree(null, leftTree, rightTree, null);

            // Listeners are notified once, after the whole tree is built, with no specific parent,
            // index or node.
            RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
		}

        internal int AdditionsCount {
            get { return _nAdditionsCount; }
        }

        internal int DeletionsCount {
            get { return _nDeletionsCount; }
        }

        internal int ChangesCount
        {
            get { return _nChangesCount; }
        }

	    /// <summary>
	    /// Only the left node's type decides the strategy, so both sides are expected to be of the
	    /// same kind; when overrideState is non-null, it replaces the computed state of the rows
	    /// built at this level.
	    /// </summary>
	    private void CreateDiffTree(GenericDiffViewNode parentNode, IDiffGenericNode left, IDiffGenericNode right,
	        DiffState? overrideState)
        {
            Debug.Assert(left != null && right != null);
            
            IList<IDiffGenericNode> leftNodes = left.ChildNodes;
            IList<IDiffGenericNode> rightNodes = right.ChildNodes;
            Debug.Assert(leftNodes != null);
            Debug.Assert(rightNodes != null);

            // The checks run in priority order: replaceable children first, then list or
            // list-comparison nodes, and simple positional pairing otherwise.
            if (left is IDiffGenericNodeWithReplacableChildren)
            {
                CreateFixedListDiffTree(parentNode, leftNodes, rightNodes, overrideState);
            }
            else if (left is IDiffGenericListNode || left is IDiffGenericListComparisonChildrenNode)
            {
                // isListComparison is true only for IDiffGenericListNode, so
                // list-comparison-children nodes are diffed without VirtualIndex numbering.
                CreateOpposingDiffTree(parentNode, leftNodes, rightNodes, left is IDiffGenericListNode,
                    left is IDiffGenericListComparisonDisableOpposeChanges, overrideState);
            }
            else
            {
                CreateSimpleDiffTree(parentNode, leftNodes, rightNodes, overrideState);
            }
        }

        /// <summary>
        /// Adapts node comparison for DiffEngine: equality comes from EqualsFlat and hashing from
        /// GetString, and none of the ignore flags are used.
        /// </summary>
        private class OpposingNodeComparer : IDiffComparer
        {
            internal static readonly OpposingNodeComparer Singleton = new OpposingNodeComparer();

            public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments,
                bool bIgnoreProperties)
            {
                // Let Nodes decide themselves:
                IDiffGenericNode leftNode = leftItem as IDiffGenericNode;
                IDiffGenericNode rightNode = rightItem as IDiffGenericNode;
                // Two null items count as equal.
                if (leftNode == null && rightNode == null)
                {
                    // List comparison children only
                    return true;
                }
                return leftNode.EqualsFlat(rightNode);
            }

            public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
            {
                IDiffGenericNode node = item as IDiffGenericNode;
                // A null item hashes to 0.
                if (node == null)
                {
                    return 0;
                }
                return node.GetString().GetHashCode();
            }
        }

	    /// <summary>
	    /// Pairs children by position up to the longer list, so extra items become one-sided rows.
	    /// Example: left has 3 children and right has 1; index 0 is compared, and indexes 1 and 2
	    /// become Added rows whose subtrees are copied from the left.
	    /// </summary>
	    private void CreateFixedListDiffTree(GenericDiffViewNode parentNode, IList<IDiffGenericNode> leftNodes,
	        IList<IDiffGenericNode> rightNodes, DiffState? overrideState)
        {
            Debug.Assert(leftNodes != null, "leftNodes != null");
            Debug.Assert(rightNodes != null, "rightNodes != null");

            for (int j = 0; j < Math.Max(leftNodes.Count, rightNodes.Count); j++)
            {
                GenericDiffViewNode newNode;
                if (j < leftNodes.Count && j < rightNodes.Count)
                {
                    if (leftNodes[j].EqualsFlat(rightNodes[j]))
                    {
                        // Node present and unchanged in left, right and both (in the same order)
                        newNode = new GenericDiffViewNode(this, parentNode, leftNodes[j],
                            rightNodes[j], EffectiveDiffState(DiffState.Unchanged, overrideState),
                            IndexInParent(parentNode));
                        // Equal pairs recurse with a null override, so their descendants get their
                        // own computed states even when the caller passed an override.
                        CreateDiffTree(newNode, leftNodes[j], rightNodes[j], null);
                        AddNode(parentNode, newNode);
                    }
                    else
                    {
                        // Node present and changed in left, right and both (in the same order)
                        newNode = new GenericDiffViewNode(this, parentNode, leftNodes[j],
                            rightNodes[j], EffectiveDiffState(DiffState.Changed, overrideState),
                            IndexInParent(parentNode));
                        // Changed pairs force Changed on every descendant row built by the
                        // recursion.
                        CreateDiffTree(newNode, leftNodes[j], rightNodes[j], DiffState.Changed);
                        _nChangesCount++;
                        AddNode(parentNode, newNode);
                    }
                }
                else if (j < leftNodes.Count && j >= rightNodes.Count)
                {
                    // Node added in left
                    newNode = new GenericDiffViewNode(this, parentNode, leftNodes[j], null,
                        EffectiveDiffState(DiffState.Added, overrideState), IndexInParent(parentNode));
                    // Added means the item exists only on the left; the row's right slot stays
                    // null, and its children are copied from the left subtree.
                    MarkAndAddSubtree(newNode, leftNodes[j], DiffState.Added, overrideState);
                    AddNode(parentNode, newNode);
                    _nAdditionsCount++;
                }
                else if (j >= leftNodes.Count && j < rightNodes.Count)
                {
                    // Node added in right
                    newNode = new GenericDiffViewNode(this, parentNode, null, rightNodes[j],
                        EffectiveDiffState(DiffState.Removed, overrideState), IndexInParent(parentNode));
                    // Removed means the item exists only on the right; the row's left slot stays
                    // null.
                    MarkAndAddSubtree(newNode, rightNodes[j], DiffState.Removed, overrideState);
                    AddNode(parentNode, newNode);
                    _nDeletionsCount++;
                }
                else
                {
                    Debug.Fail("Unexpected");
                }
            }
        }

	    /// <summary>
	    /// Aligns the two child lists with DiffEngine, so inserted or deleted items do not shift
	    /// the pairing of the items that follow, as they would with positional pairing.
	    /// </summary>
	    private void CreateOpposingDiffTree(GenericDiffViewNode parentNode, IList<IDiffGenericNode> leftNodes, IList<IDiffGenericNode> rightNodes,
	        bool isListComparison, bool disableOpposeChanges, DiffState? overrideState)
	    {
            Debug.Assert(leftNodes != null, "leftNodes != null");
            Debug.Assert(rightNodes != null, "rightNodes != null");

	        DiffEngine diffEngine = new DiffEngine();
	        // Both lists are passed to the engine together with the viewer's whitespace and
	        // comment settings, false for the properties flag, and the negation of
	        // disableOpposeChanges as the last argument.
	        IDiffItem[] diffList = diffEngine.Compare(SaveCastToNonGenericList(leftNodes), SaveCastToNonGenericList(rightNodes),
	            OpposingNodeComparer.Singleton, _contentProvider.ParentViewer.IgnoreWhitespace,
	            _contentProvider.ParentViewer.IgnoreComments, false, !disableOpposeChanges);

	        GenericDiffViewNode newNode;
	        int nIndex = 0;
	        foreach (IDiffItem diffItem in diffList)
            {
                if (isListComparison)
                {
                    // In list comparisons, both members of a diff item get that item's position as
                    // VirtualIndex, so left and right members that are aligned share the same
                    // number. Example: the third diff item sets VirtualIndex 2 on both of its
                    // sides.
                    Debug.Assert(diffItem.LeftItem == null || diffItem.LeftItem is IDiffGenericListMemberNode, "diffItem.LeftItem == null || diffItem.LeftItem is IDiffGenericListMemberNode");
                    Debug.Assert(diffItem.RightItem == null || diffItem.RightItem is IDiffGenericListMemberNode, "diffItem.RightItem == null || diffItem.RightItem is IDiffGenericListMemberNode");
                    IDiffGenericListMemberNode leftMember = (IDiffGenericListMemberNode) diffItem.LeftItem;
                    IDiffGenericListMemberNode rightMember = (IDiffGenericListMemberNode)diffItem.RightItem;
                    if (leftMember != null)
                    {
                        leftMember.VirtualIndex = nIndex;
                    }
                    if (rightMember != null)
                    {
                        rightMember.VirtualIndex = nIndex;
                    }
                }
                // The counter advances for every diff item, including one-sided items, so
                // VirtualIndex follows the aligned sequence and not either source list.
                nIndex++;

	            IDiffGenericNode optLeftNode = (IDiffGenericNode)diffItem.LeftItem; // because of generic support in diff function this cast is safe
	            IDiffGenericNode optRightNode = (IDiffGenericNode)diffItem.RightItem;
	            DiffState ds = diffItem.DiffState;
                // A MaybeChanged item with only one side is reclassified as Added or Removed; with
                // both sides present it stays MaybeChanged.
                if (ds == DiffState.MaybeChanged)
                {
                    if (optLeftNode == null && optRightNode != null)
                    {
                        ds = DiffState.Removed;
                    }
                    else if (optLeftNode != null && optRightNode == null)
                    {
                        ds = DiffState.Added;
                    }
                }

                switch (ds)
	            {
	                case DiffState.Unchanged:
	                case DiffState.MaybeChanged:
	                    newNode = new GenericDiffViewNode(this, parentNode, optLeftNode, optRightNode,
	                        EffectiveDiffState(ds, overrideState), IndexInParent(parentNode));
	                    // MaybeChanged rows recurse like Unchanged rows, but each one adds to the
	                    // change count.
	                    CreateDiffTree(newNode, optLeftNode, optRightNode, overrideState);
                        AddNode(parentNode, newNode);
                        if (ds == DiffState.MaybeChanged) _nChangesCount++;
	                    break;

	                case DiffState.Added:
                        newNode = new GenericDiffViewNode(this, parentNode, optLeftNode, optRightNode,
                            EffectiveDiffState(ds, overrideState), IndexInParent(parentNode));
                        // The subtree of an Added row is copied from the left node, and that of a
                        // Removed row from the right node.
                        MarkAndAddSubtree(newNode, optLeftNode, DiffState.Added, overrideState);
                        AddNode(parentNode, newNode);
                        _nAdditionsCount++;
	                    break;

	                case DiffState.Removed:
                        newNode = new GenericDiffViewNode(this, parentNode, optLeftNode, optRightNode,
                            EffectiveDiffState(ds, overrideState), IndexInParent(parentNode));
                        MarkAndAddSubtree(newNode, optRightNode, DiffState.Removed, overrideState);
                        AddNode(parentNode, newNode);
                        _nDeletionsCount++;
	                    break;

	                default:
	                    Debug.Fail("Unexpected DiffState: " + ds);
	                    break;
	            }
	        }
	    }

	    /// <summary>
	    /// Example: a computed state of Changed with an override of Removed yields Removed; with a
	    /// null override it yields Changed.
	    /// </summary>
	    private static DiffState EffectiveDiffState(DiffState diffState, DiffState? overrideDiffState) {
            return overrideDiffState != null ? overrideDiffState.Value: diffState;
        }

	    /// <summary>
	    /// Reuses the list itself when it also implements the non-generic IList; otherwise it
	    /// copies the elements into an ArrayList presized to the same count.
	    /// </summary>
	    private IList SaveCastToNonGenericList<T>(IList<T> list) {
            Debug.Assert(list != null, "list != null");
	        IList optResult = list as IList;
            if (optResult != null) return optResult;
            ArrayList result = new ArrayList(list.Count);
	        foreach (T val in list) {
                result.Add(val);
            }
	        return result;
	    }

        /// <summary>
        /// Pairs children by position only up to the shorter list, then appends the remainder of
        /// the longer list as one-sided rows.
        /// </summary>
        private void CreateSimpleDiffTree(GenericDiffViewNode parentNode, IList<IDiffGenericNode> leftNodes, IList<IDiffGenericNode> rightNodes,
            DiffState? overrideState)
        {
            Debug.Assert(leftNodes != null, "leftNodes != null");
            Debug.Assert(rightNodes != null, "rightNodes != null");

            // Pass through the nodes with similar assignment, i.e., compare Array[j] and Array[j] but _not_ Array[i] and Array[j]
            GenericDiffViewNode newNode;
            for (int j = 0; j < Math.Min(leftNodes.Count, rightNodes.Count); j++)
            {
                if (leftNodes[j].EqualsFlat(rightNodes[j]))
                {
                    // Equal nodes marked show-only-if-different are left out together with their
                    // entire subtrees.
                    if (!(leftNodes[j] is IDiffGenericNodeShowOnlyIfDifferent))
                    {
                        // Node present and unchanged in left, right and both
                        newNode = new GenericDiffViewNode(this, parentNode, leftNodes[j],
                            rightNodes[j],
                            EffectiveDiffState(DiffState.Unchanged, overrideState), IndexInParent(parentNode));
                        CreateDiffTree(newNode, leftNodes[j], rightNodes[j], overrideState);
                        AddNode(parentNode, newNode);
                    }
                }
                else if ((leftNodes[j].ChildNodes.Count == 0 && rightNodes[j].ChildNodes.Count == 0)
                    || (leftNodes[j] is IDiffGenericNodeOpposeDespiteChanges && rightNodes[j] is IDiffGenericNodeOpposeDespiteChanges))
                {
                    // Node present and changed in left, right and both
                    // Add the parent node of that subtree and continue recursively, but filter out unchanged content
                    newNode = new GenericDiffViewNode(this, parentNode, leftNodes[j],
                        rightNodes[j],
                        EffectiveDiffState(DiffState.Changed, overrideState), IndexInParent(parentNode));
                    AddNode(parentNode, newNode);
                    // The recursion can only find children here when both nodes are marked
                    // oppose-despite-changes, since leaf pairs have no children.
                    if (leftNodes[j].ChildNodes.Count > 0 || rightNodes[j].ChildNodes.Count > 0)
                    {
                        CreateDiffTree(newNode, leftNodes[j], rightNodes[j], overrideState);
                    }
                    _nChangesCount++;
                }
                else
                {
                    // Node added in left and removed in right
                    newNode = new GenericDiffViewNode(this, parentNode, leftNodes[j], null,
                        EffectiveDiffState(DiffState.Added, overrideState), IndexInParent(parentNode));
                    // Example: left[j] and right[j] differ, and at least one of them has children,
                    // with no oppose marker; two sibling rows appear, and the addition and
                    // deletion counts each rise by one, plus their descendants.
                    MarkAndAddSubtree(newNode, leftNodes[j], DiffState.Added, overrideState);
                    AddNode(parentNode, newNode);
                    newNode = new GenericDiffViewNode(this, parentNode, null, rightNodes[j],
                        EffectiveDiffState(DiffState.Removed, overrideState), IndexInParent(parentNode));
                    MarkAndAddSubtree(newNode, rightNodes[j], DiffState.Removed, overrideState);
                    AddNode(parentNode, newNode);
                    _nAdditionsCount++;
                    _nDeletionsCount++;
                }
            }

            // Add the remaining (added in left) nodes
            for (int j = Math.Min(leftNodes.Count, rightNodes.Count); j < leftNodes.Count; j++)
            {
                newNode = new GenericDiffViewNode(this, parentNode, leftNodes[j], null,
                    EffectiveDiffState(DiffState.Added, overrideState), IndexInParent(parentNode));
                MarkAndAddSubtree(newNode, leftNodes[j], DiffState.Added, overrideState);
                _nAdditionsCount++;
                AddNode(parentNode, newNode);
            }
            // Add the remaining (removed in left) nodes
            for (int j = Math.Min(leftNodes.Count, rightNodes.Count); j < rightNodes.Count; j++)
            {
                newNode = new GenericDiffViewNode(this, parentNode, null, rightNodes[j],
                    EffectiveDiffState(DiffState.Removed, overrideState), IndexInParent(parentNode));
                MarkAndAddSubtree(newNode, rightNodes[j], DiffState.Removed, overrideState);
                _nDeletionsCount++;
                AddNode(parentNode, newNode);
            }
        }

	    /// <summary>
	    /// Gives the index that a new row will have: the current child count of its parent, or of
	    /// Sentinel for a root row.
	    /// </summary>
	    private int IndexInParent(GenericDiffViewNode optParentNode)
	    {
	        return optParentNode != null ? optParentNode.ChildCount : Sentinel.ChildCount;
	    }

	    /// <summary>
	    /// A null parent makes the node a root.
	    /// </summary>
	    private void AddNode(GenericDiffViewNode optParentNode, GenericDiffViewNode node) {
            Debug.Assert(node != null, "node != null");
	        if (optParentNode == null) AddRootNode(node); else optParentNode.AddChildNode(node);
	    }

	    /// <summary>
	    /// Copies the children of node recursively as one-sided rows below an existing row; the
	    /// child goes into the left slot when the state counts as added and into the right slot
	    /// when it counts as deleted. Each descendant adds to the counters, so an added top row
	    /// with three descendants contributes four additions: one from the caller and three from
	    /// here.
	    /// </summary>
	    private void MarkAndAddSubtree(GenericDiffViewNode parentNode, IDiffGenericNode node, DiffState diffState,
	        DiffState? overrideState) {
            foreach (IDiffGenericNode childNode in node.ChildNodes)
            {
               GenericDiffViewNode newNode = new GenericDiffViewNode(this, parentNode,
                    Common.IsAdded(diffState) ? childNode : null, // Mark for left
                    Common.IsDeleted(diffState) ? childNode : null, // Mark for right
                    EffectiveDiffState(diffState, overrideState),
                    parentNode != null ? parentNode.ChildCount : Sentinel.ChildCount);
                // Each child's own subtree is built before the child is attached; its index was
                // already fixed from the parent's child count at construction.
                MarkAndAddSubtree(newNode, childNode, diffState, overrideState);

                // Insert child node to parent
                if (parentNode == null) AddRootNode(newNode); else parentNode.AddChildNode(newNode);
                if (Common.IsAdded(diffState)) _nAdditionsCount++;
                if (Common.IsDeleted(diffState)) _nDeletionsCount++;
                // A state can pass more than one of these tests, so one row may add to several
                // counters.
                if (Common.IsContentDifferent(diffState)) _nChangesCount++;
            }
	    }

        /// <summary>
        /// Searches depth-first from Sentinel and returns the first row whose left or right node is
        /// the given node by reference, or null if there is none.
        /// </summary>
        internal GenericDiffViewNode GetNode(IDiffGenericNode node)
        {
            return GetNode(Sentinel, node);
        }

        private GenericDiffViewNode GetNode(ITreeTableNode root, IDiffGenericNode node)
        {
            Debug.Assert(root != null, "root != null");
            Debug.Assert(node != null, "node != null");

            // Compare nodes on top level
            for (int nIndex = 0; nIndex < root.ChildCount; nIndex++)
            {
                GenericDiffViewNode childNode = (GenericDiffViewNode) root.GetChild(nIndex);
                if (childNode.LeftNode == node || childNode.RightNode == node)
                {
                    return childNode;
                }

                // Recursion into subtree
                childNode = GetNode(childNode, node);
                if (childNode != null)
                {
                    return childNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects, in pre-order, every row whose left or right node reports the attribute, and
        /// returns the result as an array.
        /// </summary>
        public IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute)
        {
            List<IDiffGenericNodePair> resultNodes = new List<IDiffGenericNodePair>();
            FindNodes(Sentinel, stAttribute, ref resultNodes);
            return resultNodes.ToArray();
        }

        private void FindNodes(ITreeTableNode root, string stAttribute, ref List<IDiffGenericNodePair> resultNodes)
        {
            for (int nIndex = 0; nIndex < root.ChildCount; nIndex++)
            {
                GenericDiffViewNode childNode = (GenericDiffViewNode) root.GetChild(nIndex);
                IDiffGenericNodeWithAttribute optLeftNode = childNode.LeftNode as IDiffGenericNodeWithAttribute;
                IDiffGenericNodeWithAttribute optRightNode = childNode.RightNode as IDiffGenericNodeWithAttribute;
                if ((optLeftNode != null && optLeftNode.HasAttribute(stAttribute))
                    || (optRightNode != null && optRightNode.HasAttribute(stAttribute)))
                {
                    resultNodes.Add(new DiffGenericNodePair(childNode));
                }

                // Recursion into subtree
                FindNodes(childNode, stAttribute, ref resultNodes);
            }
        }

        /// <summary>
        /// Moves to the next row in pre-order and skips every row whose state counts as equal; the
        /// starting row is not tested, and null means no later difference exists.
        /// </summary>
        internal GenericDiffViewNode GetNextDiff(GenericDiffViewNode currentNode)
        {
            if (currentNode == null) throw new ArgumentNullException("currentNode");

            do
            {
                currentNode = GetNextNode(currentNode);
            }
            while (currentNode != null && Common.IsEqual(currentNode.DiffState));

            return currentNode;
        }

        /// <summary>
        /// Pre-order successor: the first child if there is one, otherwise the next sibling,
        /// otherwise the next sibling of the nearest ancestor that has one.
        /// </summary>
        private GenericDiffViewNode GetNextNode(GenericDiffViewNode currentNode)
        {
            Debug.Assert(currentNode != null);

            if (currentNode.ChildCount > 0)
            {
                // Found node in first subtree
                return (GenericDiffViewNode) currentNode.GetChild(0);
            }
            else
            {
                GenericDiffViewNode optSiblingNode = GetNextSiblingNode(currentNode);
                if (optSiblingNode != null)
                {
                    // Found node in same subtree
                    return optSiblingNode;
                }
                else
                {
                    // Traverse upwards
                    while (currentNode.Parent != null)
                    {
                        // Each step up looks for the next sibling of the parent, because every
                        // later row in the parent's own subtree has already been passed.
                        optSiblingNode = GetNextSiblingNode((GenericDiffViewNode) currentNode.Parent);
                        if (optSiblingNode != null)
                        {
                            // Found node in next higher subtree
                            return optSiblingNode;
                        }
                        else
                        {
                            currentNode = (GenericDiffViewNode) currentNode.Parent;
                        }
                    }
                }
            }

            // No further node found
            return null;
        }

        private GenericDiffViewNode GetNextSiblingNode(GenericDiffViewNode currentNode)
        {
            Debug.Assert(currentNode != null);

            // This depends on the stored IndexInParent matching the row's real position;
            // AddChildNode and SwapChildren maintain it for children, and a root keeps the
            // Sentinel child count it was given at construction.
            int nIndexInParent = currentNode.IndexInParent + 1;
            // A row with no parent is a root, so its siblings are the children of Sentinel.
            if (currentNode.Parent == null)
            {
                // Root nodes in sentinel
                if (nIndexInParent < Sentinel.ChildCount)
                {
                    return (GenericDiffViewNode) Sentinel.GetChild(nIndexInParent);
                }
                return null;
            }
            else
            {
                if (nIndexInParent < currentNode.Parent.ChildCount)
                {
                    return (GenericDiffViewNode) currentNode.Parent.GetChild(nIndexInParent);
                }
                return null;
            }
        }

        /// <summary>
        /// Mirror of GetNextDiff that walks backwards in pre-order.
        /// </summary>
        internal GenericDiffViewNode GetPreviousDiff(GenericDiffViewNode currentNode)
        {
            if (currentNode == null) throw new ArgumentNullException("currentNode");

            do
            {
                currentNode = GetPreviousNode(currentNode);
            }
            while (currentNode != null && Common.IsEqual(currentNode.DiffState));

            return currentNode;
        }

        /// <summary>
        /// Pre-order predecessor: the deepest last descendant of the previous sibling, otherwise
        /// that sibling, otherwise the parent, which is null for the first root.
        /// </summary>
        internal GenericDiffViewNode GetPreviousNode(GenericDiffViewNode currentNode)
        {
            Debug.Assert(currentNode != null);

            GenericDiffViewNode optSiblingNode = GetPreviousSiblingNode(currentNode);
            if (optSiblingNode != null && optSiblingNode.ChildCount > 0)
            {
                // Found node in preceding subtree
                currentNode = (GenericDiffViewNode)optSiblingNode.GetChild(optSiblingNode.ChildCount - 1);

                // Take last node in its subtree
                while (currentNode.ChildCount > 0)
                {
                    currentNode = (GenericDiffViewNode)currentNode.GetChild(currentNode.ChildCount - 1);
                }

                return currentNode;
            }
            else if (optSiblingNode != null)
            {
                return optSiblingNode;
            }
            else
            {
                return (GenericDiffViewNode) currentNode.Parent;
            }
        }

        /// <summary>
        /// Lazily enumerates the children of Sentinel, so it reflects the tree as it is during the
        /// iteration.
        /// </summary>
        internal IEnumerable<GenericDiffViewNode> RootNodes {
            get {
                for (int i = 0; i < Sentinel.ChildCount; i++) {
                    GenericDiffViewNode node = (GenericDiffViewNode) Sentinel.GetChild(i);
                    yield return node;
                }
            }
        }

        private GenericDiffViewNode GetPreviousSiblingNode(GenericDiffViewNode currentNode)
        {
            Debug.Assert(currentNode != null);

            int nIndexInParent = currentNode.IndexInParent - 1;
            if (currentNode.Parent == null)
            {
                // Root nodes in sentinel
                if (nIndexInParent >= 0)
                {
                    return (GenericDiffViewNode) Sentinel.GetChild(nIndexInParent);
                }
                return null;
            }
            else
            {
                if (nIndexInParent >= 0)
                {
                    return (GenericDiffViewNode) currentNode.Parent.GetChild(nIndexInParent);
                }
                return null;
            }
        }

        /// <summary>
        /// True when every row whose state is not Unchanged has an accept state other than None; an
        /// empty tree returns true.
        /// </summary>
        internal bool IsEverythingAccepted()
        {
            foreach (GenericDiffViewNode childNode in RootNodes) {
                if (!childNode.IsEverythingAccepted()) return false;
            }
            return true;
        }                                                                

        /// <summary>
        /// Adds up, across all roots, the count of accepted rows whose state shares a flag with the
        /// given state.
        /// </summary>
        internal int GetAcceptionCount(DiffState state)
        {
            int count = 0;
            foreach (GenericDiffViewNode childNode in RootNodes)
            {
                count += childNode.GetAcceptedDiffStateCount(state);
            }
            return count;
        }
    }
}
