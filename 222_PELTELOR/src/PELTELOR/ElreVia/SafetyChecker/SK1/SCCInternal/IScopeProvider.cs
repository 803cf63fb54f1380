/*
 * Exposes two FullScope values, PDecl and PDefn, to code that needs an element's scope.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{

  [ConditionalActivateMessages("AP.Safety")]
  internal interface IScopeProvider
  {
    #region Interface

    FullScope PDecl { get; }

    FullScope PDefn { get; }

    #endregion

  }
}
