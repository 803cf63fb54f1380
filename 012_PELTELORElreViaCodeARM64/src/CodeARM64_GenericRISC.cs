/*
 * Builds single 32-bit ARM64 instruction words for the code generator: loads and stores in
 * register-offset, unscaled-immediate and scaled-immediate forms, exclusive loads, add/subtract,
 * logical, bit-field and shift operations, floating-point arithmetic, 16-bit immediate moves and
 * stack push/pop. Each Make method picks a fixed base opcode from the operand type size,
 * signedness, register type or operator. It then sets the width bits and fills register and
 * immediate fields through the shared SetRd/SetRn/SetRm/SetRt/SetBits helpers, and returns the
 * word to the caller. Type size 0 is encoded like a one-byte access throughout, and an unsupported
 * case is reported through Assert, after which the word may still carry base opcode 0. Two static
 * helpers map comparison operators to branch conditions.
 */
namespace PELTELOR.ElreVia.CodeARM64
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.CompilerServices;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;

	public partial class CodeARM64 : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8,
		IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd,
		IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IRiscBackEndExceptionInfo, IRiscBackEndVectorUnit
	{ 
		/// <summary>
		/// Encodes an exclusive load of regDest from the address in regBase; only the type size
		/// chooses the opcode, since no signed or floating-point variant is offered here.
		/// </summary>
		private uint MakeLoadExclusiveRegister(TypeClass tc, IRegister regBase, IRegister regDest) {
			Assert( regBase.Type == RegisterType.Integer && regDest.Type == RegisterType.Integer, "Invalid register type!" );
			uint uiInst = 0;
			// Sizes 0 and 1 share the byte form; a size other than 0, 1, 2, 4 or 8 asserts and
			// leaves the base opcode at 0.
			switch( GetTypeSize(tc) ) {
				case 0:
				case 1: uiInst = 0x085F7C00; break;
				case 2: uiInst = 0x485F7C00; break;
				case 4: uiInst = 0x885F7C00; break;
				case 8: uiInst = 0xC85F7C00; break;
				default:
					Assert( false, "Invalid type size!" );
					break;
			}

			SetRn( ref uiInst, regBase );
			SetRt( ref uiInst, regDest );

			return uiInst;
		}

		/// <summary>
		/// Encodes a load from regBase plus regIndex into regDest. Integer destinations pick the
		/// opcode by size and, for 1- and 2-byte types, by signedness; floating-point destinations
		/// use the 32-bit form for REAL and the 64-bit form for every other real type class.
		/// </summary>
		private uint MakeLDRRegister(TypeClass tc, IRegister regBase, IRegister regIndex, bool bScale, IRegister regDest) {
			Assert( regBase.Type == RegisterType.Integer && regIndex.Type == RegisterType.Integer, "Invalid register type!" );
			uint uiInst = 0;
			if( regDest.Type == RegisterType.Integer ) {
				Assert( !IsReal(tc), "Invalid register type!" );
				int nSize = GetTypeSize(tc);
				bool bSigned = IsSigned(tc);
				// Only the 1- and 2-byte sizes distinguish signed from unsigned loads; 4- and
				// 8-byte loads use one opcode each.
				switch( nSize ) {
					case 0:
					case 1:
						if( bSigned ) {
							uiInst = 0x38E00800;
						} else {
							uiInst = 0x38600800;
						}
						break;
					case 2:
						if( bSigned ) {
							uiInst = 0x78E00800;
						} else {
							uiInst = 0x78600800;
						}
						break;
					case 4: uiInst = 0xB8600800; break;
					case 8: uiInst = 0xF8600800; break;
					default:
						Assert( false, "Invalid type size!" );
						break;
				}
			} else {
				Assert( IsReal(tc), "Invalid register type!" );
				if( tc == TypeClass.REAL ) {
					uiInst = 0xBC600800;	// 32-bit floats
				} else {
					uiInst = 0xFC600800;	// 64-bit floats (LREAL)
				}
			}
			// bScale sets bit 12, which scales the index by the access size; with it clear the
			// index is a raw byte count. Example: an 8-byte load with index 3 reads base+24 when
			// scaled and base+3 when not.
			SetBit( ref uiInst, 12, bScale );
			// The 3-bit field at bit 13 always receives 0x06, the same extend option
			// MakeADDExtendedRegister32Bit writes, so the index register is extended the same way
			// in both.
			SetBits( ref uiInst, 13, 3, 0x06 );
			SetRt( ref uiInst, regDest );
			SetRn( ref uiInst, regBase );
			SetRm( ref uiInst, regIndex );

			return uiInst;
		}

		/// <summary>
		/// Store counterpart of MakeLDRRegister with the same field layout; stores need no signed
		/// variants, so integer sources pick the opcode by size alone.
		/// </summary>
		private uint MakeSTRRegister(TypeClass tc, IRegister regBase, IRegister regIndex, bool bScale, IRegister regSource) {
			Assert( regBase.Type == RegisterType.Integer && regIndex.Type == RegisterType.Integer, "Invalid register type!" );
			uint uiInst = 0;
			if( regSource.Type == RegisterType.Integer ) {
				Assert( !IsReal(tc), "Invalid register type!" );
				switch( GetTypeSize(tc) ) {
					case 0:
					case 1: uiInst = 0x38200800; break;
					case 2: uiInst = 0x78200800; break;
					case 4: uiInst = 0xB8200800; break;
					case 8: uiInst = 0xF8200800; break;
					default:
						Assert( false, "Invalid type size!" );
						break;
				}			
			} else {
				// A non-integer source register must carry a real type class; REAL selects the
				// 32-bit store, anything else the 64-bit one.
				Assert( IsReal(tc), "Invalid register type!" );
				if( tc == TypeClass.REAL ) {
					uiInst = 0xBC200800;	// 32-bit floats
				} else {
					uiInst = 0xFC200800;	// 64-bit floats (LREAL)
				}
			}
			SetBit( ref uiInst, 12, bScale );
			SetBits( ref uiInst, 13, 3, 0x06 );
			SetRt( ref uiInst, regSource );
			SetRn( ref uiInst, regBase );
			SetRm( ref uiInst, regIndex );

			return uiInst;
		}


		/// <summary>
		/// Encodes a load with a signed 9-bit byte offset that is not divided by the access size,
		/// so no alignment of the offset is asserted here, unlike the unsigned-immediate form.
		/// </summary>
		private uint MakeLDRRegisterUnscaledImmediate(TypeClass tc, IRegister regBase, int nOffset, IRegister regDest) {
			Assert( regBase.Type == RegisterType.Integer, "Invalid register type!" );
			Assert( FitsInUnscaledOffset(nOffset), "Improper load/store immediate offset" );
			uint uiInst = 0;
			if( regDest.Type == RegisterType.Integer ) {
				Assert( !IsReal(tc), "Invalid register type!" );
				int nSize = GetTypeSize(tc);
				bool bSigned = IsSigned(tc);
				switch( nSize ) {
					case 0:
					case 1:
						if( bSigned ) {
							uiInst = 0x38C00000;
						} else {
							uiInst = 0x38400000;
						}
						break;
					case 2:
						if( bSigned ) {
							uiInst = 0x78C00000;
						} else {
							uiInst = 0x78400000;
						}
						break;
					case 4: uiInst = 0xB8400000; break;
					case 8: uiInst = 0xF8400000; break;
					default:
						Assert( false, "Invalid type size!" );
						break;
				}
			} else {
				Assert( IsReal(tc), "Invalid register type!" );
				if( tc == TypeClass.REAL ) {
					uiInst = 0xBC400000; // 32-bit float
				} else {
					uiInst = 0xFC400000; // 64-bit float (LREAL)
				}
			}
	
			// The cast to uint keeps the two's-complement bit pattern of a negative offset for the
			// 9-bit field at bit 12.
			SetBits( ref uiInst, 12, 9, (uint)nOffset );
			SetRt( ref uiInst, regDest );
			SetRn( ref uiInst, regBase );

			return uiInst;
		}


		/// <summary>
		/// Store counterpart of the unscaled-immediate load: the same 9-bit byte offset at bit 12
		/// and no scaling by the access size.
		/// </summary>
		private uint MakeSTRRegisterUnscaledImmediate(TypeClass tc, IRegister regBase, int nOffset, IRegister regSource) {
			Assert( regBase.Type == RegisterType.Integer, "Invalid register type!" );
			uint uiInst = 0;
			if( regSource.Type == RegisterType.Integer ) {
				Assert( !IsReal(tc), "Invalid register type!" );
				switch( GetTypeSize(tc) ) {
					case 0:
					case 1: uiInst = 0x38000000; break;
					case 2: uiInst = 0x78000000; break;
					case 4: uiInst = 0xB8000000; break;
					case 8: uiInst = 0xF8000000; break;
					default:
						Assert( false, "Invalid type size!" );
						break;
				}			
			} else {
				Assert( IsReal(tc), "Invalid register type!" );
				if( tc == TypeClass.REAL ) {
					uiInst = 0xBC000000;	// 32-bit floats
				} else {
					uiInst = 0xFC000000;	// 64-bit floats (LREAL)
				}
			}

			SetBits( ref uiInst, 12, 9, (uint)nOffset );
			SetRt( ref uiInst, regSource );
			SetRn( ref uiInst, regBase );

			return uiInst;
		}


		/// <summary>
		/// Encodes a load with an unsigned 12-bit offset counted in units of the access size: the
		/// byte offset must be a multiple of the size and is divided by it before encoding.
		/// Example: an 8-byte load at byte offset 24 passes 24 % 8 == 0 and encodes 24 &gt;&gt; 3 =
		/// 3.
		/// </summary>
		private uint MakeLDRRegisterUnsignedImmediate(TypeClass tc, IRegister regBase, uint uiByteOffset, IRegister regDest) {
			Assert( regBase.Type == RegisterType.Integer, "Invalid register type!" );
			Assert( FitsInUnsignedScaledOffset(tc, uiByteOffset), "Improper load/store immediate offset" );

			uint uiPreScaledOffset = 0xFFFFFFFF;  // force fail
			uint uiInst = 0;
			if( regDest.Type == RegisterType.Integer ) {
				Assert( !IsReal(tc), "Invalid register type!" );
				int nSize = GetTypeSize(tc);
				bool bSigned = IsSigned(tc);
				switch( nSize ) {
					case 0:
					case 1:
						if( bSigned ) {
							uiInst = 0x39E00000;
						} else {
							uiInst = 0x39400000;
						}
						// Byte accesses need no scaling, so the byte offset is encoded unchanged.
						uiPreScaledOffset = uiByteOffset;
						break;
					case 2:
						if( bSigned ) {
							uiInst = 0x79C00000;
						} else {
							uiInst = 0x79400000;
						}
						Assert( uiByteOffset % 2 == 0, "Invalid scaled offset!" );
						uiPreScaledOffset = uiByteOffset >> 1;
						break;
					case 4:
						uiInst = 0xB97F0000;
						Assert( uiByteOffset % 4 == 0, "Invalid scaled offset!" );
						uiPreScaledOffset = uiByteOffset >> 2;
						break;
					case 8:
						uiInst = 0xF9400000;
						Assert( uiByteOffset % 8 == 0, "Invalid scaled offset!" );
						uiPreScaledOffset = uiByteOffset >> 3;
						break;
					default:
						Assert( false, "Invalid type size!" );
						break;
				}
			} else {
				Assert( IsReal(tc), "Invalid register type!" );
				if( tc == TypeClass.REAL ) {
					uiInst = 0xBD400000; // 32-bit floats 
					Assert( uiByteOffset % 4 == 0, "Invalid scaled offset!" );
					uiPreScaledOffset = uiByteOffset >> 2;
				} else {
					uiInst = 0xFD400000; // 64-bit floats (LREAL)
					Assert( uiByteOffset % 8 == 0, "Invalid scaled offset!" );
					uiPreScaledOffset = uiByteOffset >> 3;
				}
			}

			// The scaled value, not the byte offset, must fit the 12-bit field at bit 10, so an
			// 8-byte access reaches at most 4095 * 8 = 32760 bytes past regBase.
			SetBits( ref uiInst, 10, 12, uiPreScaledOffset );
			SetRt( ref uiInst, regDest );
			SetRn( ref uiInst, regBase );

			return uiInst;
		}


		/// <summary>
		/// Store counterpart of the unsigned-immediate load, with the same per-size divisibility
		/// asserts and shift-based scaling.
		/// </summary>
		private uint MakeSTRRegisterUnsignedImmediate(TypeClass tc, IRegister regBase, uint uiByteOffset, IRegister regSource) {
			Assert( regBase.Type == RegisterType.Integer, "Invalid register type!" );
			uint uiPreScaledOffset = 0xFFFFFFFF;  // force fail
			uint uiInst = 0;
			if( regSource.Type == RegisterType.Integer ) {
				Assert( !IsReal(tc), "Invalid register type!" );
				switch( GetTypeSize(tc) ) {
					case 0:
					case 1:
						uiInst = 0x39000000;
						uiPreScaledOffset = uiByteOffset;
						break;
					case 2:
						uiInst = 0x79000000;
						Assert( uiByteOffset % 2 == 0, "Invalid scaled offset!" );
						uiPreScaledOffset = uiByteOffset >> 1;
						break;
					case 4:
						uiInst = 0xB9000000;
						Assert( uiByteOffset % 4 == 0, "Invalid scaled offset!" );
						uiPreScaledOffset = uiByteOffset >> 2;
						break;
					case 8:
						uiInst = 0xF9000000;
						Assert( uiByteOffset % 8 == 0, "Invalid scaled offset!" );
						uiPreScaledOffset = uiByteOffset >> 3;
						break;
					default:
						Assert( false, "Invalid type size!" );
						break;
				}			
			} else {
				Assert( IsReal(tc), "Invalid register type!" );
				if( tc == TypeClass.REAL ) {
					uiInst = 0xBD000000;	// 32-bit floats
					Assert( uiByteOffset % 4 == 0, "Invalid scaled offset!" );
					uiPreScaledOffset = uiByteOffset >> 2;
				} else {
					uiInst = 0xFD000000;	// 64-bit floats (LREAL)
					Assert( uiByteOffset % 8 == 0, "Invalid scaled offset!" );
					uiPreScaledOffset = uiByteOffset >> 3;
				}
			}

			SetBits( ref uiInst, 10, 12, uiPreScaledOffset );
			SetRt( ref uiInst, regSource );
			SetRn( ref uiInst, regBase );

			return uiInst;
		}


		/// <summary>
		/// Encodes a 64-bit add in the extended-register form; the fixed extend option at bit 13
		/// lets the second operand be a 32-bit register widened before the add.
		/// </summary>
		private uint MakeADDExtendedRegister32Bit(IRegister regDest, IRegister regOp1, IRegister regOp2_32Bit) {
			Assert( regDest.Type == RegisterType.Integer && regOp1.Type == RegisterType.Integer && regOp2_32Bit.Type == RegisterType.Integer, "Invalid register type!" );
			uint uiInst = 0x8B200000;				/* Extended Register reg = reg1 + reg2, 64-bit Variant */
			SetBits( ref uiInst, 13, 3, 0x06 );
			SetRd( ref uiInst, regDest );
			SetRn( ref uiInst, regOp1 );
			SetRm( ref uiInst, regOp2_32Bit );

			return uiInst;
		}


		/// <summary>
		/// Encodes ADD or SUB with a 12-bit unsigned immediate; bit 31 selects the 64-bit form and
		/// bit 22 shifts the immediate left by 12, so imm12 1 with bShift12 adds or subtracts 4096.
		/// </summary>
		private uint MakeAddSubImmediate(bool bAdd, bool b64Bit, IRegister regSource, uint uiImm12, bool bShift12, IRegister regDest) {
			uint uiInst = 0;
			if( bAdd ) {
				uiInst = 0x11000000;
			} else {
				uiInst = 0x51000000;
			}
			if( b64Bit ) {
				SetBit( ref uiInst, 31, true );
			}
			Assert( FitsInUnsigned12(uiImm12), "ADD/SUB (immediate): Invalid imm12" );
			SetRd( ref uiInst, regDest );
			SetRn( ref uiInst, regSource );
			SetImm12U( ref uiInst, uiImm12 );
			SetBit(ref uiInst, 22, bShift12);
			return uiInst;
		}


		/// <summary>
		/// Encodes EOR, ORR or AND with the logical-immediate mask whose rotate and size fields
		/// stay zero, which is the constant 1; LOGICALNOT maps to XOR so a 0/1 boolean value is
		/// flipped.
		/// </summary>
		private uint MakeLogicalImmediateWithOne(Operator op, IRegister reg1, IRegister regDest, bool b64Bit) {
			uint uiInst = 0;
			switch( op ) {
				case Operator.LOGICALNOT:
				case Operator.XOR: // rd = rn XOR MASK (ffff)
					uiInst = 0x52000000; // 32-bit
					break;
				case Operator.LOGICALOR:
				case Operator.OR:
					uiInst = 0x32000000; // 32-bit
					break;
				case Operator.LOGICALAND:
				case Operator.AND:
					uiInst = 0x12000000; // 32-bit
					break;
				default:
					Assert( false, "Invalid LogicalImmediate operator!" );
					break;
			}
			// Bit 31 selects the 64-bit form; the version check below keeps the encoding of older
			// compiler versions, where bit 22 stays clear even in 64-bit mode.
			SetBit( ref uiInst, 31, b64Bit );
			if( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 14, 1 ) ) {
				SetBit( ref uiInst, 22, b64Bit ); // N = 1 AND immr:imms = 000000 -> one constant mask encoding (64-bit only)
			} // else not needed as N = 0 for 32-bit masks
			SetRn( ref uiInst, reg1 );
			SetRd( ref uiInst, regDest );

			return uiInst;
		}


		/// <summary>
		/// Logical operation with zero as the second operand, built through the shifted-register
		/// form with R_ZERO: AND yields 0, while OR and XOR copy reg1 into regDest.
		/// </summary>
		private uint MakeLogicalImmediateWithZero(Operator op, IRegister reg1, IRegister regDest, bool b64Bit) {
			return MakeLogicalShiftedRegister(op, reg1, R_ZERO, regDest, b64Bit, 0);
		}


		/// <summary>
		/// Encodes AND, ORR or EOR of two registers, with reg2 shifted left by the reduced
		/// uiShiftIn before the operation.
		/// </summary>
		private uint MakeLogicalShiftedRegister(Operator op, IRegister reg1, IRegister reg2, IRegister regDest, bool b64Bit, uint uiShiftIn = 0) {
			uint uiInst = 0;
			switch( op ) {
				case Operator.LOGICALNOT:
				case Operator.XOR: // rd = rn XOR MASK (ffff)
					uiInst = 0x4A000000; // 32-bit
					break;
				case Operator.LOGICALOR:
				case Operator.OR:
					uiInst = 0x2A000000; // 32-bit
					break;
				case Operator.LOGICALAND:
				case Operator.AND:
					uiInst = 0x0A000000; // 32-bit
					break;
				default:
					Assert( false, "Invalid LogicalImmediate operator!" );
					break;
			}
			uint uiShift;
			// With bVersionGreaterEqualV351540 the shift is reduced modulo the operand width, so
			// 40 stays 40 in 64-bit mode and becomes 8 in 32-bit mode; otherwise it is reduced
			// modulo 32 for both widths, so 40 becomes 8 either way.
			if ( bVersionGreaterEqualV351540 ) {
				uiShift= b64Bit ? uiShiftIn % 64 : uiShiftIn % 32;
			} else {
				uiShift= uiShiftIn % 32;
				if ( b64Bit ) {
					uiShift = uiShift % 64;
				}				
			}
			
			SetBit( ref uiInst, 31, b64Bit );
			// The reduced shift goes into the 6-bit field at bit 10.
			SetBits( ref uiInst, 10, 6, uiShift );
			SetRn( ref uiInst, reg1 );
			SetRm( ref uiInst, reg2 );
			SetRd( ref uiInst, regDest );

			return uiInst;
		}
		/// <summary>
		/// Encodes ABS or SQRT on a floating-point register; bit 22 turns the single-precision
		/// opcode into the double-precision one when bLReal is set.
		/// </summary>
		private uint MakeFloatingPointDataProcessing1Source(Operator op, IRegister reg1, IRegister regDest, bool bLReal) {
			uint uiInst = 0;
			switch( op ) {
				case Operator.ABS: // single-precision absolute value
					uiInst = 0x1E20C000;
					break;
				case Operator.SQRT: // single-precision square root
					uiInst = 0x1E21C000;
					break;
				default:
					Assert( false, "Invalid FloatingPointDataProcessing2Source operator!" );
					break;
			}
			SetBit(ref uiInst, 22, bLReal);
			SetRn( ref uiInst, reg1 );
			SetRd( ref uiInst, regDest );

			return uiInst;
		}

		/// <summary>
		/// Encodes a two-source floating-point operation; plain and IEEE754*New operators share
		/// opcodes, and bit 22 again selects double precision for LREAL.
		/// </summary>
		private uint MakeFloatingPointDataProcessing2Source(Operator op, IRegister reg1, IRegister reg2, IRegister regDest, bool bLReal) {
			uint uiInst = 0;
			switch( op ) {
				case Operator.PLUS:
				case Operator.IEEE754AddNew: // 32-bit float, single-precision add
					uiInst = 0x1E202800;
					break;
				case Operator.MINUS:
				case Operator.IEEE754SubNew: // 32-bit float, single-precision subtract
					uiInst = 0x1E203800;
					break;
				case Operator.Mul:
				case Operator.IEEE754MulNew: // 32-bit float, single-precision multiply
					uiInst = 0x1E200800;
					break;
				case Operator.Div:
				case Operator.IEEE754DivNew: // 32-bit float, single-precision divide
					uiInst = 0x1E201800;
					break;
				case Operator.MIN: // single-precision minimum
					uiInst = 0x1E205800;
					break;
				case Operator.MAX: // single-precision maximum
					uiInst = 0x1E204800;
					break;
				default:
					Assert( false, "Invalid FloatingPointDataProcessing2Source operator!" );
					break;
			}
			SetBit(ref uiInst, 22, bLReal);
			SetRn( ref uiInst, reg1 );
			SetRm( ref uiInst, reg2 );
			SetRd( ref uiInst, regDest );

			return uiInst;
		}
		/// <summary>
		/// Encodes a register-register divide, shift or rotate; IsLType chooses the 64-bit form,
		/// and IsSigned chooses SDIV over UDIV and ASR over LSR. An operator not handled asserts
		/// and returns 0.
		/// </summary>
		private uint MakeDataProcessing2Source( Operator op, TypeClass tc, IRegister reg1, IRegister reg2, IRegister regDest ) {
			// this accepts typed ops DIV/SHL/SHR/ROR
			uint uiInst = 0;
			bool b64Bit = IsLType(tc);
			switch( op ) {
				case Operator.Div:
				case Operator.IEEE754DivNew:
					if( IsSigned(tc) ) {
						uiInst = 0x1AC00C00; // SDIV
					} else {
						uiInst = 0x1AC00800; // UDIV
					}
					if( b64Bit ) {
						SetBit( ref uiInst, 31, true );	// 64-bit
					}
					SetRn( ref uiInst, reg1 );
					SetRm( ref uiInst, reg2 );
					SetRd( ref uiInst, regDest );
					break;
				case Operator.SHL:
					uiInst = 0x1AC02000; // LSL Logical Shift Left
					if( b64Bit ) {
						SetBit( ref uiInst, 31, true );	// 64-bit
					}
					SetRn( ref uiInst, reg1 );
					SetRm( ref uiInst, reg2 );
					SetRd( ref uiInst, regDest );
					break;
				case Operator.SHR:
					if( IsSigned(tc) ) {
						uiInst = 0x1AC02800; // ASR Arithmetic Shift Right (leftmost bit is preserved)
					} else {
						uiInst = 0x1AC02400; // LSR Logical Shift Right
					}
					if( b64Bit ) {
						SetBit( ref uiInst, 31, true );	// 64-bit
					}
					SetRn( ref uiInst, reg1 );
					SetRm( ref uiInst, reg2 );
					SetRd( ref uiInst, regDest );
					break;
                case Operator.ROR:   // Rotate right
                    uiInst = 0x1AC02C00;
                    if (b64Bit)
                    {
                        SetBit(ref uiInst, 31, true);   // 64-bit
                    }
                    SetRn(ref uiInst, reg1);
                    SetRm(ref uiInst, reg2);
                    SetRd(ref uiInst, regDest);
                    break;
				default:
					Assert( false, "Invalid 2 source operator!" );
					break;
			}

			return uiInst;
		}


		/// <summary>
		/// Encodes a bit-field insert (BFM, which keeps the destination bits outside the field) of
		/// the low uiWidth bits of regSrc into regDest at bit uiLSB. The end field holds uiWidth -
		/// 1, so inserting 8 bits writes 7.
		/// </summary>
		private uint MakeBitFieldInsert(IRegister regSrc, IRegister regDest, uint uiLSB, uint uiWidth, bool b64Bit) {
			uint uiInst = 0x33000000;			/* BFM: 32-bit */
			if( b64Bit ) {
				// In 64-bit mode the field must end below bit 64; on older compiler versions it
				// must also end above bit 31. Example: LSB 40 with width 8 ends at bit 47 and
				// passes both checks.
				Assert( (uiLSB+uiWidth-1) < 64, "Invalid Bit width" );
				if( !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 14, 30 ) ) {	// V3.5 SP14 Patch 30 
					Assert( (uiLSB+uiWidth-1) > 31, "Invalid Bit width" );					
				}
				// The rotate field is derived from the negated LSB reduced by the register width;
				// it is 6 bits wide here and 5 bits in the 32-bit branch.
				SetBits( ref uiInst, 16, 6, (uint)((-uiLSB) % 64) );
				SetBit( ref uiInst, 31, true );		/* BFM: 64-bit */
				SetBit( ref uiInst, 22, true );
			} else {
				Assert( (uiLSB+uiWidth-1) < 32, "Invalid Bit width" );
				SetBits( ref uiInst, 16, 5, (uint)((-uiLSB) % 32) );
			} 
			SetBits( ref uiInst, 10, 6, uiWidth - 1 );
			SetRn( ref uiInst, regSrc );
			SetRd( ref uiInst, regDest );

			return uiInst;
		}


		/// <summary>
		/// Encodes UBFM to extract uiWidth bits starting at uiLSB into the low bits of regDest,
		/// zero-filling the rest. Example: LSB 4 and width 8 give rotate field 4 and end field 11.
		/// </summary>
		private uint MakeBitFieldExtract(IRegister regSrc, IRegister regDest, uint uiLSB, uint uiWidth, bool b64Bit ) {
			uint uiInst = 0x53000000;			/* UBFM: 32-bit */
			if( b64Bit ) {
				SetBit( ref uiInst, 31, true );		/* UBFM: 64-bit */
				SetBit( ref uiInst, 22, true );
			}
			SetBits( ref uiInst, 16, 6, uiLSB );
			SetBits( ref uiInst, 10, 6, uiLSB + uiWidth - 1 );
			SetRn( ref uiInst, regSrc );
			SetRd( ref uiInst, regDest );

			return uiInst;
		}

		// nShift is signed 
		private uint MakeShiftImmediate(IRegister regSource, IRegister regDest, int nShift, bool bLeft, bool bLogical, bool b64Bit) {
			// Builds an immediate shift as a bit-field move: left and logical right shifts use
			// UBFM, arithmetic right shifts SBFM. The amount is first reduced modulo the width, so
			// 64 in 32-bit mode encodes a shift of 0.
			uint uiInst = 0;
			if( b64Bit ) {
				nShift %= 64;
			} else {
				nShift %= 32;
			}

			// Left shifts put width-1-shift in the end field; for a 32-bit shift by 3 that is 31 -
			// 3 = 28, and for 64-bit it is 63 - 3 = 60.
			if( bLeft ) {
				uiInst = 0x53000000;			// UBFM: 32-bit
				if( b64Bit ) {
					SetBits( ref uiInst, 16, 6, (uint)((-nShift) % 64) );
					SetBits( ref uiInst, 10, 6, (uint)(63 - nShift) );
				} else {
					SetBits( ref uiInst, 16, 5, (uint)((-nShift) % 32) );
					SetBits( ref uiInst, 10, 6, (uint)(31 - nShift) );
				}
			} else if( bLogical ) {
				// Right shifts put the amount in the rotate field and the top bit index in the end
				// field, so a 64-bit shift by 5 encodes 5 and 63.
				uiInst = 0x53000000;			// UBFM: 32-bit
				if( b64Bit ) {
					SetBits( ref uiInst, 16, 6, (uint)nShift );
					SetBits( ref uiInst, 10, 6, 63 );
				} else {
					SetBits( ref uiInst, 16, 6, (uint)nShift );
					SetBits( ref uiInst, 10, 6, 31 );
				}
			} else {
				uiInst = 0x13000000;			// SBFM: 32-bit
				if( b64Bit ) {
					SetBits( ref uiInst, 16, 6, (uint)nShift );
					SetBits( ref uiInst, 10, 6, 63 );
				} else {
					SetBits( ref uiInst, 16, 6, (uint)nShift );
					SetBits( ref uiInst, 10, 6, 31 );
				}
			}
			// Every 64-bit bit-field form needs both bit 31 and bit 22 set.
			if( b64Bit ) {
				SetBit( ref uiInst, 31, true );
				SetBit( ref uiInst, 22, true );
			}
			SetRd( ref uiInst, regDest );
			SetRn( ref uiInst, regSource );

			return uiInst;
		}
		


		/// <summary>
		/// Pushes two registers with a pre-indexed store pair at SP; imm7 -2 is scaled by the
		/// register size, so SP drops 16 bytes for two 64-bit integer registers and 32 bytes for
		/// two 128-bit registers before both are stored.
		/// </summary>
		private uint MakePushRegisterPair(IRegister reg1, IRegister reg2) {
			// The opcode is chosen from reg1 alone, so both registers must share a type.
			Assert( reg1.Type == reg2.Type, "Unexpected register type!" );
			uint uiInst = 0;
			if( reg1.Type == RegisterType.Integer ) {
				uiInst = 0xA9800000; // 64-bit
			} else {
				uiInst = 0xAD800000; // 128-bit
			}
			SetImm7S( ref uiInst, 0 - 2 );
			SetRt( ref uiInst, reg1 );
			SetRt2( ref uiInst, reg2 );
			SetRn( ref uiInst, R_SP );

			return uiInst;			
		}


		/// <summary>
		/// Pushes one register by moving SP down 16 bytes before the store, so a 64-bit integer
		/// register also takes a full 16-byte slot.
		/// </summary>
		private uint MakePushRegister(IRegister reg) {
			uint uiInst = 0;
			if( reg.Type == RegisterType.Integer ) {
				uiInst = 0xF8000C00; // 64-bit
			} else {
				uiInst = 0x3C800C00; // 128-bit
			}
			SetImm9S( ref uiInst, -16 );	// 128-bit types need to be aligned on a 16 byte boundry
			SetRt( ref uiInst, reg );
			SetRn( ref uiInst, R_SP );

			return uiInst;			
		}


		/// <summary>
		/// Reverse of MakePushRegisterPair: loads the pair from SP, then raises SP by two register
		/// sizes, so the register type must match the one used for the push.
		/// </summary>
		private uint xMakePopRegisterPair(IRegister reg1, IRegister reg2) {
			Assert( reg1.Type == reg2.Type, "Unexpected register type!" );
			uint uiInst = 0;
			if( reg1.Type == RegisterType.Integer ) {
				uiInst = 0xA8C00000;		// 64-bit
			} else {
				uiInst = 0xACC00000;		// 128-bit
			}
			SetImm7S( ref uiInst, 0 + 2 );
			SetRt( ref uiInst, reg1 );
			SetRt2( ref uiInst, reg2 );
			SetRn( ref uiInst, R_SP );

			return uiInst;			
		}


		/// <summary>
		/// Reverse of MakePushRegister: loads from SP, then adds 16 to SP.
		/// </summary>
		private uint xMakePopRegister(IRegister reg) {
			uint uiInst = 0;
			if( reg.Type == RegisterType.Integer ) {
				uiInst = 0xF8400400; // 64-bit
			} else {
				uiInst = 0x3CC00400; // 128-bit
			}
			SetImm9S( ref uiInst, 0 + 16 );
			SetRt( ref uiInst, reg );
			SetRn( ref uiInst, R_SP );

			return uiInst;			
		}


		/// <summary>
		/// Encodes a wide move: Zero writes the 16-bit value and clears all other bits, Negate
		/// writes its bitwise inverse, and Keep replaces only that 16-bit slice. A MOV value not
		/// listed leaves the base opcode 0.
		/// </summary>
		private uint MakeMOVImmediate(MOV mov, IRegister regDest, ushort us, uint uiLSL, bool b64Bit) {
			uint uiInst = 0;
			if( mov == MOV.Zero ) {
				uiInst = 0x52800000;
			} else if( mov == MOV.Negate ) {
				uiInst = 0x12800000;
			} else if( mov == MOV.Keep ) {
				uiInst = 0x72800000;
			}

			if( b64Bit ) {
				SetBit( ref uiInst, 31, true );
			}
			SetRd( ref uiInst, regDest );
			SetImm16( ref uiInst, us );
			// uiLSL fills the 2-bit slice selector at bit 21, so it counts 16-bit steps: 1 places
			// the value at bits 16..31, while 2 and 3 address the upper half of a 64-bit register.
			SetBits( ref uiInst, 21, 2, uiLSL );

			return uiInst;			
		}



		/// <summary>
		/// Maps a comparison operator to a branch condition. Greater and GreaterEqual choose signed
		/// or unsigned conditions by bSigned alone, while Less and LessEqual check bFloatingPoint
		/// first and use MI or LS, which are false after a floating-point compare with a NaN
		/// operand. Any other operator yields Condition.None.
		/// </summary>
		public static Condition TranslateCondition(Operator op, bool bSigned, bool bFloatingPoint) {
			Condition condBranch = Condition.None;
			switch( op ) {
				case Operator.Equal: // conditional branch if IEEE754 floating point equal, branch if zero flag is set
				case Operator.IEEE754EQNew:
					condBranch = Condition.EQ; break;
				case Operator.NotEqual: // conditional branch if IEEE754 floating point not equal, branch if zero flag is not set
				case Operator.IEEE754NENew:
					condBranch = Condition.NE; break;
				case Operator.Greater: // conditional branch if IEEE754 floating point greater than (unordered compare)
				case Operator.IEEE754GTNew:
					condBranch = bSigned ? Condition.GT : Condition.HI; break;
				case Operator.GreaterEqual: // conditional branch if IEEE754 floating point greater than or equal (unordered compare)
				case Operator.IEEE754GENew:
					condBranch = bSigned ? Condition.GE : Condition.CS; break;
				case Operator.Less:
				case Operator.IEEE754LTNew:
					condBranch = bFloatingPoint ? Condition.MI : (bSigned ? Condition.LT : Condition.CC); break;
				case Operator.LessEqual:
				case Operator.IEEE754LENew:
					condBranch = bFloatingPoint ? Condition.LS : (bSigned ? Condition.LE : Condition.LS); break;
			}
			return condBranch;
		}

		/// <summary>
		/// Signedness is ignored here: Greater and GreaterEqual use HI and PL, Less and LessEqual
		/// use LT and LE. After a floating-point compare with a NaN operand all four of these hold,
		/// as do NE, while EQ does not; other operators yield Condition.None.
		/// </summary>
		public static Condition TranslateConditionUnordered(Operator op) {
			Condition condBranch = Condition.None;
			switch( op ) {
				case Operator.Equal: // conditional branch if IEEE754 floating point equal, branch if zero flag is set
				case Operator.IEEE754EQNew:
					condBranch = Condition.EQ; break;
				case Operator.NotEqual: // conditional branch if IEEE754 floating point not equal, branch if zero flag is not set
				case Operator.IEEE754NENew:
					condBranch = Condition.NE; break;
				case Operator.Greater: // conditional branch if IEEE754 floating point greater than (unordered compare)
				case Operator.IEEE754GTNew:
					condBranch = Condition.HI; break;
				case Operator.GreaterEqual: // conditional branch if IEEE754 floating point greater than or equal (unordered compare)
				case Operator.IEEE754GENew:
					condBranch = Condition.PL; break;
				case Operator.Less:
				case Operator.IEEE754LTNew:
					condBranch = Condition.LT; break;
				case Operator.LessEqual:
				case Operator.IEEE754LENew:
					condBranch = Condition.LE; break;
			}
			return condBranch;
		}
	}
}
