/*
 * Encodes ARM64 instruction words for comparisons and conditional selects by starting from a base
 * opcode and inserting register, immediate and condition fields with bit helpers. It also checks
 * whether immediates and load/store offsets fit their fields. Type queries treat pointer types as
 * 8-byte integers before deferring to the Adapter. The helper classes are code-table entries:
 * Instruction and MultipleInstructionEntry emit fixed 32-bit words, BranchInstruction picks a one-
 * or two-word encoding from its distance, and JumpTable stores per-value offsets that ResolveLabel
 * fills in. On a BranchInstruction, set Distance before calling Code, and call Code before
 * WriteCode or Disassemble, because both read the words that Code builds.
 */
namespace PELTELOR.ElreVia.CodeARM64 {
   using System;
   using System.Text;
   using System.IO;
   using System.Collections.Generic;
   using PELTELOR.ElreVia;
   using PELTELOR.ElreVia.Core.LanguageModel;
   using PELTELOR.ElreVia.Utilities;

   public partial class CodeARM64: IRiscBackEnd12, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IRiscBackEndExceptionInfo, IRiscBackEndVectorUnit {
      #region Members
      /// <summary>
      /// Negates a comparison operator
      /// </summary>
      /// <param name="condition">Operator (EQUAL, NOT_EQUAL, GREATER, LESS, LESS_OR_EQUAL or GREATER_OR_EQUAL)</param>
      /// <returns>Negated operator</returns>
      public static Operator NegateCondition(Operator condition) {
         // Each integer comparison maps to its logical complement and each floating comparison to
         // its floating complement. Any other operator, including None, yields Operator.None.
         switch(condition) {
            case Operator.Equal:
               return Operator.NotEqual;
            case Operator.FloatingEqual:
               return Operator.FloatingNonEqual;
            case Operator.NotEqual:
               return Operator.Equal;
            case Operator.FloatingNonEqual:
               return Operator.FloatingEqual;
            case Operator.Greater:
               return Operator.LessOrEqual;
            case Operator.FloatingGreater:
               return Operator.FloatingLessOrEqual;
            case Operator.Less:
               return Operator.GreaterOrEqual;
            case Operator.FloatingLess:
               return Operator.FloatingGreaterOrEqual;
            case Operator.LessOrEqual:
               return Operator.Greater;
            case Operator.FloatingLessOrEqual:
               return Operator.FloatingGreater;
            case Operator.GreaterOrEqual:
               return Operator.Less;
            case Operator.FloatingGreaterOrEqual:
               return Operator.FloatingLess;
            default:
               return Operator.None;
         }
      }

      //
      // BE machine code builder functions
      //

      private uint MakeCSET(IRegister regDest, Condition cond) {
         // The base word is CSINC with the size bit 31 clear, so the 32-bit form is always
         // produced. CSET Rd, cond is CSINC Rd, ZR, ZR with the inverted condition, and register
         // number 31 in Rn and Rm selects the zero register.
         uint ui = 0x1A800400;

         SetRd(ref ui, regDest);
         SetRn(ref ui, 31);
         SetRm(ref ui, 31);
         uint uiCondition = (uint)cond;
         // ARM64 condition codes come in complementary pairs that differ only in bit 0, so
         // flipping that bit inverts the condition. For example, code 0 (EQ) becomes 1 (NE).
         SetBit(ref uiCondition, 0, !GetBit(uiCondition, 0));
         SetCondition(ref ui, uiCondition);
         return ui;
      }

      /// <summary>
      /// CMP reg1, reg2
      /// </summary>
      private uint MakeCMP(IRegister reg1, IRegister reg2, bool b64Bit) {
         // The base word is SUBS (shifted register) in 32-bit form. CMP is SUBS with Rd 31, the
         // zero register, so only the flags change. Bit 31 selects the 64-bit form.
         uint ui = 0x6B000000;
         if(b64Bit) {
            SetBit(ref ui,31,true);
         }
         SetRd(ref ui,31);
         SetRn(ref ui, reg1);
         SetRm(ref ui, reg2);

         return ui;
      }

      private uint MakeCMPImmediate(IRegister reg1, uint uiImm12, bool bShift, bool b64Bit) {
         Assert(FitsInUnsigned12(uiImm12),"Invalid imm12!");

         // SUBS immediate with Rd 31 discards the result. Bit 22 shifts the 12-bit immediate left
         // by 12, so uiImm12 = 5 with bShift compares against 0x5000.
         uint ui = 0x71000000;
         if(b64Bit) {
            SetBit(ref ui,31,true);
         }
         SetRd(ref ui,31);
         SetRn(ref ui, reg1);
         SetImm12U(ref ui, uiImm12);
         SetBit(ref ui,22,bShift);

         return ui;
      }

      private uint MakeFCMP(IRegister reg1, IRegister reg2, bool b64Bit) {
         // Bit 22 switches from single to double precision. No Rd is encoded because the result
         // goes only to the flags.
         uint ui = 0x1e202010;
         if(b64Bit) {
            SetBit(ref ui, 22, true);
         }
         SetRn(ref ui, reg1);
         SetRm(ref ui, reg2);

         return ui;
      }

      private uint MakeFCMPWithZero(IRegister reg, bool b64Bit) {
         uint ui = 0x1e202000;
         if(b64Bit) {
            SetBit(ref ui, 22, true);
         }
         // Bit 3 selects the compare-with-zero form, so Rm stays 0 and only Rn is encoded.
         SetBit(ref ui, 3, true);
         SetRn(ref ui, reg);

         return ui;
      }

      private uint MakeCSEL(IRegister reg1, IRegister reg2, IRegister regDest, Condition cond, bool b64Bit) {
         // CSEL writes Rn to Rd when the condition holds and Rm otherwise. Unlike MakeCSET, the
         // condition is inserted as given, without inversion.
         uint ui = 0x1A800000;
         if(b64Bit) {
            SetBit(ref ui,31,true);
         }
         SetRn(ref ui, reg1);
         SetRm(ref ui, reg2);
         SetRd(ref ui, regDest);

         SetCondition(ref ui, (uint)cond);
         return ui;
      }

      //
      // BE set bit fields (these expect valid inputs!)
      //

      private void SetCondition(ref uint ui, uint uiCondition) {
         // The condition occupies bits 12 to 15, the same position in CSEL and CSINC.
         SetBits(ref ui, 12, 4, uiCondition);
      }

      private void SetImm12U(ref uint ui, uint uiImm12) {
         Assert(FitsInUnsigned12(uiImm12), "Invalid imm12");
         // The unsigned 12-bit immediate sits at bits 10 to 21.
         SetBits(ref ui, 10, 12, uiImm12);
      }

      private void SetImm7S(ref uint ui, int nImmediate) {
         Assert(FitsInSigned7(nImmediate), "Invalid imm7");
         // A negative immediate is cast to its two's-complement bit pattern (-1 becomes
         // 0xFFFFFFFF) before it is written to the 7-bit field starting at bit 15.
         SetBits(ref ui, 15, 7, (uint)nImmediate);
      }

      private void SetImm9S(ref uint ui, int nImmediate) {
         Assert(FitsInSigned9(nImmediate), "Invalid imm9");
         // The signed 9-bit field starts at bit 12, the position used by the unscaled load/store
         // forms.
         SetBits(ref ui, 12, 9, (uint)nImmediate);
      }

      private void SetImm16(ref uint ui, ushort usImmediate) {
         // The 16-bit immediate occupies bits 5 to 20.
         SetBits(ref ui, 5, 16, usImmediate);
      }

      /// <summary>
      /// Rd and Rt share bits 0 to 4. The uint overloads let callers pass 31 directly, which the
      /// instruction reads as the zero register or SP.
      /// </summary>
      private void SetRd(ref uint ui, IRegister reg) {
         SetBits(ref ui, 0, 5, reg.Num);
      }
      private void SetRd(ref uint ui, uint uiValue) {
         SetBits(ref ui, 0, 5, uiValue);
      }

      private void SetRt(ref uint ui, IRegister reg) {
         SetBits(ref ui, 0, 5, reg.Num);
      }

      /// <summary>
      /// Rt2 here and Ra below both use bits 10 to 14.
      /// </summary>
      private void SetRt2(ref uint ui, IRegister reg) {
         SetBits(ref ui, 10, 5, reg.Num);
      }

      private void SetRn(ref uint ui, IRegister reg) {
         SetBits(ref ui, 5, 5, reg.Num);
      }

      private void SetRa(ref uint ui, uint uiValue) {
         SetBits(ref ui, 10, 5, uiValue);
      }

      private void SetRn(ref uint ui, uint uiValue) {
         SetBits(ref ui, 5, 5, uiValue);
      }

      /// <summary>
      /// Rs and Rm both use bits 16 to 20.
      /// </summary>
      private void SetRs(ref uint ui, IRegister reg) {
         SetBits(ref ui, 16, 5, reg.Num);
      }

      private void SetRm(ref uint ui, IRegister reg) {
         SetBits(ref ui, 16, 5, reg.Num);
      }

      private void SetRm(ref uint ui, uint uiValue) {
         SetBits(ref ui, 16, 5, uiValue);
      }

      private void SetBits(ref uint ui, int nPos, int nLen, uint uiValue) {
         BitHelper.SetBits(ref ui, nPos, nLen, uiValue);
      }

      private static bool GetBit(uint ui, int nPosition) {
         // The helper's 1/0 result is turned into a bool.
         return BitHelper.GetBit(ui, nPosition) == 1;
      }

      private void SetBit(ref uint ui, int nPos, bool bSet) {
         BitHelper.SetBit(ref ui, nPos, bSet);
      }

   private static uint GetBits(uint ui, int nPosition, int nLength) {
         return BitHelper.GetBits(ui, nPosition, nLength);
      }

      //
      // BE fits in checks
      //

      private bool FitsInSigned7(int nValue) {
         return BitHelper.FitsInSigned(nValue, 7);
      }
      private bool FitsInSigned9(int nValue) {
         return BitHelper.FitsInSigned(nValue, 9);
      }
      private bool FitsInUnsigned16(uint ui) {
         return BitHelper.FitsInUnsigned(ui, 16);
      }

      private bool FitsInUnsigned12(uint ui) {
         return BitHelper.FitsInUnsigned(ui, 12);
      }

      private bool FitsInUnsigned19(uint ui) {
         return BitHelper.FitsInUnsigned(ui, 19);
      }

      private bool FitsInSigned19(int n) {
         return BitHelper.FitsInSigned(n, 19);
      }

      private bool FitsInShiftedUnsigned12(uint ui) {
         // The mask keeps every bit outside 12 to 23, so the check passes only for values equal to
         // some imm12 shifted left by 12. For example, 0x5000 passes and 0x5001 fails; 0 also
         // passes.
         uint ShiftedMask = 0xff000fff;
         if((ui & ShiftedMask) == 0) {
            return true;
         }

         return false;
      }

      private bool FitsInUnscaledOffset(int nOffset) {
         return FitsInSigned9(nOffset);

      }
      /// <summary>
      /// A negative offset must fit the signed 9-bit unscaled range of -256 to 255. A zero or
      /// positive offset is scaled by the type size and must fit 12 unsigned bits.
      /// </summary>
      private bool FitsInLoadStoreOffset(TypeClass tc, int nOffset) {
         if(nOffset < 0) {
            return FitsInUnscaledOffset(nOffset);
         } else {
            return FitsInUnsignedScaledOffset(tc, (uint)nOffset);
         }
      }

      private bool FitsInUnsignedScaledOffset(TypeClass tc, uint uiByteOffset) {
         // Shifting right by the element size drops the low bits, so this does not check
         // alignment. For example, a 4-byte type at offset 16000 scales to 4000 and fits, while
         // offset 20000 scales to 5000 and does not.
         int nTypeSize = GetTypeSize(tc);

         // Every branch below overwrites this starting value.
         uint uiScaledOffset = UInt32.MaxValue;
         if(nTypeSize == 0 || nTypeSize == 1) {
            uiScaledOffset = uiByteOffset;
         } else if(nTypeSize == 2) {
            uiScaledOffset = uiByteOffset >> 1;
         } else if(nTypeSize == 4) {
            uiScaledOffset = uiByteOffset >> 2;
         } else {
            // Sizes other than 0, 1, 2 and 4, including the 8 returned for pointers, take the same
            // shift by two as 4-byte types.
            uiScaledOffset = uiByteOffset >> 2;
         }
         return FitsInUnsigned12(uiScaledOffset);
      }

      private bool IsAligned(TypeClass tc, int nAddress) {
         // A type size of 0 makes the modulo throw DivideByZeroException.
         int nTypeSize = GetTypeSize(tc);

         return nAddress % nTypeSize == 0;
      }

      //
      // BE Type Size Checks
      //
      private bool IsPointerType(TypeClass tc) {
         // When this flag is set, ANY_HASDIMENSION_POINTER also counts as a pointer, which changes
         // the results of IsLType, IsLInteger and GetTypeSize.
         if (bVersionGreaterEqualV351640) {
            return tc == TypeClass.ANY_ANYTOP_POINTER || tc == TypeClass.ANY_HASDIMENSION_POINTER;
         } else {
            return tc == TypeClass.ANY_ANYTOP_POINTER;
         }
      }

      private bool IsLType(TypeClass tc) {
         // Pointer types are answered here before the Adapter is asked, so the Adapter's view of
         // them is never consulted.
         if(IsPointerType(tc)) {
            return true;
         }

         return Adapter.IsLType(tc);
      }
      private bool IsLInteger(TypeClass tc) {
         if(IsPointerType(tc)) {
            return true;
         }

         return Adapter.IsLInteger(tc);
      }
      private int GetTypeSize(TypeClass tc) {
         // Pointers are always treated as 8 bytes wide.
         if(IsPointerType(tc)) {
            return 8;
         }

         return Adapter.GetTypeSize(tc);
      }

      private bool IsSigned(TypeClass tc) {
         return Adapter.IsSigned(tc);
      }

      private bool IsString(TypeClass tc) {
         return Adapter.IsString(tc);
      }

      private bool IsReal(TypeClass tc) {
         return Adapter.IsReal(tc);
      }

      private bool IsScalar(TypeClass tc) {
         return Adapter.IsScalar(tc);
      }

      private bool IsCommutative(Operator op) {
         return Adapter.IsCommutative(op);
      }
      private ICompiledPOU CurrentPOU {
         get {
            return Adapter.CurrentPOU;
         }

      }

      //
      // BE Misc
      //
      private static uint Align(uint uiValue, byte byAlignment) {
         return BitHelper.Align(uiValue, byAlignment);
      }

      private static bool CheckTypeSize(int nSize) {
         // Only the sizes 0, 1, 2, 4 and 8 are accepted; a size of 3, for example, returns false.
         return (
                 nSize == 0 ||
                 nSize == 1 ||
                 nSize == 2 ||
                 nSize == 4 ||
                 nSize == 8
               );
      }
      #endregion members

      #region Members
         private Options _options = new Options();
      private GlobalDataInfo _globaldatainfo = new GlobalDataInfo();

      /// <summary>
      /// Holds the general-purpose and FPU register lists as two separate lists.
      /// </summary>
      class CallInfo {
         public List<IRegister>  _regListGP;
         public List<IRegister>  _regListFPU;
      }

      /// <summary>
      /// Stack frames are aligned to 16 bytes unless this is changed.
      /// </summary>
      private int _nStackAlignment = 16;

      private List<IRegister> _gpRegsToSave = new List<IRegister>();
      private List<IRegister> _fpuRegsToSave = new List<IRegister>();

      /// <summary>
      /// These register fields are static, so all instances share them, and they start as null
      /// until assigned.
      /// </summary>
      private static IRegister R_PRM = null;
      private static IRegister R_GP = null;
      private static IRegister R_IP = null;
      private static IRegister R_FP = null;
      private static IRegister R_BP = null;
      private static IRegister R_SP = null;
      private static IRegister R_LR = null;
      private static IRegister R_ZERO = null;

      public static uint s_uiMaxPCRelativeOffset = 1048572;
      /// <summary>
      /// BranchInstruction does not override Equals, so this set compares entries by reference.
      /// </summary>
      private HashSet<BranchInstruction> _hsBranches = new HashSet<BranchInstruction>();
      private Int64Union _unionJump = Int64Union.Empty();

      #endregion
   }

   #region Helper Classes
      /// <summary>
      /// A single 4-byte instruction word. It has no labels or relocations, and it may carry one
      /// breakpoint.
      /// </summary>
      public class Instruction : IRiscCompiledCodeEntry {

      public Instruction(UInt32 uiInstruction) {
         _uiInstruction = uiInstruction;
      }

      #region IRiscCompiledCodeEntry members

      public UInt32 CodeSize {
         get {
            return 4;
         }
      }

      public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd) {
         // BinaryWriter writes the uint in little-endian byte order, which matches ARM64
         // instruction memory order.
         bw.Write(_uiInstruction);
      }

      public bool IsInstruction() {
         return true;
      }

      public IBreakpoint Breakpoint {
         get {
            return _breakpoint;
         }
         set {
            _breakpoint = value;
         }
      }

      public bool ResolveLabel(Int32 nDistance, String stLabel, IRiscBackEnd BackEnd) {
         // There is no label to resolve, so this returns false.
         return false;
      }

      public void AddRelocations(IRiscRelocationList rl, Int32 nCurrentOffset) {
      }

      public void AddBreakpointSuccessors(Int32 nCurrentOffset, IRiscCompiledCode rcc) {
         // This dereferences Breakpoint without checking it, so calling it with no breakpoint set
         // throws.
         Breakpoint.AddAssemblySuccessor(nCurrentOffset + (Int32)CodeSize);
      }

      public bool Disassemble(UInt32 uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd) {
         String stBP = "  ";
         if(Breakpoint != null) {
            stBP = "BP";
         }
         // Each line shows the address, a "BP" marker or two spaces, and the raw word, followed by
         // the disassembler text.
         sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiStartAddress, stBP, _uiInstruction);
         return Disassembler.DisassembleInstruction(_uiInstruction, uiStartAddress, sb);
      }

      public String ErrorMessage { get { return null; } }

      public bool UpToDate {
         get {
            return true;
         }
      }
      #endregion
      protected UInt32 _uiInstruction;
      private IBreakpoint _breakpoint;      
      }


      /// <summary>
      /// A group of plain instructions emitted back to back. It has no breakpoint, labels or
      /// relocations of its own.
      /// </summary>
      public class MultipleInstructionEntry : IRiscCompiledCodeEntry {
      #region IRiscCompiledCodeEntry members

      public UInt32 CodeSize {
         get {
            // Each word is 4 bytes, so three added instructions give a size of 12.
            UInt32 uiCodeSize = 0;
            foreach (Instruction instr in _alInstructions) {
               uiCodeSize += instr.CodeSize;
            }
            return uiCodeSize;
         }
      }

      public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd) {
         foreach (Instruction instr in _alInstructions) {
            instr.WriteCode(bw, BackEnd);
         }
      }

      public bool IsInstruction() {
         return true;
      }

      /// <summary>
      /// Breakpoints are not supported here: the getter returns null and the setter discards the
      /// value.
      /// </summary>
      public IBreakpoint Breakpoint {
         get {
            return null;
         }
         set {
         }
      }

      public virtual bool ResolveLabel(Int32 nDistance, String stLabel, IRiscBackEnd BackEnd) {
         return false;
      }

      public void AddRelocations(IRiscRelocationList rl, Int32 nCurrentOffset) {
      }

      public void AddBreakpointSuccessors(Int32 nCurrentOffset, IRiscCompiledCode rcc) {
      }

      public bool Disassemble(UInt32 uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd) {
         foreach (Instruction instr in _alInstructions) {
            // Disassembly stops at the first instruction that fails, and the remaining words are
            // not printed.
            if (!instr.Disassemble(uiStartAddress, sb, BackEnd)) {
               return false;
            }
            sb.Append("\r\n");
            uiStartAddress += instr.CodeSize;
         }
         return true;
      }

      public String ErrorMessage { get { return null; } }
      #endregion

      public void AddInstruction(UInt32 uiInstruction) {
         _alInstructions.Add(new Instruction(uiInstruction));
      }

      private List<Instruction> _alInstructions = new List<Instruction>();
      }

      /// <summary>
      /// An instruction that loads a value relative to the PC and remembers which constant table
      /// entry and index it reads.
      /// </summary>
      public class LoadPCRelativeInstruction : Instruction {
      public LoadPCRelativeInstruction(UInt32 uiInstruction, ConstantTableEntry cte, Int32 nConstantTableIndex) : base(uiInstruction) {
         _cte = cte;
         ConstantTableIndex = nConstantTableIndex;
      }

      public ConstantTableEntry ConstantTableEntry {
         get {return _cte;}
      }

      public Int32 ConstantTableIndex { get; } = -1;

      /// <summary>
      /// The setter lets the encoded word be replaced after construction.
      /// </summary>
      public UInt32 Insruction {
         get { return _uiInstruction;}
         set { _uiInstruction = value; }
      }

      private ConstantTableEntry _cte;
   }

   /// <summary>
   /// A branch to a label within the routine. Its encoding depends on Distance: the conditional
   /// form takes one word when the target is close and two words when it is far.
   /// </summary>
   public class BranchInstruction : IRiscCompiledCodeEntry {
      public BranchInstruction(Operator opCondition, Boolean bSigned, Boolean bFloatingPoint) {
         _opCondition = opCondition;
         _bSigned = bSigned;
         _bFloatingPoint = bFloatingPoint;
      }

      public BranchInstruction(Operator opCondition) {
         _opCondition = opCondition;
         _bFloatingPoint = false;
         _bSigned = false;
      }

      /// <summary>
      /// Distance starts at Int32.MaxValue, so a conditional branch reports 8 bytes until a fitting
      /// distance is set. The size reported here must agree with what Code emits.
      /// </summary>
      public UInt32 CodeSize {
         get {
            if(IsConditional()) {
               if(FitsInJumpOffset19(_nDistance)) {
                  return 4;
               } else {
                  return 8;
               }
            }
            return 4;
         }
      }

      public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd) {
         _instruction1.WriteCode(bw, BackEnd);
         if(_instruction2 != null) {
            _instruction2.WriteCode(bw, BackEnd);
         }
      }

      public Boolean ResolveLabel(Int32 nDistance, String stLabel, IRiscBackEnd BackEnd) {
         // The distance passed in must be a multiple of 4 and exactly 4 less than the stored
         // Distance. The words are not re-encoded here; Code builds them.
         BackEnd.Assert((nDistance % 4) == 0, "Unaligned jump distance");
         BackEnd.Assert(nDistance + 4 == _nDistance, "Missmatch in jump distance");
         BackEnd.Assert(FitsInJumpOffset26(nDistance), "Jump distance too long!");
         BackEnd.Assert(_instruction1 != null, "Invalid branch instruction!");

         if(_instruction2 == null) {
            BackEnd.Assert(!IsConditional() || FitsInJumpOffset19(_nDistance), "Invalid branch instruction");
         }

         return true;
      }

      public Int32 Distance { get { return _nDistance; } set { _nDistance = value; } }

      /// <summary>
      /// Returns false when even the 26-bit unconditional range is exceeded, so the caller must
      /// handle an unreachable target.
      /// </summary>
      public Boolean Code() {
         if(!IsConditional()) {
            if(FitsInJumpOffset26(_nDistance)) {
               _instruction1 = new Instruction(MakeUnconditionalBranch(_nDistance));
               _instruction1.Breakpoint = _breakpoint;
               _instruction2 = null;
               return true;
            } else {
               return false;
            }
         } else {
            // A conditional branch stores the distance divided by four in a 19-bit signed field.
            // Floating comparisons use the unordered translation so that NaN operands are handled
            // by that mapping.
            if(FitsInJumpOffset19(_nDistance)) {
               Condition cond = Condition.None;
               if(_bFloatingPoint == true) {
                  cond = CodeARM64.TranslateConditionUnordered(_opCondition);
               } else {
                  cond = CodeARM64.TranslateCondition(_opCondition, _bSigned, false);
               }
               _instruction1 = new Instruction(MakeConditionalBranch(cond, _nDistance));
               _instruction1.Breakpoint = _breakpoint;
               _instruction2 = null;
               return true;
            } else {
               // atleast JumpAlways has to fit.
               // funciton call can not be replaced
               if(FitsInJumpOffset26(_nDistance - 4)) {
                  Operator opNegatedCondition = CodeARM64.NegateCondition(_opCondition);
                  Condition cond = Condition.None;
                  if(_bFloatingPoint == true) {
                     cond = CodeARM64.TranslateConditionUnordered(opNegatedCondition);
                  } else {
                     cond = CodeARM64.TranslateCondition(opNegatedCondition, _bSigned, false);
                  }
                  // An offset of 8 skips over the following unconditional branch when the original
                  // condition is false.
                  _instruction1 = new Instruction(MakeConditionalBranch(cond, 0x0008));
                  _instruction1.Breakpoint = _breakpoint;
                  // This word starts 4 bytes later, so it is 4 bytes closer to the target. It gets
                  // no breakpoint; only the first word carries it.
                  _instruction2 = new Instruction(MakeUnconditionalBranch(_nDistance - 4));
                  return true;
               } else {
                  return false;
               }
            }
         }
      }

      public static UInt32 MakeUnconditionalBranch(Int32 nDistance) {
         UInt32 ui = 0x14000000;
         // The arithmetic shift keeps the sign, so backward branches encode a negative word count
         // in the 26-bit field.
         BitHelper.SetBits(ref ui, 0, 26, (UInt32)(nDistance >> 2));
         return ui;
      }

      public static UInt32 MakeConditionalBranch(Condition condition, Int32 nDistance) {
         UInt32 ui = 0x54000000;
         // The 19-bit word offset goes into bits 5 to 23, and the condition code goes into bits 0
         // to 3.
         BitHelper.SetBits(ref ui, 5, 19, (UInt32)(nDistance >> 2));
         BitHelper.SetBits(ref ui, 0, 4, (UInt32)condition);
         return ui;
      }

      public static Boolean FitsInJumpOffset19(Int32 nDistance) {
         // The byte distance is converted to a word count before the range check.
         return BitHelper.FitsInSigned((Int32)(nDistance >> 2), 19);
      }

      public static Boolean FitsInJumpOffset26(Int32 nDistance) {
         return BitHelper.FitsInSigned((Int32)(nDistance >> 2), 26);
      }

      public void AddBreakpointSuccessors(Int32 nCurrentOffset, IRiscCompiledCode rcc) {
         // A conditional branch can also fall through to the next entry, so that address is added
         // as a successor too. The target is always added.
         if(IsConditional()) {
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + (Int32)CodeSize);
         }
         Breakpoint.AddAssemblySuccessor(nCurrentOffset + _nDistance);
      }

      public Boolean Disassemble(UInt32 uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd) {
         // The second word, if present, is listed 4 bytes after the first on its own line. The
         // result of the first disassembly is returned only if the second succeeds.
         Boolean bReturn = _instruction1.Disassemble(uiStartAddress, sb, BackEnd);
         if(_instruction2 != null) {
            sb.Append("\r\n");
            uiStartAddress += _instruction1.CodeSize;
            if(!_instruction2.Disassemble(uiStartAddress, sb, BackEnd)) {
               return false;
            }
         }
         return bReturn;
      }

      public String ErrorMessage { get { return null; } }
      #region IRiscCompiledCodeEntry implementations

      public void AddRelocations(IRiscRelocationList rl, Int32 nCurrentOffset) {
         // Jump destination is within routine
      }
      public Boolean IsInstruction() {
         return true;
      }
      public Boolean IsConditional() {
         // Operator.None marks an unconditional branch.
         if(_opCondition == Operator.None) return false;
         return true;
      }
      public IBreakpoint Breakpoint {
         get {
            return _breakpoint;
         }

         set {
            _breakpoint = value;
         }
      }
      #endregion
      private Operator _opCondition;
      private Boolean _bSigned;
      private Boolean _bFloatingPoint;
      private IBreakpoint _breakpoint;

      private Instruction _instruction1;
      private Instruction _instruction2;

      /// <summary>
      /// The largest value marks an unset distance and makes conditional branches default to the
      /// long form.
      /// </summary>
      private Int32 _nDistance = 0x7fffffff;
   }

   /// <summary>
   /// Jump table - each jump table entry consists of 4 bytes with residence in the code area.
   /// The 4 bytes are initialized with the jump addresses determined by the compiler.
   /// The start and end values determine which range the table covers. The entry 
   /// for the value "start" is the first.
   /// </summary>
   public class JumpTable : IRiscJumpTable {

      /// <summary>
      /// There is one entry per value from start to end inclusive. For example, start 3 and end 7
      /// give 5 entries, 20 bytes in total.
      /// </summary>
      public JumpTable(TypeClass tc, Int64 lStart, Int64 lEnd) {
         m_tc = tc;
         m_lStart = lStart;
         m_lEnd = lEnd;
         m_arLabels = new String[m_lEnd - m_lStart + 1];
         m_arOffsets = new Int32[m_lEnd - m_lStart + 1];
      }
      #region IRiscCompiledCodeEntry implementations

      public bool IsInstruction() {
         return false;
      }

      public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd) {
         for (int i = 0; i < m_arOffsets.Length; i++) {
            // Entries whose label was never resolved are written as 0.
            bw.Write(m_arOffsets[i]);
         }
      }

      public uint CodeSize {
         get { return (uint) Length * 4; }
      }

      public string ErrorMessage { get { return null; } }

      public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset) {
      }

      public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc) {
      }

      public IBreakpoint Breakpoint {
         get {
            return null;
         }

         set {
         }
      }

      /// <summary>
      /// The stored offset is measured from the table start. The distance received is increased by
      /// the table size, so every entry points relative to the first byte of the table. Every
      /// entry holding this label is set.
      /// </summary>
      public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd) {
         // For example, with 5 entries (a CodeSize of 20) and a received distance of 40, each
         // matching entry stores 60.
         UInt32 uiOffset = CodeSize;
         bool bFound = false;
         for (Int32 i = 0; i < m_arLabels.Length; i++) {
            if (m_arLabels[i] == stLabel) {
               m_arOffsets[i] = (Int32) (uiOffset + nDistance);
               bFound = true;
            }
         }
         return bFound;
      }
      #endregion

      public void AddLabel(String stLabel, Int64 lValue) {
         // A value outside start to end gives an index outside the arrays and throws.
         Int32 nIndex = (Int32) (lValue - m_lStart);
         m_arLabels[nIndex] = stLabel;
      }

      public Int64 Start { get { return m_lStart; } }
      public Int64 End { get { return m_lEnd; } }
      public TypeClass TypeClass { get { return m_tc; } }
      public Int64 Length { get { return m_lEnd - m_lStart + 1; } }

      public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd) {
         string stTitle = string.Format(";Begin jumptable: {0} - {1}", Start, End);
         sb.Append(stTitle + Environment.NewLine);
         UInt32 uiCurrentAddress = uiStartAddress;
         for (int i = 0; i < CodeSize / 4; i++) {
            // The third column is the absolute target, computed from the table start plus the
            // stored offset.
            sb.AppendFormat("{0:X8}\t{1:X8}\t(@{2:X8})\r\n", uiCurrentAddress, m_arOffsets[i], uiStartAddress + m_arOffsets[i]);
            uiCurrentAddress += 4;
         }
         sb.Append(";End jumptable" + Environment.NewLine);
         return true;
      }

      public void UseLabels(IRiscCompiledCode cc) {
         for (int i = 0; i < m_arLabels.Length; i++) {
            // Every slot is passed on, including those that AddLabel never set.
            cc.UseLabel(m_arLabels[i]);
         }
      }
      #region Privates

      private Int64 m_lStart;
      private Int64 m_lEnd;
      String[] m_arLabels;
      Int32[] m_arOffsets;
      TypeClass m_tc = TypeClass.NotSupported;
      #endregion
   }

   #endregion
}
