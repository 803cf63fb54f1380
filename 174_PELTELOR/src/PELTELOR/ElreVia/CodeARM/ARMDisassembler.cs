/*
 * Turns one 32-bit ARM instruction word into assembly text and appends it to a StringBuilder.
 * DisassembleInstruction first turns the top four condition bits into a suffix, then uses bits
 * 27..25 to pick a category. Inside each category, further bit tests choose one private decoder,
 * which writes the finished text into a shared ref string. The decoders use lookup helpers for
 * mnemonics, shifts and condition names. Words for coprocessors 10 and 11 go to VFP decoders,
 * which share the FPU register helpers. No state persists between calls, and any '?' in the final
 * text makes the call return false.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{
	/// <summary>
	/// Has only static members. Being abstract, it cannot be instantiated directly and acts as a
	/// container for the decoder.
	/// </summary>
	public abstract class ARMDisassembler
	{
		/// <summary>
		/// The instruction address is used only for PC-relative targets and annotations, which add
		/// 8 to it. The text is appended to sb even when decoding fails. The return value is false
		/// exactly when that text contains a '?' character.
		/// </summary>
		public static bool DisassembleInstruction(uint uiInstruction, uint uiInstructionAddress, StringBuilder sb)
		{
			// The condition field is bits 31..28. For example, 0xE3A00001 gives 14.
			byte byCondition = (byte)(uiInstruction >> 28);
			// Shifting left by 4 drops the condition bits, so the shift right by 29 on the next
			// line leaves only bits 27..25. For 0xE3A00001 the mask is 0x3A000010 and the category
			// is 1.
			uint uiMask = uiInstruction << 4;
			byte byCategory = (byte)(uiMask >> 29);
			// Every decoder reads stCondition, and ConditionString always overwrites it before the
			// switch. The initial empty value is never used.
			string stCondition = string.Empty;
			string st = string.Empty;

			// This must run before the dispatch, because each decoder puts the condition suffix
			// into its mnemonic.
			ConditionString(byCondition, ref stCondition);

			// These are scratch fields reused by the nested tests below. Each reassignment
			// discards the previous value, so every test reads its bits fresh.
			byte by, by1, by2;
			ushort wData;

			switch (byCategory)
			{
				// This category holds several encodings that differ only in bits 24..20 and 7..4.
				// The tests run in a fixed order, and the first match wins, so reordering them
				// changes which decoder claims a word.
				case ARMOpcodeCategory.DataProcessing_PSRTransfer_Multiply_ExtraLoadStore:
					by = (byte)BitHelper.GetBits(uiInstruction, 4, 4);
					// Bits 7..4 equal 1101b (13). The text carries only the two register fields
					// and no offset.
					if (by == 13) // LDRD
					{
						by1 = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Rn
						by2 = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Rd
						st = string.Format("LDRD\tR{0:D}, R{1:D}", by2, by1);
					}
					else if (by == 15) // STRD
					{
						by1 = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Rn
						by2 = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Rd
						st = string.Format("STRD\tR{0:D}, R{1:D}", by2, by1);
					}
					else
					{
						by = (byte)BitHelper.GetBits(uiInstruction, 4, 1);
						// With bit 4 clear, the word is treated as data processing with an
						// immediate shift amount.
						if (by == 0) // Data processing immediate shift
						{
							DataProcessingImmediateShift(uiInstruction, ref st, ref stCondition);
						}
						else
						{
							by = (byte)BitHelper.GetBits(uiInstruction, 7, 1);
							by1 = (byte)BitHelper.GetBits(uiInstruction, 4, 1);
							// With bit 7 clear and bit 4 set, the shift amount comes from a
							// register.
							if ((by == 0) && (by1 == 1)) // Data processing regiter shift
							{
								DataProcessingRegisterShift(uiInstruction, ref st, ref stCondition);
							}
							else
							{
								by = (byte)BitHelper.GetBits(uiInstruction, 4, 4);
								// Bits 7..4 equal to 1001b (9) mark the multiply and swap group. A
								// word that matches none of the three tests inside falls through
								// to the status-register tests below.
								if (by == 9)
								{
									by = (byte)BitHelper.GetBits(uiInstruction, 22, 3);
									// All of bits 24..22 are zero, which selects MUL or MLA.
									if (by == 0) // Multiply
									{
										Multiply(uiInstruction, ref st, ref stCondition);
										// Inside a switch section, break leaves the whole switch.
										// The remaining tests are skipped and the text goes
										// straight to the append.
										break;
									}
									by = (byte)BitHelper.GetBits(uiInstruction, 23, 2);
									// Bits 24..23 equal to 01b select the 64-bit multiply forms.
									if (by == 1) // Multiply Long
									{
										MultiplyLong(uiInstruction, ref st, ref stCondition);
										break;
									}
									by1 = (byte)BitHelper.GetBits(uiInstruction, 20, 2);
									// Bits 24..23 equal 10b and bits 21..20 equal 00b select the
									// swap forms.
									if ((by == 2) && (by1 == 0)) // Swap/swap byte
									{
										SwapByte(uiInstruction, ref st, ref stCondition);
										break;
									}
								}
								by = (byte)BitHelper.GetBits(uiInstruction, 23, 2);
								by1 = (byte)BitHelper.GetBits(uiInstruction, 20, 2);
								// These are the low 12 bits of the word. They must all be zero for
								// the status-register read test below.
								wData = (ushort)(uiInstruction & 0xFFF);
								if ((by == 2) && (by1 == 0) && (wData == 0)) // Transfer PSR to register
								{
									MoveFromStatusRegister(uiInstruction, ref st, ref stCondition);
								}
								else
								{
									by2 = (byte)BitHelper.GetBits(uiInstruction, 4, 1);
									if ((by == 2) && (by1 == 2) && (by2 == 0)) // Transfer reg to PSR
									{
										MoveRegisterToStatusRegister(uiInstruction, ref st, ref stCondition);
									}
									else
									{
										by = (byte)BitHelper.GetBits(uiInstruction, 20, 5);
										by1 = (byte)BitHelper.GetBits(uiInstruction, 4, 4);
										// Bits 24..20 equal to 10010b (18), together with bits
										// 7..4 equal to 0001b, select the register
										// branch-exchange.
										if ((by == 18) && (by1 == 1)) // Branch within Instruction Set
										{
											BranchInstructionSet(uiInstruction, ref st, ref stCondition);
										}
										else
										{
											by = (byte)BitHelper.GetBits(uiInstruction, 22, 1);
											by1 = (byte)BitHelper.GetBits(uiInstruction, 7, 1);
											by2 = (byte)BitHelper.GetBits(uiInstruction, 4, 1);
											// When bits 7 and 4 are both set, the word is a
											// halfword or signed-byte transfer. Bit 22 then
											// chooses an immediate offset (set) or a register
											// offset (clear).
											if ((by1 == 1) && (by2 == 1))
											{
												if (by == 1) // Load/Srore Halfword/Byte Immediate Offset
												{
													LSHalfwordByteImm(uiInstruction, ref st, ref stCondition);
												}
												else // Load/Srore Halfword/Byte Register Offset
												{
													LSHalfwordByteReg(uiInstruction,ref st, ref stCondition);
												}
											}
											else
											{
												// No pattern matched, so the "???" text makes the
												// call return false.
												st = "???";
											}
										}
									}
								}
							}
						}
					}
					break;

				case ARMOpcodeCategory.DataProcessing_PSRTransfer:
					by = (byte)BitHelper.GetBits(uiInstruction, 23, 2);
					by1 = (byte)BitHelper.GetBits(uiInstruction, 20, 2);
					// Bits 24..23 equal to 10b with bits 21..20 equal to 10b mean an immediate is
					// moved into a status register. Every other word in this category is decoded
					// as immediate data processing.
					if ((by == 2) && (by1 == 2)) // transfer immediate to PSR
					{
						MoveImmediateToStatusRegister(uiInstruction, ref st, ref stCondition);
					}
					else  // Data processing
					{
						DataProcessingImmediate(uiInstruction, ref st, ref stCondition);
					}
					break;

				case ARMOpcodeCategory.LoadStore_Immediate_Offset:
					// This decoder receives the instruction address so it can annotate PC-relative
					// loads.
					LSImmediateOffset(uiInstruction, uiInstructionAddress, ref st, ref stCondition);
					break;

				case ARMOpcodeCategory.Load_Store__Register_Offset:
					by = (byte)BitHelper.GetBits(uiInstruction, 4, 1);
					// This category requires bit 4 to be clear. A set bit produces "???".
					if (by == 0)
					{
						LSRegisterOffset(uiInstruction, ref st, ref stCondition);
					}
					else
					{
						st = "???";
					}
					break;

				case ARMOpcodeCategory.Load_Store_Multiple:
					LSMultiple(uiInstruction, ref st, ref stCondition);
					break;

				case ARMOpcodeCategory.Branch_BranchWithLink:
					BranchAndBranchWithLink(uiInstruction, ref st, ref stCondition, uiInstructionAddress);
					break;

				case ARMOpcodeCategory.Coprocessor_Load_Store:
					CoprocessorLoadAndStore(uiInstruction, uiInstructionAddress, ref st, ref stCondition);
					break;

				case ARMOpcodeCategory.Coprocessor_Misc:
					by = (byte)BitHelper.GetBits(uiInstruction, 24, 1);
					if (by == 0)
					{
						byte by8 = (byte)BitHelper.GetBits(uiInstruction, 4, 1);
						if (by8 == 0)
						{
							CoprocessorDataProcessing(uiInstruction, ref st, ref stCondition); // Coprocessor data processing
						}
						else
						{
							CoprocessorRegisterTransfer(uiInstruction, ref st, ref stCondition); // Coprocessor register transfer
						}
					}
					else
					{
						SoftwareInterrupt(uiInstruction, ref st, ref stCondition);
					}
					break;

				default:
					// st is still empty here, so this makes the text exactly "???".
					st += "???";
					break;
			}

			sb.Append(st);
			// The check catches any '?', so "???" from a decoder, "??" from a list mode, and
			// "Fr??" or "Sr??" from a register name all count as failure.
			if (st.IndexOf('?') >= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Maps the 4-bit condition to its suffix. Values not listed give "???", which later makes
		/// DisassembleInstruction return false.
		/// </summary>
		private static void ConditionString(byte byCondition, ref string st)
		{
			switch (byCondition)
			{
				case ARMCondition.EQ:
					st = "EQ";
					break;
				case ARMCondition.NE:
					st = "NE";
					break;
				case ARMCondition.CS:
					st = "CS";
					break;
				case ARMCondition.CC:
					st = "CC";
					break;
				case ARMCondition.MI:
					st = "MI";
					break;
				case ARMCondition.PL:
					st = "PL";
					break;
				case ARMCondition.VS:
					st = "VS";
					break;
				case ARMCondition.VC:
					st = "VC";
					break;
				case ARMCondition.HI:
					st = "HI";
					break;
				case ARMCondition.LS:
					st = "LS";
					break;
				case ARMCondition.GE:
					st = "GE";
					break;
				case ARMCondition.LT:
					st = "LT";
					break;
				case ARMCondition.GT:
					st = "GT";
					break;
				case ARMCondition.LE:
					st = "LE";
					break;
				case ARMCondition.AL:
					// AL maps to an empty suffix, so unconditional instructions print as "ADD"
					// rather than "ADDAL".
					st = "";
					break;
				case ARMCondition.NV:
					st = "NV";
					break;
				default:
					st = "???";
					break;
			}
		}
		
		/// <summary>
		/// Maps the 4-bit data-processing opcode from bits 24..21 to its mnemonic. Values not
		/// listed give "???".
		/// </summary>
		private static void GetOpcodeString(byte byOpcode, ref string st)
		{
			switch (byOpcode)
			{
				case ARMOpcode.AND:
					st = "AND";
					break;
				case ARMOpcode.EOR:
					st = "EOR";
					break;
				case ARMOpcode.SUB:
					st = "SUB";
					break;
				case ARMOpcode.RSB:
					st = "RSB";
					break;
				case ARMOpcode.ADD:
					st = "ADD";
					break;
				case ARMOpcode.ADC:
					st = "ADC";
					break;
				case ARMOpcode.SBC:
					st = "SBC";
					break;
				case ARMOpcode.RSC:
					st = "RSC";
					break;
				case ARMOpcode.TST:
					st = "TST";
					break;
				case ARMOpcode.TEQ:
					st = "TEQ";
					break;
				case ARMOpcode.CMP:
					st = "CMP";
					break;
				case ARMOpcode.CMN:
					st = "CMN";
					break;
				case ARMOpcode.ORR:
					st = "ORR";
					break;
				case ARMOpcode.MOV:
					st = "MOV";
					break;
				case ARMOpcode.BIC:
					st = "BIC";
					break;
				case ARMOpcode.MVN:
					st = "MVN";
					break;
				default:
					st = "???";
					break;
			}
		}

		/// <summary>
		/// When this returns true, the data-processing decoders print only the destination and the
		/// second operand, with no Rn.
		/// </summary>
		private static bool OpcodeUsesOnlyDRegister(byte byOpcode)
		{
			if ((byOpcode == ARMOpcode.MOV) || (byOpcode == ARMOpcode.MVN))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only CMP and CMN print as Rn plus the second operand. TST, TEQ and every other opcode
		/// not matched here print three registers.
		/// </summary>
		private static bool OpcodeUsesOnlyNRegister(byte byOpcode)
		{
			if ((byOpcode == ARMOpcode.CMP) || (byOpcode == ARMOpcode.CMN))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Maps the 2-bit shift type from bits 6..5 to its name, with "???" for any other value.
		/// </summary>
		private static void GetShiftString(byte byShift, ref string st)
		{
			switch (byShift)
			{
				case ARMShift.LSL:
					st = "LSL";
					break;
				case ARMShift.LSR:
					st = "LSR";
					break;
				case ARMShift.ASR:
					st = "ASR";
					break;
				case ARMShift.ROR:
					st = "ROR";
					break;
				default:
					st = "???";
					break;
			}
		}

		/// <summary>
		/// The mnemonic is built as opcode, then condition, then S. For example, an ADD with
		/// condition EQ, S set, Rd 0, Rn 1, Rm 2 and LSL by 2 prints "ADDEQS\tR0, R1, R2, LSL #2".
		/// </summary>
		private static void DataProcessingImmediateShift(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byOpcode = (byte)BitHelper.GetBits(uiInstruction, 21, 4);
			byte byN = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte byD = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
			byte byMm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
			// The 5-bit shift amount comes from bits 11..7, so it ranges from 0 to 31.
			byte byShiftAmount = (byte)BitHelper.GetBits(uiInstruction, 7, 5);
			byte bS = (byte)BitHelper.GetBits(uiInstruction, 20, 1);
			byte byShift = (byte)BitHelper.GetBits(uiInstruction, 5, 2);

			string stOpcode = string.Empty;
			GetOpcodeString(byOpcode, ref stOpcode);
			bool bOpcodeUsesOnlyDRegister = OpcodeUsesOnlyDRegister(byOpcode);
			bool bOpcodeUsesOnlyNRegister = OpcodeUsesOnlyNRegister(byOpcode);

			st = stOpcode;
			// The condition goes before the S flag, giving forms such as "MOVNES".
			if (stCondition.Length > 0)
				st += stCondition;
			if (bS == 1)
				st += 'S';

			string st2 = string.Empty;
			string sthift = string.Empty;
			GetShiftString(byShift, ref sthift);
			// A zero amount drops both the shift name and the amount, so an LSL by 0 prints as a
			// plain register operand.
			if (byShiftAmount > 0)
			{
				if (bOpcodeUsesOnlyDRegister)
				{
					st2 = string.Format("\tR{0:D}, R{1:D}, {2} #{3:D}", byD, byMm, sthift, byShiftAmount);
				}
				else if (bOpcodeUsesOnlyNRegister)
				{
					st2 = string.Format("\tR{0:D}, R{1:D}, {2} #{3:D}", byN, byMm, sthift, byShiftAmount);
				}
				else
				{
					st2 = string.Format("\tR{0:D}, R{1:D}, R{2:D}, {3} #{4:D}", byD, byN, byMm, sthift, byShiftAmount);
				}
			}
			else
			{
				if (bOpcodeUsesOnlyDRegister)
				{
					st2 = string.Format("\tR{0:D}, R{1:D}", byD, byMm);
				}
				else if (bOpcodeUsesOnlyNRegister)
				{
					st2 = string.Format("\tR{0:D}, R{1:D}", byN, byMm);
				}
				else
				{
					st2 = string.Format("\tR{0:D}, R{1:D}, R{2:D}", byD, byN, byMm);
				}
			}
			st += st2;
		}
		
		/// <summary>
		/// The shift amount comes from the register in bits 11..8 and is printed after the shift
		/// name, for example "MOV\tR0, R1, LSL R2". This form always prints the shift, because
		/// there is no zero case to drop.
		/// </summary>
		private static void DataProcessingRegisterShift(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byOpcode = (byte)BitHelper.GetBits(uiInstruction, 21, 4);
			byte byN = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte byD = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
			byte byS = (byte)BitHelper.GetBits(uiInstruction, 8, 4);
			byte byMm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
			byte bS = (byte)BitHelper.GetBits(uiInstruction, 20, 1);
			byte byShift = (byte)BitHelper.GetBits(uiInstruction, 5, 2);

			string stOpcode = string.Empty;
			GetOpcodeString(byOpcode, ref stOpcode);
			bool bOpcodeUsesOnlyDRegister = OpcodeUsesOnlyDRegister(byOpcode);
			bool bOpcodeUsesOnlyNRegister = OpcodeUsesOnlyNRegister(byOpcode);

			st = stOpcode;
			if (stCondition.Length > 0)
				st += stCondition;
			if (bS == 1)
				st += 'S';

			string st2 = string.Empty;
			string sthift = string.Empty;
			GetShiftString(byShift, ref sthift);
			if (bOpcodeUsesOnlyDRegister)
			{
				st2 = string.Format("\tR{0:D}, R{1:D}, {2} R{3:D}", byD, byMm, sthift, byS);
			}
			else if (bOpcodeUsesOnlyNRegister)
			{
				st2 = string.Format("\tR{0:D}, R{1:D}, {2} R{3:D}", byN, byMm, sthift, byS);
			}
			else
			{
				st2 = string.Format("\tR{0:D}, R{1:D}, R{2:D}, {3} R{4:D}", byD, byN, byMm, sthift, byS);
			}
			st += st2;
		}

		/// <summary>
		/// Bit 21 chooses MLA over MUL. Operands are printed in this order: bits 19..16, 3..0 and
		/// 11..8, then bits 15..12 as a fourth operand for MLA only.
		/// </summary>
		private static void Multiply(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byDResult = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
			byte byN = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte byS = (byte)BitHelper.GetBits(uiInstruction, 8, 4);
			byte byMMultiplier = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
			byte bS = (byte)BitHelper.GetBits(uiInstruction, 20, 1);
			byte bA = (byte)BitHelper.GetBits(uiInstruction, 21, 1);
			if (bA == 1)
			{
				st = "MLA";
			}
			else
			{
				st = "MUL";
			}
			if (stCondition.Length > 0)
				st += stCondition;
			if (bS == 1)
				st += 'S';

			string st2 = string.Empty;
			if (bA == 1)
			{
				st2 = string.Format("\tR{0:D}, R{1:D}, R{2:D}, R{3:D}", byN, byMMultiplier, byS, byDResult);
			}
			else
			{
				st2 = string.Format("\tR{0:D}, R{1:D}, R{2:D}", byN, byMMultiplier, byS);
			}
			st += st2;
		}

		/// <summary>
		/// Bits 22..21 choose among the four long-multiply mnemonics, with "???" for an unmatched
		/// value. Operands are printed in this order: bits 15..12, 19..16, 3..0, then 11..8.
		/// </summary>
		private static void MultiplyLong(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRdLo = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte byRdHi = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
			byte byRs = (byte)BitHelper.GetBits(uiInstruction, 8, 4);
			byte byRm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
			byte bS = (byte)BitHelper.GetBits(uiInstruction, 20, 1);
			byte byOpcode = (byte)BitHelper.GetBits(uiInstruction, 21, 2);
			switch (byOpcode)
			{
				case ARMMulLongOpcode.UMULL:
					st = "UMULL";
					break;
				case ARMMulLongOpcode.UMLAL:
					st = "UMLAL";
					break;
				case ARMMulLongOpcode.SMULL:
					st = "SMULL";
					break;
				case ARMMulLongOpcode.SMLAL:
					st = "SMLAL";
					break;
				default:
					st = "???";
					break;
			}
			if (stCondition.Length > 0)
				st += stCondition;
			if (bS == 1)
				st += 'S';

			string st2 = string.Empty;
			st2 = string.Format("\tR{0:D}, R{1:D}, R{2:D}, R{3:D}", byRdHi, byRdLo, byRm, byRs);
			st += st2;
		}

		/// <summary>
		/// Bit 22 selects the byte form. The condition is placed before the B, for example
		/// "SWPEQB\tR0, R1, [R2]".
		/// </summary>
		private static void SwapByte(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
			byte byRm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
			byte bB = (byte)BitHelper.GetBits(uiInstruction, 22, 1);
			if (bB == 1)
			{
				st = string.Format("SWP{0}B\tR{1:D}, R{2:D}, [R{3:D}]", stCondition, byRd, byRm, byRn);
			}
			else
			{
				st = string.Format("SWP{0}\tR{1:D}, R{2:D}, [R{3:D}]", stCondition, byRd, byRm, byRn);
			}
		}

		/// <summary>
		/// Bit 22 chooses SPSR (set) or CPSR (clear) as the source, and bits 15..12 give the
		/// destination.
		/// </summary>
		private static void MoveFromStatusRegister(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
			byte bPS = (byte)BitHelper.GetBits(uiInstruction, 22, 1);
			if (bPS == 1)
			{
				st = string.Format("MRS{0}\tR{1:D}, SPSR", stCondition, byRd);
			}
			else
			{
				st = string.Format("MRS{0}\tR{1:D}, CPSR", stCondition, byRd);
			}
		}

		/// <summary>
		/// Bit 22 chooses SPSR or CPSR. The field mask in bits 19..16 must be exactly 0, 1, 2 or 4,
		/// which print as _c, _x, _s and _f. Any other mask, including combinations such as 9,
		/// gives "???".
		/// </summary>
		private static void MoveRegisterToStatusRegister(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte bPS = (byte)BitHelper.GetBits(uiInstruction, 22, 1);
			byte byRm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
			byte byFieldMask = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			if (bPS == 1)
			{
				switch (byFieldMask)
				{
					case 0:
						// These formats put a space after the tab before the register name.
						st = string.Format("MSR{0}\t SPSR_c, R{1:D}", stCondition, byRm);
						break;
					case 1:
						st = string.Format("MSR{0}\t SPSR_x, R{1:D}", stCondition, byRm);
						break;
					case 2:
						st = string.Format("MSR{0}\t SPSR_s, R{1:D}", stCondition, byRm);
						break;
					case 4:
						st = string.Format("MSR{0}\t SPSR_f, R{1:D}", stCondition, byRm);
						break;
					default:
						st = "???";
						break;
				}
			}
			else
			{
				switch (byFieldMask)
				{
					case 0:
						st = string.Format("MSR{0}\t CPSR_c, R{1:D}", stCondition, byRm);
						break;
					case 1:
						st = string.Format("MSR{0}\t CPSR_x, R{1:D}", stCondition, byRm);
						break;
					case 2:
						st = string.Format("MSR{0}\t CPSR_s, R{1:D}", stCondition, byRm);
						break;
					case 4:
						st = string.Format("MSR{0}\t CPSR_f, R{1:D}", stCondition, byRm);
						break;
					default:
						st = string.Format("???");
						break;
				}
			}
		}

		/// <summary>
		/// Only Rm from bits 3..0 is printed. The condition goes directly after BX.
		/// </summary>
		private static void BranchInstructionSet(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byMm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
			st = string.Format("BX{0}\t R{1:D}", stCondition, byMm);
		}

		/// <summary>
		/// Bits 6..5 choose H, SB or SH for loads. Stores accept only the H form, and other values
		/// give "???".
		/// </summary>
		private static void LSHalfwordByteImm(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
			byte byOffsetHigh = (byte)BitHelper.GetBits(uiInstruction, 8, 4);
			byte byOffsetLow = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
			// The 8-bit offset is split across bits 11..8 and 3..0. For example, a high nibble of
			// 0x1 and a low nibble of 0x4 give 0x14, printed in decimal as "#+20".
			byte byOffset = (byte)((byOffsetHigh << 4) | byOffsetLow);
			bool bPreTransfer = (BitHelper.GetBits(uiInstruction, 24, 1) == 1) ? true : false;
			bool bAdd = (BitHelper.GetBits(uiInstruction, 23, 1) == 1) ? true : false;
			bool bWriteBackNewBaseAddress = (BitHelper.GetBits(uiInstruction, 21, 1) == 1) ? true : false;
			bool bLoad = (BitHelper.GetBits(uiInstruction, 20, 1) == 1) ? true : false;
			byte bits = (byte)BitHelper.GetBits(uiInstruction, 5, 2);

			if (bLoad)
			{
				switch (bits)
				{
					case 0x1:
						st = string.Format("LDR{0}H", stCondition);
						break;
					case 0x2:
						st = string.Format("LDR{0}SB", stCondition);
						break;
					case 0x3:
						st = string.Format("LDR{0}SH", stCondition);
						break;
					default:
						st = "???";
						break;
				}
			}
			else
			{
				if (bits == 0x1)
				{
					st = string.Format("STR{0}H", stCondition);
				}
				else
				{
					st = "???";
				}
			}

			string sign = string.Empty;
			if (bAdd)
			{
				sign = "+";
			}
			else
			{
				sign = "-";
			}

			string st2 = string.Empty;
			// Pre-indexed with write-back prints a trailing "!", and pre-indexed without it prints
			// the offset inside the brackets. Every post-indexed word prints the offset after the
			// brackets, whatever its write-back bit.
			if (bPreTransfer && (bWriteBackNewBaseAddress != false))
			{
				st2 = string.Format("\tR{0:D}, [R{1:D}, #{2}{3:D}]!", byRd, byRn, sign, byOffset);
			}
			else if (bPreTransfer && (bWriteBackNewBaseAddress == false))
			{
				st2 = string.Format("\tR{0:D}, [R{1:D}, #{2}{3:D}]", byRd, byRn, sign, byOffset);
			}
			else
			{
				st2 = string.Format("\tR{0:D}, [R{1:D}], #{2}{3:D}", byRd, byRn, sign, byOffset);
			}

			st += st2;
		}

		/// <summary>
		/// Same decoding as the immediate form, but the offset is the register in bits 3..0. The
		/// sign is printed before it after a '#', as in "#-R3".
		/// </summary>
		private static void LSHalfwordByteReg(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
			byte byRm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
			bool bPreTransfer = (BitHelper.GetBits(uiInstruction, 24, 1) == 1) ? true : false;
			bool bAdd = (BitHelper.GetBits(uiInstruction, 23, 1) == 1) ? true : false;
			bool bWriteBackNewBaseAddress = (BitHelper.GetBits(uiInstruction, 21, 1) == 1) ? true : false;
			bool bLoad = (BitHelper.GetBits(uiInstruction, 20, 1) == 1) ? true : false;
			byte bits = (byte)BitHelper.GetBits(uiInstruction, 5, 2);

			if (bLoad)
			{
				switch (bits)
				{
					case 0x1:
						st = string.Format("LDR{0}H", stCondition);
						break;
					case 0x2:
						st = string.Format("LDR{0}SB", stCondition);
						break;
					case 0x3:
						st = string.Format("LDR{0}SH", stCondition);
						break;
					default:
						st = "???";
						break;
				}
			}
			else
			{
				if (bits == 0x1)
				{
					st = string.Format("STR{0}H", stCondition);
				}
				else
				{
					st = "???";
				}
			}

			string sign = string.Empty;
			if (bAdd)
			{
				sign = "+";
			}
			else
			{
				sign = "-";
			}

			string st2 = string.Empty;
			if (bPreTransfer && (bWriteBackNewBaseAddress != false))
			{
				st2 = string.Format("\tR{0:D}, [R{1:D}, #{2}R{3:D}]!", byRd, byRn, sign, byRm);
			}
			else if (bPreTransfer && (bWriteBackNewBaseAddress == false))
			{
				st2 = string.Format("\tR{0:D}, [R{1:D}, #{2}R{3:D}]", byRd, byRn, sign, byRm);
			}
			else
			{
				st2 = string.Format("\tR{0:D}, [R{1:D}], #{2}R{3:D}", byRd, byRn, sign, byRm);
			}

			st += st2;
		}

		/// <summary>
		/// The 8-bit immediate in bits 7..0 is rotated right by twice the 4-bit field in bits
		/// 11..8. For example, 0xFF with a field of 4 rotates by 8 and gives 0xFF000000.
		/// </summary>
		private static void MoveImmediateToStatusRegister(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte bPS = (byte)BitHelper.GetBits(uiInstruction, 22, 1);
			// The rotate field is at most 15, so the rotation is an even number from 0 to 30.
			byte byRotateImm = (byte)(BitHelper.GetBits(uiInstruction, 8, 4) * 2);
			// Shifting left and then right by 24 keeps only bits 7..0.
			uint uiMask = uiInstruction << 24;
			byte data = (byte)(uiMask >> 24);
			uint dataImm = (uint)data;
			// The zero test keeps the value unrotated when there is no rotation, instead of
			// shifting left by 32.
			dataImm = (byRotateImm == 0 ? dataImm : (dataImm >> byRotateImm) | (dataImm << (32 - byRotateImm)));
			if (bPS == 1)
			{
				// The field suffix is fixed at _f, and the immediate is printed as eight hex
				// digits.
				st = string.Format("MSR{0}\t SPSR_f, #0x{1:X8}", stCondition, dataImm);
			}
			else
			{
				st = string.Format("MSR{0}\t CPSR_f, #0x{1:X8}", stCondition, dataImm);
			}
		}

		/// <summary>
		/// Decodes data processing with a rotated 8-bit immediate. It uses the same mnemonic and
		/// operand rules as the register forms, with the immediate printed last in eight hex
		/// digits.
		/// </summary>
		private static void DataProcessingImmediate(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byOpcode = (byte)BitHelper.GetBits(uiInstruction, 21, 4);
			byte byN = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte byD = (byte)BitHelper.GetBits(uiInstruction, 12, 4);

			byte byRotateImm = (byte)(BitHelper.GetBits(uiInstruction, 8, 4) * 2);
			uint uiMask = uiInstruction << 24;
			byte data = (byte)(uiMask >> 24);
			uint dataImm = (uint)data;
			// There is no zero guard here. C# masks a uint shift count to its low five bits, so a
			// left shift by 32 acts as a shift by 0, and OR-ing the value with itself leaves it
			// unchanged. For example, a rotate field of 15 rotates 0x04 right by 30, which gives
			// 0x10.
			dataImm = (dataImm >> byRotateImm) | (dataImm << (32 - byRotateImm));

			byte bS = (byte)BitHelper.GetBits(uiInstruction, 20, 1);

			string stOpcode = string.Empty;
			GetOpcodeString(byOpcode, ref stOpcode);
			bool bOpcodeUsesOnlyDRegister = OpcodeUsesOnlyDRegister(byOpcode);
			bool bOpcodeUsesOnlyNRegister = OpcodeUsesOnlyNRegister(byOpcode);

			st = stOpcode;
			if (stCondition.Length > 0)
				st += stCondition;
			if (bS == 1)
				st += 'S';

			string st2 = string.Empty;
			if (bOpcodeUsesOnlyDRegister)
			{
				st2 = string.Format("\tR{0:D}, #0x{1:X8}", byD, dataImm);
			}
			else if (bOpcodeUsesOnlyNRegister)
			{
				st2 = string.Format("\tR{0:D}, #0x{1:X8}", byN, dataImm);
			}
			else
			{
				st2 = string.Format("\tR{0:D}, R{1:D}, #0x{2:X8}", byD, byN, dataImm);
			}

			st += st2;
		}

		/// <summary>
		/// Decodes word or byte transfers with a register offset. Bit 22 adds B, and a post-indexed
		/// word with bit 21 set adds T, giving forms such as "LDRBT".
		/// </summary>
		private static void LSRegisterOffset(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byN = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte byD = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
			byte byRm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
			bool bPreTransfer = (BitHelper.GetBits(uiInstruction, 24, 1) == 1) ? true : false;
			bool bAdd = (BitHelper.GetBits(uiInstruction, 23, 1) == 1) ? true : false;
			bool bByte = (BitHelper.GetBits(uiInstruction, 22, 1) == 1) ? true : false;
			bool bWriteBackNewBaseAddress = (BitHelper.GetBits(uiInstruction, 21, 1) == 1) ? true : false;
			bool bLoad = (BitHelper.GetBits(uiInstruction, 20, 1) == 1) ? true : false;
			byte shift = (byte)BitHelper.GetBits(uiInstruction, 5, 2);
			byte byShiftAmount = (byte)BitHelper.GetBits(uiInstruction, 7, 5);

			string stByte = string.Empty;
			if (bByte)
			{
				stByte = "B";
			}

			// T is added only when P is clear and W is set. In the pre-indexed case, W is printed
			// as "!" instead.
			string stT = string.Empty;
			if (bPreTransfer == false)
			{
				if (bWriteBackNewBaseAddress)
				{
					stT = "T";
				}
			}

			string st1 = string.Empty;
			if (bLoad)
			{
				st1 = "LDR";
			}
			else
			{
				st1 = "STR";
			}

			string sign = string.Empty;
			if (bAdd)
			{
				sign = "+";
			}
			else
			{
				sign = "-";
			}

			string sthift = string.Empty;
			GetShiftString(shift, ref sthift);
			if (shift == ARMShift.ROR && byShiftAmount == 0)
			{
				sthift = "RRX";
			}

			// A zero shift amount prints just the sign and register. A nonzero amount adds the
			// shift name and the amount in four hex digits, for example "LSL #0x0002".
			if (byShiftAmount == 0)
			{
				if (bPreTransfer && bWriteBackNewBaseAddress)
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, {6}R{7:D}]!", st1, stCondition, stByte, stT, byD, byN, sign, byRm);
				}
				else if (bPreTransfer && (bWriteBackNewBaseAddress == false))
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, {6}R{7:D}]", st1, stCondition, stByte, stT, byD, byN, sign, byRm);
				}
				else
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}], {6}R{7:D}", st1, stCondition, stByte, stT, byD, byN, sign, byRm);
				}
			}
			else
			{
				if (bPreTransfer && bWriteBackNewBaseAddress)
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, {6}R{7:D}, {8} #0x{9:X4}]!", st1, stCondition, stByte, stT, byD, byN, sign, byRm, sthift, byShiftAmount);
				}
				else if (bPreTransfer && (bWriteBackNewBaseAddress == false))
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, {6}R{7:D}, {8} #0x{9:X4}]", st1, stCondition, stByte, stT, byD, byN, sign, byRm, sthift, byShiftAmount);
				}
				else
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}], {6}R{7:D}, {8} #0x{9:X4}", st1, stCondition, stByte, stT, byD, byN, sign, byRm, sthift, byShiftAmount);
				}
			}
		}

		/// <summary>
		/// Decodes word or byte transfers with a 12-bit immediate offset, printed as a sign and
		/// four hex digits. It uses the same B, T and indexing rules as the register-offset form.
		/// </summary>
		private static void LSImmediateOffset(uint uiInstruction, uint uiInstructionAddress, ref string st, ref string stCondition)
		{
			byte byN = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte byD = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
			// Shifting left and then right by 20 keeps bits 11..0, so the displacement ranges from
			// 0 to 4095.
			uint uiMask = uiInstruction << 20;
			uiMask = uiMask >> 20;
			ushort displacement = (ushort)uiMask;
			bool bPreTransfer = (BitHelper.GetBits(uiInstruction, 24, 1) == 1) ? true : false;
			bool bAdd = (BitHelper.GetBits(uiInstruction, 23, 1) == 1) ? true : false;
			bool bByte = (BitHelper.GetBits(uiInstruction, 22, 1) == 1) ? true : false;
			bool bWriteBackNewBaseAddress = (BitHelper.GetBits(uiInstruction, 21, 1) == 1) ? true : false;
			bool bLoad = (BitHelper.GetBits(uiInstruction, 20, 1) == 1) ? true : false;

			string stByte = string.Empty;
			if (bByte)
			{
				stByte = "B";
			}

			string stT = string.Empty;
			if (bPreTransfer == false)
			{
				if (bWriteBackNewBaseAddress)
				{
					stT = "T";
				}
			}

			string st1 = string.Empty;
			if (bLoad)
			{
				st1 = "LDR";
			}
			else
			{
				st1 = "STR";
			}

			string sign = string.Empty;
			if (bAdd)
			{
				sign = "+";
			}
			else
			{
				sign = "-";
			}

			if (bPreTransfer && bWriteBackNewBaseAddress)
			{
				st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, #{6}0x{7:X4}]!", st1, stCondition, stByte, stT, byD, byN, sign, displacement);
			}
			else if (bPreTransfer && (bWriteBackNewBaseAddress == false))
			{
				string stAddress = string.Empty;
				// Only a pre-indexed load without write-back whose base is R15 gets an address
				// annotation. The address is the instruction address plus the displacement plus 8,
				// so 0x8000 with 0x10 shows "(@0x00008018)". Other cases leave two trailing
				// spaces.
				if (bLoad && byN == 15)
				{
					stAddress = string.Format("(@0x{0:X8})", uiInstructionAddress + displacement + 8);
				}
				st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, #{6}0x{7:X4}]  {8}", st1, stCondition, stByte, stT, byD, byN, sign, displacement, stAddress);
			}
			else
			{
				st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}], #{6}0x{7:X4}", st1, stCondition, stByte, stT, byD, byN, sign, displacement);
			}
		}

		/// <summary>
		/// Bits 24..23 choose the DA, IA or DB suffix, and the value 3 yields "??", which makes the
		/// call return false. Bit 21 adds "!" after the base, and bit 22 adds "^" after the hex
		/// mask.
		/// </summary>
		private static void LSMultiple(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byN = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			bool bBase = (BitHelper.GetBits(uiInstruction, 21, 1) == 1) ? true : false;
			bool bLoad = (BitHelper.GetBits(uiInstruction, 20, 1) == 1) ? true : false;
			// Shifting left and then right by 16 keeps the 16-bit register list in bits 15..0.
			uint uiMask = uiInstruction << 16;
			uiMask = uiMask >> 16;
			ushort registerList = (ushort)uiMask;
			string reg = string.Empty;
			byte by = (byte)BitHelper.GetBits(uiInstruction, 23, 2);
			switch (by)
			{
				case 0:
					reg = "DA";
					break;
				case 1:
					reg = "IA";
					break;
				case 2:
					reg = "DB";
					break;
				default:
					reg = "??";
					break;
			}

			string stBase = string.Empty;
			if (bBase)
			{
				stBase = "!";
			}

			string stS = string.Empty;
			if (BitHelper.GetBits(uiInstruction, 22, 1) == 1)
			{
				stS = "^";
			}

			// The list is built in ascending register order with commas. For example, 0x4003 gives
			// "{R0,R1,R14}", and an empty mask gives "{}".
			string list = "{";
			bool bFirst = true;
			for (int i = 0; i < 16; i++)
			{
				if (BitHelper.GetBit(registerList, i) == 1)
				{
					if (bFirst)
					{
						list += string.Format("R{0}", i);
						bFirst = false;
					}
					else
					{
						list += string.Format(",R{0}", i);
					}
				}
			}
			list += "}";

			if (bLoad)
			{
				// The output shows both the raw mask and the expanded list, for example
				// "LDMIA\tR13!, 0x4003 {R0,R1,R14}".
				st = string.Format("LDM{0}{1}\tR{2:D}{3}, 0x{4:X4}{5} {6}", stCondition, reg, byN, stBase, registerList, stS, list);
			}
			else
			{
				st = string.Format("STM{0}{1}\tR{2:D}{3}, 0x{4:X4}{5} {6}", stCondition, reg, byN, stBase, registerList, stS, list);
			}
		}

		/// <summary>
		/// Shifting left by 8 puts the 24-bit offset at the top of the word. The int cast and
		/// arithmetic shift right by 6 then sign-extend it and multiply it by 4. For example,
		/// 0xEAFFFFFE gives 0xFFFFFE00, which is -512, and shifting right by 6 gives -8, so the
		/// target equals the instruction's own address.
		/// </summary>
		private static void BranchAndBranchWithLink(uint uiInstruction, ref string st, ref string stCondition, uint uiInstructionAddress)
		{
			uint uiMask = uiInstruction << 8;
			int displacement = (int)uiMask;
			displacement = displacement >> 6;
			bool bLink = (BitHelper.GetBits(uiInstruction, 24, 1) == 1) ? true : false;
			// The sum is done in long to mix the unsigned address with the signed displacement,
			// then truncated back to uint. X4 prints at least four hex digits.
			uint uiAddress = (uint)((long)uiInstructionAddress + displacement + 8);
			if (bLink)
			{
				// Bit 24 selects BL over B.
				st = string.Format("BL{0}\t0x{1:X4}", stCondition, uiAddress);
			}
			else
			{
				st = string.Format("B{0}\t0x{1:X4}", stCondition, uiAddress);
			}
		}

		/// <summary>
		/// Coprocessor numbers 10 and 11 go to the VFP decoder, with 10 meaning single precision.
		/// Any other coprocessor prints the generic form, with the opcode from bits 23..20 and the
		/// extra bits 7..5 in hex.
		/// </summary>
		private static void CoprocessorDataProcessing(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte cpNum = (byte)BitHelper.GetBits(uiInstruction, 8, 4);
			if (cpNum == 0xA || cpNum == 0xB)
			{
				FPUDataProcessing(uiInstruction, ref st, stCondition, (cpNum==0xA));
			}
			else
			{
				byte CRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
				byte CRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
				byte CRm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
				byte op = (byte)BitHelper.GetBits(uiInstruction, 20, 4);
				byte bits = (byte)BitHelper.GetBits(uiInstruction, 5, 3);

				st = string.Format("CDP{0}\tp{1:D}, 0x{2:X4}, CR{3:D}, CR{4:D}, CR{5:D}, 0x{6:X4}", stCondition, cpNum, op, CRd, CRn, CRm, bits);
			}
		}

		/// <summary>
		/// In single precision, the 4-bit field is shifted left and the extra bit becomes the low
		/// bit. For example, an Fd field of 3 with bit 22 set gives 7, that is S7. In double
		/// precision the extra bit must be zero, or the result is -1. An unknown register kind also
		/// yields -1.
		/// </summary>
		private static int GetFPURegister(FPURegister FReg, uint uiInstruction, bool bSinglePrecision)
		{
			int regnum = -1;
			int regbit = -1;

			switch (FReg)
			{
				case FPURegister.Fd:
					regnum = (int)BitHelper.GetBits(uiInstruction, 12, 4);
					regbit = (int)BitHelper.GetBit(uiInstruction, 22);
					break;
				case FPURegister.Fn:
					regnum = (int)BitHelper.GetBits(uiInstruction, 16, 4);
					regbit = (int)BitHelper.GetBit(uiInstruction, 7);
					break;
				case FPURegister.Fm:
					regnum = (int)BitHelper.GetBits(uiInstruction, 0, 4);
					regbit = (int)BitHelper.GetBit(uiInstruction, 5);
					break;
				default:
					return -1;
			}
			if (bSinglePrecision)
			{
				return ((regnum << 1) | regbit);
			}
			if (regbit != 0)
			{
				return -1;
			}
			return regnum;
		}

		/// <summary>
		/// A negative index prints "Fr??", which makes the whole decode return false. Vector
		/// operands print with brackets, such as "S[9]".
		/// </summary>
		private static string FormatFPURegister(int nRegNum, bool bSinglePrecision, bool bVectorOperation)
		{
			if (nRegNum < 0)
			{
				return "Fr??";
			}
			char chSingle = 'S';
			if (!bSinglePrecision)
			{
				chSingle = 'D';
			}
			if (bVectorOperation)
			{
				return string.Format("{0}[{1:D}]", chSingle, nRegNum);
			}
			return string.Format("{0}{1:D}", chSingle, nRegNum);
		}

		/// <summary>
		/// Builds a 4-bit opcode from bits 23, 21, 20 and 6. Values 0 to 8 are three-operand
		/// arithmetic, 15 is the single-operand, compare and convert group, and every other value
		/// leaves "???".
		/// </summary>
		private static void FPUDataProcessing(uint uiInstruction, ref string st, string stCondition, bool bSinglePrecision)
		{
			// default: unknown instruction
			st = "???";

			// initialize output parameters
			string stMnemonic = "???";
			string stOperand1 = "??";
			string stOperand2 = "??";
			string stOperand3 = "??";

			// get FPU registers
			int nFd = GetFPURegister(FPURegister.Fd, uiInstruction, bSinglePrecision);
			int nFn = GetFPURegister(FPURegister.Fn, uiInstruction, bSinglePrecision);
			int nFm = GetFPURegister(FPURegister.Fm, uiInstruction, bSinglePrecision);

			// get precision suffix
			char chPrecision = 'S';
			if (!bSinglePrecision)
				chPrecision = 'D';

			// get opcode
			uint uOpcode = BitHelper.GetBit(uiInstruction, 23) << 3;
			uOpcode |= BitHelper.GetBit(uiInstruction, 21) << 2;
			uOpcode |= BitHelper.GetBit(uiInstruction, 20) << 1;
			uOpcode |= BitHelper.GetBit(uiInstruction, 6) << 0;
		
			// make assembler string
			if (uOpcode <= 8)
			{
				switch (uOpcode)
				{
					case 0:  // FMAC[SD]<c> [Fd,] Fn, Fm
						stMnemonic = "FMAC";
						break;
					case 1:  // FNMAC[SD]<c> [Fd,] Fn, Fm
						stMnemonic = "FNMAC";
						break;
					case 2:  // FMSC[SD]<c> Fd, Fn, Fm
						stMnemonic = "FMSC";
						break;
					case 3:  // FNMSC[SD]<c> [Fd,] Fn, Fm
						stMnemonic = "FNMSC";
						break;
					case 4:  // FMUL[SD]<c> [Fd,] Fn, Fm
						stMnemonic = "FMUL";
						break;
					case 5:  // FNMUL[SD]<c> [Fd,] Fn, Fm
						stMnemonic = "FNMUL";
						break;
					case 6:  // FADD[SD]<c> [Fd,] Fn, Fm
						stMnemonic = "FADD";
						break;
					case 7:  // FSUB[SD]<c> [Fd,] Fn, Fm
						stMnemonic = "FSUB";
						break;
					case 8:  // FDIV[SD]<c> [Fd,] Fn, Fm
						stMnemonic = "FDIV";
						break;
				}
				// Registers below 8 in single precision, or below 4 in double precision, are
				// treated as scalars. A destination at or above the limit switches to vector
				// notation.
				int nMaxReg = 8; // single precision
				if (!bSinglePrecision)
					nMaxReg = 4; // double precision
				if (nFd < nMaxReg)
				{   // normal instruction
					stOperand1 = FormatFPURegister(nFd, bSinglePrecision, false);
					stOperand2 = FormatFPURegister(nFn, bSinglePrecision, false);
					stOperand3 = FormatFPURegister(nFm, bSinglePrecision, false);
				}
				else
				{   // short vector instruction
					stOperand1 = FormatFPURegister(nFd, bSinglePrecision, true);
					stOperand2 = FormatFPURegister(nFn, bSinglePrecision, true);
					// A scalar Fm with a vector destination prints as a mixed vector-scalar
					// operation. A vector Fm prints all three operands as vectors.
					if (nFm < nMaxReg)
						stOperand3 = FormatFPURegister(nFm, bSinglePrecision, false); // 2:1 or 3:1(*) operation vector, (*) Fn vector only
					else
						stOperand3 = FormatFPURegister(nFm, bSinglePrecision, true); // 1:1 vector operation
				}					
				// The order is mnemonic, then precision letter, then condition, for example
				// "FADDSEQ\tS0, S1, S2".
				st = string.Format("{0}{1}{2}\t{3}, {4}, {5}", stMnemonic, chPrecision, stCondition, stOperand1, stOperand2, stOperand3);
			}
			else if (uOpcode == 15) // copy, absolute, negate, square root, compare and conversion instructions
			{
				// In this group, bits 19..16 (the Fn field) act as a sub-opcode and bit 7 picks
				// the variant, so nFn is not printed.
				uint uOpcode2 = BitHelper.GetBits(uiInstruction, 16, 4);
				bool bBit7 = (BitHelper.GetBit(uiInstruction, 7) == 1);
				switch (uOpcode2)
				{
					case 0:
					case 1: // FABS<c> FCPY<c>, FNEGS<c> FSQRTS<c>
						if (uOpcode2 == 0)
						{
							if (!bBit7)
							{
								stMnemonic = "FCPY";
							}
							else
							{
								stMnemonic = "FABS";
							}
						}
						else
						{
							if (!bBit7)
							{
								stMnemonic = "FNEG";
							}
							else
							{
								stMnemonic = "FSQRT";
							}
						}
						// This uses the same scalar/vector limit as the arithmetic group, applied
						// only to Fd and Fm.
						int nSubMaxReg = 8;
						if (!bSinglePrecision)
						{
							nSubMaxReg = 4;
						}
						if (nFd < nSubMaxReg)
						{
							stOperand1 = FormatFPURegister(nFd, bSinglePrecision, false);
							stOperand2 = FormatFPURegister(nFm, bSinglePrecision, false);
						}
						else
						{
							stOperand1 = FormatFPURegister(nFd, bSinglePrecision, true);
							if (nFm < nSubMaxReg)
								stOperand2 = FormatFPURegister(nFm, bSinglePrecision, false);
							else
								stOperand2 = FormatFPURegister(nFm, bSinglePrecision, true);
						}
						st = string.Format("{0}{1}{2}\t{3}, {4}", stMnemonic, chPrecision, stCondition, stOperand1, stOperand2);
						break;
					// Compares always print scalar operands. Bit 7 adds the E variant.
					case 4: // FCMP<c> Fd, Fm
						stOperand1 = FormatFPURegister(nFd, bSinglePrecision, false);
						stOperand2 = FormatFPURegister(nFm, bSinglePrecision, false);
						if (!bBit7)
						{
							stMnemonic = "FCMP";
						}
						else
						{
							stMnemonic = "FCMPE";
						}
						st = string.Format("{0}{1}{2}\t{3}, {4}", stMnemonic, chPrecision, stCondition, stOperand1, stOperand2);
						break;
					// The compare-with-zero form prints only Fd.
					case 5: // FCMP<c> Fd, #0.0
						stOperand1 = FormatFPURegister(nFd, bSinglePrecision, false);
						if (!bBit7)
						{
							stMnemonic = "FCMPZ";
						}
						else
						{
							stMnemonic = "FCMPEZ";
						}
						st = string.Format("{0}{1}{2}\t{3}", stMnemonic, chPrecision, stCondition, stOperand1);
						break;
					// A conversion is produced only when bit 7 is set, and otherwise "???" stays.
					// No precision letter is added, because the mnemonic already names both
					// precisions.
					case 7: // FCVTDS<c>, FCVTSD<c>
						if (bBit7)
						{
							if (bSinglePrecision)
							{
								stOperand1 = FormatFPURegister(nFd, false, false);
								stOperand2 = FormatFPURegister(nFm, true, false);
								stMnemonic = "FCVTDS";
							}
							else
							{
								stOperand1 = FormatFPURegister(nFd, true, false);
								stOperand2 = FormatFPURegister(nFm, false, false);
								stMnemonic = "FCVTSD";
							}
							st = string.Format("{0}{1}\t{2}, {3}", stMnemonic, stCondition, stOperand1, stOperand2);
						}
						break;
					// Bit 7 clear gives the unsigned source forms, and set gives the signed ones.
					// The source is always printed as an S register.
					case 8: // FUITOS<c>, FUITOD<c>, FSITOS<c>, FSITOD<c>
						if (!bBit7)
						{
							if (bSinglePrecision)
							{
								stOperand1 = FormatFPURegister(nFd, true, false);
								stOperand2 = FormatFPURegister(nFm, true, false);
								stMnemonic = "FUITOS";
							}
							else
							{
								stOperand1 = FormatFPURegister(nFd, false, false);
								stOperand2 = FormatFPURegister(nFm, true, false);
								stMnemonic = "FUITOD";
							}
						}
						else
						{
							if (bSinglePrecision)
							{
								stOperand1 = FormatFPURegister(nFd, true, false);
								stOperand2 = FormatFPURegister(nFm, true, false);
								stMnemonic = "FSITOS";
							}
							else
							{
								stOperand1 = FormatFPURegister(nFd, false, false);
								stOperand2 = FormatFPURegister(nFm, true, false);
								stMnemonic = "FSITOD";
							}
						}
						st = string.Format("{0}{1}\t{2}, {3}", stMnemonic, stCondition, stOperand1, stOperand2);
						break;
					// Bit 7 chooses the Z variant. The source uses the coprocessor's precision,
					// and the destination is always an S register.
					case 12: // FTOUIS<c> or FTOUIZS<c> or FTOUID<c> or FTOUIZD<c>
						if (!bBit7)
						{
							if (bSinglePrecision)
							{
								// The integer result register is always printed as a single
								// register. In double precision the number is doubled from the
								// D index.
								stOperand1 = FormatFPURegister(nFd, true, false);
								stOperand2 = FormatFPURegister(nFm, true, false);
								stMnemonic = "FTOUIS";
							}
							else
							{
								// An invalid double index of -1 doubles to -2, so it still prints
								// "Fr??".
								stOperand1 = FormatFPURegister(nFd * 2, true, false);
								stOperand2 = FormatFPURegister(nFm, false, false);
								stMnemonic = "FTOUID";
							}
						}
						else
						{
							if (bSinglePrecision)
							{
								stOperand1 = FormatFPURegister(nFd, true, false);
								stOperand2 = FormatFPURegister(nFm, true, false);
								stMnemonic = "FTOUIZS";
							}
							else
							{
								stOperand1 = FormatFPURegister(nFd * 2, true, false);
								stOperand2 = FormatFPURegister(nFm, false, false);
								stMnemonic = "FTOUIZD";
							}
						}
						st = string.Format("{0}{1}\t{2}, {3}", stMnemonic, stCondition, stOperand1, stOperand2);
						break;
					case 13: // FTOSIS<c> or FTOSIZS<c> or FTOSID<c> or FTOSIZD<c>
						if (!bBit7)
						{
							if (bSinglePrecision)
							{
								stOperand1 = FormatFPURegister(nFd, true, false);
								stOperand2 = FormatFPURegister(nFm, true, false);
								stMnemonic = "FTOSIS";
							}
							else
							{
								stOperand1 = FormatFPURegister(nFd * 2, true, false);
								stOperand2 = FormatFPURegister(nFm, false, false);
								stMnemonic = "FTOSID";
							}
						}
						else
						{
							if (bSinglePrecision)
							{
								stOperand1 = FormatFPURegister(nFd, true, false);
								stOperand2 = FormatFPURegister(nFm, true, false);
								stMnemonic = "FTOSIZS";
							}
							else
							{
								stOperand1 = FormatFPURegister(nFd * 2, true, false);
								stOperand2 = FormatFPURegister(nFm, false, false);
								stMnemonic = "FTOSIZD";
							}
						}
						st = string.Format("{0}{1}\t{2}, {3}", stMnemonic, stCondition, stOperand1, stOperand2);
						break;
					// Sub-opcodes not listed leave the "???" text set at the start.
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Coprocessors 10 and 11 go to the VFP transfer decoder. Otherwise bit 20 picks MRC over
		/// MCR, the opcode comes from bits 23..21, and bits 15..12 print as an ARM register.
		/// </summary>
		private static void CoprocessorRegisterTransfer(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte cpNum = (byte)BitHelper.GetBits(uiInstruction, 8, 4);
			if (cpNum == 0xA || cpNum == 0xB)
			{
				FPURegisterTransfer(uiInstruction, ref st, stCondition, (cpNum == 0xA));
			}
			else
			{
				byte CRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
				byte CRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
				byte CRm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
				byte op = (byte)BitHelper.GetBits(uiInstruction, 21, 3);
				byte bits = (byte)BitHelper.GetBits(uiInstruction, 5, 3);
				bool bL = (BitHelper.GetBits(uiInstruction, 20, 1) == 1) ? true : false;

				if (bL == false)
				{
					st = string.Format("MCR{0}\tp{1:D}, 0x{2:X4}, R{3:D}, CR{4:D}, CR{5:D}, 0x{6:X4}", stCondition, cpNum, op, CRd, CRn, CRm, bits);
				}
				else
				{
					st = string.Format("MRC{0}\tp{1:D}, 0x{2:X4}, R{3:D}, CR{4:D}, CR{5:D}, 0x{6:X4}", stCondition, cpNum, op, CRd, CRn, CRm, bits);
				}
			}
		}

		/// <summary>
		/// Bits 23..21 select the transfer kind, and Rt comes from bits 15..12. Values 0, 1 and 7
		/// are decoded, and any other value keeps "???".
		/// </summary>
		private static void FPURegisterTransfer(uint uiInstruction, ref string st, string stCondition, bool bSinglePrecision)
		{
			// default: unknown instruction
			st = "???";

			byte opc1 = (byte)BitHelper.GetBits(uiInstruction, 21, 3);
			bool bL = (BitHelper.GetBit(uiInstruction, 20) == 1) ? true : false;
			int nFn = GetFPURegister(FPURegister.Fn, uiInstruction, bSinglePrecision);
			string stFn = FormatFPURegister(nFn, bSinglePrecision, false);
			int nRt = (int)BitHelper.GetBits(uiInstruction, 12, 4);
			string stRt = string.Format("R{0:D}", nRt);
			switch (opc1)
			{
				// A switch section's position has no effect in C#, so placing default first does
				// not change matching.
				default:   // all fail vmov insns fall through to undefined
					break;
				case 0x0: // VMOV single-precision
					{
						if (bSinglePrecision)
						{
							if (bL)
							{
								// FMRS<c> Rt, <Sn>
								st = string.Format("FMRS{0}\t{1}, {2}", stCondition, stRt, stFn);
							}
							else
							{
								// FMSR<c> <Sn>, Rt
								st = string.Format("FMSR{0}\t{1}, {2}", stCondition, stFn, stRt);
							}
						}
						else
						{
							if (bL)
							{
								// FMRDL<c> Rt, <Dn>
								st = string.Format("FMRDL{0}\t{1}, {2}", stCondition, stRt, stFn);
							}
							else
							{
								// FMDLR<c> <Dn>, Rt
								st = string.Format("FMDLR{0}\t{1}, {2}", stCondition, stFn, stRt);
							}
						}
						break;
					}
				case 0x1: // VMOV double-precision
					// Coprocessor 10 with this opcode leaves "???".
					if (bSinglePrecision)
					{
						break;
					}
					else
					{
						if (bL)
						{
							// FMRDH<c> Rt, <Dn>
							st = string.Format("FMRDH{0}\t{1}, {2}", stCondition, stRt, stFn);
						}
						else
						{
							// FMDHR<c> <Dn>, Rt
							st = string.Format("FMDHR{0}\t{1}, {2}", stCondition, stFn, stRt);
						}
					}
					break;
				case 0x7: // FMSTAT<c>, FMxR<c>
					if (bSinglePrecision)
					{
						// A set bit 7 leaves the "???" text.
						bool bBit7 = (BitHelper.GetBit(uiInstruction, 7) == 1) ? true : false;
						if (bBit7)
						{
							break;
						}
						else
						{
							int opc2 = (int)BitHelper.GetBits(uiInstruction, 16, 4);
							// System register numbers other than 0, 1 and 8 print "Sr??", which
							// makes the decode return false.
							string stFPSXXX = "Sr??";
							if (opc2 == 0) // FPSID
							{
								stFPSXXX = "FPSID";
							}
							else if (opc2 == 1) // FPSCR
							{
								stFPSXXX = "FPSCR";
							}
							else if (opc2 == 8) // FPEXC
							{
								stFPSXXX = "FPEXC";
							}
							if (bL) // FMRX<c>, FMSTAT<c>
							{
								// A read with Rt equal to 15 prints FMSTAT with no operands.
								if (nRt == 15) // transfer from FPSCR flags to APSR flags
								{
									st = string.Format("FMSTAT{0}", stCondition);
								}
								else // transfer from floating-point system register to ARM
								{
									st = string.Format("FMRX{0}\t{1}, {2}", stCondition, stRt, stFPSXXX);
								}
							}
							else // transfer from ARM general-purpose register to floating-point system register
							{
								st = string.Format("FMXR{0}\t{1}, {2}", stCondition, stFPSXXX, stRt);
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Coprocessors 10 and 11 go to the VFP load/store decoder, which is the only path here
		/// that uses the address. Otherwise the low byte is a word count scaled by 4, so 0x10
		/// prints as 0x0040.
		/// </summary>
		private static void CoprocessorLoadAndStore(uint uiInstruction, uint uiInstructionAddress, ref string st, ref string stCondition)
		{				
			byte cpNum = (byte)BitHelper.GetBits(uiInstruction, 8, 4);
			if (cpNum == 0xA || cpNum == 0xB)
			{
				FPULoadAndStore(uiInstruction, uiInstructionAddress, ref st, stCondition, (cpNum == 0xA));
			}
			else
			{
				byte dest = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
				byte CRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4);

				// The low byte of the low word is bits 7..0.
				byte offset = BitHelper.LoByte(BitHelper.LoWord(uiInstruction));
				ushort displacement = (ushort)(4 * offset);

				bool bLoad = (BitHelper.GetBits(uiInstruction, 20, 1) == 1) ? true : false;
				bool bWriteBackFlag = (BitHelper.GetBits(uiInstruction, 21, 1) == 1) ? true : false;
				bool bAdd = (BitHelper.GetBits(uiInstruction, 23, 1) == 1) ? true : false;
				bool bPreTransfer = (BitHelper.GetBits(uiInstruction, 24, 1) == 1) ? true : false;

				if (bLoad == true)
				{
					st = string.Format("LDC{0}\tp{1:D}, CR{2:D}", stCondition, cpNum, CRd);
				}
				else
				{
					st = string.Format("STC{0}\tp{1:D}, CR{2:D}", stCondition, cpNum, CRd);
				}

				string sign = "-";
				if (bAdd == true)
				{
					sign = "+";
				}

				string st2 = string.Empty;
				if (bPreTransfer && (bWriteBackFlag != false))
				{
					st2 = string.Format(", [R{0:D}, #{1}0x{2:X4}]!", dest, sign, displacement);
				}
				else if (bPreTransfer && (bWriteBackFlag == false))
				{
					st2 = string.Format(", [R{0:D}, #{1}0x{2:X4}]", dest, sign, displacement);
				}
				else if (bPreTransfer == false && bWriteBackFlag != false)
				{
					st2 = string.Format(", [R{0:D}], #{1}0x{2:X4}", dest, sign, displacement);
				}
				else if ((bAdd == true))
				{
					st2 = string.Format(", [R{0:D}], <0x{1:X2}>", dest, offset);
				}
				else
				{
					st2 = "???";
				}
				st += st2;
			}
		}

		/// <summary>
		/// Builds a 3-bit opcode from bits 24, 23 and 21. Values 2, 3 and 5 are multiple transfers,
		/// 4 and 6 are single transfers with an offset, and every other value keeps "???".
		/// </summary>
		private static void FPULoadAndStore(uint uiInstruction, uint uiInstructionAddress, ref string st, string stCondition, bool bSinglePrecision)
		{
			// default: unknown instruction
			st = "???";

			// get opcode
			uint uOpcode = BitHelper.GetBit(uiInstruction, 24) << 2;
			uOpcode |= BitHelper.GetBit(uiInstruction, 23) << 1;
			uOpcode |= BitHelper.GetBit(uiInstruction, 21) << 0;

			int nFd = GetFPURegister(FPURegister.Fd, uiInstruction, bSinglePrecision);
			// An Fd that is invalid for double precision returns with the "???" text still set.
			if (nFd < 0)
			{
				return;
			}
			// single register load and store instructions on page B6-211
			bool bLoad = (BitHelper.GetBit(uiInstruction, 20) == 1) ? true : false;
			string stLoadStore = "ST";
			if (bLoad)
			{
				stLoadStore = "LD";
			}
			int nRegNum = (int)BitHelper.GetBits(uiInstruction, 16, 4);
			string stRegister = string.Format("R{0:D}", nRegNum);
			// Bits 7..0 hold the count for multiple transfers and the word offset for single
			// transfers.
			int nCountOrImm8 = (int)BitHelper.GetBits(uiInstruction, 0, 8);

			if (uOpcode == 2 || uOpcode == 3 || uOpcode == 5) // various load/store instructions
			{
				// FLDM[XSD]<c> <Rn>{!}, <list>
				// FSTM[XSD]<c> <Rn>{!}, <list>
				// FLDMDB<mode>{c} <Rn>{!}, <saveList>
				// FSTMDB<mode>{c} <Rn>!, <saveList>
				if (nCountOrImm8 <= 0 || nCountOrImm8 > 33)
				{
					// Instructions stored on the coprocessor extension work up to 16 registers
					// pure VFP instructions can also streamline up to 32 registers
					// so this value needs to be between 1 and 33
					return;
				}
				// This is true when the count is odd, and an odd count selects the X suffix.
				bool nCountIsEven = ((nCountOrImm8 & 0x1) == 0x1);

				char chPrecision = '?';
				string stList = "??";
				if (bSinglePrecision)
				{
					chPrecision = 'S';
					if (nCountOrImm8 > 1)
					{
						// A single-precision list spans the count registers starting at Fd. For
						// example, Fd 4 with a count of 3 gives "{S4-S6}".
						string stRegisterList = string.Format("S{0:D}-S{1:D}", nFd, nFd + nCountOrImm8 - 1);
						stList = "{" + stRegisterList + "}";
					}
					else
					{
						stList = string.Format("{{S{0:D}}}", nFd);
					}
				}
				else
				{
					if (nCountIsEven)
					{
						chPrecision = 'X';
						if (nCountOrImm8 > 3)
						{
							// X form: (count - 1) / 2 double registers. For example, Fd 2 with a
							// count of 5 gives "{D2-D3}", while a count of 3 falls to the
							// single-register form below.
							stList = string.Format("{{D{0:D}-D{1:D}}}", nFd, nFd + (nCountOrImm8 - 1) / 2 - 1);
						}
						else
						{
							stList = string.Format("{{D{0:D}}}", nFd);
						}
					}
					else
					{
						chPrecision = 'D';
						if (nCountOrImm8 > 2)
						{
							// D form: count / 2 registers. For example, Fd 1 with a count of 4
							// gives "{D1-D2}".
							stList = string.Format("{{D{0:D}-D{1:D}}}", nFd, nFd + nCountOrImm8 / 2 - 1);
						}
						else
						{
							stList = string.Format("{{D{0:D}}}", nFd);
						}
					}
				}
				// Opcode 2 has no write-back, 3 adds "!" to the base, and 5 is the
				// decrement-before form with "!". A sample output is "FLDMIAS\tR0, {S4-S6}".
				if (uOpcode == 2)
				{
					st = string.Format("F{0}MIA{1}{2}\t{3}, {4}", stLoadStore, chPrecision, stCondition, stRegister, stList);
				}
				else if (uOpcode == 3)
				{
					st = string.Format("F{0}MIA{1}{2}\t{3}!, {4}", stLoadStore, chPrecision, stCondition, stRegister, stList);
				}
				else if (uOpcode == 5)
				{
					st = string.Format("F{0}MDB{1}{2}\t{3}!, {4}", stLoadStore, chPrecision, stCondition, stRegister, stList);
				}
			}
			else if (uOpcode == 4 || uOpcode == 6)
			{
				// "FLD[SD]<c> <Dd>, [<Rn>{, #+/-<imm>}]"
				// "FST[SD]<c> <Dd>, [<Rn>{, #+/-<imm>}]"
				string stSD = FormatFPURegister(nFd, bSinglePrecision, false);
				char chPrecision = 'S';
				if (!bSinglePrecision)
				{
					chPrecision = 'D';
				}
				// The word offset is converted to bytes here.
				nCountOrImm8 *= 4;
				string stAddress = string.Empty;
				// With base R15, the annotation is the instruction address plus the byte offset
				// plus 8. For example, 0x1000 with imm8 3 gives 12 bytes and "(@0x00001014)".
				if (nRegNum == 0xf)
				{
					stAddress = string.Format("(@0x{0:X8})", uiInstructionAddress + nCountOrImm8 + 8);
				}
				if (uOpcode == 4)
				{
					// The offset is printed in decimal, with "#-" fixed for opcode 4 and "#+" for
					// opcode 6.
					st = string.Format("F{0}{1}{2}\t{3}, [{4},#-{5:D}]  {6}", stLoadStore, chPrecision, stCondition, stSD, stRegister, nCountOrImm8, stAddress);
				}
				else if (uOpcode == 6)
				{
					st = string.Format("F{0}{1}{2}\t{3}, [{4},#+{5:D}]  {6}", stLoadStore, chPrecision, stCondition, stSD, stRegister, nCountOrImm8, stAddress);
				}
			}
		}

		/// <summary>
		/// Prints the low 24 bits as the comment field, padded to eight hex digits.
		/// </summary>
		private static void SoftwareInterrupt(uint uiInstruction, ref string st, ref string stCondition)
		{
			uint uiMask = uiInstruction << 8;
			uiMask = uiMask >> 8;
			st = string.Format("SWI{0}\t0x{1:X8}", stCondition, uiMask);
		}
	}
}
