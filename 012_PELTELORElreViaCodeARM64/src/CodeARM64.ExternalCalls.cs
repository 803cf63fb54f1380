using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeARM64
{
    /// <summary>
    /// Code generator for ARM V8 RISC processors.
    /// </summary>
    public partial class CodeARM64 : IRiscBackEnd12, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IRiscBackEndExceptionInfo, IRiscBackEndVectorUnit
    {
        #region IRiscBackEnd5

        /// <summary>Determines whether the given conversion requires a call to a runtime function.</summary>
        /// <returns>True, if conversion can't be performed without calling a runtime support function.</returns>
        /// <param name="conv">The conversion expression to evaluate</param>
        /// <param name="stFunctionName">The name of the support function required, if conversion cannot be performed natively.</param>
        /// <param name="tcWithType">The type class, with which the support function needs to be called.</param>
        public bool NeedsExternalFunctionCall( IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType )
        {
            TypeClass from = conv.From;
            TypeClass to = conv.To;

            // Equal types return before the outputs are reset, so stFunctionName and tcWithType
            // keep whatever the caller passed in.
            if( from == to )
                return false;

            // Reset both outputs once a conversion is actually possible. Paths that still return
            // false after this leave them empty and NONE.
            stFunctionName = string.Empty;
            tcWithType = TypeClass.NONE;

            switch( from )
            {
                case TypeClass.STRING:

                    switch( to )
                    {
                        case TypeClass.REAL: stFunctionName = CGConstants.string_to_real32; return true;
                        case TypeClass.LREAL: stFunctionName = CGConstants.string_to_real64; return true;
                        case TypeClass.WSTRING: stFunctionName = CGConstants.string_to_wstring; return true;

                        // convert to 64-bit types
                        case TypeClass.LWORD:
                        case TypeClass.LINT:
                        case TypeClass.ULINT:
                        case TypeClass.LTIME:
                        case TypeClass.LDATE:
                        case TypeClass.LDATEANDTIME:
                        case TypeClass.LTIMEOFDAY:
                            // The 64-bit target list must match the one in the WSTRING and
                            // to-string branches, so each type picks the same helper width in
                            // every direction.
                            tcWithType = to; stFunctionName = CGConstants.string_to_any64; return true;

                        // convert to other types
                        default:
                            // Every non-64-bit target that is not REAL, LREAL or WSTRING shares
                            // the 32-bit helper. tcWithType tells it which type to produce.
                            tcWithType = to; stFunctionName = CGConstants.string_to_any32; return true;
                    }

                case TypeClass.WSTRING:

                    switch( to )
                    {
                        case TypeClass.REAL: stFunctionName = CGConstants.wstring_to_real32; return true;
                        case TypeClass.LREAL: stFunctionName = CGConstants.wstring_to_real64; return true;
                        case TypeClass.STRING: stFunctionName = CGConstants.wstring_to_string; return true;

                        // convert to 64-bit types
                        case TypeClass.LWORD:
                        case TypeClass.LINT:
                        case TypeClass.ULINT:
                        case TypeClass.LTIME:
                        case TypeClass.LDATE:
                        case TypeClass.LDATEANDTIME:
                        case TypeClass.LTIMEOFDAY:
                            tcWithType = to; stFunctionName = CGConstants.wstring_to_any64; return true;

                        // convert to other types
                        default:
                            tcWithType = to; stFunctionName = CGConstants.wstring_to_any32; return true;
                    }

                default:

                    switch( to )
                    {
                        // The source is neither STRING nor WSTRING here, so any conversion into a
                        // string type always needs a helper.
                        case TypeClass.STRING:
                            switch( from )
                            {
                                // convert from REAL
                                case TypeClass.REAL: tcWithType = from; stFunctionName = CGConstants.new_real32_to_string; return true;

                                // convert from LREAL
                                case TypeClass.LREAL: tcWithType = from; stFunctionName = CGConstants.real64_to_string; return true;

                                // convert from 64-bit types
                                case TypeClass.LWORD:
                                case TypeClass.LINT:
                                case TypeClass.ULINT:
                                case TypeClass.LTIME:
                                case TypeClass.LDATE:
                                case TypeClass.LDATEANDTIME:
                                case TypeClass.LTIMEOFDAY:
                                    tcWithType = from; stFunctionName = CGConstants.any64_to_string; return true;

                                // convert from other types
                                default:
                                    tcWithType = from; stFunctionName = CGConstants.any32_to_string; return true;
                            }

                        case TypeClass.WSTRING:
                            switch( from )
                            {
                                // convert from REAL
                                case TypeClass.REAL: tcWithType = from; stFunctionName = CGConstants.new_real32_to_wstring; return true;

                                // convert from LREAL
                                case TypeClass.LREAL: tcWithType = from; stFunctionName = CGConstants.real64_to_wstring; return true;

                                // convert from 64-bit types
                                case TypeClass.LWORD:
                                case TypeClass.LINT:
                                case TypeClass.ULINT:
                                case TypeClass.LTIME:
                                case TypeClass.LDATE:
                                case TypeClass.LDATEANDTIME:
                                case TypeClass.LTIMEOFDAY:
                                    tcWithType = from; stFunctionName = CGConstants.any64_to_wstring; return true;

                                // convert from other types
                                default:
                                    tcWithType = from; stFunctionName = CGConstants.any32_to_wstring; return true;
                            }

                        default:

                            // REAL to a signed integer is not routed here and stays native. Only
                            // targets that are neither real nor signed need the runtime helper.
                            if( from == TypeClass.REAL && !IsReal( to ) && !IsSigned( to ) )
                            {
                                // convert from REAL to whatever
                                if( IsLInteger( to ) )
                                {
                                    // convert to 64-bit types
                                    tcWithType = to == TypeClass.LTIME || to == TypeClass.LDATE || to == TypeClass.LDATEANDTIME || to == TypeClass.LTIMEOFDAY ? TypeClass.LWORD : to;
                                    // The helper receives LTIME, LDATE, LDATEANDTIME and
                                    // LTIMEOFDAY as LWORD, set on the line above. Other 64-bit
                                    // integers pass through unchanged.
                                    stFunctionName = CGConstants.real32_to_any64;
                                }
                                else
                                {
                                    // convert to other types
                                    tcWithType = to;
                                    stFunctionName = CGConstants.real32_to_any32;
                                }
                                return true;
                            }
                            else if( from == TypeClass.LREAL && !IsReal( to ) && !IsSigned( to ) )
                            {
                                // convert from LREAL to whatever
                                if( IsLInteger( to ) )
                                {
                                    // convert to 64-bit types
                                    tcWithType = to == TypeClass.LTIME || to == TypeClass.LDATE || to == TypeClass.LDATEANDTIME || to == TypeClass.LTIMEOFDAY ? TypeClass.LWORD : to;
                                    // Same mapping as the REAL branch: the 64-bit time and date
                                    // targets are handed to the helper as LWORD.
                                    stFunctionName = CGConstants.real64_to_any64;
                                }
                                else
                                {
                                    // convert to other types
                                    tcWithType = to;
                                    stFunctionName = CGConstants.real64_to_any32;
                                }
                                return true;
                            }
                            else if( ( from == TypeClass.LWORD || from == TypeClass.LINT || from == TypeClass.ULINT || from == TypeClass.LTIME ) &&
                                to == TypeClass.TIMEOFDAY )
                            {
                                // convert some 64-bit types to time of day
                                tcWithType = to;
                                // Only these four 64-bit sources convert to TIMEOFDAY through a
                                // helper. It is the int64 to 32-bit helper, called with the
                                // TIMEOFDAY type.
                                stFunctionName = CGConstants.int64_to_any32;
                                return true;
                            }

                            // don't handle the conversion in the backend
                            break;
                    }

                    // All remaining conversions, including any source to a signed integer or
                    // between real types, fall through to false and are generated inline.
                    break;
            }

            return false;
        }

        /// <summary>Determines whether the given operator expression requires a call to a runtime function.</summary>
        /// <returns>True, if operation can't be performed without calling a runtime support function.</returns>
        /// <param name="op">The expression to evaluate.</param>
        /// <param name="tcOperator">The type class of the operator as determined by the WORD level checker.</param>
        /// <param name="stFunctionName">The name of the support function required, if operation can not be performed natively.</param>
        /// <param name="tcWithType">The type class, with which the support function needs to be called.</param>
        public bool NeedsExternalFunctionCall( IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType )
        {
            // Only tcWithType is reset. On a false return stFunctionName keeps the caller's value.
            tcWithType = TypeClass.NONE;

            // Time literal suffixes always go through a runtime helper, whatever the operand
            // types.
            if( op.Code == Operator.UNARY_TIME_SUFFIX )
            {
                stFunctionName = CGConstants.get_time;
                return true;
            }
            if( op.Code == Operator.UNARY_LTIME_SUFFIX || op.Code == Operator.UNARY_LTIME_OF_DAY_SUFFIX )
            {
                stFunctionName = CGConstants.get_ltime;
                return true;
            }

            // Unary plus never needs code, so it returns before the division and real-math checks.
            if( op.Code == Operator.NUMERIC_SIGN_PLUS )
                return false;

            bool bDiv = op.Code == Operator.Div || op.Code == Operator.DivAssign;

            // Integer division goes external only when m_bDIVExternal is set. The helper is chosen
            // by signedness and width, for example ULINT gives uint64_div and INT gives int32_div.
            if( bDiv && m_bDIVExternal && !Adapter.IsReal( tcOperator ) )
            {
                bool bSigned = Adapter.IsSigned( tcOperator );

                if( Adapter.IsLInteger( tcOperator ) )
                {
                    if( bSigned )
                        stFunctionName = CGConstants.int64_div;
                    else
                        stFunctionName = CGConstants.uint64_div;
                }
                else
                {
                    if( bSigned )
                        stFunctionName = CGConstants.int32_div;
                    else
                        stFunctionName = CGConstants.uint32_div;
                }
                return true;
            }

            // Real division is governed separately by m_bFDIVExternal. Every real type except
            // LREAL uses the 32-bit helper.
            if( bDiv && m_bFDIVExternal && Adapter.IsReal( tcOperator ) )
            {
                if( tcOperator == TypeClass.LREAL )
                    stFunctionName = CGConstants.real64_div;
                else
                    stFunctionName = CGConstants.real32_div;

                return true;
            }

            // The checks below read Operands[0] without a length check, so every operator reaching
            // this point must have at least one operand.
            int nCount = op.Operands.Length;

            // With a BOOL operator type the result type says nothing about the operands. For
            // two-operand operators both operand types are inspected instead.
            bool bPlus = tcOperator == TypeClass.BOOL;
            // The 64-bit helper is chosen when the operator or the first operand is LREAL, even if
            // the other side is REAL. Example: REAL operator with an LREAL first operand gives
            // real64_sin.
            bool bReal64 =
                tcOperator == TypeClass.LREAL ||
                op.Operands[0].Type.DeRefType.Class == TypeClass.LREAL ||
                ( bPlus && nCount == 2 && ( op.Operands[0].Type.DeRefType.Class == TypeClass.LREAL || op.Operands[1].Type.DeRefType.Class == TypeClass.LREAL ) );

            // Handle non-native operations
            if( IsReal( tcOperator ) ||
                IsReal( op.Operands[0].Type.DeRefType.Class ) ||
                bPlus && nCount == 2 && ( IsReal( op.Operands[0].Type.DeRefType.Class ) || IsReal( op.Operands[1].Type.DeRefType.Class ) ) )
            {

                // Only these transcendental functions are external. Any other real operator
                // returns false below and is generated inline.
                switch( op.Code )
                {
                    case Operator.FNC_TAN:
                        if( bReal64 ) stFunctionName = CGConstants.real64_tan; else stFunctionName = CGConstants.real32_tan;
                        return true;
                    case Operator.FNC_TAN_ARC:
                        if( bReal64 ) stFunctionName = CGConstants.real64_atan; else stFunctionName = CGConstants.real32_atan;
                        return true;
                    case Operator.FNC_ARC_SIN:
                        if( bReal64 ) stFunctionName = CGConstants.real64_asin; else stFunctionName = CGConstants.real32_asin;
                        return true;
                    case Operator.FNC_ARC_COS:
                        if( bReal64 ) stFunctionName = CGConstants.real64_acos; else stFunctionName = CGConstants.real32_acos;
                        return true;

                    case Operator.FNC_LN:
                        if( bReal64 ) stFunctionName = CGConstants.real64_ln; else stFunctionName = CGConstants.real32_ln;
                        return true;
                    case Operator.FNC_LOG:
                        if( bReal64 ) stFunctionName = CGConstants.real64_log; else stFunctionName = CGConstants.real32_log;
                        return true;
                    case Operator.FNC_EXP:
                        if( bReal64 ) stFunctionName = CGConstants.real64_exp; else stFunctionName = CGConstants.real32_exp;
                        return true;
                    case Operator.FNC_EXPT:
                        if( bReal64 ) stFunctionName = CGConstants.real64_expt; else stFunctionName = CGConstants.real32_expt;
                        return true;

                    case Operator.FNC_SIN:
                        if( bReal64 ) stFunctionName = CGConstants.real64_sin; else stFunctionName = CGConstants.real32_sin;
                        return true;
                    case Operator.FNC_COS:
                        if( bReal64 ) stFunctionName = CGConstants.real64_cos; else stFunctionName = CGConstants.real32_cos;
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Indicates whether the target supports the set next statement operation.
        /// </summary>
        public bool SupportSetNextStatement { get { return true; } }

        /// <summary>
        /// Return the register used for implementing floating point types.
        /// </summary>
        public int FloatingGPRegister { get { return (int)R_GP.Num; } }

        /// <summary>
        /// Determines whether the given type requires a call to an atomic access function.
        /// </summary>
        /// <returns>True, if atomic access is not natively supported.</returns>
        /// <param name="tc">The type to test.</param>
        /// <param name="bWrite">Specifies whether the access is a write access (otherwise it is a read access).</param>
        public bool NeedsAtomicAccessCall( TypeClass tc, bool bWrite )
        {
            // Atomic access never needs a helper call on this target, for any type and for both
            // reads and writes.
            return false;
        }

        /// <summary>
        /// Return the code generator target property states
        /// </summary>
        /// <param name="cgpProperty">Target property</param>
        /// <returns>true if property is defined</returns>
        public bool GetProperty( CodegeneratorProperties cgpProperty )
        {
            switch( cgpProperty )
            {
                case CodegeneratorProperties.cgp_bIS_RISC:
                    return true;
                case CodegeneratorProperties.cgp_OPT_bGENERATE_NECESSARY_EXPORTS:
                    return false;
                case CodegeneratorProperties.cgp_bNEEDS_INPUT_INVERSION_OUTPUT_COPY:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Generate the code to extend the given register to 32 bits.</summary>
        /// <param name="tc">The type associated with the register.</param>
        /// <param name="reg">The register.</param>
        public void CodeExtendRegister( TypeClass tc, IRegister reg )
        {
            // Despite the method name, the register is widened all the way to 64 bits: first to
            // 32, then to 64, signed or zero-filled according to tc.
            if( IsSigned( tc ) )
            {
                CodeSignExtendTo32Bit( reg, tc );
                CodeSignExtendTo64Bit( reg );
            }
            else
            {
                CodeZeroExtendTo32Bit( reg, tc );
                CodeZeroExtendTo64Bit( reg, tc );
            }
        }

        /// <summary>Generate code for an external function call.</summary>
        /// <returns>The result register or null, if code was not generated.</returns>
        /// <param name="call">The call expression calling the given signature.</param>
        /// <param name="signToCall">The signature that would be called if not for this function to override the call.</param>
        /// <param name="expCallTarget">The expression to be called.</param>
        public IRegister GenerateExternalFunctionCall( ICallExpression call, ISignature signToCall, IExpression expCallTarget )
        {
            // Native function calls are unsupported. The assert fires and null signals that no
            // code was generated.
            Assert( false, "Native function calls are not implemented!" );
            return null;
        }

        /// <summary>Generate code for a sequence of nop operations.</summary>
        /// <param name="nSizeBytes">Size of the code in Bytes.</param>
        public void CodeNops( int nSizeBytes )
        {
            // ARM: nop : 0xD503201F
            // -1 means just one instruction regardless of size
            if( nSizeBytes < 0 )
            {
                // Any negative size, not only -1, emits exactly one nop.
                AppendInstruction( 0xD503_201F );
            }
            else
            {
                // The byte count is divided by the 4-byte instruction size and any remainder is
                // dropped. Example: 10 bytes gives 2 nops, 3 bytes gives none.
                int nCount = nSizeBytes / 4;
                for( int i = 0; i < nCount; i++ )
                {
                    AppendInstruction( 0xD503_201F );
                }
            }
        }


        /// <summary>Returns the size and placement of an external VAR_INPUT variable in bytes.</summary>
        /// <returns>Size of the external variable in bytes.</returns>
        /// <param name="iIndexInput">Index of the VAR_INPUT in symbol table.</param>
        /// <param name="varInput">The variable to get the info for.</param>
        public int GetExternalInputSize( int iIndexInput, IVariable varInput )
        {
            // ARM always uses 64-bit register copies
            return 8;
        }

        /// <summary>Aligns all external VAR_INPUTs at bit positions that are a multiple of the return value.</summary>
        /// <returns>The memory alignment of external VAR_INPUTs in bits.</returns>
        /// <param name="type">The type for which the support function was called.</param>
        public int GetExternalInputGranularity( IType type )
        {
            return 8;
        }

        /// <summary>Identifies whether FPU support is available.</summary>
        /// <remarks>FPU support is required for floating point operations.</remarks>
        public bool FPUSupport { get { return true; } }

        /// <summary>Prepare a native function call (for example, mask registers).</summary>
        public object PrepareCall( bool bExternal )
        {
            // A null return makes FinishCall do nothing, so external calls get no save or restore
            // from this side.
            if( bExternal )         // Native calls should save and restore all registers themselves
                return null;

            CallInfo ci = new CallInfo();

            // Push GP registers in use (every register except callee saved)
            foreach( IRegister reg in RegMan.GetRegisterList( RegisterType.GP ) )
            {
                if( reg.Usage <= 0 )
                    continue;       // Not in use
                // Callee-saved registers are left to the callee. Only live caller-saved registers
                // are pushed.
                if( IsCalleeSavedRegister( reg ) )
                    continue;

                if( ci._regListGP == null )
                    ci._regListGP = new List<IRegister>();
                ci._regListGP.Add( reg );
            }

            // Push FP registers in use (every register except callee saved)
            foreach( IRegister reg in RegMan.GetRegisterList( RegisterType.FP ) )
            {
                if( reg.Usage <= 0 )
                    continue;       // Not in use
                if( IsCalleeSavedRegister( reg ) )
                    continue;

                if( ci._regListFPU == null )
                    ci._regListFPU = new List<IRegister>();
                ci._regListFPU.Add( reg );
            }

            // ARM: Push registers in pairs (unless the last one is ungrouped)
            if( ci._regListGP != null )
                CodePush( ci._regListGP.ToArray() );
            // GP registers are pushed before FP. FinishCall must pop in the reverse order, FP
            // first.
            if( ci._regListFPU != null )
                CodePush( ci._regListFPU.ToArray() );

            return ci;
        }

        /// <summary>Finish a native function call (for example, restore mask registers).</summary>
        public void FinishCall( bool bExternal, object oSavedRegs )
        {
            if( oSavedRegs == null )
                return;

            // Restore mirrors PrepareCall: FP list first, then GP. CodePop walks each list
            // backwards so the pairing matches the push.
            CallInfo ci = oSavedRegs as CallInfo;

            // Pop registers
            if( ci._regListFPU != null )
                CodePop( ci._regListFPU.ToArray() );
            if( ci._regListGP != null )
                CodePop( ci._regListGP.ToArray() );
        }

        #endregion

        #region Code generation utilities

        /// <summary>
        /// Returns the number of bytes recorded for the pushes. A single register still counts 16
        /// bytes, and an FP pair is counted as 32 rather than 16.
        /// </summary>
        private int CodePrologPush( MultipleInstructionEntry mie, params IRegister[] regs )
        {
            if( regs.Length == 0 )
                return 0;
            RegisterType rt = regs[0].Type;

            int nSize = 0;

            // Make as many STPs as possible
            for( int i = 0; i < regs.Length; )
            {
                Assert( regs[i].Type == rt, "Invalid register type" );

                // Registers are paired from the front. An odd count leaves the last register to be
                // stored alone with a 16-byte pre-decrement.
                if( i < regs.Length - 1 )
                {
                    Assert( regs[i + 1].Type == rt, "Invalid register type" );

                    // STP D/X<n1>,D/X<n2>,[SP,#-16]!
                    mie.AddInstruction( MakePushRegisterPair( regs[i], regs[i + 1] ) );
                    nSize += 16;
                    if( rt == RegisterType.FP )
                        nSize += 16;

                    i += 2;     // Consumed two registers
                }
                else
                {
                    // STR D/X<n1>,[SP,#-16]!
                    mie.AddInstruction( MakePushRegister( regs[i] ) );
                    // One register takes a full 16-byte slot, so SP moves in 16-byte steps
                    // whatever the count.
                    nSize += 16;

                    i++;
                }
            }

            return nSize;
        }

        /// <summary>
        /// Same pairing as CodePrologPush, but appended directly and tracked through
        /// RecordCodegenStack.
        /// </summary>
        private void CodePush( params IRegister[] regs )
        {
            if( regs.Length == 0 )
                return;
            RegisterType rt = regs[0].Type;

            // Make as many STPs as possible
            for( int i = 0; i < regs.Length; )
            {
                Assert( regs[i].Type == rt, "Invalid register type" );

                if( i < regs.Length - 1 )
                {
                    Assert( regs[i + 1].Type == rt, "Invalid register type" );

                    // STP D/X<n1>,D/X<n2>,[SP,#-16]!
                    AppendInstruction( MakePushRegisterPair( regs[i], regs[i + 1] ) );
                    RecordCodegenStack( 16 );
                    // FP pairs record 16 extra bytes, matching the FP handling in CodePop. Both
                    // sides must change together or the stack tracking drifts.
                    if( rt == RegisterType.FP )
                        RecordCodegenStack( 16 );

                    i += 2;     // Consumed two registers
                }
                else
                {
                    // STR D/X<n1>,[SP,#-16]!
                    AppendInstruction( MakePushRegister( regs[i] ) );
                    RecordCodegenStack( 16 );

                    i++;
                }
            }
        }

        /// <summary>
        /// Pops run from the end of the list to undo CodePush. Example with 5 registers: pop 4
        /// alone, then pair (2,3), then pair (0,1).
        /// </summary>
        private void CodePop( params IRegister[] regs )
        {
            if( regs.Length == 0 )
                return;
            RegisterType rt = regs[0].Type;

            for( int i = regs.Length; i > 0; )
            {
                Assert( regs[i - 1].Type == rt, "Invalid register type" );

                // An odd remaining count means the trailing register was pushed alone, so it is
                // popped singly first. After that the count is even and only pairs remain.
                if( ( i % 2 ) == 0 )
                {
                    Assert( regs[i - 2].Type == rt, "Invalid register type" );

                    AppendInstruction( xMakePopRegisterPair( regs[i - 2], regs[i - 1] ) );
                    RecordCodegenStack( -16 );
                    if( rt == RegisterType.FP )
                        RecordCodegenStack( -16 );

                    i -= 2;     // Consumed two registers
                }
                else
                {
                    AppendInstruction( xMakePopRegister( regs[i - 1] ) );
                    RecordCodegenStack( -16 );

                    i--;
                }
            }
        }

        private void CodeReturn( IRegister reg )
        {
            // Fixed RET encoding with the Rn field left clear; SetRn inserts the return-address
            // register.
            uint uiInstruction = 0xD65F_0000; // RET { <Xn> }
            SetRn( ref uiInstruction, reg );

            AppendInstruction( uiInstruction );
        }

        /// <summary>
        /// Keeps the peak stack depth; the negative amounts recorded by pops only lower the current
        /// depth.
        /// </summary>
        private void RecordCodegenStack( int nStack )
        {
            _nCodegenStack += nStack;
            if( _nCodegenStack > _nMaxCodegenStack )
                _nMaxCodegenStack = _nCodegenStack;
        }

        private void AppendInstruction( uint uiInstruction, uint uiSpaceRequired = 0 )
        {
            AppendInstructionEntry( new Instruction( uiInstruction ), uiSpaceRequired );
        }

        private void AppendInstruction( BranchInstruction instr )
        {
            AppendInstructionEntry( instr );
        }

        private void AppendInstruction( MultipleInstructionEntry instr )
        {
            AppendInstructionEntry( instr );
        }

        private void AppendInstruction( LoadPCRelativeInstruction instr )
        {
            // Reserve one more instruction slot, so a constant table due right here is emitted
            // before this load instead of after it.
            AppendInstructionEntry( instr, 4 );       // In case the constant table has to be placed directly after
        }

        private int AppendInstructionEntry( IRiscCompiledCodeEntry cce, uint uiSpaceRequired )
        {
            return AppendInstructionAndCheckConstantTable( cce, uiSpaceRequired );
        }

        private int AppendInstructionEntry( IRiscCompiledCodeEntry cce )
        {
            return AppendInstructionAndCheckConstantTable( cce, 0 );
        }

        private void AppendStringConstant( StringConstantEntry constant )
        {
            Code.AppendEntry( constant );
        }

        private void AppendJumpTable( JumpTable jt )
        {
            Code.AppendEntry( jt );
        }

        private int AppendInstructionAndCheckConstantTable( IRiscCompiledCodeEntry cce, uint uiSpaceRequired )
        {
            // Constant tables are only flushed inline on this version path. Otherwise no check is
            // made here.
            if( bVersionGreaterEqualV351700 )
            {
                NewConstantTable ct = CurrentConstantTable as NewConstantTable;
                if( ct.Count > 0 )
                {
                    // The 4 bytes are room for the branch that jumps over the table when it has to
                    // be emitted mid-code.
                    uiSpaceRequired += 4;       // Need room for a branch to jump across the constant table, if necessary
                    // Flush once the new entry would reach the table's start offset, so the table
                    // is emitted before the entry is appended. An empty table is never flushed.
                    if( Code.CurrentOffset + uiSpaceRequired >= ct.StartOffset )
                    {
                        // Append the current constant table before the instruction
                        AppendConstantTable( true );
                    }
                }
            }

            return Code.AppendEntry( cce );
        }

        private int AppendConstantTable( bool bAddJump )
        {
            // The table being emitted is captured first, because a new current table is added at
            // the end of this method.
            IConstantTable ctCurrent = CurrentConstantTable;
            int index = -1;

            if( bAddJump )
            {
                // Jump around the constant table
                string labelAfterTable = Adapter.MakeUniqueLabel( "End_Constant_Table" );
                // Execution must skip the table data. The branch targets the label, which is
                // defined only after the table is appended.
                Code.AppendEntry( new BranchInstruction( Operator.BRANCH ) );
                Code.UseLabel( labelAfterTable );
                index = Code.AppendEntry( ctCurrent );
                DefineLabel( labelAfterTable );
            }
            else
                index = Code.AppendEntry( ctCurrent );

            // register the position of the constant table in the code
            ctCurrent.InstructionIndex = index;

            // Add a new constant table with its own start offset
            _constantTables.Add( new NewConstantTable( CalculateConstantTableStartOffset() ) );

            return index;
        }
        #endregion

        #region IRiscBackEndExceptionInfo
        public int VectorRegisterSize { get { return 16; } }

        public int VectorAlignment { get { return 8; } }
        /// <summary>
        /// A 16-byte register holds 2 LREAL or 4 REAL lanes. Any other type returns 0, meaning it
        /// is not supported.
        /// </summary>
        public int VectorRegisterElements( TypeClass tc )
        {
            if( tc == TypeClass.LREAL )
                return 2;
            if( tc == TypeClass.REAL )
                return 4;

            // Invalid type, not supported
            return 0;
        }
        #endregion

        #region IRegisterStackConstants

        /// <summary>
        /// Counts the register plus every partner chained behind it. A null register yields 0, a
        /// register without a partner yields 1.
        /// </summary>
        private static int GetRegCount( IRegister reg )
        {
            int count = 0;

            while( reg != null )
            {
                ++count;
                reg = reg.PartnerReg;
            }

            return count;
        }
        #endregion
    }
}
