/*
 * Decodes fields of 32-bit ARM64 instruction words for disassembly. The helpers read bit ranges,
 * sign-extend the signed immediate fields and find the lowest set bit of a value. GetCondition
 * turns a 4-bit condition field into its text through the CONDITIONS table. The FPU helpers
 * combine a register field extractor with GetFPURegName to give a register name for the requested
 * size.
 */
namespace PELTELOR.ElreVia.CodeARM64 {
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;

	public abstract partial class Disassembler {

		#region Constants

		/// <summary>
		/// The table is indexed directly by a 4-bit condition field, so its order must match the
		/// encoding. Its 16 entries cover every value 0 to 15.
		/// </summary>
		private static String[] CONDITIONS = {
			"eq",
			"ne",
			"cs",
			"cc",
			"mi",
			"pl",
			"vs",
			"vc",
			"hi",
			"ls",
			"ge",
			"lt",
			"gt",
			"le",
			"al",
			"nv"
		};

		/// <summary>
		/// Element sizes in ascending order. Each value n stands for 8 &lt;&lt; n bits, so 0 gives
		/// 8 and 3 gives 64.
		/// </summary>
		private enum BitVariant {
			bit8 = 0,
			bit16 = 1,
			bit32 = 2,
			bit64 = 3
		}

		private enum EImmOperation {
			MOVI = 0,
			MVNI = 1,
			ORR = 2,
			BIC = 3
		}
		#endregion

		#region FPU Disassembler

		private enum FPUSize {
			None,
			B,
			H,
			S,
			D,
			Q
		}

		private static String GetFPURm(uint uiInstruction, FPUSize size) {
			return GetFPURegName(GetRm(uiInstruction), size);
		}

		private static String GetFPURd(uint uiInstruction, FPUSize size) {
			return GetFPURegName(GetRd(uiInstruction), size);
		}

		private static String GetFPURa(uint uiInstruction, FPUSize size) {
			return GetFPURegName(GetRa(uiInstruction), size);
		}

		private static String GetFPURt(uint uiInstruction, FPUSize size) {
			return GetFPURegName(GetRt(uiInstruction), size);
		}

		private static String GetFPURt2(uint uiInstruction, FPUSize size) {
			return GetFPURegName(GetRt2(uiInstruction), size);
		}
		#endregion

		#region Operand helpers
		/// <summary>
		/// Reads the 19 bits starting at bit 5 as a signed value in the range -262144 to 262143.
		/// For example, a field of 0x7FFFF gives -1.
		/// </summary>
		private static int GetImm19(uint uiInstruction) {
			return SignExtend(GetBits(uiInstruction, 5, 19), 19);
		}
		private static int GetImm14(uint uiInstruction) {
			return SignExtend(GetBits(uiInstruction, 5, 14), 14);
		}
		/// <summary>
		/// Reads the 7 bits starting at bit 15 as a signed value in the range -64 to 63.
		/// </summary>
		private static int GetImm7(uint uiInstruction) {
			return SignExtend(GetBits(uiInstruction, 15, 7), 7);
		}
		private static int GetImm9(uint uiInstruction) {
			return SignExtend(GetBits(uiInstruction, 12, 9), 9);
		}
		/// <summary>
		/// Reads the 12 bits starting at bit 10 without sign extension, so the result is 0 to 4095.
		/// </summary>
		private static uint GetUImm12(uint uiInstruction) {
			return GetBits(uiInstruction, 10, 12);
		}
		/// <summary>
		/// Reads the low 26 bits as a signed value.
		/// </summary>
		private static int GetImm26(uint uiInstruction) {
			return SignExtend(GetBits(uiInstruction, 0, 26), 26);
		}
		/// <summary>
		/// With bInvertLeastSignificantBit set, bit 0 of the field is flipped, which selects the
		/// neighbouring table entry. For example, 0 ("eq") becomes 1 ("ne"), and 10 ("ge") becomes
		/// 11 ("lt").
		/// </summary>
		private static string GetCondition(uint uiInstruction, int nPos, bool bInvertLeastSignificantBit) {
			uint val = GetBits(uiInstruction, nPos, 4);
			if (bInvertLeastSignificantBit) {
				SetBit(ref val, 0, !GetBit(val, 0));
			}

			return CONDITIONS[val];
		}
		private static uint GetBits(uint ui, int nPosition, int nLength) {
			return BitHelper.GetBits(ui, nPosition, nLength);
		}
		private static void SetBit(ref uint ui, int nPosition, bool bSet) {
			BitHelper.SetBit(ref ui, nPosition, bSet);
		}
		private static bool GetBit(uint ui, int nPosition) {
			return BitHelper.GetBit(ui, nPosition) == 1;
		}

		/// <summary>
		/// Counts trailing zero bits; for example, 0b1000 gives 3. An input of 0 never breaks out
		/// of the loop and returns 32.
		/// </summary>
		private static uint GetLowestSetBit(uint ui) {
			uint ret = 0;
			for(ret = 0; ret < 32; ret++) {
				if((ui & 0x1) == 1) {
					break;
				}
				ui >>= 1;
			}
			return ret;
		}

		private static int SignExtend(uint uiValue, int nBits) {
			return BitHelper.SignExtend(uiValue, nBits);
		}
		#endregion
	}
}
