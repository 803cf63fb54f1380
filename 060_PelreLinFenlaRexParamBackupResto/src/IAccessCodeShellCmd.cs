/*
 * Fetches an access code through a PLC shell executor and returns it via out, along with the
 * gathered variables.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System.Collections.Generic;
  using PelreLin.FenlaRex.CommonUtilities.StateMachine;

  public interface IAccessCodeShellCmd
  {
    List<IVariable> GetAccessCode(IPlcShellCmdExecutor sCmdExecutor, out string accessCode);
  }
}
