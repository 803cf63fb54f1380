/*
 * Part of an ARM back end that puts register numbers into floating-point instruction words and
 * embeds string constants in the code stream. It also answers calling-convention queries, saves
 * and restores registers, and stacks register-manager levels. For C++-compatible functions, the
 * prolog runs SortVariables, then GetInputTypes, then GetParameterRegisterMask, then
 * CodeStoreMultiple to spill the argument registers. The epilog loads the single output from the
 * frame into R0, or into R0/R1 for L types. SortVariables, SortInputAssigns and GetInputTypes each
 * clear and refill one shared list, so a returned collection holds only until the next call.
 * SetupNewRegisterLevel and RestoreRegisterLevel must be called in pairs.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeARM
{
	public partial class ARM : IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
	{
		/// <summary>
		/// Puts an FPU register number into the Fd, Fn or Fm position: a four-bit field at bit 12,
		/// 16 or 0, plus one extra bit at 22, 7 or 5. For T_REAL, register 5 as Fd gives field 2
		/// and bit 22 set. For T_LREAL, register 6 gives field 3 and bit 22 cleared.
		/// </summary>
		private void SetFPUReg(ref uint uiInstruction, uint uiRegNum, TypeClass tc, FPURegister RegPos)
		{
			// LREAL registers come as even-numbered pairs in single-register numbering, so halving
			// gives the double-register index.
			if (tc == TypeClass.T_LREAL)
			{
				uiRegNum /= 2u;
			}
			int num = 0;
			int num2 = 0;
			FPURegister fPURegister = RegPos;
			if (fPURegister != FPURegister.Fd)
			{
				if (fPURegister == FPURegister.Fn)
				{
					num = 16;
					num2 = 7;
				}
				else
				{
					if (fPURegister != FPURegister.Fm)
					{
						// An unknown position asserts and returns before any bit of the
						// instruction is changed.
						this.Assert(false, "Invalid FPU register");
						return;
					}
					num = 0;
					num2 = 5;
				}
			}
			else
			{
				num = 12;
				num2 = 22;
			}
			if (tc == TypeClass.T_LREAL)
			{
				BitHelper.SetBits(ref uiInstruction, num, 4, uiRegNum);
				BitHelper.SetBit(ref uiInstruction, num2, false);
				return;
			}
			// For a single register, the upper bits go into the field and the lowest bit goes into
			// the extra bit.
			BitHelper.SetBits(ref uiInstruction, num, 4, uiRegNum >> 1);
			BitHelper.SetBit(ref uiInstruction, num2, ((uiRegNum & 1u) != 0u));
		}

		/// <summary>
		/// Checks the register before encoding it: it must be an FPU register and the FPU must
		/// handle tc. LREAL also needs an even number whose partner is number+1, and REAL must have
		/// no partner. On failure it asserts and leaves the instruction unchanged.
		/// </summary>
		private void SetFPUReg(ref uint uiInstruction, IRegister Reg, TypeClass tc, FPURegister RegPos)
		{
			uint num = Reg.Num;
			if (Reg.Type != RegisterType.RT_FPU || (tc == TypeClass.T_LREAL && num % 2u != 0u) || (tc == TypeClass.T_LREAL && (Reg.PartnerReg == null || Reg.PartnerReg.Num != num + 1u)) || (tc == TypeClass.T_REAL && Reg.PartnerReg != null) || !this.bFPU(tc))
			{
				this.Assert(false, "Invalid FPU operation");
				return;
			}
			this.SetFPUReg(ref uiInstruction, Reg.Num, tc, RegPos);
		}

		/// <summary>
		/// Embeds the string bytes right after one emitted instruction, then copies the value left
		/// in R_LR into RegDest. R_LR is saved to a temporary first and restored last, because the
		/// result is read from R_LR. Example: a 12-byte entry gives num=3, so the low 24 bits hold
		/// 2 and the appended size is 24 bytes.
		/// </summary>
		public void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest)
		{
			IRegister register = this.AllocateRegister(TypeClass.T_DWORD);
			this.CodeMove(this.R_LR, register);
			StringConstantEntry entry = new StringConstantEntry(st, bytes, tc);
			// CodeSize is counted in whole 4-byte words below, so it must be a multiple of 4,
			// matching StringConstantAlignment.
			this.Assert(entry.CodeSize % 4u == 0u, "Alignment of string constant");
			uint num = entry.CodeSize / 4u;
			uint num2 = this.MakeEmptyInstruction(ARM.SA_COP_AL);
			num2 = this.InsertBits(num2, 11u, 24, 4);
			num2 = this.InsertBits(num2, num - 1u, 0, 24);
			this.AppendInstruction(num2, (num + 3u) * 4u);
			this.m_code.AppendEntry(entry);
			this.CodeMove(this.R_LR, RegDest);
			this.CodeMove(register, this.R_LR);
			this.FreeRegister(register);
		}

		/// <summary>
		/// CDECL follows the m_bCDECL setting. Native stdcall is reported only with the version
		/// flag, C++ compatibility is always reported, and any other property is false.
		/// </summary>
		public bool GetProperty(CodegeneratorProperties cgpProperty)
		{
			if (cgpProperty == CodegeneratorProperties.CGP_STD_CDECL)
			{
				return this.m_bCDECL;
			}
			if (this.bVersionGreaterEqualV35100 && cgpProperty == CodegeneratorProperties.CGP_NATIVE_STDCALL)
			{
				return true;
			}
			return cgpProperty == CodegeneratorProperties.CGP_CPP_COMPATIBLE;
		}

		/// <summary>
		/// An interface union or any input of up to 4 bytes takes one 4-byte slot. Any larger size
		/// is reported as 8, whether the type is 8 or 16 bytes.
		/// </summary>
		public int GetExternalInputSize(int iIndexInput, IVariable varInput)
		{
			if (this.IsInterfaceUnion(varInput.Type))
			{
				return 4;
			}
			int num = varInput.CompiledType.Size(this.m_scope);
			if (num <= 4)
			{
				return 4;
			}
			return 8;
		}

		/// <summary>
		/// Inputs are counted in 4-byte units whatever their type.
		/// </summary>
		public int GetExternalInputGranularity(IType type)
		{
			return 4;
		}

		public int StringConstantAlignment
		{
			get
			{
				return 4;
			}
		}

		/// <summary>
		/// Picks sign or zero extension from the signedness of tc, so the upper bits of Reg agree
		/// with the narrow value.
		/// </summary>
		public void CodeExtendRegister(TypeClass tc, IRegister Reg)
		{
			if (this.Adapter.IsSigned(tc))
			{
				this.CodeSignExtend(Reg, tc);
				return;
			}
			this.CodeZeroExtend(Reg, tc);
		}

		public bool FPUSupport
		{
			get
			{
				return this._FPUType != ARM.FPUType.None;
			}
		}

		/// <summary>
		/// A real scalar class returns false at once. Every other type is left to the adapter
		/// through ICodeAdapter4.
		/// </summary>
		private bool IsLikeScalar(ICompiledType type)
		{
			if (this.Adapter.IsScalar(type.Class))
			{
				return false;
			}
			ICodeAdapter4 codeAdapter = this.Adapter as ICodeAdapter4;
			return codeAdapter.IsLikeScalar(type);
		}

		/// <summary>
		/// Sets bit reg.Num in the 16-bit mask, so register 4 gives 0x0010. Only numbers 0 to 15
		/// land in the mask.
		/// </summary>
		private void SetRegister(ref ushort us, IRegister reg)
		{
			us |= (ushort)(1 << (int)reg.Num);
		}

		private void SetRegister(ref ushort us, uint uiRegNum)
		{
			us |= (ushort)(1 << (int)uiRegNum);
		}

		/// <summary>
		/// Forwards to the current register manager through IRegisterManager3.
		/// </summary>
		private IRegister NextRegister
		{
			get
			{
				return (this.RegMan as IRegisterManager3).NextRegister;
			}
			set
			{
				(this.RegMan as IRegisterManager3).NextRegister = value;
			}
		}

		/// <summary>
		/// Builds a mask of the general registers in use right now (Usage above 0) and returns how
		/// many there are.
		/// </summary>
		private int GetUsedGPRegisterMask(out ushort us)
		{
			us = 0;
			int num = 0;
			ArrayList registerList = this.RegMan.GetRegisterList(RegisterType.RT_GP);
			foreach (IRegister reg in registerList)
			{
				if (reg.Usage > 0)
				{
					this.SetRegister(ref us, reg);
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Like GetUsedGPRegisterMask, but counts registers ever used in the function.
		/// nRegisterCount is a running total from the caller and grows by the same amount as the
		/// returned count.
		/// </summary>
		private int GetEverUsedGPRegisterMask(out ushort us, ref int nRegisterCount)
		{
			us = 0;
			ArrayList registerList = this.RegMan.GetRegisterList(RegisterType.RT_GP);
			int num = 0;
			foreach (IRegister reg in registerList)
			{
				if (reg.EverUsed)
				{
					this.SetRegister(ref us, reg);
					nRegisterCount++;
					num++;
				}
			}
			// From this compiler version on, R_GP is always added, and R_IP is added when the
			// instance pointer was used.
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
			{
				if (this.m_bInstancePointerUsed)
				{
					this.SetRegister(ref us, this.R_IP);
					nRegisterCount++;
					num++;
				}
				this.SetRegister(ref us, this.R_GP);
				nRegisterCount++;
				num++;
				// Parity is checked on the caller's running total. With alignment 8 and a total of
				// 5, R_LR is added to make 6 registers, so the saved block stays a multiple of 8
				// bytes.
				if (this.m_nStackAlignment > 4 && nRegisterCount % 2 != 0)
				{
					this.SetRegister(ref us, this.R_LR);
					nRegisterCount++;
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Finds the lowest and highest ever-used FPU register numbers and returns the span
		/// including any unused registers between them. Registers 2 and 5 give 4. When the FPU is
		/// off or no register is used, it returns 0 and both outputs stay int.MaxValue.
		/// </summary>
		private int GetEverUsedFPURegister(out uint uiFirstFPUReg, out uint uiLastFPUReg)
		{
			uiFirstFPUReg = int.MaxValue;
			uiLastFPUReg = int.MaxValue;
			int num = 0;
			if (this.bFPU(TypeClass.T_REAL) || this.bFPU(TypeClass.T_LREAL))
			{
				ArrayList registerList = this.RegMan.GetRegisterList(RegisterType.RT_FPU);
				foreach (IRegister reg in registerList)
				{
					if (reg.EverUsed)
					{
						if (uiFirstFPUReg == int.MaxValue || reg.Num < uiFirstFPUReg)
						{
							uiFirstFPUReg = reg.Num;
						}
						if (uiLastFPUReg == int.MaxValue || reg.Num > uiLastFPUReg)
						{
							uiLastFPUReg = reg.Num;
						}
					}
				}
				if (uiFirstFPUReg != int.MaxValue)
				{
					num = (int)(uiLastFPUReg - uiFirstFPUReg) + 1;
				}
			}
			return num;
		}

		/// <summary>
		/// Same span calculation as GetEverUsedFPURegister, but over the registers in use right
		/// now.
		/// </summary>
		private int GetUsedFPURegister(out uint uiFirstFPUReg, out uint uiLastFPUReg)
		{
			uiFirstFPUReg = int.MaxValue;
			uiLastFPUReg = int.MaxValue;
			int num = 0;
			if (this.bFPU(TypeClass.T_REAL) || this.bFPU(TypeClass.T_LREAL))
			{
				ArrayList registerList = this.RegMan.GetRegisterList(RegisterType.RT_FPU);
				foreach (IRegister reg in registerList)
				{
					if (reg.Usage > 0)
					{
						if (uiFirstFPUReg == int.MaxValue || reg.Num < uiFirstFPUReg)
						{
							uiFirstFPUReg = reg.Num;
						}
						if (uiLastFPUReg == int.MaxValue || reg.Num > uiLastFPUReg)
						{
							uiLastFPUReg = reg.Num;
						}
					}
				}
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
				{
					if (uiFirstFPUReg != int.MaxValue)
					{
						num = (int)(uiLastFPUReg - uiFirstFPUReg) + 1;
					}
				}
				else if (uiFirstFPUReg != int.MaxValue)
				{
					num = (int)(uiLastFPUReg - uiFirstFPUReg) + 1;
				}
			}
			return num;
		}

		/// <summary>
		/// Appends one instruction word built by BitHelper.MakeLong from the register mask and a
		/// fixed constant.
		/// </summary>
		private void CodeStoreMultiple(ushort usGPRegisterMask)
		{
			this.AppendInstruction(BitHelper.MakeLong(usGPRegisterMask, 59693));
		}

		/// <summary>
		/// Saves the general registers first, then the FPU range. Only the general block is
		/// recorded in the codegen stack depth, at 4 bytes per register.
		/// </summary>
		private void CodePushAllUsedRegisters()
		{
			ushort usGPRegisterMask = 0;
			int usedGPRegisterMask = this.GetUsedGPRegisterMask(out usGPRegisterMask);
			if (usGPRegisterMask != 0)
			{
				this.CodeStoreMultiple(usGPRegisterMask);
				this.RecordCodegenStack(usedGPRegisterMask * 4);
			}
			uint uiStartFPUReg;
			uint num;
			int usedFPURegister = this.GetUsedFPURegister(out uiStartFPUReg, out num);
			if (usedFPURegister > 0)
			{
				this.AppendInstruction(this.GetPushPopFPURegs(true, this.R_SP, uiStartFPUReg, (uint)usedFPURegister));
			}
		}

		/// <summary>
		/// Undoes CodePushAllUsedRegisters in reverse order: FPU range first, then the general
		/// registers. The masks are computed again from current usage, so usage must not change
		/// between the push and the pop, or different registers are restored.
		/// </summary>
		private void CodePopAllUsedRegisters()
		{
			uint uiStartFPUReg;
			uint num;
			int usedFPURegister = this.GetUsedFPURegister(out uiStartFPUReg, out num);
			if (usedFPURegister > 0)
			{
				this.AppendInstruction(this.GetPushPopFPURegs(false, this.R_SP, uiStartFPUReg, (uint)usedFPURegister));
			}
			ushort usGPRegisterMask = 0;
			int usedGPRegisterMask = this.GetUsedGPRegisterMask(out usGPRegisterMask);
			if (usGPRegisterMask != 0)
			{
				this.AppendInstruction(BitHelper.MakeLong(usGPRegisterMask, 59581));
				this.RecordCodegenStack(-(usedGPRegisterMask * 4));
			}
		}

		/// <summary>
		/// Pushes a new register level, taking the first pooled manager if there is one and
		/// otherwise creating one. Reset clears state left over from an earlier use.
		/// </summary>
		private void SetupNewRegisterLevel()
		{
			IRegisterManager2 registerManager = null;
			if (this.m_regmanListUnused != null && this.m_regmanListUnused.Count > 0)
			{
				registerManager = this.m_regmanListUnused[0];
				this.m_regmanListUnused.RemoveAt(0);
			}
			else
			{
				registerManager = this.CreateRegisterManager();
			}
			registerManager.Reset();
			this.m_regmanList.Add(registerManager);
		}

		/// <summary>
		/// Pops the top register level. The level below drops its clone of the popped manager, and
		/// the popped manager goes back to the pool for SetupNewRegisterLevel. At least two levels
		/// must exist.
		/// </summary>
		private void RestoreRegisterLevel()
		{
			this.Assert(this.m_regmanList.Count >= 2, "Registermanager corrupted");
			this.m_regmanList[this.m_regmanList.Count - 2].RemoveClone(this.m_regmanList[this.m_regmanList.Count - 1]);
			IRegisterManager2 item = this.m_regmanList[this.m_regmanList.Count - 1];
			this.m_regmanList.RemoveAt(this.m_regmanList.Count - 1);
			if (this.m_regmanListUnused == null)
			{
				this.m_regmanListUnused = new List<IRegisterManager2>();
			}
			this.m_regmanListUnused.Add(item);
		}

		/// <summary>
		/// Orders the variables by frame offset. Two variables with the same offset make
		/// SortedList.Add throw ArgumentException.
		/// </summary>
		private SortedList<int, IVariable> SortVariables(IVariable[] vars)
		{
			if (this.m_alSortedVariables == null)
			{
				this.m_alSortedVariables = new SortedList<int, IVariable>();
			}
			this.m_alSortedVariables.Clear();
			foreach (IVariable current in vars)
			{
				this.m_alSortedVariables.Add(current.DataLocation.Offset, current);
			}
			return this.m_alSortedVariables;
		}

		/// <summary>
		/// In C++-compatible mode, each assignment is keyed by the frame offset of its target
		/// parameter. That parameter is taken either from the variable itself or from the left side
		/// of a component access.
		/// </summary>
		private SortedList<int, IAssignmentExpression> SortInputAssigns(ISignature signToCall, IAssignmentExpression[] inputAssigns, bool bCPPCompatible)
		{
			if (this.m_alSortedInputAssigns == null)
			{
				this.m_alSortedInputAssigns = new SortedList<int, IAssignmentExpression>();
			}
			this.m_alSortedInputAssigns.Clear();
			if (bCPPCompatible)
			{
				IAssignmentExpression[] array = inputAssigns;
				for (int i = 0; i < array.Length; i++)
				{
					IAssignmentExpression assignmentExpression = array[i];
					IVariable variable = null;
					IVariableExpression2 variableExpression = null;
					if (assignmentExpression.LValue is IVariableExpression2)
					{
						variableExpression = (assignmentExpression.LValue as IVariableExpression2);
					}
					else if (assignmentExpression.LValue is ICompoAccessExpression)
					{
						ICompoAccessExpression compoAccessExpression = assignmentExpression.LValue as ICompoAccessExpression;
						variableExpression = (compoAccessExpression.Left as IVariableExpression2);
					}
					this.Assert(variableExpression != null, "Internal error");
					variable = variableExpression.GetVariable(this.m_scope);
					this.m_alSortedInputAssigns.Add(variable.DataLocation.Offset, assignmentExpression);
				}
			}
			else
			{
				// In native mode, assignments are keyed 0, 1, 2 in their given order.
				int num = 0;
				// For a call to __MAIN, only the last assignment is kept, under key 0. The earlier
				// ones are generated at once here and their result registers freed.
				bool flag = signToCall.POUType == Operator.Call && signToCall.Name == "__MAIN";
				for (int j = 0; j < inputAssigns.Length; j++)
				{
					IAssignmentExpression assignmentExpression2 = inputAssigns[j];
					if (!flag || (flag && j == inputAssigns.Length - 1))
					{
						IVariableExpression2 variableExpression2 = assignmentExpression2.LValue as IVariableExpression2;
						this.Assert(variableExpression2 != null, "Invalid native call");
						variableExpression2.GetVariable(this.m_scope);
						this.m_alSortedInputAssigns.Add(num, assignmentExpression2);
						num++;
					}
					else
					{
						IRegister register = this.FrontEnd.Generate(inputAssigns[j]);
						this.FreeRegister(register);
					}
				}
			}
			return this.m_alSortedInputAssigns;
		}

		/// <summary>
		/// Rounds nValue up to a multiple of nAlignment, so Align(6, 4) gives 8 and Align(8, 4)
		/// stays 8. nAlignment must not be zero.
		/// </summary>
		private int Align(int nValue, int nAlignment)
		{
			if (nValue % nAlignment != 0)
			{
				nValue += nAlignment - nValue % nAlignment;
			}
			return nValue;
		}

		/// <summary>
		/// Lists the type class of each sorted assignment. Structured types other than interface
		/// unions report an error and are replaced by T_DWORD so that the list keeps one entry per
		/// input.
		/// </summary>
		private List<TypeClass> GetInputTypes(SortedList<int, IAssignmentExpression> sortedInputAssigns)
		{
			if (this.m_tcInputs == null)
			{
				this.m_tcInputs = new List<TypeClass>();
			}
			this.m_tcInputs.Clear();
			for (int i = 0; i < sortedInputAssigns.Count; i++)
			{
				IAssignmentExpression assignmentExpression = sortedInputAssigns.Values[i];
				TypeClass typeClass = assignmentExpression.Type.Class;
				bool flag = false;
				if (assignmentExpression.Type.Class == TypeClass.T_USERDEF)
				{
					IUserdefType type = assignmentExpression.Type as IUserdefType;
					flag = this.IsInterfaceUnion(type);
				}
				if (!this.Adapter.IsScalar(typeClass) && !flag)
				{
					typeClass = TypeClass.T_DWORD;
					this.AppendError("Structured value types not allowed in external function calls");
				}
				this.m_tcInputs.Add(typeClass);
			}
			return this.m_tcInputs;
		}

		/// <summary>
		/// References and user-defined inputs become T_POINTER because they are passed by address.
		/// Other inputs use the class of their dereferenced type.
		/// </summary>
		private List<TypeClass> GetInputTypes(SortedList<int, IVariable> alInputVariables)
		{
			if (this.m_tcInputs == null)
			{
				this.m_tcInputs = new List<TypeClass>();
			}
			this.m_tcInputs.Clear();
			for (int i = 0; i < alInputVariables.Count; i++)
			{
				IVariable variable = alInputVariables.Values[i];
				TypeClass typeClass = variable.CompiledType.DeRefType.Class;
				if (variable.CompiledType.Class == TypeClass.T_REFERENCE)
				{
					typeClass = TypeClass.T_POINTER;
				}
				else if (typeClass == TypeClass.T_USERDEF)
				{
					typeClass = TypeClass.T_POINTER;
				}
				this.m_tcInputs.Add(typeClass);
			}
			return this.m_tcInputs;
		}

		/// <summary>
		/// Counts argument words, one per input and two per L type, caps the count at 4, sets bits
		/// 0 to count-1 and returns the bytes. DINT, LREAL, DINT gives 4 words, so the mask is
		/// 0x000F and the result is 16.
		/// </summary>
		private int GetParameterRegisterMask(List<TypeClass> tcInputs, out ushort usMask)
		{
			usMask = 0;
			int num = 0;
			foreach (TypeClass current in tcInputs)
			{
				num++;
				if (this.Adapter.IsLType(current))
				{
					num++;
				}
			}
			if (num > 4)
			{
				num = 4;
			}
			for (int i = 0; i < num; i++)
			{
				this.SetRegister(ref usMask, (uint)i);
			}
			return num * 4;
		}

		/// <summary>
		/// Adds up the word sizes of the parameters before iIndexParameter to find its first
		/// register. The loop breaks at the target before adding its own size. DINT then LREAL
		/// gives LREAL a start of 1, so it gets the pair R1/R2. A start above 3 returns null.
		/// </summary>
		private IRegister GetParameterRegister(int iIndexParameter, List<TypeClass> tcInputs, IRegisterManager2 localRegMan)
		{
			int num = 0;
			TypeClass typeClass = TypeClass.T_NONE;
			IRegister result = null;
			for (int i = 0; i <= iIndexParameter; i++)
			{
				typeClass = tcInputs[i];
				if (typeClass == TypeClass.T_USERDEF)
				{
					typeClass = TypeClass.T_DWORD;
				}
				else
				{
					this.Assert(this.Adapter.IsScalar(typeClass), "Scalar type expected");
				}
				int num2 = 0;
				if (this.Adapter.IsLType(typeClass))
				{
					num2 = 2;
				}
				else
				{
					num2 = 1;
				}
				if (i == iIndexParameter)
				{
					break;
				}
				num += num2;
			}
			if (num <= 3)
			{
				if (!this.Adapter.IsLType(typeClass))
				{
					result = localRegMan.GetRegister((uint)num, RegisterType.RT_GP);
					this.Assert(result.Usage == 0 && result.PartnerReg == null, "Register already in use");
				}
				else
				{
					IRegister register = localRegMan.GetRegister((uint)num, RegisterType.RT_GP);
					this.Assert(register.Usage == 0 && register.PartnerReg == null, "Register already in use");
					if (num < 3)
					{
						IRegister register2 = localRegMan.GetRegister((uint)(num + 1), RegisterType.RT_GP);
						this.Assert(register2.Usage == 0 && register2.PartnerReg == null, "Register already in use");
						result = this.MakeRegisterPair(register, register2, typeClass);
					}
					else
					{
						// An L type that starts at register 3 gets only that single register,
						// because no fifth register is left for its second half.
						result = register;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Spills the argument registers that carry the sorted inputs and returns the number of
		/// bytes stored. Any stack alignment other than 4 asserts and returns 0 with nothing
		/// emitted.
		/// </summary>
		private int GenerateCPPCompatibleProlog(ISignature signature)
		{
			if (this.m_nStackAlignment != 4)
			{
				this.Assert(false, "CPP compatible calls needs a stack alignment of 4!");
				return 0;
			}
			SortedList<int, IVariable> sortedList = this.SortVariables(signature.AllInputs);
			List<TypeClass> inputTypes = this.GetInputTypes(sortedList);
			ushort usMask = 0;
			int parameterRegisterMask = this.GetParameterRegisterMask(inputTypes, out usMask);
			if (parameterRegisterMask > 0)
			{
				this.CodeStoreMultiple(usMask);
			}
			return parameterRegisterMask;
		}

		/// <summary>
		/// Needs exactly one output. A user-defined result is returned as a pointer, an L-type
		/// result in the pair R0/R1 as T_LWORD, and anything else in R0. The registers must be free
		/// before the load.
		/// </summary>
		private void GenerateCPPCompatibleEpilog(ISignature signature)
		{
			IVariable[] outputs = signature.Outputs;
			if (outputs == null || outputs.Length != 1)
			{
				this.Assert(false, "Invalid c++ compatible attribute");
				return;
			}
			IVariable variable = outputs[0];
			TypeClass typeClass = variable.CompiledType.DeRefType.Class;
			if (typeClass == TypeClass.T_USERDEF)
			{
				typeClass = TypeClass.T_POINTER;
			}
			this.Assert(this.Adapter.IsScalar(typeClass), "Scalar type expected");
			IRegister register = null;
			if (this.Adapter.IsLType(typeClass))
			{
				IRegister register2 = this.RegMan.GetRegister(0u, RegisterType.RT_GP);
				IRegister register3 = this.RegMan.GetRegister(1u, RegisterType.RT_GP);
				register = this.MakeRegisterPair(register2, register3, TypeClass.T_LWORD);
			}
			else
			{
				register = this.RegMan.GetRegister(0u, RegisterType.RT_GP);
			}
			this.Assert(register.Usage == 0 && (register.PartnerReg == null || register.PartnerReg.Usage == 0), "Register already in use");
			this.CodeCPPEpilogLoad(typeClass, register, variable.DataLocation.Offset);
		}

		/// <summary>
		/// Loads a return value from a negative offset below R_FP. An L type is split into two
		/// DWORD loads that follow byte order. With Motorola order, the partner register is read
		/// from nOffset and the main register from nOffset+4. Otherwise the two offsets are
		/// swapped.
		/// </summary>
		private void CodeCPPEpilogLoad(TypeClass tc, IRegister RegReturn, int nOffset)
		{
			this.Assert(nOffset < 0, "c++ epilog load");
			if (this.Adapter.IsLType(tc))
			{
				if (this.MotorolaByteOrder)
				{
					this.CodeCPPEpilogLoad(TypeClass.T_DWORD, RegReturn.PartnerReg, nOffset);
					this.CodeCPPEpilogLoad(TypeClass.T_DWORD, RegReturn, nOffset + 4);
					return;
				}
				this.CodeCPPEpilogLoad(TypeClass.T_DWORD, RegReturn.PartnerReg, nOffset + 4);
				this.CodeCPPEpilogLoad(TypeClass.T_DWORD, RegReturn, nOffset);
				return;
			}
			else
			{
				this.Assert(this.FitsInImmediate(nOffset), "c++ epilog load");
				// Only the magnitude of the offset goes into the low 12 bits, so -8 gives 8. The
				// rest of the word comes from the destination register at bit 12, R_FP at bit 16
				// and the fixed constant.
				uint num = (uint)(Math.Abs(nOffset) & 4095);
				uint num2 = this.MakeEmptyInstruction(ARM.SA_COP_AL);
				uint num3 = RegReturn.Num << 12;
				uint num4 = this.R_FP.Num << 16;
				uint num5 = 84934656u | num;
				this.AppendInstruction(num2 | num3 | num4 | num5);
				return;
			}
		}

		/// <summary>
		/// True only for a user-defined type whose signature exists in m_scope and has the
		/// WithAttributes flag.
		/// </summary>
		private bool IsInterfaceUnion(IType type)
		{
			if (type.Class == TypeClass.T_USERDEF)
			{
				IUserdefType userdefType = type as IUserdefType;
				ISignature signature = this.m_scope[userdefType.SignatureId];
				if (signature != null && signature.GetFlag(SignatureFlag.WithAttributes))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the pointer stored at R_IP, then the word 4 bytes before the address it holds,
		/// adds that word to R_IP and stores the result in the frame at nInstancePtrOffset. If that
		/// word is 8, R_IP moves forward by 8.
		/// </summary>
		public void InitCPPInstancePointer(int nInstancePtrOffset)
		{
			IRegister register = this.AllocateRegister(TypeClass.T_POINTER);
			this.CodeLoad(TypeClass.T_POINTER, this.R_IP, null, 0, register, -1);
			this.CodeLoad(TypeClass.T_POINTER, register, null, -4, register, -1);
			this.CodeOperator(Operator.Plus, TypeClass.T_DINT, this.R_IP, register, ref this.R_IP);
			this.CodeStore(TypeClass.T_POINTER, this.R_FP, null, nInstancePtrOffset, this.R_IP, -1);
			this.FreeRegister(register);
		}
	}
}
