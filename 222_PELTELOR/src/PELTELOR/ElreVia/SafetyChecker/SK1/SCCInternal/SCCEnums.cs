using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser;
using PELTELOR.ElreVia.Core.Messages;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
#pragma warning disable 1591        // Disable warning for this enum only
  [ConditionalActivateMessages("AP.Safety")]
  public enum CodesClass
  {
    /// <summary>
    /// Grouping used when reporting internal errors and newer codes; the checks above pass Scopes
    /// and ObjectProperties.
    /// </summary>
    ObjectTypes, ObjectProperties, SectionTags, PredefTypes, Scopes, Opcodes, WarningFlags
  }
#pragma warning restore 1591        // Disable warning for this enum only


  [ConditionalActivateMessages("AP.Safety")]
  public enum SafetyUseage
  {
    /// <summary>
    /// The low nibble holds the usage value.
    /// </summary>
    MASK = 0xF,
    NoCall = 0x0,
    Unlimited = 0x1,
    Callonce = 0x2,
    IoapiOnly = 0x3,
  }

  // Disable "Missing XML Comment" warning for this documented-elsewhere file: 
#pragma warning disable 1591

  [ConditionalActivateMessages("AP.Safety")]
  public enum SafetyObjectType
  {
    /// <summary>
    /// Object types are read through this mask; values 0x10 and above are implicit-code objects.
    /// </summary>
    MASK = 0xff,
    Task = 0x1,
    GVL = 0x2,
    Program = 0x3,
    FunctionBlock = 0x4,
    App = 0x10,
    Mapping = 0x12,
    Config = 0x13,
  }

  [ConditionalActivateMessages("AP.Safety")]
  public enum SafetyCodeLevel
  {
    MASK = 0xf,
    Basic = 0x1,
    Extended = 0x2,
    Implicit = 0x3,
    External = 0x4,
  }

  [ConditionalActivateMessages("AP.Safety")]
  [Flags]
  internal enum SafetyCodeFlags : uint
  {
    XViewOnlyRelevant = 0x80000000,                 // RELEV_SECTION;
    /// <summary>
    /// This value includes the XViewOnlyRelevant bit, so testing for Relevant also matches Special.
    /// </summary>
    XViewOnlySpecial = 0xC0000000,                  // RELEV_SECTION|SPECIAL_SECTION; 
  }
#pragma warning restore 1591

  [ConditionalActivateMessages("AP.Safety")]
  internal enum ScopeBase : uint
  {
    /// <summary>
    /// Bits 21 to 27 hold the base scope; the binary comments show bits 20 to 31.
    /// </summary>
    MASK = 0x0FE00000,                 // used for precision comparisons
    VAR_STATIC = 0x01200000,           // 000001001000
    VAR_GLOBAL = 0x09A00000,           // 001001101000
    /// <summary>
    /// Differs from VAR_GLOBAL only by bit 26, 0x04000000, so any test on VAR_GLOBAL must compare
    /// the whole field under MASK.
    /// </summary>
    VAR_GLOBAL_OUTSIGN = 0x0DA00000,   // 001101101000
    VAR_EXTERNAL = 0x02200000,         // 000010001000
    VAR = 0x03200000,                  // 000011001000
    VAR_INPUT = 0x03400000,            // 000011010000
    VAR_OUTPUT = 0x03600000,           // 000011011000
    VAR_IN_OUT = 0x03800000,           // 000011100000
    VAR_SUB = 0x04200000,              // 000100001000
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum ScopeModifier : uint
  {
    /// <summary>
    /// Bits 18 to 20 hold a 3-bit modifier, the values 1 to 6 shifted left by 18. It sits just
    /// below the ScopeBase field and does not overlap it.
    /// </summary>
    MASK = 0x01C0000,     // 0111
    NORMAL = 0x0040000,   // 0001
    CONSTANT = 0x80000,   // 0010
    IOIN = 0xc0000,       // 0011 
    IOOUT = 0x100000,     // 0100 
    IOAPI = 0x140000,     // 0101 
    SYSONLY = 0x180000,   // 0110 
  }

  [SuppressMessage("Microsoft.Design", "CA1008", Justification="Expressivity")]
  [ConditionalActivateMessages("AP.Safety")]
  internal enum SafetyOpCodes : uint
  {
    /// <summary>
    /// The op-code sits in the top byte, matching InstructionFlags.OpcodeMask.
    /// </summary>
    EndOfCode  // op-code, followed by to-be-suppressed flags
      = 0x00000000,
    //
    NetworkHead  // op-code, followed by network index
      = 0x01000000,
    Label  // op-code, followed by label/jump index used by goto
      = 0x02000000,

    CondReturn  // op-code, followed by operand register id
      = 0x03000000,
    CondJump  // op-code, followed by jump label id
      = 0x04000000,

    PushVal  // op-code, followed by a value operand
      = 0x08000000,
    PushAdr  // op-code, followed by variable reference reference
      = 0x10000000,
    PushVar  // op-code, followed by source variable reference operand
      = 0x11000000,
    CopyVar  // op-code, followed by source and target variable reference operands
      = 0x12000000,
    PopVar  // op-code, followed by target variable reference operand
      = 0x13000000,
    CallPou  // op-code, followed by callee reference operand
      = 0x18000000,
    /// <summary>
    /// Op-codes with the top two bits set (0xC0 to 0xC2) mark non-executable entries such as the
    /// checksum, title and comment.
    /// </summary>
    Crc
      = 0xC0000000,
    Title  // op-code, followed by sequential numbers and a string
      = 0xC1000000,
    Comment  // op-code, followed by string operand, may not exist (will not link to a string) !!
      = 0xC2000000,
    /// <summary>
    /// The 0x43 to 0x45 values sit outside the ranges of the executable operations.
    /// </summary>
    EmptyPin  // op-code, followed by to-be-suppressed flags
      = 0x43000000,
    CallBegin  // op-code, followed by fb instance ref
      = 0x44000000,
    CallEnd  // op-code, followed by fb instance ref
      = 0x45000000,

    IecNot  // op-code, followed by source operand
      = 0x20000000,
    IecAnd  // op-code, followed by three operands:target, source1, source2
      = 0x21000000,
    IecOr  // op-code, followed by three operands:target, source1, source2
      = 0x22000000,
    IecXor  // op-code, followed by three operands:target, source1, source2
      = 0x23000000,
    IecAdd  // op-code, followed by three operands:target, source1, source2
      = 0x24000000,
    IecSub  // op-code, followed by three operands:target, source1, source2
      = 0x25000000,
    IecMul  // op-code, followed by three operands:target, source1, source2
      = 0x26000000,
    IecDiv  // op-code, followed by three operands:target, source1, source2
      = 0x27000000,
    IecSel  // op-code, followed by four operands:target, selector, source0, source1
      = 0x28000000,
    MuxIf  // op-code, followed by four operands:target, selector
      = 0x29000000,
    MuxEnd  // op-code, followed by two operands (initvalue, dftlabel)
      = 0x2A000000,
    Eq  // op-code, followed by two operands (source1, source2)
      = 0x30000000,
    Ne  // op-code, followed by two operands (source1, source2)
      = 0x31000000,
    Lt  // op-code, followed by two operands (source1, source2)
      = 0x32000000,
    Le  // op-code, followed by two operands (source1, source2)
      = 0x33000000,
    Gt  // op-code, followed by two operands (source1, source2)
      = 0x34000000,
    Ge  // op-code, followed by two operands (source1, source2)
      = 0x35000000,
    ToBool  // op-code, followed by two operands (source1, source2)
      = 0x38000000,
    NormVal  // op-code, followed by two operands (source1, target1)
      = 0x39000000,
    ChkVal =  // op-code, followed by two operands (number of value/array-offset-ref, value/array-offset-ref)
      0x3A000000, 
    ErrOp  // op-code
      = 0x4f000000
  }

}
