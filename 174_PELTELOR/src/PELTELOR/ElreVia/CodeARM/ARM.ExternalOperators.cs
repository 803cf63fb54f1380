/*
 * Decides for the ARM back end whether an operator expression is lowered to a call of a runtime
 * helper, and which helper name to use. It first filters on the operator code, then classifies the
 * operands as real (32- or 64-bit) or 64-bit integer and picks a real32/real64 or int64/uint64
 * helper. The rest of the partial class supplies fixed layout values and the byte order, routes
 * comments, errors and failed asserts into the code entry list, and checks or builds 64-bit
 * register pairs. A pair is one register whose PartnerReg points at the other. The flags
 * bVersionGreaterEqualV3211 and bVersionGreaterEqualV35700 change how operand types are read and
 * how large the stack displacement is.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{
	#region BackEnd

	public partial class ARM : IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd,
						IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
	{
		/// <summary>
		/// Returns true and sets stFunctionName when a helper call is needed; false means no helper
		/// is chosen here. The first switch either returns at once or breaks into the type-based
		/// selection below, and operators it does not list also reach that selection.
		/// </summary>
		public bool NeedsExternalFunctionCall( IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType )
		{
			// No path in this method assigns tcWithType another value, so callers get T_MAX back
			// whatever the result.
			tcWithType = TypeClass.T_MAX;

			switch( op.Code )
			{
			case Operator.ADD:
			case Operator.SUB:
			case Operator.MUL:
			case Operator.ASG_ADD:
			case Operator.ASG_SUB:
			case Operator.ASG_MUL:
				// A 64-bit integer type (LType but not real) returns false here, so these
				// arithmetic operators never reach the 64-bit helper switch.
				if( Adapter.IsLType( tcOperator ) && !Adapter.IsReal( tcOperator ) ) // Always 64bit emulated, if required with 32bit type
				{
					return false;
				}
				break;

			case Operator.EQ:
			case Operator.NE:
			case Operator.LT:
			case Operator.LE:
			case Operator.GT:
			case Operator.GE:
			case Operator.EQ_TIME :
			case Operator.NE_TIME :
			case Operator.GT_TIME :
			case Operator.GE_TIME :
			case Operator.LT_TIME :
			case Operator.LE_TIME :
				// Comparisons test the first operand's type rather than tcOperator.
				TypeClass TypeOfFirstOperatorClass = TypeClass.T_MAX;
				// From the V3211 flag on, the operand type is dereferenced first, so a reference
				// is classified by the type it refers to; the same split recurs in every check
				// below.
				if ( bVersionGreaterEqualV3211)
				{
					TypeOfFirstOperatorClass = (op.Operands[0].Type.DeRefType as IType).Class;				
				}
				else
				{
					TypeOfFirstOperatorClass = (op.Operands[0].Type as IType).Class;
				}
					
				if( Adapter.IsLType( TypeOfFirstOperatorClass ) && !Adapter.IsReal( TypeOfFirstOperatorClass ) ) // Always 64bit emulated, if required with 32bit type
				{
					return false;
				}
				break;
			case Operator.TRUNC :
			case Operator.TAN :
			case Operator.ATAN :
			case Operator.ASIN :
			case Operator.ACOS :
			case Operator.LN :
			case Operator.LOG :
			case Operator.EXP :
			case Operator.ABS :
			case Operator.SIN :
			case Operator.COS :
			case Operator.SQRT :
				// 32/64 will be checked later! 
				break;
			// These operators only break, leaving the decision to the real and 64-bit checks
			// below.
			case Operator.SUB_TIME :
			case Operator.SUB_DT_TOD :
			case Operator.SUB_DT_TIME :

			case Operator.ADD_TIME :
			case Operator.ADD_DT_TIME :
			
			case Operator.MUL_TIME :
			case Operator.MUL_TIMEINT :

			case Operator.DIV_TIME :
			case Operator.DIV_TIMEINT :
			case Operator.LOCALOUT:
			case Operator.LOCALIN:
			case Operator.EQ_STRING :
			case Operator.NE_STRING :
			case Operator.LT_STRING :
			case Operator.LE_STRING :
			case Operator.GT_STRING :
			case Operator.GE_STRING :
			case Operator.READMEM_B :
				// NOT LOCAL 
			case Operator.POW_TIMEINT :
			case Operator.POW_TIME :
			case Operator.MOD_TIME :
				// SHIFT
			case Operator.ROR:
			case Operator.ROL:

			case Operator.SHR:
			case Operator.SHL:
				break;

			// Time reference operators return a fixed helper at once, without any type check.
			case Operator.LOCAL_TIME_REF:
				stFunctionName = CGConstants.get_ltime;
				return true;
			case Operator.NOW_REF:
				stFunctionName = CGConstants.get_time;
				return true;
			case Operator.LTIME_REF:
				stFunctionName = CGConstants.get_ltime;
				return true;


			case Operator.MOD:
			case Operator.DIV:
			case Operator.DIVINVERSE:

				// Real or 64-bit DIV and MOD break to the typed selection below. Only other types
				// reach the 32-bit helpers: a signed DIV gets int32_div, an unsigned MOD gets
				// uint32_mod.
				if( Adapter.IsLType( tcOperator ) || Adapter.IsReal( tcOperator ) ) // Always 64bit emulated, if required with 32bit type
				{
					break;
				}
			
				
				bool bIsOperand1Signed = Adapter.IsSigned( tcOperator );
				switch( op.Code )
				{
				case Operator.DIV:
				case Operator.DIVINVERSE:
					stFunctionName = CGConstants.uint32_div;
					if( bIsOperand1Signed )
					{
						stFunctionName = CGConstants.int32_div;
					}
					return true;
				case Operator.MOD:
					stFunctionName = CGConstants.uint32_mod;
					if( bIsOperand1Signed )
					{
						stFunctionName = CGConstants.int32_mod;
					}
					return true;
				}
				// Not reached for the three codes above; if it were, it records an internal error
				// and returns false.
				Assert( false, "" );
				return false;

				// no runtime function for all non time operators
			case Operator.SHL_TIMEINT :
			case Operator.DIV_TIMETIME :
			case Operator.MOD_TIMETIME :
			case Operator.ADD_TOD_TIME :
			case Operator.ADD_TIME_TOD :
			case Operator.ADD_DATE_TOD :
			case Operator.ADD_TOD_DATE :
			case Operator.ADD_DT_DATE :
			case Operator.ADD_DATE_DT :
			case Operator.SUB_DATE_DT :
			case Operator.SUB_TOD_TIME :
			case Operator.SUB_DATE_DATE :
			case Operator.SUB_DATE_TOD :
			case Operator.SUB_DT_DATE :
				return false;
			}

			int count = op.Operands.Length;
			// A BOOL operator type with two operands makes both operand types count, so comparing
			// an LREAL operand selects the LREAL path even though the operator type is BOOL.
			bool bNumRefType = (tcOperator  == TypeClass.T_BOOL );
			bool bIsOperand1String = false;
			if ( bVersionGreaterEqualV3211)
			{
				// bIsOperand1String is true whenever an LREAL is involved: the operator type, the
				// first operand, or either operand of a two-operand BOOL operator. Below it only
				// chooses the real64 helper over the real32 one.
				bIsOperand1String = (tcOperator == TypeClass.T_LREAL)
									|| (op.Operands[0].Type.DeRefType as IType).Class == TypeClass.T_LREAL
								|| (bNumRefType && count == 2 && ( (op.Operands[0].Type.DeRefType as IType).Class == TypeClass.T_LREAL || (op.Operands[1].Type.DeRefType as IType).Class == TypeClass.T_LREAL ));
			}
			else
			{
				bIsOperand1String = (tcOperator == TypeClass.T_LREAL)
									|| (op.Operands[0].Type as IType).Class == TypeClass.T_LREAL
								|| (bNumRefType && count == 2 && ((op.Operands[0].Type as IType).Class == TypeClass.T_LREAL || (op.Operands[1].Type as IType).Class == TypeClass.T_LREAL ));
			
			}
			
			bool bIsOperand1Real = false;
			if ( bVersionGreaterEqualV3211)
			{
				// Same three sources tested with IsReal; only when this holds does the real helper
				// switch run.
				bIsOperand1Real = Adapter.IsReal( tcOperator ) || Adapter.IsReal( (op.Operands[0].Type.DeRefType as IType).Class) ||
							   //Numref?
								 (bNumRefType && count == 2 && 
								  (Adapter.IsReal( (op.Operands[0].Type.DeRefType as IType).Class) || Adapter.IsReal( (op.Operands[1].Type.DeRefType as IType).Class)));
			}
			else
			{
				bIsOperand1Real = Adapter.IsReal( tcOperator ) || Adapter.IsReal( (op.Operands[0].Type as IType).Class) ||
							   //Numref?
								 (bNumRefType && count == 2 && 
								  (Adapter.IsReal( (op.Operands[0].Type as IType).Class) || Adapter.IsReal( (op.Operands[1].Type as IType).Class)));
				
			}

			// bHasFPU is asked for REAL and then replaced by the LREAL answer when an LREAL is
			// involved. A target whose FPU covers REAL but not LREAL therefore still gets real64
			// helpers for LREAL.
			bool bHasFPU = false;
			if( bIsOperand1Real )
				bHasFPU = bFPU( TypeClass.T_REAL );
			if( bIsOperand1String )
				bHasFPU = bFPU( TypeClass.T_LREAL );
			
			// In this switch, TRUNC, TAN, ATAN, ASIN, ACOS, LN, LOG, EXP, EXPT, SIN and COS always
			// get a helper, FPU or not. ABS, SQRT, the arithmetic and comparison operators, MIN,
			// MAX and LIMIT get one only without an FPU, and any other operator returns false.
			if( bIsOperand1Real )
			{
				switch( op.Code )
				{
				case Operator.TRUNC:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_trunc;
					else
						stFunctionName = CGConstants.real32_trunc;
					break;
				case Operator.TAN:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_tan;
					else
						stFunctionName = CGConstants.real32_tan;
					break;

				case Operator.ATAN:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_atan;
					else
						stFunctionName = CGConstants.real32_atan;
					break;
				
				case Operator.ASIN:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_asin;
					else
						stFunctionName = CGConstants.real32_asin;
					break;

				case Operator.ACOS:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_acos;
					else
						stFunctionName = CGConstants.real32_acos;
					break;
				
				case Operator.LN:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_ln;
					else
						stFunctionName = CGConstants.real32_ln;
					break;

				case Operator.LOG:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_log;
					else
						stFunctionName = CGConstants.real32_log;
					break;
				
				case Operator.EXP:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_exp;
					else
						stFunctionName = CGConstants.real32_exp;
					break;
		
				case Operator.EXPT:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_expt;
					else
						stFunctionName = CGConstants.real32_expt;
					break;
			
				case Operator.ABS:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_abs;
					else
						stFunctionName = CGConstants.real32_abs;
					break;

				case Operator.SIN:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_sin;
					else
						stFunctionName = CGConstants.real32_sin;
					break;

				case Operator.COS:
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_cos;
					else
						stFunctionName = CGConstants.real32_cos;
					break;
			
				case Operator.SQRT:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_sqrt;
					else
						stFunctionName = CGConstants.real32_sqrt;
					break;

				case Operator.SUB:
				case Operator.ASG_SUB:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_sub;
					else
						stFunctionName = CGConstants.real32_sub;
					break;

				case Operator.ADD:
				case Operator.ASG_ADD:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_add;
					else
						stFunctionName = CGConstants.real32_add;
					break;

				case Operator.MUL:
				case Operator.ASG_MUL:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_mul;
					else
						stFunctionName = CGConstants.real32_mul;
					break;

				case Operator.DIV:
				case Operator.DIVINVERSE:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_div;
					else
						stFunctionName = CGConstants.real32_div;
					break;
				
				// The time comparison codes share the real helpers whenever a real operand is
				// involved.
				case Operator.EQ:
				case Operator.EQ_TIME:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_eq;
					else
						stFunctionName = CGConstants.real32_eq;
					break;

				case Operator.NE:
				case Operator.NE_TIME:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_ne;
					else
						stFunctionName = CGConstants.real32_ne;
					break;

				case Operator.LT_TIME:
				case Operator.LT:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_lt;
					else
						stFunctionName = CGConstants.real32_lt;
					break;
				case Operator.LE_TIME:
				case Operator.LE:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_le;
					else
						stFunctionName = CGConstants.real32_le;
					break;			
				case Operator.GT_TIME:
				case Operator.GT:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_gt;
					else
						stFunctionName = CGConstants.real32_gt;
					break;				
				
				case Operator.GE_TIME:
				case Operator.GE:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_ge;
					else
						stFunctionName = CGConstants.real32_ge;
					break;

				case Operator.MIN:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_min;
					else
						stFunctionName = CGConstants.real32_min;
					break;

				case Operator.MAX:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_max;
					else
						stFunctionName = CGConstants.real32_max;
					break;
				
				case Operator.LIMIT:
					if( bHasFPU )
						return false;
					if( bIsOperand1String )
						stFunctionName = CGConstants.real64_limit;
					else
						stFunctionName = CGConstants.real32_limit;
					break;

				default:
					return false;
				}
				// Every case that breaks has set a name, so reaching here means a helper call.
				return true;
			}

			bool bIsOperand1LType = false;
			if ( bVersionGreaterEqualV3211)
			{
				// Reached only when no real operand is involved; the same three sources are tested
				// with IsLType.
				bIsOperand1LType = Adapter.IsLType( tcOperator ) ||
									Adapter.IsLType((op.Operands[0].Type.DeRefType as IType).Class) ||
								   //Numref?
									(bNumRefType && count == 2 && 
									 (Adapter.IsLType((op.Operands[0].Type.DeRefType as IType).Class) || Adapter.IsLType((op.Operands[1].Type.DeRefType as IType).Class)  ));
			}
			else
			{
				bIsOperand1LType = Adapter.IsLType( tcOperator ) ||
									Adapter.IsLType((op.Operands[0].Type as IType).Class) ||
								   //Numref?
									(bNumRefType && count == 2 && 
									 (Adapter.IsLType((op.Operands[0].Type as IType).Class) || Adapter.IsLType((op.Operands[1].Type as IType).Class)  ));

			}

			if( bIsOperand1LType ) // Always 64bit emulated
			{
				bool bIsOperand1Signed;
				// Signedness comes from the operator type, from either operand of a two-operand
				// BOOL operator, or from the single operand of a unary operator. For example, ABS
				// on one signed 64-bit operand gives int64_abs.
				if ( bVersionGreaterEqualV3211)
				{bIsOperand1Signed = Adapter.IsSigned( tcOperator ) ||
									(bNumRefType && count == 2 && (Adapter.IsSigned( (op.Operands[0].Type.DeRefType as IType).Class) || Adapter.IsSigned( (op.Operands[1].Type.DeRefType as IType).Class))) ||
									(count == 1 && Adapter.IsSigned( (op.Operands[0].Type.DeRefType as IType).Class));
				}
				else
				{bIsOperand1Signed = Adapter.IsSigned( tcOperator ) ||
									(bNumRefType && count == 2 && (Adapter.IsSigned( (op.Operands[0].Type as IType).Class) || Adapter.IsSigned( (op.Operands[1].Type as IType).Class))) ||
									(count == 1 && Adapter.IsSigned( (op.Operands[0].Type as IType).Class));
					
				}
						
				switch( op.Code )
				{
				case Operator.MOD:
					stFunctionName = CGConstants.uint64_mod;
					if( bIsOperand1Signed )
					{
						stFunctionName = CGConstants.int64_mod;
					}
					return true;
			
				case Operator.MIN:
					stFunctionName = CGConstants.uint64_min;
					if( bIsOperand1Signed )
					{
						stFunctionName = CGConstants.int64_min;
					}
					return true;
				
				case Operator.MAX:
					stFunctionName = CGConstants.uint64_max;
					if( bIsOperand1Signed )
					{
						stFunctionName = CGConstants.int64_max;
					}
					return true;

				case Operator.ABS:
					// Unsigned ABS needs no helper because the value is unchanged.
					if( !bIsOperand1Signed )
						return false;
					stFunctionName = CGConstants.int64_abs;
					return true;
				
				case Operator.SHR:
					if( bIsOperand1Signed )
					{
						stFunctionName = CGConstants.int64_shr;
					}
					else
					{
						stFunctionName = CGConstants.uint64_shr;
					}
					return true;

				// SHL, ROL and ROR use the unsigned helper for both signs; only SHR tells signed
				// from unsigned shifting.
				case Operator.SHL:
					stFunctionName = CGConstants.uint64_shl;
					return true;
			
				case Operator.ROL:
					stFunctionName = CGConstants.uint64_rol;
					return true;

				case Operator.ROR:
					stFunctionName = CGConstants.uint64_ror;
					return true;

				case Operator.LIMIT:
					stFunctionName = CGConstants.uint64_limit;
					if( bIsOperand1Signed )
					{
						stFunctionName = CGConstants.int64_limit;
					}
					return true;

				case Operator.DIV:
				case Operator.DIVINVERSE:

					stFunctionName = CGConstants.uint64_div;
					if( bIsOperand1Signed )
					{
						stFunctionName = CGConstants.int64_div;
					}
					return true;
				}
				// Other operators on 64-bit types return false here, for example ADD, which was
				// already excluded at the top.
				return false;
			}
			return false;
		}

		/// <summary>
		/// Builds a new empty array on each read, so no helper is forced into linkage.
		/// </summary>
		public string[] FunctionsToLinkAlways
		{
			get
			{
				// Never force linkage of runtime helpers since they are implemented in the runtime! No BE C helper 
				// functions are required by this backend!
				return new string[0];
			}
		}

		public int StackDisplacement
		{
			get
			{
				// 12 bytes only when _bCEStack is set and the V35700 flag holds; otherwise 8.
				if(_bCEStack && bVersionGreaterEqualV35700)
					return 12;
				else
					return 8;
			}
		}

		public int ParameterDisplacement
		{
			get
			{
				return 0;
			}
		}



		public bool MotorolaByteOrder
		{
			get
			{
				return this.Options.MotorolaByteOrder ;
			}
		}


		public void DefineBreakpoint( IExprement expr )
		{
			m_code.DefineBreakpoint( expr );
		}


		public void AppendComment( string stComment )
		{
			// The text is stored with a leading ";" as a comment entry.
			m_code.AppendEntry( new StringEntry( StringEntryType.Comment, ";" + stComment ) );
		}


		public void AppendError( string stError )
		{
			// Unlike Assert, the text is stored unprefixed and always goes to the code list.
			m_code.AppendEntry( new StringEntry( StringEntryType.Error, stError ) );
		}

		/// <summary>
		/// Acts only when bAssert is false. It first offers the prefixed message to
		/// Adapter.AddError, and appends it to the code as an error entry only if AddError returns
		/// false. It does not throw, so execution continues after a failed check.
		/// </summary>
		public void Assert( bool bAssert, string stError )
		{
			if(!bAssert)
				if( !Adapter.AddError( "Internal Error (ARM): " + stError ) )
					m_code.AppendEntry( new StringEntry( StringEntryType.Error, "Internal Error (ARM): " + stError ) );
		}

		/// <summary>
		/// A float register fits REAL only when it is single (no partner) and bFPU accepts the
		/// type, and fits LREAL only when paired. An integer register fits non-64-bit types when
		/// single and 64-bit types when paired. A float register with any other type fits nothing.
		/// </summary>
		private bool IsSuitableRegister(IRegister Reg, TypeClass tc)
		{
			if (Reg.Type == RegisterType.Float)
			{	
				if( tc == TypeClass.T_REAL && bFPU(tc) && Reg.PartnerReg == null)
				{
					return true;
				}

				if( tc == TypeClass.T_LREAL && bFPU(tc) && Reg.PartnerReg != null)
				{
					return true;
				}
			}
			else
			{
				if( !Adapter.IsLType(tc) && Reg.PartnerReg == null)
				{
					return true;
				}

				if( Adapter.IsLType(tc) && Reg.PartnerReg != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Links two registers into one pair and returns the head register, whose PartnerReg names
		/// the other one; the other register's PartnerReg is cleared so the link goes one way.
		/// </summary>
		private IRegister MakeRegisterPair(IRegister Reg1, IRegister Reg2, TypeClass tc)
		{
			Assert(Adapter.IsLType(tc) && Reg1 != null && Reg2 != null, "Invalid register usage");

			// A double-precision FPU pair always keeps Reg1 as the head, whatever the register
			// numbers.
			if (tc == TypeClass.T_LREAL && bFPU(tc))
			{
				Reg1.PartnerReg = Reg2;
				Reg2.PartnerReg = null;
				return Reg1;
			}
			// With Motorola order the higher-numbered register is the head: Reg1 r4 with Reg2 r5
			// returns r5 with partner r4.
			if( MotorolaByteOrder )
			{
				if(Reg1.Num > Reg2.Num)
				{
					Reg1.PartnerReg = Reg2;
					Reg2.PartnerReg = null;
					return Reg1;
				}
				else
				{
					Reg2.PartnerReg = Reg1;
					Reg1.PartnerReg = null;
					return Reg2;
				}
			}
			else
			{
				// With the other byte order the lower-numbered register is the head: Reg1 r5 with
				// Reg2 r4 returns r4 with partner r5.
				if(Reg1.Num > Reg2.Num)
				{
					Reg2.PartnerReg = Reg1;
					Reg1.PartnerReg = null;
					return Reg2;
				}
				else
				{
					Reg1.PartnerReg = Reg2;
					Reg2.PartnerReg = null;
					return Reg1;
				}
			}
		}

		public IRegister AllocateRegisterPair()
		{
			// Pairs come from RegMan as integer registers.
			return RegMan.AllocateRegisterPair(RegisterType.Integer, true);
		}
	}
	#endregion
}
