/*
 * Small enums for restriction checks: kinds of variable use, assignment and read, and an access
 * rule whose explicit values run from 0 for EForbidden to 2 for WRequired.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{

  [ConditionalActivateMessages("AP.Safety")]
  internal enum VarUse
  {
    Decl,
    ConstInputAssign,
    OtherReadWrite
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum AssignType
  {
    ToNormalTarget, CallInPin
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum ReadType
  {
    OperandTree,
    CallOutPin
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum Access
  {
    EForbidden = 0, OkOptional = 1, WRequired= 2
  }
}
