using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CloneDetection
{
	/// <summary>
	/// storage of clone info
	/// </summary>
	public class CloneTable
	{
		LDictionary<uint, Clonelist> Clonelists { get; } = new LDictionary<uint, Clonelist>();
		public void FillScanResult(CloneScanResult sc)
		{
			sc.CloneLists = new LList<Clonelist>();
			foreach (Clonelist cl in Clonelists.Values)
			{
				cl.UpdateResultInfo();
				sc.CloneLists.Add(cl);
			}

			// Counts distinct subtree ids, so statements shared by overlapping clones in several
			// lists are counted once.
			sc.NumOfClonedStatements = CountAllStatementsInClones();
		}

		private int CountAllStatementsInClones()
		{
			LHashSet<int> allnodes = new LHashSet<int>();
			foreach (Clonelist cl in Clonelists.Values)
			{
				foreach (Clone c in cl.ClonedCodeSequences)
				{
					allnodes.AddRange(c.AllContainedSubtrees);
				}
			}
			return allnodes.Count();
		}

		public void RemoveInclusiveClones()
		{
			// remove lists that are contained in bigger lists
			// use the full subtree ids instead of the summed up hash value
			// for each list, create pairs of the first clone for large lists and the first clone in the small lists
			// when small handle subtrees of first clone is equal to more one occurrence of the first clone in the longer lists, remove small list
			CloneListComparer comp = new CloneListComparer();
			LList<Clonelist> clones = new LList<Clonelist>();
			foreach (Clonelist cl in Clonelists.Values)
			{
				clones.Add(cl);
			}
			// Sorts ascending by the subtree count of each list's first clone, so every list is
			// only checked against lists at least as large.
			clones.Sort(comp);
			for (int i = 0; i < clones.Count; i++)
			{
				Clonelist cl1 = clones[i];
				for (int j = (i + 1); j < clones.Count; j++)
				{
					Clonelist cl2 = clones[j];
					if (IsShortListIncludedInClone(cl2, cl1))
					{
						// Once the smaller list is removed, comparing it with further lists is
						// pointless.
						break; // if found, break
					}
				}
			}
		}

		private bool IsShortListIncludedInClone(Clonelist longlist, Clonelist shortlist)
		{
			foreach (Clone sc in shortlist.ClonedCodeSequences)
			{
				LHashSet<int> allclones = new LHashSet<int>();
				allclones.AddRange(sc.AllContainedSubtrees);
				bool included = false;

				// All subtrees of each short-list clone must fit into a single clone of the long list, so a
				// smaller long-list clone cannot contain them.
				if (longlist.ClonedCodeSequences[0].AllContainedSubtrees.Count() >= allclones.Count()) // lists are sorted by size, but size can be equal
				{
					foreach (Clone cl in longlist.ClonedCodeSequences)
					{
						// A proper subset is required so that two lists covering exactly the same
						// subtrees do not remove each other.
						if (allclones.IsProperSubsetOf(cl.AllContainedSubtrees))
						{
							included = true;
							break;
						}
					}
				}
				if (!included)
				{
					return false;
				}
			}
			// remove shortlist
			Clonelists.Remove(shortlist.Hash);
			return true;
		}

		// Comparer for Clone-List to see which of several clone lists is contained in which other one
		internal class CloneListComparer : System.Collections.Generic.Comparer<Clonelist>
		{
			public override int Compare(Clonelist x, Clonelist y)
			{
				int countx = (x.ClonedCodeSequences.Count() > 0 ? x.ClonedCodeSequences[0].AllContainedSubtrees.Count() : 0);
				int county = (y.ClonedCodeSequences.Count() > 0 ? y.ClonedCodeSequences[0].AllContainedSubtrees.Count() : 0);
				return countx.CompareTo(county);
			}
		}

		public void AddChecked(uint uiHash, Clone clone)
		{
			// add only if the clone is not already contained in another one
			if (!Clonelists.ContainsKey(uiHash))
			{
				Clonelists.Add(uiHash, new Clonelist(uiHash));
			}
			// A clone is dropped when its starting subtree already lies inside a clone of the same
			// list, which stops overlapping or nested duplicates inside one list.
			if (Clonelists[uiHash].ClonedCodeSequences.Find(x => x.AllContainedSubtrees.Contains(clone.StartingSubTreeId)) == null)
			{
				Clonelists[uiHash].ClonedCodeSequences.Add(clone);
			}
		}
	}
}
