// Written for this build: the decoding half of 012's ARM64 disassembler (only its operand helpers were shipped).
namespace PELTELOR.ElreVia.CodeARM64
{
	using System;
	using System.Text;

	/// <summary>
	/// Lists A64 instructions as assembler text: the integer and floating point instructions the ARM64 code
	/// generator emits (data processing with immediates and registers, moves, loads and stores, branches,
	/// scalar floating point). Other encodings (e.g. the vector instructions) are shown as a word and reported
	/// as not decoded.
	/// </summary>
	public abstract partial class Disassembler
	{
		/// <summary>Appends the text of the instruction at the address; false when it is not decoded.</summary>
		public static bool DisassembleInstruction(uint uiInstruction, uint uiInstructionAddress, StringBuilder sb)
		{
			string st = Decode(uiInstruction, uiInstructionAddress);
			if (st == null)
			{
				sb.AppendFormat(".word\t0x{0:X8}", uiInstruction);
				return false;
			}
			sb.Append(st);
			return true;
		}

		static string Decode(uint ui, uint uiAddress)
		{
			if (ui == 0xD503201F)
				return "nop";
			if ((ui & 0xFFFFF0FF) == 0xD50330BF)
				return "dmb\t" + BarrierOption(GetBits(ui, 8, 4));
			if ((ui & 0x1F000000) == 0x11000000)
				return AddSubImmediate(ui);
			if ((ui & 0x1F800000) == 0x12000000)
				return LogicalImmediate(ui);
			if ((ui & 0x1F800000) == 0x12800000)
				return MoveWide(ui);
			if ((ui & 0x1F800000) == 0x13000000)
				return Bitfield(ui);
			if ((ui & 0x1F000000) == 0x10000000)
				return Adr(ui, uiAddress);
			if ((ui & 0x7C000000) == 0x14000000)
				return string.Format("{0}\t0x{1:X8}", GetBit(ui, 31) ? "bl" : "b", (uint)(uiAddress + (GetImm26(ui) << 2)));
			if ((ui & 0xFF000010) == 0x54000000)
				return string.Format("b.{0}\t0x{1:X8}", GetCondition(ui, 0, false), (uint)(uiAddress + (GetImm19(ui) << 2)));
			if ((ui & 0x7E000000) == 0x34000000)
				return string.Format("{0}\t{1}, 0x{2:X8}", GetBit(ui, 24) ? "cbnz" : "cbz", GPR(GetRt(ui), GetBit(ui, 31), false), (uint)(uiAddress + (GetImm19(ui) << 2)));
			if ((ui & 0x7E000000) == 0x36000000)
				return string.Format("{0}\t{1}, #{2}, 0x{3:X8}", GetBit(ui, 24) ? "tbnz" : "tbz", GPR(GetRt(ui), GetBit(ui, 31), false),
					(GetBit(ui, 31) ? 32u : 0u) + GetBits(ui, 19, 5), (uint)(uiAddress + (GetImm14(ui) << 2)));
			if ((ui & 0xFFFFFC1F) == 0xD61F0000)
				return "br\t" + GPR(GetRn(ui), true, false);
			if ((ui & 0xFFFFFC1F) == 0xD63F0000)
				return "blr\t" + GPR(GetRn(ui), true, false);
			if ((ui & 0xFFFFFC1F) == 0xD65F0000)
				return GetRn(ui) == 30 ? "ret" : "ret\t" + GPR(GetRn(ui), true, false);
			if ((ui & 0x1F000000) == 0x0A000000)
				return LogicalShiftedRegister(ui);
			if ((ui & 0x1F200000) == 0x0B000000)
				return AddSubShiftedRegister(ui);
			if ((ui & 0x1F200000) == 0x0B200000)
				return AddSubExtendedRegister(ui);
			if ((ui & 0x1FE00000) == 0x1A800000)
				return ConditionalSelect(ui);
			if ((ui & 0x5FE00000) == 0x1AC00000)
				return DataProcessing2Source(ui);
			if ((ui & 0x1F000000) == 0x1B000000)
				return DataProcessing3Source(ui);
			if ((ui & 0x3B000000) == 0x18000000)
				return LoadLiteral(ui, uiAddress);
			if ((ui & 0x3F000000) == 0x08000000)
				return LoadStoreExclusive(ui);
			if ((ui & 0x3A000000) == 0x28000000)
				return LoadStorePair(ui);
			if ((ui & 0x3A000000) == 0x38000000)
				return LoadStoreRegister(ui);
			if ((ui & 0x5F200000) == 0x1E200000)
				return FloatingPoint(ui);
			return null;
		}

		#region Registers

		private static uint GetRd(uint uiInstruction)
		{
			return GetBits(uiInstruction, 0, 5);
		}

		private static uint GetRn(uint uiInstruction)
		{
			return GetBits(uiInstruction, 5, 5);
		}

		private static uint GetRm(uint uiInstruction)
		{
			return GetBits(uiInstruction, 16, 5);
		}

		private static uint GetRa(uint uiInstruction)
		{
			return GetBits(uiInstruction, 10, 5);
		}

		private static uint GetRt(uint uiInstruction)
		{
			return GetBits(uiInstruction, 0, 5);
		}

		private static uint GetRt2(uint uiInstruction)
		{
			return GetBits(uiInstruction, 10, 5);
		}

		/// <summary>A general purpose register: x/w with its number; 31 is the stack pointer or the zero register.</summary>
		private static string GPR(uint uiReg, bool b64Bit, bool bStackPointer)
		{
			if (uiReg == 31)
				return bStackPointer ? (b64Bit ? "sp" : "wsp") : (b64Bit ? "xzr" : "wzr");
			return (b64Bit ? "x" : "w") + uiReg;
		}

		/// <summary>A floating point / SIMD register of the size: b, h, s, d or q with its number.</summary>
		private static string GetFPURegName(uint uiReg, FPUSize size)
		{
			switch (size)
			{
				case FPUSize.B: return "b" + uiReg;
				case FPUSize.H: return "h" + uiReg;
				case FPUSize.S: return "s" + uiReg;
				case FPUSize.D: return "d" + uiReg;
				case FPUSize.Q: return "q" + uiReg;
				default: return "v" + uiReg;
			}
		}

		private static string Immediate(long l)
		{
			return "#" + l;
		}

		private static string BarrierOption(uint uiOption)
		{
			switch (uiOption)
			{
				case 15: return "sy";
				case 14: return "st";
				case 13: return "ld";
				case 11: return "ish";
				case 10: return "ishst";
				case 9: return "ishld";
				default: return Immediate(uiOption);
			}
		}

		#endregion

		#region Data processing (immediate)

		private static string AddSubImmediate(uint ui)
		{
			bool b64 = GetBit(ui, 31);
			bool bSub = GetBit(ui, 30);
			bool bSetFlags = GetBit(ui, 29);
			uint uiImm = GetUImm12(ui);
			string stShift = GetBit(ui, 22) ? ", lsl #12" : string.Empty;
			uint uiRd = GetRd(ui), uiRn = GetRn(ui);
			if (bSetFlags && uiRd == 31)
				return string.Format("{0}\t{1}, {2}{3}", bSub ? "cmp" : "cmn", GPR(uiRn, b64, true), Immediate(uiImm), stShift);
			if (!bSub && !bSetFlags && uiImm == 0 && stShift.Length == 0 && (uiRd == 31 || uiRn == 31))
				return string.Format("mov\t{0}, {1}", GPR(uiRd, b64, true), GPR(uiRn, b64, true));
			return string.Format("{0}{1}\t{2}, {3}, {4}{5}", bSub ? "sub" : "add", bSetFlags ? "s" : string.Empty,
				GPR(uiRd, b64, !bSetFlags), GPR(uiRn, b64, true), Immediate(uiImm), stShift);
		}

		private static string LogicalImmediate(uint ui)
		{
			bool b64 = GetBit(ui, 31);
			uint uiOpc = GetBits(ui, 29, 2);
			ulong ulImm;
			if (!DecodeBitMask(GetBit(ui, 22), GetBits(ui, 10, 6), GetBits(ui, 16, 6), b64, out ulImm))
				return null;
			uint uiRd = GetRd(ui), uiRn = GetRn(ui);
			string stImm = string.Format("#0x{0:X}", ulImm);
			if (uiOpc == 3 && uiRd == 31)
				return string.Format("tst\t{0}, {1}", GPR(uiRn, b64, false), stImm);
			if (uiOpc == 1 && uiRn == 31)
				return string.Format("mov\t{0}, {1}", GPR(uiRd, b64, true), stImm);
			string[] mnemonics = { "and", "orr", "eor", "ands" };
			return string.Format("{0}\t{1}, {2}, {3}", mnemonics[uiOpc], GPR(uiRd, b64, uiOpc != 3), GPR(uiRn, b64, false), stImm);
		}

		/// <summary>The value of a bitmask immediate (N:immr:imms) of 32 or 64 bits; false for a reserved encoding.</summary>
		private static bool DecodeBitMask(bool bN, uint uiImms, uint uiImmr, bool b64, out ulong ulImm)
		{
			ulImm = 0;
			uint uiCombined = (bN ? 64u : 0u) | (~uiImms & 0x3F);
			int nLen = -1;
			for (int i = 6; i >= 0; i--)
			{
				if ((uiCombined & (1u << i)) != 0)
				{
					nLen = i;
					break;
				}
			}
			if (nLen < 1 || (!b64 && nLen == 6))
				return false;
			int nSize = 1 << nLen;
			uint uiLevels = (uint)nSize - 1;
			int nS = (int)(uiImms & uiLevels);
			int nR = (int)(uiImmr & uiLevels);
			if (nS == nSize - 1)
				return false;
			ulong ulElement = (nS + 1 == 64) ? ulong.MaxValue : ((1UL << (nS + 1)) - 1);
			if (nR != 0)
			{
				ulong ulMask = nSize == 64 ? ulong.MaxValue : ((1UL << nSize) - 1);
				ulElement = ((ulElement >> nR) | (ulElement << (nSize - nR))) & ulMask;
			}
			int nWidth = b64 ? 64 : 32;
			for (int nPos = 0; nPos < nWidth; nPos += nSize)
				ulImm |= ulElement << nPos;
			if (!b64)
				ulImm &= 0xFFFFFFFFUL;
			return true;
		}

		private static string MoveWide(uint ui)
		{
			bool b64 = GetBit(ui, 31);
			uint uiOpc = GetBits(ui, 29, 2);
			uint uiHw = GetBits(ui, 21, 2);
			uint uiImm16 = GetBits(ui, 5, 16);
			if (uiOpc == 1 || (!b64 && uiHw > 1))
				return null;
			string[] mnemonics = { "movn", null, "movz", "movk" };
			string stShift = uiHw == 0 ? string.Empty : ", lsl #" + (uiHw * 16);
			return string.Format("{0}\t{1}, #0x{2:X}{3}", mnemonics[uiOpc], GPR(GetRd(ui), b64, false), uiImm16, stShift);
		}

		private static string Bitfield(uint ui)
		{
			bool b64 = GetBit(ui, 31);
			uint uiOpc = GetBits(ui, 29, 2);
			uint uiImmr = GetBits(ui, 16, 6);
			uint uiImms = GetBits(ui, 10, 6);
			uint uiRd = GetRd(ui), uiRn = GetRn(ui);
			uint uiWidth = b64 ? 64u : 32u;
			string stRd = GPR(uiRd, b64, false);
			if (uiOpc == 0 && uiImmr == 0 && (uiImms == 7 || uiImms == 15 || uiImms == 31))
				return string.Format("sxt{0}\t{1}, {2}", uiImms == 7 ? "b" : uiImms == 15 ? "h" : "w", stRd, GPR(uiRn, false, false));
			if (uiOpc == 2 && uiImmr == 0 && !b64 && (uiImms == 7 || uiImms == 15))
				return string.Format("uxt{0}\t{1}, {2}", uiImms == 7 ? "b" : "h", stRd, GPR(uiRn, false, false));
			string stRn = GPR(uiRn, b64, false);
			if (uiOpc == 0 && uiImms == uiWidth - 1)
				return string.Format("asr\t{0}, {1}, #{2}", stRd, stRn, uiImmr);
			if (uiOpc == 2 && uiImms == uiWidth - 1)
				return string.Format("lsr\t{0}, {1}, #{2}", stRd, stRn, uiImmr);
			if (uiOpc == 2 && uiImms + 1 == uiImmr)
				return string.Format("lsl\t{0}, {1}, #{2}", stRd, stRn, uiWidth - uiImmr);
			string[] mnemonics = { "sbfm", "bfm", "ubfm", null };
			if (mnemonics[uiOpc] == null)
				return null;
			return string.Format("{0}\t{1}, {2}, #{3}, #{4}", mnemonics[uiOpc], stRd, stRn, uiImmr, uiImms);
		}

		private static string Adr(uint ui, uint uiAddress)
		{
			long lImm = ((long)SignExtend(GetBits(ui, 5, 19), 19) << 2) | GetBits(ui, 29, 2);
			if (GetBit(ui, 31))
				return string.Format("adrp\t{0}, 0x{1:X}", GPR(GetRd(ui), true, false), ((long)uiAddress & ~0xFFFL) + (lImm << 12));
			return string.Format("adr\t{0}, 0x{1:X8}", GPR(GetRd(ui), true, false), (uint)(uiAddress + lImm));
		}

		#endregion

		#region Branches and data processing (register)

		private static readonly string[] SHIFTS = { "lsl", "lsr", "asr", "ror" };

		private static string ShiftSuffix(uint ui)
		{
			uint uiAmount = GetBits(ui, 10, 6);
			return uiAmount == 0 ? string.Empty : string.Format(", {0} #{1}", SHIFTS[GetBits(ui, 22, 2)], uiAmount);
		}

		private static string LogicalShiftedRegister(uint ui)
		{
			bool b64 = GetBit(ui, 31);
			uint uiOpc = GetBits(ui, 29, 2);
			bool bNot = GetBit(ui, 21);
			uint uiRd = GetRd(ui), uiRn = GetRn(ui), uiRm = GetRm(ui);
			string stShift = ShiftSuffix(ui);
			if (uiOpc == 1 && uiRn == 31 && stShift.Length == 0)
				return string.Format("{0}\t{1}, {2}", bNot ? "mvn" : "mov", GPR(uiRd, b64, false), GPR(uiRm, b64, false));
			if (uiOpc == 3 && !bNot && uiRd == 31)
				return string.Format("tst\t{0}, {1}{2}", GPR(uiRn, b64, false), GPR(uiRm, b64, false), stShift);
			string[] mnemonics = bNot ? new[] { "bic", "orn", "eon", "bics" } : new[] { "and", "orr", "eor", "ands" };
			return string.Format("{0}\t{1}, {2}, {3}{4}", mnemonics[uiOpc], GPR(uiRd, b64, false), GPR(uiRn, b64, false), GPR(uiRm, b64, false), stShift);
		}

		private static string AddSubShiftedRegister(uint ui)
		{
			bool b64 = GetBit(ui, 31);
			bool bSub = GetBit(ui, 30);
			bool bSetFlags = GetBit(ui, 29);
			uint uiRd = GetRd(ui), uiRn = GetRn(ui), uiRm = GetRm(ui);
			if (GetBits(ui, 22, 2) == 3)
				return null;
			string stShift = ShiftSuffix(ui);
			if (bSetFlags && uiRd == 31)
				return string.Format("{0}\t{1}, {2}{3}", bSub ? "cmp" : "cmn", GPR(uiRn, b64, false), GPR(uiRm, b64, false), stShift);
			if (bSub && uiRn == 31)
				return string.Format("neg{0}\t{1}, {2}{3}", bSetFlags ? "s" : string.Empty, GPR(uiRd, b64, false), GPR(uiRm, b64, false), stShift);
			return string.Format("{0}{1}\t{2}, {3}, {4}{5}", bSub ? "sub" : "add", bSetFlags ? "s" : string.Empty,
				GPR(uiRd, b64, false), GPR(uiRn, b64, false), GPR(uiRm, b64, false), stShift);
		}

		private static string AddSubExtendedRegister(uint ui)
		{
			bool b64 = GetBit(ui, 31);
			bool bSub = GetBit(ui, 30);
			bool bSetFlags = GetBit(ui, 29);
			uint uiOption = GetBits(ui, 13, 3);
			uint uiAmount = GetBits(ui, 10, 3);
			if (uiAmount > 4)
				return null;
			string[] extends = { "uxtb", "uxth", "uxtw", "uxtx", "sxtb", "sxth", "sxtw", "sxtx" };
			bool bRm64 = (uiOption & 3) == 3;
			string stExtend = extends[uiOption] + (uiAmount == 0 ? string.Empty : " #" + uiAmount);
			return string.Format("{0}{1}\t{2}, {3}, {4}, {5}", bSub ? "sub" : "add", bSetFlags ? "s" : string.Empty,
				GPR(GetRd(ui), b64, !bSetFlags), GPR(GetRn(ui), b64, true), GPR(GetRm(ui), b64 && bRm64, false), stExtend);
		}

		private static string ConditionalSelect(uint ui)
		{
			bool b64 = GetBit(ui, 31);
			uint uiOp = (GetBit(ui, 30) ? 2u : 0u) | GetBits(ui, 10, 2);
			if (GetBit(ui, 29) || GetBits(ui, 11, 1) != 0)
				return null;
			uint uiRd = GetRd(ui), uiRn = GetRn(ui), uiRm = GetRm(ui);
			if (uiOp == 1 && uiRn == 31 && uiRm == 31)
				return string.Format("cset\t{0}, {1}", GPR(uiRd, b64, false), GetCondition(ui, 12, true));
			if (uiOp == 2 && uiRn == 31 && uiRm == 31)
				return string.Format("csetm\t{0}, {1}", GPR(uiRd, b64, false), GetCondition(ui, 12, true));
			string[] mnemonics = { "csel", "csinc", "csinv", "csneg" };
			return string.Format("{0}\t{1}, {2}, {3}, {4}", mnemonics[uiOp], GPR(uiRd, b64, false), GPR(uiRn, b64, false), GPR(uiRm, b64, false),
				GetCondition(ui, 12, false));
		}

		private static string DataProcessing2Source(uint ui)
		{
			bool b64 = GetBit(ui, 31);
			string stMnemonic;
			switch (GetBits(ui, 10, 6))
			{
				case 2: stMnemonic = "udiv"; break;
				case 3: stMnemonic = "sdiv"; break;
				case 8: stMnemonic = "lsl"; break;
				case 9: stMnemonic = "lsr"; break;
				case 10: stMnemonic = "asr"; break;
				case 11: stMnemonic = "ror"; break;
				default: return null;
			}
			return string.Format("{0}\t{1}, {2}, {3}", stMnemonic, GPR(GetRd(ui), b64, false), GPR(GetRn(ui), b64, false), GPR(GetRm(ui), b64, false));
		}

		private static string DataProcessing3Source(uint ui)
		{
			bool b64 = GetBit(ui, 31);
			uint uiOp = (GetBits(ui, 21, 3) << 1) | GetBits(ui, 15, 1);
			uint uiRd = GetRd(ui), uiRn = GetRn(ui), uiRm = GetRm(ui), uiRa = GetRa(ui);
			switch (uiOp)
			{
				case 0:
				case 1:
					bool bSub = uiOp == 1;
					if (uiRa == 31)
						return string.Format("{0}\t{1}, {2}, {3}", bSub ? "mneg" : "mul", GPR(uiRd, b64, false), GPR(uiRn, b64, false), GPR(uiRm, b64, false));
					return string.Format("{0}\t{1}, {2}, {3}, {4}", bSub ? "msub" : "madd", GPR(uiRd, b64, false), GPR(uiRn, b64, false), GPR(uiRm, b64, false), GPR(uiRa, b64, false));
				case 2:
				case 10:
					if (!b64)
						return null;
					bool bUnsigned = uiOp == 10;
					if (uiRa == 31)
						return string.Format("{0}mull\t{1}, {2}, {3}", bUnsigned ? "u" : "s", GPR(uiRd, true, false), GPR(uiRn, false, false), GPR(uiRm, false, false));
					return string.Format("{0}maddl\t{1}, {2}, {3}, {4}", bUnsigned ? "u" : "s", GPR(uiRd, true, false), GPR(uiRn, false, false), GPR(uiRm, false, false), GPR(uiRa, true, false));
				case 4:
				case 12:
					if (!b64)
						return null;
					return string.Format("{0}mulh\t{1}, {2}, {3}", uiOp == 12 ? "u" : "s", GPR(uiRd, true, false), GPR(uiRn, true, false), GPR(uiRm, true, false));
				default:
					return null;
			}
		}

		#endregion

		#region Loads and stores

		private static string LoadLiteral(uint ui, uint uiAddress)
		{
			uint uiOpc = GetBits(ui, 30, 2);
			string stTarget = string.Format("0x{0:X8}", (uint)(uiAddress + (GetImm19(ui) << 2)));
			if (GetBit(ui, 26))
			{
				FPUSize[] sizes = { FPUSize.S, FPUSize.D, FPUSize.Q };
				if (uiOpc == 3)
					return null;
				return string.Format("ldr\t{0}, {1}", GetFPURt(ui, sizes[uiOpc]), stTarget);
			}
			switch (uiOpc)
			{
				case 0: return string.Format("ldr\t{0}, {1}", GPR(GetRt(ui), false, false), stTarget);
				case 1: return string.Format("ldr\t{0}, {1}", GPR(GetRt(ui), true, false), stTarget);
				case 2: return string.Format("ldrsw\t{0}, {1}", GPR(GetRt(ui), true, false), stTarget);
				default: return string.Format("prfm\t#{0}, {1}", GetRt(ui), stTarget);
			}
		}

		private static string LoadStoreExclusive(uint ui)
		{
			uint uiSize = GetBits(ui, 30, 2);
			bool bLoad = GetBit(ui, 22);
			bool bPair = GetBit(ui, 21);
			bool bOrdered = GetBit(ui, 15);
			if (bPair || GetBit(ui, 23))
				return null;
			string stSuffix = uiSize == 0 ? "b" : uiSize == 1 ? "h" : string.Empty;
			bool b64 = uiSize == 3;
			string stBase = "[" + GPR(GetRn(ui), true, true) + "]";
			if (bLoad)
				return string.Format("{0}xr{1}\t{2}, {3}", bOrdered ? "lda" : "ld", stSuffix, GPR(GetRt(ui), b64, false), stBase);
			return string.Format("{0}xr{1}\t{2}, {3}, {4}", bOrdered ? "stl" : "st", stSuffix, GPR(GetRm(ui), false, false), GPR(GetRt(ui), b64, false), stBase);
		}

		private static string LoadStorePair(uint ui)
		{
			uint uiOpc = GetBits(ui, 30, 2);
			bool bVector = GetBit(ui, 26);
			uint uiIndexing = GetBits(ui, 23, 2);
			bool bLoad = GetBit(ui, 22);
			if (uiIndexing == 0 || uiOpc == 3)
				return null;
			int nScale;
			string stRt, stRt2;
			string stMnemonic = bLoad ? "ldp" : "stp";
			if (bVector)
			{
				FPUSize[] sizes = { FPUSize.S, FPUSize.D, FPUSize.Q };
				nScale = 2 + (int)uiOpc;
				stRt = GetFPURt(ui, sizes[uiOpc]);
				stRt2 = GetFPURt2(ui, sizes[uiOpc]);
			}
			else
			{
				if (uiOpc == 1 && !bLoad)
					return null;
				bool b64 = uiOpc == 2;
				if (uiOpc == 1)
					stMnemonic = "ldpsw";
				nScale = b64 ? 3 : 2;
				stRt = GPR(GetRt(ui), b64 || uiOpc == 1, false);
				stRt2 = GPR(GetRt2(ui), b64 || uiOpc == 1, false);
			}
			int nOffset = GetImm7(ui) << nScale;
			return string.Format("{0}\t{1}, {2}, {3}", stMnemonic, stRt, stRt2, Address(GetRn(ui), nOffset, uiIndexing == 1 ? 1u : uiIndexing == 3 ? 3u : 2u));
		}

		/// <summary>The address operand: [base, #offset] (indexing 2), [base, #offset]! (pre, 3) or [base], #offset (post, 1).</summary>
		private static string Address(uint uiBase, int nOffset, uint uiIndexing)
		{
			string stBase = GPR(uiBase, true, true);
			switch (uiIndexing)
			{
				case 1:
					return string.Format("[{0}], {1}", stBase, Immediate(nOffset));
				case 3:
					return string.Format("[{0}, {1}]!", stBase, Immediate(nOffset));
				default:
					return nOffset == 0 ? "[" + stBase + "]" : string.Format("[{0}, {1}]", stBase, Immediate(nOffset));
			}
		}

		private static string LoadStoreRegister(uint ui)
		{
			uint uiSize = GetBits(ui, 30, 2);
			bool bVector = GetBit(ui, 26);
			uint uiOpc = GetBits(ui, 22, 2);
			string stMnemonic, stRt;
			int nScale;
			if (bVector)
			{
				// size:opc: 00:01 b, 01:01 h, 10:01 s, 11:01 d, 00:11 q (loads; stores with opc 00 / 10)
				bool bLoad = (uiOpc & 1) != 0;
				bool bQ = (uiOpc & 2) != 0;
				if (bQ && uiSize != 0)
					return null;
				FPUSize[] sizes = { FPUSize.B, FPUSize.H, FPUSize.S, FPUSize.D };
				FPUSize size = bQ ? FPUSize.Q : sizes[uiSize];
				nScale = bQ ? 4 : (int)uiSize;
				stMnemonic = bLoad ? "ldr" : "str";
				stRt = GetFPURt(ui, size);
			}
			else
			{
				string stSize = uiSize == 0 ? "b" : uiSize == 1 ? "h" : string.Empty;
				nScale = (int)uiSize;
				switch (uiOpc)
				{
					case 0:
						stMnemonic = "str" + stSize;
						stRt = GPR(GetRt(ui), uiSize == 3, false);
						break;
					case 1:
						stMnemonic = "ldr" + stSize;
						stRt = GPR(GetRt(ui), uiSize == 3, false);
						break;
					case 2:
						if (uiSize == 3)
							return null;
						stMnemonic = "ldrs" + (uiSize == 2 ? "w" : stSize);
						stRt = GPR(GetRt(ui), true, false);
						break;
					default:
						if (uiSize >= 2)
							return null;
						stMnemonic = "ldrs" + stSize;
						stRt = GPR(GetRt(ui), false, false);
						break;
				}
			}
			uint uiBase = GetRn(ui);
			if (GetBit(ui, 24))
				return string.Format("{0}\t{1}, {2}", stMnemonic, stRt, Address(uiBase, (int)(GetUImm12(ui) << nScale), 2));
			if (GetBit(ui, 21))
			{
				if (GetBits(ui, 10, 2) != 2)
					return null;
				uint uiOption = GetBits(ui, 13, 3);
				bool bShift = GetBit(ui, 12);
				string stIndex = GPR(GetRm(ui), (uiOption & 1) != 0, false);
				string stExtend = uiOption == 3 ? (bShift ? "lsl" : string.Empty) : uiOption == 2 ? "uxtw" : uiOption == 6 ? "sxtw" : uiOption == 7 ? "sxtx" : null;
				if (stExtend == null)
					return null;
				string stAmount = bShift ? " #" + nScale : string.Empty;
				string stSuffix = stExtend.Length == 0 ? string.Empty : ", " + stExtend + stAmount;
				return string.Format("{0}\t{1}, [{2}, {3}{4}]", stMnemonic, stRt, GPR(uiBase, true, true), stIndex, stSuffix);
			}
			switch (GetBits(ui, 10, 2))
			{
				case 0:
					return string.Format("{0}\t{1}, {2}", stMnemonic.Insert(2, "u"), stRt, Address(uiBase, GetImm9(ui), 2));
				case 1:
					return string.Format("{0}\t{1}, {2}", stMnemonic, stRt, Address(uiBase, GetImm9(ui), 1));
				case 3:
					return string.Format("{0}\t{1}, {2}", stMnemonic, stRt, Address(uiBase, GetImm9(ui), 3));
				default:
					return null;
			}
		}

		#endregion

		#region Floating point

		private static string FloatingPoint(uint ui)
		{
			uint uiType = GetBits(ui, 22, 2);
			if (GetBit(ui, 29) || (uiType != 0 && uiType != 1 && uiType != 3))
				return null;
			FPUSize size = uiType == 0 ? FPUSize.S : uiType == 1 ? FPUSize.D : FPUSize.H;
			uint uiBits10 = GetBits(ui, 10, 2);
			if (uiBits10 == 2)
			{
				string[] mnemonics = { "fmul", "fdiv", "fadd", "fsub", "fmax", "fmin", "fmaxnm", "fminnm", "fnmul" };
				uint uiOpcode = GetBits(ui, 12, 4);
				if (uiOpcode >= mnemonics.Length)
					return null;
				return string.Format("{0}\t{1}, {2}, {3}", mnemonics[uiOpcode], GetFPURd(ui, size), GetFPURegName(GetRn(ui), size), GetFPURm(ui, size));
			}
			if (uiBits10 == 3)
				return string.Format("fcsel\t{0}, {1}, {2}, {3}", GetFPURd(ui, size), GetFPURegName(GetRn(ui), size), GetFPURm(ui, size), GetCondition(ui, 12, false));
			if (uiBits10 != 0)
				return null;
			if (GetBits(ui, 10, 5) == 0x10)
				return FloatingPoint1Source(ui, size);
			if (GetBits(ui, 10, 4) == 8)
			{
				string stMnemonic = GetBit(ui, 4) ? "fcmpe" : "fcmp";
				if (GetBit(ui, 3))
					return string.Format("{0}\t{1}, #0.0", stMnemonic, GetFPURegName(GetRn(ui), size));
				return string.Format("{0}\t{1}, {2}", stMnemonic, GetFPURegName(GetRn(ui), size), GetFPURm(ui, size));
			}
			if (GetBits(ui, 10, 3) == 4)
			{
				double d = FloatImmediate(GetBits(ui, 13, 8));
				return string.Format("fmov\t{0}, #{1}", GetFPURd(ui, size), d.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			if (GetBits(ui, 10, 6) == 0)
				return FloatingPointIntegerConversion(ui, size);
			return null;
		}

		private static string FloatingPoint1Source(uint ui, FPUSize size)
		{
			uint uiOpcode = GetBits(ui, 15, 6);
			string stRn = GetFPURegName(GetRn(ui), size);
			switch (uiOpcode)
			{
				case 0: return string.Format("fmov\t{0}, {1}", GetFPURd(ui, size), stRn);
				case 1: return string.Format("fabs\t{0}, {1}", GetFPURd(ui, size), stRn);
				case 2: return string.Format("fneg\t{0}, {1}", GetFPURd(ui, size), stRn);
				case 3: return string.Format("fsqrt\t{0}, {1}", GetFPURd(ui, size), stRn);
				case 4: return string.Format("fcvt\t{0}, {1}", GetFPURd(ui, FPUSize.S), stRn);
				case 5: return string.Format("fcvt\t{0}, {1}", GetFPURd(ui, FPUSize.D), stRn);
				case 7: return string.Format("fcvt\t{0}, {1}", GetFPURd(ui, FPUSize.H), stRn);
				case 8: return string.Format("frintn\t{0}, {1}", GetFPURd(ui, size), stRn);
				case 11: return string.Format("frintz\t{0}, {1}", GetFPURd(ui, size), stRn);
				default: return null;
			}
		}

		private static string FloatingPointIntegerConversion(uint ui, FPUSize size)
		{
			bool b64 = GetBit(ui, 31);
			uint uiRMode = GetBits(ui, 19, 2);
			uint uiOpcode = GetBits(ui, 16, 3);
			string stGPRd = GPR(GetRd(ui), b64, false);
			string stGPRn = GPR(GetRn(ui), b64, false);
			string stFPRd = GetFPURd(ui, size);
			string stFPRn = GetFPURegName(GetRn(ui), size);
			switch ((uiRMode << 3) | uiOpcode)
			{
				case 2: return string.Format("scvtf\t{0}, {1}", stFPRd, stGPRn);
				case 3: return string.Format("ucvtf\t{0}, {1}", stFPRd, stGPRn);
				case 6: return string.Format("fmov\t{0}, {1}", stGPRd, stFPRn);
				case 7: return string.Format("fmov\t{0}, {1}", stFPRd, stGPRn);
				case 0: return string.Format("fcvtns\t{0}, {1}", stGPRd, stFPRn);
				case 1: return string.Format("fcvtnu\t{0}, {1}", stGPRd, stFPRn);
				case 8: return string.Format("fcvtps\t{0}, {1}", stGPRd, stFPRn);
				case 9: return string.Format("fcvtpu\t{0}, {1}", stGPRd, stFPRn);
				case 16: return string.Format("fcvtms\t{0}, {1}", stGPRd, stFPRn);
				case 17: return string.Format("fcvtmu\t{0}, {1}", stGPRd, stFPRn);
				case 24: return string.Format("fcvtzs\t{0}, {1}", stGPRd, stFPRn);
				case 25: return string.Format("fcvtzu\t{0}, {1}", stGPRd, stFPRn);
				default: return null;
			}
		}

		/// <summary>The value of an 8-bit floating point immediate (FMOV): sign, 3-bit exponent, 4-bit fraction.</summary>
		private static double FloatImmediate(uint uiImm8)
		{
			int nSign = (int)((uiImm8 >> 7) & 1);
			int nExp = (int)((uiImm8 >> 4) & 7);
			int nFrac = (int)(uiImm8 & 15);
			int nE = (nExp & 4) != 0 ? nExp - 8 + 1 : nExp + 1;
			double d = (16 + nFrac) / 16.0 * Math.Pow(2, nE);
			return nSign == 1 ? -d : d;
		}

		#endregion
	}
}
