/*
 * Emits ARM64 machine code for three jobs: a register combined with a constant, conversions
 * between integer and floating-point types, and bounds-checked jump tables for switch statements.
 * CodeOperatorConst tries short forms for each operator and returns false when the constant fits
 * none of them, so the caller must then emit a general register form; CodeJumpTable uses it this
 * way for its subtraction. CodeConvert handles integer widening and narrowing through sign and
 * zero extension and passes any conversion involving Real or LReal to CodeFPUConvert. Conversions
 * can return a different register than they received and free the source, so callers must go on
 * with the returned register. Instructions are built as 32-bit words whose fields are set by
 * SetBit, SetBits, SetRn, SetRm and SetRd, then appended in order.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM64
{
	public partial class CodeARM64 : IRiscBackEnd12
	{
		/// <summary>
		/// Emits regDest = reg1 op l. Returns true only when a constant form was emitted; false
		/// tells the caller to fall back to the register form.
		/// </summary>
		public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister reg1, long l, ref IRegister regDest, bool bOp1IsConst)
		{
			if (!IsScalar(tc))
				return false;
			// bOp1IsConst means the constant is the left operand, but the code below always uses l
			// as the right operand. Only commutative operators give the same result with the
			// operands swapped.
			if (bOp1IsConst)
			{
				if (!IsCommutative(op))
					return false;
			}
			// _unionOpConst is a shared field that overlays l so its 16- and 32-bit parts can be
			// read below. Every call overwrites it, including the recursive call for rotate left.
			_unionOpConst.m_long = l;
			if (IsReal(tc))
			{
				if (CodeFPUOperatorConst(op, tc, reg1, _unionOpConst, regDest, bOp1IsConst))
					return true;
				return false;
			}
			bool bIsLType = IsLType(tc);
			switch (op)
			{
				case Operator.Add:
				case Operator.Sub:
				case Operator.AssignAdd:
				case Operator.AssignSub:
					bool bAdd = op == Operator.Add || op == Operator.AssignAdd;
					// The add/sub immediate is an unsigned 12-bit value, so 0..4095 encodes
					// directly. In that range the low 16 bits of the union equal l. Negative
					// constants fall through to false.
					if (l >= 0 && l <= 4095)
					{
						AppendInstruction(MakeAddSubImmediate(bAdd, bIsLType, reg1, _unionOpConst.m_ushort0, false, regDest), 0);
						return true;
					}
					// The second form is the 12-bit immediate shifted left by 12, and the upper 32
					// bits must be zero. For example, l = 0x5000 passes 5 with the shift flag set.
					if (_unionOpConst.m_uint1 == 0 && FitsInShiftedUnsigned12(_unionOpConst.m_uint0))
					{
						AppendInstruction(MakeAddSubImmediate(bAdd, bIsLType, reg1, _unionOpConst.m_uint0 >> 12, true, regDest), 0);
						return true;
					}
					break;
				case Operator.Mul:
				case Operator.AssignMul:
					// Multiplying by zero just loads 0, so reg1 is not read.
					if (l == 0)
					{
						CodeLoadConstant(0, tc, regDest);
						return true;
					}
					int shiftMul = -1;
					// For example, l = 8 gives shiftMul 3, a logical left shift by 3.
					if (l > 0 && BitHelper.IsPowerOfTwo(unchecked((ulong)l), out shiftMul))
					{
						AppendInstruction(MakeShiftImmediate(reg1, regDest, shiftMul, true, true, bIsLType), 0);
						return true;
					}
					break;
				case Operator.Divide:
				case Operator.AssignDiv:
					int shiftDiv = -1;
					// Only unsigned types use the logical right shift, e.g. l = 16 shifts right by
					// 4. For signed values a shift would give -1 for -1 / 2.
					if (l > 0 && !IsSigned(tc) && BitHelper.IsPowerOfTwo(unchecked((ulong)l), out shiftDiv))
					{
						AppendInstruction(MakeShiftImmediate(reg1, regDest, shiftDiv, false, true, bIsLType), 0);
						return true;
					}
					break;
				case Operator.Mod:
					int shiftMod = -1;
					// For an unsigned x, x mod 2^k equals x AND (2^k - 1), e.g. l = 16 masks with
					// 15. The mask goes into a temporary register because the And used here takes
					// a register operand.
					if (l > 0 && !IsSigned(tc) && BitHelper.IsPowerOfTwo(unchecked((ulong)l), out shiftMod))
					{
						IRegister regTmp = AllocateGPRegister();
						CodeLoadConstant(l - 1, tc, regTmp);
						CodeOperator(Operator.And, tc, reg1, regTmp, ref regDest);
						FreeRegister(regTmp);
						return true;
					}
					break;
				case Operator.And:
				case Operator.Or:
				case Operator.Xor:
				case Operator.AssignAnd:
				case Operator.AssignOr:
				case Operator.AssignXor:
					// Only 0 and 1 have helper forms; any other mask returns false.
					if (l == 0)
					{
						AppendInstruction(MakeLogicalImmediateWithZero(op, reg1, regDest, bIsLType), 0);
						return true;
					}
					if (l == 1)
					{
						AppendInstruction(MakeLogicalImmediateWithOne(op, reg1, regDest, bIsLType), 0);
						return true;
					}
					break;
				case Operator.Shl:
				case Operator.Shr:
					if (l == 0)
					{
						CodeMove(reg1, regDest);
						return true;
					}
					if (l < 0)
						return false;
					bool bSigned = IsSigned(tc);
					// The count is reduced modulo the register width, 32 or 64 for L types. For
					// example, 35 on a 32-bit type shifts by 3.
					int shift = (int)l % 32;
					if (bIsLType)
						shift = (int)(l % 64);
					// The fifth argument selects a logical shift for unsigned types and an
					// arithmetic shift for signed ones, which matters for Shr.
					AppendInstruction(MakeShiftImmediate(reg1, regDest, shift, op == Operator.Shl, !bSigned, bIsLType), 0);
					// A left shift can set bits above a narrow signed type's width, so the result
					// is re-extended. For example, SInt 64 << 1 becomes -128.
					if (bSigned && op == Operator.Shl)
						CodeSignExtendTo32Bit(regDest, tc);
					return true;
				case Operator.ShiftRotateRight:
					if (l == 0)
					{
						CodeMove(reg1, regDest);
						return true;
					}
					if (l < 0)
						return false;
					int typeSize = GetTypeSize(tc);
					if (typeSize < 4)
					{
						// Masking to the narrow width first keeps stray upper bits out of the
						// repeated pattern.
						CodeMaskRegister(reg1, regDest, typeSize);
						// The narrow value is repeated across all 32 bits so that a 32-bit rotate
						// yields the rotate of the narrow type in its low bits.
						for (int width = typeSize * 8; width < 32; width *= 2)
						{
							IRegister regRep = AllocateGPRegister();
							AppendInstruction(MakeShiftImmediate(regDest, regRep, width, true, true, false), 0);
							CodeOperator(Operator.Or, TypeClass.UDInt, regDest, regRep, ref regDest);
							FreeRegister(regRep);
						}
						// The rotate now reads the repeated value. For example, byte 0x81 becomes
						// 0x81818181; rotating right by 1 gives 0xC0C0C0C0, whose low byte 0xC0 is
						// 0x81 rotated by one. Because the pattern repeats every 8 bits, any count
						// modulo 32 gives the right low byte.
						reg1 = regDest;
					}
					bSigned = IsSigned(tc);
					shift = (int)l % 32;
					if (bIsLType)
						shift = (int)(l % 64);
					// 0x13800000 is EXTR, and with Rn and Rm the same register it acts as a rotate
					// right by immediate. The 64-bit form needs both bit 31 and bit 22 set, and
					// the 6-bit field at bit 10 holds the rotate amount.
					uint opcode = 0x13800000;
					SetBit(ref opcode, 31, bIsLType);			// sf
					SetBit(ref opcode, 22, bIsLType);			// N
					SetBits(ref opcode, 10, 6, (uint)shift);	// immr
					SetRn(ref opcode, reg1);					// source					
					SetRm(ref opcode, reg1);					// source					
					SetRd(ref opcode, regDest);					// destination
					AppendInstruction(opcode, 0);
					// Extending cuts the 32-bit rotate back to the width of tc and restores its
					// sign or zero bits.
					if (bSigned)
						CodeSignExtendTo32Bit(regDest, tc);
					else
						CodeZeroExtendTo32Bit(regDest, tc);
					return true;
				case Operator.ShiftRotateLeft:
					if (l == 0)
					{
						CodeMove(reg1, regDest);
						return true;
					}
					if (l < 0)
						return false;
					// Rotating left by n equals rotating right by width minus n, e.g. left 8 on a
					// 32-bit type is right 24. A count that is a multiple of the width yields the
					// width itself, which the recursive call reduces to 0.
					long lShiftRight = 32 - (l % 32);
					if (bIsLType)
						lShiftRight = 64 - (l % 64);
					return CodeOperatorConst(Operator.ShiftRotateRight, tc, reg1, lShiftRight, ref regDest, bOp1IsConst);
				case Operator.LessEqual:
				case Operator.Less:
				case Operator.Equal:
				case Operator.GreaterEqual:
				case Operator.Greater:
				case Operator.NotEqual:
				case Operator.SemEQ:
				case Operator.SemNE:
				case Operator.SemLT:
				case Operator.SemGT:
				case Operator.SemLE:
				case Operator.SemGE:
					// Comparisons use the same two immediate ranges as Add/Sub. CSET then writes 1
					// or 0 under a condition chosen by the signedness of tc.
					if (l >= 0 && l <= 4095)
					{
						// CMP SRC1Reg, #imm
						AppendInstruction(MakeCMPImmediate(reg1, _unionOpConst.m_uint0, false, bIsLType), 0);
						Condition cond = TranslateCondition(op, IsSigned(tc), false);
						// CSET dest, cond
						AppendInstruction(MakeCSET(regDest, cond), 0);
						return true;
					}
					// For example, l = 0x3000 compares against 3 shifted by 12.
					if (_unionOpConst.m_uint1 == 0 && FitsInShiftedUnsigned12(_unionOpConst.m_uint0))
					{
						// CMP SRC1Reg, #imm, LSL #12
						AppendInstruction(MakeCMPImmediate(reg1, _unionOpConst.m_uint0 >> 12, true, bIsLType), 0);
						Condition cond = TranslateCondition(op, IsSigned(tc), false);
						// CSET dest, cond
						AppendInstruction(MakeCSET(regDest, cond), 0);
						return true;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Between Real and LReal the conversion happens in place and regSrc is returned.
		/// Converting to or from an integer type allocates a new register, frees regSrc and returns
		/// the new register.
		/// </summary>
		private IRegister CodeFPUConvert(IRegister regSrc, TypeClass tcFrom, TypeClass tcTo)
		{
			if (tcFrom == tcTo)
				return regSrc;				// no conversion needed
			Assert(IsReal(tcFrom) || IsReal(tcTo), "Invalid FPU conversion!");
			// convert Float to LReal or LReal to Float
			if (tcFrom == TypeClass.Real && tcTo == TypeClass.LReal)
			{
				// use FCVT S to D instruction
				uint opcode = 0x1E224000;				// "FCVT" instruction (scalar floating-point precision conversion)
				// The opc field at bit 15 selects the destination precision, 01 for double; type
				// stays 00 for a single source.
				SetBits(ref opcode, 15, 2, 1);			// opc = 0b01, double-precision destination
				SetRn(ref opcode, regSrc);				// Sn
				SetRd(ref opcode, regSrc);				// Dd
				AppendInstruction(opcode, 0);
				return regSrc;
			}
			else if (tcFrom == TypeClass.LReal && tcTo == TypeClass.Real)
			{
				// use FCVT D to S instruction
				uint opcode = 0x1E224000;				// "FCVT" instruction (scalar floating-point precision conversion)
				// A type field of 01 at bit 22 marks a double source; opc stays 00 for a single
				// destination.
				SetBits(ref opcode, 22, 2, 1);			// type = 0b01, double-precision source
				SetRn(ref opcode, regSrc);				// Dn				
				SetRd(ref opcode, regSrc);				// Sd
				AppendInstruction(opcode, 0);
				return regSrc;
			}
			switch (tcTo)
			{
				case TypeClass.Real:
				case TypeClass.LReal:
					switch (tcFrom)
					{
						case TypeClass.Bool:
						case TypeClass.Byte:
						case TypeClass.SInt:
						case TypeClass.Char:
						case TypeClass.USInt:
						case TypeClass.Word:
						case TypeClass.Int:
						case TypeClass.Char16:
						case TypeClass.UInt:
						case TypeClass.DWord:
						case TypeClass.DInt:
						case TypeClass.UDInt:
						case TypeClass.LWord:
						case TypeClass.LInt:
						case TypeClass.ULInt:
						case TypeClass.String:
						case TypeClass.WString:
						case TypeClass.Time:
						case TypeClass.Date:
						case TypeClass.DateAndTime:
						case TypeClass.TimeOfDay:
						case TypeClass.Enum:
						case TypeClass.LTime:
						case TypeClass.Bit:
							IRegister regFPU = AllocateFPURegister();
							uint opcode = 0u;
							// SCVTF reads the source as signed and UCVTF as unsigned.
							if (IsSigned(tcFrom))
								opcode = 0x1e220000;	// "SCVTF Dd, Sn" instruction
							else
								opcode = 0x1e230000;	// "UCVTF Dd, Sn" instruction
							// Bit 31 selects a 64-bit X source for LInteger types and a 32-bit W
							// source otherwise. The type field at bit 22 selects a single (0) or
							// double (1) result, e.g. ULInt to LReal is UCVTF with bit 31 set and
							// type 01.
							if (IsLInteger(tcFrom))
							{
								if (tcTo == TypeClass.Real)
								{
									SetBit(ref opcode, 31, true);
									SetBits(ref opcode, 22, 2, 0);
								}
								else
								{
									SetBit(ref opcode, 31, true);
									SetBits(ref opcode, 22, 2, 1);
								}
							}
							else
							{
								if (tcTo == TypeClass.Real)
								{
									SetBit(ref opcode, 31, false);
									SetBits(ref opcode, 22, 2, 0);
								}
								else
								{
									SetBit(ref opcode, 31, false);
									SetBits(ref opcode, 22, 2, 1);
								}
							}
							SetRn(ref opcode, regSrc);
							SetRd(ref opcode, regFPU);
							AppendInstruction(opcode, 0);
							// After this point the caller must use the returned register, not
							// regSrc.
							FreeRegister(regSrc);
							regSrc = regFPU;
							break;
						default:
							Assert(false, "Unsupported conversion!");
							break;
					}
					break;
				case TypeClass.Bool:
				case TypeClass.Byte:
				case TypeClass.SInt:
				case TypeClass.Char:
				case TypeClass.USInt:
				case TypeClass.Word:
				case TypeClass.Int:
				case TypeClass.Char16:
				case TypeClass.UInt:
				case TypeClass.DWord:
				case TypeClass.DInt:
				case TypeClass.UDInt:
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
				case TypeClass.String:
				case TypeClass.WString:
				case TypeClass.Time:
				case TypeClass.Date:
				case TypeClass.DateAndTime:
				case TypeClass.TimeOfDay:
				case TypeClass.Enum:
				case TypeClass.LTime:
				case TypeClass.Bit:
					// Bool and Byte targets come from a compare against zero rather than from
					// rounding, so 0.5 yields 1.
					if (tcTo == TypeClass.Bool || tcTo == TypeClass.Byte)
					{
						IRegister regTo = AllocateRegister(tcTo);
						// convert to integral type
						CodeFPUOperatorConst(Operator.NE, tcFrom, regSrc, Int64Union.Empty(), regTo, false);
						FreeRegister(regSrc);
						regSrc = regTo;
					}
					else
					{
						uint opcode = 0;
						IRegister regTo = AllocateGPRegister();
						// convert to integral datatype with wraparound
						if (IsSigned(tcTo))
						{
							// FCVTAS rounds to the nearest integer with ties away from zero, e.g.
							// 2.5 gives 3 and -2.5 gives -3.
							opcode = 0x1E240000;			// "FCVTAS Wd, Sn" instruction (single-precision to int32 conversion)
						}
						else
						{
							Assert(false, "Conversion needs external function call!");
						}
						// Bit 31 selects a 32- or 64-bit integer destination, and the type field
						// selects a single or double source.
						if (IsLInteger(tcTo))
						{
							if (tcFrom == TypeClass.Real)
							{
								SetBit(ref opcode, 31, true);
								SetBits(ref opcode, 22, 2, 0);
							}
							else
							{
								SetBit(ref opcode, 31, true);
								SetBits(ref opcode, 22, 2, 1);
							}
						}
						else
						{
							if (tcFrom == TypeClass.Real)
							{
								SetBit(ref opcode, 31, false);
								SetBits(ref opcode, 22, 2, 0);
							}
							else
							{
								SetBit(ref opcode, 31, false);
								SetBits(ref opcode, 22, 2, 1);
							}
						}
						SetRn(ref opcode, regSrc);
						SetRd(ref opcode, regTo);
						AppendInstruction(opcode, 0);
						FreeRegister(regSrc);
						regSrc = regTo;
					}
					break;
				default:
					Assert(false, "Unsupported conversion");
					break;
			}
			return regSrc;
		}

		/// <summary>
		/// Integer conversions work in regSrc itself; only conversions involving Real or LReal may
		/// return another register. With bImplicit set, pairs that are both at most 32 bits emit
		/// nothing.
		/// </summary>
		public IRegister CodeConvert(IRegister regSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
		{
			bool bLIntFrom = IsLInteger(tcFrom);
			bool bLIntTo = IsLInteger(tcTo);
			if (tcFrom == TypeClass.Bool && tcTo == TypeClass.Byte ||
				tcFrom == TypeClass.Byte && tcTo == TypeClass.Bool ||
				tcFrom == TypeClass.Pointer && tcTo == TypeClass.Pointer ||
				tcFrom == TypeClass.Reference && tcTo == TypeClass.Reference ||
				bLIntFrom && bLIntTo)
				return regSrc;		// A no operation!
			if (IsReal(tcFrom) || IsReal(tcTo))
				return CodeFPUConvert(regSrc, tcFrom, tcTo);
			if (bImplicit)
			{
				if (!bLIntFrom && !bLIntTo)
					return regSrc;	// no conversion needed
				if (!bLIntFrom)
				{
					// U/DINT-> LU/LINT, use U/DINT as intermediate type and use conversion above
					if (IsSigned(tcFrom))
						return CodeConvert(regSrc, TypeClass.DInt, tcTo, false);
					return CodeConvert(regSrc, TypeClass.UDInt, tcTo, false);
				}
				// below the narrowing conversion L/ULINT to U/DINT is handled
			}
			switch (tcTo)
			{
				case TypeClass.Bool:
				case TypeClass.Byte:
					bool bOk = false;
					// The compare covers the whole source width, so any nonzero bit gives 1.
					// 64-bit sources are compared as ULInt, and the result overwrites regSrc.
					if (bLIntFrom)
						bOk = CodeOperatorConst(Operator.NE, TypeClass.ULInt, regSrc, 0, ref regSrc, false);
					else
						bOk = CodeOperatorConst(Operator.NE, TypeClass.UDInt, regSrc, 0, ref regSrc, false);
					Assert(bOk, "Invalid const op!");
					break;
				case TypeClass.SInt:
				case TypeClass.Char:
				case TypeClass.USInt:
				case TypeClass.Word:
				case TypeClass.Int:
				case TypeClass.Char16:
				case TypeClass.UInt:
				case TypeClass.DWord:
				case TypeClass.DInt:
				case TypeClass.UDInt:
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
				case TypeClass.String:
				case TypeClass.WString:
				case TypeClass.Time:
				case TypeClass.Date:
				case TypeClass.DateAndTime:
				case TypeClass.TimeOfDay:
				case TypeClass.Enum:
				case TypeClass.LTime:
				case TypeClass.Bit:
				case TypeClass.FunctionPointer:
					// arithmetical type conversion
					if (tcFrom == TypeClass.Byte || tcFrom == TypeClass.Bool)
					{
						// keep only the lowest bit
						if (!CodeOperatorConst(Operator.And, tcTo, regSrc, 1, ref regSrc, false))
							Assert(false, "Invalid const op!");
					}
					else
					{
						int typeSizeFrom = GetTypeSize(tcFrom);
						int typeSizeTo = GetTypeSize(tcTo);
						bool bSignedFrom = IsSigned(tcFrom);
						bool bSignedTo = IsSigned(tcTo);
						// A signed source is first extended from its own width, then cut back to
						// the width of an unsigned target. For example, SInt -1 to UInt gives
						// 0xFFFFFFFF and then 0x0000FFFF; 64-bit targets are extended once more.
						if (typeSizeFrom < typeSizeTo)
						{
							// from type is smaller, then sign-extend or zero-extend
							if (bSignedFrom)
							{
								CodeSignExtendTo32Bit(regSrc, tcFrom);
								if (!bSignedTo)
									CodeZeroExtendTo32Bit(regSrc, tcTo);
								if (bLIntTo)
									CodeSignExtendTo64Bit(regSrc);
							}
							else
							{
								CodeZeroExtendTo32Bit(regSrc, tcFrom);
								if (bLIntTo)
									CodeZeroExtendTo64Bit(regSrc, tcFrom);
							}
						}
						else
						{
							// type is bigger or the same size
							if (bSignedTo)
							{
								// When narrowing, only the target's low bits are kept and then
								// extended by the target's signedness. For example, DInt 200 to
								// SInt keeps 0xC8, which becomes -56.
								CodeSignExtendTo32Bit(regSrc, tcTo);	// type is bigger, wraparound and sign-extend
								if (bLIntTo)
									CodeSignExtendTo64Bit(regSrc);
							}
							else
							{
								CodeZeroExtendTo32Bit(regSrc, tcTo);	// type is bigger, wraparound and zero-extend
								if (bLIntTo)
									CodeZeroExtendTo64Bit(regSrc, tcTo);
							}
						}
					}
					break;
				default:
					Assert(false, "Unsupported conversion!");
					break;
			}
			return regSrc;
		}

		public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd)
		{
			return new JumpTable(tc, lStart, lEnd);
		}

		public void CodeJumpTable(IRegister regSwitch, IRiscJumpTable rjt)
		{
			// rjt must be the JumpTable returned by CreateJumpTable; any other implementation
			// gives null here and fails on the next line.
			JumpTable jt = rjt as JumpTable;
			TypeClass tc = jt.TypeClass;
			string strEnd = Adapter.MakeUniqueLabel("END_JT");
			IRegister regOp = null;
			IRegister regTmp = AllocateGPRegister();
			// The switch value is rebased to a zero-based index, value minus Start. The immediate
			// Sub is tried first, and the register form is used when the constant does not fit.
			if (jt.Start != 0)
			{
				regOp = AllocateGPRegister();
				if (!CodeOperatorConst(Operator.Sub, tc, regSwitch, jt.Start, ref regOp, false))
				{
					CodeLoadConstant(jt.Start, tc, regOp);
					CodeOperator(Operator.Sub, tc, regSwitch, regOp, ref regOp);
				}
			}
			else
			{
				regOp = regSwitch;
			}
			// perform unsigned comparison regOp <= Length-1. 
			// if regOp is higher than Length-1 => (0 - length + 1 < regOp) will be true.
			CodeLoadConstant(jt.Length-1, TypeClass.UDInt, regTmp);
			// After the subtraction, values below Start wrap to large unsigned numbers, so one
			// unsigned check rejects both ends. For example, with Start 10 and Length 5, 8 gives
			// 0xFFFFFFFE > 4 and 16 gives 6 > 4, and both jump to the end label.
			CodeJump(Operator.GT, TypeClass.UDInt, regOp, regTmp, strEnd);			// jump to strEnd, if not jumped, then regOp is in Range 0..Length-1
			// regTmp is done with the bound and now saves LR, which the following BL overwrites.
			CodeMove(R_LR, regTmp);
			// 0x94000000 is BL, with its offset counted in 4-byte words from the BL itself.
			// Branching CodeSize + 4 bytes lands just past the table, and LR receives the address
			// right after the BL, the table start. For example, CodeSize 12 gives imm26 4.
			uint opcode = 0x94000000;
			Assert((jt.CodeSize % 4) == 0, "Unaligned jump table size!");
			SetBits(ref opcode, 0, 26, (jt.CodeSize+4) >> 2);				// imm26 field, shifted by two bit to right, so address will be multiple of 4 and we can save two bits
			AppendInstruction(opcode, jt.CodeSize);
			AppendJumpTable(jt);
			jt.UseLabels(_code);
			IRegister rLRBackUp = AllocateGPRegister();
			// The table address is taken from LR, then LR is restored to its value before the BL.
			CodeMove(R_LR, rLRBackUp);
			CodeMove(regTmp, R_LR);
			// Loads the 4-byte entry at index regOp from the table start, e.g. index 2 reads bytes
			// 8 to 11.
			CodeLoad(TypeClass.DInt, rLRBackUp, regOp, 0, regTmp, 4);
			// The entry is added to the table address, so entries are offsets from the table
			// start.
			AppendInstruction(MakeADDExtendedRegister32Bit(rLRBackUp, rLRBackUp, regTmp), 0);
			// 0xD61F0000 is BR Xn, an indirect branch that leaves LR unchanged.
			opcode = 0xD61F0000;
			SetRn(ref opcode, rLRBackUp);
			AppendInstruction(opcode, 0);
			DefineLabel(strEnd);
			// regOp is freed only when it was allocated here, since regSwitch belongs to the
			// caller.
			if (regOp != regSwitch)
				FreeRegister(regOp);
			FreeRegister(rLRBackUp);
			FreeRegister(regTmp);
		}
	} // class CodeARM64
} // namespace PELTELOR.ElreVia.CodeARM64
