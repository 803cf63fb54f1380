using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CodeARM64;

namespace PELTELOR.ElreVia.CodeARM64
{
	#region CodeARM64 backend

	/// <summary>
	/// Back-end for ARM64 processor
	/// </summary>
	public partial class CodeARM64 :
		IRiscBackEnd12,
		IRiscBackEnd11,
		IRiscBackEnd10,
		IRiscBackEnd9,
		IRiscBackEnd8,
		IRiscBackEnd7,
		IRiscBackEnd6,
		IRiscBackEnd5,
		IRiscBackEnd4,
		IRiscBackEnd3,
		IRiscBackEnd2,
		IRiscBackEnd,
		IRiscBackEndMisalignedAccess,
		ITryCatchBackEnd,
		IRiscBackEndExceptionInfo,
		IRiscBackEndVectorUnit
	{
		#region IRiscBackEnd Member

		/// <summary>
		/// Generate the epilogue of a try block. The used registers are saved within the
		/// prologue and restored here before returning.
		/// </summary>
		public void GenerateTryEpilog()
		{
			// These lists are shared fields that calls reuse, so they must be emptied before
			// collecting.
			_gpRegsToSave.Clear();
			_fpuRegsToSave.Clear();
			//Collect all general purpose registers ever used
			foreach (IRegister reg in RegMan.GetRegisterList(RegisterType.GPRegister))
			{
				if (reg.EverUsed)
				{
					_gpRegsToSave.Add(reg);
				}
			}
			//Fixed registers are always saved
			_gpRegsToSave.Add(R_IP);
			// These fixed registers are added even when they are not marked as used, so they are
			// always saved in the prologue.
			_gpRegsToSave.Add(R_GP);
			_gpRegsToSave.Add(R_PRM);
			_gpRegsToSave.Add(R_BP);
			//Collect all floating point registers ever used
			foreach (IRegister reg in RegMan.GetRegisterList(RegisterType.FPRegister))
			{
				if (reg.EverUsed)
				{
					_fpuRegsToSave.Add(reg);
				}
			}
			//Save the registers in the prologue and remember the needed stack size
			int nStackSize = CodePrologPush(_mieProlog, _gpRegsToSave.ToArray());
			nStackSize += CodePrologPush(_mieProlog, _fpuRegsToSave.ToArray());
			RecordCodegenStack(nStackSize);
			//Restore the registers
			CodePop(_fpuRegsToSave.ToArray());
			CodePop(_gpRegsToSave.ToArray());
			CodePop(new IRegister[] { R_FP, R_LR });
			CodeReturn(R_LR);
			(CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize = _nMaxCodegenStack;
		}

		/// <summary>
		/// Finish the code of a POU: resolve branches and constant tables and generate the code
		/// </summary>
		/// <param name="cpou">Compiled POU</param>
		/// <returns>The compiled code</returns>
		public ICompiledCode GenerateCode(ICompiledPOU cpou)
		{
			OptimizeJumpInstructions();
			ResolveConstantTables();
			_code.Generate(cpou);
			return _code;
		}

		/// <summary>
		/// Calculate the distances of all branch instructions to their labels. As the size of a branch
		/// may depend on its distance, this is repeated until no distance changes anymore.
		/// </summary>
		private void OptimizeJumpInstructions()
		{
			// Branch sizes can depend on their distance, so distances are recomputed until one
			// full pass over every label changes nothing. Only then are the branches encoded.
			IList<IRiscCompiledCodeEntry> instructions = _code.InstructionList;
			ICollection<IRiscLabel> labels = _code.LabelTable.Values;
			_hsBranches.Clear();
			bool bChanged;
			do
			{
				bChanged = false;
				foreach (IRiscLabel label in labels)
				{
					int[] usages = label.Usages;
					int nLabelIndex = label.InstructionIndex;
					for (int i = 0; i < usages.Length; i++)
					{
						int nUsageIndex = usages[i];
						BranchInstruction branch = instructions[nUsageIndex] as BranchInstruction;
						if (branch != null)
						{
							// A branch is visited again on every pass, but the set keeps one entry
							// per branch, so each branch is encoded exactly once after the loop.
							if (!_hsBranches.Contains(branch))
							{
								_hsBranches.Add(branch);
							}
							int nOldDistance = branch.Distance;
							// The stored distance is the label-to-usage distance from GetDistance
							// plus 4 bytes, which is one instruction width.
							int nNewDistance = _code.GetDistance(nLabelIndex, nUsageIndex) + 4;
							if (nNewDistance != nOldDistance)
							{
								branch.Distance = nNewDistance;
								bChanged = true;
							}
						}
					}
				}
			}
			while (bChanged);

			//Encode all branches with their final distance
			foreach (BranchInstruction br in _hsBranches)
			{
				// Encoding must wait until the loop ends, because an earlier pass may still have
				// had a distance that a later pass changed.
				br.Code();
			}
		}

		/// <summary>
		/// Append the single constant table at the end of the code and patch all pc-relative loads.
		/// This is used for library versions before V3.5.17.0.
		/// </summary>
		private void AddAndResolveConstantTableOld()
		{
			Assert(_constantTables.Count == 1, "Error in constant table");
			if (CurrentConstantTable.Count == 0)
			{
				return;
			}
			int nTableIndex = _code.AppendEntry((IRiscCompiledCodeEntry)CurrentConstantTable);
			int nTableOffset = _code.GetOffset(nTableIndex);
			int nInstructionOffset = 0;
			foreach (IRiscCompiledCodeEntry entry in _code.InstructionList)
			{
				LoadPCRelativeInstruction ldr = entry as LoadPCRelativeInstruction;
				if (ldr != null)
				{
					// The byte offset from this load to its entry is the table position plus the
					// entry's offset in the table, minus the load's own position. For example,
					// with the table at 0x400, the entry at 8 and the load at 0x100, the offset is
					// 0x308 bytes, which is 0xC2 words.
					int nOffset = nTableOffset + CurrentConstantTable.GetOffset(ldr.ConstantTableEntry) - nInstructionOffset;
					Assert(nOffset % 4 == 0, "Invlid pc-relative offset!");
					nOffset /= 4;
					// The offset is checked as unsigned because this single table is appended
					// after all the code, so every load lies before it.
					Assert(FitsInUnsigned19((uint)nOffset), "Error: pc-relative load offset out of range");
					uint ui = ldr.Insruction;
					// The word offset goes into the 19-bit literal field that starts at bit 5 of
					// the load instruction.
					SetBits(ref ui, 5, 19, (uint)nOffset);
					ldr.Insruction = ui;
				}
				// The running offset is advanced only after patching, so nInstructionOffset always
				// holds the start of the current entry.
				nInstructionOffset += (int)entry.CodeSize;
			}
		}

		/// <summary>
		/// Append the pending constant table and patch the offsets of all pc-relative loads
		/// </summary>
		private void ResolveConstantTables()
		{
			if (!bVersionGreaterEqualV351700)
			{
				AddAndResolveConstantTableOld();
				return;
			}
			//Flush out the current table if it has not been added yet
			IConstantTable ctbl = CurrentConstantTable;
			// A table that holds constants but was never placed in the code is appended now, so
			// that every load has a target.
			if (ctbl.InstructionIndex < 0 && ctbl.Count > 0)
			{
				ctbl.InstructionIndex = AppendConstantTable(false);
			}
			int nInstructionOffset = 0;
			foreach (IRiscCompiledCodeEntry entry in _code.InstructionList)
			{
				LoadPCRelativeInstruction ldr = entry as LoadPCRelativeInstruction;
				if (ldr != null)
				{
					IConstantTable table = _constantTables[ldr.ConstantTableIndex];
					// A table's code offset is computed only the first time one of its loads is
					// met and is reused for the later loads.
					if (table.CodeOffset < 0)
					{
						table.CodeOffset = _code.GetOffset(table.InstructionIndex);
					}
					int nOffset = table.CodeOffset + table.GetOffset(ldr.ConstantTableEntry) - nInstructionOffset;
					Assert(nOffset % 4 == 0, "Invlid pc-relative offset!");
					nOffset /= 4;
					// The check is signed here because a table may lie before or after the load
					// that reads from it.
					Assert(FitsInSigned19(nOffset), "Error: pc-relative load offset out of range");
					uint ui = ldr.Insruction;
					SetBits(ref ui, 5, 19, (uint)nOffset);
					ldr.Insruction = ui;
				}
				nInstructionOffset += (int)entry.CodeSize;
			}
		}

		/// <summary>
		/// Conditional jump depending on the value of a register
		/// </summary>
		/// <param name="regCond">Register containing the condition</param>
		/// <param name="stLabel">Jump target</param>
		/// <param name="bJumpIfFalse">Jump if the condition is zero</param>
		public void CodeJump(IRegister regCond, string stLabel, bool bJumpIfFalse)
		{
			CodeJump(regCond, stLabel, bJumpIfFalse, true, false);
		}

		/// <summary>
		/// Conditional jump depending on the value of a register
		/// </summary>
		/// <param name="regCond">Register containing the condition</param>
		/// <param name="stLabel">Jump target</param>
		/// <param name="bJumpIfFalse">Jump if the condition is zero</param>
		/// <param name="bInvalidateGlobalPointer">Invalidate the content of the GP register</param>
		/// <param name="b64Bit">Compare the whole 64 bit register</param>
		public void CodeJump(IRegister regCond, string stLabel, bool bJumpIfFalse, bool bInvalidateGlobalPointer, bool b64Bit)
		{
			if (bInvalidateGlobalPointer)
			{
				_globaldatainfo.Invalidate();
			}
			//Compare condition with zero
			AppendInstruction(MakeCMPImmediate(regCond, 0, false, b64Bit));
			Operator op = Operator.NotEqual;
			if (bJumpIfFalse)
			{
				op = Operator.Equal;
			}
			AppendInstruction(new BranchInstruction(op));
			// The label usage is recorded right after the branch is appended, so the usage index
			// points at the BranchInstruction that OptimizeJumpInstructions looks for.
			_code.UseLabel(stLabel);
		}

		/// <summary>
		/// Unconditional jump
		/// </summary>
		/// <param name="stLabel">Jump target</param>
		public void CodeJump(string stLabel)
		{
			_globaldatainfo.Invalidate();
			AppendInstruction(new BranchInstruction(Operator.None));
			_code.UseLabel(stLabel);
		}

		/// <summary>
		/// Jump depending on the comparison of two registers
		/// </summary>
		/// <returns>False if the comparison can not be coded here</returns>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister reg1, IRegister reg2, string stLabel)
		{
			if (IsString(tcOperands))
			{
				return false;
			}
			_globaldatainfo.Invalidate();
			if (IsReal(tcOperands))
			{
				AppendInstruction(MakeFCMP(reg1, reg2, tcOperands == TypeClass.LREAL));
			}
			else
			{
				AppendInstruction(MakeCMP(reg1, reg2, IsLType(tcOperands)));
			}
			AppendInstruction(new BranchInstruction(op, IsSigned(tcOperands), IsReal(tcOperands)));
			_code.UseLabel(stLabel);
			return true;
		}

		/// <summary>
		/// Jump depending on the comparison of a register with a constant
		/// </summary>
		/// <returns>False if the comparison can not be coded here</returns>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister reg, long l, string stLabel)
		{
			if (IsString(tcOperands))
			{
				return false;
			}
			if (IsReal(tcOperands))
			{
				//Floating point values can only be compared with zero
				if (l != 0)
				{
					return false;
				}
				AppendInstruction(MakeFCMPWithZero(reg, tcOperands == TypeClass.LREAL));
			}
			else
			{
				// The union splits l into its low and high 32-bit halves.
				_unionJump.m_long = l;
				if (l >= 0 && l <= 4095)
				{
					AppendInstruction(MakeCMPImmediate(reg, (uint)l, false, IsLType(tcOperands)));
				}
				else if (_unionJump.m_uint1 == 0 && FitsInShiftedUnsigned12(_unionJump.m_uint0))
				{
					AppendInstruction(MakeCMPImmediate(reg, _unionJump.m_uint0 >> 12, true, IsLType(tcOperands)));
				}
				else
				{
					return false;
				}
			}
			// Global data information is invalidated only after every early return, so a call that
			// returns false appends nothing and invalidates nothing.
			_globaldatainfo.Invalidate();
			AppendInstruction(new BranchInstruction(op, IsSigned(tcOperands), IsReal(tcOperands)));
			_code.UseLabel(stLabel);
			return true;
		}

		/// <summary>
		/// Define a label at the current code position
		/// </summary>
		public string DefineLabel(string stLabel)
		{
			return DefineLabel(stLabel, true);
		}

		private string DefineLabel(string stLabel, bool bInvalidateGlobalPointer)
		{
			if (bInvalidateGlobalPointer)
			{
				_globaldatainfo.Invalidate();
			}
			return _code.DefineLabel(stLabel);
		}

		/// <summary>
		/// Code instructions for calling another POU without exception information.
		/// </summary>
		public void CodeCall(IRegister regAddress, bool bExternal)
		{
			CodeCall(regAddress, bExternal, false);
		}

		#endregion
		
		#region IRiscBackEnd3 Member

		/// <summary>
		/// Code instructions for calling another POU.
		/// </summary>
		/// <param name="regAddress">Register containing constructed PC offset</param>
		/// <param name="bExternal">External call</param>
		/// <param name="bGenerateExceptionInfo">Generate information for exception handling</param>
		public void CodeCall(IRegister regAddress, bool bExternal, bool bGenerateExceptionInfo)
		{
			if (bExternal)
			{
				//Copy stack pointer to argument pointer
				CodeMove(R_SP, R_PRM);
				//Check registers which need saving
				_gpRegsToSave.Clear();
				_fpuRegsToSave.Clear();
				//Go through all registers and find used registers which are not callee-saved
				foreach (IRegister reg in RegMan.GetRegisterList(RegisterType.GPRegister))
				{
					// Only registers that are live now (Usage > 0) and not callee-saved need
					// saving around the call. The try epilogue, by contrast, uses EverUsed.
					if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
					{
						// add IRegister to a list
						_gpRegsToSave.Add(reg);
					}
				}
				foreach (IRegister reg in RegMan.GetRegisterList(RegisterType.FPRegister))
				{
					if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
					{
						// add IRegister to a list
						_fpuRegsToSave.Add(reg);
					}
				}
				//Store current GP and FP registers
				CodePush(_gpRegsToSave.ToArray());
				CodePush(_fpuRegsToSave.ToArray());
				//Add exception info?
				if (bGenerateExceptionInfo)
				{
					//Store FP value to stack in case we throw an exception in ARM to switch to ElreVia
					CodePush(R_FP);
					//Setup value pointed to by FP here which contains the stack address of the current callee for possible exception
					CodeLoadConstant((long)CodegeneratorConstants.STACKMARKER64, TypeClass.LWORD, R_GP);
					CodePush(R_GP);
					CodeLoadConstant(0, TypeClass.LWORD, R_GP);
				}
			}

			//Resolve the offset and make a branch instruction
			uint ui = 0xd63f0000;//Branch to register with link for LR
			SetRn(ref ui, regAddress);
			AppendInstruction(ui);

			// Invalidate register content of GP pointer
			_globaldatainfo.Invalidate();

			if (bExternal)
			{
				if (bGenerateExceptionInfo)
				{
					if (this.bVersionGreaterEqualV351600)
					{
						// For V3.5.16 and later, FP is stored to [SP] before the exception-info
						// words are popped.
						CodeStore(TypeClass.LWORD, R_SP, null, 0, R_FP, -1);
					}
					//Restore FP value
					CodePop(R_GP);
					CodePop(R_FP);
				}

				//Restore register
				CodePop(_fpuRegsToSave.ToArray());
				CodePop(_gpRegsToSave.ToArray());
			}
		}

		#endregion
		#region IRiscBackEnd5 Member

		/// <summary>
		/// Copy one register to another
		/// </summary>
		/// <param name="regSource">Source register</param>
		/// <param name="regDest">Destination register</param>
		public void CodeMove(IRegister regSource, IRegister regDest)
		{
			//Check whether source and destination is the same register. In this case no move is necessary
			if (regDest == regSource)
			{
				return;
			}
			//Check integer registers
			uint uiInstruction;
			if (regSource.Type == RegisterType.GPRegister && regDest.Type == RegisterType.GPRegister)
			{
				//If one of the registers is SP then build ADD instruction, otherwise an ORR, e.g. MOV is needed
				if (regSource == R_SP || regDest == R_SP)
				{
					//ADD Xd | SP, Xn | SP, #0
					uiInstruction = 0b1001_0001_0000_0000_0000_0000_0000_0000;
					SetRd(ref uiInstruction, regDest);
					SetRn(ref uiInstruction, regSource);
					AppendInstruction(uiInstruction);
				}
				else
				{
					//ORR Xd, XZR, Xm
					uiInstruction = 0b1010_1010_0000_0000_0000_0000_0000_0000;
					// Rn = 31 selects XZR, so ORR copies Xm unchanged.
					SetRn(ref uiInstruction, 31);
					SetRm(ref uiInstruction, regSource);
					SetRd(ref uiInstruction, regDest);
					AppendInstruction(uiInstruction);
				}
			}
			//Check FPU registers
			else if (regSource.Type == RegisterType.FPRegister && regDest.Type == RegisterType.FPRegister)
			{
				//FMOV Dd, Dn
				uiInstruction = 0b0001_1110_0110_0000_0100_0000_0000_0000;
				SetRd(ref uiInstruction, regDest);
				SetRn(ref uiInstruction, regSource);
				AppendInstruction(uiInstruction);
			}
			else
			{
				//Ooops, something went very wrong here
				Assert(false, "Incompatible register type");
			}
		}

		/// <summary>
		/// Move value from general purpose register to floating point register
		/// </summary>
		/// <param name="regSource">GPR</param>
		/// <param name="regDest">FPR</param>
		/// <param name="tcFrom">Result type</param>
		private void CodeMoveToFPU(IRegister regSource, IRegister regDest, TypeClass tcFrom)
		{
			Assert(regSource.Type == RegisterType.GPRegister, "Invalid register type!");
			Assert(regDest.Type == RegisterType.FPRegister, "Invalid register type!");
			Assert(!IsReal(tcFrom), "Unexpected type REAL/LREAL!");
			//FMOV Sd/Dd, Xn
			uint ui = 0x1e260000;
			bool b64Bit = IsLType(tcFrom);
			if (b64Bit)
			{
				//1001 1110 0110 0111 0000 00nn nnnd dddd
				SetBit(ref ui, 31, true);
				SetBits(ref ui, 22, 2, 1);
				SetBits(ref ui, 19, 2, 0);
				SetBits(ref ui, 16, 3, 7);
			}
			else
			{
				//0001 1110 0010 0111 0000 00nn nnnd dddd
				SetBit(ref ui, 31, false);
				SetBits(ref ui, 22, 2, 0);
				SetBits(ref ui, 19, 2, 0);
				SetBits(ref ui, 16, 3, 7);
			}
			SetRn(ref ui, regSource);
			SetRd(ref ui, regDest);

			AppendInstruction(ui);
		}

		/// <summary>
		/// Move value from floating point register to general purpose register
		/// </summary>
		/// <param name="regSource">FPR</param>
		/// <param name="regDest">GPR</param>
		/// <param name="tcFrom">Result type</param>
		private void CodeMoveToGPR(IRegister regSource, IRegister regDest, TypeClass tcFrom)
		{
			Assert(regSource.Type == RegisterType.FPRegister, "Invalid register type!");
			Assert(regDest.Type == RegisterType.GPRegister, "Invalid register type!");
			Assert(IsReal(tcFrom), "REAL/LREAL type expected!");
			//FMOV Xd, Sn/Dn
			uint ui = 0x1e260000;
			bool b64Bit = IsLType(tcFrom);
			if (b64Bit)
			{
				//1001 1110 0110 0110 0000 00nn nnnd dddd
				SetBit(ref ui, 31, true);
				SetBits(ref ui, 22, 2, 1);
				SetBits(ref ui, 19, 2, 0);
				SetBits(ref ui, 16, 3, 6);
			}
			else
			{
				//0001 1110 0010 0110 0000 00nn nnnd dddd
				SetBit(ref ui, 31, false);
				SetBits(ref ui, 22, 2, 0);
				SetBits(ref ui, 19, 2, 0);
				SetBits(ref ui, 16, 3, 6);
			}
			SetRn(ref ui, regSource);
			SetRd(ref ui, regDest);

			AppendInstruction(ui);
		}

		#endregion

		#region IRiscBackEnd6 Member

		/// <summary>
		/// gen code for unsigned 8 bit increment
		/// </summary>
		/// <param name="Reg"></param>
		/// <param name="byCount"></param>
		public void CodeIncrement(IRegister Reg, byte byCount)
		{
			// The increment is coded as a 32-bit DWORD add of the constant to the register itself.
			CodeOperatorConst(Operator.Add, TypeClass.DWORD, Reg, byCount, ref Reg, false);
		}
		/// <summary>
		/// Copy a string by means of the front end
		/// </summary>
		public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
		{
			FrontEnd.CodeStringCopy(RegSrc, RegDest, uiSize, tc);
		}
		/// <summary>
		/// Copy a memory block by means of the front end
		/// </summary>
		public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
		{
			FrontEnd.CodeMemcopy(RegSrc, RegDest, count);
		}
		/// <summary>
		/// Adds support for direct bit access on registers. The ARM processor supports all
		/// bit-access methods, thus this method will always return true.
		/// </summary>
		/// <param name="tc">Type of bit access</param>
		/// <param name="access">Bit-Access method</param>
		/// <returns>True (always)</returns>
		public bool HasDirectAccess(TypeClass tc, Access access)
		{
			return true;
		}

		/// <summary>
		/// Generate code for a bit access on a register
		/// </summary>
		/// <param name="regSrc">Source register containing read in/write out value</param>
		/// <param name="regDest">Destination register containing modifed value</param>
		/// <param name="access">Access method</param>
		/// <param name="nBitNr">Number of bit to read/write</param>
		public void CodeRegisterBitAccess(IRegister regSrc, IRegister regDest, Access access, int nBitNr)
		{
			//Register bit access is not supported
			Assert(false, "Invalid bit access!");
		}
		/// <summary>
		/// Generate code for a bit access on a variable
		/// </summary>
		/// <param name="regSrc">Source register containing read in/write out value</param>
		/// <param name="regDest">Destination register containing modifed value</param>
		/// <param name="access">Access method</param>
		/// <param name="nBitNr">Number of bit to read/write</param>
		public void CodeMemoryBitAccess(IRegister regSrc, IRegister regDest, Access access, int nBitNr, TypeClass tc)
		{
			//Try exclusive monitor only if type fits to uncached memory
			bool b64Bit = false;
			int nSize = (int)GetTypeSize(tc);
			// A bit number must fit the type: bits 32..63 need an 8-byte type, 16..31 need 4 bytes
			// or more, and 8..15 need 2 bytes or more.
			if (nBitNr > 63)
			{
				Assert(false, "Unexpected bit number!");
			}
			else if (nBitNr > 31)
			{
				//ULINT/LINT expected
				Assert((nSize == 8), "Unexpected type for bit access!");
				b64Bit = true;
			}
			else if (nBitNr > 15)
			{
				//UDINT/DINT expected
				Assert((nSize >= 4), "Unexpected type for bit access!");
			}
			else if (nBitNr > 7)
			{
				//UINT/INT expected
				Assert((nSize >= 2), "Unexpected type for bit access!");
			}
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 30))
			{
				b64Bit = nSize > 4;
			}

			switch (access)
			{
			case Access.READ:
				CodeLoad(tc, regDest, null, 0, regDest, 0);
				AppendInstruction(MakeBitFieldExtract(regSrc, regDest, (uint)nBitNr, 1, b64Bit));
				break;

			case Access.SET:
			case Access.RESET:
				{
					IRegister regUncached = AllocateGPRegister();
					IRegister regPatched = AllocateGPRegister();

					string stEnd = Adapter.MakeUniqueLabel("__SetResetLabel__");

					//Skip if value to set is 0
					CodeJump(regSrc, stEnd, true, false, false);
					string stRetry = Adapter.MakeUniqueLabel("__BitaccessRetryLabel__");
					//Define label and load exclusive uncached memory
					DefineLabel(stRetry);
					// This loop is a load-exclusive/store-exclusive sequence. regUncached holds
					// the loaded value and regPatched then holds the store status; a nonzero status
					// branches back to retry.
					AppendInstruction(MakeLoadExclusiveRegister(tc, regDest, regUncached));
					//Patch the bit to set or reset
					if (access == Access.SET)
					{
						CodeLoadConstant(1, TypeClass.DWORD, regPatched);
					}
					else
					{
						CodeLoadConstant(0, TypeClass.DWORD, regPatched);
					}
					//Store patch to bit number
					AppendInstruction(MakeBitFieldInsert(regPatched, regUncached, (uint)nBitNr, 1, b64Bit));
					//Store the value exclusively
					AppendInstruction(MakeStoreExclusiveRegister(tc, regPatched, regDest, regUncached));
					//Retry in case of an error
					CodeJump(regPatched, stRetry, false, false, false);
					// The end label is defined without invalidating global data information.
					DefineLabel(stEnd, false);
					FreeRegister(regPatched);
					FreeRegister(regUncached);
				}
				break;

			case Access.WRITE:
				{
					IRegister regUncached = AllocateGPRegister();
					IRegister regStatus = AllocateGPRegister();
					//Pending read-modify-write cycles on regDest need to be removed
					string stRetry = Adapter.MakeUniqueLabel("__bitaccessRetryLabel__");
					DefineLabel(stRetry);
					//Load exclusive memory
					AppendInstruction(MakeLoadExclusiveRegister(tc, regDest, regUncached));
					//Patch register value at given bit position
					AppendInstruction(MakeBitFieldInsert(regSrc, regUncached, (uint)nBitNr, 1, b64Bit));
					//Make sure the value is written to memory since we assume uncached memory
					AppendInstruction(MakeStoreExclusiveRegister(tc, regStatus, regDest, regUncached));
					CodeJump(regStatus, stRetry, false, false, false);
					FreeRegister(regStatus);
					FreeRegister(regUncached);
				}
				break;
			}
		}

		/// <summary>
		/// Bit access on a variable without type information. No code is generated here.
		/// </summary>
		/// <param name="RegSrc">Source register containing read in/write out value</param>
		/// <param name="RegDest">Destination register containing modifed value</param>
		/// <param name="access">Access method</param>
		/// <param name="nBitNr">Number of bit to read/write</param>
		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
		{

		}

		#endregion

		#region IRiscBackEnd7 Member

		/// <summary>
		/// Allocate memory on stack by decreasing stack pointer.
		/// </summary>
		/// <param name="nSize">Allocation size for local variables</param>
		public void CodeAllocateStack(int nSize)
		{
			if (nSize <= 0)
			{
				return;
			}
			Assert(nSize % _nStackAlignment == 0, "Invalid stack size: Stack must be 16 bytes aligned");
			// Sizes above 4095 are split because the immediate holds only 12 bits. The 4 KB chunk
			// count is emitted with LSL 12 and the remainder plainly. For example, 8208 becomes 2
			// << 12 (8192) plus 16.
			if (nSize > 4095)
			{
				//Allocate 4kB chunks first
				uint ui = (uint)nSize / 4096;
				// The chunk count must itself fit in 12 bits.
				uint uiInstruction = MakeAddSubImmediate(false, true, R_SP, ui, true, R_SP);
				AppendInstruction(uiInstruction);

				nSize -= (int)ui * 4096;
			}
			if (nSize > 0)
			{
				//ADD SP, SP, #0x0
				uint uiInstruction = MakeAddSubImmediate(false, true, R_SP, (uint)nSize, false, R_SP);
				AppendInstruction(uiInstruction);
			}
		}

		/// <summary>
		/// Deallocate memory on stack by increasing stack pointer.
		/// </summary>
		/// <param name="nSize">Deallocation size for local variables</param>
		public void CodeFreeStack(int nSize)
		{
			if (nSize <= 0)
			{
				return;
			}
			Assert(nSize % _nStackAlignment == 0, "Invalid stack size: Stack must be 16 bytes aligned");

			// The split here matches the one in CodeAllocateStack: 4 KB chunks first, then the
			// remainder.
			if (nSize > 4095)
			{
				//Deallocate 4kB chunks first
				uint ui = (uint)nSize / 4096;
				uint uiInstruction = MakeAddSubImmediate(true, true, R_SP, ui, true, R_SP);
				AppendInstruction(uiInstruction);

				nSize -= (int)ui * 4096;
			}
			if (nSize > 0)
			{
				//SUB SP, SP, #0x0
				uint uiInstruction = MakeAddSubImmediate(true, true, R_SP, (uint)nSize, false, R_SP);
				AppendInstruction(uiInstruction);
			}
		}

		#endregion

		#region IRiscBackEnd9 Member

		/// <summary>
		/// Load an immediate to a destination register
		/// </summary>
		/// <param name="l">Value of immediate</param>
		/// <param name="tc">Type of immediate</param>
		/// <param name="regDest">Destination register</param>
		public void CodeLoadConstant(long l, TypeClass tc, IRegister regDest)
		{
			Assert(IsScalar(tc), "Unknown constant type");
			//Check whether constant is store in floating point register
			if (IsReal(tc))
			{
				Int64Union union = new Int64Union();
				union.m_long = l;
				CodeLoadFPUConstant(regDest, tc, union);
				return;
			}

			int nSize = (int)GetTypeSize(tc);
			if (l == 0)
			{
				//Operation is ORR with the zero register
				uint uiInstruction = 0b0010_1010_0000_0000_0000_0000_0000_0000;
				// Types larger than 4 bytes use the 64-bit ORR, so the whole X register is
				// cleared.
				if (nSize > 4)
				{
					uiInstruction = 0b1010_1010_0000_0000_0000_0000_0000_0000;
				}
				SetRn(ref uiInstruction, 31);
				SetRm(ref uiInstruction, R_ZERO);
				SetRd(ref uiInstruction, regDest);

				AppendInstruction(uiInstruction);
			}
			else if (nSize > 4)
			{
				Int64Union union = Int64Union.Empty();
				union.m_long = l;
				CodeLoad64BitImmediate(union, regDest);
			}
			else
			{
				Int32Union union = Int32Union.Empty();
				union.m_int = (int)l;
				CodeLoad32BitImmediate(union, regDest);
			}
		}

		/// <summary>
		/// Load value of a floating point constant. This value is store in the constant table
		/// </summary>
		/// <param name="regDest">Destination register</param>
		/// <param name="tc">Type of immediate</param>
		/// <param name="union">Union containing value</param>
		private void CodeLoadFPUConstant(IRegister regDest, TypeClass tc, Int64Union union)
		{
			Assert(IsReal(tc), "Type REAL/LREAL expected");
			CheckConstantTableForPCRelativeLoad();

			ConstantTableEntry cte = null;
			uint uiInstruction = 0;

			if (tc == TypeClass.REAL)
			{
				uiInstruction = 0b0001_1100_0000_0000_0000_0000_0000_0000;
				cte = CurrentConstantTable.Add(union.m_float);
			}
			else
			{
				uiInstruction = 0b0101_1100_0000_0000_0000_0000_0000_0000;
				cte = CurrentConstantTable.Add(union.m_double);
			}
			CodeLoadPCRelative(regDest, uiInstruction, cte);
		}

		/// <summary>
		/// Load value of a address constant. This value is store in the constant table
		/// </summary>
		/// <param name="regDest">Destination register</param>
		/// <param name="ulAddress">Address as integer</param>
		/// <param name="iArea">Memory area: 0 - ElreVia, 1 - external</param>
		private void CodeLoadAddressConstant(IRegister regDest, ulong ulAddress, int iArea)
		{
			Assert(iArea >= 0, "Invalid area!");
			CheckConstantTableForPCRelativeLoad();

			ConstantTableEntry cte = CurrentConstantTable.AddAddress(ulAddress, iArea);
			CodeLoadPCRelative(regDest, 0b01011000_00000000_00000000_00000000, cte);
		}

		/// <summary>
		/// Generate code to load a pc relative address, that is stored within in a 
		/// constant table
		/// </summary>
		/// <param name="regDest">Destination register</param>
		/// <param name="ul">Value of constant</param>
		private void CodeLoadPCRelativeConstant(IRegister regDest, ulong ul)
		{
			CheckConstantTableForPCRelativeLoad();
			ConstantTableEntry cte = CurrentConstantTable.Add(ul);
			CodeLoadPCRelative(regDest, 0b01011000_00000000_00000000_00000000, cte);
		}

        #endregion

        #region CodeARM64Lib Impl.

        /// <summary>
        /// Check whether the current constant table has to be flushed out as the grace period for 
        /// addressing the entries is reached. This method is valid for library versions >= V3.5.17.0!
        /// </summary>
        private void CheckConstantTableForPCRelativeLoad()
        {
			if (bVersionGreaterEqualV351700)
			{
				NewConstantTable ctbl = CurrentConstantTable as NewConstantTable;
				//Assume we have to start a new constant table, so set the current offset up to the boundaries we can hold within it
				//table is empty
				if (ctbl.Count == 0)
				{
					ctbl.StartOffset = CalculateConstantTableStartOffset();
				}
				//Check whether the constant table must be flushed
				if (ctbl.StartOffset + ctbl.CodeSize + 16 - _code.CurrentOffset > s_uiMaxPCRelativeOffset)
				{
					//We are out of sync with the table since some instructions caused the table to flush out. thus reset the table to an empty one
					AppendConstantTable(true);
				}
			}
        }

		//Calculate a start offset for the constant table
		private uint CalculateConstantTableStartOffset()
		{
			// The start offset is the current offset plus the maximum pc-relative offset, less a
			// margin of 255.
			return _code.CurrentOffset + s_uiMaxPCRelativeOffset - 255;
		}

		private void CodeLoadPCRelative(IRegister regDest, uint uiInstruction, ConstantTableEntry cte)
		{
			//It's just a wrapper
			LoadPCRelativeInstruction l = new LoadPCRelativeInstruction(uiInstruction + regDest.Num, cte, _constantTables.Count - 1);
			_code.AppendEntry(l);
		}

		private void CodeLoad64BitImmediate(Int64Union union, IRegister regDest)
		{
			//Check with quarters of 64 bit value: ULINT or LINT
			if ((union.m_ulong & 0xffff_ffff_ffff_0000) == 0)
			{
				//Can be move-zero
				AppendInstruction(MakeMOVImmediate(MOV.Zero, regDest, union.m_ushort0, 0, true));
			}
			else if ((union.m_ulong & 0xffff_ffff_0000_ffff) == 0)
			{
				//Can be move-zero
				AppendInstruction(MakeMOVImmediate(MOV.Zero, regDest, union.m_ushort1, 1, true));
			}
			else if ((union.m_ulong & 0xffff_0000_ffff_ffff) == 0)
			{
				//Can be move-zero
				AppendInstruction(MakeMOVImmediate(MOV.Zero, regDest, union.m_ushort2, 2, true));
			}
			else if ((union.m_ulong & 0x0000_ffff_ffff_ffff) == 0)
			{
				//Can be move-zero
				AppendInstruction(MakeMOVImmediate(MOV.Zero, regDest, union.m_ushort3, 3, true));
			}
			else if ((union.m_ulong & 0xffff_ffff_ffff_0000) == 0xffff_ffff_ffff_0000)
			{
				//Can be move-negated
				AppendInstruction(MakeMOVImmediate(MOV.Negate, regDest, (ushort)~union.m_ushort0, 0, true));
			}
			else if ((union.m_ulong & 0xffff_ffff_0000_ffff) == 0xffff_ffff_0000_ffff)
			{
				//Can be move-negated
				AppendInstruction(MakeMOVImmediate(MOV.Negate, regDest, (ushort)~union.m_ushort1, 1, true));
			}
			else if ((union.m_ulong & 0xffff_0000_ffff_ffff) == 0xffff_0000_ffff_ffff)
			{
				//Can be move-negated
				AppendInstruction(MakeMOVImmediate(MOV.Negate, regDest, (ushort)~union.m_ushort2, 2, true));
			}
			else if ((union.m_ulong & 0x0000_ffff_ffff_ffff) == 0x0000_ffff_ffff_ffff)
			{
				//Can be move-negated
				AppendInstruction(MakeMOVImmediate(MOV.Negate, regDest, (ushort)~union.m_ushort3, 3, true));
			}
			else
			{
				//No good chance this can be encoded with mov zero/mov negation so store it inside the constant table
				CodeLoadPCRelativeConstant(regDest, union.m_ulong);
			}
		}

        #endregion
    }

    #endregion
}
