/*
 * Sums up a check run: whether it aborted or passed, how many errors and warnings it found, the
 * prepared messages it collected, and a byte array from GetExecutionKey.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
  // Disable "Missing XML Comment" warning for this documented-elsewhere file: 
#pragma warning disable 1591

  [ConditionalActivateMessages("AP.Safety")]
  public interface IReport
  {

    bool Aborted
    {
      get;
    }

    bool Ok
    {
      get;
    }

    int NumErrors
    {
      get;
    }

    int NumWarnings
    {
      get;
    }

    List<IPreparedMessage> CollectedMessages
    {
      get;
    }

    byte[] GetExecutionKey();
  }


}
