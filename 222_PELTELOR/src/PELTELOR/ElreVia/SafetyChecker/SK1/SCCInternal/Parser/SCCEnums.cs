/*
 * Layout constants for the binary code format: section tags, value-info offsets, literal and time
 * flags, safety property offsets, and the bit fields of string-entry headers.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{

  // Disable "Missing XML Comment" warning for this documented-elsewhere file: 
#pragma warning disable 1591

  [ConditionalActivateMessages("AP.Safety")]
  internal enum CodeSectionTags : uint
  {
    /// <summary>
    /// MASK keeps the top byte, which holds every tag. TaskParams and CheckParams are both
    /// 0x14000000, so they are one value and a switch cannot list both.
    /// </summary>
    MASK = 0xff000000,
    ObjectHeader = 0x1000000,

    MetaStringTable = 0x3000000,
    ContentStringTable = 0x10000000,
    ValueTable = 0x12000000,

    DeclarationTable = 0x15000000,

    AppParams = 0x30000000,
    TaskParams = 0x14000000,
    CheckParams = 0x14000000,

    ModPreCode = 0x23000000,
    ModTaskCode = 0x24000000,
    ModPostCode = 0x25000000,
    InstCallCode = 0x26000000
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum ValueInfoOffsets
  {
    OffsetTypecode = 0, 
    OffsetFormatBases = 8, 
    OffsetTypePrefixFlag = 16, 
    OffsetNumLeadingZeros = 24,

  }


  [ConditionalActivateMessages("AP.Safety")]
  [Flags]
  internal enum LiteralFormat
  {
    MASK = 0xff,

    /// <summary>
    /// IntDec, IntHex and IntBin are 1, 2 and 3, not separate bits, so IntBin equals IntDec |
    /// IntHex. Compare the masked value instead of testing single flags.
    /// </summary>
    Unknown = 0x0, //zero prefix for 'none'
    IntDec = 0x1, //default for int
    IntHex = 0x2,
    IntBin = 0x3
  }

  [ConditionalActivateMessages("AP.Safety")]
  [Flags]
  internal enum TimeFlags
  {
    MASK = 0xff,

    /// <summary>
    /// Unlike LiteralFormat, these are single bits and can be combined, e.g. Mins | Secs gives 0x6.
    /// </summary>
    MSecs = 0x1,
    Secs = 0x2,
    Mins = 0x4,
    Hours = 0x8,
    Days = 0x10
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum SafetyPropertiesOffset
  {
    Level = 0x08,
    Useage = 0x0c,
    Type = 0x10,
    ImplementationMode = 0x18,
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal static class StringEntries 
  {
    /// <summary>
    /// A header word holds the string id in bits 0 to 15, the entry length in bits 16 to 25 and the
    /// compound flag in bit 31. For example, 0x80050007 gives id 7, length (0x00050000 &gt;&gt; 16)
    /// = 5, and compound set.
    /// </summary>
    internal const uint HeaderSize = 4;
    internal const uint HeaderStringIDMask = 0xFFFF;
    internal const uint HeaderEntryLengthMask = 0x3FF0000;
    internal const uint HeaderCompoEntryFlag = 0x80000000;
    internal const uint HeaderEntryLengthOffset = 16;

    internal const uint CompoEntryStringIDMask = 0xFFFF; // same as header
    internal const uint CompoEntryInstanceIDOffset = 16;

  }
#pragma warning restore 1591
}
