/*
 * Builds a constant pool for emitted code. Integer, float, double and address constants are each
 * stored once, along with their byte offset from the table start. The table also acts as a
 * compiled-code entry, which writes its entries, lists their relocations and disassembles them.
 * Each of these passes walks the entries in insertion order. The equality comparer decides which
 * constants count as duplicates, so callers can look up an offset with any equal entry.
 */
namespace PELTELOR.ElreVia.CodeARM64 {
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Two entries are equal only when area, size, floating-point flag and raw value all match. The
	/// hash combines the same four fields, so equal entries always hash alike.
	/// </summary>
	internal class ConstantTableEntryEqualityComparer: IEqualityComparer<ConstantTableEntry> {
		#region IEqualityComparer<ConstantTableEntry> Members

		public bool Equals(ConstantTableEntry x, ConstantTableEntry y) {
			return ((x.Area == y.Area) && (x.Size == y.Size) && (x.FloatingPoint == y.FloatingPoint) && (x.ulValue == y.ulValue));
		}

		public int GetHashCode(ConstantTableEntry obj) {
			return obj.ulValue.GetHashCode() ^ obj.Size.GetHashCode() ^ obj.Area.GetHashCode() ^ obj.FloatingPoint.GetHashCode();
		}

		#endregion
	}

	internal interface IConstantTable: IRiscCompiledCodeEntry {
		ConstantTableEntry Add(float fConstant);
		ConstantTableEntry Add(double dConstant);
		ConstantTableEntry Add(ulong ulConstant);
		ConstantTableEntry AddAddress(ulong ulAddress, int iArea);
		int Count { get; }
		int GetOffset(ConstantTableEntry cte);
		int InstructionIndex { get; set; }
		int CodeOffset { get; set; }
	}

	public class NewConstantTable : IConstantTable {
		/// <summary>
		/// Keeps insertion order, which sets both the byte layout and the offsets. The dictionary
		/// maps each distinct entry to its offset from the table start.
		/// </summary>
		private List<ConstantTableEntry> _alCte = new List<ConstantTableEntry>();
		private LDictionary<ConstantTableEntry, uint> _dictEntries = new LDictionary<ConstantTableEntry, uint>(new ConstantTableEntryEqualityComparer());

		/// <summary>
		/// A value of -1 means no position has been assigned yet.
		/// </summary>
		public int InstructionIndex { get; set; } = -1;

		public int CodeOffset { get; set; } = -1;

		public NewConstantTable(uint uiStartOffset) {
			this.StartOffset = uiStartOffset;
		}

		#region IRiscCompiledCodeEntry Members

		public uint StartOffset {
			get;
			set;
		}

		public uint CodeSize {
			get;
			private set;
		}

		public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd) {
			foreach (ConstantTableEntry cte in this._alCte) {
				cte.WriteCode(bw, BackEnd);
			}
		}

		public bool IsInstruction() {
			return false;
		}

		public IBreakpoint Breakpoint {
			get {
				return null;
			}
			set {
			}
		}

		/// <summary>
		/// A constant table holds no labels, so any resolve request fails the assertion before
		/// returning true.
		/// </summary>
		public bool ResolveLabel(int nDistance, String stLabel, IRiscBackEnd BackEnd) {
			BackEnd.Assert(false, "Can't resolve label");
			return true;
		}

		/// <summary>
		/// Advances the offset by each entry's size, in the same order used by WriteCode, so each
		/// relocation points at its entry's bytes. Only entries with a non-negative area that are
		/// not floating point get a relocation. For example, two 8-byte entries starting at 100,
		/// where the second is an address, give one relocation at 108.
		/// </summary>
		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset) {
			for (int i = 0; i < this._alCte.Count; i++) {
				ConstantTableEntry cte = this._alCte[i];
				if (cte.Area >= 0 && !cte.FloatingPoint) {
					rl.AddRelocation(cte.Area, nCurrentOffset);
				}
				nCurrentOffset += cte.Size;
			}
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc) {
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd) {
			bool bSuccess = true;

			sb.Append(";Begin constant table:\r\n");
			foreach (ConstantTableEntry cte in this._alCte) {
				if (!cte.Disassemble(uiStartAddress, sb, BackEnd)) {
					bSuccess = false;
				}
				uiStartAddress += cte.Size;
			}
			sb.Append(";End constant table");

			return bSuccess;
		}

		public string ErrorMessage {
			get {
				return null;
			}
		}

		#endregion

		/// <summary>
		/// Returns the new object even when an equal entry is already stored. Lookup uses value
		/// equality, so GetOffset still finds the stored entry's offset.
		/// </summary>
		public ConstantTableEntry AddAddress(ulong ulAddress, int iArea) {
			ConstantTableEntry cte = new ConstantTableEntry(ulAddress, iArea);
			if (!this._dictEntries.ContainsKey(cte)) {
				this.Add(cte);
			}
			return cte;
		}

		public ConstantTableEntry Add(ulong ulConstant) {
			ConstantTableEntry cte = new ConstantTableEntry(ulConstant);
			if (!this._dictEntries.ContainsKey(cte)) {
				this.Add(cte);
			}
			return cte;
		}

		public ConstantTableEntry Add(float f) {
			ConstantTableEntry cte = new ConstantTableEntry(f);
			if (!this._dictEntries.ContainsKey(cte)) {
				this.Add(cte);
			}
			return cte;
		}

		public ConstantTableEntry Add(double d) {
			ConstantTableEntry cte = new ConstantTableEntry(d);
			if (!this._dictEntries.ContainsKey(cte)) {
				this.Add(cte);
			}
			return cte;
		}

		/// <summary>
		/// The offset is taken before CodeSize grows, so the first entry gets 0. For example, sizes
		/// of 4 and then 8 give offsets 0 and 4 and a CodeSize of 12. No alignment padding is
		/// inserted here.
		/// </summary>
		private void Add(ConstantTableEntry cte) {
			this._alCte.Add(cte);
			this._dictEntries.Add(cte, CodeSize);
			this.CodeSize += cte.Size;
		}

		public int Count {
			get {
				return this._alCte.Count;
			}
		}

		/// <summary>
		/// The result is relative to the table's start, not to the code as a whole.
		/// </summary>
		public int GetOffset(ConstantTableEntry cte) {
			return (int)this._dictEntries[cte];
		}
	}
}
