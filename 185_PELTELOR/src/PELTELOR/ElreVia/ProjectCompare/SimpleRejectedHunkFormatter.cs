/*
 * Emits merge output annotated with rejected diff hunks: each hunk is preceded by rejectionHeader
 * and gets a section header whenever its item DiffState changes, then mergedContentHeader appears
 * if any hunk existed, followed by the merged sequence. Format is a lazy iterator, so nothing runs
 * until the result is enumerated.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare {
	class SimpleRejectedHunkFormatter {
		private readonly object rejectionHeader;
		private readonly object equalHeader;
		private readonly object deletionHeader;
		private readonly object insertionHeader;
		private readonly object mergedContentHeader;

		public SimpleRejectedHunkFormatter(object rejectionHeader, object equalHeader, object deletionHeader, object insertionHeader, object mergedContentHeader) {
			this.rejectionHeader = rejectionHeader;
			this.equalHeader = equalHeader;
			this.deletionHeader = deletionHeader;
			this.insertionHeader = insertionHeader;
			this.mergedContentHeader = mergedContentHeader;
		}

		internal IEnumerable<object> Format(IEnumerable<IDiffItem> mergedSequence, IEnumerable<IEnumerable<IDiffItem>> rejectedHunks) {
			bool hadRejects = false;

			foreach (var hunk in rejectedHunks) {
				// Reset for each hunk, so every hunk opens with a section header even if its first
				// state matches the previous hunk's last.
				DiffState? oldDiffState = null;
				
				hadRejects = true;

				yield return rejectionHeader;

				foreach (var item in hunk) {
					if (oldDiffState != item.DiffState) {
						switch (item.DiffState) {
						case DiffState.Unchanged:
							yield return equalHeader;
							break;
						case DiffState.Inserted:
							yield return insertionHeader;
							break;
						case DiffState.Deleted:
							yield return deletionHeader;
							break;
						default:
							// Because Format is an iterator, Changed or Skipped items throw only
							// when enumeration reaches them, after earlier output was already
							// yielded.
							throw new System.InvalidOperationException("Invalid DiffState + " + item.DiffState);
						}
						oldDiffState = item.DiffState;
					}
					yield return item;
				}
			}

			// An empty hunk still counts, since hadRejects is set before its items are read.
			if (hadRejects) {
				yield return mergedContentHeader;
			}

			foreach (var mergedObject in mergedSequence) {
				yield return mergedObject;
			}
		}

	}
}
