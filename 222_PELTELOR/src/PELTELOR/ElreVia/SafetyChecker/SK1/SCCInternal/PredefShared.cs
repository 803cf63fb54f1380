/*
 * Shared constants for predefined types. In TypeClass the lowest bit marks the SAFE variant,
 * matching SafeTypeFlag: BYTE is 0x060 and SAFEBYTE is 0x061. Following the BitsizeExponentMask
 * comment, bits 5 to 7 give n in 2^n bits. For BYTE, 0x060 & 0xE0 shifted right by 5 is 3, so 8
 * bits; DINT 0x0B2 gives 5, so 32 bits; BOOL gives 0, so 1 bit.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
  [ConditionalActivateMessages("AP.Safety")]
  internal enum PredefStringID
  {
    EMPTY = 65535,
    PredefTypeFlag = 33024,             // 1000 0001 0000 0000     
    PredefTypeMask = 0xFF,
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum PredefTypeFlags
  {
    MASK = 0xFF,
    SafeTypeFlag = 0x01,
    StdTypeMask = 0xFE,
    BitsizeExponentMask = 0xE0          // size = 2^n bits
  }

// Disable "Missing XML Comment" warning for this documented-elsewhere file: 
#pragma warning disable 1591

  [ConditionalActivateMessages("AP.Safety")]
  [SuppressMessage("Microsoft.Design", "CA1028", Justification="Tested and get's slower with 'short'!")]
  public enum TypeClass
  {
    BOOL      = 0x000,
    SAFEBOOL  = 0x001,
    BYTE      = 0x060,
    SAFEBYTE  = 0x061,
    WORD      = 0x080,
    SAFEWORD  = 0x081,
    INT       = 0x090,
    SAFEINT   = 0x091,
    DWORD     = 0x0A0,
    SAFEDWORD = 0x0A1,
    TIME      = 0x0A4,
    SAFETIME  = 0x0A5,
    DINT      = 0x0B2,
    SAFEDINT  = 0x0B3,
    /// <summary>
    /// UserdefType and UnresolvedVarRef lie above 0xFF, outside any value the 0xFF type masks can
    /// produce, so they cannot clash with a predefined type code.
    /// </summary>
    UserdefType = 0x1FFFF, // outside PredefType range
    UnresolvedVarRef = 0x2FFFF // used for undeterminable references
  }

#pragma warning restore 1591
}
