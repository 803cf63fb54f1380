/*
 * Records which differences a user has accepted and later applies all of them to one object. Each
 * Accept call toggles: accepting the same value change, list insertion, list deletion or child
 * replacement a second time removes it again. As a result, IsDirty is true only while at least one
 * accepted entry remains. The Try methods let a caller ask what is currently accepted for a node,
 * a list or a parent. AssignModifications applies the recorded state group by group: simple values
 * first, then insertions and deletions gathered per list node, then child replacements.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.ProjectCompare {
	[TypeGuid("{4F50D56B-3093-4C7B-840B-5A0F4C5AC66E}")]
	public class DiffModificationsTable : IDiffGenericModificationsTable {
		#region ChildReplacement class
		/// <summary>
		/// Records that the child at ChildIndex of a parent should become Replacement; Replacement
		/// is not checked for null.
		/// </summary>
		private class ChildReplacement : IDiffGenericChildReplacement {
			private readonly int _index;
			private readonly IDiffGenericNode _replacement;

			internal ChildReplacement(int index, IDiffGenericNode replacement) {
				_index = index;
				_replacement = replacement;
			}

			#region IDiffGenericChildReplacement Members

			public int ChildIndex {
				get { return _index; }
			}

			public IDiffGenericNode Replacement {
				get { return _replacement; }
			}

			#endregion
		}
		#endregion

		#region List2InsertDelete class

		/// <summary>
		/// Gathers the insertions and deletions that belong to one list node, so that the list can
		/// apply both in a single InsertAndDeleteFromList call.
		/// </summary>
		private class List2InsertDelete {
			private readonly IDiffGenericListNode _listNode;
			private List<IDiffGenericListMemberNode> _insertions = new List<IDiffGenericListMemberNode>();
			private List<IDiffGenericListMemberNode> _deletions = new List<IDiffGenericListMemberNode>();

			internal List2InsertDelete(IDiffGenericListNode list) {
				Debug.Assert(list != null, "list != null");
				_listNode = list;
			}

			internal IDiffGenericListNode ListNode {
				get { return _listNode; }
			}

			internal void AddInsertion(IDiffGenericListMemberNode node) {
				_insertions.Add(node);
			}

			internal void AddDeletion(IDiffGenericListMemberNode node) {
				_deletions.Add(node);
			}

			internal IEnumerable<IDiffGenericListMemberNode> Insertions {
				get { return _insertions; }
			}

			internal IEnumerable<IDiffGenericListMemberNode> Deletions {
				get { return _deletions; }
			}
		}
		#endregion

		/// <summary>
		/// Maps each accepted left-side node to the right-side value read at the time it was
		/// accepted.
		/// </summary>
		private Dictionary<IDiffGenericNodeWithSimpleValue, object> _dictValueModifications
			= new Dictionary<IDiffGenericNodeWithSimpleValue, object>();

		/// <summary>
		/// Accepted insertions, keyed by member node, with the list each one goes into; a member
		/// can be recorded for only one list at a time.
		/// </summary>
		private Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode> _insertions
			= new Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode>();

		/// <summary>
		/// Accepted deletions, keyed by the left-side member, with the list it is deleted from.
		/// </summary>
		private Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode> _deletions
			= new Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode>();

		/// <summary>
		/// Accepted child replacements per parent; a parent's entry is removed once its list is
		/// empty, so no parent maps to an empty list.
		/// </summary>
		private Dictionary<IDiffGenericNodeWithReplacableChildren, List<ChildReplacement>> _replacements
			= new Dictionary<IDiffGenericNodeWithReplacableChildren, List<ChildReplacement>>();

		#region IDiffGenericModificationsTable Members

		public bool IsDirty() {
			return _dictValueModifications.Count > 0
				|| _insertions.Count > 0
				|| _deletions.Count > 0
				|| _replacements.Count > 0;
		}

		/// <summary>
		/// Toggles the entry: if the left node already has a pending value, that value is dropped
		/// and the right node is not read again; otherwise the right node's current Value is stored
		/// for the left node.
		/// </summary>
		public void AcceptValueModification(IDiffGenericNodePair nodes) {
			if (nodes == null)
				throw new ArgumentNullException("nodes");
			if (nodes.Left == null)
				throw new ArgumentNullException("nodes.Left");
			if (nodes.Right == null)
				throw new ArgumentNullException("nodes.Right");
			IDiffGenericNodeWithSimpleValue left = nodes.Left as IDiffGenericNodeWithSimpleValue;
			if (left == null)
				throw new ArgumentException("Node does not implement expected interface IDiffGenericNodeWithSimpleValue", "nodes.Left");
			IDiffGenericNodeWithSimpleValue right = nodes.Right as IDiffGenericNodeWithSimpleValue;
			if (right == null)
				throw new ArgumentException("Node does not implement expected interface IDiffGenericNodeWithSimpleValue", "nodes.Right");

			if (_dictValueModifications.ContainsKey(left)) {
				_dictValueModifications.Remove(left);
				return;
			}
			_dictValueModifications.Add(left, right.Value);
		}

		/// <summary>
		/// Dictionary enumeration order is unspecified, so the order inside each group is not
		/// fixed; the three groups still run in the sequence shown.
		/// </summary>
		public void AssignModifications(IObject modifiableObject) {
			if (modifiableObject == null)
				throw new ArgumentNullException("modifiableObject");
			foreach (KeyValuePair<IDiffGenericNodeWithSimpleValue, object> modification in _dictValueModifications)
				modification.Key.AssignValue(modifiableObject, modification.Value);

			// Groups are rebuilt from both dictionaries on every call, so a list that has only
			// deletions still receives an empty insertion sequence.
			foreach (List2InsertDelete list2InsertDel in ConsolidateInsertionsAndDeletions())
				list2InsertDel.ListNode.InsertAndDeleteFromList(modifiableObject, list2InsertDel.Insertions,
					list2InsertDel.Deletions);

			foreach(KeyValuePair<IDiffGenericNodeWithReplacableChildren, 
					List<ChildReplacement>> replacement in _replacements)
				replacement.Key.AssignChildReplacements(modifiableObject, replacement.Value);
		}

		/// <summary>
		/// A node that does not carry a simple value always yields false with value set to null.
		/// </summary>
		public bool TryGetAcceptValue(IDiffGenericNode node, out object value) {
			IDiffGenericNodeWithSimpleValue nodeWithVal = node as IDiffGenericNodeWithSimpleValue;
			if (nodeWithVal != null && _dictValueModifications.TryGetValue(nodeWithVal, out value)) {
				return true;
			}
			value = null;
			return false;
		}

		/// <summary>
		/// Toggles like AcceptValueModification; a member that is already recorded is removed
		/// regardless of which listNode is passed this time.
		/// </summary>
		public void AcceptDeletionFromList(IDiffGenericListNode listNode, IDiffGenericListMemberNode deletedLeftNode) {
			if (listNode == null)
				throw new ArgumentNullException("listNode");
			if (deletedLeftNode == null)
				throw new ArgumentNullException("deletedLeftNode");
			if (_deletions.ContainsKey(deletedLeftNode)) {
				_deletions.Remove(deletedLeftNode);
				return;
			}
			_deletions.Add(deletedLeftNode, listNode);
		}

		public void AcceptInsertionToList(IDiffGenericListNode listNode, IDiffGenericListMemberNode insertedNode) {
			if (listNode == null)
				throw new ArgumentNullException("listNode");
			if (insertedNode == null)
				throw new ArgumentNullException("insertedNode");
			if (_insertions.ContainsKey(insertedNode)) {
				_insertions.Remove(insertedNode);
				return;
			}
			_insertions.Add(insertedNode, listNode);
		}

		public void AcceptChildReplacements(IDiffGenericNodeWithReplacableChildren nodeParent, int childIndex,
			IDiffGenericNode replacementChild) {
			if (nodeParent == null)
				throw new ArgumentNullException("nodeParent");
			// Index 0 is allowed; a negative index throws before the table is changed.
			if (childIndex < 0)
				throw new ArgumentException("childIndex");
			List<ChildReplacement> list;
			// Accepting an index that is already recorded for this parent undoes it: accepting
			// index 3 twice leaves no replacement, and replacementChild is ignored on the second
			// call. The parent itself is dropped if that was its last replacement.
			if (_replacements.TryGetValue(nodeParent, out list)) {
				int index;
				if ((index = list.FindIndex(delegate(ChildReplacement rep) { return rep.ChildIndex == childIndex; })) != -1) {
					list.RemoveAt(index);
					if (list.Count == 0)
						_replacements.Remove(nodeParent);
					return;
				}
			}
			// list is null here only when the parent had no entry yet; otherwise the new
			// replacement is appended to the existing list.
			if (list == null) {
				list = new List<ChildReplacement>();
				_replacements.Add(nodeParent, list);
			}
			list.Add(new ChildReplacement(childIndex, replacementChild));
		}

		#endregion

		public bool TryGetDeletions(IDiffGenericListNode listNode,
			out IEnumerable<IDiffGenericListMemberNode> deletedNodes) {
			if (listNode == null)
				throw new ArgumentNullException("listNode");
			return TryGetEntriesFromDict(_deletions, listNode, out deletedNodes);
		}

		public bool TryGetInsertions(IDiffGenericListNode listNode,
			out IEnumerable<IDiffGenericListMemberNode> insertedNodes) {
			if (listNode == null)
				throw new ArgumentNullException("listNode");
			return TryGetEntriesFromDict(_insertions, listNode, out insertedNodes);
		}

		public bool TryGetChildReplacements(IDiffGenericNodeWithReplacableChildren parent,
			out IEnumerable<IDiffGenericChildReplacement> replacements) {
			if (parent == null)
				throw new ArgumentNullException("parent");
			List<ChildReplacement> list;
			if (!_replacements.TryGetValue(parent, out list)) {
				replacements = null;
				return false;
			}
			// The stored list object itself is returned, so it reflects later accepts made on the
			// same parent.
			replacements = list;
			return true;
		}

		/// <summary>
		/// Scans the whole dictionary and compares lists by reference, collecting the members whose
		/// list is listNode; when the method returns false, the out value is an empty list, not
		/// null.
		/// </summary>
		private bool TryGetEntriesFromDict(Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode> dict,
			IDiffGenericListNode listNode, out IEnumerable<IDiffGenericListMemberNode> resultingNodes) {
			Debug.Assert(dict != null, "dict != null");
			Debug.Assert(listNode != null, "listNode != null");
			List<IDiffGenericListMemberNode> result = new List<IDiffGenericListMemberNode>();
			foreach (KeyValuePair<IDiffGenericListMemberNode, IDiffGenericListNode> insertion in dict) {
				if (insertion.Value == listNode)
					result.Add(insertion.Key);
			}
			resultingNodes = result;
			return result.Count > 0;
		}

		/// <summary>
		/// Insertions are grouped before deletions, so whichever group first mentions a list
		/// creates its List2InsertDelete, and each list appears exactly once.
		/// </summary>
		private IEnumerable<List2InsertDelete> ConsolidateInsertionsAndDeletions() {
			Dictionary<IDiffGenericListNode, List2InsertDelete> ht2lid
				= new Dictionary<IDiffGenericListNode, List2InsertDelete>();
			ConsolidateIntoDictionary(_insertions, ht2lid, false);
			ConsolidateIntoDictionary(_deletions, ht2lid, true);
			return ht2lid.Values;
		}

		/// <summary>
		/// The deletion flag decides which side of the List2InsertDelete receives each member.
		/// </summary>
		private void ConsolidateIntoDictionary(Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode> src,
			Dictionary<IDiffGenericListNode, List2InsertDelete> list2info, bool deletion) {
			Debug.Assert(src != null, "src != null");
			Debug.Assert(list2info != null, "list2info != null");
			List2InsertDelete listInfo;
			foreach (KeyValuePair<IDiffGenericListMemberNode, IDiffGenericListNode> insOrDel in src) {
				if (!list2info.TryGetValue(insOrDel.Value, out listInfo)) {
					listInfo = new List2InsertDelete(insOrDel.Value);
					list2info.Add(insOrDel.Value, listInfo);
				}
				Debug.Assert(listInfo != null, "listNodeInfo != null");
				if (deletion)
					listInfo.AddDeletion(insOrDel.Key);
				else
					listInfo.AddInsertion(insOrDel.Key);
			}
		}
	}
}
