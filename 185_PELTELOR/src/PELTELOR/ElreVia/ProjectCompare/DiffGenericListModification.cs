/*
 * Rebuilds the content of a list after a comparison by merging its original members with accepted
 * insertions and removing accepted deletions, all keyed by each member's virtual index.
 * ExecuteListModifications first asks the adapter to map every original child to a content value,
 * then adds insertions as node entries and drops deletions by index. It finishes by handing the
 * index-ordered entries to the adapter in one AssignListContent call. Original members arrive as
 * value assignments while inserted ones arrive as list-member assignments, so the adapter receives
 * two kinds of entry and must tell them apart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare {
	[TypeGuid("{86434326-E182-4ACA-9153-BE6473404A00}")]
	public class DiffGenericListModification : IDiffGenericListModificationAlgorithm {
		#region ListMemberAssignment class

		/// <summary>
		/// Wraps an inserted member node so the adapter gets the node itself rather than a mapped
		/// value.
		/// </summary>
		private class ListMemberAssignment : IDiffGenericListModificationAssignmentListMember {
			private IDiffGenericListMemberNode _listMember;

			internal ListMemberAssignment(IDiffGenericListMemberNode listMember) {
				Debug.Assert(listMember != null, "listMember != null");
				_listMember = listMember;
			}

			#region IDiffGenericListModificationAssignmentListMember Members

			public IDiffGenericListMemberNode ListMember {
				get { return _listMember; }
			}

			#endregion
		}
		#endregion

		#region ValueAssignment class

		/// <summary>
		/// Wraps content already mapped from an original member; the non-null check runs in debug
		/// builds only.
		/// </summary>
		private class ValueAssignment : IDiffGenericListModificationAssignmentValue {
			private object _value;

			internal ValueAssignment(object value) {
				Debug.Assert(value != null, "listMember != null");
				_value = value;
			}

			#region IDiffGenericListModificationAssignmentValue Members

			public object Value {
				get { return _value; }
			}

			#endregion
		}
		#endregion
		#region IDiffGenericListModificationAlgorithm Members

		public void ExecuteListModifications(IDiffGenericListModificationAdapter adapter, IDiffGenericListNode list, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions) {
			if (adapter == null)
				throw new ArgumentNullException("adapter");
			if (list == null)
				throw new ArgumentNullException("list");
			if (insertions == null)
				throw new ArgumentNullException("insertions");
			if (deletions == null)
				throw new ArgumentNullException("deletions");

			// Keys are virtual indices, so Values comes out in ascending index order whatever the
			// order of adding; originals at 0 and 2 plus an insertion at 1 are passed on as 0, 1,
			// 2.
			SortedList<int, IDiffGenericListModificationAssignmentBase> virtIndex2Entry
				= CreateListSortedByVirtualIndex(adapter, list);
			foreach (IDiffGenericListMemberNode insertion in insertions) {
				// An insertion must use an index that no original member holds; in release builds
				// a duplicate makes SortedList.Add throw ArgumentException.
				Debug.Assert(!virtIndex2Entry.ContainsKey(insertion.VirtualIndex),
					"!virtIndex2Entry.ContainsKey(insertion.VirtualIndex)");
				virtIndex2Entry.Add(insertion.VirtualIndex, new ListMemberAssignment(insertion));
			}
			foreach (IDiffGenericListMemberNode deletion in deletions) {
				// Deletions are expected to name existing indices; in release builds Remove
				// ignores an absent index. Because deletions run after insertions, a deletion can
				// also remove an entry that was just inserted at the same index.
				Debug.Assert(virtIndex2Entry.ContainsKey(deletion.VirtualIndex),
					"virtIndex2Entry.ContainsKey(deletion.VirtualIndex)");
				virtIndex2Entry.Remove(deletion.VirtualIndex);
			}

			adapter.AssignListContent(virtIndex2Entry.Values);
		}

		#endregion

		/// <summary>
		/// Builds the starting index map from the list's current children, mapping each one through
		/// the adapter; a child that is not a list member aborts with ArgumentException, and a list
		/// without children yields an empty map.
		/// </summary>
		private SortedList<int, IDiffGenericListModificationAssignmentBase> CreateListSortedByVirtualIndex(IDiffGenericListModificationAdapter adapter, IDiffGenericListNode list) {
			Debug.Assert(adapter != null, "adapter != null");
			Debug.Assert(list != null, "list != null");

			SortedList<int, IDiffGenericListModificationAssignmentBase> result = new SortedList<int, IDiffGenericListModificationAssignmentBase>();
			foreach (IDiffGenericNode child in list.ChildNodes) {
				IDiffGenericListMemberNode memberNode = child as IDiffGenericListMemberNode;
				if (memberNode == null)
					throw new ArgumentException("Required interface IDiffGenericListMemberNode not implemented by child nodes", "list");
				Debug.Assert(!result.ContainsKey(memberNode.VirtualIndex),
					"!result.ContainsKey(memberNode.VirtualIndex)");
				object content = adapter.MapOriginalListMemberToContent(memberNode);
				result.Add(memberNode.VirtualIndex, new ValueAssignment(content));
			}
			return result;
		}
	}
}
