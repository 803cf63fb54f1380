/*
 * Describes a checker message that is ready to show: its severity, the position it points at, a
 * key, and arguments that are fetched through a method call.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
  // Disable "Missing XML Comment" warning for this documented-elsewhere file: 
#pragma warning disable 1591

  [ConditionalActivateMessages("AP.Safety")]
  public interface IPreparedMessage
  {

    Severity Severity
    {
      get;
    }

    IMessagePosition Position
    {
      get;
    }

    string Key
    {
      get;
    }

    object[] GetArgs();
  }
#pragma warning restore 1591
}
