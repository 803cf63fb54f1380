/*
 * Builds the Message entries that the shell-command classes return in their variable lists, and
 * logs first where a command failed. The Handle overloads log the command text and raw reply, then
 * append an Error message. The AppendMessage overloads only append, under a lock on a per-handler
 * object, so appends are serialized only among callers that share one handler instance.
 * AppendMessageWithLog picks the log level from the severity before appending. The ref list is
 * only added to, never reassigned.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class MessageHandler : IMessageHandler
    {
        /// <summary>
        /// For replies that do not match their expected format; this overload, which has no device,
        /// stores the message with an empty instance id.
        /// </summary>
        public void HandleShellCmdResultMatchFailed(string scmd, string result, string errorMsg, ref List<IVariable> variables)
        {
            LogWrapper.Error(this.ToTypeFullName(),
                string.Format("Invalid format in {0} PlcShellCmd return value: {1}", scmd, result));
            AppendMessage(errorMsg, Severity.Error, ref variables);
        }
        public void HandleShellCmdResultMatchFailed(string scmd, string result, Guid instanceId, string errorMsg, string device, ref List<IVariable> variables)
        {
            LogWrapper.Error(this.ToTypeFullName(),
                string.Format("Invalid format in {0} PlcShellCmd return value: {1}", scmd, result));
            AppendMessage(instanceId, errorMsg, Severity.Error, device, ref variables);
        }
        /// <summary>
        /// For replies that parse but report a non-success status; only the log wording differs
        /// from the format-failure case.
        /// </summary>
        public void HandleShellCmdResultStatusFailed(string scmd, string result, string errorMsg, ref List<IVariable> variables)
        {
            LogWrapper.Error(this.ToTypeFullName(),
                string.Format("Error returned in {0} PlcShellCmd:{1}", scmd, result));
            AppendMessage(errorMsg, Severity.Error, ref variables);
        }
        public void HandleShellCmdResultStatusFailed(string scmd, string result, Guid instanceId, string errorMsg, string device, ref List<IVariable> variables)
        {
            LogWrapper.Error(this.ToTypeFullName(),
                string.Format("Error returned in {0} PlcShellCmd:{1}", scmd, result));
            AppendMessage(instanceId, errorMsg, Severity.Error, device, ref variables);
        }
        public void AppendMessage(string errorMsg, Severity severity, ref List<IVariable> variables)
        {
            lock (_syncObject)
            {
                variables.Add(new Message(Guid.Empty, severity, errorMsg));
            }
        }
        public void AppendMessage(Guid instanceId, string errorMsg, Severity severity, string device, ref List<IVariable> variables)
        {
            lock (_syncObject)
            {
                variables.Add(new Message(instanceId, severity, errorMsg, device));
            }
        }
        public void AppendMessage(Guid instanceId, string errorMsg, Severity severity, string device, string solution, ref List<IVariable> variables)
        {
            lock (_syncObject)
            {
                variables.Add(new Message(instanceId, severity, errorMsg, device, solution));
            }
        }
        /// <summary>
        /// A severity outside the four cases below writes no log entry, but the message is still
        /// appended.
        /// </summary>
        public void AppendMessageWithLog(string logMsg, Guid instanceId, string errorMsg, Severity severity, string device, string solution, ref List<IVariable> variables)
        {
            switch (severity)
            {
                case Severity.Error:
                    LogWrapper.Error(this.ToTypeFullName(), logMsg);
                    break;
                case Severity.Warning:
                    LogWrapper.Warn(this.ToTypeFullName(), logMsg);
                    break;
                case Severity.FatalError:
                    LogWrapper.Fatal(this.ToTypeFullName(), logMsg);
                    break;
                case Severity.Information:
                    LogWrapper.Info(this.ToTypeFullName(), logMsg);
                    break;
            }
            AppendMessage(instanceId, errorMsg, severity, device, solution, ref variables);
        }

        protected Core.Interface.Services.ILogWrapper LogWrapper => APEnvironment.LogWrapper;
        /// <summary>
        /// The lock object belongs to each instance, so two handlers appending to the same list do
        /// not exclude each other.
        /// </summary>
        private readonly object _syncObject = new object();
    }
}
