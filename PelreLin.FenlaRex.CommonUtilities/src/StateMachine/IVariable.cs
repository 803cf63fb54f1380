// Missing vendor code (PelreLin.FenlaRex.CommonUtilities.StateMachine), written for part 040: a variable a state holds.
namespace PelreLin.FenlaRex.CommonUtilities.StateMachine
{
  /// <summary>
  /// A variable kept in State.Variables; the state machine itself reads no member of it.
  /// </summary>
  public interface IVariable
  {
  }
}
