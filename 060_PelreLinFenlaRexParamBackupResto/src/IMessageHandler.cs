/*
 * Turns shell-command failures and plain errors into messages that are appended to a list of
 * state-machine variables owned by the caller. Each operation has overloads that add an instance
 * ID, a device and a solution. AppendMessageWithLog also takes a separate log text. The
 * match-failed and status-failed handlers both take the command, its raw result and an error text.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System;
  using System.Collections.Generic;
  using PelreLin.FenlaRex.CommonUtilities.StateMachine;

  internal interface IMessageHandler
  {
    /// <summary>
    /// Because the list is passed by ref, an implementation may replace it rather than only add to
    /// it, so callers should read their variable again after the call.
    /// </summary>
    void HandleShellCmdResultMatchFailed(string scmd, string result, string errorMsg, ref List<IVariable> variables);

    void HandleShellCmdResultMatchFailed(string scmd, string result, Guid instanceId, string errorMsg, string device, ref List<IVariable> variables);

    void HandleShellCmdResultStatusFailed(string scmd, string result, string errorMsg, ref List<IVariable> variables);

    void HandleShellCmdResultStatusFailed(string scmd, string result, Guid instanceId, string errorMsg, string device, ref List<IVariable> variables);

    void AppendMessage(string errorMsg, Severity severity, ref List<IVariable> variables);

    void AppendMessage(Guid instanceId, string errorMsg, Severity severity, string device, ref List<IVariable> variables);

    void AppendMessage(Guid instanceId, string errorMsg, Severity severity, string device, string solution, ref List<IVariable> variables);

    void AppendMessageWithLog(string logMsg, Guid instanceId, string errorMsg, Severity severity, string device, string solution, ref List<IVariable> variables);
  }
}
