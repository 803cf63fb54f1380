/*
 * Lets an element hand out its output position, so that reporters such as IUserReporter can tie a
 * diagnostic to it.
 */
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis
{

  [ConditionalActivateMessages("AP.Safety")]
  internal interface IPositionProvider
  {

    SCCOutputPosition PPosition { get; }
  }
}
