/*
 * Holds the per-POU trees of subtree hash nodes that the clone search compares. SubTreeInformation
 * builds one root per POU through the extractor and reports one progress step per POU. It can also
 * prune the children of nodes whose mass is below a threshold. Buckets groups nodes by Hashcode
 * and numbers them in pre-order. Clone.AllContainedSubtrees stores those numbers, so bucketing has
 * to run before clones are created, or every Id stays 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;


namespace PELTELOR.ElreVia.CloneDetection
{
	/// <summary>
	/// stored information about a single subtree hash
	/// </summary>
	public class SubTreeHashInformation
	{
		public int Mass { get; set; }
		/// <summary>
		/// Assigned by Buckets; Ids are unique across the project only when one currentId counter
		/// is shared by all calls.
		/// </summary>
		public int Id { get; set; }
		public uint Hashcode { get; set; }
		public _IStatement Statement { get; set; }
		public _ICompiledPOU POU { get; set; }
		public SubTreeHashInformation Parent { get; set; }
		public SubTreeHashInformation Predecessor { get; set; }
		/// <summary>
		/// Next sibling statement; Clone.Create walks these links to gather consecutive statements.
		/// </summary>
		public SubTreeHashInformation Successor { get; set; }
		public LList<SubTreeHashInformation> Children { get; } = new LList<SubTreeHashInformation>();
	}

	/// <summary>
	/// stored information about all subtree hashes for the project
	/// </summary>
	public class SubTreeInformation
	{
		/// <summary>
		/// Keyed by the POU's ObjectGuid, with one root node per POU.
		/// </summary>
		LDictionary<Guid, SubTreeHashInformation> _Roots { get; } = new LDictionary<Guid, SubTreeHashInformation>();

		public IEnumerable<SubTreeHashInformation> Roots
		{
			get { return _Roots.Values; }
		}

		#region set precalc info
		public void CreateSubTreeInformation(LList<_ICompiledPOU> poulist, IProgressCallback callback)
		{
			// Opens one progress task with a step for each POU, named after the POU as it is
			// processed.
			callback.NextTask(Resources.Progress_DetectClones, poulist.Count, "");
			foreach (_ICompiledPOU pou in poulist)
			{
				callback.TaskProgress(pou.Name);
				SubTreeHashInformation tstk = SubTreeHashInformationExtractor.GetSubTreeHashInformation(pou);
				_Roots.Add(pou.ObjectGuid, tstk);
			}
		}

		#endregion

		#region fight over-halting
		/// <summary>
		/// exclude trees with mass lower than massthreshold
		/// </summary>
		static void RemoveLowMassTreeHashInfoRecursive(SubTreeHashInformation sti, int massthreshold)
		{
			// With threshold 5, a node of mass 3 stays but loses all its children, so the
			// recursion goes no deeper; a node of mass 8 keeps its children, and each child is
			// checked in turn.
			if (sti.Mass < massthreshold)
			{
				sti.Children.Clear();
			}
			foreach (SubTreeHashInformation child in sti.Children)
			{
				RemoveLowMassTreeHashInfoRecursive(child, massthreshold);
			}
		}

		public void RemoveLowMassTreeHashInfo(int massthreshold)
		{
			foreach (SubTreeHashInformation sti in _Roots.Values)
			{
				RemoveLowMassTreeHashInfoRecursive(sti, massthreshold);
			}
		}
		#endregion
	}

	/// <summary>
	/// the subtree information are put into buckets according to the hashcode
	/// this allows comparison of the elements within the buckets
	/// </summary>
	public class Buckets
	{
		public LDictionary<uint, LList<SubTreeHashInformation>> Bucketlist { get; } = new LDictionary<uint, LList<SubTreeHashInformation>>();

		/// <summary>
		/// Pre-order numbering: starting at 0, the root gets 0, its first child 1, that child's
		/// child 2 and the root's second child 3.
		/// </summary>
		public void AddTreeHashInfoToBucketlistRecursive(SubTreeHashInformation sti, ref int currentId)
		{
			AddTreeHashInfoToBucketlist(sti, ref currentId);
			foreach (SubTreeHashInformation child in sti.Children)
			{
				AddTreeHashInfoToBucketlistRecursive(child, ref currentId);
			}
		}

		public void AddTreeHashInfoToBucketlist(SubTreeHashInformation sti, ref int currentId)
		{
			if (!Bucketlist.ContainsKey(sti.Hashcode))
			{
				Bucketlist.Add(sti.Hashcode, new LList<SubTreeHashInformation>());
			}
			Bucketlist[sti.Hashcode].Add(sti);
			// Post-increment, so the node takes the current value and the counter moves on for the
			// next node.
			sti.Id = currentId++;
		}
	}
}
