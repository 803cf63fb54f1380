/*
 * Collects the constants that compiled code loads from memory: 64-bit integers, 64-bit addresses
 * tied to an area, floats and doubles. The whole table is one entry in the compiled code stream.
 * Each Add method reuses an equal entry it finds by linear search, or else appends a new one. List
 * order is the byte layout, so GetOffset, CodeSize, WriteCode, AddRelocations and Disassemble all
 * walk the same list in the same order and agree on every offset.
 */
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Text;

namespace PELTELOR.ElreVia.CodeARM64
{
	public class ConstantTable : IConstantTable, IRiscCompiledCodeEntry
	{
		/// <summary>
		/// Entries are only appended, never removed or reordered, so an offset returned by
		/// GetOffset stays valid as the table grows.
		/// </summary>
		private List<ConstantTableEntry> _alCte = new List<ConstantTableEntry>();

		/// <summary>
		/// Both positions stay at -1 until a caller assigns them.
		/// </summary>
		public int InstructionIndex { get; set; } = -1;
		public int CodeOffset { get; set; } = -1;

		public ConstantTable()
		{
		}

		#region IRiscCompiledCodeEntry Members

		/// <summary>
		/// Entries are packed back to back with no padding, so a float followed by a double gives 4
		/// + 8 = 12.
		/// </summary>
		public uint CodeSize
		{
			get
			{
				uint uiCodeSize = 0;
				foreach (var cte in _alCte)
				{
					uiCodeSize += cte.Size;
				}
				return uiCodeSize;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach (var cte in _alCte)
			{
				cte.WriteCode(bw, BackEnd);
			}
		}

		public bool IsInstruction()
		{
			return false;
		}

		public IBreakpoint Breakpoint
		{
			get { return null; }		//Breakpoints are never set for constant table entries
			set { }
		}

		/// <summary>
		/// The table holds no label references, so being asked to resolve one is reported through
		/// the back end's assert.
		/// </summary>
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			BackEnd.Assert(false, "Can't resolve label");
			return true;
		}

		/// <summary>
		/// nCurrentOffset is where the table starts. Each address entry gets a relocation at its
		/// own position: with a float first and an address second at 0x100, the address is
		/// relocated at 0x104.
		/// </summary>
		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			for (int i = 0; i < _alCte.Count; i++)
			{
				ConstantTableEntry cte = _alCte[i];

				if (cte.Area >= 0 && !cte.FloatingPoint)
				{
					rl.AddRelocation(cte.Area, nCurrentOffset);
				}

				nCurrentOffset += cte.Size;
			}
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			//Breakpoints are not set for constant table entries, so we don't need to track any successors
		}

		/// <summary>
		/// A failed entry does not stop the listing, so every entry is still shown, but false is
		/// returned.
		/// </summary>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			bool bRet = true;

			sb.Append(";Begin constant table:\r\n");

			foreach (ConstantTableEntry cte in _alCte)
			{
				if (!cte.Disassemble(uiStartAddress, sb, BackEnd))
				{
					bRet = false;
				}

				uiStartAddress += cte.Size;
			}

			sb.Append(";End constant table");

			return bRet;
		}

		public string ErrorMessage
		{
			get { return null; }
		}

		#endregion

		#region IConstantTable Members

		/// <summary>
		/// An address is reused only for the same area and value, so one value in two areas takes
		/// two slots.
		/// </summary>
		public ConstantTableEntry AddAddress(ulong ulAddress, int iArea)
		{
			foreach (ConstantTableEntry cte in _alCte)
			{
				if (cte.Area == iArea && cte.Size == 8 && cte.ulValue == ulAddress)
				{
					return cte;
				}
			}

			ConstantTableEntry cteNew = new ConstantTableEntry(ulAddress, iArea);

			_alCte.Add(cteNew);

			return cteNew;
		}

		/// <summary>
		/// This matches any 8-byte entry without an area whose bits equal the value, including a
		/// double with that bit pattern; the bytes written are the same.
		/// </summary>
		public ConstantTableEntry Add(ulong ulConstant)
		{
			foreach (ConstantTableEntry cte in _alCte)
			{
				if (cte.Area == -1 && cte.Size == 8 && cte.ulValue == ulConstant)
				{
					return cte;
				}
			}

			ConstantTableEntry cteNew = new ConstantTableEntry(ulConstant);

			_alCte.Add(cteNew);

			return cteNew;
		}

		/// <summary>
		/// Floats compare with ==, so a NaN never matches and each NaN gets its own slot.
		/// </summary>
		public ConstantTableEntry Add(float f)
		{
			foreach (ConstantTableEntry cte in _alCte)
			{
				if (cte.Area < 0 && cte.Size == 4 && cte.fValue == f)
				{
					return cte;
				}
			}

			ConstantTableEntry cteNew = new ConstantTableEntry(f);

			_alCte.Add(cteNew);

			return cteNew;
		}

		public ConstantTableEntry Add(double d)
		{
			foreach (ConstantTableEntry cte in _alCte)
			{
				if (cte.Area < 0 && cte.Size == 8 && cte.dValue == d)
				{
					return cte;
				}
			}

			ConstantTableEntry cteNew = new ConstantTableEntry(d);

			_alCte.Add(cteNew);

			return cteNew;
		}

		/// <summary>
		/// The entry is found by reference, and the sizes before it are summed. For [double, float,
		/// ulong], the ulong is at 8 + 4 = 12. If the entry is absent, the result is the total
		/// size.
		/// </summary>
		public int GetOffset(ConstantTableEntry cteIn)
		{
			int iOffset = 0;

			foreach (ConstantTableEntry cte in _alCte)
			{
				if(cte == cteIn)
				{
					return iOffset;
				}

				iOffset += cte.Size;
			}

			return iOffset;
		}

		public int Count
		{
			get { return _alCte.Count; }
		}

		#endregion
	}

	/// <summary>
	/// One constant: 8 bytes for integers, addresses and doubles, 4 bytes for floats. The value is
	/// kept in an Int64Union and read back as whichever type is needed.
	/// </summary>
	public class ConstantTableEntry
	{
		private byte _bySize = 0;
		private bool _bFloatingPoint = false;
		/// <summary>
		/// -1 means no area, so the entry gets no relocation.
		/// </summary>
		private int _iArea = -1;
		private Int64Union _union = Int64Union.Empty();

		public ConstantTableEntry(ulong ulValue, int iArea)
		{
			_bFloatingPoint = false;
			_iArea = iArea;
			_union.m_ulong = ulValue;
			_bySize = 8;
		}

		public ConstantTableEntry(ulong ulValue)
		{
			_bFloatingPoint = false;
			_iArea = -1;
			_union.m_ulong = ulValue;
			_bySize = 8;
		}

		public ConstantTableEntry(float f)
		{
			_bFloatingPoint = true;
			_iArea = -1;
			_union.m_float = f;
			_bySize = 4;
		}

		public ConstantTableEntry(double d)
		{
			_bFloatingPoint = true;
			_iArea = -1;
			_union.m_double = d;
			_bySize = 8;
		}

		/// <summary>
		/// BinaryWriter writes little-endian, so swapping first gives big-endian output when
		/// MotorolaByteOrder is set. Float bits are written through m_uint0.
		/// </summary>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			if (_bySize == 8)
			{
				if (BackEnd.Options.MotorolaByteOrder)
				{
					bw.Write(BitHelper.Swap(_union.m_ulong));
				}
				else
				{
					bw.Write(_union.m_ulong);
				}
			}
			else if (_bySize == 4)
			{
				if (BackEnd.Options.MotorolaByteOrder)
				{
					bw.Write(BitHelper.Swap(_union.m_uint0));
				}
				else
				{
					bw.Write(_union.m_uint0);
				}
			}
			else
			{
				// The constructors set only 8 or 4, so this branch is reached only by an entry not
				// built by them.
				BackEnd.Assert(false, "Invalid constant");
			}
		}

		/// <summary>
		/// The hex column shows the bytes in memory order, swapped as WriteCode swaps them. The
		/// value follows, with suffix d for double or f for float.
		/// </summary>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			if (Size == 8)
			{
				ulong ulValue = _union.m_ulong;

				if (BackEnd.Options.MotorolaByteOrder)
				{
					ulValue = BitHelper.Swap(ulValue);
				}

				if (FloatingPoint)
				{
					sb.AppendFormat("{0:X8}    0x{1:X16}: {2}d\r\n", uiStartAddress, ulValue, dValue);
				}
				else
				{
					sb.AppendFormat("{0:X8}    0x{1:X16}: {2}\r\n", uiStartAddress, ulValue, this.ulValue);
				}
			}
			else if (Size == 4)
			{
				uint uiValue = _union.m_uint0;

				if (BackEnd.Options.MotorolaByteOrder)
				{
					uiValue = BitHelper.Swap(uiValue);
				}

				sb.AppendFormat("{0:X8}    0x{1:X8}: {2}f\r\n", uiStartAddress, uiValue, fValue);
			}
			else
			{
				sb.AppendFormat("{0:X8}    {1}\r\n", uiStartAddress, "???");
				return false;
			}

			return true;
		}

		#region Properties

		public int Area
		{
			get { return _iArea; }
		}

		public byte Size
		{
			get { return _bySize; }
		}

		public bool FloatingPoint
		{
			get { return _bFloatingPoint; }
		}

		public ulong ulValue
		{
			get { return _union.m_ulong; }
		}

		public float fValue
		{
			get { return _union.m_float; }
		}

		public double dValue
		{
			get { return _union.m_double; }
		}

		#endregion
	}
}
