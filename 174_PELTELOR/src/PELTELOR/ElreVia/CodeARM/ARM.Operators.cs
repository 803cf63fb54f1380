/*
 * Emits ARM machine words for integer, boolean and bit operators, building each instruction by
 * OR-ing register numbers and opcode bits into a word from MakeEmptyInstruction and passing it to
 * AppendInstruction. CodeOperator handles two register operands. Real types go to the FPU
 * routines, LType values to CodeOperatorLType, strings to the front end, and the remaining cases
 * are encoded inline. CodeOperatorConst tries to fold a small constant into the instruction's
 * immediate field and returns false when it cannot. Temporary registers come from AllocateRegister
 * and are released with FreeRegister before the case ends.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{
  #region ARM Code Generator

  public partial class ARM : IRiscBackEnd9

  {
    #region CodeOperator

    /// <summary>
    /// Generate code for operators with REGISTER
    /// </summary>
    public void CodeOperator( Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest )
    {
      // The FPU assertion runs before any other dispatch, so a real type without an FPU is
      // reported even for Cpl.
      if ( Adapter.IsReal( tc ) )
        Assert( bFPU( tc ), "Operator needs FPU" );

      // GetLTick only raises an assertion and returns without emitting any instruction.
      if ( op == Operator.GetLTick )
      {
        Assert( false, "__GetLTick not supported" );
        return;
      }

      // Cpl is tested before the real and LType dispatch, so it applies to every type class. It
      // emits cmp Reg1, #0 followed by moveq RegDest, Reg2. RegDest takes Reg2 only when Reg1 is
      // zero and otherwise keeps its earlier contents. The 0x35 placed at bit 20 sets the
      // immediate bit, the CMP opcode and the S bit, and the untouched low 12 bits give the
      // immediate 0.
      if ( op == Operator.Cpl )
      {
        uint opcode = MakeEmptyInstruction( SA_COP_AL);
        opcode = InsertBits( opcode, (uint)(int)Reg1.Num, 16, 4 );
        opcode = InsertBits( opcode, 0x35, 20, 8 ); // cmp
        AppendInstruction( opcode );
        CodeMove( SA_COP_EQ, Reg2, RegDest );
        return;
      }

      // Real types are checked before LType, so a type that is both goes to the FPU routine.
      if ( Adapter.IsReal( tc ) )
      {
        CodeFPUOperator ( op, tc, Reg1, Reg2, RegDest );
        return;
      }

      if ( Adapter.IsLType( tc ) )
      {
        CodeOperatorLType ( op, tc, Reg1, Reg2, RegDest );
        return;
      }


      switch ( op )
      {
        case Operator.TestAndSet:
          #region TestAndSet
          {
            // swp RegDest, regOne, [Reg1]
            IRegister regOne = AllocateRegister( TypeClass.Bool );
            CodeLoadConstant( 1U, regOne, false, 0 );

            // SWP layout: bit 24 with 1001 in bits 7-4, Rd in 15-12, Rn in 19-16, Rm in 3-0. The
            // word at [Reg1] is swapped with the 1 in regOne, so RegDest receives the previous
            // memory value. A nonzero result means the location was already set.
            uint opcode = MakeEmptyInstruction( SA_COP_AL );
            opcode |= RegDest.Num << 12;
            opcode |= Reg1.Num << 16;
            opcode |= 0x1000090;
            opcode |= regOne.Num;
            AppendInstruction( opcode );

            FreeRegister( regOne );
          }
          break;
          #endregion

        case Operator.Add:
        case Operator.Sub:
        case Operator.And:
        case Operator.BoolAnd:
        case Operator.Or:
        case Operator.BoolOr:
        case Operator.Xor:
        case Operator.BoolXor:
        case Operator.AddOF:
        case Operator.SubOF:
          #region Add, Sub, And, Or, Xor
          {
            // Register-form data processing: Rd in bits 15-12, Rn in 19-16 and an unshifted Rm in
            // 3-0, with the operation in bits 24-21 taken from lOpcode. The S bit stays clear, so
            // the flags are not changed. The OF variants produce exactly the same instruction as
            // their plain forms.
            uint opcode = MakeEmptyInstruction( SA_COP_AL );
            opcode |= RegDest.Num << 12;
            opcode |= Reg1.Num << 16;
            opcode |= Reg2.Num;

            uint lOpcode = 0;
            switch ( op )
            {
              case Operator.Add:
              case Operator.AddOF:
                lOpcode = 0x800000; // add
                break;
              case Operator.Sub:
              case Operator.SubOF:
                lOpcode = 0x400000; // sub
                break;
              case Operator.And:
              case Operator.BoolAnd:
                // AND is opcode 0000, so nothing is added to the word.
                lOpcode = 0x0; // and
                break;
              case Operator.Xor:
              case Operator.BoolXor:
                lOpcode = 0x200000; // eor
                break;
              case Operator.Or:
              case Operator.BoolOr:
                lOpcode = 0x1800000; // orr
                break;
              default:
                Assert( false, "Unknown operator" );
                break;
            }
            opcode |= lOpcode;
            AppendInstruction( opcode );
          }
          break;
          #endregion

        case Operator.Mul:
        case Operator.MulOF:
          #region Mul
          {
            // mul RegDest, Reg1, Reg2
            uint opcode = MakeEmptyInstruction( SA_COP_AL );
            // MUL uses a different layout from the other data-processing instructions: Rd in bits
            // 19-16, Rs in 11-8, Rm in 3-0 and the 1001 marker in bits 7-4.
            opcode |= RegDest.Num << 16;
            opcode |= Reg1.Num;
            opcode |= Reg2.Num << 8;
            opcode |= 0x90;
            AppendInstruction( opcode );
          }
          break;
          #endregion

        case Operator.Not:
          #region Not
          {
            uint opcode;
            // Bool and Bit values are flipped in their lowest bit with eor #1, so 0 becomes 1 and
            // 1 becomes 0. The break leaves the switch case and skips the mvn path.
            if ( tc == TypeClass.Bool || tc == TypeClass.Bit )
            {
              // eor RegDest, Reg1, #1
              opcode = MakeEmptyInstruction( SA_COP_AL );
              opcode |= RegDest.Num << 12;
              opcode |= Reg1.Num << 16;
              opcode |= 0x2200001;
              AppendInstruction( opcode );
              break;
            }

            // mvn RegDest, Reg1
            opcode = MakeEmptyInstruction( SA_COP_AL );
            opcode |= RegDest.Num << 12;
            opcode |= Reg1.Num;
            // MVN inverts all 32 bits, so narrower types are masked back to their width
            // afterwards.
            opcode |= 0x1E00000;
            AppendInstruction( opcode );

            switch ( tc )
            {
              case TypeClass.Byte:
              case TypeClass.SInt:
              case TypeClass.USInt:
                opcode = MakeEmptyInstruction( SA_COP_AL );
                opcode |= (RegDest.Num << 12);
                opcode |= (RegDest.Num << 16);
                // Example: Byte 0x0F becomes 0xFFFFFFF0 after mvn, and the AND with 0xff leaves
                // 0xF0.
                opcode |= 0x20000FF; //and RegDest, RegDest, #0xff
                AppendInstruction( opcode );
                break;
            }

            switch ( tc )
            {
              case TypeClass.Word:
              case TypeClass.Int:
              case TypeClass.UInt:
              case TypeClass.Enum:
                opcode = MakeEmptyInstruction( SA_COP_AL );
                opcode |= (RegDest.Num << 12);
                opcode |= (RegDest.Num << 16);
                // The 12-bit immediate holds a rotate field and an 8-bit value. 0x8FF is 0xff
                // rotated right by 16, which gives 0x00ff0000. 0x4FF is 0xff rotated right by 8,
                // which gives 0xff000000. Together the two BICs clear the upper half, so 0x1234
                // becomes 0xFFFFEDCB and then 0xEDCB.
                AppendInstruction( opcode | 0x3C008FF ); //bic RegDest, RegDest, #0x00ff0000
                AppendInstruction( opcode | 0x3C004FF ); //bic RegDest, RegDest, #0xff000000
                break;
            }
          }
          break;
          #endregion

        case Operator.Abs:
          #region Abs
          {
            // cmp Reg1, #0
            uint opcode = MakeEmptyInstruction( SA_COP_AL );
            // Abs multiplies negative values by -1 and copies non-negative ones. Every later
            // instruction is conditional on the flags from this compare.
            opcode = InsertBits( opcode, Reg1.Num, 16, 4 );
            opcode = InsertBits( opcode, 0x35, 20, 8 );
            AppendInstruction( opcode );

            // ldrlt regConst, =0xffffffff
            IRegister regConst = AllocateRegister( TypeClass.DWord );
            uint minusOne = uint.MaxValue;
            opcode = MakeEmptyInstruction( SA_COP_LT );
            // 0x59 in bits 27-20 encodes LDR with an added immediate offset and base register PC.
            // The offset is filled in by the constant reference that supplies the -1 word.
            opcode = InsertBits( opcode, 89, 20, 8 );
            opcode = InsertBits( opcode, R_PC.Num, 16, 4 );
            opcode = InsertBits( opcode, regConst.Num, 12, 4 );
            InstructionEntry ie = AppendInstruction( opcode, 1U );
            InsertConstantReference( ie, TypeClass.DWord, minusOne, false, -1, -1 );

            // mullt RegDest, Reg1, regConst
            opcode = MakeEmptyInstruction( SA_COP_LT );
            // Runs only under LT. Example: Reg1 = -5 gives -5 * -1 = 5 in RegDest.
            opcode = InsertBits( opcode, RegDest.Num, 16, 4 );
            opcode = InsertBits( opcode, Reg1.Num, 8, 4 );
            opcode = InsertBits( opcode, regConst.Num, 0, 4 );
            opcode = InsertBits( opcode, 9, 4, 4 );
            AppendInstruction( opcode );

            // movge RegDest, Reg1
            CodeMove( SA_COP_GE, Reg1, RegDest );

            FreeRegister( regConst );
          }
          break;
          #endregion

        case Operator.Rol:
        case Operator.Ror:
        case Operator.Shl:
        case Operator.Shr:
          #region Rol, Ror, Shl, Shr

          {
            uint opcode, opm = 0;
            // A left rotation by n is done as a right rotation by 32 - n. This overwrites Reg2
            // itself: rol by 3 leaves 29 in Reg2.
            if ( op == Operator.Rol )
            {
              // rsb Reg2, Reg2, #32
              opcode = MakeEmptyInstruction( SA_COP_AL );
              opcode = InsertBits( opcode, 38, 20, 8 );
              opcode = InsertBits( opcode, Reg2.Num, 16, 4 );
              opcode = InsertBits( opcode, Reg2.Num, 12, 4 );
              opcode = InsertBits( opcode, 32, 0, 8 );
              AppendInstruction( opcode );
            }

            // rotations work on 32 bits, so smaller values
            // are first replicated over a whole word
            int nSize = Adapter.GetTypeSize( tc );
            // Reg1 is overwritten with a word holding its low byte or halfword repeated. The
            // 32-bit rotation then brings the value's own bits back into the low part. Example:
            // byte 0xA5 becomes 0xA5A5A5A5; ror by 4 gives 0x5A5A5A5A, whose low byte 0x5A is 0xA5
            // rotated within 8 bits.
            if ( ( op == Operator.Ror || op == Operator.Rol ) && nSize < 4 )
            {
              // sub r13, r13, #4
              IRegister signextreg = AllocateRegister( TypeClass.DWord );
              // signextreg starts at the old stack pointer. The SP then drops by 4, because 0x24
              // at bit 20 is SUB with an immediate. RecordCodegenStack(4) accounts for the
              // reserved word.
              CodeMove( R_SP, signextreg );

              opcode = MakeEmptyInstruction( SA_COP_AL );
              opcode |= (uint)0x24 << 20;
              opcode |= R_SP.Num << 16;
              opcode |= R_SP.Num << 12;
              opcode |= 4;
              AppendInstruction( opcode );

              RecordCodegenStack( 4 );

              TypeClass tcnew = TypeClass.Byte;
              if ( nSize == 2 )
                tcnew = TypeClass.Word;

              // sub signextreg, signextreg, #nSize, then store Reg1 there
              for ( int i = 0 ; i < 4 / nSize ; ++i )
              {
                // Each pass moves signextreg down by nSize and stores the low nSize bytes of Reg1
                // there. After 4 / nSize passes, the 4 bytes just below the old SP are filled.
                // CodePop then takes that word back into Reg1.
                opcode = MakeEmptyInstruction( SA_COP_AL );
                opcode |= (uint)0x24 << 20;
                opcode |= signextreg.Num << 16;
                opcode |= signextreg.Num << 12;
                opcode |= (uint)nSize;
                AppendInstruction( opcode );
                CodeStore( tcnew, signextreg, null, 0, Reg1, -1 );
              }
              CodePop( Reg1 );

              FreeRegister( signextreg );
            }

            opcode = MakeEmptyInstruction( SA_COP_AL );

            // Register-specified shift, encoded as MOV Rd, Rm, <shift> Rs. Bit 4 set means the
            // amount comes from Rs, and bits 6-5 choose LSL (00), LSR (01), ASR (10) or ROR (11).
            // Signed Shr uses ASR so the sign bit is copied in.
            opcode |= RegDest.Num << 12;
            opcode |= Reg1.Num;
            opcode |= Reg2.Num << 8;
            switch ( op )
            {
              case Operator.Rol:
              case Operator.Ror:
                opm = 0x1A00070; // ror
                break;
              case Operator.Shl:
                opm = 0x1A00010; // lsl
                break;
              case Operator.Shr:
                if ( Adapter.IsSigned( tc ) )  
                  opm = 0x1A00050; // asr
                else
                  opm = 0x1A00030; // lsr
                break;
            }
            opcode |= opm;
            AppendInstruction( opcode );

            // With this flag set, Shl and rotation results are sign- or zero-extended to the width
            // of tc, depending on its signedness. Shr results are left as produced.
            if ( bVersionGreaterEqualV35000 )
            {
              var isSigned = Adapter.IsSigned( tc );
              if ( op == Operator.Shl || op == Operator.Ror || op == Operator.Rol )
              {
                if ( isSigned )
                  CodeSignExtend( RegDest, tc );
                else
                  CodeZeroExtend( RegDest, tc );
              }
            }
            else if ( nSize <= 2 && op != Operator.Shr )
            {
              // and RegDest, regmask, RegDest with regmask = 0xff / 0xffff
              IRegister regmask = AllocateRegister( TypeClass.DWord );
              ushort mask = 0xff;
              if ( nSize == 2 )
                mask = 0xffff;
              CodeLoadConstant( mask, regmask, false, -1 );
              // Here tc is neither real nor LType, so the recursive call takes the register And
              // case. regmask is its first operand and RegDest both its second operand and its
              // destination.
              CodeOperator( Operator.And, tc, regmask, RegDest, ref RegDest );

              // fix sign if  needed or we do nothing
              if ( op == Operator.Shl )
              {
                // Only Shl on Int or SInt is sign-extended again after masking. Rotations stay
                // zero-extended by the mask.
                if ( tc == TypeClass.Int || tc == TypeClass.SInt )
                  CodeSignExtend( RegDest, tc );
              }
              FreeRegister( regmask );
            }
          }

          break;
          #endregion

        case Operator.Load:
          #region Load
          //  Operand1 = address
          {
            // The word at address Reg1 is read, Reg2 is added to it and the sum is stored back at
            // the same address. RegDest is not written. Example: [Reg1] = 100 and Reg2 = 4 leave
            // 104 in memory.
            IRegister addr = AllocateRegister( TypeClass.DInt );
            CodeLoad( TypeClass.DInt, Reg1, null, 0, addr, -1 );

            CodeOperator( Operator.Add, TypeClass.DInt, addr, Reg2, ref addr );
            CodeStore( TypeClass.DInt, Reg1, null, 0, addr, -1 );
            FreeRegister( addr );
          }
          break;
          #endregion

        case Operator.AdrCall:
        case Operator.Div:
        case Operator.Mod:
        case Operator.DivOF:
          // These operators only raise an assertion and emit nothing.
          Assert( false, "Operator not implemented native" );
          break;

        case Operator.Min:
        case Operator.Max:
          #region MinMax
          if ( Adapter.IsString( tc ) )
          {
            // String min/max requires Reg1 to be the destination before the front end generates
            // the code.
            Assert( Reg1 == RegDest, "Wrong destination register" );
            FrontEnd.CodeMinMax( op, tc, Reg1, Reg2 );
            break;
          }
          {            
            // cmp Reg1, Reg2
            uint opcode = MakeEmptyInstruction( SA_COP_AL );
            opcode |= (Reg1.Num << 16);
            opcode |= Reg2.Num;
            // 0x1500000 is opcode 1010 (CMP) with the S bit, comparing Reg1 with Reg2. The two
            // conditions chosen below are complementary, so exactly one of the two moves executes.
            opcode |= 0x1500000; // cmp
            AppendInstruction( opcode );

            byte regcond1 = 0, regcond2 = 0;
            if ( op == Operator.Min )
            {
              if ( !Adapter.IsSigned( tc ) )
              {
                regcond1 = SA_COP_LO;
                regcond2 = SA_COP_HS;
              }
              else
              {
                regcond1 = SA_COP_LT;
                regcond2 = SA_COP_GE;
              }
            }
            else
            {
              if ( !Adapter.IsSigned( tc ) )
              {
                regcond1 = SA_COP_HI;
                regcond2 = SA_COP_LS;
              }
              else
              {
                regcond1 = SA_COP_GT;
                regcond2 = SA_COP_LE;
              }
            }
            // Example: signed Min with Reg1 = -2 and Reg2 = 3 takes LT and gives -2. Unsigned, -2
            // is 0xFFFFFFFE, HS holds and the result is 3.
            CodeMove( regcond1, Reg1, RegDest );
            CodeMove( regcond2, Reg2, RegDest );
          }
          break;
          #endregion

        case Operator.CmpEQ:
        case Operator.CmpNE:
        case Operator.CmpLT:
        case Operator.CmpGE:
        case Operator.CmpLE:
        case Operator.CmpGT:
        case Operator.UCmpLT:
        case Operator.UCmpGE:
        case Operator.UCmpLE:
        case Operator.UCmpGT:
        case Operator.UCmpEQ:
        case Operator.UCmpNE:
          #region Cmp
          if ( Adapter.IsString( tc ) )
          {
            // String comparisons are generated entirely by the front end, which may replace
            // RegDest.
            FrontEnd.CodeStringCompare( op, tc, Reg1, Reg2, ref RegDest );
            break;
          }
          {
            // cmp Reg1, Reg2
            uint opcode = MakeEmptyInstruction( SA_COP_AL );
            opcode |= Reg1.Num << 16;
            opcode |= Reg2.Num;
            opcode |= 0x1500000; // cmp
            AppendInstruction( opcode );

            byte regcond1 = 0, regcond2 = 0;
            // For both the plain and the U-prefixed operators, the choice between signed and
            // unsigned conditions follows Adapter.IsSigned(tc).
            switch ( op )
            {
              case Operator.CmpEQ:
              case Operator.UCmpEQ:
                regcond1 = SA_COP_EQ;
                regcond2 = SA_COP_NE;
                break;
              case Operator.CmpNE:
              case Operator.UCmpNE:
                regcond1 = SA_COP_NE;
                regcond2 = SA_COP_EQ;
                break;
              case Operator.CmpGT:
              case Operator.UCmpGT:
                if ( !Adapter.IsSigned( tc ) )
                {
                  regcond1 = SA_COP_HI;
                  regcond2 = SA_COP_LS;
                }
                else
                {
                  regcond1 = SA_COP_GT;
                  regcond2 = SA_COP_LE;
                }
                break;
              case Operator.CmpGE:
              case Operator.UCmpGE:
                if ( !Adapter.IsSigned( tc ) )
                {
                  regcond1 = SA_COP_HS;
                  regcond2 = SA_COP_LO;
                }
                else
                {
                  regcond1 = SA_COP_GE;
                  regcond2 = SA_COP_LT;
                }
                break;
              case Operator.CmpLT:
              case Operator.UCmpLT:
                if ( !Adapter.IsSigned( tc ) )
                {
                  regcond1 = SA_COP_LO;
                  regcond2 = SA_COP_HS;
                }
                else
                {
                  regcond1 = SA_COP_LT;
                  regcond2 = SA_COP_GE;
                }
                break;
              case Operator.CmpLE:
              case Operator.UCmpLE:
                if ( !Adapter.IsSigned( tc ) )
                {
                  regcond1 = SA_COP_LS;
                  regcond2 = SA_COP_HI;
                }
                else
                {
                  regcond1 = SA_COP_LE;
                  regcond2 = SA_COP_GT;
                }
                break;
            }
            // mov<cond1> RegDest, #1
            opcode = MakeEmptyInstruction( regcond1 );
            opcode |= RegDest.Num << 12;
            opcode |= 0x3A00001;
            AppendInstruction( opcode );

            // mov<cond2> RegDest, #0
            opcode = MakeEmptyInstruction( regcond2 );
            opcode |= RegDest.Num << 12;
            opcode |= 0x3A00000;
            AppendInstruction( opcode );
          }
          break;
          #endregion

        default:
          Assert( false, "Operator not defined" );

          break;
      }
    }

    /// <summary>
    /// Tries to emit the operation with the constant l as an immediate. Returns true once code has
    /// been emitted. In the integer path every false return comes before any instruction is
    /// emitted.
    /// </summary>
    public bool CodeOperatorConst( Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst )
    {
      // Non-scalar types, and real types without an FPU, are not handled here.
      if ( !Adapter.IsScalar( tc ) || ( Adapter.IsReal( tc ) && !bFPU( tc ) ) )
        return false;

      // The emitted instruction always takes the register as its first operand, so a constant
      // first operand is only accepted for commutative operators.
      if ( bOp1IsConst && !Adapter.IsCommutative( op ) )
        return false;

      Int64Union u = new Int64Union();
      u.m_long = l;

      if ( Adapter.IsReal( tc ) )
      {
        // Real types are decided entirely by the FPU routine's result.
        if ( CodeFPUOperatorConst( op, tc, Reg1, u, RegDest, bOp1IsConst ) )
          return true;
        return false;
      }

      // Only values 0 through 0x7f are accepted. Read unsigned, a negative l is huge and is
      // rejected: -1 fails while 100 passes. An accepted value fits the 8-bit immediate with zero
      // rotation.
      if ( u.m_ulong > 0x7f )
        return false;

      // LType values return false in every case below.
      bool islinttype = Adapter.IsLType( tc );
      byte c = u.m_byte0;
      switch ( op )
      {
        case Operator.Add:
        case Operator.Sub:
        case Operator.AddOF:
        case Operator.SubOF:
          #region Add, Sub
          if ( islinttype )
            return false;

          {
            uint opcode = MakeEmptyInstruction( SA_COP_AL );
            opcode |= RegDest.Num << 12;
            opcode |= Reg1.Num << 16;
            opcode |= (uint)c;

            uint lOpcode = 0;
            switch ( op )
            {
              case Operator.Add:
              case Operator.AddOF:
                lOpcode = (uint)0x2800000L;
                break;
              case Operator.Sub:
              case Operator.SubOF:
                lOpcode = (uint)0x2400000L;
                break;
              default:
                Assert( false, "Unknown operator" );
                break;
            }
            opcode |= (uint)lOpcode;
            AppendInstruction( opcode );
          }
          return true;

          #endregion

        case Operator.Shr:
        case Operator.Shl:
          #region Shl, Shr
          // Shift amounts above 31 are refused.
          if ( c > 31 || islinttype )
            return false;

          // A zero count becomes a plain move, because in ARM immediate shifts LSR #0 and ASR #0
          // encode a shift by 32.
          if ( c == 0 )
          {
            CodeMove( Reg1, RegDest );
            return true;
          }

          {
            uint opcode = MakeEmptyInstruction( SA_COP_AL );
            opcode |= RegDest.Num << 12;
            opcode |= Reg1.Num;
            // The shift amount goes in bits 11-7 with bit 4 clear, which marks an immediate
            // amount. Bits 6-5 select LSL, ASR or LSR.
            opcode |= (uint)c << 7;
            uint lOpcode = 0;
            if ( op == Operator.Shl )
              lOpcode = (uint)0x1A00000L; // lsl
            else if ( Adapter.IsSigned( tc ) )
              lOpcode = (uint)0x1A00040L; // asr
            else
              lOpcode = (uint)0x1A00020L; // lsr
            opcode |= (uint)lOpcode;
            AppendInstruction( opcode );

            // After Shl only Int and SInt are sign-extended. Other narrow types are not masked on
            // this path.
            if ( op == Operator.Shl )
            {
              if ( tc == TypeClass.Int || tc == TypeClass.SInt )
                CodeSignExtend( RegDest, tc );
            }
          }
          return true;
          #endregion

        case Operator.Div:
        case Operator.Mod:
        case Operator.DivOF:
        case Operator.Mul:
        case Operator.Not:
          // No immediate form is generated for these, so the caller gets false.
          return false;

        case Operator.And:
        case Operator.BoolAnd:
        case Operator.Or:
        case Operator.BoolOr:
        case Operator.Xor:
        case Operator.BoolXor:
          #region And, Or, Xor
          {
            if ( islinttype )
              return false;


            uint opcode = MakeEmptyInstruction( SA_COP_AL );
            opcode |= RegDest.Num << 12;
            opcode |= Reg1.Num << 16;
            opcode |= (uint)c;
            uint lOpcode = 0;
            switch ( op )
            {
              case Operator.And:
              case Operator.BoolAnd:
                lOpcode = (uint)0x2000000L;
                break;
              case Operator.Or:
              case Operator.BoolOr:
                lOpcode = (uint)0x3800000L;
                break;
              case Operator.Xor:
              case Operator.BoolXor:
                lOpcode = (uint)0x2200000L;
                break;
              default:
                Assert( false, "Unknown operator" );
                break;
            }
            opcode |= (uint)lOpcode;
            AppendInstruction( opcode );

          }
          return true;
          #endregion

        case Operator.Load:
        case Operator.AdrCall:
        case Operator.Min:
        case Operator.Max:
          // These operators have no constant form here.
          return false;

        case Operator.CmpGT:
        case Operator.CmpLE:
        case Operator.CmpLT:
        case Operator.CmpGE:
        case Operator.CmpEQ:
        case Operator.CmpNE:
        case Operator.UCmpGT:
        case Operator.UCmpLE:
        case Operator.UCmpLT:
        case Operator.UCmpGE:
        case Operator.UCmpEQ:
        case Operator.UCmpNE:
          #region Cmp
          if ( islinttype )
            return false;
          {
            uint opcode = MakeEmptyInstruction( SA_COP_AL );
            opcode |= Reg1.Num << 16;
            opcode |= (uint)c;
            // 0x3500000 is CMP with an immediate and the S bit. The flags it sets drive the same
            // complementary 1/0 move pair as in the register version.
            opcode |= 0x3500000; // cmp
            AppendInstruction( opcode );

            byte regcond1 = 0, regcond2 = 0;
            switch ( op )
            {
              case Operator.CmpEQ:
              case Operator.UCmpEQ:
                regcond1 = SA_COP_EQ;
                regcond2 = SA_COP_NE;
                break;
              case Operator.CmpNE:
              case Operator.UCmpNE:
                regcond1 = SA_COP_NE;
                regcond2 = SA_COP_EQ;
                break;
              case Operator.CmpGT:
              case Operator.UCmpGT:
                if ( !Adapter.IsSigned( tc ) )
                {
                  regcond1 = SA_COP_HI;
                  regcond2 = SA_COP_LS;
                }
                else
                {
                  regcond1 = SA_COP_GT;
                  regcond2 = SA_COP_LE;
                }
                break;
              case Operator.CmpGE:
              case Operator.UCmpGE:
                if ( !Adapter.IsSigned( tc ) )
                {
                  regcond1 = SA_COP_HS;
                  regcond2 = SA_COP_LO;
                }
                else
                {
                  regcond1 = SA_COP_GE;
                  regcond2 = SA_COP_LT;
                }
                break;

              case Operator.UCmpLT:
              case Operator.CmpLT:
                if ( !Adapter.IsSigned( tc ) )
                {
                  regcond1 = SA_COP_LO;
                  regcond2 = SA_COP_HS;
                }
                else
                {
                  regcond1 = SA_COP_LT;
                  regcond2 = SA_COP_GE;
                }
                break;
              case Operator.UCmpLE:
              case Operator.CmpLE:
                if ( !Adapter.IsSigned( tc ) )
                {
                  regcond1 = SA_COP_LS;
                  regcond2 = SA_COP_HI;
                }
                else
                {
                  regcond1 = SA_COP_LE;
                  regcond2 = SA_COP_GT;
                }
                break;
            }
            opcode = MakeEmptyInstruction( regcond1 );
            opcode |= RegDest.Num << 12;
            opcode |= 0x3A00001;
            AppendInstruction( opcode );

            opcode = MakeEmptyInstruction( regcond2 );
            opcode |= RegDest.Num << 12;
            opcode |= 0x3A00000;
            AppendInstruction( opcode );

          }
          return true;
          #endregion
      }
      // Any operator not listed above falls through to false without emitting code.
      return false;
    }

    #endregion
  }
  #endregion
}
