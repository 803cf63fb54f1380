/*
 * Exception types for PLC ID operations: PLCIdException turns a shell error code or a
 * FailedMsgType into user-facing Message text, and PLCIdLoginException carries a plain message
 * given by the caller.
 */
using System;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Service
{
    class PLCIdException : Exception
    {
        internal PLCIdException(ErrorCode error, IPlcShellCmdExecutor executor)
        {
            Error = error;
            // An unsupported shell command gets the fixed not-supported description, and any other
            // code is localized by the executor from the resource manager; a blank localized text
            // falls back to the enum name.
            if (error.Equals(ErrorCode.UnsupporetedShellCmd))
            {
                Message = ControlLib.Utility.EnumHelper.GetEnumDescription(FailedMsgType.PLCIdNotSupported);
            }
            else
            {
                Message = executor.GetErrorCodeLocalString(error, Resources.Resource.ResourceManager);
            }

            if (string.IsNullOrWhiteSpace(Message))
            {
                Message = error.ToString();
            }
        }

        internal PLCIdException(FailedMsgType error)
        {        
            Message = ControlLib.Utility.EnumHelper.GetEnumDescription(error);
        }

        public ErrorCode Error { get; private set; }

        /// <summary>
        /// Message is a getter-only override, so each constructor assigns the text directly instead
        /// of passing it to the base constructor.
        /// </summary>
        public override string Message { get; }
    }

    class PLCIdLoginException : Exception
    {
        internal PLCIdLoginException(string message) : base(message)
        {

        }
    }
}
