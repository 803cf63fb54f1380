using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{
    partial class ARM
	{

		public void CodeStore ( TypeClass tc, IRegister RegBase, IRegister RegIndex, Int32 nOffset, IRegister RegSrc, Int32 nScale )
		{
			UInt32 inst;
			UInt32 ldrStr;
			UInt32 tgt;
			UInt32 src;
			UInt32 offset;
			IRegister ScaleReg = null;

			// A scale of 2, 4 or 8 becomes a left shift of 1, 2 or 3 into a new register, so the
			// caller's index register is left unchanged. Every return path below must free
			// ScaleReg.
			if (nScale > 1)
			{
				Assert ( RegIndex != null, "No index register" );
				UInt32 scaleInst = 0;
				switch ( nScale )
				{
					case 2:
						scaleInst = 1;
						break;
					case 4:
						scaleInst = 2;
						break;
					case 8:
						scaleInst = 3;
						break;
					default:
						Assert ( false, "Unknown scale" );
						break;
				}
				ScaleReg = AllocateRegister ( TypeClass.DINT );
				inst = this.MakeEmptyInstruction ( SA_COP_AL ); // execute always
				inst = this.InsertBits ( inst, 26, 20, 8 );  // LSL immediate
				inst = this.InsertBits ( inst, ScaleReg.Num, 12, 4 ); // Rd
				inst = this.InsertBits ( inst, scaleInst, 7, 5 ); // shift amount
				inst = this.InsertBits ( inst, RegIndex.Num, 0, 4 ); // Rm
				this.AppendInstruction ( inst );
				RegIndex = ScaleReg;
			}

			if ( Adapter.IsReal ( tc ) && bFPU ( tc ) )
			{	// FPU

				// The FPU store can use an immediate offset only when there is no index and the
				// offset fits. Otherwise the full address is formed in a register and the offset
				// is reset to 0.
				if ( RegIndex == null && FitsInFPUOffset ( nOffset ) )
				{	// FPU Offset
					UInt32 FPULoadStoreInst = GetFPULoadStore ( false, tc, RegBase, nOffset, RegSrc );
					this.AppendInstruction ( FPULoadStoreInst );
				}
				else if ( RegIndex != null )
				{	// FPU Offset
					// The base and the index are added into RegIndex, which means the register
					// passed as the index, or ScaleReg, is overwritten.
					CodeOperator ( Operator.Add, TypeClass.DINT, RegBase, RegIndex, ref RegIndex );
					if ( !FitsInFPUOffset ( nOffset ) )
					{	// FPU
						IRegister OffsetReg = AllocateRegister ( TypeClass.DINT );
						CodeLoadConstant ( (UInt32) nOffset, OffsetReg, false, -1 );
						CodeOperator ( Operator.Add, TypeClass.DINT, OffsetReg, RegIndex, ref RegIndex );
						FreeRegister ( OffsetReg );
						nOffset = 0;
					}
					// FPU
					UInt32 FPULoadStoreInst = GetFPULoadStore ( false, tc, RegIndex, nOffset, RegSrc );
					this.AppendInstruction ( FPULoadStoreInst );
				}
				else
				{
					IRegister OffsetReg = AllocateRegister ( TypeClass.DINT );
					CodeLoadConstant ( (uint) nOffset, OffsetReg, false, -1 );
					CodeOperator ( Operator.Add, TypeClass.DINT, RegBase, OffsetReg, ref OffsetReg );
					nOffset = 0;
					UInt32 FPULoadStoreInst = GetFPULoadStore ( false, tc, OffsetReg, nOffset, RegSrc );
					// FPU offset
					this.AppendInstruction ( FPULoadStoreInst );
					FreeRegister ( OffsetReg );
				}
				// FPU
				if ( ScaleReg != null )
				{
					FreeRegister ( ScaleReg );
				}
				return;
			}
			else if ( Adapter.IsLType ( tc ) )
			{	// 64 bit GPR
				CodeStoreLType ( tc, RegBase, RegIndex, nOffset, RegSrc );
				if ( ScaleReg != null )
				{
					FreeRegister ( ScaleReg );
				}
				return;
			}
			// GPR
			inst = this.MakeEmptyInstruction ( SA_COP_AL ); // execute always
			src = (uint) RegSrc.Num << 12;
			tgt = (uint) RegBase.Num << 16;
			ldrStr = 0;
			int nsize = Adapter.GetTypeSize ( tc );
			// Halfword stores use a separate encoding, so they are handled entirely elsewhere.
			if ( nsize == 2 )
			{
                CodeStoreHalfword(RegBase, RegIndex, nOffset, RegSrc);
				if ( ScaleReg != null )
				{
					FreeRegister ( ScaleReg );
				}
				return;
			}

			if ( RegIndex == null && FitsInImmediate ( nOffset ) )
			{	// STR/B immediate offset
				// The immediate holds only the 12-bit magnitude of the offset. Its sign is carried
				// by the U bit chosen below.
				offset = (uint) ( (Math.Abs ( nOffset ) & 0xFFF) );
				if ( nOffset >= 0 )
				{ // positive offset
                    if (nsize == 4)
                        ldrStr = 0x5800000 | offset;		// U=1, B=0, L=0, I=0, P=1, W=0
                    else if (nsize == 1)
                        ldrStr = 0x5C00000 | offset;		// U=1, B=1, L=0, I=0, P=1, W=0
				}
				else
				{ // negative offset
                    if (nsize == 4)
                        ldrStr = 0x5000000 | offset;		// U=0, B=0, L=0, I=0, P=1, W=0
                    else if (nsize == 1)
                        ldrStr = 0x5400000 | offset;		// U=0, B=1, L=0, I=0, P=1, W=0
				}
			}

			IRegister ImmOffsetReg = null;
			// If the offset does not fit the 12-bit immediate field, it is turned into an index
			// register and used through register-offset mode.
			if ( RegIndex == null && !FitsInImmediate ( nOffset ) )
			{
				IRegister reg = AllocateRegister ( TypeClass.DWORD );
				ImmOffsetReg = reg;
				CodeLoadConstant ( (uint) nOffset, reg, false, -1 );
				RegIndex = reg;
				nOffset = 0;
			}
			IRegister OffScaleReg = null;
			// Register-offset mode cannot also carry an immediate, so any remaining offset is
			// folded into a new index register.
			if ( RegIndex != null && nOffset != 0 )
			{
				IRegister reg = AllocateRegister ( TypeClass.DWORD );
				OffScaleReg = reg;
				CodeLoadConstant ( (uint) nOffset, reg, false, -1 );
				CodeOperator ( Operator.Add, TypeClass.INT, reg, RegIndex, ref reg );
				RegIndex = reg;
				nOffset = 0;
			}

			if ( RegIndex != null && nOffset == 0 )
			{
				// scaled register offset mode
                if (nsize == 4)
                    ldrStr = (uint)RegIndex.Num | 0x7800000;		// U=1, B=0, L=0, I=1, P=1, W=0
                else if (nsize == 1)
                    ldrStr = (uint)RegIndex.Num | 0x7C00000;		// U=1, B=1, L=0, I=1, P=1, W=0
			}
			
			this.AppendInstruction ( inst | src | tgt | ldrStr );

			if ( ImmOffsetReg != null )
			{
				FreeRegister ( ImmOffsetReg );
			}
			if ( OffScaleReg != null )
			{
				FreeRegister ( OffScaleReg );
			}
			if ( ScaleReg != null )
			{
				FreeRegister ( ScaleReg );
			}
		}


		public void CodeLoadMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDestOrig, int nScale)
        {
			// Byte-wise loads are emitted only for runtime versions from V3.45.70 up to but not
			// including V3.50.00, and from V3.54.00 on; every other version falls back to a plain
			// aligned load.
			if ( !bVersionGreaterEqualV35400 && !( bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000 )  )
			{
				CodeLoad(tcOrig, RegBase, RegIndex, nOffset, RegDestOrig, nScale);
				return;
			}
			// convert base, index and offset to address
			IRegister TempReg = AllocateRegister(TypeClass.DINT);
			CodeLoadAddress(RegBase, RegIndex, nOffset, TempReg, nScale);

			IRegister DestReg = RegDestOrig;	// destination GP register
			TypeClass tcDest = tcOrig;			// target type

			// check for FPU -> use temp GP register
			bool bUseFPU = false;
			if ( this.Adapter.IsReal ( tcOrig ) )
			{	// FPU conversion
				if ( this.bFPU ( tcOrig ) )
				{	// use temporary GP register as destination
					bUseFPU = true;
					// target is FPU
					Assert ( DestReg.Type == RegisterType.FPU, "Invalid register type" );
					tcDest = TypeClass.DWORD;
					if ( tcOrig == TypeClass.LREAL )
					{
						tcDest = TypeClass.LWORD;
					}
					DestReg = AllocateRegister ( tcDest );
				}
			}

			if ( this.Adapter.IsLType ( tcDest ) )
			{	// big endian must be swapped
				IRegister HighReg = DestReg; 
				IRegister LowReg = DestReg.PartnerReg;
				// On big endian the register pair is used in reverse order, so the partner
				// register receives the first word loaded from the lower address.
				if ( MotorolaByteOrder )
				{	// big endian = swap
					HighReg = DestReg.PartnerReg;
					LowReg = DestReg;
				}

				CodeLoadMisaligned32(TypeClass.DWORD, TempReg, 0, HighReg);

				int offset = 4;
				// With the older big-endian layout, each 32-bit half already starts 4 bytes up, so
				// the second word uses offset -4 instead of +4.
				if ( this.MotorolaByteOrder && !bVersionGreaterEqualV35500 )
				{
					offset = -4;
				}
				CodeLoadMisaligned32(TypeClass.DWORD, TempReg, offset, LowReg);
			}
			else
			{	// normal 32 access
				CodeLoadMisaligned32(tcDest, TempReg, 0, DestReg);
			}

			if ( bUseFPU )
			{	// Copy to FPU
				this.CodeMoveGPR_to_FPR( DestReg, RegDestOrig );
				FreeRegister ( DestReg );
			}

			FreeRegister ( TempReg );
		}
		
		/// <summary>
		/// load a misaligned value and (optionally) byte swap it
		/// </summary>
		/// <param name="tc">data type</param>
		/// <param name="RegBase">base register</param>
		/// <param name="nOffset">address offset</param>
		/// <param name="RegDest">output register</param>
		private void CodeLoadMisaligned32(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegDest)
		{
			// The base and destination registers must differ because the destination is
			// overwritten by the first byte load.
			Assert ( RegBase != RegDest, "Invalid misaligned load" );
			Assert ( RegDest.Type == RegisterType.GPR, "Invalid register type" );

			bool bSigned = this.Adapter.IsSigned ( tc );
			
			// data size in bytes
			int nSize = this.Adapter.GetTypeSize ( tc );
			Assert ( nSize > 0 && nSize <= 4, "Invalid misaligned load" );

			if ( MotorolaByteOrder )
			{
				if ( bVersionGreaterEqualV35500 )
				{	// start address = end address
					// From V3.55.00, big endian starts at the last byte of the value and walks
					// down. For a 4-byte DWORD at offset 0 the first access is offset 3, then 2,
					// 1, 0.
					nOffset += nSize - 1;
				}
				else
				{	// data address = end address - type size
					// Before V3.55.00, big endian starts at offset plus 4 and walks down, so the
					// four bytes of a DWORD at offset 0 are taken from offsets 4, 3, 2, 1.
					nOffset += 4;
				}
			}
			// load lowest byte
			IRegister TempReg = AllocateRegister(TypeClass.DWORD);

			// The first byte goes straight into the destination, which is why the base and
			// destination registers must differ; otherwise this load would overwrite the address.
			this.CodeLoad(TypeClass.BYTE, RegBase, null, nOffset, RegDest, -1);	// load lowest byte

			for ( int iByte = 1; iByte < nSize; ++iByte)
			{
				if ( MotorolaByteOrder )
				{	// increment/decrement offset
					nOffset -= 1;
				}
				else
				{	// increment/decrement offset
					nOffset += 1;
				}
				// load one new byte
				TypeClass tc2 = TypeClass.BYTE;
				// Only the most significant byte is loaded signed, so the ORed result is
				// sign-extended from the top byte alone. The lower bytes stay zero-extended so
				// they do not set the upper bits.
				if ( bSigned && iByte == ( nSize - 1 ) )
				{	// load signed value for last byte
					tc2 = TypeClass.SINT;
				}
				this.CodeLoad(tc2, RegBase, null, nOffset, TempReg, -1);	// load next bytes
				// shift new bytes left
				UInt32 instLSL = MakeEmptyInstruction ( SA_COP_AL ); 
				instLSL = InsertBits ( instLSL, RegDest.Num, 16, 4 ); // Rn = first source register
				instLSL = InsertBits ( instLSL, RegDest.Num, 12, 4 ); // Rd = destination register
				instLSL = InsertBits ( instLSL, TempReg.Num, 0, 4 ); // Rm = second source register
				instLSL = InsertBits ( instLSL, 12, 21, 4 ); // OR
				// Each new byte is ORed into the destination shifted left by 8 per step. For 4
				// bytes the shifts are 8, 16 and 24.
				instLSL = InsertBits ( instLSL, (uint) ( iByte * 8 ), 7, 5 ); // shift left * (1/2/3)

				this.AppendInstruction ( instLSL );
			}
			FreeRegister ( TempReg );
		}
		
		public void CodeStoreMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrcOrig, int nScale)
        {
			// The same version window as the misaligned load applies here; outside it the value is
			// stored with one ordinary store, whatever its alignment.
			if ( !bVersionGreaterEqualV35400 && !( bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000 ) )
			{
				CodeStore(tcOrig, RegBase, RegIndex, nOffset, RegSrcOrig, nScale);
				return;
			}
			// convert base, index and offset to address
			IRegister TempReg = AllocateRegister(TypeClass.DINT);
			CodeLoadAddress(RegBase, RegIndex, nOffset, TempReg, nScale);

			IRegister SrcReg = RegSrcOrig;	// source GP register
			TypeClass tcSrc = tcOrig;			// source type

			// check for FPU -> use temp GP register
			bool bUseFPU = false;
			if ( this.Adapter.IsReal ( tcOrig ) )
			{	// FPU conversion
				if ( this.bFPU ( tcOrig ) )
				{	// use temporary GP register as source
					bUseFPU = true;
					// source is FPU
					Assert ( SrcReg.Type == RegisterType.FPU, "Invalid register type" );
					tcSrc = TypeClass.DWORD;
					if ( tcOrig == TypeClass.LREAL )
					{
						tcSrc = TypeClass.LWORD;
					}
					SrcReg = AllocateRegister ( tcSrc );
					// The FPU value has to be copied into general-purpose registers before it can
					// be split into bytes.
					CodeMoveFPR_to_GPR ( RegSrcOrig, SrcReg );
				}
			}

			if ( this.Adapter.IsLType ( tcSrc ) )
			{	// big endian must be swapped
				IRegister HighReg = SrcReg; 
				IRegister LowReg = SrcReg.PartnerReg;
				// This mirrors the register-pair swap in the misaligned load, so both directions
				// lay out a 64-bit value the same way.
				if ( MotorolaByteOrder )
				{	// big endian = swap
					HighReg = SrcReg.PartnerReg;
					LowReg = SrcReg;
				}
				CodeStoreMisaligned32(TypeClass.DWORD, TempReg, 0, HighReg);

				int offset = 4;
				// This must match the offset rule of the misaligned load, otherwise a 64-bit value
				// written here reads back with its halves mixed up.
				if ( this.MotorolaByteOrder && !bVersionGreaterEqualV35500 )
				{
					offset = -4;
				}
				CodeStoreMisaligned32(TypeClass.DWORD, TempReg, offset, LowReg);
			}
			else
			{	// normal 32 access
				CodeStoreMisaligned32(tcSrc, TempReg, 0, SrcReg);
			}

			if ( bUseFPU )
			{	// free temporary GP register
				FreeRegister ( SrcReg );
			}

			FreeRegister ( TempReg );
		}
		
		/// <summary>
		/// store a misaligned value and (optionally) byte swap it
		/// </summary>
		/// <param name="tc">data type</param>
		/// <param name="RegBase">base address</param>
		/// <param name="nOffset">address offset</param>
		/// <param name="RegSrc">input register</param>
		private void CodeStoreMisaligned32(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegSrc)
		{
			// The base must not be the source; only the copy in TempReg is shifted.
			Assert ( RegBase != RegSrc, "Invalid misaligned store" );
			Assert ( RegSrc.Type == RegisterType.GPR, "Invalid register type" );

			// data size in bytes
			int nSize = this.Adapter.GetTypeSize ( tc );
			Assert ( nSize > 0 && nSize <= 4, "Invalid misaligned load" );
			
			IRegister TempReg = AllocateRegister(TypeClass.DWORD);

			if ( MotorolaByteOrder )
			{
				if ( bVersionGreaterEqualV35500 )
				{	// start address = end address
					nOffset += nSize - 1;
				}
				else
				{	// data address = end address - type size
					nOffset += 4;
				}
			}
			// copy source value to temporary register
			UInt32 instMOV = MakeEmptyInstruction ( SA_COP_AL ); 
			instMOV = InsertBits ( instMOV, 13, 21, 4 ); // MOV
			instMOV = InsertBits ( instMOV, RegSrc.Num, 0, 4 ); // Rm = source register
			instMOV = InsertBits ( instMOV, TempReg.Num, 12, 4 ); // Rd = temporary register
			this.AppendInstruction ( instMOV );

			this.CodeStore(TypeClass.BYTE, RegBase, null, nOffset, TempReg, -1);	// store lowest byte

			for ( int iByte = 1; iByte < nSize; ++iByte)
			{
				if ( MotorolaByteOrder )
				{	// increment/decrement offset
					nOffset -= 1;
				}
				else
				{	// increment/decrement offset
					nOffset += 1;
				}
				// shift right by 8 bits
				UInt32 instLSR = MakeEmptyInstruction ( SA_COP_AL ); 
				instLSR = InsertBits ( instLSR, TempReg.Num, 12, 4 ); // Rd = temporary register
				instLSR = InsertBits ( instLSR, TempReg.Num, 0, 4 ); // Rm = temporary register
				instLSR = InsertBits ( instLSR, 13, 21, 4 ); // MOV
				// A logical right shift by 8 moves the next byte into the low 8 bits, and the byte
				// store below writes only those bits.
				instLSR = InsertBits ( instLSR, 2, 4, 3 ); // LSR
				instLSR = InsertBits ( instLSR, 8, 7, 5 ); // shift right * 8 bits

				this.AppendInstruction ( instLSR );

				// store lowest byte
				this.CodeStore(TypeClass.BYTE, RegBase, null, nOffset, TempReg, -1);	// store lowest byte
			}
			FreeRegister ( TempReg );
		}

        /// <summary>
        /// Computes base + index * scale + offset into RegDest and frees any temporary register it
        /// allocates.
        /// </summary>
        public void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, Int32 nOffset, IRegister RegDest, Int32 nScale)
        {
			IRegister ScaleReg = null;
			// convert scaling to shift-left
			if ( nScale > 1 )
			{
				Assert ( RegIndex != null, "No index register" );
				uint scaleInst = 0;
				switch ( nScale )
				{
					case 2:
						scaleInst = 1;
						break;
					case 4:
						scaleInst = 2;
						break;
					case 8:
						scaleInst = 3;
						break;
					default:
						Assert ( false, "Unknown scale" );
						break;
				}
				ScaleReg = AllocateRegister ( TypeClass.DINT ); 
				UInt32 scaleCmd = this.MakeEmptyInstruction ( SA_COP_AL ); // execute always
				scaleCmd = this.InsertBits ( scaleCmd, 26, 20, 8 );  // LSL immediate
				scaleCmd = this.InsertBits ( scaleCmd, ScaleReg.Num, 12, 4 ); // Rd
				scaleCmd = this.InsertBits ( scaleCmd, scaleInst, 7, 5 ); // shift amount
				scaleCmd = this.InsertBits ( scaleCmd, RegIndex.Num, 0, 4 ); // Rm
				AppendInstruction ( scaleCmd );
				RegIndex = ScaleReg;
			}

			// variables
			bool bAddedIndexRegister = false;
			// destination = base address
			if ( RegIndex == null && nOffset == 0 )
			{	// register = base address
				// With no index and no offset, the address is simply a copy of the base register.
				this.AppendInstruction ( 0xE1A00000 | RegDest.Num << 12 | RegBase.Num ); // MOV
				if ( ScaleReg != null )
				{
					FreeRegister ( ScaleReg );
				}
				return;
			}
			// destination = base address + (index * scale)
			else if ( RegIndex != null )
			{	// Rd = Rn + (index * scale) => ADD !! offset (register) must be variable
				// The sum is written to RegDest first, so the offset below is added to RegDest
				// instead of to the base.
				this.AppendInstruction ( 0xE0800000 | RegDest.Num << 12 | RegBase.Num << 16 | RegIndex.Num ); // ADD 
				bAddedIndexRegister = true;
			}
			// destination = [base address +] (index * scale) + offset
			if ( nOffset != 0 )
			{
				IRegister OffsetReg = null;
				// An ADD immediate is only used for offsets from 0 to 255. Negative or larger
				// offsets are loaded as a constant and added as a register.
				if ( nOffset > 0xFF || nOffset < 0 )
				{	// load value into temporary register
					OffsetReg = AllocateRegister(TypeClass.DWORD); 
					CodeLoadConstant ( (uint) nOffset, OffsetReg, false, -1 );
					if ( bAddedIndexRegister )
					{
						this.AppendInstruction ( 0xE0800000 | RegDest.Num << 12 | RegDest.Num << 16 | OffsetReg.Num ); // ADD 
					}
					else
					{
						this.AppendInstruction ( 0xE0800000 | RegDest.Num << 12 | RegBase.Num << 16 | OffsetReg.Num ); // ADD 
					}
					FreeRegister ( OffsetReg );
				}
				else
				{
					if ( bAddedIndexRegister )
					{	
						this.AppendInstruction ( 0xE2800000 | RegDest.Num << 12 | RegDest.Num << 16 | (uint) nOffset ); // ADD 
					}
					else
					{
						this.AppendInstruction ( 0xE2800000 | RegDest.Num << 12 | RegBase.Num << 16 | (uint) nOffset ); // ADD 
					}
				}

			}
			if ( ScaleReg != null )
			{
				FreeRegister ( ScaleReg );
			}
		}
	}
}
