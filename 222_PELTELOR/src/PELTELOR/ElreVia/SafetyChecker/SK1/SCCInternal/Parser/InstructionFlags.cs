/*
 * Splits a 32-bit instruction word with non-overlapping masks into an opcode byte, a flags byte
 * and a 16-bit argument field.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{

  [ConditionalActivateMessages("AP.Safety")]
  [Flags]
  internal enum InstructionFlags : UInt32
  {
    OpcodeMask = 0xFF000000,
    FlagsMask = 0x00FF0000,
    ArgsMask = 0x0000FFFF
  };

}
