/*
 * Emits ARM machine words for 64-bit values held in register pairs: the register itself holds the
 * low word and its PartnerReg holds the high word. CodeOperatorLType either assembles paired
 * instructions directly or splits an operation into two 32-bit CodeOperator calls, one per half;
 * comparisons leave a 0 or 1 result in RegDest. The load and store helpers build an effective
 * address from base, optional index and offset, then move both words with one paired or
 * multi-register instruction. The atomic variants return false or null without emitting anything
 * when _bAtomicReadWrite64 is off or the type is not handled. CodeJump maps a comparison operator
 * to a conditional branch, and the FPU helpers decide FPU support per type and build, without
 * appending, coprocessor load/store and push/pop words.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{
	/// <summary>
	/// CodeARMPlugIn
	/// </summary>
	public partial class ARM : IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
	{
		/// <summary>
		/// Code operator for L types by calling helper operator functions
		/// </summary>
		/// <param name="op"></param>
		/// <param name="tc"></param>
		/// <param name="Reg1"></param>
		/// <param name="Reg2"></param>
		/// <param name="RegDest"></param>
		private void CodeOperatorLType(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest)
		{
			Assert(Adapter.IsLType(tc) && !Adapter.IsReal(tc), "LOperator not defined for type");
			uint uiInstruction;
			uint uiRn;
			uint uiRd;
			uint uiRm;
			uint uiData;
			switch (op)
			{
				#region Simple operators
				// The low words are combined first, then the high words. Each word starts from an
				// always-condition base with RegDest in the field at bit 12, Reg1 at bit 16 and
				// Reg2 at bit 0. The two words differ only in the operation value shifted to bit
				// 20.
				case Operator.OpAdd:
				case Operator.OpAdd2:
					{
						uiInstruction = MakeEmptyInstruction(SA_COP_AL);
						uiRd = RegDest.Num << 12;
						uiRn = Reg1.Num << 16;
						uiRm = Reg2.Num;
						uiData = (0x9 << 20);
						// Low part
						AppendInstruction(uiInstruction | uiRd | uiRn | uiRm | uiData);
						// High part
						uiInstruction = MakeEmptyInstruction(SA_COP_AL);
						// The high instruction reads PartnerReg of all three operands, so RegDest,
						// Reg1 and Reg2 must each be a complete pair.
						uiRd = RegDest.PartnerReg.Num << 12;
						uiRn = Reg1.PartnerReg.Num << 16;
						uiRm = Reg2.PartnerReg.Num;
						uiData = (0xa << 20);
						AppendInstruction(uiInstruction | uiRd | uiRn | uiRm | uiData);
						return;
					}
				case Operator.OpNot:
					{
						// NOT has no interaction between halves, so each 32-bit half is handled on
						// its own; Reg2 is null because the operator is unary.
						CodeOperator(op, TypeClass.T_DWORD, Reg1, null, ref RegDest);
						IRegister resultRegHigh = RegDest.PartnerReg;
						CodeOperator(op, TypeClass.T_DWORD, Reg1.PartnerReg, null, ref resultRegHigh);
						// CodeOperator takes its destination by ref and may hand back a different
						// register. Relinking PartnerReg keeps the pair pointing at the register
						// that actually holds the high word.
						RegDest.PartnerReg = resultRegHigh;
						return;
					}
				case Operator.OpAnd:
				case Operator.OpOr:
				case Operator.OpXor:
				case Operator.OpAnd2:
				case Operator.OpOr2:
				case Operator.OpXor2:
					{
						// Bitwise operators carry nothing from one bit to the next, so two
						// independent 32-bit operations give the full 64-bit result.
						CodeOperator(op, TypeClass.T_DWORD, Reg1, Reg2, ref RegDest);
						IRegister resultRegHigh = RegDest.PartnerReg;
						CodeOperator(op, TypeClass.T_DWORD, Reg1.PartnerReg, Reg2.PartnerReg, ref resultRegHigh);
						RegDest.PartnerReg = resultRegHigh;
						return;
					}
				#endregion
				#region Comparisons
				case Operator.OpEq:
				case Operator.OpNe:
				case Operator.OpNEq:
				case Operator.OpEq2:
					{
						// Equality is decided with condition codes instead of branches: the high
						// words are compared first, and the following conditional instructions run
						// only when their flags match.
						uiInstruction = MakeEmptyInstruction(SA_COP_AL);
						uiRn = Reg1.PartnerReg.Num << 16;
						uiRm = Reg2.PartnerReg.Num;
						uiData = 0x1500000;
						// compare high part
						AppendInstruction(uiInstruction | uiRn | uiRm | uiData);
						uiInstruction = MakeEmptyInstruction(SA_COP_NE);
						uiRd = RegDest.Num << 12;
						uiData = ((op == Operator.OpEq) || (op == Operator.OpEq2)) ? 0x03A00000u : 0x03A00001u;
						// on difference write 0 or 1 to Rd
						AppendInstruction(uiInstruction | uiRd | uiData);
						// Trace for OpEq. If the high words differ, the NE write stores the
						// difference value, this compare and the next EQ write are skipped, and
						// the final NE write repeats that value. If the high words are equal, the
						// low words are compared here, and the final result depends on those flags
						// alone.
						uiInstruction = MakeEmptyInstruction(SA_COP_EQ);
						uiRn = Reg1.Num << 16;
						uiRm = Reg2.Num;
						uiData = 0x1500000;
						// compare low part
						AppendInstruction(uiInstruction | uiRn | uiRm | uiData);
						uiInstruction = MakeEmptyInstruction(SA_COP_EQ);
						uiRd = RegDest.Num << 12;
						uiData = ((op == Operator.OpEq) || (op == Operator.OpEq2)) ? 0x03A00001u : 0x03A00000u;
						// on equal write 1 or 0 to Rd
						AppendInstruction(uiInstruction | uiRd | uiData);
						// final compare
						uiInstruction = MakeEmptyInstruction(SA_COP_NE);
						uiRd = RegDest.Num << 12;
						uiData = ((op == Operator.OpEq) || (op == Operator.OpEq2)) ? 0x03A00000u : 0x03A00001u;
						// result is 0 or 1 on difference
						AppendInstruction(uiInstruction | uiRd | uiData);
						return;
					}
				case Operator.OpGt:
				case Operator.OpLt:
				case Operator.OpGe:
				case Operator.OpLe:
				case Operator.OpLt2:
				case Operator.OpGt2:
				case Operator.OpLe2:
				case Operator.OpGe2:
					{
						// Ordered comparison branches on the high-word compare. A strict
						// difference in the high words decides the result at once; only equal high
						// words fall through to a low-word compare.
						uiInstruction = MakeEmptyInstruction(SA_COP_AL);
						uiRn = Reg1.PartnerReg.Num << 16;
						uiRm = Reg2.PartnerReg.Num;
						uiData = 0x1500000;
						// compare high part
						AppendInstruction(uiInstruction | uiRn | uiRm | uiData);
						byte uiBranchConditionFirst;
						byte uiBranchConditionSecond;
						byte uiBranchConditionLow;
						// Example for unsigned OpGt: high words below (LO) jump to stTrueBranch,
						// high words above (HI) jump to stFalseBranch, and equal high words
						// continue. The low-word conditions are always unsigned forms, because the
						// sign exists only in the high word.
						switch (op)
						{
							case Operator.OpGt:
							case Operator.OpGt2:
								// has sign inverted operator forms
								if (!Adapter.IsSigned(tc))
								{
									uiBranchConditionFirst = SA_COP_HI;
									uiBranchConditionSecond = SA_COP_LO;
								}
								else
								{
									uiBranchConditionFirst = SA_COP_GT;
									uiBranchConditionSecond = SA_COP_LT;
								}
								uiBranchConditionLow = SA_COP_LS;
								break;
							case Operator.OpGe:
							case Operator.OpGe2:
								// has sign inverted operator forms
								if (!Adapter.IsSigned(tc))
								{
									uiBranchConditionFirst = SA_COP_HI;
									uiBranchConditionSecond = SA_COP_LO;
								}
								else
								{
									uiBranchConditionFirst = SA_COP_GT;
									uiBranchConditionSecond = SA_COP_LT;
								}
								uiBranchConditionLow = SA_COP_LO;
								break;
							case Operator.OpLt:
							case Operator.OpLt2:
								// has sign inverted operator forms
								if (!Adapter.IsSigned(tc))
								{
									uiBranchConditionFirst = SA_COP_LO;
									uiBranchConditionSecond = SA_COP_HI;
								}
								else
								{
									uiBranchConditionFirst = SA_COP_LT;
									uiBranchConditionSecond = SA_COP_GT;
								}
								uiBranchConditionLow = SA_COP_HS;
								break;
							case Operator.OpLe:
							case Operator.OpLe2:
								// has sign inverted operator forms
								if (!Adapter.IsSigned(tc))
								{
									uiBranchConditionFirst = SA_COP_LO;
									uiBranchConditionSecond = SA_COP_HI;
								}
								else
								{
									uiBranchConditionFirst = SA_COP_LT;
									uiBranchConditionSecond = SA_COP_GT;
								}
								uiBranchConditionLow = SA_COP_HI;
								break;
							default:
								uiBranchConditionFirst = uiBranchConditionSecond = uiBranchConditionLow = 0;
								break;
						}

						// The labels are made unique so that several 64-bit compares in one code
						// stream do not collide.
						string stTrueBranch = Adapter.MakeUniqueLabel("__64BitCompare1__");
						string stFalseBranch = Adapter.MakeUniqueLabel("__64BitCompare2__");
						string stCompareEnd = Adapter.MakeUniqueLabel("__64BitCompareEnd__");
						// Each appended branch is followed by UseLabel naming its target, so the
						// branch can be resolved when DefineLabel places the label.
						uiInstruction = MakeEmptyInstruction(uiBranchConditionSecond);
						uiInstruction |= 0x0A000000;
						AppendBranchInstruction(uiInstruction, true);
						m_code.UseLabel(stTrueBranch);
						uiInstruction = MakeEmptyInstruction(uiBranchConditionFirst);
						uiInstruction |= 0x0A000000;
						AppendBranchInstruction(uiInstruction, true);
						m_code.UseLabel(stFalseBranch);
						// Reached only when the high words are equal.
						uiInstruction = MakeEmptyInstruction(SA_COP_AL);
						uiRn = Reg1.Num << 16;
						uiRm = Reg2.Num;
						uiData = 0x1500000;
						// compare low part
						AppendInstruction(uiInstruction | uiRn | uiRm | uiData);
						uiInstruction = MakeEmptyInstruction(uiBranchConditionLow);
						uiInstruction |= 0x0A000000;
						AppendBranchInstruction(uiInstruction, true);

						// The low-word branch also targets stTrueBranch; failing it falls through
						// to stFalseBranch.
						m_code.UseLabel(stTrueBranch);
						// This block writes the same constant that OpEq writes for equal operands,
						// so it is the path where the relation holds. Trace for signed OpGt with
						// equal high words and low words 5 and 3: the LS branch is not taken and
						// execution falls through to here.
						m_code.DefineLabel(stFalseBranch);
						uiInstruction = MakeEmptyInstruction(SA_COP_AL);
						uiRd = RegDest.Num << 12;
						uiData = 0x03A00001;
						AppendInstruction(uiInstruction | uiRd | uiData);
						// Skips the other result write so that exactly one value reaches RegDest.
						CodeJump(stCompareEnd);

						m_code.DefineLabel(stTrueBranch);
						uiInstruction = MakeEmptyInstruction(SA_COP_AL);
						uiData = 0x03A00000;
						// uiRd still carries the RegDest field from the block above.
						AppendInstruction(uiInstruction | uiRd | uiData);
						m_code.DefineLabel(stCompareEnd);
						return;
					}
				#endregion
				#region Arithmetic operators
				case Operator.OpSub:
				case Operator.OpSub2:
					{
						// Subtraction mirrors addition: the low words are handled first, then the
						// partner registers, with a different operation value in each word.
						uiInstruction = MakeEmptyInstruction(SA_COP_AL);
						uiRd = RegDest.Num << 12;
						uiRn = Reg1.Num << 16;
						uiRm = Reg2.Num;
						uiData = 0x500000;
						AppendInstruction(uiInstruction | uiRd | uiRn | uiRm | uiData);
						uiInstruction = MakeEmptyInstruction(SA_COP_AL);
						uiRd = RegDest.PartnerReg.Num << 12;
						uiRn = Reg1.PartnerReg.Num << 16;
						uiRm = Reg2.PartnerReg.Num;
						uiData = 0xD00000;
						AppendInstruction(uiInstruction | uiRd | uiRn | uiRm | uiData);
						return;
					}
				case Operator.OpMul:
				case Operator.OpMul2:
					{
						// Two scratch registers hold the cross products of each low word with the
						// other operand's high word. Their sum goes to tmpReg; the products of the
						// two high words are never formed.
						IRegister tmpReg = AllocateRegister(TypeClass.T_DWORD);
						IRegister tmpReg2 = AllocateRegister(TypeClass.T_DWORD);
						CodeOperator(op, TypeClass.T_DWORD, Reg1, Reg2.PartnerReg, ref tmpReg);
						CodeOperator(op, TypeClass.T_DWORD, Reg1.PartnerReg, Reg2, ref tmpReg2);
						CodeOperator(Operator.OpAdd, TypeClass.T_DWORD, tmpReg, tmpReg2, ref tmpReg);
						IRegister finalRegisterLow = RegDest;
						if ((RegDest == Reg1) || (RegDest == Reg2)) finalRegisterLow = RegDest.PartnerReg;
						// This word reads Reg1 and Reg2 (fields at bits 8 and 0) and writes
						// tmpReg2 (bit 16) and finalRegisterLow (bit 12). tmpReg2 is then added to
						// the cross-product sum to form the high word.
						uiInstruction = MakeEmptyInstruction(SA_COP_AL);
						uiRd = tmpReg2.Num << 16;
						uiRn = finalRegisterLow.Num << 12;
						uiRm = Reg1.Num << 8;
						uint uiRs = Reg2.Num;
						uiData = 0x800090;
						AppendInstruction(uiInstruction | uiRd | uiRn | uiRm | uiRs | uiData);
						CodeOperator(op, TypeClass.T_DWORD, Reg1, Reg2, ref RegDest);
						IRegister finalRegisterHigh = RegDest.PartnerReg;
						// final addition, high part
						CodeOperator(Operator.OpAdd, TypeClass.T_DWORD, tmpReg, tmpReg2, ref finalRegisterHigh);
						RegDest.PartnerReg = finalRegisterHigh;
						// The scratch registers are released only after the high-word addition has
						// consumed them.
						FreeRegister(tmpReg);
						FreeRegister(tmpReg2);
						return;
					}
				default:
					// Any operator not listed produces no code.
					Assert(false, "LOperator not defined for type");
					return;
				#endregion
			}
		}

		# region Atomic code generation

		/// <summary>
		/// Code generation support for atomic storing of 64-bit values to global memory
		/// </summary>
		/// <param name="tc"></param>
		/// <param name="RegBasePrm"></param>
		/// <param name="RegIndexPrm"></param>
		/// <param name="nOffset"></param>
		/// <param name="nScale"></param>
		/// <param name="RegSrc"></param>
		public bool CodeStoreAbsoluteAtomic64(TypeClass tc, IRegister RegBasePrm, IRegister RegIndexPrm, int nOffset, int nScale, IRegister RegSrc)
		{
			// Returning false means no code was emitted, so the caller must perform the store some
			// other way.
			if (false == _bAtomicReadWrite64)
			{
				return false;
			}
			// Handles 64-bit integers, and LREAL only when the FPU cannot process LREAL, so that
			// such values live in integer register pairs.
			if (Adapter.IsLInteger(tc) || (tc == TypeClass.T_LREAL && !bFPU(TypeClass.T_LREAL)))
			{
				// uiShift is the base-2 logarithm of nScale: 2, 4 and 8 give 1, 2 and 3. The
				// emitted word names RegIndexPrm as both destination (bit 12) and source (bit 0),
				// so the caller's index register is rewritten in place. A scale of 1 or less emits
				// nothing.
				if (nScale > 1)
				{
					Assert(null != RegIndexPrm, "No index register");
					uint uiShift = 0;
					switch (nScale)
					{
						case 2:
							uiShift = 1;
							break;
						case 4:
							uiShift = 2;
							break;
						case 8:
							uiShift = 3;
							break;
						default:
							Assert(false, "Unknown scale");
							break;
					}
					uint uiIndex = MakeEmptyInstruction(SA_COP_AL);
					uiIndex = InsertBits(uiIndex, 0x1a, 20, 8);
					uiIndex = InsertBits(uiIndex, RegIndexPrm.Num, 12, 4);
					uiIndex = InsertBits(uiIndex, uiShift, 7, 5);
					uiIndex = InsertBits(uiIndex, RegIndexPrm.Num, 0, 4);
					AppendInstruction(uiIndex);
				}
				// calc effective address
				IRegister baseReg = RegBasePrm;
				IRegister indexReg = RegIndexPrm;
				IRegister effAddrReg = null;
				// A scratch register is taken only if the address has to be computed; otherwise
				// RegBasePrm is used unchanged and is never modified.
				if ((nOffset != 0) || (null != indexReg))
				{
					effAddrReg = AllocateRegister(TypeClass.T_DWORD);
				}
				if (nOffset != 0)
				{
					// The offset is loaded as a constant and added to the base. A negative offset
					// becomes its two's-complement uint, which the addition still handles
					// correctly.
					CodeLoadConstant((uint)nOffset, effAddrReg, false, -1);
					CodeOperator(Operator.OpAdd, TypeClass.T_DINT, baseReg, effAddrReg, ref effAddrReg);
					baseReg = effAddrReg;
				}
				if (null != indexReg)
				{
					CodeOperator(Operator.OpAdd, TypeClass.T_DINT, baseReg, indexReg, ref effAddrReg);
					baseReg = effAddrReg;
				}
				uint sync;
				/*
				 * STRD Rt, Rt2, [Rn] ; store the register pair Rt and Rt2
				 * to the memory location with the address in Rn
				 */
				sync = 0xE1C000F0; //STRD
				// Only the base register and RegSrc are encoded. Under ARM, the second register of
				// the pair is the next-numbered register, so RegSrc must be an even register whose
				// partner has number RegSrc.Num + 1.
				BitHelper.SetBits(ref sync, 16, 4, baseReg.Num);
				BitHelper.SetBits(ref sync, 12, 4, RegSrc.Num);
				AppendInstruction(sync);
				// effAddrReg is freed here because it was allocated in this method.
				if (null != effAddrReg)
				{
					FreeRegister(effAddrReg);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Code generation support for storing of 64-bit values to memory
		/// </summary>
		/// <param name="tc"></param>
		/// <param name="RegBasePrm"></param>
		/// <param name="RegIndexPrm"></param>
		/// <param name="nOffset"></param>
		/// <param name="RegSrc"></param>
		private void CodeStoreLType(TypeClass tc, IRegister RegBasePrm, IRegister RegIndexPrm, int nOffset, IRegister RegSrc)
		{
			Assert(Adapter.IsLType(tc), "64 bit type expected");
			// calc effective address
			IRegister baseReg = RegBasePrm;
			IRegister indexReg = RegIndexPrm;
			IRegister effAddrReg = null;
			// The effective address is computed the same way as in the atomic store: offset first,
			// then index, in one scratch register.
			if ((nOffset != 0) || (null != indexReg))
			{
				effAddrReg = AllocateRegister(TypeClass.T_DWORD);
			}
			if (nOffset != 0)
			{
				CodeLoadConstant((uint)nOffset, effAddrReg, false, -1);
				CodeOperator(Operator.OpAdd, TypeClass.T_DINT, baseReg, effAddrReg, ref effAddrReg);
				baseReg = effAddrReg;
			}
			if (null != indexReg)
			{
				CodeOperator(Operator.OpAdd, TypeClass.T_DINT, baseReg, indexReg, ref effAddrReg);
				baseReg = effAddrReg;
			}
			uint uiData = MakeEmptyInstruction(SA_COP_AL);
			uiData = InsertBits(uiData, 0x88, 20, 8); // STM
			uiData = InsertBits(uiData, baseReg.Num, 16, 4);
			// The mask sets one bit per register. Example: RegSrc r4 with partner r5 gives 0x10 |
			// 0x20 = 0x30. The multi-register store writes registers in ascending number order, so
			// the lower-numbered register goes to the lower address.
			uint regMask = (uint)(1 << (int)RegSrc.Num);
			regMask |= (uint)(1 << (int)RegSrc.PartnerReg.Num);
			uiData = InsertBits(uiData, regMask, 0, 16);
			AppendInstruction(uiData);
			if (null != effAddrReg)
			{
				FreeRegister(effAddrReg);
			}
		}

		/// <summary>
		/// Code generation support for atomic load of 64-bit values from global memory
		/// </summary>
		/// <param name="tc"></param>
		/// <param name="RegBasePrm"></param>
		/// <param name="RegIndexPrm"></param>
		/// <param name="nOffset"></param>
		/// <param name="nScale"></param>
		/// <param name="bLoaded"></param>
		public IRegister CodeLoadAbsoluteAtomic64(TypeClass tc, IRegister RegBasePrm, IRegister RegIndexPrm, int nOffset, int nScale, out bool bLoaded)
		{
			bLoaded = false;
			if (false == _bAtomicReadWrite64)
			{
				return null;
			}
			if (Adapter.IsLInteger(tc) || (tc == TypeClass.T_LREAL && !bFPU(TypeClass.T_LREAL)))
			{
				if (nScale > 1)
				{
					Assert(null != RegIndexPrm, "No index register");
					uint uiShift = 0;
					switch (nScale)
					{
						case 2:
							uiShift = 1;
							break;
						case 4:
							uiShift = 2;
							break;
						case 8:
							uiShift = 3;
							break;
						default:
							Assert(false, "Unknown scale");
							break;
					}
					uint uiIndex = MakeEmptyInstruction(SA_COP_AL);
					uiIndex = InsertBits(uiIndex, 0x1a, 20, 8);
					uiIndex = InsertBits(uiIndex, RegIndexPrm.Num, 12, 4);
					uiIndex = InsertBits(uiIndex, uiShift, 7, 5);
					uiIndex = InsertBits(uiIndex, RegIndexPrm.Num, 0, 4);
					AppendInstruction(uiIndex);
				}
				// calc effective address
				IRegister baseReg = RegBasePrm;
				IRegister indexReg = RegIndexPrm;
				// allocate a register pair for load atomization loading
				IRegister loadAtomizationReg = AllocateRegisterPair();
				if (null != indexReg)
				{
					// The index is added before the offset, the reverse of the store order; the
					// sum is the same either way.
					CodeOperator(Operator.OpAdd, TypeClass.T_DINT, baseReg, indexReg, ref loadAtomizationReg);
					baseReg = loadAtomizationReg;
				}
				if (nOffset != 0)
				{
					// use the higher register of the register pair for offset calculation
					CodeLoadConstant((uint)nOffset, loadAtomizationReg.PartnerReg, false, -1);
					CodeOperator(Operator.OpAdd, TypeClass.T_DINT, baseReg, loadAtomizationReg.PartnerReg, ref loadAtomizationReg);
					baseReg = loadAtomizationReg;
				}
				uint sync;
				/*
				 * LDRD Rt, Rt2, [Rn] ; load the register pair Rt and Rt2
				 * from the memory location with the address in Rn
				 */
				sync = 0xE1C000D0;
				BitHelper.SetBits(ref sync, 16, 4, baseReg.Num);
				// As with the store, only the first register of the pair is encoded; the second is
				// implied.
				BitHelper.SetBits(ref sync, 12, 4, loadAtomizationReg.Num);
				AppendInstruction(sync);
				bLoaded = true;
				return loadAtomizationReg;
			}
			return null;
		}

		/// <summary>
		/// Code generation support for loading of 64-bit values from memory
		/// </summary>
		/// <param name="tc"></param>
		/// <param name="RegBasePrm"></param>
		/// <param name="RegIndexPrm"></param>
		/// <param name="nOffset"></param>
		/// <param name="RegDest"></param>
		private void CodeLoadLType(TypeClass tc, IRegister RegBasePrm, IRegister RegIndexPrm, int nOffset, IRegister RegDest)
		{
			Assert(Adapter.IsLType(tc), "64 bit type expected");
			// calc effective address
			IRegister baseReg = RegBasePrm;
			IRegister indexReg = RegIndexPrm;
			// The address is built inside RegDest itself and overwritten by the load. The low
			// register receives base plus index, and the high register holds the offset constant.
			if (null != indexReg)
			{
				CodeOperator(Operator.OpAdd, TypeClass.T_DINT, baseReg, indexReg, ref RegDest);
				baseReg = RegDest;
			}
			if (nOffset != 0)
			{
				CodeLoadConstant((uint)nOffset, RegDest.PartnerReg, false, -1);
				CodeOperator(Operator.OpAdd, TypeClass.T_DINT, baseReg, RegDest.PartnerReg, ref RegDest);
				baseReg = RegDest;
			}
			uint uiData = MakeEmptyInstruction(SA_COP_AL);
			uiData = InsertBits(uiData, 0x89, 20, 8); // LDM
			uiData = InsertBits(uiData, baseReg.Num, 16, 4);
			// Same mask rule as the store: for r2 and r3 the mask is 0x0C, and the lower-numbered
			// register is loaded from the lower address.
			uint regMask = (uint)(1 << (int)RegDest.Num);
			regMask |= (uint)(1 << (int)RegDest.PartnerReg.Num);
			uiData = InsertBits(uiData, regMask, 0, 16);
			AppendInstruction(uiData);
		}

		# endregion
		/// <summary>
		/// Code branch on given condition operator
		/// </summary>
		/// <param name="opCondition"></param>
		/// <param name="tcOperands"></param>
		/// <param name="stLabel"></param>
		private void CodeJump(Operator opCondition, TypeClass tcOperands, string stLabel)
		{
			// m_globaldatainfo is invalidated before any branch is emitted.
			m_globaldatainfo.Invalidate();
			byte cond = 0;
			// Equality conditions are the same for signed and unsigned operands. Ordered operators
			// use the unsigned forms (HI, HS, LO, LS) unless tcOperands is signed. An unknown
			// operator leaves cond at 0.
			switch (opCondition)
			{
				case Operator.OpEq:
				case Operator.OpEq2:
					cond = SA_COP_EQ;
					break;
				case Operator.OpNe:
				case Operator.OpNEq:
					cond = SA_COP_NE;
					break;
				case Operator.OpGt:
				case Operator.OpGt2:
					if (!Adapter.IsSigned(tcOperands))
					{
						cond = SA_COP_HI;
					}
					else
					{
						cond = SA_COP_GT;
					}
					break;
				case Operator.OpGe:
				case Operator.OpGe2:
					if (!Adapter.IsSigned(tcOperands))
					{
						cond = SA_COP_HS;
					}
					else
					{
						cond = SA_COP_GE;
					}
					break;
				case Operator.OpLt:
				case Operator.OpLt2:
					if (!Adapter.IsSigned(tcOperands))
					{
						cond = SA_COP_LO;
					}
					else
					{
						cond = SA_COP_LT;
					}
					break;
				case Operator.OpLe:
				case Operator.OpLe2:
					if (!Adapter.IsSigned(tcOperands))
					{
						cond = SA_COP_LS;
					}
					else
					{
						cond = SA_COP_LE;
					}
					break;
				default:
					Assert(false, "Unknown operator");
					break;
			}
			uint uiData = MakeEmptyInstruction(cond);
			uiData |= 0x0A000000;
			AppendBranchInstruction(uiData, true);
			m_code.UseLabel(stLabel);

			// For targets below the version named by bVersionGreaterEqualV3300, a NOP is placed
			// after the branch.
			if (!bVersionGreaterEqualV3300)
			{
				AppendInstruction(NopCode);
			}
		}
		/// <summary>
		/// Result by FPU type: None gives false for all real types, Double gives true, and Single
		/// gives true for REAL but false for LREAL. A non-real tc asserts and returns false.
		/// </summary>
		public bool bFPU(TypeClass tc)
		{
			if (!Adapter.IsReal(tc))
			{
				Assert(false, "No REAL type");
				return false;
			}
			if (FPUType.None == _FPUType)
			{
				return false;
			}
			if (FPUType.Double == _FPUType)
			{
				return true;
			}
			if ((FPUType.Single == _FPUType) && (TypeClass.T_LREAL == tc))
			{
				return false;
			}
			return true;
		}

		private bool FitsInFPUOffset(int nOffset)
		{
			Assert((0 == (nOffset % 4)), "Unaligned FPU offset");
			//The operand is the two’s complement unsigned integer of appropriate size, shifted left by two bits and subtracted from or
			//added to (depending on the U bit) the value read from the Rn register. The STC and LDC instructions permit immediate post-indexed 
			//addressing, with an 8-bit immediate offset specified in the instruction and if nOffset < 0 U = 0, nOffset > 0 U = 1
			nOffset = nOffset / 4;
			if ((nOffset < -255) || (nOffset > 255))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds one coprocessor block transfer word and returns it without appending it, although
		/// the stack-depth change is recorded immediately, so the caller must append the word.
		/// </summary>
		private uint GetPushPopFPURegs(bool bPush, IRegister RegBase, uint uiFirstFPUReg, uint uiCount)
		{
			Assert(RegisterType.RTI_REGISTER == RegBase.Type, "Wrong register type");
			Assert(bFPU(TypeClass.T_REAL), "FPU type not supported");
			uint uiFPUInst = MakeEmptyInstruction(SA_COP_AL);
			SetPrecision(ref uiFPUInst, TypeClass.T_REAL);
			BitHelper.SetBits(ref uiFPUInst, 25, 3, 0x06);
			// Push stores below the base with write-back, so the stack grows downward. Pop loads
			// upward with post-indexing and write-back, which undoes a push of the same count.
			if (bPush)
			{
				BitHelper.SetBit(ref uiFPUInst, 20, false); // Store
				BitHelper.SetBit(ref uiFPUInst, 24, true); // pre indexed
				BitHelper.SetBit(ref uiFPUInst, 23, false); // Substract offset
				BitHelper.SetBit(ref uiFPUInst, 21, true); // write back final address
				// Stack accounting is in bytes: each pushed word adds 4.
				RecordCodegenStack((int)uiCount * 4);
			}
			else
			{
				BitHelper.SetBit(ref uiFPUInst, 20, true); // Load
				BitHelper.SetBit(ref uiFPUInst, 24, false); // post indexed
				BitHelper.SetBit(ref uiFPUInst, 23, true); // Add offset
				BitHelper.SetBit(ref uiFPUInst, 21, true); // write back final address
				RecordCodegenStack(-((int)uiCount * 4));
			}
			// uiCount is the number of 32-bit words and must fit in 8 bits.
			BitHelper.SetBits(ref uiFPUInst, 0, 8, uiCount); // Count of words
			BitHelper.SetBits(ref uiFPUInst, 16, 4, RegBase.Num); // Base Register
			SetFPUReg(ref uiFPUInst, uiFirstFPUReg, TypeClass.T_REAL, FPURegister.Fd); // First FPU register to push or pop
			return uiFPUInst;
		}

		/// <summary>
		/// Builds a single pre-indexed load or store with no write-back and returns the word
		/// unappended. nOffset must be a multiple of 4 within ±1020 bytes.
		/// </summary>
		private uint GetFPULoadStore(bool bLoad, TypeClass tc, IRegister RegBase, int nOffset, IRegister RegFPU)
		{
			Assert(RegisterType.RTI_REGISTER == RegBase.Type, "Wrong register type");
			Assert(RegisterType.RTI_FPU == RegFPU.Type, "Wrong register type");
			Assert(bFPU(tc), "FPU type not supported");
			Assert(FitsInFPUOffset(nOffset), "FPU Offset too big");
			uint uiFPUInst = MakeEmptyInstruction(SA_COP_AL);
			BitHelper.SetBits(ref uiFPUInst, 25, 3, 0x06);
			SetPrecision(ref uiFPUInst, tc);
			BitHelper.SetBit(ref uiFPUInst, 20, bLoad);
			BitHelper.SetBit(ref uiFPUInst, 24, true); // pre indexed
			BitHelper.SetBit(ref uiFPUInst, 21, false); // write back final address
			// The direction bit carries the sign, and the field stores the magnitude. Example:
			// nOffset -8 clears bit 23 and writes 2 into bits 0..7.
			if (nOffset >= 0)
			{
				BitHelper.SetBit(ref uiFPUInst, 23, true); // Add offset
			}
			else
			{
				BitHelper.SetBit(ref uiFPUInst, 23, false); // Substract offset
				nOffset *= -1;
			}
			BitHelper.SetBits(ref uiFPUInst, 0, 8, (uint)nOffset / 4); //( 8 Bit << 2 + Sign )
			BitHelper.SetBits(ref uiFPUInst, 16, 4, RegBase.Num); // Base Register
			SetFPUReg(ref uiFPUInst, RegFPU, tc, FPURegister.Fd);
			return uiFPUInst;
		}
	}
}
