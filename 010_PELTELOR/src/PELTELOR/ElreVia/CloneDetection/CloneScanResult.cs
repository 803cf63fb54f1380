using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.CloneDetection
{
	/// <summary>
	/// scanner result class, returned for every project scan
	/// </summary>
	public class CloneScanResult
	{
		public LList<Clonelist> CloneLists { get; set; } // the lists of clones
		public int NumOfScannedPOUs { get; set; } // number of POUs in the project
		public int NumOfScannedStatements { get; set; } // total number of statements in the POUs
		public int NumOfClonedStatements { get; set; } // total number of statements in cloned code
	}

	/// <summary>
	/// describes a list of clones with the same hashcode
	/// </summary>
	public class Clonelist
	{
		public LList<Clone> ClonedCodeSequences { get; set; } = new LList<Clone>();
		public uint Hash { get; set; }
		public int Mass { get; set; }
		/// <summary>
		/// The hash is the key under which the table groups this list.
		/// </summary>
		public Clonelist(uint hash)
		{
			Hash = hash;
		}

		public void UpdateResultInfo()
		{
			// Mass is taken from the first clone only; all clones in a list share one hash and so
			// are taken to have equal size.
			CalculateMass();
			foreach (var c in ClonedCodeSequences)
			{
				c.HashIncludingVariableNames = CalculateStatementListHashCodeWithVariableNames(c.StatementList);
				c.HashIncludingLiteralValues = CalculateStatementListHashCodeWithLiteralValues(c.StatementList);
			}
		}

		internal void CalculateMass()
		{
			if (ClonedCodeSequences.Count() > 0)
			{
				int m = 0;
				foreach (var stat in ClonedCodeSequences[0].StatementList)
				{
					m += SubNodeCounter.SimplyCountSubnodes(stat);
				}
				Mass = m;
			}
		}

		/// <summary>
		/// Each call feeds one statement into the same incremental calculator, so the last returned
		/// value covers the whole list; an empty list yields 0.
		/// </summary>
		private static uint CalculateStatementListHashCode(HashcodeCalculatorForEquality hceq, IEnumerable<_IStatement> statements)
		{
			uint hashcode = (uint) 0;
			foreach (_IStatement state in statements)
			{
				hashcode = hceq.CalculateHashIncremental(state);
			}
			return hashcode;
		}
		
		/// <summary>
		/// This hash and the literal hash let the result view tell whether clones differ only in
		/// identifiers or only in literal values.
		/// </summary>
		private static uint CalculateStatementListHashCodeWithVariableNames(IEnumerable<_IStatement> statements)
		{
			return CalculateStatementListHashCode(HashcodeCalculatorForEquality.CreateCalculatorWithVariableNames(),statements);
		}
				
		private static uint CalculateStatementListHashCodeWithLiteralValues(IEnumerable<_IStatement> statements)
		{
			return CalculateStatementListHashCode(HashcodeCalculatorForEquality.CreateCalculatorWithLiteralValues(),statements);
		}
	}
}
