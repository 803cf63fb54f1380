/*
 * Reports user errors and warnings. Each call takes a position provider, a key and variable
 * arguments, and a warning also carries a Warn category.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis
{


  [ConditionalActivateMessages("AP.Safety")]
  internal interface IUserReporter
  {

    void UserError(IPositionProvider pp, string errkey, params object[] ast);

    void UserWarning(Warn warn, IPositionProvider pp, string errkey, params object[] ast);

  }
}
