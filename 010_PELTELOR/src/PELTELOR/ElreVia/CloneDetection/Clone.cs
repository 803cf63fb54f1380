using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Compiler.Common.Logic.Constants;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CloneDetection
{
	/// <summary>
	/// describes a single clone node
	/// </summary>
	public class Clone
	{
		public LList<_IStatement> StatementList { get; } = new LList<_IStatement>();
		/// <summary>
		/// Ids of every subtree node covered by the clone, nested children included; CloneTable
		/// compares these sets to drop clones and clone lists that lie inside others.
		/// </summary>
		public LHashSet<int> AllContainedSubtrees { get; set; } = new LHashSet<int>();
		public _ICompiledPOU ContainingPOU { get; set; }
		public int StartingSubTreeId { get; set; }
		public uint EqualityHash { get; set; } // hashcode for the info, if two clones really are the same
		public uint HashIncludingVariableNames { get; set; } // hashcode for the info, if two clones differ in variable names
		public uint HashIncludingLiteralValues { get; set; } // hashcode for the info, if two clones differ in literal values

		/// <summary>
		/// The Successor chain from sti must hold at least nSequenceLength nodes, because nextsti
		/// is dereferenced on each step; with length 3 the clone holds sti, sti.Successor and
		/// sti.Successor.Successor.
		/// </summary>
		public static Clone Create(uint uiHashCode, SubTreeHashInformation sti, int nSequenceLength)
		{
			Clone clone = new Clone();
			clone.ContainingPOU = sti.POU;
			clone.StartingSubTreeId = sti.Id;

			int node = nSequenceLength;
			SubTreeHashInformation nextsti = sti;
			while (node > 0)
			{
				// Collects the whole subtree under each statement, not just its top node, so
				// containment checks also see nested statements.
				RecursiveAddSubtreeInformationIdToHashSet(clone.AllContainedSubtrees, nextsti);
				clone.StatementList.Add(nextsti.Statement);
				nextsti = nextsti.Successor;
				node--;
			}
			return clone;
		}

		private static void RecursiveAddSubtreeInformationIdToHashSet(LHashSet<int> subtreeids, SubTreeHashInformation sti)
		{
			subtreeids.Add(sti.Id);
			foreach (var schild in sti.Children)
			{
				RecursiveAddSubtreeInformationIdToHashSet(subtreeids, schild);
			}
		}

		public ISourcePosition GetStartPosition()
		{
			return GetStartPositionOfList(StatementList);
		}
		public ISourcePosition GetEndPosition(out int iLength)
		{
			return GetLastPositionOfList(StatementList, out iLength);
		}

		/// <summary>
		/// Returns the first usable position; a sequence statement that does not qualify itself is
		/// searched recursively, and null comes back only when nothing in the list qualifies.
		/// </summary>
		static ISourcePosition GetStartPositionOfList(IEnumerable<_IStatement> statements)
		{
			foreach (_IStatement clonestate in statements)
			{
				if (!RelevantPOUSelector.IsSTImplementationPragma(clonestate) && clonestate.Position != null && !(clonestate is _IMessageGuidPragmaStatement))
				{
					return clonestate.Position;
				}

				if (clonestate is _ISequenceStatement)
				{
					ISourcePosition cspos = GetStartPositionOfList((clonestate as _ISequenceStatement)._StatementList);
					if (cspos != null)
						return cspos;
				}
			}
			return null;
		}

		/// <summary>
		/// Mirror of the start search run over the reversed list, so the last usable statement
		/// wins; iLength stays -1 when no position is found.
		/// </summary>
		static ISourcePosition GetLastPositionOfList(IEnumerable<_IStatement> statements, out int iLength)
		{
			iLength = -1;
			foreach (_IStatement clonestate in statements.Reverse())
			{
				if (!RelevantPOUSelector.IsSTImplementationPragma(clonestate) && clonestate.Position != null && !(clonestate is _IMessageGuidPragmaStatement))
				{
					// A negative internal length means the statement's own extent is not known, so
					// LastSourcePosition works out both the position and the length.
					if (clonestate.LengthIntern < 0)
					{
						return LastSourcePosition.GetLastStatementSourcePosition(clonestate, out iLength); 
					}
					iLength = clonestate.LengthIntern;
					return clonestate.Position;
				}
				if (clonestate is _ISequenceStatement)
				{
					ISourcePosition cspos = GetLastPositionOfList((clonestate as _ISequenceStatement)._StatementList, out iLength);
					if (cspos != null)
						return cspos;
				}
			}
			return null;
		}
	}
}
