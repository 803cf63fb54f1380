using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.SourceControl;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Diff engine for comparing two lists of arbitrary objects. This algorithm uses a LCS/Edit-Graph approach for determining differences betwwen the two lists.
	/// </summary>
	[TypeGuid("{7C7CB79F-1A93-490b-A445-0323F024BFD1}")]
	public class DiffEngine : IDiffEngine3
	{
		/// <summary>
		/// Shared placeholder used in Compare3Way when one side's diff list is exhausted. The same
		/// instance is reused for every such step, so it must not be mutated.
		/// </summary>
		private static readonly DiffSkippedItem GAP_FILLER = new DiffSkippedItem (1);

		#region Implementation of IDiffEngine2

		/// <summary>
		/// Compares to lists of arbitrary items.
		/// </summary>
		/// <param name="leftList">The left list. Must not be <see langword="null" />.</param>
		/// <param name="rightList">The right list. Must not be <see langword="null" />.</param>
		/// <param name="diffComparer">
		///    Comparer object to compare items.
		///    This has to match the object types that occur in <paramref name="leftList" /> and <paramref name="rightList" />.
		/// </param>
		/// <param name="bIgnoreWhitespace">
		/// Selects whether whitespace differences - like reordering of keywords, different line ending, different indentation or differences in adding/removing whitespace to/from operators - should be ignored.
		/// </param>
		/// <param name="bIgnoreComments">Selects whether the contents of comments should be ignored during comparison.</param>
		/// <param name="bIgnoreProperties">Selects whether property differences should be ignored.</param>
		/// <param name="bOpposeChanges">
		/// When set to <see langword="true" />, properties that have changed in both objects are reported as changed in <paramref name="leftList" /> and changed in <paramref name="rightList" />.
		/// When set to <see langword="false" />, properties that have changed in both objects are reported as inserted only in <paramref name="leftList" /> and deleted only in <paramref name="rightList" />.
		/// </param>
		/// <returns>The set of differences between <paramref name="leftList" /> and <paramref name="rightList" />.</returns>
		public IDiffItem[] Compare(IList leftList, IList rightList, IDiffComparer diffComparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges)
		{
			// Folds the whitespace, comment and property switches into one comparer, so the core
			// Compare below sees a single equality rule.
			EqualityComparer ignoreComparer = new EqualityComparer (diffComparer, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
			return Compare (leftList, rightList, ignoreComparer, bOpposeChanges);
		}

		/// <summary>
		/// Compares two objects for differences.
		/// </summary>
		/// <param name="left">The left object for comparison. This should be of the same type as <paramref name="right"/>.</param>
		/// <param name="right">The right object for compairson. This should be of the same type as <paramref name="left"/>.</param>
		/// <param name="comparer">Comparer object to compare items.</param>
		/// <param name="bIgnoreWhitespace">Selects whether whitespace differences - like reordering of keywords, different line ending, different indentation or differences in adding/removing whitespace to/from operators - should be ignored.</param>
		/// <param name="bIgnoreComments">Selects whether the contents of comments should be ignored during comparison.</param>
		/// <param name="bIgnoreProperties">Selects whether property differences should be ignored.</param>
		/// <param name="bOpposeChanges">
		/// When set to <see langword="true" />, properties that have changed in both objects are reported as changed in <paramref name="left" /> and changed in <paramref name="right" />.
		/// When set to <see langword="false" />, properties that have changed in both objects are reported as inserted only in <paramref name="left" /> and deleted only in <paramref name="right" />.
		/// </param>
		/// <returns>An object of type <see cref="IDiffItem"/>.</returns>
		public IDiffItem CompareObject(object left, object right, IDiffComparer comparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges)
		{
			// Each input is wrapped in a one-element list. The result therefore holds at least one
			// item: either an Unchanged pair or an edit for that single pair. Only the first item
			// is returned.
			IDiffItem[] result = Compare (new object[] { left }, new object[] { right }, comparer, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, bOpposeChanges);
			return result [0];
		}

		/// <summary>
		/// Walks both lists in step and turns the change script from DiffEngineInstance into one
		/// DiffItem per position. Each change block uses Line0 as the index into rightList and
		/// Line1 as the index into leftList. Deleted counts items taken from rightList and Inserted
		/// counts items taken from leftList.
		/// </summary>
		static IDiffItem[] Compare(IList leftList, IList rightList, EqualityComparer comparer, bool bOpposeChanges)
		{
			DiffEngineInstance diffInstance = new DiffEngineInstance (leftList, rightList, comparer);
			Change changes = diffInstance.Diff();

			LList<IDiffItem> diffList3 = new LList<IDiffItem>();

			int iLeftIndex = 0;
			int iRightIndex = 0;

			while (true)
			{
				// A pending change is checked before the end-of-list test, so change blocks at the
				// tail of either list are still emitted after the other list has run out.
				if (( changes != null) && (iRightIndex == changes.Line0)) 
				{
					// Between change blocks both indices advance together over equal items. When
					// the right index reaches a block's Line0, the left index must already be at
					// its Line1.
					System.Diagnostics.Debug.Assert (iLeftIndex == changes.Line1);
					// A block with only right-side items becomes a run of Deleted items with no
					// left counterpart.
					if (changes.Inserted == 0)
					{
						for (int i = 0 ; i < changes.Deleted ; i++)
						{
							diffList3.Add (new DiffItem (null, rightList [iRightIndex+i], DiffState.Deleted));
						}
					}
					else if (changes.Deleted == 0)
					{
						for (int i = 0 ; i < changes.Inserted ; i++)
						{
							diffList3.Add (new DiffItem (leftList[iLeftIndex+i], null, DiffState.Inserted));
						}
					}
					else if (bOpposeChanges)
					{
						for (int i = 0 ; i < Math.Min (changes.Deleted, changes.Inserted) ; i++)
						{
							diffList3.Add (new DiffItem (leftList [iLeftIndex+i], rightList [iRightIndex+i], DiffState.Changed));
						}

						for (int i = Math.Min (changes.Deleted, changes.Inserted) ; i < changes.Deleted ; i++)
						{
							diffList3.Add (new DiffItem (null, rightList [iRightIndex+i], DiffState.Changed));
						}

						for (int i = Math.Min (changes.Deleted, changes.Inserted) ; i < changes.Inserted ; i++)
						{
							diffList3.Add (new DiffItem (leftList [iLeftIndex+i], null, DiffState.Changed));
						}
					}
					else
					{
						for (int i = 0 ; i < changes.Inserted ; i++)
						{
							diffList3.Add (new DiffItem (leftList [iLeftIndex+i], null, DiffState.Inserted));
						}

						for (int i = 0 ; i < changes.Deleted ; i++)
						{
							diffList3.Add (new DiffItem (null, rightList [iRightIndex+i], DiffState.Deleted));
						}
					}
					// Both indices jump past the block. Line0 and Line1 are used here rather than
					// the running indices, so the next block lines up even when this block was
					// empty on one side.
					iRightIndex = changes.Line0 + changes.Deleted;
					iLeftIndex = changes.Line1 + changes.Inserted;
					changes = changes.Link;
				}
				else
				{
					// Stops at the first exhausted list. Any remaining trailing items can only
					// appear through a change block, which was handled above.
					if (iLeftIndex >= leftList.Count || iRightIndex >= rightList.Count)
					{
						break;
					}
					diffList3.Add (new DiffItem (leftList [iLeftIndex], rightList [iRightIndex], DiffState.Unchanged));
					iLeftIndex++; 
					iRightIndex++;
				}
			}

			return diffList3.ToArray();
		}


		/// <summary>
		/// Compacts a difference list so that all differences of same <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiffItem.DiffState"/> are collapsed into one meta diff item.
		/// </summary>
		/// <param name="diffList">A list of differences that was produced by the <see cref="M:PELTELOR.ElreVia.ProjectCompare.DiffEngine.Compare(System.Collections.IList,System.Collections.IList,PELTELOR.ElreVia.ProjectCompare.IDiffComparer,System.Boolean,System.Boolean,System.Boolean,System.Boolean)"/> method.</param>
		/// <param name="iContextLines">How many unchanged objects are kept for display in difference blocks that are not entirely unchanged. Each block of unchanged items will be split into separate blocks of matching objects interleaved with skipped unchanged items if there are more then twice that number of unchanged items between difference blocks. A value of -1 for this parameter indicates unlimited context lines.</param>
		/// <param name="bCollapseEmptyPatch">Selects whether an empty patch should be collapsed into an empty list of <see cref="T:PELTELOR.ElreVia.ProjectCompare.ICompactDiffItem"/>s.</param>
		/// <returns>Returns a list of objects, implementing the <see cref="T:PELTELOR.ElreVia.ProjectCompare.ICompactDiffItem"/> interface.</returns>
		public IList<ICompactDiffItem> CompactDiff(IList<IDiffItem> diffList, int iContextLines, bool bCollapseEmptyPatch)
		{
			// Groups consecutive items by whether they are Unchanged or not, and emits one compact
			// block per group. Each equal group may be split by CreateCompactItems into context
			// and skipped parts.
			LList<ICompactDiffItem> compactDiffList = new LList<ICompactDiffItem>();

			// An empty input always yields an empty result, whatever bCollapseEmptyPatch says.
			if (diffList.Count == 0) {
				return compactDiffList; // Nothing to do
			}

			// The algorithm works in the following pattern: Every time we switch between equal and unequal blocks in the object list, we emit a diff block for the previous block of such pairs, adjusting by leading and trailing context where necessary.

			DiffState prevDiffState = diffList[0].DiffState;
			bool bPreviousDiffStateIsEqual = prevDiffState == DiffState.Unchanged;

			// For an equal group, listRight is the same list object as listLeft, because both
			// sides hold the same items. CreateCompactItems asserts this identity.
			LList<object> listLeft = new LList<object>(); // in any case.

			LList<object> listRight = bPreviousDiffStateIsEqual ? listLeft : new LList<object>();
			
			foreach (IDiffItem diffItem in diffList)
			{
				DiffState newDiffState = diffItem.DiffState;
				bool bNewDiffStateIsEqual = newDiffState == DiffState.Unchanged;
				// Only the switch between equal and unequal starts a new group. Inserted, Deleted
				// and Changed items that follow each other stay in one unequal group.
				if (bPreviousDiffStateIsEqual != bNewDiffStateIsEqual)
				{
					// We would like to emit a diff block here.
					compactDiffList.AddRange(CreateCompactItems(listLeft, listRight, bPreviousDiffStateIsEqual, compactDiffList.Count == 0, false, iContextLines));
					bPreviousDiffStateIsEqual = bNewDiffStateIsEqual;

					listLeft = new LList<object>();
					listRight = bPreviousDiffStateIsEqual ? listLeft : new LList<object>();
				}
				if (diffItem.LeftItem != null)
				{
					listLeft.Add(diffItem.LeftItem);
				}
				// In an equal group only the left item is stored, since the shared list already
				// serves as the right side.
				if (bPreviousDiffStateIsEqual)
				{
					System.Diagnostics.Debug.Assert(diffItem.LeftItem != null && diffItem.LeftItem.Equals(diffItem.RightItem));
				}
				else if (diffItem.RightItem != null)
				{
					listRight.Add(diffItem.RightItem);
				}
			}

			// Collapsing applies only when the whole input was one equal group. In that case
			// nothing has been emitted before the final group.
			if (bCollapseEmptyPatch)
			{
				if (bPreviousDiffStateIsEqual && compactDiffList.Count == 0)
				{
					return compactDiffList; // No diffs at all -> empty list
				}
			}

			// The final group is emitted with bAtEndOfSequence set, so trailing unchanged items
			// beyond the context are replaced by a skipped item.
			compactDiffList.AddRange(CreateCompactItems(listLeft, listRight, bPreviousDiffStateIsEqual, compactDiffList.Count == 0, true, iContextLines));

			return compactDiffList;
		}

		/// <summary>
		/// Turns one group into compact items. An equal group keeps iContextLines items next to
		/// each neighbouring difference and replaces the rest with a skipped count. An
		/// iContextLines of -1 keeps the whole equal group. An unequal group becomes one Deleted,
		/// Inserted or Changed block, depending on which side is empty.
		/// </summary>
		private IEnumerable<ICompactDiffItem> CreateCompactItems(LList<object> leftList, LList<object> rightList, bool bDuringEqual, bool bAtStartOfSequence, bool bAtEndOfSequence, int iContextLines)
		{
			Debug.Assert(iContextLines >= -1);
			Debug.Assert(leftList.Count > 0 || rightList.Count > 0);
			if (bDuringEqual)
			{
				Debug.Assert(leftList == rightList);
				if (iContextLines >= 0)
				{
					// A leading equal group keeps only its last iContextLines items. Example: 10
					// items with context 3 give a skip of 7 followed by 3 kept items. When the
					// group is also the end, meaning the whole input is unchanged, this branch is
					// not taken.
					if (bAtStartOfSequence && !bAtEndOfSequence && leftList.Count > iContextLines ) 
					{ // at the start of the sequence only the context before the first difference is kept
						
						yield return new CompactDiffSkippedItem(leftList.Count - iContextLines);
						var subList = leftList.GetRange(leftList.Count - iContextLines, iContextLines);
						yield return new CompactDiffItem(subList, subList, DiffState.Unchanged);

						yield break;
					}
					if (!bAtStartOfSequence)
					{ // at the end of the sequence only the context after the last difference is kept
						// A trailing equal group keeps only its first iContextLines items.
						// Example: 10 items with context 3 give 3 kept items followed by a skip of
						// 7.
						if (bAtEndOfSequence && leftList.Count > iContextLines)
						{
							var subList = leftList.GetRange(0, iContextLines);
							yield return new CompactDiffItem(subList, subList, DiffState.Unchanged);

							yield return new CompactDiffSkippedItem(leftList.Count - iContextLines);

							yield break;
						}
					}
					// An equal group between two differences keeps context on both sides only if
					// that leaves something to skip. Example: 10 items with context 3 give 3 kept,
					// a skip of 4, and 3 kept. With 6 items, no skip is emitted.
					if (leftList.Count > 2 * iContextLines)
					{ // some leading and trailing context
						var subList = leftList.GetRange(0, iContextLines);
						yield return new CompactDiffItem(subList, subList, DiffState.Unchanged);

						yield return new CompactDiffSkippedItem(leftList.Count - 2 * iContextLines);

						subList = leftList.GetRange(leftList.Count - iContextLines, iContextLines);
						yield return new CompactDiffItem(subList, subList, DiffState.Unchanged);

						yield break;
					}
				}
				// no leading & trailing context, just one item for the equal range
				yield return new CompactDiffItem(leftList, rightList, DiffState.Unchanged);
			}
			else if (leftList.Count == 0)
			{
				// The left side is empty, so every item in the group came from the right list.
				yield return new CompactDiffItem(leftList, rightList, DiffState.Deleted);
			}
			else if (rightList.Count == 0)
			{
				yield return new CompactDiffItem(leftList, rightList, DiffState.Inserted);
			}
			else
			{
				yield return new CompactDiffItem(leftList, rightList, DiffState.Changed);
			}
		}

		#endregion // IDiffEngine2

		#region Implementation of IDiffEngine3

		/// <summary>
		/// Creates a <see cref="T:PELTELOR.ElreVia.ProjectCompare.IDiffItem2"/> object from the specified values.
		/// </summary>
		/// <param name="leftItem">A value from the left list, or <see langword="null"/> if no <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiffItem2.DiffState"/> is <see cref="F:PELTELOR.ElreVia.ProjectCompare.DiffState.Inserted"/>.</param>
		/// <param name="rightItem">A value from the right list, or <see langword="null"/> if no <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiffItem2.DiffState"/> is <see cref="F:PELTELOR.ElreVia.ProjectCompare.DiffState.Deleted"/>.</param>
		/// <param name="diffState">Value that should be returned for the <see cref="P:PELTELOR.ElreVia.ProjectCompare.ICompactDiffItem.DiffState"/> property of the <see cref="T:PELTELOR.ElreVia.ProjectCompare.ICompactDiffItem"/> to be returned by <see cref="M:PELTELOR.ElreVia.ProjectCompare.IDiffEngine.CompactDiff(System.Collections.Generic.IList{PELTELOR.ElreVia.ProjectCompare.IDiffItem},System.Int32,System.Boolean)"/>.</param>
		/// <returns>An object, implementing the <see cref="T:PELTELOR.ElreVia.ProjectCompare.IDiffItem2"/> interface.</returns>
		public IDiffItem2 CreateDiffItem(object leftItem, object rightItem, DiffState diffState)
		{
			// Accepts any combination without checking it. The caller is responsible for making
			// leftItem, rightItem and diffState consistent.
			return new DiffItem(leftItem, rightItem, diffState);
		}

		/// <summary>
		/// Creates a <see cref="T:PELTELOR.ElreVia.ProjectCompare.IDiffItem2"/> object from the specified skip count.
		/// </summary>
		/// <param name="skipCount">Should always be 1 for items in a <see cref="T:PELTELOR.ElreVia.ProjectCompare.IDiffItem"/> array/<see cref="T:IList`1"/>.</param>
		/// <returns>An object, implementing the <see cref="T:PELTELOR.ElreVia.ProjectCompare.IDiffItem2"/> interface.</returns>
		public IDiffItem2 CreateDiffSkippedItem(int skipCount) {
			return new DiffSkippedItem(skipCount);
		}

		/// <summary>
		/// Performs a three-way comparison between two objects which originate from a common ancestor.
		/// </summary>
		/// <param name="leftList">The left list. Must not be <see langword="null" />.</param>
		/// <param name="baseList">The list of the object collection that is known as the common ancestor. This must not be <see langword="null" />.</param>
		/// <param name="rightList">The right list. Must not be <see langword="null" />.</param>
		/// <param name="diffComparer">Comparer object to compare items.
		/// This has to match the object types that occur in <paramref name="leftList" />, <paramref name="baseList" /> and <paramref name="rightList" />.</param>
		/// <param name="flags">
		///     Flags to control what to ignore in comparing the three inputs on a very high level.
		///     <see cref="F:PELTELOR.ElreVia.ProjectCompare.DiffFlags.IgnoreWhitespace" /> - ignores whitespace and other changes to the indentational level.
		///     <see cref="F:PELTELOR.ElreVia.ProjectCompare.DiffFlags.IgnoreComments" /> - ignores changes to any comments.
		///     <see cref="F:PELTELOR.ElreVia.ProjectCompare.DiffFlags.IgnoreProperties" /> - ignores changes to any properties.
		/// </param>
		/// <returns>The set of differences between <paramref name="leftList" />, <paramref name="baseList" /> and <paramref name="rightList" />.</returns>
		public IList<IDiff3Item> Compare3Way(IList leftList, IList baseList, IList rightList, IDiffComparer diffComparer, DiffFlags flags) 
		{
			// Diffs both left and right against base, then walks the two results together. The
			// base items of both diffs advance in the same order, so each step refers to the same
			// base position on both sides.
			LList<IDiff3Item> diffList3 = new LList<IDiff3Item>();

			// Three empty inputs give an empty result without running any comparison.
			if (leftList.Count == 0 && baseList.Count == 0 && rightList.Count == 0) 
			{ // We are done here.
				return diffList3;
			}

			EqualityComparer ignoreComparer = new EqualityComparer (diffComparer, flags);

			// Both diffs use base as the right-hand list and leave bOpposeChanges off. Each step
			// is therefore only Inserted, Deleted or Unchanged; Changed never occurs here.
			IDiffItem[] leftBaseDiff = Compare (leftList, baseList, ignoreComparer, false);
			IDiffItem[] rightBaseDiff = Compare (rightList, baseList, ignoreComparer, false);


			// left and right are considered other work items conflicting with each other, 
			// and base is the common ancestor (baseline version)

			int iLeftBaseIndex = 0;
			int iRightBaseIndex = 0;
			// Marks where the current run of non-unchanged items begins. That run is classified as
			// one unit by AnalyzeDiff3Run.
			int iDeletionStartIndex = 0; // Start of the current run of items between unchanged items.

			while (iLeftBaseIndex < leftBaseDiff.Length || iRightBaseIndex < rightBaseDiff.Length) 
			{
				IDiffItem leftBaseDiffItem = iLeftBaseIndex < leftBaseDiff.Length ? leftBaseDiff[iLeftBaseIndex]
					: GAP_FILLER; // No more changes on this side. We'll pretend it's unchanged forever after.

				IDiffItem rightBaseDiffItem = iRightBaseIndex < rightBaseDiff.Length ? rightBaseDiff[iRightBaseIndex]
					: GAP_FILLER; // No more changes on this side. We'll pretend it's unchanged forever after.

				// LeftItem of each two-way diff is the left or right version. RightItem of each
				// two-way diff is the base version.
				object dLeft = leftBaseDiffItem.LeftItem;
				object dRight = rightBaseDiffItem.LeftItem;
				object dBase = leftBaseDiffItem.RightItem;

				// When both sides refer to a base item, those base items must compare equal under
				// the same ignore rules.
				Debug.Assert(dBase == null || rightBaseDiffItem.RightItem == null || ignoreComparer.Equals(dBase, rightBaseDiffItem.RightItem));

				// There are  9 (3 x 3) combinations of diff states.

				var leftBaseState = leftBaseDiffItem.DiffState;
				var rightBaseState = rightBaseDiffItem.DiffState;
				
				// Insertions are handled before deletions and unchanged items. This way, items
				// added in front of a base position are emitted before that base position is
				// consumed, and only the side that inserted advances.
				if (leftBaseState == DiffState.Inserted && rightBaseState == DiffState.Inserted) 
				{
					// When both sides insert an item, the left and right versions are compared
					// with each other to record whether they agree.
					var leftRightState = ignoreComparer.Equals(dLeft, dRight) ? DiffState.Unchanged : DiffState.Changed;
					diffList3.Add(new Diff3Item(dLeft, null, dRight, DiffState.Inserted, DiffState.Inserted, leftRightState, Diff3ItemState.InsertedLeftAndRight, Diff3SequenceState.Unknown));
					iLeftBaseIndex++;
					iRightBaseIndex++;
				}
				else if (leftBaseState == DiffState.Inserted)
				{
					// change on left side, unchanged on right side
					diffList3.Add(new Diff3Item(dLeft, null, null, DiffState.Inserted, DiffState.Unchanged, DiffState.Inserted, Diff3ItemState.InsertedLeft, Diff3SequenceState.Unknown));
					iLeftBaseIndex++;
				}
				else if (rightBaseState == DiffState.Inserted)
				{
					// change on right side, unchanged on left side
					diffList3.Add(new Diff3Item(null, null, dRight, DiffState.Unchanged, DiffState.Inserted, DiffState.Deleted, Diff3ItemState.InsertedRight, Diff3SequenceState.Unknown));
					iRightBaseIndex++;
				}
				else if (leftBaseState == DiffState.Unchanged && rightBaseState == DiffState.Unchanged)
				{
					AnalyzeDiff3Run(diffList3, iDeletionStartIndex, ignoreComparer);

					diffList3.Add(new Diff3Item(dLeft, dBase, dRight, DiffState.Unchanged, DiffState.Unchanged, DiffState.Unchanged, Diff3ItemState.Unchanged, Diff3SequenceState.Unchanged));
					// The next run starts after the unchanged item just added.
					iDeletionStartIndex = diffList3.Count;
					iLeftBaseIndex++;
					iRightBaseIndex++;
				}
				else if (leftBaseState == DiffState.Deleted && rightBaseState == DiffState.Unchanged)
				{
					// deletion on left side, unchanged on right side
					diffList3.Add(new Diff3Item(null, dBase, dRight, DiffState.Deleted, DiffState.Unchanged, DiffState.Deleted, Diff3ItemState.DeletedLeft, Diff3SequenceState.Unknown));
					iLeftBaseIndex++;
					iRightBaseIndex++;
				} 
				else if (leftBaseState == DiffState.Unchanged && rightBaseState == DiffState.Deleted)
				{
					// unchanged on left side, deletion on right side
					diffList3.Add(new Diff3Item(dLeft, dBase, null, DiffState.Unchanged, DiffState.Deleted, DiffState.Inserted, Diff3ItemState.DeletedRight, Diff3SequenceState.Unknown));
					iLeftBaseIndex++;
					iRightBaseIndex++;
				}
				else if (leftBaseState == DiffState.Deleted && rightBaseState == DiffState.Deleted)
				{
					// deletion on left side, deletion on right side
					diffList3.Add(new Diff3Item(null, dBase, null, DiffState.Deleted, DiffState.Deleted, DiffState.Unchanged, Diff3ItemState.Deleted, Diff3SequenceState.Unknown));
					iLeftBaseIndex++;
					iRightBaseIndex++;
				}
				else
				{
					// With insertions handled above, only Deleted and Unchanged pairs remain. Any
					// other state reaching this point is reported here.
					Trace.Fail(string.Format("Invalid diffstate combination: {0} vs {1}", leftBaseState, rightBaseState));
				}
			}

			// Classifies the trailing run, which is not closed by an unchanged item.
			AnalyzeDiff3Run(diffList3, iDeletionStartIndex, ignoreComparer);

			// Every item must have been given a sequence state by the unchanged branch or by
			// AnalyzeDiff3Run.
			Debug.Assert(diffList3.TrueForAll(x => x.SequenceState != Diff3SequenceState.Unknown));

			return diffList3;
		}

		#region Helpers
		/// <summary>
		/// Sets one sequence state on every item from iStartOfRun to the end of the list. The run
		/// is Mergeable if any two of the three non-null item sequences match under the comparer,
		/// or if every item is a deletion. Otherwise it is Conflicting. Note that baseItems holds
		/// LeftItem values and leftItems holds BaseItem values.
		/// </summary>
		private void AnalyzeDiff3Run(LList<IDiff3Item> list, int iStartOfRun, EqualityComparer comparer) {
			IEnumerable<IDiff3Item> subList = Common.Skip(list, iStartOfRun);
			var baseItems = subList.Select(i => i.LeftItem).Where(i => i != null);
			var leftItems = subList.Select(i => i.BaseItem).Where(i => i != null);
			var rightItems = subList.Select(i => i.RightItem).Where(i => i != null);

			bool bLeft = baseItems.SequenceEqual(leftItems, comparer);
			bool bRight = rightItems.SequenceEqual(leftItems, comparer);
			bool bMerged = baseItems.SequenceEqual(rightItems, comparer);
			// A run with no items makes All return true, so an empty run counts as Mergeable.
			bool bDeleted = subList.All(i => i.ItemState == Diff3ItemState.Deleted || i.ItemState == Diff3ItemState.DeletedLeft || i.ItemState == Diff3ItemState.DeletedRight);

			bool bIsMergeable = bLeft || bRight || bMerged || bDeleted;
			Diff3SequenceState state = bIsMergeable ? Diff3SequenceState.Mergeable : Diff3SequenceState.Conflicting;

			for (int i = iStartOfRun; i < list.Count; i++)
			{
				Debug.Assert(list[i].SequenceState == Diff3SequenceState.Unknown);
				((Diff3Item)list[i]).SequenceState = state;
			}
		}
		#endregion // Helpers

		/// <summary>
		/// Reverses the direction of a list of <see cref="IDiffItem" /> objects.
		/// </summary>
		/// <param name="diffList">A list of objects, implementing the <see cref="IDiffItem" /> interface.</param>
		/// <returns>Returns a list of <see cref="IDiffItem" /> objects which can be applied to the right list to transform it back to the left list.</returns>
		public IList<IDiffItem> ReverseDiff(IList<IDiffItem> diffList)
		{
			LList<IDiffItem> reverseDiffList = new LList<IDiffItem>(new IDiffItem[diffList.Count]);
			for (int i = 0; i < diffList.Count; i++)
			{
				IDiffItem diffItem = diffList[i];
				// Swaps the two sides of each item. An insertion becomes a deletion, a deletion
				// becomes an insertion, and Changed stays Changed with its sides swapped.
				// Unchanged and skipped items are reused as they are.
				switch (diffItem.DiffState)
				{
				case DiffState.Unchanged:
				case DiffState.Skipped:
					reverseDiffList[i] = diffItem;
					break;
				case DiffState.Inserted:
					reverseDiffList[i] = new DiffItem(diffItem.RightItem, diffItem.LeftItem, DiffState.Deleted);
					break;
				case DiffState.Deleted:
					reverseDiffList[i] = new DiffItem(diffItem.RightItem, diffItem.LeftItem, DiffState.Inserted);
					break;
				case DiffState.Changed:
					reverseDiffList[i] = new DiffItem(diffItem.RightItem, diffItem.LeftItem, DiffState.Changed);
					break;
				default:
					throw new ArgumentException("Invalid DiffState for reversion: " + diffItem.DiffState, "diffList");
				}
			}

			return reverseDiffList;
		}

		/// <summary>
		/// Reverses the direction of a list of <see cref="ICompactDiffItem" /> objects.
		/// </summary>
		/// <param name="diffList">A list of objects, implementing the <see cref="ICompactDiffItem" /> interface.</param>
		/// <returns>Returns a list of <see cref="ICompactDiffItem" /> objects which can be applied to the right list to transform it back to the left list.</returns>
		public IList<ICompactDiffItem> ReverseDiff(IList<ICompactDiffItem> diffList)
		{
			LList<ICompactDiffItem> reverseDiffList = new LList<ICompactDiffItem>(new ICompactDiffItem[diffList.Count]);
			for (int i = 0; i < diffList.Count; i++)
			{
				ICompactDiffItem diffItem = diffList[i];
				// The compact form reverses Unchanged, Skipped, Inserted, Deleted and Changed
				// blocks. Any other state throws ArgumentException.
				switch (diffItem.DiffState)
				{
				case DiffState.Unchanged:
				case DiffState.Skipped:
					reverseDiffList[i] = diffItem;
					break;
				case DiffState.Inserted:
					reverseDiffList[i] = new CompactDiffItem(diffItem.RightItems, diffItem.LeftItems, DiffState.Deleted);
					break;
				case DiffState.Deleted:
					reverseDiffList[i] = new CompactDiffItem(diffItem.RightItems, diffItem.LeftItems, DiffState.Inserted);
					break;
				case DiffState.Changed:
					reverseDiffList[i] = new CompactDiffItem(diffItem.RightItems, diffItem.LeftItems, DiffState.Changed);
					break;
				default:
					throw new ArgumentException("Invalid DiffState for reversion: " + diffItem.DiffState, "diffList");
				}
			}

			return reverseDiffList;
		}

		/// <summary>
		/// Creates a list of <see cref="IDiffItem" />s from the specified list of <see cref="ICompactDiffItem" />s that contains "empty" items which can be used as targets for a sparse matrix character-per-line merge operation.
		/// </summary>
		/// <param name="diffList">A list of objects, implementing the <see cref="ICompactDiffItem" /> interface.</param>
		/// <param name="leftList"><see langword="null" />, or a list of items containing the "source" list only.</param>
		/// <param name="bOpposeChanges">
		/// When set to <see langword="true" />, properties that have changed in both objects are reported as changed in left and changed in right.
		/// When set to <see langword="false" />, properties that have changed in both objects are reported as inserted only in left and deleted only in right.
		/// </param>
		/// <returns>Returns a list of objects, implementing the <see cref="IDiffItem" /> interface.</returns>
		public IList<IDiffItem> ExpandDiff(IList<ICompactDiffItem> diffList, IList leftList = null, bool bOpposeChanges = true) {
			// For an empty diff, a supplied left list is reported entirely as unchanged. Without a
			// left list, the result is null rather than an empty list.
			if (diffList.Count == 0) {
				if (leftList == null) {
					return null; // No left items, nothing to do
				}
				else { // No differences - all left items are reported as unchanged.
					LList<IDiffItem> diffItems = new LList<IDiffItem>();
					diffItems.AddRange(leftList.Cast<object>().Select(o => new DiffItem(o, o, DiffState.Unchanged)));
					return diffItems;
				}
			}
			LList<IDiffItem> diffList2 = new LList<IDiffItem>();

			// iCurrentIndex tracks the position in leftList, so only blocks that hold left items
			// advance it. Skipped blocks depend on it to pick the right items from leftList.
			int iCurrentIndex = 0;
			foreach (ICompactDiffItem compactDiffItem in diffList) {
				switch (compactDiffItem.DiffState) {
				case DiffState.Unchanged:
					System.Diagnostics.Debug.Assert(compactDiffItem.LeftItems.Count == compactDiffItem.RightItems.Count);
					foreach (object obj in compactDiffItem.LeftItems) {
						diffList2.Add(new DiffItem(obj, obj, DiffState.Unchanged));
					}
					iCurrentIndex += compactDiffItem.LeftItems.Count;
					break;
				// Inserted items are emitted as Inserted items with no right counterpart.
				case DiffState.Inserted:
					System.Diagnostics.Debug.Assert(compactDiffItem.LeftItems.Count > 0);
					System.Diagnostics.Debug.Assert(compactDiffItem.RightItems.Count == 0);
					foreach (object leftItem in compactDiffItem.LeftItems) {
						diffList2.Add(new DiffItem(leftItem, null, DiffState.Inserted));
					}
					iCurrentIndex += compactDiffItem.LeftItems.Count;
					break;
				// Deleted blocks are emitted as Deleted items with no left counterpart.
				// Since they have no left items, iCurrentIndex is not advanced.
				case DiffState.Deleted:
					System.Diagnostics.Debug.Assert(compactDiffItem.RightItems.Count > 0);
					System.Diagnostics.Debug.Assert(compactDiffItem.LeftItems.Count == 0);
					foreach (object rightItem in compactDiffItem.RightItems) {
						diffList2.Add(new DiffItem(null, rightItem, DiffState.Deleted));
					}
					break;
				case DiffState.Changed:
					System.Diagnostics.Debug.Assert(compactDiffItem.LeftItems.Count > 0 && compactDiffItem.RightItems.Count > 0);
					// Without bOpposeChanges this gives the split form: all left items as Inserted,
					// then all right items as Deleted. With it, items are paired by position and the
					// shorter side is padded with null, as Compare uses the flag.
					if (!bOpposeChanges) {
						foreach (object leftItem in compactDiffItem.LeftItems) {
							diffList2.Add(new DiffItem(leftItem, null, DiffState.Inserted));
						}
						foreach (object rightItem in compactDiffItem.RightItems) {
							diffList2.Add(new DiffItem(null, rightItem, DiffState.Deleted));
						}
					} else {
						for (int i = 0; i < Math.Max(compactDiffItem.LeftItems.Count, compactDiffItem.RightItems.Count); i++) {
							object left = i < compactDiffItem.LeftItems.Count ? compactDiffItem.LeftItems[i] : null;
							object right = i < compactDiffItem.RightItems.Count ? compactDiffItem.RightItems[i] : null;
							diffList2.Add(new DiffItem(left, right, DiffState.Changed));
						}
					}
					iCurrentIndex += compactDiffItem.LeftItems.Count;
					break;
				case DiffState.Skipped:
					// Without a left list, each skipped item becomes its own single-count
					// placeholder, one per omitted position. With a left list, the omitted items
					// are filled in from it starting at iCurrentIndex.
					if (leftList == null) {
						for (int i = 0; i < compactDiffItem.SkipCount; i++) {
							diffList2.Add(new DiffSkippedItem(1));
						}
						iCurrentIndex += compactDiffItem.SkipCount;
					} else {
						for (int i = 0; i < compactDiffItem.SkipCount; i++) {
							object leftItem = leftList[iCurrentIndex];
							diffList2.Add(new DiffItem(leftItem, leftItem, DiffState.Unchanged));
							iCurrentIndex++;
						}
					}
					break;
				default:
					throw new ArgumentException("Invalid DiffState for this operation: " + compactDiffItem.DiffState, "diffList");
				}
			}

			return diffList2;
		}

		#endregion // IDiffEngine3

		#region Factories and merging

		/// <summary>
		/// This method creates an instance of <see cref="T:PELTELOR.ElreVia.ProjectCompare.ICompactDiffItem"/> from the specified parameters.
		/// </summary>
		/// <param name="leftItems">Collection of objects which are on the left of a compact difference.</param>
		/// <param name="rightItems">Collection of objects which are on the right of a compact difference.</param>
		/// <param name="diffState">Value for the <see cref="P:PELTELOR.ElreVia.ProjectCompare.ICompactDiffItem.DiffState"/> property of the created instance.</param>
		/// <returns>An object, implementing the <see cref="T:PELTELOR.ElreVia.ProjectCompare.ICompactDiffItem"/> interface.</returns>
		public ICompactDiffItem CreateCompactDiffItem(IEnumerable<object> leftItems, IEnumerable<object> rightItems, DiffState diffState) {
			return new CompactDiffItem(leftItems, rightItems, diffState);
		}

		/// <summary>
		/// This method creates an instance of <see cref="T:PELTELOR.ElreVia.ProjectCompare.ICompactDiffItem"/> that reperesents that a number of unchanged items were omitted.
		/// </summary>
		/// <param name="skipCount">Value for the <see cref="P:PELTELOR.ElreVia.ProjectCompare.ICompactDiffItem.SkipCount"/> property of the created instance.</param>
		/// <returns>An object, implementing the <see cref="T:PELTELOR.ElreVia.ProjectCompare.ICompactDiffItem"/> interface.</returns>
		public ICompactDiffItem CreateCompactDiffSkippedItem(int skipCount) {
			return new CompactDiffSkippedItem(skipCount);
		}

		/// <summary>
		/// This method creates an instance of <see cref="T:PELTELOR.ElreVia.ProjectCompare.IDiff3Item"/> from the specified parameters.
		/// </summary>
		/// <param name="leftItem">The element from the left list.</param>
		/// <param name="rightItem">The element from the right list.</param>
		/// <param name="baseItem">The element from the common ancestor.</param>
		/// <param name="leftBaseState">Value for the <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiff3Item.LeftBaseState"/> property of the created instance.</param>
		/// <param name="rightBaseState">Value for the <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiff3Item.RightBaseState"/> property of the created instance.</param>
		/// <param name="leftRightState">Value for the <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiff3Item.LeftRightState"/> property of the created instance.</param>
		/// <param name="diff3ItemState">Value for the <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiff3Item.ItemState"/> property of the created instance.</param>
		/// <param name="diff3SequenceState">Value for the <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiff3Item.SequenceState"/> property of the created instance.</param>
		/// <returns>An object, implementing the <see cref="T:PELTELOR.ElreVia.ProjectCompare.IDiff3Item"/> interface.</returns>
		public IDiff3Item CreateDiff3Item(object leftItem, object rightItem, object baseItem, DiffState leftBaseState, DiffState rightBaseState, DiffState leftRightState, Diff3ItemState diff3ItemState, Diff3SequenceState diff3SequenceState) {
			return new Diff3Item(leftItem, baseItem, rightItem, leftBaseState, rightBaseState, leftRightState, diff3ItemState, diff3SequenceState);
		}

		/// <summary>
		/// Performs a three-way merge based on the specified collection of <see cref="T:PELTELOR.ElreVia.ProjectCompare.IDiff3Item"/> that was returned by <see cref="M:PELTELOR.ElreVia.ProjectCompare.IDiffEngine.Compare3Way(System.Collections.IList,System.Collections.IList,System.Collections.IList,PELTELOR.ElreVia.ProjectCompare.IDiffComparer,PELTELOR.ElreVia.ProjectCompare.DiffFlags)"/>.</summary>
		/// <param name="diffList">The list of differences computed by <see cref="M:PELTELOR.ElreVia.ProjectCompare.IDiffEngine.Compare3Way(System.Collections.IList,System.Collections.IList,System.Collections.IList,PELTELOR.ElreVia.ProjectCompare.IDiffComparer,PELTELOR.ElreVia.ProjectCompare.DiffFlags)"/> that must not be <see langword="null" />.</param>
		/// <param name="conflictFormatter">Formatter object for indicating merge conflicts, or <see langword="null" /> if no conflicts are to be expected.</param>
		/// <param name="bMergeMergeableRanges">
		/// Selects whether ranges of <see cref="F:PELTELOR.ElreVia.ProjectCompare.Diff3ItemState.Changed"/> and <see cref="F:PELTELOR.ElreVia.ProjectCompare.Diff3ItemState.InsertedLeftAndRight"/> items where <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiff3Item.SequenceState"/> is <see cref="F:PELTELOR.ElreVia.ProjectCompare.Diff3SequenceState.Mergeable"/> should be entirely merged with <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiff3Item.LeftItem"/> items, or should be entirely merged with <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiff3Item.RightItem"/> items, or should be included in the formatting/formatting region where <see cref="F:PELTELOR.ElreVia.ProjectCompare.Diff3ItemState.Changed"/> and <see cref="F:PELTELOR.ElreVia.ProjectCompare.Diff3ItemState.InsertedLeftAndRight"/> items where <see cref="P:PELTELOR.ElreVia.ProjectCompare.IDiff3Item.SequenceState"/> is <see cref="F:PELTELOR.ElreVia.ProjectCompare.Diff3SequenceState.Conflicting"/> is handled.
		/// </param>
		/// <returns>Returns a list of objects that is the result of the merge.</returns>
		public IList Merge(IList<IDiff3Item> diffList, ConflictFormatter conflictFormatter, bool bMergeMergeableRanges = true) {
			LList<object> mergedList = new LList<object>();

			int iStartIndex = 0;
			// Consumes diffList from left to right. Unchanged items contribute their base item. A
			// mergeable item, when merging is enabled, contributes one side. Any other item starts
			// a range of equal SequenceState that is passed to conflictFormatter as a whole.
			while (iStartIndex < diffList.Count) {
				IDiff3Item diffItem3 = diffList[iStartIndex];
				if (diffItem3.SequenceState == Diff3SequenceState.Unchanged) {
					mergedList.Add(diffItem3.BaseItem);
					iStartIndex++;
				} else {
					if (diffItem3.SequenceState == Diff3SequenceState.Mergeable) {
						if (bMergeMergeableRanges) {
							// Inserted items take the side that inserted them. For
							// InsertedLeftAndRight, the left version is taken. Deletions add
							// nothing.
							switch (diffItem3.ItemState) {
							case Diff3ItemState.InsertedLeft:
							case Diff3ItemState.InsertedLeftAndRight:
								mergedList.Add(diffItem3.LeftItem);
								break;
							case Diff3ItemState.InsertedRight:
								mergedList.Add(diffItem3.RightItem);
								break;
							default:
								throw new ArgumentException("Invalid diffstate " + diffItem3.ItemState, "diffList");
							case Diff3ItemState.DeletedLeft:
							case Diff3ItemState.DeletedRight:
							case Diff3ItemState.Deleted:
								break;
							}

							iStartIndex++;
							continue;
						}
					}

					// The three selectors take the same range and drop null entries. As a result,
					// each section holds only the items that exist on that side.
					var leftItems = EnumerateConflictRange(diffList, iStartIndex, diffItem3.SequenceState, x => x.LeftItem);
					var commonItems = EnumerateConflictRange(diffList, iStartIndex, diffItem3.SequenceState, x => x.BaseItem);
					var rightItems = EnumerateConflictRange(diffList, iStartIndex, diffItem3.SequenceState, x => x.RightItem);

					// conflictFormatter is called for every range that is not merged item by item.
					// It must be non-null whenever such a range occurs.
					mergedList.AddRange(conflictFormatter(leftItems, commonItems, rightItems));

					// Skips to the first item whose sequence state differs. This is the same end
					// that EnumerateConflictRange used.
					while (iStartIndex < diffList.Count && diffList[iStartIndex].SequenceState == diffItem3.SequenceState) {
						iStartIndex++;
					}
				}
			}

			return mergedList;
		}

		/// <summary>
		/// Yields the non-null values chosen by selector from offset up to the first item with a
		/// different sequence state.
		/// </summary>
		static IEnumerable<object> EnumerateConflictRange(IList<IDiff3Item> list, int offset, Diff3SequenceState sequenceState, Func<IDiff3Item, object> selector) {
			return from x in list.Skip(offset).TakeWhile(i => i.SequenceState == sequenceState) select selector(x) into x where x != null select x;
		}

		/// <summary>
		/// Creates an instance of a <see cref="T:PELTELOR.ElreVia.ProjectCompare.ConflictFormatter"/>.
		/// </summary>
		/// <param name="leftHeader">An object that should be merged in to indicate the start of a merge conflict (which also represets the heading for a code section from the left file).</param>
		/// <param name="baseHeader">An object that should be merged in to indicate the shared source code sections in a merge conflict (which also representes the heading for the code section that is shared).</param>
		/// <param name="rightHeader">An object that should be merged in to indicate the start of the source code section from the right in a merge conflict.</param>
		/// <param name="footer">An object that should be merged in to indicate the end of the merge conflict (which also is the closing footer of the entire merge conflict text).</param>
		/// <param name="bOmitEmptySections">Selects whether the header items of sections that are empty should be omitted.</param>
		/// <returns>A <see cref="T:PELTELOR.ElreVia.ProjectCompare.ConflictFormatter"/> that can format merge conflicts using the supplied parameters as formatting rules.</returns>
		public ConflictFormatter CreateSimpleConflictFormatter(object leftHeader, object baseHeader, object rightHeader, object footer, bool bOmitEmptySections = true) {
			// Wraps the Format method of a SimpleConflictFormatter as the delegate used by Merge.
			return new ConflictFormatter(new SimpleConflictFormatter(leftHeader, baseHeader, rightHeader, footer, bOmitEmptySections).Format);
		}

		/// <summary>
		/// Creates an instance of a <see cref="T:PELTELOR.ElreVia.ProjectCompare.RejectedHunkFormatter"/>.
		/// </summary>
		/// <param name="rejectionHeader">An object that should be merged in to indicate the start of a rejected hunk.</param>
		/// <param name="equalHeader">An object that should be merged in to indicate sequences of input items that are the same in the diff hunk and in the target object.</param>
		/// <param name="deletionHeader">An object that should be merged in to indicate sequences of input items that should be deleted.</param>
		/// <param name="insertionHeader">An object that should be merged in to indicate sequences of input items that should be inserted.</param>
		/// <param name="mergedContentHeader">An object that should be merged in to indicate sequences of input items that are part of the preliminary merged content that would result from a successful diff application.</param>
		/// <returns>A <see cref="T:PELTELOR.ElreVia.ProjectCompare.RejectedHunkFormatter"/> that can format rejected hunks using the supplied parameters as formatting rules.</returns>
		public RejectedHunkFormatter CreateSimpleRejectedHunkFormatter(object rejectionHeader, object equalHeader, object deletionHeader, object insertionHeader, object mergedContentHeader) {
			return new RejectedHunkFormatter(new SimpleRejectedHunkFormatter(rejectionHeader, equalHeader, deletionHeader, insertionHeader, mergedContentHeader).Format);
		}

		#endregion // Factories and merging
	}
}
