using System;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
  // Disable "Missing XML Comment" warning for this documented-elsewhere file: 
#pragma warning disable 1591

  [ConditionalActivateMessages("AP.Safety")]
  public interface IMessagePosition
  {

    /// <summary>
    /// Handle of the project the message refers to.
    /// </summary>
    int ProjectHandle
    {
      get;
    }
    Guid ObjectGuid
    {
      get;
    }
    /// <summary>
    /// Position within the object named by ObjectGuid.
    /// </summary>
    long Position
    {
      get;
    }
  }

#pragma warning restore 1591
}
