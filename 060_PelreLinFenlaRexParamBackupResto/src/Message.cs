/*
 * Records one diagnostic (instance id, severity, text, device and suggested solution) as an
 * IVariable, so it can sit in a state's variable list where steps look for messages by severity.
 */
using System;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class Message : IMessage, IVariable
    {
        public Guid InstanceId { get; protected set; }
        public Severity Severity { get; protected set; }
        public string Text { get; protected set; }
        public string Device { get; protected set; }
        /// <summary>
        /// Solution starts as an empty string, while Device stays null unless a constructor with a
        /// device argument is used.
        /// </summary>
        public string Solution { get; protected set; } = string.Empty;

        /// <summary>
        /// Leaves Device null and Solution empty.
        /// </summary>
        public Message(Guid instanceId, Severity severity, string text)
        {
            InstanceId = instanceId;
            Severity = severity;
            Text = text;
        }

        public Message(Guid instanceId, Severity severity, string text, string device)
        {
            InstanceId = instanceId;
            Severity = severity;
            Text = text;
            Device = device;
        }

        public Message(Guid instanceId, Severity severity, string text, string device, string solution)
        {
            InstanceId = instanceId;
            Severity = severity;
            Text = text;
            Device = device;
            Solution = solution;
        }
    }
}
