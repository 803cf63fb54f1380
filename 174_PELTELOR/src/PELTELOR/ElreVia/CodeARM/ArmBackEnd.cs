/*
 * Emits the ARM machine words that move values between registers, add to a register, read or
 * change single bits, move the stack pointer, load constants and load values from memory, and
 * turns a finished code buffer back into text. Each Code* method builds 32-bit instruction words
 * with MakeEmptyInstruction, InsertBits or BitHelper and hands them to AppendInstruction in the
 * order they must execute. Values wider than 32 bits are spread over a register and its
 * PartnerReg, so most methods repeat their work on the partner. Scratch registers come from
 * AllocateRegister and are given back with FreeRegister before the method returns. The stack
 * methods also keep the tracked stack size (m_nStack or RecordCodegenStack) in step with the
 * emitted SUB/ADD on SP.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.CodeARM
{
	public partial class ARM :
		IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, 
		IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler,
		IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd,
		IAtomicLoadStore64BackEnd
	{
		/// <summary>
		/// Decodes the stream as 4-byte words from position 0, stepping a byte address by 4 per
		/// word. A breakpoint registered at that byte offset, together with a non-null cpou, first
		/// prints the source expression found at the breakpoint's position. The loop has no exit
		/// condition and only ends when ReadUInt32 throws EndOfStreamException, which is swallowed,
		/// so 1 to 3 trailing bytes are silently ignored.
		/// </summary>
		public void DisassembleCodeBuffer(System.IO.Stream stream, IBreakpointList bpTable, ICompiledPOU cpou, TextWriter tw)
		{
			uint code;
			stream.Position = 0;

			BinaryReader br = new BinaryReader(stream);
			try
			{
				uint address = 0;

				do
				{
					code = br.ReadUInt32();

					IBreakpoint bp = bpTable.GetByCodePosition((int)address);

					if(cpou != null && bp != null)
					{
						ISourcePosition sp = cpou.GetSourcePositionOfBreakpoint(bp);
						
                        IPreCompileContext lpPreCompileContext = null;
                        IExprement e = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(sp,
                            WhatToFind.UInt, out lpPreCompileContext);
                        if (e != null)
						{
                            tw.WriteLine(e.ToString());
						}
					}
					InstructionEntry instr = new InstructionEntry(code, address);

					StringBuilder sb = new StringBuilder();
					instr.Breakpoint = bp;
					if(instr.Disassemble(address, sb, this))
					{
                        // Disassemble may already end its text with a line break; writing it as is
                        // avoids an empty line between instructions.
                        if (sb.ToString().EndsWith("\r\n"))
                        {
                            tw.Write("{0}", sb.ToString());
                        }
                        else
                        {
                            tw.WriteLine("{0}", sb.ToString());
                        }
					}
					else
					{
						// A failed decode still prints whatever partial text was produced,
						// followed by a marker line.
						tw.WriteLine("{0}", sb.ToString());
						tw.WriteLine("{0}", "INVALID INSTRUCTION!");
					}
					address += 4;

				}while(true);
			}
			catch(EndOfStreamException)
			{};
		}


		//
		// Generate code to move a value between two registers or to
		// load/store a value into memory
		//

		public void CodeMove(byte byCondition, IRegister RegSource, IRegister RegDest)
		{
			// Moving a register onto itself emits nothing, which also stops the partner recursion
			// when both pairs are identical.
			if(RegDest == RegSource)
				return;
			if(RegSource.Type == RegisterType.FPU && RegDest.Type == RegisterType.FPU)
			{
				uint hw = MakeEmptyInstruction(byCondition);
				BitHelper.SetBits(ref hw, 24, 4, 0xEu);
				SetPQRS(ref hw, 15);
				BitHelper.SetBit(ref hw, 7, false);
				BitHelper.SetBits(ref hw, 16, 4, 0x0u);
    
				// A source with a partner register is treated as a 64-bit pair and encoded with
				// LREAL precision, otherwise with REAL precision; the destination must then also
				// be a pair.
				if (RegSource.PartnerReg != null)
				{
					Assert(RegDest.PartnerReg != null, "Incompatible register type");
					SetPrecision(ref hw, TypeClass.LREAL);
					SetFPUReg(ref hw, RegDest, TypeClass.LREAL, FPURegister.Fd);
					SetFPUReg(ref hw, RegSource, TypeClass.LREAL, FPURegister.Fm);
				}
				else
				{
					SetPrecision(ref hw, TypeClass.REAL);
					SetFPUReg(ref hw, RegDest, TypeClass.REAL, FPURegister.Fd);
					SetFPUReg(ref hw, RegSource, TypeClass.REAL, FPURegister.Fm);
				}
				AppendInstruction(hw);
			}
			else if(RegSource.Type == RegisterType.GPR && RegDest.Type == RegisterType.GPR)
			{
				uint hw = MakeEmptyInstruction(byCondition);		// MOV Rd, Rs
				// Bits 21-24 = 1101 is the ARM data-processing MOV opcode, with the source in the
				// register shifter-operand field.
				hw = InsertBits(hw, 0xD, 0x15, 4);		// Opcode = 1101  	
				hw = InsertBits(hw, RegSource.Num, 0, 4);	// Shifter Operand = Rs
				hw = InsertBits(hw, RegDest.Num, 0xc, 4);		// Rd
				AppendInstruction(hw);

				// For 64-bit values the low words are moved first, then the recursive call moves
				// the high words held in the partners.
				if(RegSource.PartnerReg != null)
				{
					Assert(RegDest.PartnerReg != null, "Incompatible register type");
					CodeMove(byCondition, RegSource.PartnerReg, RegDest.PartnerReg);
				}
			}
			else
				Assert(false, "Incompatible register type");
		}

		public void CodeMove(IRegister RegSource, IRegister RegDest)
		{
			CodeMove(SA_COP_AL, RegSource, RegDest);
		}

		/// <summary>
		/// Even FPU register numbers use the encoding that reads the lower 32-bit half of D
		/// register Num/2, and odd numbers use the one that reads the upper half. For example FPU
		/// register 5 reads the upper half of D2. A partner pair repeats the transfer for the
		/// second word.
		/// </summary>
		void CodeMoveFPR_to_GPR(IRegister RegFPU, IRegister RegGPR)
		{
			Assert(RegFPU.Type == RegisterType.FPU && RegGPR.Type == RegisterType.GPR, "Incompatible register type");
			if(RegFPU.Num % 2 == 0)
			{
				uint hw = 0xEE100B10;
				BitHelper.SetBits(ref hw, 16, 4, RegFPU.Num / 2);
				BitHelper.SetBits(ref hw, 12, 4, RegGPR.Num);
				AppendInstruction(hw);
			}
			else
			{
				uint hw = 0xEE300B10;
				BitHelper.SetBits(ref hw, 16, 4, RegFPU.Num / 2);
				BitHelper.SetBits(ref hw, 12, 4, RegGPR.Num);
				AppendInstruction(hw);
			}
			if(RegFPU.PartnerReg != null)
			{
				Assert(RegGPR.PartnerReg != null, "Invalid register usage");
				CodeMoveFPR_to_GPR(RegFPU.PartnerReg, RegGPR.PartnerReg);
			}
		}

		/// <summary>
		/// Mirror of CodeMoveFPR_to_GPR: the same parity rule selects which half of D register
		/// Num/2 receives the core register, and partner pairs are handled recursively.
		/// </summary>
		void CodeMoveGPR_to_FPR(IRegister RegGPR, IRegister RegFPU)
		{
			Assert(RegFPU.Type == RegisterType.FPU && RegGPR.Type == RegisterType.GPR, "Incompatible register type");
			if(RegFPU.Num % 2 == 0)
			{
				uint hw = 0xEE000B10;
				BitHelper.SetBits(ref hw, 16, 4, RegFPU.Num / 2);
				BitHelper.SetBits(ref hw, 12, 4, RegGPR.Num);
				AppendInstruction(hw);
			}
			else
			{
				uint hw = 0xEE200B10;
				BitHelper.SetBits(ref hw, 16, 4, RegFPU.Num / 2);
				BitHelper.SetBits(ref hw, 12, 4, RegGPR.Num);
				AppendInstruction(hw);
			}
			if(RegFPU.PartnerReg != null)
			{
				Assert(RegGPR.PartnerReg != null, "Invalid register usage");
				CodeMoveGPR_to_FPR(RegGPR.PartnerReg, RegFPU.PartnerReg);
			}
		}


		public void CodeIncrement(IRegister Reg, byte byCount)
		{
			Assert(Reg.Type == RegisterType.GPR, "Invalid register type");

			uint hw = MakeEmptyInstruction(SA_COP_AL);
			// 0x28 in bits 20-27 selects ADD with an immediate operand and no flag update, so this
			// emits ADD Rn, Rn, #byCount. The count sits in the 12-bit operand field with no
			// rotation, so it works as a plain 8-bit immediate.
			hw = InsertBits(hw, 0x28, 0x14, 8);
			hw = InsertBits(hw, Reg.Num, 0x10, 4);
			hw = InsertBits(hw, Reg.Num, 0xc, 4);
			hw = InsertBits(hw, byCount, 0, 12);
			AppendInstruction(hw);
		}

		public void CodeStringCopy( IRegister    RegSrc,
									IRegister    RegDest,
									uint        uiSize,
									TypeClass    tc)
		{
			FrontEnd.CodeStringCopy(RegSrc, RegDest, uiSize, tc);
		}

		// Code copy of <RegSource> to <RegDest>
		public void CodeMemcopy( IRegister RegSrc,
								 IRegister RegDest,
								 uint count)
		{
			FrontEnd.CodeMemcopy(RegSrc, RegDest, count);
		}

		/// <summary>
		/// No type or access kind is reported as directly addressable by this back end.
		/// </summary>
		public bool HasDirectAccess(TypeClass tc, Access access)
		{
			return false;
		}

		public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest,
											  Access access, int nBitNr)
		{
			Assert(nBitNr < 64 && nBitNr >= 0, "Bit number > 64");
			Assert(RegSrc.Type == RegisterType.GPR && RegDest.Type == RegisterType.GPR, "Invalid register type");

			// Bits 32-63 are taken from the partner register: the source partner when reading, the
			// destination partner when writing. For example bit 40 becomes bit 8 of the partner.
			if(nBitNr > 31)
			{
				if(access == Access.RValue)
				{
					Assert(RegSrc.PartnerReg != null, "Register not allocated");
					RegSrc = RegSrc.PartnerReg;
				}
				else
				{
					Assert(RegDest.PartnerReg != null, "Register not allocated");
					RegDest = RegDest.PartnerReg;
				}
				nBitNr -= 32;
			}

			// The shifter operand is computed once and reused as the immediate of the AND, ORR or
			// BIC emitted below.
			ushort ushIO = GetShifterOperand(nBitNr);

			switch(access)
			{
			default:
				return;
			case Access.RValue:
				{
					uint hw = MakeEmptyInstruction(SA_COP_AL);
					// Sets the immediate flag with opcode 0000, giving AND Rd, Rs, #operand, which
					// keeps only the selected bit.
					hw = InsertBits(hw, 1, 25, 1);
					hw = InsertBits(hw, RegSrc.Num, 16, 4);
					hw = InsertBits(hw, RegDest.Num, 12, 4);
					hw = InsertBits(hw, ushIO, 0, 12);
					AppendInstruction(hw);

					// Emits MOV Rd, Rd, LSR #n (bit 5 chooses LSR, bits 7-11 hold the amount), so
					// the kept bit ends up in bit 0. Bit 0 already sits there and needs no shift.
					if(nBitNr != 0)
					{
						hw = MakeEmptyInstruction(SA_COP_AL);
						hw = InsertBits(hw, 0x1A, 0x14, 8);
						hw = InsertBits(hw, RegDest.Num, 12, 4);
						hw = InsertBits(hw, 1, 5, 1);
						hw = InsertBits(hw, RegDest.Num, 0, 4);
						hw = InsertBits(hw, (uint)nBitNr, 7, 5);
						AppendInstruction(hw);
					}
				}
				break;
			case Access.SetLValueTrue:
			case Access.ResetLValueFalse:
			case Access.InvertLValue:
				{
					string skiplabel = Adapter.MakeUniqueLabel("__SetResetLabel__");

					// The conditional jump on RegSrc decides which path below runs; the skip label
					// is defined after the write instruction or in front of the alternate path.
					CodeJump(RegSrc, skiplabel, true);

					switch(access)
					{
					default:
						return;
					case Access.ResetLValueFalse:
						{
							uint hw = MakeEmptyInstruction(SA_COP_AL);
							// 0x3C selects BIC with an immediate operand, clearing the bit in
							// place.
							hw = InsertBits(hw, 0x3C, 0x14, 8);
							hw = InsertBits(hw, RegDest.Num, 0x10, 4);
							hw = InsertBits(hw, RegDest.Num, 0xc, 4);
							hw = InsertBits(hw, ushIO, 0, 12);
							AppendInstruction(hw);

							DefineLabel(skiplabel);
						}
						break;
					case Access.SetLValueTrue:
						{
							uint hw = MakeEmptyInstruction(SA_COP_AL);
							// 0x38 selects ORR with an immediate operand, setting the bit in
							// place.
							hw = InsertBits(hw, 0x38, 0x14, 8);
							hw = InsertBits(hw, RegDest.Num, 0x10, 4);
							hw = InsertBits(hw, RegDest.Num, 0xc, 4);
							hw = InsertBits(hw, ushIO, 0, 12);
							AppendInstruction(hw);

							DefineLabel(skiplabel);
						}
						break;
					case Access.InvertLValue:
						{
							// The fall-through path ORs the bit and then jumps past the
							// jump-target path, which clears it with BIC. So exactly one of the
							// two writes runs, depending on how the jump on RegSrc resolved.
							uint hw = MakeEmptyInstruction(SA_COP_AL);
							hw = InsertBits(hw, 0x38, 0x14, 8);
							hw = InsertBits(hw, RegDest.Num, 0x10, 4);
							hw = InsertBits(hw, RegDest.Num, 0xc, 4);
							hw = InsertBits(hw, ushIO, 0, 12);
							AppendInstruction(hw);

							string skiplabel2 = Adapter.MakeUniqueLabel("__SRBackendLabel2__");

							CodeJump(skiplabel2);
					
							DefineLabel(skiplabel);
					
							hw = MakeEmptyInstruction(SA_COP_AL);
							hw = InsertBits(hw, 0x3C, 0x14, 8);
							hw = InsertBits(hw, RegDest.Num, 0x10, 4);
							hw = InsertBits(hw, RegDest.Num, 0xc, 4);
							hw = InsertBits(hw, ushIO, 0, 12);
							AppendInstruction(hw);

							DefineLabel(skiplabel2);
						}
						break;
					}
				}
				break;
			}
		}

		// Code access to the bit <BitNr> of RegDest (has to be a memory address register)
		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
		{
            Debug.Assert(false, "Use of obsolete function CodeMemoryBitAccess");
		}

		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc)
		{
			Assert(false, "No direct memory access possible");
		}

		public void CodeAllocateStack(int nSize)
		{
			CodeAllocateStack(nSize, null, false);
		}

		public InstructionEntry CodeAllocateStack(int nSize, IRegister reg, bool bCodegenStack)
		{
			// Sizes must be multiples of 4, and of 8 when the configured stack alignment is
			// greater than 4.
			Assert(nSize % 4 == 0, "Stack not aligned");
			if(m_nStackAlignment > 4)
				Assert(nSize % 8 == 0, "Stack not 8 byte aligned");

			if(reg != null)
				Assert(reg.Type == RegisterType.GPR, "Invalid register type");

			InstructionEntry entry = null;

			// The immediate form is only used for 0-255, since the 8-bit immediate is placed
			// without rotation. Larger sizes are first loaded into a register, either the caller's
			// or a temporary that is freed afterwards.
			if(nSize > 255)			// add- oder subtract immediate op can't handle this
			{
				IRegister irTmp = reg;

				if(reg == null)
					irTmp = AllocateRegister(TypeClass.DWORD);

				// The returned entry is the PC-relative load of the size, so a caller can find it
				// later. For sizes up to 255 no load is made and the result is null.
				entry = CodeLoadConstant((uint)nSize, irTmp, false, -1);
				uint hw;
				hw = MakeEmptyInstruction(SA_COP_AL);		// sub sp
				// Opcode 0010 without the immediate flag encodes SUB SP, SP, Rtmp.
				uint uCOP		= 0x00400000;
				uint uSPsource	= (uint)R_SP.Num << 16;
				uint uSPdest	= (uint)R_SP.Num << 12;
				uint uTmpReg	= (uint)irTmp.Num;
				hw = hw | uCOP | uSPsource | uSPdest | uTmpReg;
				AppendInstruction(hw);

				if(reg == null)
					FreeRegister(irTmp);
			}
			else
			{
				uint hw;
				hw = MakeEmptyInstruction(SA_COP_AL);		// sub sp
				uint uCOP		= 0x02400000;				// sub sp, immediate
				uint uSPsource	= (uint)R_SP.Num << 16;
				uint uSPdest	= (uint)R_SP.Num << 12;
				uint uImm		= (uint)nSize;
				hw = hw | uCOP | uSPsource | uSPdest | uImm;
				AppendInstruction(hw);
			}


			// Codegen-internal allocations are recorded separately instead of changing m_nStack,
			// and CodeFreeStack must be called with the same flag to balance them.
			if(bCodegenStack)
				RecordCodegenStack(nSize);
			else
				m_nStack += nSize;		// update de SP-pointer
			return entry;
		}

		public void CodeFreeStack(int nSize)
		{
			CodeFreeStack(nSize, null, false);
		}

		public void CodeFreeStack(int nSize, IRegister reg, bool bCodegenStack)
		{
			Assert(nSize % 4 == 0, "Stack not aligned");
			if(reg != null)
				Assert(reg.Type == RegisterType.GPR, "Invalid register type");

			if(nSize > 255)
			{
				IRegister irTmp = reg;
				if(reg == null)
					irTmp = AllocateRegister(TypeClass.DWORD);

				CodeLoadConstant((uint)nSize, irTmp, false, -1);
				uint hw;

				hw = MakeEmptyInstruction(SA_COP_AL);
				// Opcode 0100 encodes ADD SP, SP, Rtmp. The immediate variant below sets bit 25
				// for ADD SP, SP, #nSize.
				uint uCOP		= 0x00800000;
				uint uSPsource	= (uint)R_SP.Num << 16;
				uint uSPdest	= (uint)R_SP.Num << 12;
				uint uTmpReg	= (uint)irTmp.Num;
				hw = hw | uCOP | uSPsource | uSPdest | uTmpReg;
				AppendInstruction(hw);

				if(reg == null)
					FreeRegister(irTmp);
			}
			else
			{	
				uint hw;

				hw = MakeEmptyInstruction(SA_COP_AL);
				uint uCOP		= 0x02800000;
				uint uSPsource	= (uint)R_SP.Num << 16;
				uint uSPdest	= (uint)R_SP.Num << 12;
				uint uImm		= (uint)nSize;
				hw = hw | uCOP | uSPsource | uSPdest | uImm;
				AppendInstruction(hw);
			}

			if(bCodegenStack)
				RecordCodegenStack(-nSize);
			else
				m_nStack -= nSize;
		}

		// Code a constant into the register <RegDest>
		public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
		{
            Assert(Adapter.IsScalar(tc), "Unknown constant type");

            // The union exposes the same 64 bits as a signed value, an unsigned value, or two
            // 32-bit halves (m_uint0 and m_uint1).
            Int64Union ll = new Int64Union();
            ll.m_long = l;

			switch(tc)
			{
			case TypeClass.BOOL:
				Assert(RegDest.Type == RegisterType.GPR, "Invalid register type");
				byte b = 0;
                // Any non-zero value loads as 1, so BOOL registers only ever receive 0 or 1.
                if(ll.m_ulong != 0)
					b = 1;        
				CodeLoadConstant(b, RegDest, false, -1);
                return;
            case TypeClass.REAL:
            case TypeClass.LREAL:
                // With an FPU for this type the value is loaded PC-relative from a constant-pool
                // reference holding its bit pattern. Without one, control falls through to the
                // integer path below.
                if (bFPU(tc))     
                {
                    Assert(RegDest.Type == RegisterType.FPU, "Invalid register type");
                    uint hw;
                    hw = GetFPULoadStore(true, tc, R_PC, 0, RegDest);
                    InstructionEntry entry = AppendInstruction(hw);
                    InsertConstantReference(entry, tc, ll.m_ulong, false, -1, -1);
                    return;
                }
				break;
			}
			Assert(RegDest.Type == RegisterType.GPR, "Invalid register type");
			// The low 32 bits go into RegDest. For L-types the high 32 bits go into its partner
			// register.
			CodeLoadConstant(ll.m_uint0, RegDest, false, -1);
			if(Adapter.IsLType(tc))
                CodeLoadConstant(ll.m_uint1, RegDest.PartnerReg, false, -1);
		}

		InstructionEntry CodeLoadConstant(uint ui, IRegister RegDest, bool bRelocate, int iArea)
		{
			uint hw = 0x0, add_hw = 0x0, opc_hw = 0x0, r_hw = 0x0;

			// if the constant value doesn't fit in an 8bit immediate, or we have to force
			// a relocation, we must load it from somewhere.
			if(ui > 255 || bRelocate)
			{
				hw = MakeEmptyInstruction(SA_COP_AL);
				
				// Load value from memory, using PC
				opc_hw = 0x5900000U;								// Load opcode  ( 0000 0101 1001 0000 0000 0000 0000 0000 )
				add_hw = R_PC.Num << 16;							// <= PC
				r_hw = RegDest.Num << 12;							// => Rd
				// Encodes LDR Rd, [PC, #0] with the offset field left at zero; the constant
				// reference registered right after is attached to this entry.
				InstructionEntry entry = AppendInstruction(hw | opc_hw | add_hw | r_hw);
				InsertConstantReference(entry, TypeClass.DWORD, ui, bRelocate, iArea, -1);
				return entry;
			}
			else
			{
				// Simple immediate load
				hw = MakeEmptyInstruction(SA_COP_AL);
				// The immediate flag plus opcode 1101 gives MOV Rd, #imm8. Only this path returns
				// null, because it creates no constant reference.
				opc_hw = 0x3A00000U;								// ( 0000 0011 1010 0000 0000 0000 0000 0000 )
				r_hw = RegDest.Num << 12;							// => Rd
				AppendInstruction(hw | opc_hw | r_hw | (uint)(byte)ui);
			}
			return null;
		}

		public void CodeGenerateAbsoluteCallRelocation(IRegister RegDest, int nSignatureId)
		{
			uint hw = MakeEmptyInstruction(SA_COP_AL);
				
			// Load value from memory, using PC
			uint opc_hw = 0x5900000U;								// Load opcode  ( 0000 0101 1001 0000 0000 0000 0000 0000 )
			uint add_hw = R_PC.Num << 16;							// <= PC
			uint r_hw = RegDest.Num << 12;							// => Rd
			InstructionEntry entry = AppendInstruction(hw | opc_hw | add_hw | r_hw);
			// Same PC-relative LDR as above, but the pooled value is 0 and marked for relocation
			// with the signature id, so the call address is filled in by relocation.
			InsertConstantReference(entry, TypeClass.DWORD, 0, true, -1, nSignatureId);
		}

		// Code a string constant into the register <RegDest>
		public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
		{
			// to load a string, first store LR on a temporary register
			IRegister RegTmpLR = AllocateRegister(TypeClass.DWORD);
			// LR is about to be overwritten by the BL below, so its value is kept in a temporary
			// register and restored at the end.
			CodeMove(R_LR, RegTmpLR);
	
			StringConstantEntry entry = null;
			
			// STRING constants use the system default encoding. Other string types use UTF-16 in
			// the byte order the target uses.
			if(tc == TypeClass.STRING)
				entry = new StringConstantEntry(st, System.Text.Encoding.Default);
			else
			{
				if(MotorolaByteOrder)
					entry = new StringConstantEntry(st, System.Text.Encoding.BigEndianUnicode); 
				else
					entry = new StringConstantEntry(st, System.Text.Encoding.Unicode);
			}
		
			Assert((entry.CodeSize % 4) == 0, "Alignment of string constant");
			uint size = entry.CodeSize / 4;
			uint hw;

			hw = MakeEmptyInstruction(SA_COP_AL);		// branch with link over the string
			hw = InsertBits(hw, 0xB, 0x18 , 4);			// Opcode = 1011		
			// BL with offset size-1 words jumps over the inlined string. For a BL at address A the
			// target is A+8+(size-1)*4 = A+4+size*4, which is the first word after the string. LR
			// receives A+4, the string's start address.
			hw = InsertBits(hw, size - 1, 0, 24);
			AppendInstruction(hw, (size + 3) * 4);
			// The string bytes are placed right after the BL, so the address left in LR points to
			// them.
			m_code.AppendEntry(entry);

			// easiest way is to directly load LR to register
			CodeMove(R_LR, RegDest);
				
			// load original LR
			CodeMove(RegTmpLR, R_LR);
			FreeRegister(RegTmpLR);
		}

		public void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, 
							 IRegister RegDest, int nScale)
		{
			uint hw = 0, Rd = 0, Rn = 0, opcode = 0;
			IRegister RegIndexAdj = null;

			// shift index register
			if(nScale > 1)
			{
				// A scale above 1 needs an index register. Scales 2, 4 and 8 become left shifts of
				// 1, 2 and 3, and any other value only triggers the assert.
				Assert(RegIndex != null, "No index register");


				uint shift = 0;
				switch(nScale)
				{
				case 2:		// LSL #1
					shift = 0x1;
					break;
				case 4:		// LSL #2
					shift = 0x2;
					break;
				case 8:		// LSL #3
					shift = 0x3;
					break;
				default:
					Assert(false, "Unknown scale");
					break;
				}

				RegIndexAdj = AllocateRegister(TypeClass.DINT);

				// MOV treg, Ri, LSL #...
				hw = MakeEmptyInstruction(SA_COP_AL);
				// Emits MOV tmp, Ri, LSL #shift. Bit 5 stays clear, which selects LSL. From here
				// on the scaled copy replaces RegIndex, and it is freed at the end of each branch.
				hw = InsertBits(hw, 0x1A, 0x14, 8);			// opcode
				hw = InsertBits(hw, RegIndexAdj.Num, 0xc, 4);	// Rd
				hw = InsertBits(hw, shift, 7, 5);
				hw = InsertBits(hw, RegIndex.Num, 0, 4);
				AppendInstruction(hw);
				RegIndex = RegIndexAdj;
			}


			if(Adapter.IsReal(tc) && bFPU(tc))
			{
				// The FPU load has three cases: base plus a small offset directly; base+index,
				// with the offset also added in when it is too large; and a large offset with no
				// index, added to the base in a temporary.
				if(RegIndex == null && FitsInFPUOffset(nOffset))
				{
					uint uiLDF = GetFPULoadStore(true, tc, RegBase, nOffset, RegDest);
					AppendInstruction(uiLDF);
				}
				else if(RegIndex != null)
				{
					// The sum base+index is written back into RegIndex, so when RegIndex is the
					// scaled temporary the caller's index register is not modified.
					CodeOperator(Operator.Add, TypeClass.DINT, RegBase, RegIndex, ref RegIndex);

					if(!FitsInFPUOffset(nOffset))
					{
						IRegister RegAccAdj = AllocateRegister(TypeClass.DINT);
						CodeLoadConstant((uint)nOffset, RegAccAdj, false, -1);
						CodeOperator(Operator.Add, TypeClass.DINT, RegAccAdj, RegIndex, ref RegIndex);
						FreeRegister(RegAccAdj);
		
						nOffset = 0;
					}

					uint uiLDF = GetFPULoadStore(true, tc, RegIndex, nOffset, RegDest);
					AppendInstruction(uiLDF);
				}
				else
				{
					IRegister RegAccAdj = AllocateRegister(TypeClass.DINT);
					CodeLoadConstant((uint)nOffset, RegAccAdj, false, -1);
					CodeOperator(Operator.Add, TypeClass.DINT, RegBase, RegAccAdj, ref RegAccAdj);
					nOffset = 0;

					uint uiLDF = GetFPULoadStore(true, tc, RegAccAdj, nOffset, RegDest);
					AppendInstruction(uiLDF);
					FreeRegister(RegAccAdj);
				}
				if(RegIndexAdj != null)
				{
					FreeRegister(RegIndexAdj);
				}
			}
			else if(Adapter.IsLType(tc))
			{
				CodeLoadLType(tc, RegBase, RegIndex, nOffset, RegDest);
				if(RegIndexAdj != null)
				{
					FreeRegister(RegIndexAdj);
				}
			}
			else
			{
                int nSize = Adapter.GetTypeSize(tc);
                bool bSigned = Adapter.IsSigned(tc);

                // Halfwords and signed bytes go through CodeLoadHalfword, since ARM loads for
                // these use a different addressing form than LDR/LDRB. Unsigned bytes and words
                // continue below.
                if (nSize == 2 || (nSize == 1 && bSigned != false))
                {
                        CodeLoadHalfword(RegBase, RegIndex, nOffset, RegDest, nSize, bSigned, tc);
					if(RegIndexAdj != null)
					{
						FreeRegister(RegIndexAdj);
					}
					return;
				}

				hw    = MakeEmptyInstruction(SA_COP_AL);
				Rd    = RegDest.Num << 12;
				Rn    = RegBase.Num << 16;
				opcode = 0;
                if (RegIndex == null && FitsInImmediate(nOffset))
                {
                    // LDR/LDRB carry a 12-bit offset magnitude plus a direction bit (U, bit 23).
                    // Negative offsets clear U and store the absolute value. For example -8 gives
                    // 0x5100000 | 8, which is LDR Rd, [Rn, #-8].
                    uint offset = (uint)(System.Math.Abs(nOffset) & 0xfff);
                    if (nOffset >= 0)
                    {
                        if (nSize == 4)
                            opcode = 0x5900000 | offset;   		// LDR Rd, [Rn, #offset]
                        else if (nSize == 1)
                            opcode = 0x5D00000 | offset;		// LDRB   Rd, [Rn, #offset]
                    }
                    else
                    {
                        if (nSize == 4)
                            opcode = 0x5100000 | offset;   		// LDR Rd, [Rn, #-offset]
                        else if (nSize == 1)
                            opcode = 0x5500000 | offset;		// LDRB   Rd, [Rn, #-offset] 
                    }
                }

				IRegister RegAdj = null;
				// An offset too large for the immediate is loaded into a register and used as the
				// index. RegDest can hold it because the load overwrites RegDest anyway, unless
				// RegDest is also the base and would destroy the address first.
				if(RegIndex == null && !FitsInImmediate(nOffset))
				{
					IRegister RegTmp = RegDest;

					// avoid overwrite of base address / index register
					if(RegDest == RegBase)
					{
						RegTmp    = AllocateRegister(TypeClass.DWORD);
						RegAdj = RegTmp;
					}

					CodeLoadConstant((uint)nOffset, RegTmp, false, -1);
					RegIndex = RegTmp;
					nOffset = 0;
				}

				IRegister RegAddrAdj2 = null;
				// With both an index and a non-zero offset, the offset is folded into the index by
				// addition. RegDest is used as scratch unless it is also the index or base
				// register.
				if(RegIndex != null && nOffset != 0)
				{
					// avoid overwrite of alternative index/base address register
					IRegister RegTmp = RegDest;
					if(RegDest == RegIndex || RegDest == RegBase)
					{
						RegTmp = AllocateRegister(TypeClass.DWORD);
						RegAddrAdj2 = RegTmp;
					}
			
					CodeLoadConstant((uint)nOffset, RegTmp, false, -1);
					CodeOperator(Operator.Add, TypeClass.INT, RegTmp, RegIndex, ref RegTmp);
					RegIndex = RegTmp;
					nOffset = 0;
				}

				// After folding, every indexed access uses the register-offset form (bit 25 set, U
				// set): LDR or LDRB Rd, [Rn, +Rm].
				if(RegIndex != null && nOffset == 0)
				{
					if(nSize == 4)
						opcode = RegIndex.Num | 0x07900000;	// LDR Rd, [Rn, +Rm]
					else
						opcode = RegIndex.Num | 0x07D00000;	// LDRB   Rd, [Rn, +Rm]
				}

				AppendInstruction(hw | opcode | Rd | Rn);

				// Temporaries are freed only after the load is emitted, because the instruction
				// still reads them.
				if(RegAdj != null)
					FreeRegister(RegAdj);

				if(RegAddrAdj2 != null)
					FreeRegister(RegAddrAdj2);

				if(RegIndexAdj != null)
				{
					FreeRegister(RegIndexAdj);
				}
			}				
		}
	}
}
