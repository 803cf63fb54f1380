/*
 * Defines an operand as anything that has both a position and a type. On top of that it has a
 * settable OpUse usage, flags for variable reference and constant value, a settable reported flag,
 * and display text.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
  using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;


  [ConditionalActivateMessages("AP.Safety")]
  internal interface IOperand: IPositionProvider, ITypeProvider
  {

    OpUse Usage { get; set; }

    Boolean IsReferenceToVar { get; }

    Boolean IsConstantValue { get; }

    bool OpReported { get; set; }

    string Display { get; }
  }

  /// <summary>
  /// Values 0 to 2 are the Useable kinds and 3 to 5 the Unuseable ones, so a range test can split
  /// them.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal enum OpUse
  {
    UseableMustUse = 0,
    UseableOptUse = 1,
    UseableOptFbOutput = 2,
    UnuseableUsedJumpRet = 3,
    UnuseableCallNoOutput = 4,
    UnuseableBlank = 5
  }
}
